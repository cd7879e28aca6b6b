using System.ComponentModel;

namespace BootstrapperApplication.Helpers
{
    /// <summary>
    /// This class supports property change notifications used in
    /// WPF data binding with INotifyPropertyChanged
    /// </summary>
    public class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // With no subscribers the event is null, and raising it would throw.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
