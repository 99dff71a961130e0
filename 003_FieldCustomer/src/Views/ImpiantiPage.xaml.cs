using FieldCustomer.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FieldCustomer.General;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImpiantiPage : ContentPage
    {
        /// <summary>
        /// Only transactionList gets the view model as BindingContext; the page's own
        /// BindingContext is never set here.
        /// </summary>
        public ImpiantiPage()
        {
            // Must run first, since it assigns the XAML-named transactionList and MyImpianti
            // fields; both are null before it.
            InitializeComponent();
            // Instantiates the impianti view model class.

            ImpiantiViewModel transactionViewModel = new ImpiantiViewModel();

            // Sets the viewmodel class instance as the BindingContext of the stack layout
            transactionList.BindingContext = transactionViewModel;

            // Gets the impianti list from the view model
            var transactionDetails = transactionViewModel.ListImpianti;

            // Sets the transaction collection instance as the ItemsSource of the list view
            MyImpianti.ItemsSource = transactionDetails;
        }
    }
}
