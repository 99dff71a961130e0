/*
 * Per-article packaging data: article code, pack quantity as a double, standard unit, weight flag
 * and piece weight.
 */
using Newtonsoft.Json;

namespace FieldCustomer.General
{
    public class LsReqDisp
    {

        public string Codice_Articolo_ordine { get; set; }
        public double QxcC { get; set; }
        public string UMStandard { get; set; }
        public string FlagPeso { get; set; }
        public double Pesopezzo { get; set; }
    }

}
