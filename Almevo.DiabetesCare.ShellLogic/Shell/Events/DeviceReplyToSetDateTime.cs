/*
 * Carries one yes/no answer, SetDateTime, and nothing else at all.
 */
namespace Almevo.DiabetesCare.Shell.Events
{
    public class DeviceReplyToSetDateTime
    {
        public bool SetDateTime { get; set; }
    }
}
