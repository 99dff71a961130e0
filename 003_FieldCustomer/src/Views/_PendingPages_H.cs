// Temporary (issue H): empty pages opened by OrderListTemplate's edit until issues D (ItemsPage) and F (FooterDocument, EventListViewModel) are merged; the owner removes this file at merge.
using System.Collections.Generic;
using FieldCustomer.Models;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class ItemsPage : ContentPage
    {
        public ItemsPage(string scodmacro) { Title = "ItemsPage (temporary)"; }
    }

    public partial class FooterDocument : ContentPage
    {
        public FooterDocument(List<TableArticoli> _listcurrent) { Title = "FooterDocument (temporary)"; }
    }
}

namespace FieldCustomer.ViewModels
{
    public partial class EventListViewModel
    {
        public List<TableArticoli> FooterItems;
    }
}
