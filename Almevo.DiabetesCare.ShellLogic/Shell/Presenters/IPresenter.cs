/*
 * A screen with its view, which Refresh reloads.
 */
namespace Almevo.DiabetesCare.Shell.Presenters
{
    public interface IPresenter
    {
        IView View { get; }

        void Refresh();
    }
}
