// AboutViewModel: AboutPage's button opens the software house's site.
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace FieldCustomer.ViewModels
{
    public class AboutViewModel
    {
        public ICommand OpenWebCommand { get; }

        public AboutViewModel()
        {
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri("https://www.software-house.example")));
        }
    }
}
