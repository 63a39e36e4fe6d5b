namespace Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure
{
    /// <summary>
    /// The patient's readings in the chosen date range and filters, as other presenters are handed them
    /// </summary>
    public interface IPatientReadingsPresenter
    {
    }
}
