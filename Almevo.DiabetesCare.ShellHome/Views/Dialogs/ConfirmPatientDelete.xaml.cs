using System.Windows;

namespace Almevo.DiabetesCare.ShellHome.Views.Dialogs
{
    /// <summary>
    /// Asks before a patient is deleted; ShowDialog answers true when the user confirms
    /// </summary>
    public partial class ConfirmPatientDelete : Window
    {
        public ConfirmPatientDelete()
        {
            InitializeComponent();
            Owner = Application.Current.MainWindow;
        }

        private void Yes_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
