// The orders of OrdersHistory: open (Testata_Ordine) and sent (Testata_Ordine_sto).
using System.Collections.Generic;
using FieldCustomer.General;

namespace FieldCustomer.ViewModels
{
    public class OrdersHistoryViewModel
    {
        public List<Testata_Ordine> Orderlist { get; set; }
        public List<Testata_Ordine> OrderlistTrasmessi { get; set; }

        public OrdersHistoryViewModel()
        {
            RefreshList();
        }

        public void RefreshList()
        {
            // Each query is waited on with .Result in turn, so both lists are filled when this
            // returns; false gives the open orders, true the sent ones. The class raises no change
            // notifications, so a bound view sees new lists only after it is rebound.
            Orderlist = App.myDB.Ricerca_Tutti_Ordini(false).Result;
            OrderlistTrasmessi = App.myDB.Ricerca_Tutti_Ordini(true).Result;
        }
    }
}
