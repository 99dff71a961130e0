// TEMPORARY (branch f): FooterListTemplate (App/Views/FooterListTemplate.xaml.cs, delete when issue E lands), the cart row of FooterDocument;
// AddCardPage (delete when issue G lands), opened by FooterDocument when the customer pays by card.
using System.Collections.Generic;
using Xamarin.Forms;
using FieldCustomer.Models;

namespace FieldCustomer.Views
{
    public partial class FooterListTemplate : Grid { }
    public partial class AddCardPage : ContentPage { public AddCardPage(List<TableArticoli> list) { } }
}
