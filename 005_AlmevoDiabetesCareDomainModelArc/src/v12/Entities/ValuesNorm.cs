using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Normy wartoœci odczytów.
    /// </summary>
    public class ValuesNorm
    {
        int? _low;
        int? _high;

        /// <summary>
        /// Wartoœæ poni¿ej której odczyty s¹ z³e.
        /// </summary>
        /// <exception cref="Exception">Wartoœæ jest od wartoœci "high".</exception>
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
        /// Wartoœæ powy¿ej której odczyty s¹ z³e.
        /// </summary>
        /// <exception cref="Exception">Wartoœæ jest od wartoœci "low".</exception>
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
