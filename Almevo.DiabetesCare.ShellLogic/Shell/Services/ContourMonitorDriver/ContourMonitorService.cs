namespace Almevo.DiabetesCare.Shell.Services.ContourMonitorDriver
{
    /// <summary>
    /// The service whose messages PatientHomePresenter's ServiceEventSubscriber handlers name; nothing registers them
    /// </summary>
    public class ContourMonitorService
    {
    }
}
