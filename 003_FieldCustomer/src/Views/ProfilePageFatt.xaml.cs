/*
 * Binds the XAML to the customer whose code is the CodiceFatt of the Cliente_Codice_Fittizio
 * customer; a null first read passes null to Leggi_Cliente.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePageFatt : ContentPage
    {
        public ProfilePageFatt()
        {
            InitializeComponent();
            BindingContext = App.myDB.Leggi_Cliente(App.myDB.Leggi_Cliente(App.MyApplication.MyParametry.Cliente_Codice_Fittizio)?.CodiceFatt);
        }
    }
}
