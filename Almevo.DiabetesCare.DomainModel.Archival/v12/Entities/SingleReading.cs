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
        /// Tworzy nowy odczyt pochodzący od pacjenta.
        /// </summary>
        /// <param name="timestamp">Chwila odczytu.</param>
        /// <param name="value">Wartość odczytu.</param>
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
        /// Tworzy nowy odczyt pochodzący od pacjenta.
        /// </summary>
        /// <param name="timestamp">Chwila odczytu.</param>
        /// <param name="value">Wartość odczytu.</param>
        public SingleReading(DateTime timestamp, int value) : this(timestamp, value, SingleReadingFlags.None, null)
        {

        }
    
        /// <summary>
        /// Tworzy nowy odczyt pacjenta. W celu prawidłowego działania należy ustawić identyfikator pacjenta.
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
        /// Glukometr.
        /// </summary>
        public virtual DeviceType GlucometerType
        {
            get
            { 
                               
                // Jeli DeviceSN jest null lub pusty to oznacza to, że jest to odczyt wprowadzony
                // ręcznie albo suchą nitką - TS albo z logbooka.
                if (string.IsNullOrEmpty(DeviceSN) || DeviceSN.StartsWith("1799"))
                    return DeviceType.ContourTS;
                // Jeśli DeviceSN zaczyna się od 7778 to jest to Contour Link.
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
        /// <value>Jeśli null, odczyt należy wysłać.</value>
        public virtual int? Revision { get; set; }
        
        /// <summary>
        /// Znaczniki pomiaru. Na starą wersje bazy danych nie ma tego znajdowaćkolumny w bazie danych.
        /// </summary>
        /// <exception cref="ArgumentException">Odczyt nie może być PreMeal i PostMeal w tym samym czasie.</exception>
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
        /// Porównuje dwa odczyty według wartości, czasu i flag (identyfikator i rewizje nie są porównywane).
        /// </summary>
        /// <param name="obj">Obiekt do porównania.</param>
        /// <returns>True, jeśli odczyty są równe według pytania powyżej.</returns>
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
        /// Sprawdza, czy dwa odczyty są równe według pytania powyżej.
        /// </summary>
        /// <param name="a">Pierwszy odczyt lub null.</param>
        /// <param name="b">Drugi odczyt lub null.</param>
        /// <returns>True, jeśli odczyty są oba nullem albo oba są równe według pytania powyżej.</returns>
        public static bool operator ==(SingleReading a, SingleReading b)
        {
            if ((Object)a == null ^ (Object)b == null)
                return false;
            if ((Object)a == null && (Object)b == null)
                return true;

            return a.Equals(b);
        }

        /// <summary>
        /// Sprawdza, czy dwa odczyty są różne według pytania powyżej.
        /// </summary>
        /// <param name="a">Pierwszy odczyt lub null.</param>
        /// <param name="b">Drugi odczyt lub null.</param>
        /// <returns>True, jeśli odczyty nie są równe (XOR względem operatora ==).</returns>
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
