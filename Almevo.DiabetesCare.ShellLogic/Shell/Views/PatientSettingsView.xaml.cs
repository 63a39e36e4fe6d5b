/*
 * The screen PatientSettingsPresenter sets as its view; it only loads its markup.
 */
using System.Windows.Controls;

namespace Almevo.DiabetesCare.Shell.Views
{
    public partial class PatientSettingsView : UserControl
    {
        public PatientSettingsView()
        {
            InitializeComponent();
        }
    }
}
