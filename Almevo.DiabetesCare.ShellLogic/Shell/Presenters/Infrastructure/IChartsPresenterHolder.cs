using System;
using System.Collections.Generic;
using System.ComponentModel;
using Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure;

namespace Almevo.DiabetesCare.Shell.Presenters.Infrastructure
{
    /// <summary>
    /// The presenter behind the charts and the timeline of the patient's readings
    /// </summary>
    public interface IChartsPresenterHolder : INotifyPropertyChanged
    {
        DateTime? CalendarFrom { get; }

        DateTime? DateFrom { get; }

        DateTime? DateTo { get; }

        /// <summary>
        /// The mean reading of each day
        /// </summary>
        Dictionary<DateTime, decimal> ReadingsSummary { get; }

        event EventHandler<EventArgs> DataUpdated;

        void UpdateDatesRange(DateTime from, DateTime to);

        IPatientChartsPresenter ChartsPresenter { get; }
    }
}
