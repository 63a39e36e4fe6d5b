/*
 * Code-behind of a XAML user control that only loads the layout its markup defines.
 */
using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views.Wizards.DeviceConnection
{
    public partial class DeviceConnectionView : UserControl
    {
        public DeviceConnectionView()
        {
            InitializeComponent();
        }
    }
}
