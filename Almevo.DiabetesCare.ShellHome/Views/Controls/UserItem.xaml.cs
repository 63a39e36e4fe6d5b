/*
 * Makes an existing user's tile run one of three commands: a click on the tile runs UserClick,
 * while the edit and delete buttons in the tile's button template run EditClick and DeleteClick.
 * All three receive the same UserClickParameter, so one value set by the host identifies the user
 * for opening, editing and deleting. The edit and delete buttons sit inside the tile's button, so
 * their Click events bubble up to it. Their handlers mark the event handled so that the tile's own
 * open command does not also run.
 */
using System.Windows;
using System.Windows.Input;

namespace Almevo.DiabetesCare.ShellHome.Views.Controls
{
    /// <summary>
    /// Interaction logic for UserItem.xaml
    /// </summary>
    public partial class UserItem
    {
        /// <summary>
        /// Dependency property for the user click event.
        /// </summary>
        private static readonly DependencyProperty UserClickProperty = DependencyProperty.Register(
            "UserClick", typeof(ICommand),
            typeof(UserItem)
            );

        /// <summary>
        /// Dependency property for the delete user event.
        /// </summary>
        private static readonly DependencyProperty DeleteClickProperty = DependencyProperty.Register(
            "DeleteClick", typeof(ICommand),
            typeof(UserItem)
            );

        /// <summary>
        /// Dependency property for the edit user event.
        /// </summary>
        private static readonly DependencyProperty EditClickProperty = DependencyProperty.Register(
            "EditClick", typeof(ICommand),
            typeof(UserItem)
            );

        /// <summary>
        /// Dependency property for the user click parameter.
        /// </summary>
        private static readonly DependencyProperty UserClickParameterProperty = DependencyProperty.Register(
            "UserClickParameter", typeof(object),
            typeof(UserItem));

        /// <summary>
        /// Gets or sets the user click event.
        /// </summary>
        /// <value>
        /// The user click.
        /// </value>
        public ICommand UserClick
        {
            // Like the other command properties, this is registered without a default and reads
            // null until set or bound; each handler checks for null and then runs nothing.
            get { return (ICommand)GetValue(UserClickProperty); }
            // Bindings update the dependency property directly, not through this setter, so code
            // added here would not run for bound values.
            set { SetValue(UserClickProperty, value); }
        }

        /// <summary>
        /// Gets or sets the delete user click event.
        /// </summary>
        /// <value>
        /// The delete user click.
        /// </value>
        public ICommand DeleteClick
        {
            get { return (ICommand)GetValue(DeleteClickProperty); }
            set { SetValue(DeleteClickProperty, value); }
        }

        /// <summary>
        /// Gets or sets the edit user click event.
        /// </summary>
        /// <value>
        /// The edit user click.
        /// </value>
        public ICommand EditClick
        {
            get { return (ICommand)GetValue(EditClickProperty); }
            set { SetValue(EditClickProperty, value); }
        }

        /// <summary>
        /// Gets or sets the user click parameter.
        /// </summary>
        /// <value>
        /// The user click parameter.
        /// </value>
        public object UserClickParameter
        {
            // The one parameter shared by all three commands; null is passed to them unchanged.
            get { return GetValue(UserClickParameterProperty); }
            set { SetValue(UserClickParameterProperty, value); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="UserItem"/> class.
        /// </summary>
        public UserItem()
        {
            // Loads the XAML and its template, which is where the three click handlers get
            // attached.
            InitializeComponent();
        }

        /// <summary>
        /// Handles the OnClick event of the ButtonBase control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            // Edit or delete clicks bubbling up from the template would also reach this handler,
            // but their handlers mark the event handled first.
            if (UserClick != null) UserClick.Execute(UserClickParameter);
        }

        /// <summary>
        /// Deletes the user.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            // A null DeleteClick is skipped, but the event is still marked handled below.
            if (DeleteClick != null) DeleteClick.Execute(UserClickParameter);
            // Stops this Click from bubbling to the outer button's ButtonBase_OnClick; without it
            // a delete would also run UserClick.
            e.Handled = true;
        }

        /// <summary>
        /// Handles the edit user event.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void Edit_OnClick(object sender, RoutedEventArgs e)
        {
            if (EditClick != null) EditClick.Execute(UserClickParameter);
            // Same reason as in Delete_OnClick: this keeps an edit click from also opening the
            // user through UserClick.
            e.Handled = true;
        }
    }
}
