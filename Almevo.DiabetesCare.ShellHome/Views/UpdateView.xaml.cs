using System.Windows.Controls;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    /// <summary>
    /// Offers the update: now, or after some days
    /// </summary>
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            InitializeComponent();
        }
    }
}
