using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views
{
    /// <summary>
    /// The statistics of the readings shown; PatientStatisticsPresenter draws the pie
    /// </summary>
    public partial class PatientStatisticsView : UserControl
    {
        public PatientStatisticsView()
        {
            InitializeComponent();
        }
    }
}
