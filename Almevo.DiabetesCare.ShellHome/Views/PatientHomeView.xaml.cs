using System.Windows.Controls;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    /// <summary>
    /// The patient's screen: readings, charts and statistics; personal settings; meters; the actions beside them
    /// </summary>
    public partial class PatientHomeView : UserControl
    {
        public PatientHomeView()
        {
            InitializeComponent();
        }
    }
}
