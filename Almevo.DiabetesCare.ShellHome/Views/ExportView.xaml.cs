/*
 * Code-behind that only loads the export layout from XAML: a wrapping user panel above an export
 * button.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Almevo.DiabetesCare.DomainModel;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    /// <summary>
    /// Interaction logic for ExportView.xaml
    /// </summary>
    public partial class ExportView : UserControl
    {
        public ExportView()
        {
            InitializeComponent();
        }
    }
}
