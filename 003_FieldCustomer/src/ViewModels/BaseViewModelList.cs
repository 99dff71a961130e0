// Base of the list view models (EventListViewModel, CanvassModel): raises PropertyChanged for the bindings.
using System.ComponentModel;

namespace FieldCustomer.ViewModels
{
    public class BaseViewModelList : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
