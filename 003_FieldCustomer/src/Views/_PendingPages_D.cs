// TEMPORARY (branch d, delete when issues E and F land): ItemsCanvass and FooterDocument, opened by ItemsPage and EventListViewModel.
using System.Collections.Generic;
using Xamarin.Forms;
using FieldCustomer.General;
using FieldCustomer.Models;

namespace FieldCustomer.Views
{
    public partial class ItemsCanvass : CoolContentPage
    {
        public string IDCV, ProgCV;
        public ItemsCanvass(List<TableArticoli> listV, List<TableArticoli> listO, CANVASSM cv, List<TableArticoli> all) { }
    }

}
