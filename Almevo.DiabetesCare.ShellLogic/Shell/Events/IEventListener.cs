/*
 * Receives each message of type T that the event aggregator publishes.
 */
namespace Almevo.DiabetesCare.Shell.Events
{
    public interface IEventListener<T>
    {
        void HandleMessage(T message);
    }
}
