using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    public class DayInterval
    {
        TimeSpan _start;
        TimeSpan _end;

        /// <summary>
        /// Tworzy interwa³ pory dnia.
        /// </summary>
        /// <param name="name">Nazwa porz¹dkowa pory dnia.</param>
        /// <param name="start">Pocz¹tek.</param>
        /// <param name="end">Koniec.</param>
        public DayInterval(string name, TimeSpan start, TimeSpan end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        /// <summary>
        /// Tworzy interwa³ pory dnia. W celu prawid³owego dzia³ania nale¿y ustawiæ pozosta³e w³aœciwoœci.
        /// </summary>
        public DayInterval()
        {
        }

        /// <summary>
        /// Identyfikator przedzia³u.
        /// </summary>
        protected virtual Guid Id { get; set; }

        /// <summary>
        /// Idntyfikator pacjenta.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Nazwa przedzia³u czasowego.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Pocz¹tek przedzia³u czasowego.
        /// </summary>
        public virtual TimeSpan Start
        {
            get { return _start; }
            set { _start = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23,59,59) : value; }
        }

        /// <summary>
        /// Koniec przedzia³u czasowego.
        /// </summary>
        public virtual TimeSpan End
        {
            get { return _end; }
            set { _end = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23, 59, 59) : value; }
        }
    }
}
