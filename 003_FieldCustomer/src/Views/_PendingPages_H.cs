// Temporary (issue H): empty page opened by OrderListTemplate's edit of a sent order until issue F (FooterDocument, EventListViewModel) is merged; the owner removes this file at merge.
using System.Collections.Generic;
using FieldCustomer.Models;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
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
