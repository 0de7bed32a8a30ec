using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Windows.ApplicationModel.Resources;

namespace SytaNia.Desktop.Reunion.Pages
{
    /// <summary>
    /// Base of the view models: change notification for bindings and the app's string resources.
    /// </summary>
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected ResourceLoader resourceLoader = new ResourceLoader();

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
