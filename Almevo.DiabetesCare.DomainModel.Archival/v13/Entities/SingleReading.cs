/*
 * Represents one glucose reading: its time, a non-negative value, measurement flags and the serial
 * number of the source device. Setters validate their input, and the constructors assign through
 * them so the same checks apply there. The meter type is not stored; it is derived from the
 * serial-number prefix each time it is read. Equality, hashing and both operators use only value,
 * timestamp and flags, so readings with different Id, patient, device or comment compare equal.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    [Serializable]
    public class SingleReading
    {
        /// <summary>
        /// Assigns through the properties, so a negative value throws before anything else is set,
        /// while a PreMeal plus PostMeal flag set throws only after Value and Timestamp are already
        /// assigned.
        /// </summary>
        public SingleReading(DateTime timestamp, int value, SingleReadingFlags flags, string deviceSN)
        {
            Value = value;
            Timestamp = timestamp;
            Flags = flags;
            DeviceSN = deviceSN;
        }

        /// <summary>
        /// With a null serial number, GlucometerType reports ContourTS for such a reading.
        /// </summary>
        public SingleReading(DateTime timestamp, int value) :
            this(timestamp, value, SingleReadingFlags.None, null) { }

        public SingleReading() { }

        private int _value;
        private SingleReadingFlags _flags;

        public virtual Guid Id { get; set; }

        public virtual Guid PatientId { get; set; }

        public virtual int Value
        {
            get { return _value; }
            set
            {
                if (value < 0) throw new ArgumentOutOfRangeException();
                _value = value;
            }
        }

        public virtual DeviceType GlucometerType
        {
            get
            {
                // Prefixes are tested in order and the first match wins; a null or empty serial
                // also counts as ContourTS, and an unmatched serial yields None.
                if (string.IsNullOrEmpty(DeviceSN) || DeviceSN.StartsWith(DeviceType.ContourTS.ToSNPrefix()))
                    return DeviceType.ContourTS;
                else if (DeviceSN.StartsWith(DeviceType.ContourLink.ToSNPrefix()))
                    return DeviceType.ContourLink;
                else if (DeviceSN.StartsWith(DeviceType.ContourPlus.ToSNPrefix()))
                    return DeviceType.ContourPlus;
                else
                    return DeviceType.None;
            }
        }

        public virtual string DeviceSN { get; set; }

        public virtual PatientComment Comment { get; set; }

        public virtual DateTime Timestamp { get; set; }

        public virtual int? Revision { get; set; }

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

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            var another = (SingleReading)obj;

            return another.Value == Value &&
                another.Timestamp == Timestamp &&
                another.Flags == Flags;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ Timestamp.GetHashCode() ^ Flags.GetHashCode();
        }

        public static bool operator ==(SingleReading a, SingleReading b)
        {
            // The casts to Object keep these null tests from calling this operator recursively;
            // exactly one null gives false, both null give true.
            if ((Object)a == null ^ (Object)b == null) return false;
            if ((Object)a == null && (Object)b == null) return true;
            return a.Equals(b);
        }

        public static bool operator !=(SingleReading a, SingleReading b)
        {
            if ((Object)a == null ^ (Object)b == null) return true;
            if ((Object)a == null && (Object)b == null) return false;
            return !a.Equals(b);
        }
    }
}
