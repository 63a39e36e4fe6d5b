#region Using Directives

using System;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

#endregion

namespace Almevo.DiabetesCare.DomainModel.Readings.Entities
{
    /// <summary>
    /// Single value of blood glucose concentration
    /// </summary>
    [Serializable]
    public class SingleReading
    {
        private decimal _value = 0;
        private SingleReadingFlags _flags;

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleReading"/> class.
        /// </summary>
        /// <param name="timestamp">Timestamp for reading</param>
        /// <param name="value">Blood glucose value</param>
        /// <param name="flags">Flags</param>
        public SingleReading(DateTime timestamp, decimal value, SingleReadingFlags flags, string deviceSN, string deviceRevision)
        {
            this.Value = value;
            this.Timestamp = timestamp;
            this.Flags = flags;
            this.DeviceSN = deviceSN;
            this.DeviceRevision = deviceRevision;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SingleReading"/> class.
        /// </summary>
        /// <param name="timestamp">Timestamp for reading</param>
        /// <param name="value">Blood glucose value</param>
        public SingleReading(DateTime timestamp, int value)
            : this(timestamp, value, SingleReadingFlags.None, null, null)
        {
            
        }
		
        /// <summary>
        /// Initializes a new instance of the <see cref="SingleReading"/> class.
        /// </summary>
        public SingleReading()
        {

        }

        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        /// <value>
        /// <para>Ensure not null</para>
        /// </value>
        public virtual Guid Id { get; set; }

        /// <summary>
        /// Gets or sets PatientId.
        /// </summary>
        /// <value>
        /// <para>Ensure not null</para>
        /// </value>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Gets or sets original value.
        /// </summary>
        public virtual decimal OriginalValue { get; set; }

        public virtual string OriginalUnit { get; set; }

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        /// <value>
        /// <para>Ensure not negative</para>
        /// </value>
        public virtual decimal Value
        {
            get { return _value;  }
            set 
            {
                if (value < 0)
                    throw new ArgumentOutOfRangeException();
                _value = value; 
            }
        }

        public virtual int OldValue { get; set; }

        /// <summary>
        /// Gets the glucometer type.
        /// </summary>
        /// <value>Specifies the type of glucometer based on
        /// the first few SN digits. By default set to Contour TS.</value>
        public virtual DeviceType GlucometerType
        {
            get
            {
                if (String.IsNullOrEmpty(this.DeviceSN) || this.DeviceSN.StartsWith(DeviceType.ContourTS.ToSNPrefix()))
                    return DeviceType.ContourTS;
                else if (this.DeviceSN.StartsWith(DeviceType.ContourLink.ToSNPrefix()))
                    return DeviceType.ContourLink;
                else if (this.DeviceSN.StartsWith(DeviceType.ContourPlus.ToSNPrefix()))
                    return DeviceType.ContourPlus;
                else if (this.DeviceSN.StartsWith(DeviceType.Onyx.ToSNPrefix()))
                    return DeviceType.Onyx;
                else if (this.DeviceSN.StartsWith(DeviceType.OnyxH.ToSNPrefix()))
                    return DeviceType.OnyxH;
                else
                    return DeviceType.None;
            }
        }

        public virtual string DeviceSN { get; set; }

		public virtual string DeviceSerialNumber
		{
			get 
			{ 
				return String.IsNullOrEmpty(this.DeviceRevision) ? this.DeviceSN : String.Format("{0}{1}", this.DeviceRevision, this.DeviceSN.Substring(5)); 
			}
		}

        public virtual string DeviceRevision { get; set; }

        /// <summary>
        /// Gets or sets Comment.
        /// </summary>
        /// <value>
        /// <para>Ensure not null</para>
        /// </value>
        public virtual PatientComment Comment { get; set; }

        /// <summary>
        /// Gets or sets Timestamp.
        /// </summary>
        /// <value>
        /// <para>Ensure not equal to default datetime</para>
        /// </value>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets Revision.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual int? Revision { get; set; }

        /// <summary>
        /// Gets or sets Flags.
        /// </summary>
        /// <value>
        /// <para>Ensure value inside enum</para>
        /// </value>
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
        /// Compares SingleReading objects using their Value, Timestamp and Flags properties.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            if (obj == null || this.GetType() != obj.GetType())
                return false;

            SingleReading reading = (SingleReading)obj;
            return reading.Value == this.Value && reading.Timestamp == this.Timestamp
                     && reading.Flags == this.Flags;
        }

        public override int GetHashCode()
        {
            return this.Value.GetHashCode() ^ this.Timestamp.GetHashCode() ^ this.Flags.GetHashCode();
        }

        public static bool operator ==(SingleReading a, SingleReading b)
        {
            if ((object)a == null ^ (object)b == null)
                return false;
            else if ((object)a == null && (object)b == null)
                return true;
            return a.Equals(b);
        }

        public static bool operator !=(SingleReading a, SingleReading b)
        {
            if ((object)a == null ^ (object)b == null)
                return true;
            else if ((object)a == null && (object)b == null)
                return false;
            return !a.Equals(b);
        }
    }
}
