// TEMPORARY (branch d, delete when issues E and F land): ItemsCanvass and FooterDocument, opened by ItemsPage and EventListViewModel.
using System.Collections.Generic;
using Xamarin.Forms;
using FieldCustomer.General;
using FieldCustomer.Models;

namespace FieldCustomer.Views
{
    public partial class FooterDocument : ContentPage
    {
        public FooterDocument(List<TableArticoli> items) { }
    }
}
