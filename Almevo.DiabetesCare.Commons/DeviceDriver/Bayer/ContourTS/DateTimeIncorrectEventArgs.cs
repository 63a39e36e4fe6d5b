/*
 * Event data holding two timestamps, the device's and the computer's, for a handler to compare;
 * both are plain read-write values with no checks.
 */
using System;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS






{





    public class DateTimeIncorrectEventArgs : EventArgs
    {        
        /// <summary>
        /// Date of the Device
        /// </summary>
        private DateTime deviceDate;
      
        /// <summary>
        /// Computer Date
        /// </summary>
        private DateTime computerDate;

        /// <summary>
        /// Unassigned fields return DateTime.MinValue, the default for DateTime.
        /// </summary>
        public DateTime CurrentDateOnDevice
        {
            get { return deviceDate;}
            set { deviceDate = value; }
        }

        public DateTime CurrentDateOnComputer
        {
            get { return computerDate; }
            set { computerDate = value; }
        }
    }
}
