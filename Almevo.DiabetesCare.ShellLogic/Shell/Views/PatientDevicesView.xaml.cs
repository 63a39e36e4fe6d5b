/*
 * Code-behind of the patient's devices screen; it only loads its markup.
 */
using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views
{
    public partial class PatientDevicesView : UserControl
    {
        public PatientDevicesView()
        {
            InitializeComponent();
        }
    }
}
