// VuotiModel: the customer's empties balance (VuotiClienti on the customer's deposit price list) for VuotiPage.
using System.Collections.Generic;
using FieldCustomer.General;

namespace FieldCustomer.ViewModels
{
    public class VuotiModel
    {
        public List<MYVUOTI> ListVuoti { get; set; }

        public VuotiModel()
        {
            ListVuoti = App.myDB.Leggi_Vuoti(App.MyApplication.MyParametry.Cliente_Codice_Fittizio, App.MyApplication.ListinoCauzioni);
        }
    }
}
