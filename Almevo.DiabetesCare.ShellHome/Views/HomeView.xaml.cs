/*
 * Code-behind for the start page that only loads its XAML: a wrapping panel whose first child is
 * the AddUserItem tile.
 */
using Almevo.DiabetesCare.DomainModel;
using Almevo.DiabetesCare.Shell.Presenters;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    /// <summary>
    ///   Interaction logic for HomeView.xaml
    /// </summary>
    public partial class HomeView : UserControl
    {
        public HomeView()
        {
            InitializeComponent();
        }
    }
}
