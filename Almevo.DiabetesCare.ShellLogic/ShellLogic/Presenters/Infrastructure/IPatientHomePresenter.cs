namespace Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure
{
    /// <summary>
    /// The patient's screen, as the presenters it is composed of are handed it
    /// </summary>
    public interface IPatientHomePresenter
    {
    }
}
