using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Normy wartości odczytów.
    /// </summary>
    public class ValuesNorm
    {
        int? _low;
        int? _high;

        /// <summary>
        /// Dolna granica normy.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Wartość jest większa od górnej granicy.</exception>
        public virtual int Low
        {
            get { return _low ?? 0; }
            set
            {
                if (_high.HasValue && value > High)
                    throw new ArgumentOutOfRangeException();
                _low = value;
            }
        }

        /// <summary>
        /// Górna granica normy.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Wartość jest mniejsza od dolnej granicy.</exception>
        public virtual int High
        {
            get { return _high ?? 0; }
            set
            {
                if (_low.HasValue && value < Low)
                    throw new ArgumentOutOfRangeException();
                _high = value;
            }
        }

        /// <summary>
        /// Identyfikator pacjenta.
        /// </summary>
        public virtual Guid PatientId { get; set; }
    }
}
