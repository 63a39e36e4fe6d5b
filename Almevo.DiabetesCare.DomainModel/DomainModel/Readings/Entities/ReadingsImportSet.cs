/*
 * Describes a batch of readings imported from one device, together with the PatientComment (Visit)
 * they are grouped under. The device type, display serial number and device name are derived from
 * DeviceSN and DeviceRevision exactly as in DeviceImportSummary, so a change to one rule belongs
 * in both classes.
 */
using System;

using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;

namespace Almevo.DiabetesCare.DomainModel.Readings.Entities
{
    public class ReadingsImportSet
    {
        public string DeviceSN { get; set; }

        public string DeviceRevision { get; set; }

        public DateTime MinReadingDate { get; set; }

        public DateTime MaxReadingDate { get; set; }

        public int ReadingsCount { get; set; }

        public PatientComment Visit { get; set; }

        /// <summary>
        /// Gets the glucometer type.
        /// </summary>
        /// <value>Specifies the type of glucometer based on
        /// the first few SN digits. By default set to Contour TS.</value>
        public virtual DeviceType GlucometerType
        {
            get
            {
                // Tries each known prefix in turn; a null or empty DeviceSN falls back to
                // ContourTS, and a serial matching none gives None, whose name below is null.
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

        public virtual string DeviceSerialNumber
        {
            get
            {
                // Without a revision the raw serial is returned; otherwise the revision replaces
                // the serial's first five characters, so a null or under-five-character DeviceSN
                // throws in that branch.
                return String.IsNullOrEmpty(this.DeviceRevision) ? this.DeviceSN : String.Format("{0}{1}", this.DeviceRevision, this.DeviceSN.Substring(5));
            }
        }

        public virtual string DeviceName
        {
            get
            {
                return this.GlucometerType.ToDeviceName();
            }
        }
    }
}
