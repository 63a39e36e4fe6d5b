/*
 * Tile for one patient on the export screen. A click forwards ExportUserClickParameter to the
 * ExportUserClick command, then flips Toggled and raises a change event for it. The command and
 * parameter are dependency properties, so the export screen can assign them per tile.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Almevo.DiabetesCare.Shell.Commands;

namespace Almevo.DiabetesCare.ShellHome.Views.Controls
{
    /// <summary>
    /// Interaction logic for ExportItem.xaml
    /// </summary>
    public partial class ExportItem : UserControl
    {
        public bool Toggled
        {
            get { return (bool) GetValue(ToggledProperty); }
            set { SetValue(ToggledProperty, value); }
        }

        public ExportItem()
        {
            // Set before InitializeComponent so that the tile starts in the toggled state when its
            // XAML elements are built.
            Toggled = true;
            InitializeComponent();
        }

        public ICommand ExportUserClick
        {
            get { return (ICommand) GetValue(ExportUserClickProperty); }
            set { SetValue(ExportUserClickProperty, value); }
        }

        public object ExportUserClickParameter
        {
            get { return GetValue(ExportUserClickParameterProperty); }
            set { SetValue(ExportUserClickParameterProperty, value); }
        }

        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // The command runs before Toggled is flipped, and is skipped if no command was
            // assigned.
            if (ExportUserClick != null)
                ExportUserClick.Execute(ExportUserClickParameter);
            Toggled = !Toggled;
            // After the flip, !Toggled is the previous value. Going from true to false, for
            // example, reports an old value of true and a new value of false.
            OnPropertyChanged(new DependencyPropertyChangedEventArgs(ToggledProperty, !Toggled, Toggled));
        }

        private static readonly DependencyProperty ExportUserClickProperty = DependencyProperty.Register("ExportUserClick", typeof(ICommand), typeof(ExportItem));
        private static readonly DependencyProperty ExportUserClickParameterProperty = DependencyProperty.Register("ExportUserClickParameter", typeof(object), typeof(ExportItem));
        /// <summary>
        /// Registered without metadata, so Toggled would default to false; the constructor sets it
        /// to true.
        /// </summary>
        private static readonly DependencyProperty ToggledProperty = DependencyProperty.Register("Toggled", typeof(bool), typeof(ExportItem));
    }
}
