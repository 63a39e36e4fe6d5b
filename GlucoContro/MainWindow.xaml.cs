/*
 * Keeps a stack of presenters whose last entry is the one on screen, and a home presenter that
 * NavigateHome returns to. Open pushes, OpenPrevious pops, and NavigateHome resets the stack to
 * the home alone; each then hands the top presenter to Show, which swaps the body and rebuilds the
 * toolbar. Status values are kept per category under a lock and redrawn into the status line on
 * the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Almevo.DiabetesCare.Shell.Events;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.ShellHome.Presenters;

namespace GlucoContro
{
    /// <summary>
    /// The window the presenters are shown in: the current one's toolbar and body, the status line,
    /// and the way back through the presenters shown before
    /// </summary>
    public partial class MainWindow : Window, IApplicationContext
    {
        private readonly List<IPresenter> _history = new List<IPresenter>();
        /// <summary>
        /// Status values by category, each drawn as one entry of the status line; locked because
        /// GetStatus reads it without going through the dispatcher.
        /// </summary>
        private readonly Dictionary<string, object> _status = new Dictionary<string, object>();
        /// <summary>
        /// Null until a HomePresenter is opened or ReplaceHomePresenter sets one; NavigateHome
        /// needs it set.
        /// </summary>
        private IPresenter _home;

        public MainWindow()
        {
            InitializeComponent();
            EventAggregator = new EventAggregator();
        }

        /// <summary>
        /// Shows the presenter; one that has no view, as one whose patient is gone, is not shown. A home
        /// presenter opened becomes the home, and the way back starts from it.
        /// </summary>
        public void Open<T>(T presenter) where T : IPresenter
        {
            // A null presenter, or one without a view, is ignored, so the stack and the screen
            // stay as they were.
            if (presenter == null || presenter.View == null) return;
            // Opening a home presenter drops the whole way back, so OpenPrevious cannot go behind
            // it; for example, [Home, A, B] becomes [Home2] after Home2 is opened.
            if (presenter is HomePresenter)
            {
                _home = presenter;
                _history.Clear();
            }
            _history.Add(presenter);
            Show(presenter);
        }

        public void OpenPrevious()
        {
            // With fewer than two entries there is nothing behind the current presenter, so
            // nothing happens; otherwise [Home, A] becomes [Home] and Home is shown again.
            if (_history.Count < 2) return;
            _history.RemoveAt(_history.Count - 1);
            Show(_history.Last());
        }

        public void NavigateHome(bool refresh)
        {
            // The refresh runs before the stack is reset and the home is shown, so it reappears
            // with fresh data.
            if (refresh) _home.Refresh();
            _history.Clear();
            _history.Add(_home);
            Show(_home);
        }

        public void ReplaceHomePresenter(IPresenter homePresenter)
        {
            // Only changes where NavigateHome goes; the stack and the screen are left as they are,
            // unlike opening a HomePresenter.
            _home = homePresenter;
        }

        public IPresenter PreviousPresenter
        {
            // The entry just below the top, which is the one OpenPrevious would show.
            get { return _history.Count > 1 ? _history[_history.Count - 2] : null; }
        }

        public IPresenter CurrentPresenter
        {
            get { return _history.LastOrDefault(); }
        }

        public Dispatcher UIDispatcher
        {
            get { return Dispatcher; }
        }

        public EventAggregator EventAggregator { get; private set; }

        public void SetStatus(string category, object value)
        {
            // Invoke runs the change on the UI thread and waits for it, so other threads can set a
            // status while the status line is only touched by the dispatcher; a new value for a
            // category replaces the old one.
            Dispatcher.Invoke(new Action(() =>
                {
                    lock (_status) _status[category] = value;
                    ShowStatus();
                }));
        }

        public object GetStatus(string category)
        {
            lock (_status)
            {
                object value;
                return _status.TryGetValue(category, out value) ? value : null;
            }
        }

        public void ClearStatus(string category)
        {
            Dispatcher.Invoke(new Action(() =>
                {
                    lock (_status) _status.Remove(category);
                    ShowStatus();
                }));
        }

        private void Show(IPresenter presenter)
        {
            // The toolbar is cleared first, so a view with no toolbar elements leaves it empty.
            Toolbar.Children.Clear();
            body.Content = presenter.View.Body;
            if (presenter.View.ToolbarElements == null) return;
            foreach (var element in presenter.View.ToolbarElements)
                Toolbar.Children.Add(element);
        }

        private void ShowStatus()
        {
            statusLine.Children.Clear();
            lock (_status)
                foreach (var value in _status.Values)
                    statusLine.Children.Add(value as UIElement ?? new TextBlock { Text = value.ToString(), Margin = new Thickness(5, 0, 5, 0) });
        }
    }
}
