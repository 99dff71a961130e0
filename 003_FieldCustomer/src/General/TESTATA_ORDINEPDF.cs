/*
 * Order header record for PDF output: order number, three dates, terminal, agent and customer
 * codes, address and tax data, payment, discount and deposit amounts, notes and type flags. It has
 * no key attribute, so sqlite-net sets no primary key and allows two headers with the same
 * NumeroOrdine.
 */
using System;
using SQLite;

namespace FieldCustomer.General
{
    public class TESTATA_ORDINEPDF
    {
        /// <summary>
        /// NumeroOrdine is a string here but an int in the line classes, so joining needs a parse,
        /// and a value that is not numeric matches no line.
        /// </summary>
        public string NumeroOrdine { get; set; }
        /// <summary>
        /// An unset date holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Data_Ordine { get; set; }
        public DateTime Data_Consegna { get; set; }
        public DateTime Data_Registrazione { get; set; }
        public string Codice_Terminale { get; set; }
        public string Codice_Agente { get; set; }
        public string Codice_Cliente { get; set; }
        public string Nome_Cliente1 { get; set; }
        public double TotCauzioni { get; set; }
        public string Codice { get; set; }
        public string Codice_Pagamento { get; set; }
        public double Abbuono { get; set; }
        public double totcartoni { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public string PartIVA { get; set; }
        public string CodiceFatt { get; set; }
        public double ScontoCassa { get; set; }
        public string Numero_Consegna { get; set; }
        public string zona { get; set; }
        public string IW { get; set; }
        public string Nota { get; set; }
        public string Tiponota { get; set; }
        public string Numerodocumento { get; set; }
        public string Differito { get; set; }
        public string Tipoordine { get; set; }
        public double IVAIMPOSTA5 { get; set; }
        
    }
}
