/*
 * Connects the timeline control to the charts presenter held in DataContext. On each load, the
 * visible start, the selected range and the readings are copied from the presenter and the
 * timeline is redrawn. The first load also subscribes to three sources. Presenter data updates
 * repeat that setup. DateFrom and DateTo changes move only the selection. Timeline selection
 * changes are sent back to the presenter as a new date range. A button shows or hides the date
 * range panel.
 */
using System;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Shell.Views.Controls;

namespace Almevo.DiabetesCare.ShellHome.Views
{
    using System.Windows.Input;

    public partial class PatientChartsAndStatisticsView
    {
        /// <summary>
        /// This flag is never reset. The subscriptions stay tied to the presenter that was
        /// DataContext on the first load.
        /// </summary>
        private bool _handlersAdded;

        public PatientChartsAndStatisticsView()
        {
            InitializeComponent();

            Loaded += (s, a) =>
            {
                // DataContext must implement IChartsPresenterHolder by the time the view loads, or
                // this cast throws.
                var presenter = (IChartsPresenterHolder)DataContext;
                // A MinValue CalendarFrom is treated the same as no value.
                if (presenter.CalendarFrom != null && presenter.CalendarFrom != DateTime.MinValue)
                {   
                    // The lead-in before CalendarFrom widens for older starts. At 50 days ago it
                    // is 3 days. At 200 days ago it is 10 days, so the start is CalendarFrom's
                    // date minus 10. At 400 days ago it is 30 days.
                    var calendarDays = 3;
                    var days = DateTime.Now.Subtract(presenter.CalendarFrom.Value).Days;
                    if (days > 365)
                    {
                        calendarDays = 30;
                    }
                    else if (days > 100)
                    {
                        calendarDays = 10;
                    }
                    tlMainView.StartDate = (presenter.CalendarFrom.Value).Date.AddDays(calendarDays * -1);
                }
                else
                {
                    // This branch is reached only when CalendarFrom is null or MinValue. The
                    // condition holds, so the start is three years before today.
                    tlMainView.StartDate = presenter.CalendarFrom == null || presenter.CalendarFrom == DateTime.MinValue 
                                                ? DateTime.Now.Date.AddYears(-3) 
                                                : presenter.CalendarFrom.Value.Date.AddDays(-30);
                }
                // With no DateFrom the selection begins at the timeline start. With no DateTo it
                // ends today. Time of day is dropped in both cases.
                tlMainView.SelectedStartDate = !presenter.DateFrom.HasValue ? tlMainView.StartDate : presenter.DateFrom.Value.Date;
                tlMainView.SelectedEndDate = !presenter.DateTo.HasValue ? DateTime.Now.Date : presenter.DateTo.Value.Date;
                tlMainView.SourceData = presenter.ReadingsSummary;
                // The timeline is drawn only after the dates and the data are set, so one draw
                // shows all of them.
                tlMainView.DrawTimeline();
                // The view is loaded again on each return to it; its handlers are added once.
                if (_handlersAdded) return;
                _handlersAdded = true;
                // User changes to the selection flow back to the presenter through this handler.
                tlMainView.OnSelectedDatesChanged += this.TlMainView_OnSelectedDatesChanged;

                // After the presenter reloads, its data and calendar start can change. The handler
                // therefore repeats the whole load setup.
                presenter.DataUpdated += (sd, ar) =>
                {
                    if (presenter.CalendarFrom != null && presenter.CalendarFrom != DateTime.MinValue)
                    {
                        var calendarDays = 3;
                        var days = DateTime.Now.Subtract(presenter.CalendarFrom.Value).Days;
                        if (days > 365)
                        {
                            calendarDays = 30;
                        }
                        else if (days > 100)
                        {
                            calendarDays = 10;
                        }
                        tlMainView.StartDate = (presenter.CalendarFrom.Value).Date.AddDays(calendarDays * -1);
                    }
                    else
                    {
                        tlMainView.StartDate = presenter.CalendarFrom == null || presenter.CalendarFrom == DateTime.MinValue
                                                ? DateTime.Now.Date.AddYears(-3)
                                                : presenter.CalendarFrom.Value.Date.AddDays(-30);
                    }
                    tlMainView.SelectedStartDate = !presenter.DateFrom.HasValue ? tlMainView.StartDate : presenter.DateFrom.Value.Date;
                    tlMainView.SelectedEndDate = !presenter.DateTo.HasValue ? DateTime.Now.Date : presenter.DateTo.Value.Date;
                    tlMainView.SourceData = presenter.ReadingsSummary;
                    tlMainView.DrawTimeline();
                };
                // Only the selected bounds follow these two properties. The timeline start and the
                // data stay as they are.
                presenter.PropertyChanged += (sd, ar) =>
                {
                    if (ar.PropertyName.Equals("DateFrom"))
                    {
                        tlMainView.SelectedStartDate = presenter.DateFrom.HasValue ? presenter.DateFrom.Value.Date : tlMainView.StartDate;
                        tlMainView.DrawTimeline();
                    }
                    if (ar.PropertyName.Equals("DateTo"))
                    {
                        tlMainView.SelectedEndDate = presenter.DateTo.HasValue ? presenter.DateTo.Value.Date : DateTime.Now.Date;
                        tlMainView.DrawTimeline();
                    }
                };
            };
        }
        
        /// <summary>
        /// The wait cursor shows while the presenter reloads for the chosen range, and the previous
        /// cursor comes back afterwards. Dispatcher.Invoke returns only once the update has run on
        /// the view's thread.
        /// </summary>
        private void TlMainView_OnSelectedDatesChanged(object sender, EventArgs e)
        {
            Cursor previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
            Dispatcher.Invoke(new System.Action(() =>
                {
                    var presenter = (IChartsPresenterHolder)this.DataContext;
                    presenter.UpdateDatesRange(tlMainView.SelectedStartDate, tlMainView.SelectedEndDate);
                    Mouse.OverrideCursor = previousCursor;
                }
            ));
        }

        /// <summary>
        /// Hidden keeps the panel's layout space. Any state other than Hidden, Collapsed included,
        /// becomes Hidden.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.dateRange.Visibility == System.Windows.Visibility.Hidden)
            {
                this.dateRange.Visibility = System.Windows.Visibility.Visible;
            }
            else
                this.dateRange.Visibility = System.Windows.Visibility.Hidden;
        }
    }
}
