/*
 * Event data carrying the date and time read from the device and from the computer.
 */
using System;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.EventsArgs
{
    public class DateTimeIncorrectEventArgs : System.EventArgs
    {
        public DateTime CurrentDateOnDevice { get; set; }
        public DateTime CurrentDateOnComputer { get; set; }

    }
}
