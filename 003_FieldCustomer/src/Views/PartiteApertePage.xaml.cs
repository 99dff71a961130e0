/*
 * Builds one PartiteViewModel, makes it transactionList's binding context, and feeds its
 * Listpartite directly to MypartiteScad as items.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views {
    [global::Xamarin.Forms.Internals.PreserveAttribute(AllMembers = true)]
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class PartiteApertePage : global::Xamarin.Forms.ContentPage {
        
        public PartiteApertePage() {
            // This must run first, because it creates the transactionList and MypartiteScad
            // elements used below.
            this.InitializeComponent();
            FieldCustomer.ViewModels.PartiteViewModel vm = new FieldCustomer.ViewModels.PartiteViewModel();
            transactionList.BindingContext = vm;
            List<FieldCustomer.General.PARTITE> list = vm.Listpartite;
            // The list is read once here, so if the view model's Listpartite is replaced later,
            // this list view keeps the old one.
            MypartiteScad.ItemsSource = list;
            
        }
    }
}
