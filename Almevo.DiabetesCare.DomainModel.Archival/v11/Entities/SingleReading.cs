using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Pojedynczy odczyt z glukometru.
    /// </summary>
    [Serializable]
    public class SingleReading
    {
        int _value;
        SingleReadingFlags _flags;

        /// <summary>
        /// Tworzy nowy odczyt z podanymi znacznikami.
        /// </summary>
        /// <param name="timestamp">Chwila odczytu.</param>
        /// <param name="value">Wartość odczytu.</param>
        /// <param name="flags">Znaczniki odczytu.</param>
        public SingleReading(DateTime timestamp, int value, SingleReadingFlags flags)
        {
            Value = value;
            Timestamp = timestamp;
            Flags = flags;
        }

        /// <summary>
        /// Tworzy nowy odczyt bez znaczników.
        /// </summary>
        /// <param name="timestamp">Chwila odczytu.</param>
        /// <param name="value">Wartość odczytu.</param>
        public SingleReading(DateTime timestamp, int value) : this(timestamp, value, SingleReadingFlags.None)
        {
        }

        /// <summary>
        /// Tworzy pusty odczyt; właściwości ustawia się osobno.
        /// </summary>
        public SingleReading()
        {
        }

        /// <summary>
        /// Identyfikuje odczyt.
        /// </summary>
        protected virtual Guid Id { get; set; }

        /// <summary>
        /// Właściciel odczytu.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Wartość odczytu.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Wartość jest ujemna.</exception>
        public virtual int Value
        {
            get { return _value; }
            set
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();
                _value = value;
            }
        }

        /// <summary>
        /// Chwila odczytu.
        /// </summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>
        /// Rewizja odczytu.
        /// </summary>
        public virtual int? Revision { get; set; }

        /// <summary>
        /// Znaczniki pomiaru.
        /// </summary>
        /// <exception cref="ArgumentException">Odczyt nie może być jednocześnie PreMeal i PostMeal.</exception>
        public virtual SingleReadingFlags Flags
        {
            get { return _flags; }
            set
            {
                if (value == (SingleReadingFlags.PreMeal | SingleReadingFlags.PostMeal))
                    throw new ArgumentException("A reading cannot be pre meal and post meal at the same time.");

                _flags = value;
            }
        }

        /// <summary>
        /// Porównuje odczyty według wartości, czasu i znaczników.
        /// </summary>
        /// <param name="obj">Obiekt do porównania.</param>
        /// <returns>True, jeśli odczyty są równe.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            SingleReading other = (SingleReading)obj;
            return other.Value == Value && other.Timestamp == Timestamp && other.Flags == Flags;
        }

        /// <summary>
        /// Oblicza kod skrótu odczytu.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ Timestamp.GetHashCode() ^ Flags.GetHashCode();
        }

        /// <summary>
        /// Sprawdza, czy dwa odczyty są równe.
        /// </summary>
        /// <param name="a">Pierwszy odczyt lub null.</param>
        /// <param name="b">Drugi odczyt lub null.</param>
        /// <returns>True, jeśli oba są nullem albo są równe.</returns>
        public static bool operator ==(SingleReading a, SingleReading b)
        {
            if ((Object)a == null ^ (Object)b == null)
                return false;
            if ((Object)a == null && (Object)b == null)
                return true;

            return a.Equals(b);
        }

        /// <summary>
        /// Sprawdza, czy dwa odczyty są różne.
        /// </summary>
        /// <param name="a">Pierwszy odczyt lub null.</param>
        /// <param name="b">Drugi odczyt lub null.</param>
        /// <returns>True, jeśli odczyty nie są równe.</returns>
        public static bool operator !=(SingleReading a, SingleReading b)
        {
            if ((Object)a == null ^ (Object)b == null)
                return true;
            if ((Object)a == null && (Object)b == null)
                return false;

            return !a.Equals(b);
        }
    }
}
