/*
 * Edits a patient's glucose norms and the split of the day into named intervals, and saves both.
 * The constructor loads the norm and the intervals, ordered by start, into DayIntervalItem rows
 * that keep only whole start hours. Each row reaches back to the presenter for its neighbours, so
 * an interval always ends where the next row starts, and the last ends at 24. Changing a name, a
 * start hour or the number of intervals calls Update at once. Update saves the norm, saves the
 * intervals only when they validate, and publishes PatientSettingsUpdated. High and Low only
 * change the loaded norm, which is saved with the next Update.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Shell.Events;
using Almevo.DiabetesCare.Shell.Presenters.Infrastructure;
using Almevo.DiabetesCare.Shell.Views;
using StructureMap;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    /// <summary>
    /// The patient's own norms and day intervals; Update stores them and tells the program that they changed
    /// </summary>
    public class PatientSettingsPresenter : AbstractPresenter, ILocTechRes
    {
        private readonly Guid _patientId;
        private readonly ValuesNorm _norm;

        /// <param name="patientHomeView">the patient's screen that shows these settings</param>
        public PatientSettingsPresenter(IApplicationContext applicationContext, Guid patientId, Control patientHomeView)
            : base(applicationContext)
        {
            _patientId = patientId;
            _norm = ObjectFactory.GetInstance<INormRepository>().GetNorm(patientId);
            // Start.Hours keeps only the hour part of each start, so a start at 06:30 becomes 6.
            Intervals = new ObservableCollection<DayIntervalItem>(
                ObjectFactory.GetInstance<IPatientIntervalsRepository>().GetPatientIntervals(patientId)
                    .OrderBy(i => i.Start).Select(i => new DayIntervalItem(this, i.Name, i.Start.Hours)));
            SetView(new PatientSettingsView(), null);
        }

        /// <summary>
        /// Upper norm, mg/dL
        /// </summary>
        public int High
        {
            get { return _norm.High; }
            set { _norm.High = value; }
        }

        /// <summary>
        /// Lower norm, mg/dL
        /// </summary>
        public int Low
        {
            get { return _norm.Low; }
            set { _norm.Low = value; }
        }

        public ObservableCollection<DayIntervalItem> Intervals { get; private set; }

        public IList<int> IntervalsCounts
        {
            // The counts the view offers; a new array is built on each read.
            get { return new[] { 2, 3, 4, 5, 6 }; }
        }

        /// <summary>
        /// Splits the day anew into as many equal intervals, keeping the names there are
        /// </summary>
        public int IntervalsCount
        {
            get { return Intervals.Count; }
            set
            {
                // Choosing the current count again keeps the rows and their start hours unchanged.
                if (value == Intervals.Count) return;
                var names = Intervals.Select(i => i.Name).ToList();
                Intervals.Clear();
                // Starts are 24 * i / value in integer division: for 5 intervals they are 0, 4, 9,
                // 14 and 19. Rows past the old count get names from the localized template,
                // numbered i + 1.
                for (int i = 0; i < value; i++)
                    Intervals.Add(new DayIntervalItem(this,
                        i < names.Count ? names[i] : string.Format(LocalizedTechnicalTextsService.Loc(this, "TxtDayIntervalName"), i + 1),
                        24 * i / value));
                // Rebuilding the rows changes nothing stored until this call.
                Update();
            }
        }

        /// <summary>
        /// Stores the norms and the day intervals and publishes PatientSettingsUpdated
        /// </summary>
        public void Update()
        {
            ObjectFactory.GetInstance<INormRepository>().SetNorm(_patientId, _norm);

            var intervals = new PatientDayIntervals
                {
                    PatientId = _patientId,
                    Intervals = Intervals.Select(i => new DayInterval(i.Name, TimeSpan.FromHours(i.StartHour), TimeSpan.FromHours(i.EndHour))).ToList()
                };
            // Invalid intervals are not saved, but the norm still is and the event is still
            // published.
            if (intervals.Validate())
                ObjectFactory.GetInstance<IPatientIntervalsRepository>().SetPatientIntervals(intervals);

            ApplicationContext.EventAggregator.Publish(new PatientSettingsUpdated());
        }

        /// <summary>
        /// Returns -1 when the item is no longer in Intervals.
        /// </summary>
        private int IndexOf(DayIntervalItem item)
        {
            return Intervals.IndexOf(item);
        }

        /// <summary>
        /// One day interval: it starts at StartHour and ends where the next one starts
        /// </summary>
        public class DayIntervalItem : PropertyNotifierBase
        {
            private readonly PatientSettingsPresenter _owner;
            private string _name;
            private int _startHour;

            public DayIntervalItem(PatientSettingsPresenter owner, string name, int startHour)
            {
                _owner = owner;
                _name = name;
                _startHour = startHour;
            }

            public string Name
            {
                get { return _name; }
                set
                {
                    _name = value;
                    // Each change to a name is saved at once.
                    _owner.Update();
                }
            }

            /// <summary>
            /// The first interval starts at midnight; the others stay between their neighbours' starts
            /// </summary>
            public int StartHour
            {
                get { return _startHour; }
                set
                {
                    var index = _owner.IndexOf(this);
                    // The first row stays at midnight. A row no longer in the list (index -1)
                    // ignores the change.
                    if (index <= 0) return;
                    var min = _owner.Intervals[index - 1].StartHour + 1;
                    // Example: with neighbours starting at 8 and 16, the allowed range is 9 to 15,
                    // so 20 becomes 15. The last row can go up to 23, so it keeps at least one
                    // hour.
                    var max = index == _owner.Intervals.Count - 1 ? 23 : _owner.Intervals[index + 1].StartHour - 1;
                    _startHour = Math.Max(min, Math.Min(max, value));
                    this.OnPropertyChanged(p => p.StartHour);
                    this.OnPropertyChanged(p => p.Hours);
                    // The previous row ends where this one starts, so its Hours text changes too.
                    _owner.Intervals[index - 1].OnPropertyChanged("Hours");
                    _owner.Update();
                }
            }

            public bool CanMove
            {
                // Only the first row, fixed at midnight, cannot move.
                get { return _owner.IndexOf(this) > 0; }
            }

            public int EndHour
            {
                get
                {
                    var index = _owner.IndexOf(this);
                    // The last row ends at 24, so Update saves an end of TimeSpan.FromHours(24).
                    return index == _owner.Intervals.Count - 1 ? 24 : _owner.Intervals[index + 1].StartHour;
                }
            }

            public string Hours
            {
                // For example 08:00 - 16:00.
                get { return string.Format("{0:00}:00 - {1:00}:00", StartHour, EndHour); }
            }
        }
    }
}
