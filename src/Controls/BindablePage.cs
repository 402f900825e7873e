/*
 * Gives a WPF Page property-change notification, so bindings to a derived page's own properties
 * refresh when it calls OnPropertyChanged.
 */
using System.ComponentModel;
using System.Windows.Controls;

namespace GallaNix.Controls
{
    public class BindablePage : Page, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            PropertyChanged?.Invoke(this, eventArgs);
        }
    }
}
