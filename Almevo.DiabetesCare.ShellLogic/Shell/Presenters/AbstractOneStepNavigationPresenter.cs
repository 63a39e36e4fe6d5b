using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// A screen one step away from another, with a back button to it
    /// </summary>
    public abstract class AbstractOneStepNavigationPresenter : AbstractPresenter
    {
        protected Guid _patientId;

        protected AbstractOneStepNavigationPresenter(IApplicationContext applicationContext)
            : base(applicationContext)
        {
        }

        /// <summary>
        /// Shows the body with the buttons added so far and a back button named btnBack
        /// </summary>
        protected void SetView(Control body, string backCaption, ICommand backCommand)
        {
            AddButton(backCaption, "Media/back.png", backCommand, HorizontalAlignment.Left, false, "btnBack");
            SetView(body, View.ToolbarElements);
        }

        public ICommand GoBack
        {
            get { return new DelegateCommand(() => ApplicationContext.OpenPrevious()); }
        }

        public ICommand NavigateBackWithoutRefresh
        {
            get { return new DelegateCommand(() => ApplicationContext.NavigateHome(false)); }
        }
    }
}
