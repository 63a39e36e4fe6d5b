using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views
{
    /// <summary>
    /// The chart tabs; PatientChartsPresenter draws on their canvases
    /// </summary>
    public partial class PatientChartsView : UserControl
    {
        public PatientChartsView()
        {
            InitializeComponent();
        }
    }
}
