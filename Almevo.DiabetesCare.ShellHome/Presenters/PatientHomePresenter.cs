/*
 * Builds the patient home screen and coordinates the child presenters that fill its tabs:
 * readings, actions, devices, settings, charts and statistics. The constructor loads the patient,
 * then queues the child construction on the UI dispatcher, so every member that touches
 * `_readings` or `_charts` may run before they exist. The readings presenter is the hub. Its date
 * range changes feed back through SyncCalendars into the charts. The toggle properties forward
 * visibility filters to it. The date-range commands compute a window from the calendar bounds and
 * pass it to its UpdateDatesRange.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Readings;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell;
using Almevo.DiabetesCare.Shell.Commands;
using Almevo.DiabetesCare.Shell.Events;
using Almevo.DiabetesCare.Shell.Presenters;
using Almevo.DiabetesCare.Shell.Services;
using Almevo.DiabetesCare.Shell.Services.CommunicationServices;
using Almevo.DiabetesCare.Shell.Presenters.Enums;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.ShellHome.Views;
using Almevo.DiabetesCare.ShellHome.Views.Dialogs;
using System.Collections.Generic;
using Almevo.DiabetesCare.Shell.Services.ContourMonitorDriver;
using Almevo.DiabetesCare.ShellHome.Presenters.HelpDefs;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;
using Almevo.DiabetesCare.ShellLogic.Views.Infrastructure;
using log4net;
using StructureMap;

namespace Almevo.DiabetesCare.ShellHome.Presenters
{
    /// <summary>
    /// Presenter for one patient's home screen. It reads calendar bounds and filter availability
    /// from the readings repository and raises property changes so the bound view refreshes its
    /// controls.
    /// </summary>
    internal class PatientHomePresenter : AbstractOneStepNavigationPresenter,
        IChartsPresenterHolder, INotifyPropertyChanged,
        IEventListener<PatientSettingsUpdated>, IPatientHomePresenter, ILocTechRes
    {
        /// <summary>
        /// Shared with the readings and actions child presenters and used directly for the min/max
        /// reading dates and the flag availability queries.
        /// </summary>
        private readonly IReadingsRepository _readingsRepository;

        #region Contained presenters

        /// <summary>
        /// Null until the first dispatcher action in the constructor runs, so getters and setters
        /// below check it before use.
        /// </summary>
        private PatientReadingsPresenter _readings;
        private PatientSettingsPresenter _settings;
        private PatientHomeActionsPresenter _actions;
        private PatientChartsPresenter _charts;
        private PatientDevicesPresenter _devices;
        private PatientStatisticsPresenter _statistics;
        /// <summary>
        /// Patient-wide first reading date, cached by SetCalendarDates.
        /// RefreshCalendarUpperAndLowerBounds prefers it over a fresh repository query when no
        /// visit filter is active.
        /// </summary>
        private DateTime? _totalPatientDateFrom;
        /// <summary>
        /// Patient-wide last reading date, cached together with _totalPatientDateFrom.
        /// </summary>
        private DateTime? _totalPatientDateTo;


        /// <summary>
        /// Null when the repository finds no patient for the id; the constructor then navigates
        /// home and builds nothing else.
        /// </summary>
        public Patient Patient { get; private set; }

        #endregion
        
        #region Constructors

        /// <summary>
        /// Resolves the readings repository from the container by passing null to the full
        /// constructor.
        /// </summary>
        public PatientHomePresenter(IApplicationContext applicationContext, Guid patientId)
            : this(applicationContext, patientId, null) {}

        /// <summary>
        /// Stops early and leaves the view unset when the patient is missing. Otherwise it
        /// registers the view and toolbar buttons at once and defers the child presenters to the UI
        /// dispatcher.
        /// </summary>
        public PatientHomePresenter(IApplicationContext applicationContext, Guid patientId, IReadingsRepository readingsRepository)
            : base(applicationContext)
        {
            _patientId = patientId;
            // A null argument falls back to the StructureMap-registered implementation.
            _readingsRepository = readingsRepository ?? ObjectFactory.GetInstance<IReadingsRepository>();
            Patient = ObjectFactory.GetInstance<IPatientRepository>().Get(patientId);

            if (Patient == null)
            {
                applicationContext.NavigateHome(false);
                return;
            }

            // Deferred with BeginInvoke, so this runs after the constructor returns. Until then
            // _readings, _actions and _devices are null.
            ApplicationContext.UIDispatcher.BeginInvoke(new Action(() =>
            {
                _readings = new PatientReadingsPresenter(applicationContext, patientId, _readingsRepository);
                // The `as` cast hands the actions presenter null unless the repository is a
                // NetworkReadingsRepository.
                _actions = new PatientHomeActionsPresenter(ApplicationContext, Patient, _readings, this, _readingsRepository as NetworkReadingsRepository);
                _devices = new PatientDevicesPresenter(ApplicationContext, patientId);

                // Each date range change from the readings presenter re-raises the calendar
                // properties, redraws the charts, and refreshes ShowFullRange bindings.
                _readings.DateRangeChanged +=
                    delegate(object sender, DateRangeChangedEvent e) { SyncCalendars(e);
                                                                     this.OnPropertyChanged(p => p.ShowFullRange);
                                                                     };
                // When the actions presenter reports new readings, the readings list reloads from
                // the repository.
                _actions.ReadingsUpdated += delegate { _readings.Refresh(); };

                ReadingsContent = _readings.View.Body;
                RightHomeActions = _actions.View.Body;
                // Must run before the notifications below so CalendarFrom/CalendarTo already hold
                // the patient's reading span when the view rebinds.
                SetCalendarDates();
                OnPropertyChanged("ReadingsContent");
                OnPropertyChanged("RightHomeActions");
                this.OnPropertyChanged(e => e.ShowFullRange);
                
                // Called from inside this action, so its queued actions run after _readings
                // exists; the charts and statistics presenters depend on it.
                FireTheRest();
                // Passing true also sets the device toggles to match which devices have readings.
                CheckCanFilters(true);

            }));

            SetView(new PatientHomeView());

            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnHelp"), "Media/help.png", Help, HorizontalAlignment.Right
                      , false, "btnHelp", false);
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnEditProfile"), "Media/editProfile.png", EditPatient, HorizontalAlignment.Right, false );
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnRemoveProfile"), "Media/removeProfile.png", DeletePatient, HorizontalAlignment.Right, false);
            ApplicationContext.EventAggregator.AddListener<PatientSettingsUpdated>(this);
            
        }

        #endregion

        /// <summary>
        /// Adds the back button before the body is attached. The back button uses
        /// NavigateBackWithoutRefresh, while Backspace inside the body navigates home with a
        /// refresh.
        /// </summary>
        protected void SetView(Control body)
        {
            AddButton(LocalizedTechnicalTextsService.Loc(this, "txtBtnBackToUsers"), "Media/back.png", NavigateBackWithoutRefresh);
            if (body != null)
            {
                body.KeyDown += (sender, e) =>
                                    {
                                        if (e.Key == Key.Back)
                                            ApplicationContext.NavigateHome(true);
                                    };
            }

            SetView(body, View.ToolbarElements);
        }

        #region Properties

        public Control ReadingsContent { get; private set; }
        public Control PatientSettings { get; private set; }
        public Control RightHomeActions { get; private set; }
        public Control Charts { get; private set; }
        public Control Statistics { get; private set; }
        public Control DevicesContent { get; private set; }

        /// <summary>
        /// Falls back from the explicit start date to the earliest loaded reading and then to
        /// today. For example, with FromDate unset and MinDate on the 3rd, the 3rd is returned.
        /// Returns null only while _readings is not yet built.
        /// </summary>
        public DateTime? DateFrom
        {
            get
            {
                if (_readings == null) 
                    return null;
                return _readings.FromDate ?? _readings.MinDate ?? DateTime.Now.Date;
            }
            set
            {
                // The setter has no null guard, so it is only usable after the deferred
                // construction has run.
                _readings.FromDate = value;
                this.OnPropertyChanged(p => p.DateFrom);
                SyncCalendars(null);
            }
        }


        /// <summary>
        /// Lower bound offered by the date pickers, truncated to a date. Set by SetCalendarDates,
        /// the visit filter and RefreshCalendarUpperAndLowerBounds.
        /// </summary>
        public DateTime? CalendarFrom { get; set; }

        public DateTime? CalendarTo { get; set; }

        /// <summary>
        /// Mirror of DateFrom: explicit end date, then latest loaded reading, then today.
        /// </summary>
        public DateTime? DateTo
        {
            get
            {
                if (_readings == null)
                    return null;
                return _readings.ToDate ?? _readings.MaxDate ?? DateTime.Now.Date;
            }
            set
            {
                _readings.ToDate = value;
                this.OnPropertyChanged(p => p.DateTo);
                SyncCalendars(null);
            }
        }
        #endregion

        #region Commands
        /// <summary>
        /// Each get builds a new command. Deletion runs only when the confirmation dialog returns
        /// true (ShowDialog yields bool?, so null or false both cancel).
        /// </summary>
        protected ICommand DeletePatient
        {
            get
            {
                return new DelegateCommand(delegate
                                               {
                                                   if (Patient != null
                                                        && new ConfirmPatientDelete().ShowDialog() == true)
                                                   {
                                                       // The patient's norm is removed before the patient
                                                       // record itself, then the shell returns home with a
                                                       // refresh.
                                                       ObjectFactory.GetInstance<INormRepository>().DeleteNorm(Patient.Id);
                                                       ObjectFactory.GetInstance<IPatientRepository>().Delete(Patient.Id);
                                                       ApplicationContext.NavigateHome(true);
                                                   }
                                               });
            }
        }

        /// <summary>
        /// Opens the edit presenter for the current patient id; does nothing when no patient was
        /// loaded.
        /// </summary>
        protected ICommand EditPatient
        {
            get
            {
                return new DelegateCommand(delegate
                                               {
                                                   if (Patient != null)
                                                       ApplicationContext.Open(new EditPatientPresenter(ApplicationContext, Patient.Id));
                                               });
            }
        }

        #endregion

        #region BlackList

        /// <summary>
        /// Meal-related filters start on; the device filters below start off until
        /// CheckCanFilters(true) sets them from data availability.
        /// </summary>
        private bool _afterMealToggled = true;
        public bool AfterMealToggled
        {
            get { return _afterMealToggled; }
            set
            {
                // The value is stored even when the readings presenter does not exist yet, but it
                // is forwarded only when both Patient and _readings are set. The same pattern
                // holds for every toggle in this region.
                _afterMealToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.AfterMealVisible = _afterMealToggled;
                }
            }
        }

        private bool _beforeMealToggled = true;
        public bool BeforeMealToggled
        {
            get { return _beforeMealToggled; }
            set
            {
                _beforeMealToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.BeforeMealVisible = _beforeMealToggled;
                }
            }
        }

        private bool _noMarkToggled = true;
        public bool NoMarkToggled
        {
            get { return _noMarkToggled; }
            set
            {
                _noMarkToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.NoMarkVisible = _noMarkToggled;
                }
            }
        }

        private bool _logbookToggled = true;
        public bool LogbookToggled
        {
            get { return _logbookToggled; }
            set
            {
                _logbookToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.LogbookVisible = _logbookToggled;
                }
            }
        }

        private bool _fastingToggled = true;
        public bool FastingToggled
        {
            get { return _fastingToggled; }
            set
            {
                _fastingToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.FastingVisible = _fastingToggled;
                }
            }
        }

        /// <summary>
        /// Besides its setter, CheckCanFilters(true) also writes this field directly; that path
        /// does not forward it to _readings or raise a change.
        /// </summary>
        private bool _contourTSToggled;

        public bool ContourTSToggled
        {
            get { return _contourTSToggled; }
            set
            {
                _contourTSToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.ContourTSVisible = _contourTSToggled;
                }
            }
        }

        private bool _contourLinkToggled;

        public bool ContourLinkToggled
        {
            get { return _contourLinkToggled; }
            set
            {
                _contourLinkToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.ContourLinkVisible = _contourLinkToggled;
                }
            }
        }

        private bool _contourPlusToggled;

        public bool ContourPlusToggled
        {
            get { return _contourPlusToggled; }
            set
            {
                _contourPlusToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.ContourPlusVisible = _contourPlusToggled;
                }
            }
        }

        private bool _onyxToggled;
        public bool OnyxToggled
        {
            get { return _onyxToggled; }
            set
            {
                _onyxToggled = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    _readings.OnyxVisible = _onyxToggled;
                }
            }
        }

        /// <summary>
        /// Null means no visit filter: all of the patient's readings are in scope. A list restricts
        /// readings and calendar bounds to those visits.
        /// </summary>
        private IList<Guid> _selectedVisitsFiltering = null;
        public IList<Guid> SelectedVisitsFiltering
        {
            get { return _selectedVisitsFiltering; }
            set
            {
                _selectedVisitsFiltering = value;
                if (Patient != null)
                {
                    if (_readings == null)
                        return;
                    
                    _readings.SelectedVisitsFilter = _selectedVisitsFiltering;
                    // The calendar bounds follow the filter: the min/max reading dates of the
                    // chosen visits, or of the whole patient when the filter is cleared.
                    CalendarFrom = value != null ? _readingsRepository.GetMinReadingDateByVisit(_selectedVisitsFiltering) : _readingsRepository.GetMinReadingDateByPatient(_patientId);
                    CalendarTo = value != null ? _readingsRepository.GetMaxReadingDateByVisit(_selectedVisitsFiltering) : _readingsRepository.GetMaxReadingDateByPatient(_patientId);
                    // Time of day is dropped so the pickers compare whole days.
                    if (CalendarFrom.HasValue)
                        CalendarFrom = CalendarFrom.Value.Date;
                    if (CalendarTo.HasValue)
                        CalendarTo = CalendarTo.Value.Date;
                    this.OnPropertyChanged(p => p.CalendarFrom);
                    this.OnPropertyChanged(p => p.CalendarTo);
                    this.OnPropertyChanged(p => p.DateFrom);
                    this.OnPropertyChanged(p => p.DateTo);
                }
            }
        }



        #endregion

        #region Filtering

        public bool CanPreMealFilter { get; set; }
        public bool CanPostMealFilter { get; set; }
        public bool CanNoMarkFilter { get; set; }
        public bool CanLogbookFilter { get; set; }
        public bool CanFastingFilter { get; set; }
        public bool CanContourLinkFilter { get; set; }
        public bool CanContourTSFilter { get; set; }
        public bool CanContourPlusFilter { get; set; }
        public bool CanOnyxFilter { get; set; }

        #endregion

        #region Events

        public event EventHandler<EventArgs> DataUpdated;
        #endregion

        /// <summary>
        /// Starts at 1, the entry whose selection clears the visit filter.
        /// </summary>
        private int _comboBoxVisitFilterSelectedIndex = 1;
        /// <summary>
        /// True whenever the shell's current presenter is not a patient home presenter, meaning
        /// this screen has been left.
        /// </summary>
        public bool IsPatientHomeLeft
        {
            get
            {
                if (ApplicationContext.CurrentPresenter is PatientHomePresenter)
                {
                    return false;
                }
                return true;
            }
        }

        public int ComboBoxVisitFilterSelectedIndex
        {
            get { return _comboBoxVisitFilterSelectedIndex; }
            set
            {
                _comboBoxVisitFilterSelectedIndex = value;
                this.OnPropertyChanged(p => p.ComboBoxVisitFilterSelectedIndex);
                // Only index 1 clears the filter here; other indices leave the current visit
                // selection for SetVisitsFilter to supply.
                if (_comboBoxVisitFilterSelectedIndex == 1)
                    SetVisitsFilter(null);
            }
        }

        /// <summary>
        /// Formats the localized text with the number of selected visits, for example 3 for a
        /// three-visit filter. Null hides it when no filter is active.
        /// </summary>
        public string NumberOfVisistsSelected
        {
            get
            {
                if (_selectedVisitsFiltering != null)
                    return String.Format(LocalizedTechnicalTextsService.Loc(this, "txtResultsFromVisits"),
                        _selectedVisitsFiltering.Count);
                else
                    return null;
            }
        }

        /// <summary>
        /// Routes through the SelectedVisitsFiltering setter so readings and calendar bounds update
        /// before the count text and list notifications are raised.
        /// </summary>
        public void SetVisitsFilter(List<Guid> guidList)
        {
            SelectedVisitsFiltering = guidList;
            this.OnPropertyChanged(p => p.NumberOfVisistsSelected);
            this.OnPropertyChanged(p => p.SelectedVisitsFiltering);
        }

        /// <summary>
        /// Queries which reading marks and device sources the patient has data for and exposes each
        /// as a Can flag for enabling filter controls. With setToggles true, the four device
        /// toggles are set to match availability. The meal and logbook toggles are never touched
        /// here.
        /// </summary>
        private void CheckCanFilters(bool setToggles)
        {
            FlagsAvailability flags = _readingsRepository.GetFlagsAvailability(_patientId);

            CanPreMealFilter = flags.HasBeforeMeal;
            CanPostMealFilter = flags.HasAfterMeal;
            CanNoMarkFilter = flags.HasNoMark;
            
            CanLogbookFilter = flags.HasLogbook;
            CanFastingFilter = flags.HasFasting;

            CanContourLinkFilter = flags.HasContourLink;
            CanContourTSFilter = flags.HasContourTs;
            CanContourPlusFilter = flags.HasContourPlus;
            CanOnyxFilter = flags.HasOnyx;

            if (setToggles)
            {
                _contourLinkToggled = CanContourLinkFilter;
                _contourTSToggled = CanContourTSFilter;
                _contourPlusToggled = CanContourPlusFilter;
                _onyxToggled = CanOnyxFilter;
            }

            this.OnPropertyChanged(p => p.CanPreMealFilter);
            this.OnPropertyChanged(p => p.CanPostMealFilter);
            this.OnPropertyChanged(p => p.CanNoMarkFilter);
            this.OnPropertyChanged(p => p.CanLogbookFilter);
            this.OnPropertyChanged(p => p.CanFastingFilter);

            this.OnPropertyChanged(p => p.CanContourLinkFilter);
            this.OnPropertyChanged(p => p.CanContourTSFilter);
            this.OnPropertyChanged(p => p.CanContourPlusFilter);
            this.OnPropertyChanged(p => p.CanOnyxFilter);
        }

        /// <summary>
        /// Switches to the first tab and sets the visit combo to index 0, which does not clear an
        /// active visit filter.
        /// </summary>
        public void GotoReadingsTab()
        {
            ((PatientHomeView)View.Body).tabControl1.SelectedIndex = 0;
            ComboBoxVisitFilterSelectedIndex = 0;
        }

        /// <summary>
        /// Caches the patient-wide reading span and sets the calendar bounds from it. When the
        /// patient has no readings, both repository calls return no value and the previous calendar
        /// bounds remain.
        /// </summary>
        public void SetCalendarDates()
        {
            _totalPatientDateTo = _readingsRepository.GetMaxReadingDateByPatient(_patientId);
            if (_totalPatientDateTo.HasValue)
                CalendarTo = _totalPatientDateTo.Value.Date;
            _totalPatientDateFrom = _readingsRepository.GetMinReadingDateByPatient(_patientId);
            if (_totalPatientDateFrom.HasValue)
                CalendarFrom = _totalPatientDateFrom.Value.Date;
        }

        /// <summary>
        /// Queues each remaining child view as its own dispatcher action. They are built one at a
        /// time after the readings and actions views rather than in one long UI block.
        /// </summary>
        private void FireTheRest()
        {
            ApplicationContext.UIDispatcher.BeginInvoke(new Action(() =>
                {
                    DevicesContent = _devices.View.Body;
                    this.OnPropertyChanged(p => p.DevicesContent);
                }));
            ApplicationContext.UIDispatcher.BeginInvoke(new Action(() =>
                                                                       {
                                                             // The settings presenter receives the home view
                                                             // itself, so View must already be set. The
                                                             // constructor's SetView guarantees that before this
                                                             // action runs.
                                                             _settings = new PatientSettingsPresenter(ApplicationContext, _patientId, (PatientHomeView)View.Body);
                                                             PatientSettings = _settings.View.Body;
                                                             this.OnPropertyChanged(p => p.PatientSettings);
                                                                           }));
            ApplicationContext.UIDispatcher.BeginInvoke(new Action(() =>
                                                                       {
                                                                           // The charts share the readings presenter's
                                                                           // intervals, raw readings and norms, and get the
                                                                           // presenter itself for later updates.
                                                                           _charts = new PatientChartsPresenter(
                                                                               ApplicationContext, _readings.Intervals,
                                                                               _readings.RawReadings, _readings.Norms,
                                                                               _readings);
                                                                           Charts = _charts.View.Body;
                                                                           OnPropertyChanged("Charts");
                                    
                                                                       }));
            ApplicationContext.UIDispatcher.BeginInvoke(new Action(() =>
                                                                       {
                                                                           // Statistics start hidden.
                                                                           _statistics = new PatientStatisticsPresenter(
                                                                               ApplicationContext, _readings, Visibility.Hidden);
                                                                           Statistics = _statistics.View.Body;
                                                                           OnPropertyChanged("Statistics");
                                    
                                                                       }));
        }

        /// <summary>
        /// Invoked for integer messages published by the contour monitor service, showing the
        /// payload in a message box over the main window.
        /// </summary>
        [ServiceEventSubscriber(typeof (ContourMonitorService), typeof (int))]
        public void HandleContourInt(object sender, ServiceMessageEventArgs e)
        {
            MessageBox.Show(Application.Current.MainWindow, "Integer Signaled In Patient: " + e.Message);
        }

        /// <summary>
        /// Same as HandleContourInt but for string payloads.
        /// </summary>
        [ServiceEventSubscriber(typeof (ContourMonitorService), typeof (string))]
        public void HandleContourString(object sender, ServiceMessageEventArgs e)
        {
            MessageBox.Show(Application.Current.MainWindow, "String Signaled In Patient: " + e.Message);
        }

        /// <summary>
        /// Called both from the readings presenter's range event and from the DateFrom/DateTo
        /// setters with null. Re-raises the date properties, re-checks filter availability without
        /// resetting toggles, then pushes the current raw readings into the charts and redraws.
        /// </summary>
        public void SyncCalendars(DateRangeChangedEvent e)
        {
            this.OnPropertyChanged(p => p.DateTo);
            this.OnPropertyChanged(p => p.DateFrom);
            this.OnPropertyChanged(p => p.CalendarFrom);
            this.OnPropertyChanged(p => p.CalendarTo);

            CheckCanFilters(false);

            // Needs _charts, which exists only after the queued charts action in FireTheRest has
            // run.
            _charts.Readings = _readings.RawReadings;
            _charts.ReDraw();
        }

        #region IPatientEventFired Members

        /// <summary>
        /// Synchronous Invoke, so the handler returns only after readings reload and the charts
        /// take the new intervals and norms.
        /// </summary>
        public void HandleMessage(PatientSettingsUpdated message)
        {
            //message is ignored for now
            ApplicationContext.UIDispatcher.Invoke(new Action(() =>
                                                                  {
                    _readings.Refresh();
                    _charts.DayIntervals = _readings.Intervals;
                    _charts.Norms = _readings.Norms;
                    _charts.ReDraw();
                }));
        }

        #endregion
        #region IPresenter Members
        
        /// <summary>
        /// The parameterless refresh always reloads readings.
        /// </summary>
        public override void Refresh()
        {
            Refresh(true);
        }

        /// <summary>
        /// After the base refresh, runs on the UI thread: it refreshes the readings presenter,
        /// fully or without reloading readings. It then builds new charts and statistics presenters
        /// rather than updating the old ones, raises the bindings and signals DataUpdated with null
        /// event args.
        /// </summary>
        public void Refresh(bool withReadings)
        {
            base.Refresh();
            if (ApplicationContext != null && Patient != null)
            {
                ApplicationContext.UIDispatcher.Invoke(new Action(() =>
                {
                    if (withReadings)
                        _readings.Refresh();
                    else
                    {
                        _readings.RefreshWithoutReadings();
                    }
                    _charts = new PatientChartsPresenter(ApplicationContext, _readings.Intervals, _readings.RawReadings, _readings.Norms, _readings);
                    _statistics = new PatientStatisticsPresenter(ApplicationContext, _readings, Visibility.Hidden);
                    Charts = _charts.View.Body;
                    Statistics = _statistics.View.Body;
                    this.OnPropertyChanged(p => p.DateTo);
                    this.OnPropertyChanged(p => p.DateFrom);
                    this.OnPropertyChanged(p=>p.ReadingsContent);
                    this.OnPropertyChanged(p => p.Charts);
                    this.OnPropertyChanged(e=>e.ShowFullRange);
                    this.OnPropertyChanged(p => p.Statistics);
                    if (DataUpdated != null)
                        DataUpdated(this, null);
                }));
            }
        }


        #endregion

        #region Change the date shown

        /// <summary>
        /// Resets the calendar bounds, then shows the whole span they cover.
        /// </summary>
        public ICommand ShowFullRange
        {
            get
            {
                return new DelegateCommand(delegate
                {
                    RefreshCalendarUpperAndLowerBounds();
                    _readings.UpdateDatesRange(CalendarFrom, CalendarTo);
                });
            }
        }

        public ICommand ShowLastMonth
        {
            get
            {
                return new DelegateCommand(delegate
                {
                    RefreshCalendarUpperAndLowerBounds();
                    // Picks the later of the lower bound and one month before the upper bound. If
                    // readings span from the 1st to the 20th of one month, the month-back date is
                    // the 20th of the previous month, so the range starts on the 1st.
                    // CalendarTo.Value is valid because the bounds refresh never leaves it null.
                    var from = (CalendarFrom > CalendarTo.Value.AddMonths(-1)) ? CalendarFrom.Value : CalendarTo.Value.AddMonths(-1);
                    _readings.UpdateDatesRange(from, CalendarTo);
                });
            }
        }

        public ICommand ShowLastThreeMonths
        {
            get
            {
                return new DelegateCommand(delegate
                {
                    RefreshCalendarUpperAndLowerBounds();
                    // Same clamping as ShowLastMonth with a three-month window.
                    var from = (CalendarFrom > CalendarTo.Value.AddMonths(-3)) ? CalendarFrom.Value : CalendarTo.Value.AddMonths(-3);
                    _readings.UpdateDatesRange(from, CalendarTo);
                });
            }
        }

        public ICommand Show7Days
        {
            get
            {
                return new DelegateCommand(delegate
                {
                    RefreshCalendarUpperAndLowerBounds();
                    // Going back 6 days gives 7 days counting both ends. With the upper bound on
                    // the 20th, the range runs from the 14th, or from CalendarFrom if that is
                    // later.
                    DateTime from = (CalendarFrom > CalendarTo.Value.AddDays(-6)) ? CalendarFrom.Value : CalendarTo.Value.AddDays(-6);
                    _readings.UpdateDatesRange(from, CalendarTo);
                });
            }
        }

        public ICommand Show14Days
        {
            get
            {
                return new DelegateCommand(delegate
                {
                    RefreshCalendarUpperAndLowerBounds();
                    // Going back 13 days gives 14 days inclusive, for example the 7th to the 20th.
                    DateTime from = (CalendarFrom > CalendarTo.Value.AddDays(-13)) ? CalendarFrom.Value : CalendarTo.Value.AddDays(-13);
                    _readings.UpdateDatesRange(from, CalendarTo);
                });
            }
        }

        /// <summary>
        /// Recomputes both calendar bounds and guarantees neither is null afterwards, which the
        /// date-range commands rely on. Without a visit filter it uses the cached patient span and
        /// queries only when the cache is empty. With a filter it always queries the chosen visits.
        /// </summary>
        private void RefreshCalendarUpperAndLowerBounds()
        {
            if (_selectedVisitsFiltering == null)
            {
                CalendarFrom = _totalPatientDateFrom.HasValue ? _totalPatientDateFrom.Value : _readingsRepository.GetMinReadingDateByPatient(_patientId);
                CalendarTo = _totalPatientDateTo.HasValue ? _totalPatientDateTo.Value : _readingsRepository.GetMaxReadingDateByPatient(_patientId);
            }
            else
            {
                CalendarFrom = _readingsRepository.GetMinReadingDateByVisit(_selectedVisitsFiltering);
                CalendarTo = _readingsRepository.GetMaxReadingDateByVisit(_selectedVisitsFiltering);
            }
            if (CalendarFrom.HasValue)
                CalendarFrom = CalendarFrom.Value.Date;
            if(CalendarTo.HasValue)
            CalendarTo = CalendarTo.Value.Date;
            // With no readings, or a MinValue result, both bounds fall back to today, so the
            // commands show a single empty day.
            if(CalendarFrom == null || CalendarFrom == DateTime.MinValue)
                CalendarFrom = DateTime.Now.Date;
            if(CalendarTo == null || CalendarTo == DateTime.MinValue)
                CalendarTo = DateTime.Now.Date;
        }

        #endregion

        /// <summary>
        /// Lets other presenters set the readings window directly, without the calendar clamping
        /// the commands apply.
        /// </summary>
        public void UpdateDatesRange(DateTime from, DateTime to)
        {
            _readings.UpdateDatesRange(from, to);
        }

        #region IControlsPresenterHolder Members

        /// <summary>
        /// May be null until the deferred charts construction has run.
        /// </summary>
        public IPatientChartsPresenter ChartsPresenter
        {
            get { return _charts; }
        }

        #endregion

        /// <summary>
        /// The help callback switches the view to the tab a help step refers to. Index 1 selects a
        /// tab of the main tab control by element name, 2 one of the charts-and-statistics tab
        /// control, and 3 sets the charts presenter's tab by parsing the name into SelectedTab. The
        /// last argument tells the help whether the patient has any raw readings.
        /// </summary>
        public ICommand Help
        {
            get
            {
                return new DelegateCommand(delegate{new PatientHomeHelpDef((controlIndx, tabName) =>
                                                                                                           {
                                                                                                               if (controlIndx == 1)
                                                                                                               {
                                                                                                                   var control = ((PatientHomeView) View.Body).tabControl1;
                                                                                                                   control.SelectedItem = control.FindName(tabName);
                                                                                                                   View.Body.UpdateLayout();
                                                                                                               }
                                                                                                               else if (controlIndx == 2)
                                                                                                               {
                                                                                                                   var control = ((PatientHomeView) View.Body).ucChartsAndStatistics.tabControl2;
                                                                                                                   control.SelectedItem = control.FindName(tabName);
                                                                                                                   View.Body.UpdateLayout();
                                                                                                               }
                                                                                                               else if (controlIndx == 3)
                                                                                                               { 
                                                                                                                   // Enum.Parse throws ArgumentException when tabName
                                                                                                                   // is not a SelectedTab member name.
                                                                                                                   _charts.SelectedTab = (SelectedTab) Enum.Parse(typeof (SelectedTab), tabName);
                                                                                                                   View.Body.UpdateLayout();
                                                                                                               }
                                                                                                               

                                                                                                           }, _readings.RawReadings.Count > 0).ShowHelp();});
            }
        }

        /// <summary>
        /// Hides the contour link filter when the current culture is ru-RU and shows it for every
        /// other culture.
        /// </summary>
        public bool ContourLinkFilterVisibility
            {
            get
            {
                if (GlobalizationService.CurrentCultureName.Equals("ru-RU"))
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Queried from the repository on every read; nothing is cached.
        /// </summary>
        public Dictionary<DateTime, decimal> ReadingsSummary
        {
            get
            {
                return _readingsRepository.GetReadingsSummaryByPatient(_patientId);
            }
        }

    }
}
