/*
 * Holds a language tag and exposes it as a WPF XmlLanguage. SetLang stores the tag and announces
 * XmlLang, so bindings read the property again.
 */
using System.ComponentModel;
using System.Windows.Markup;

namespace Almevo.DiabetesCare.Globalization.Infrastructure
{
    public class ObservableLang : INotifyPropertyChanged
    {
        string _lang;

        public event PropertyChangedEventHandler PropertyChanged;

        public void SetLang(string lang)
        {
            _lang = lang;
            OnPropertyChanged("XmlLang");
        }
        public XmlLanguage XmlLang
        {
            // A new XmlLanguage is looked up from the stored tag on each read, so SetLang should
            // run first.
            get { return XmlLanguage.GetLanguage(_lang); }
        }
        public void OnPropertyChanged(string propertyName)
        {
            var changed = PropertyChanged;
            if (changed != null) changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
