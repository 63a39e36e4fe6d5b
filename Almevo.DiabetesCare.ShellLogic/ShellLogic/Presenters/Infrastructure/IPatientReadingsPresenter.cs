using System;
using Almevo.DiabetesCare.Commons.Collections;

namespace Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure
{
    /// <summary>
    /// The patient's readings in the chosen date range and filters, as other presenters are handed them
    /// </summary>
    public interface IPatientReadingsPresenter
    {
        Guid PatientId { get; }

        ReadingsCollection RawReadings { get; }

        /// <summary>
        /// The first day shown: FromDate, or the first reading's day when FromDate is null
        /// </summary>
        DateTime? ShownFrom { get; }

        /// <summary>
        /// The last day shown: ToDate, or the last reading's day when ToDate is null
        /// </summary>
        DateTime? ShownTo { get; }
    }
}
