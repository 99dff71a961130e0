// PartiteViewModel: the customer's open items (PARTITE) for PartiteApertePage.
using System.Collections.Generic;
using FieldCustomer.General;

namespace FieldCustomer.ViewModels
{
    public class PartiteViewModel
    {
        public List<PARTITE> Listpartite { get; set; }

        public PartiteViewModel()
        {
            Listpartite = App.myDB.Leggi_Partite(App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
        }
    }
}
