/*
 * Empty marker type: it carries no data, so only its type matters.
 */
namespace Almevo.DiabetesCare.Shell.Events
{
    public class DeviceConnectionNotSuccessfulMessage
    {
    }
}
