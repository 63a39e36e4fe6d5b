using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views.Controls
{
    /// <summary>
    /// Calendars for the first and the last day shown, bound to DateFrom and DateTo of the patient's screen
    /// </summary>
    public partial class DateRangeSelector : UserControl
    {
        public DateRangeSelector()
        {
            InitializeComponent();
        }
    }
}
