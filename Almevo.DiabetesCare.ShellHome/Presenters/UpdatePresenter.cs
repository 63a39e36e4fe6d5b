/*
 * Offers a pending application update and lets the user apply it now or postpone it. Update opens
 * a modal progress window. Once that window has loaded, UpdateManager.ApplyUpdated runs on a
 * thread-pool thread. Its completion callback moves back to the window's dispatcher, where it
 * either shuts the app down with UpdateAction hooked to exit or reports failure. Progress reports
 * from the UpdateManager singleton are moved to the UI dispatcher and shown as a percentage.
 * Postpone defers the update by PostponeDays and reopens the home screen.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.ShellHome.Views.Dialogs;
using Almevo.DiabetesCare.ShellLogic.Services;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    public class UpdatePresenter : Shell.Presenters.Infrastructure.AbstractPresenter, Globalization.ILocTechRes
    {
        private DownloadUpdateProgress _downloadUpdateProgress;
        /// <summary>
        /// Postpone interval, one day by default, and always a whole number of days when set
        /// through PostponeDays.
        /// </summary>
        private TimeSpan _postponeDays;

        public UpdatePresenter(Shell.Presenters.IApplicationContext applicationContext) : base(applicationContext)
        {
            _postponeDays = TimeSpan.FromDays(1);
            SetView(new UpdateView(), null);
            // Hooks UpdateProgress to the singleton so download progress reaches this presenter.
            // UpdateProgress copes with calls from any thread.
            UpdateManager.Instance.Progress = UpdateProgress;
        }

        public System.Windows.Input.ICommand Update
        {
            get
            {
                return new Shell.Commands.DelegateCommand(() =>
                                                              {
                                                                  var progressWindow = new DownloadUpdateProgress();
                                                                  // ShowDialog blocks until the window closes, so the
                                                                  // work is started from Loaded. This way the window
                                                                  // is already on screen before the download begins.
                                                                  progressWindow.Loaded += ((sender, e) =>
                                                                                                {
                                                                                                    Action applyUpdate =
                                                                                                        () => UpdateManager.Instance.ApplyUpdated();
                                                                                                    // The delegate's BeginInvoke runs ApplyUpdated on a
                                                                                                    // thread-pool thread. The progress window travels as
                                                                                                    // AsyncState so that UpdateCompleted can find it
                                                                                                    // there.
                                                                                                    applyUpdate.BeginInvoke(UpdateCompleted, progressWindow);
                                                                                                });
                                                                  // Window bindings resolve against this presenter, so
                                                                  // Progress updates reach the window.
                                                                  progressWindow.DataContext = this;
                                                                  progressWindow.Topmost = true;
                                                                  progressWindow.ShowDialog();
                                                              });
            }
        }

        /// <summary>
        /// First called on a pool thread, where CheckAccess fails, so it re-posts itself with the
        /// same result to the window's dispatcher. The second call, on the UI thread, takes the
        /// first branch, which ends the call and reports its error. If AsyncState is not a Window,
        /// nothing happens.
        /// </summary>
        void UpdateCompleted(IAsyncResult result)
        {
            var window = result.AsyncState as Window;
            if (window != null && window.Dispatcher.CheckAccess())
            {
                // EndInvoke rethrows what ApplyUpdated threw on the pool thread.
                string error = null;
                try
                {
                    ((Action)((System.Runtime.Remoting.Messaging.AsyncResult)result).AsyncDelegate).EndInvoke(result);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
                if (error == null && UpdateManager.Instance.UpdateAvailable)
                {
                    // UpdateAction is hooked to Exit so that it runs while the app closes, after
                    // Shutdown has begun.
                    Application.Current.Exit += (sender,e) => UpdateManager.Instance.UpdateAction();
                    Application.Current.Shutdown();
                }
                else
                {
                    // The window is closed before the message box, so the message does not sit
                    // behind a topmost modal window.
                    window.Close();
                    MessageBox.Show(Globalization.LocalizedTechnicalTextsService.Loc(this, "TxtApplicationUpdateCheckFailed") +
                                    (error == null ? string.Empty : Environment.NewLine + error));
                }
                
            }
            else
            {
                // Send is the highest dispatcher priority, so the result is handled ahead of other
                // queued UI work.
                if (window!=null) window.Dispatcher.BeginInvoke(DispatcherPriority.Send, new AsyncCallback(UpdateCompleted), result);
            }
        }

        public System.Windows.Input.ICommand Postpone
        {
            get
            {
                // Records the postponement, then swaps in a new home presenter and opens it. The
                // command's can-execute check is false when PostponeDays is 0.
                return new Shell.Commands.DelegateCommand(() =>
                                                              {
                                                                  UpdateManager.Instance.PostponeUpdate(_postponeDays);
                                                                  var home = new HomePresenter(ApplicationContext);
                                                                  ApplicationContext.ReplaceHomePresenter(home);
                                                                  ApplicationContext.Open(home);
                                                              }, () => PostponeDays != 0);
            }
        }

        public string Progress { get; set; }

        /// <summary>
        /// Formats the value as a percentage on the UI thread and raises the change notification,
        /// so 42 becomes "42%". A call from another thread re-posts itself at Normal priority with
        /// the same value.
        /// </summary>
        private void UpdateProgress(int progress)
        {
            if (ApplicationContext.UIDispatcher.CheckAccess())
            {
                Progress = string.Format("{0}%", progress);
                this.OnPropertyChanged(p => p.Progress);
            } else
            {
                ApplicationContext.UIDispatcher.BeginInvoke(DispatcherPriority.Normal,new Action<int>(UpdateProgress),progress);
            }
        }

        public string CurrentVersion
        {
            get
            {
                // Version of the assembly that contains this presenter.
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public string NewVersion
        {
            get
            {
                return UpdateManager.Instance.VersionInfo.LatestVersion.ToString();
            }
        }

        /// <summary>
        /// The getter returns TimeSpan.Days, the whole-day part, so a value set as 3 reads back as
        /// 3.
        /// </summary>
        public int PostponeDays
        {
            get { 
                return _postponeDays.Days; 
            }
            set {
                // Negative values are accepted and give a negative interval. Only 0 disables
                // Postpone.
                _postponeDays = TimeSpan.FromDays(value);
                this.OnPropertyChanged(p => p.PostponeDays);
            }
        }
    }
}
