using System.Collections.Generic;
using System.Linq;

namespace Almevo.DiabetesCare.Shell.Events
{
    /// <summary>
    /// Hands each published message to the listeners of its type, on the publishing thread; a listener
    /// added once gets the messages of every type it listens to
    /// </summary>
    public class EventAggregator
    {
        private readonly List<object> _listeners = new List<object>();
        private readonly object _sync = new object();

        public void AddListener<T>(IEventListener<T> listener)
        {
            lock (_sync)
            {
                if (!_listeners.Contains(listener)) _listeners.Add(listener);
            }
        }

        public void RemoveListener<T>(IEventListener<T> listener)
        {
            lock (_sync)
            {
                _listeners.Remove(listener);
            }
        }

        public void Publish<T>(T message)
        {
            List<IEventListener<T>> listeners;
            lock (_sync)
            {
                listeners = _listeners.OfType<IEventListener<T>>().ToList();
            }
            foreach (var listener in listeners)
                listener.HandleMessage(message);
        }
    }
}
