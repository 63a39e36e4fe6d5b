using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    public class DayInterval
    {
        TimeSpan _start;
        TimeSpan _end;

        /// <summary>
        /// Tworzy interwał pory dnia.
        /// </summary>
        /// <param name="name">Nazwa porządkowa pory dnia.</param>
        /// <param name="start">Początek.</param>
        /// <param name="end">Koniec.</param>
        public DayInterval(string name, TimeSpan start, TimeSpan end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        /// <summary>
        /// Tworzy interwał pory dnia. W celu prawidłowego działania należy ustawić pozostałe właściwości.
        /// </summary>
        public DayInterval()
        {
        }

        /// <summary>
        /// Identyfikator przedziału.
        /// </summary>
        protected virtual Guid Id { get; set; }

        /// <summary>
        /// Idntyfikator pacjenta.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Nazwa przedziału czasowego.
        /// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// Początek przedziału czasowego.
        /// </summary>
        public virtual TimeSpan Start
        {
            get { return _start; }
            set { _start = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23,59,59) : value; }
        }

        /// <summary>
        /// Koniec przedziału czasowego.
        /// </summary>
        public virtual TimeSpan End
        {
            get { return _end; }
            set { _end = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23, 59, 59) : value; }
        }
    }
}
