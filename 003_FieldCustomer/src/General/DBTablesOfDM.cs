/*
 * Generic lookup row with TIPO, CODICE, DESCRIZIONE, FLAG, a numeric VALORE and TIPOART62; it
 * declares no key attribute.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using SQLite;
using Xamarin.Essentials;

namespace FieldCustomer.General
{
    public class TABELLE
    {

        public string TIPO { get; set; }
        public string CODICE { get; set; }
        public string DESCRIZIONE { get; set; }
        public string FLAG { get; set; }
        public double VALORE { get; set; }
        public string TIPOART62 { get; set; }


    }
}
