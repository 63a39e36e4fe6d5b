using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Normy wartości odczytów.
    /// </summary>
    public class ValuesNorm
    {
        int? _low;
        int? _high;

        /// <summary>
        /// Wartość poniżej której odczyty są złe.
        /// </summary>
        /// <exception cref="Exception">Wartość jest od wartości "high".</exception>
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
        /// Wartość powyżej której odczyty są złe.
        /// </summary>
        /// <exception cref="Exception">Wartość jest od wartości "low".</exception>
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
        /// Idntifikator pacjenta.
        /// </summary>
        public virtual Guid PatientId { get; set; }
    }
}
