/*
 * Builds a page that creates one VuotiModel, binds it to transactionList, and shows its ListVuoti
 * collection in MyImpianti.
 */
using FieldCustomer.Controls;
using FieldCustomer.General;
using FieldCustomer.ViewModels;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VuotiPage : ContentPage
    {
        public VuotiPage()
		{
            // Runs first because it assigns the transactionList and MyImpianti fields used below.
            InitializeComponent();


            var Mv = new VuotiModel();
            this.transactionList.BindingContext = Mv;

            var items = Mv.ListVuoti;

            MyImpianti.ItemsSource = items;

           
        }
    }
}
