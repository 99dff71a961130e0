// TEMPORARY (branch gu): stands for Cl_Trasmission.Trasmetti (FieldAgentObbligo/App_Licenze.cs, branch c; delete the class at merge with c) and namespace FieldCustomer.ViewModels (delete once its files are built).
namespace FieldCustomer.ViewModels { }

namespace FieldCustomer.General
{
    public class Cl_Trasmission
    {
        public static bool Trasmetti(ref string msg, bool wifi, bool solo_ordini, bool invia_DB, bool solo_incassi, bool invia_incassi, string snumeroord) => throw new System.NotImplementedException("Cl_Trasmission is on branch c");
    }
}
