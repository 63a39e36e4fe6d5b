/*
 * Code-behind that only loads the XAML layout for the patient's actions.
 */
using System.Windows.Controls;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    public partial class PatientHomeActionsView : UserControl
    {
        public PatientHomeActionsView()
        {
            InitializeComponent();
        }
    }
}
