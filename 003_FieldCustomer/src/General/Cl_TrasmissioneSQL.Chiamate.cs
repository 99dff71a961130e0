// Cl_TrasmissioneSQL: the call forms its callers use (SetSteps(int) in Cl_TrasmissioneSQL.Acquisizione.cs, the 10-argument Trasmetti in Cl_Trasmission.cs).
using System;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL
    {
        /// <summary>
        /// The step is stored in bystep before SetSteps(this, EventArgs) is called, so whatever
        /// handles that call reads the new value.
        /// </summary>
        private void SetSteps(int step)
        {
            bystep = step;
            SetSteps(this, new EventArgs());
        }

        /// <summary>
        /// Forwards every argument unchanged to Trasmetti_Ordine. No editor or progress bar is
        /// involved.
        /// </summary>
        public void Trasmetti(string sweb_service, string sterm, DateTime Data_Ultimo_Aggiornamento, string sversioneIpad, bool Inizializza, string DataFiltro, bool ricevi_agg, bool invia_incassi, int snumord, string scodicecliente)
        {
            Trasmetti_Ordine(sweb_service, sterm, Data_Ultimo_Aggiornamento, sversioneIpad, Inizializza, DataFiltro, ricevi_agg, invia_incassi, snumord, scodicecliente);
        }
    }
}
