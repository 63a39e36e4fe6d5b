/*
 * Carries one error text, ErrorMessage, which may be left null by senders.
 */
namespace Almevo.DiabetesCare.Shell.Events
{
    public class DeviceUnexpectedErrorMessage
    {
        public string ErrorMessage { get; set; }
    }
}
