// TEMPORARY (branch f, delete when issue G lands): AddCardPage, opened by FooterDocument when the customer pays by card.
using System.Collections.Generic;
using Xamarin.Forms;
using FieldCustomer.Models;

namespace FieldCustomer.Views
{
    public partial class AddCardPage : ContentPage { public AddCardPage(List<TableArticoli> list) { } }
}
