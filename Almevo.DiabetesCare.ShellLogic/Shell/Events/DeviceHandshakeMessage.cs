/*
 * Carries a failure flag and a retry number for a handshake step.
 */
namespace Almevo.DiabetesCare.Shell.Events
{
    public class DeviceHandshakeMessage
    {
        public DeviceHandshakeMessage(){}
        public bool IsFailed { get; set; }
        public int Retry { get; set; }
    }
}
