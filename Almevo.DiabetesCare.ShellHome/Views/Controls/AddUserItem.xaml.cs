/*
 * Gives the add-user tile a command hook: a click on its single button runs the command held in
 * UserClick and passes it UserClickParameter. The hosting view sets or binds both values. While no
 * command is set, a click does nothing.
 */
using System.Windows;
using System.Windows.Input;

namespace Almevo.DiabetesCare.ShellHome.Views.Controls
{
    /// <summary>
    /// Defines an item for adding a new user to the Home feature
    /// </summary>
    public partial class AddUserItem
    {
        /// <summary>
        /// Dependency property for the user click event.
        /// </summary>
        private static readonly DependencyProperty UserClickProperty = DependencyProperty.Register(
            "UserClick", typeof(ICommand),
            typeof(AddUserItem)
            );

        /// <summary>
        /// Dependency property for the user click parameter.
        /// </summary>
        private static readonly DependencyProperty UserClickParameterProperty = DependencyProperty.Register(
            "UserClickParameter", typeof(object),
            typeof(AddUserItem));


        /// <summary>
        /// Gets or sets the user click event.
        /// </summary>
        /// <value>
        /// The user click.
        /// </value>
        public ICommand UserClick
        {
            // Both properties are registered without metadata, so this returns null until a value
            // is set or bound.
            get { return (ICommand)GetValue(UserClickProperty); }
            // Bindings write through the dependency property system without calling this setter,
            // so code added here would not run for bound values.
            set { SetValue(UserClickProperty, value); }
        }

        /// <summary>
        /// Gets or sets the user click parameter.
        /// </summary>
        /// <value>
        /// The user click parameter.
        /// </value>
        public object UserClickParameter
        {
            get { return GetValue(UserClickParameterProperty); }
            set { SetValue(UserClickParameterProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AddUserItem"/> class.
        /// </summary>
        public AddUserItem()
        {
            // Loads the XAML, which attaches ButtonBase_OnClick to the button; without it clicks
            // reach no handler.
            InitializeComponent();
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Only a null check guards the call. CanExecute is not consulted, so the button stays
            // clickable whatever the command reports, and a null parameter is passed on as it is.
            if (UserClick != null) UserClick.Execute(UserClickParameter);
        }
    }
}
