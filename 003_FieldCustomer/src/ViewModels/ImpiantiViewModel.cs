// ImpiantiViewModel: the installations at the customer's (SIAMD3 parts with their SIAMD1 description) for ImpiantiPage.
using System.Collections.Generic;
using FieldCustomer.General;

namespace FieldCustomer.ViewModels
{
    public class ImpiantiViewModel
    {
        public List<IMPIANTI> ListImpianti { get; set; }

        public ImpiantiViewModel()
        {
            ListImpianti = App.myDB.Leggi_Impianti(App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
        }
    }
}
