/*
 * Keeps an in-memory list of all patient summaries, loaded through the StructureMap container on
 * construction, and answers name searches against it. GetPatients splits the filter into words and
 * scores each summary with CalculateRank. It returns only summaries that match every word, best
 * score first and then by last name. Loading and searching take the same _sync lock, which is
 * re-entrant, so the reload inside GetPatients does not block itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using StructureMap;

namespace Almevo.DiabetesCare.Commons
{
    public class PatientSummaryQuery
    {
        private IList<PatientSummary> _patientSummaries;
        private readonly object _sync = new object();
        private CultureInfo _invariantCulture;

        public PatientSummaryQuery()
        {
            BuildPatientCache();
        }

        protected void BuildPatientCache()
        {
            var repository = ObjectFactory.GetInstance<IPatientRepository>();
            lock (_sync)
            {
                _invariantCulture = CultureInfo.InvariantCulture;
                _patientSummaries = repository.ListAll();
            }
        }

        public IEnumerable<PatientSummary> GetPatients(string filter)
        {
            lock (_sync)
            {
                if (_patientSummaries == null) BuildPatientCache();

                if (string.IsNullOrEmpty(filter))
                    return _patientSummaries.OrderBy(o => o.LastName);

                // Commas are dropped and spaces separate words, so a filter written as "last,
                // first" yields the two words last and first.
                var filters = filter.Replace(",", "").Split(new[] {" "}, StringSplitOptions.RemoveEmptyEntries);

                return (from summary in _patientSummaries select new { summary, rank = CalculateRank(summary, filters) })
                    .Where(o => o.rank > 0).OrderByDescending(o => o.rank).ThenBy(o => o.summary.LastName).Select(o => o.summary);
            }
        }

        /// <summary>
        /// For each name that contains it case-insensitively, a word adds the name length minus the
        /// match index plus the word length as an integer percentage of the name length. A
        /// two-letter word at index 1 of a five-letter first name adds 5 - 1 + 200 / 5 = 44. A word
        /// found in neither name stops the loop, and the count check then forces a rank of 0.
        /// </summary>
        private int CalculateRank(PatientSummary summary, string[] filters)
        {
            var rank = 0;
            var count = 0;
            foreach (string filter in filters)
            {
                var firstNameIndex = _invariantCulture.CompareInfo.IndexOf(summary.FirstName, filter, CompareOptions.IgnoreCase);
                var lastNameIndex = _invariantCulture.CompareInfo.IndexOf(summary.LastName, filter, CompareOptions.IgnoreCase);

                if (firstNameIndex < 0 && lastNameIndex < 0) break;

                count ++;

                rank += firstNameIndex >= 0
                            ? summary.FirstName.Length - firstNameIndex + filter.Length * 100 / summary.FirstName.Length
                            : 0;
                rank += lastNameIndex >= 0
                            ? summary.LastName.Length - lastNameIndex + filter.Length * 100 / summary.LastName.Length
                            : 0;

            }

            if (count < filters.Length) rank = 0;

            return rank;
        }
    }
}
