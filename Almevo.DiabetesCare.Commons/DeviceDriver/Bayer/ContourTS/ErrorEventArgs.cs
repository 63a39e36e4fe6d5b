/*
 * Event data carrying an error message, supplied through the constructor.
 */
using System;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    public class ErrorEventArgs : EventArgs
    {
        public string ErrorMessage { get; set; }

        public ErrorEventArgs(string message)
        {
            ErrorMessage = message;
        }
    }
}
