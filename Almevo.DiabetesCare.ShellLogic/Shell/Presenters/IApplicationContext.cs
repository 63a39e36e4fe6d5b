using System.Windows.Threading;
using Almevo.DiabetesCare.Shell.Events;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The window the presenters are shown in: navigation between them, the UI thread, the program's
    /// event aggregator and the status line
    /// </summary>
    public interface IApplicationContext
    {
        void Open<T>(T presenter) where T : IPresenter;

        /// <summary>
        /// Shows the presenter that was shown before the current one
        /// </summary>
        void OpenPrevious();

        /// <summary>
        /// Shows the home presenter, refreshing it first when refresh is true
        /// </summary>
        void NavigateHome(bool refresh);

        void ReplaceHomePresenter(IPresenter homePresenter);

        /// <summary>
        /// The presenter shown before the current one
        /// </summary>
        IPresenter PreviousPresenter { get; }

        IPresenter CurrentPresenter { get; }

        Dispatcher UIDispatcher { get; }

        EventAggregator EventAggregator { get; }

        /// <summary>
        /// Shows a value in the status line under its category; callable from any thread
        /// </summary>
        void SetStatus(string category, object value);

        object GetStatus(string category);

        void ClearStatus(string category);
    }
}
