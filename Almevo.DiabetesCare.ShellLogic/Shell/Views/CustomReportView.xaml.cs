/*
 * Code-behind of the custom report screen; it only loads its markup.
 */
using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views
{
    public partial class CustomReportView : UserControl
    {
        public CustomReportView()
        {
            InitializeComponent();
        }
    }
}
