/*
 * Declares an interface with no members, usable only as a marker type.
 */
namespace Almevo.DiabetesCare.ShellLogic.Presenters.Infrastructure
{
    public interface IPatientChartsPresenter
    {
    }
}
