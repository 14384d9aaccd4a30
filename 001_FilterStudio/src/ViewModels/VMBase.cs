/*
 * Base for view models that report property changes: derived setters call OnPropertyChanged with
 * the property name, which raises PropertyChanged only when a handler is attached.
 */
using System.ComponentModel;

namespace FilterStudio.ViewModels
{
    public abstract class VMBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
