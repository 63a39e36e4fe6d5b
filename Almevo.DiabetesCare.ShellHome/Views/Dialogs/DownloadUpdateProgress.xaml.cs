using System.Windows;

namespace Almevo.DiabetesCare.ShellHome.Views.Dialogs
{
    /// <summary>
    /// Shows how much of the update has been fetched
    /// </summary>
    public partial class DownloadUpdateProgress : Window
    {
        public DownloadUpdateProgress()
        {
            InitializeComponent();
        }
    }
}
