/*
 * Lets bindable objects raise PropertyChanged by property name.
 */
using System.ComponentModel;

namespace Almevo.DiabetesCare.Shell.Presenters
{
    public abstract class PropertyNotifierBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            // Copied first, so an unsubscribe between the check and the call cannot leave it null.
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
