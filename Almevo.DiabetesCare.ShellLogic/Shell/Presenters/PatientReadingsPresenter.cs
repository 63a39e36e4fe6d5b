/*
 * Loads the patient's readings from the repository for a date range and a set of filters, then
 * groups the loaded days by the patient's day intervals into Days. The filters are nine marker and
 * meter switches plus an optional list of visits. The constructor sets the start of the range from
 * the repository and leaves the end open. A null bound falls back to the first or last reading day
 * of the patient or of the selected visits, and to today when there are none. Filter switches,
 * SelectedVisitsFilter and UpdateDatesRange reload and raise DateRangeChanged, while the FromDate
 * and ToDate setters reload without raising it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.Shell.Events;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Views;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The patient's readings in the date range, filtered by marker, meter and visit, as days split by
    /// the patient's day intervals
    /// </summary>
    public class PatientReadingsPresenter : AbstractPresenter, IPatientReadingsPresenter
    {
        private readonly Guid _patientId;
        private readonly IReadingsRepository _readingsRepository;
        private DateTime? _fromDate;
        private DateTime? _toDate;
        private Guid _highlightedReading;
        /// <summary>
        /// Every switch starts on, so all readings in the range load until one is turned off.
        /// </summary>
        private bool _afterMealVisible = true, _beforeMealVisible = true, _noMarkVisible = true, _logbookVisible = true, _fastingVisible = true;
        private bool _contourTSVisible = true, _contourLinkVisible = true, _contourPlusVisible = true, _onyxVisible = true;
        private IList<Guid> _selectedVisitsFilter;

        public event EventHandler<DateRangeChangedEvent> DateRangeChanged;

        public PatientReadingsPresenter(IApplicationContext applicationContext, Guid patientId, IReadingsRepository readingsRepository)
            : base(applicationContext)
        {
            _patientId = patientId;
            _readingsRepository = readingsRepository;
            Intervals = new ReadingsIntervalsDecorator();
            // the newest hundred readings are shown first
            _fromDate = _readingsRepository.GetMinDateForHundretResults(patientId, true, true, true, true, true, true, true, true).Date;
            // Makes the first load of norms, intervals and then readings, all before the view is
            // set.
            Refresh();
            SetView(new PatientReadingsView(), null);
        }

        public Guid PatientId
        {
            get { return _patientId; }
        }

        public ReadingsIntervalsDecorator Intervals { get; private set; }

        public ReadingsCollection RawReadings { get; private set; }

        public ValuesNorm Norms { get; private set; }

        /// <summary>
        /// Each day of RawReadings with its readings split by the day intervals
        /// </summary>
        public IList<KeyValuePair<SingleDayReadings, IDictionary<DayIntervalViewModel, IEnumerable<SingleReading>>>> Days { get; private set; }

        public decimal HighValue
        {
            get { return Norms.High; }
        }

        public decimal LowValue
        {
            get { return Norms.Low; }
        }

        /// <summary>
        /// The charts set this while the mouse is over a point and set Guid.Empty when it leaves.
        /// Setting it only notifies and reloads nothing.
        /// </summary>
        public Guid HighlightedReading
        {
            get { return _highlightedReading; }
            set
            {
                _highlightedReading = value;
                this.OnPropertyChanged(p => p.HighlightedReading);
            }
        }

        public DateTime? FromDate
        {
            get { return _fromDate; }
            // Reloads without raising DateRangeChanged.
            set
            {
                _fromDate = value;
                LoadReadings();
            }
        }

        public DateTime? ToDate
        {
            get { return _toDate; }
            set
            {
                _toDate = value;
                LoadReadings();
            }
        }

        /// <summary>
        /// Day of the first reading of the patient, or of the selected visits
        /// </summary>
        public DateTime? MinDate
        {
            get
            {
                // The repository is queried on each read, which includes every ShownFrom read
                // while no start is set.
                var date = _selectedVisitsFilter == null
                               ? _readingsRepository.GetMinReadingDateByPatient(_patientId)
                               : _readingsRepository.GetMinReadingDateByVisit(_selectedVisitsFilter);
                // The time of day is dropped, so a first reading at 14:20 on 3 January gives 3
                // January.
                return date.HasValue ? date.Value.Date : (DateTime?)null;
            }
        }

        /// <summary>
        /// Day of the last reading of the patient, or of the selected visits
        /// </summary>
        public DateTime? MaxDate
        {
            get
            {
                var date = _selectedVisitsFilter == null
                               ? _readingsRepository.GetMaxReadingDateByPatient(_patientId)
                               : _readingsRepository.GetMaxReadingDateByVisit(_selectedVisitsFilter);
                return date.HasValue ? date.Value.Date : (DateTime?)null;
            }
        }

        public DateTime? ShownFrom
        {
            // A set start wins. Otherwise this is the first reading day, or null when there are no
            // readings.
            get { return _fromDate ?? MinDate; }
        }

        public DateTime? ShownTo
        {
            get { return _toDate ?? MaxDate; }
        }

        /// <summary>
        /// Each switch reloads at once and raises DateRangeChanged, so setting several switches
        /// costs one repository load per switch.
        /// </summary>
        public bool AfterMealVisible { set { _afterMealVisible = value; Reload(); } }
        public bool BeforeMealVisible { set { _beforeMealVisible = value; Reload(); } }
        public bool NoMarkVisible { set { _noMarkVisible = value; Reload(); } }
        public bool LogbookVisible { set { _logbookVisible = value; Reload(); } }
        public bool FastingVisible { set { _fastingVisible = value; Reload(); } }
        public bool ContourTSVisible { set { _contourTSVisible = value; Reload(); } }
        public bool ContourLinkVisible { set { _contourLinkVisible = value; Reload(); } }
        public bool ContourPlusVisible { set { _contourPlusVisible = value; Reload(); } }
        public bool OnyxVisible { set { _onyxVisible = value; Reload(); } }

        /// <summary>
        /// The visits whose readings are shown, all of them when null; the range becomes the visits' whole range
        /// </summary>
        public IList<Guid> SelectedVisitsFilter
        {
            set
            {
                // Clearing both bounds makes ShownFrom and ShownTo fall back to the first and last
                // reading days of these visits, or of the patient when the list is null.
                _selectedVisitsFilter = value;
                _fromDate = null;
                _toDate = null;
                Reload();
            }
        }

        public void UpdateDatesRange(DateTime? from, DateTime? to)
        {
            _fromDate = from;
            _toDate = to;
            Reload();
        }

        public override void Refresh()
        {
            base.Refresh();
            // Without a repository nothing is loaded past base.Refresh.
            if (_readingsRepository == null) return;
            // Norms and intervals come first. On the first run their SplitDays does nothing
            // because RawReadings is still null, and LoadReadings then splits the days.
            RefreshWithoutReadings();
            LoadReadings();
        }

        /// <summary>
        /// Takes the patient's norms and day intervals anew and splits the loaded readings by them
        /// </summary>
        public void RefreshWithoutReadings()
        {
            Norms = ObjectFactory.GetInstance<INormRepository>().GetNorm(_patientId);
            // Clearing before re-adding lets edits and removals in the repository show up.
            Intervals.ClearIntervals();
            foreach (var interval in ObjectFactory.GetInstance<IPatientIntervalsRepository>().GetPatientIntervals(_patientId))
                Intervals.AddInterval(interval);
            // Re-splits the readings already loaded by the new intervals, without querying
            // readings again.
            SplitDays();
            this.OnPropertyChanged(p => p.Norms);
            this.OnPropertyChanged(p => p.Intervals);
        }

        /// <summary>
        /// Loads the readings and tells that the shown range or filter changed
        /// </summary>
        private void Reload()
        {
            LoadReadings();
            // The event carries the bounds as set, which may be null, not the shown dates.
            if (DateRangeChanged != null)
                DateRangeChanged(this, new DateRangeChangedEvent { From = _fromDate, To = _toDate });
        }

        private void LoadReadings()
        {
            // With no bound and no readings, the range collapses to today.
            var from = ShownFrom ?? DateTime.Now.Date;
            var to = ShownTo ?? DateTime.Now.Date;
            // Load takes the marker switches in its own order: after meal, before meal, logbook,
            // no mark, then fasting. The four meters and the visit list follow, and a null visit
            // list means all visits.
            RawReadings = _readingsRepository.Load(_patientId, from, to,
                                                   _afterMealVisible, _beforeMealVisible, _logbookVisible, _noMarkVisible, _fastingVisible,
                                                   _contourTSVisible, _contourLinkVisible, _contourPlusVisible, _onyxVisible,
                                                   _selectedVisitsFilter);
            SplitDays();
            this.OnPropertyChanged(p => p.RawReadings);
        }

        private void SplitDays()
        {
            // There is nothing to split before the first load.
            if (RawReadings == null) return;
            // Cached splits are dropped so ForDay works from the current intervals and readings.
            Intervals.ClearCache();
            // Days follow RawReadings' own day order, and each day is paired with its readings per
            // day interval.
            Days = ((IEnumerable<SingleDayReadings>)RawReadings)
                .Select(day => new KeyValuePair<SingleDayReadings, IDictionary<DayIntervalViewModel, IEnumerable<SingleReading>>>(day, Intervals.ForDay(day)))
                .ToList();
            this.OnPropertyChanged(p => p.Days);
        }
    }
}
