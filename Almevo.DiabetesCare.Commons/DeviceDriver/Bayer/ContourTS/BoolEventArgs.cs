/*
 * Event data carrying a single true or false value.
 */
using System;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    public class BoolEventArgs : EventArgs
    {
        public bool IsTrue { get; set; }
    }
}
