using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Pojedynczy odczyt z glukometru.
    /// </summary>
    [Serializable]
    public class SingleReading
    {
        int _value;
        SingleReadingFlags _flags;
		
		DeviceType _deviceType;

        /// <summary>
        /// Tworzy nowy odczyt pochodz¹cy od pacjenta.
        /// </summary>
        /// <param name="timestamp">Chwila odczytu.</param>
        /// <param name="value">Wartoœæ odczytu.</param>
        /// <param name="flags">Status odczytu dodany przez pacjenta.</param>
        /// <param name="deviceSN">Numer seryjny glukomierza</param>
        public SingleReading(DateTime timestamp, int value, SingleReadingFlags flags, string deviceSN)
        {
            Value = value;
            Timestamp = timestamp;
            Flags = flags;
            this.DeviceSN = deviceSN;
        }

        /// <summary>
        /// Tworzy nowy odczyt pochodz¹cy od pacjenta.
        /// </summary>
        /// <param name="timestamp">Chwila odczytu.</param>
        /// <param name="value">Wartoœæ odczytu.</param>
        public SingleReading(DateTime timestamp, int value) : this(timestamp, value, SingleReadingFlags.None, null)
        {

        }
    
        /// <summary>
        /// Tworzy nowy odczyt pacjenta. W celu prawid³owego dzia³ania nale¿y ustawiæ identyfikator pacjenta.
        /// </summary>
        public SingleReading()
        {

        }

        /// <summary>
        /// Identyfikuje odczyt.
        /// </summary>
        protected virtual Guid Id { get; set; }

        /// <summary>
        /// W³aœciciel odczytu.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Wartoœæ odczytu.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Wartoœæ jest ujemna.</exception>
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
        /// Glukometr.
        /// </summary>
        public virtual DeviceType GlucometerType
        {
            get
            { 
                               
                // Jeli DeviceSN jest null lub pusty to oznacza to, ¿e jest to odczyt wprowadzony
                // rêcznie albo such¹ nitk¹ - TS albo z logbooka.
                if (string.IsNullOrEmpty(DeviceSN) || DeviceSN.StartsWith("1799"))
                    return DeviceType.ContourTS;
                // Jeœli DeviceSN zaczyna siê od 7778 to jest to Contour Link.
                else if (DeviceSN.StartsWith("7778"))
                    return DeviceType.ContourLink;             
                else  return DeviceType.None;
				
				
            }
        }
		
        /// <summary>
        /// Device serial number.
        /// </summary>
        public virtual string DeviceSN { get; set; }
	
        /// <summary>
        /// Chwila odczytu.
        /// </summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>
        /// Rewizja odczytu. 
        /// </summary>
        /// <value>Jeœli null, odczyt nale¿y wys³aæ.</value>
        public virtual int? Revision { get; set; }
        
        /// <summary>
        /// Znaczniki pomiaru. Na star¹ wersje bazy danych nie ma tego znajdowaækolumny w bazie danych.
        /// </summary>
        /// <exception cref="ArgumentException">Odczyt nie mo¿e byæ PreMeal i PostMeal w tym samym czasie.</exception>
        public virtual SingleReadingFlags Flags 
        { 
            get
            {
                return _flags;
            }
            set
            {
                if (value == (SingleReadingFlags.PreMeal | SingleReadingFlags.PostMeal))
                    throw new ArgumentException("A reading cannot be pre meal and post meal at the same time.");

                _flags = value;
            }
        }	
		
        /// <summary>
        /// Porównuje dwa odczyty wed³ug wartoœci, czasu i flag (identyfikator i rewizje nie s¹ porównywane).
        /// </summary>
        /// <param name="obj">Obiekt do porównania.</param>
        /// <returns>True, jeœli odczyty s¹ równe wed³ug pytania powy¿ej.</returns>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            SingleReading other = (SingleReading)obj;
            return other.Value == Value && other.Timestamp == Timestamp && other.Flags == Flags;
        }

        /// <summary>
        /// Oblicza has kod odczytu.
        /// </summary>
        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ Timestamp.GetHashCode() ^ Flags.GetHashCode();
        }

        /// <summary>
        /// Sprawdza, czy dwa odczyty s¹ równe wed³ug pytania powy¿ej.
        /// </summary>
        /// <param name="a">Pierwszy odczyt lub null.</param>
        /// <param name="b">Drugi odczyt lub null.</param>
        /// <returns>True, jeœli odczyty s¹ oba nullem albo oba s¹ równe wed³ug pytania powy¿ej.</returns>
        public static bool operator ==(SingleReading a, SingleReading b)
        {
            if ((Object)a == null ^ (Object)b == null)
                return false;
            if ((Object)a == null && (Object)b == null)
                return true;

            return a.Equals(b);
        }

        /// <summary>
        /// Sprawdza, czy dwa odczyty s¹ ró¿ne wed³ug pytania powy¿ej.
        /// </summary>
        /// <param name="a">Pierwszy odczyt lub null.</param>
        /// <param name="b">Drugi odczyt lub null.</param>
        /// <returns>True, jeœli odczyty nie s¹ równe (XOR wzglêdem operatora ==).</returns>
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
