/*
 * Event arguments carrying one service message of any type.
 */
using System;

namespace Almevo.DiabetesCare.Shell.Services.CommunicationServices
{
    public class ServiceMessageEventArgs : EventArgs
    {
        public object Message { get; set; }
    }
}
