using System;

namespace Almevo.DiabetesCare.Commons
{
    /// <summary>
    /// Progress of a long job, such as an export
    /// </summary>
    public class ProgressChangedEventArgs : EventArgs
    {
        public double Progress { get; set; }
    }
}
