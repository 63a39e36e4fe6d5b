/*
 * Lets a click on one of four report tiles choose the print template. Each Border's MouseDown
 * handler in the XAML finds the GlobalSettingsPresenter in DataContext and writes a fixed template
 * key to its PrintTemplate.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Almevo.DiabetesCare.Shell.Presenters;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    /// <summary>
    /// Interaction logic for GlobalSettingsView.xaml
    /// </summary>
    public partial class GlobalSettingsView : UserControl
    {
        public GlobalSettingsView()
        {
            InitializeComponent();
        }

        private void Pie_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The view never sets DataContext itself. If DataContext is unset or holds another
            // type, the cast yields null and the click is ignored instead of throwing.
            var presenter = DataContext as GlobalSettingsPresenter;
            if (presenter == null) return;
            // This string is all the presenter receives. The other three handlers differ only in
            // the key they write.
            presenter.PrintTemplate = "pie";
        }
        
        private void Economic_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var presenter = DataContext as GlobalSettingsPresenter;
            if (presenter == null) return;
            presenter.PrintTemplate = "economic";
        }

        private void Column_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var presenter = DataContext as GlobalSettingsPresenter;
            if (presenter == null) return;
            presenter.PrintTemplate = "column";
        }

        private void Custom_MouseDown(object sender, MouseButtonEventArgs e)
        {
            var presenter = DataContext as GlobalSettingsPresenter;
            if (presenter == null) return;
            presenter.PrintTemplate = "custom";
        }
    }
}
