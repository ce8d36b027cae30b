namespace Ralsarex.ZalviDex.ViewModels
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Exposes PropertyChanged and a helper to raise it. The class does not declare
    /// INotifyPropertyChanged, so bindings will not see it through the interface.
    /// </summary>
    public class BaseViewModel
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }  
    }
}
