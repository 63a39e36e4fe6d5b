/*
 * Message with one nullable NewUsbDevice flag: true, false or unset.
 */
namespace Almevo.DiabetesCare.Shell.Events
{
    public class DeviceConnectionRequest
    {
        public bool? NewUsbDevice { get; set; }
    }
}
