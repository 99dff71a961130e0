/*
 * Order line row as stored for PDF output; sqlite-net maps it to a table of the same name. Its
 * columns up to Sconto9_Ordine match Righe_Ordini and Righe_Ordini_Art in name and type, so values
 * can be copied property by property between the classes. It then adds article data from the
 * history download and has no Giacenza. sqlite-net maps only public properties, so the two private
 * backing fields at the end are not stored as columns of their own.
 */
using System;
using SQLite;

namespace FieldCustomer.General
{
    public class RIGHE_ORDINEPDF
    {

        /// <summary>
        /// NumeroOrdine is an int here, while TESTATA_ORDINEPDF holds it as a string, so matching a
        /// header to its lines needs a conversion.
        /// </summary>
        public int NumeroOrdine { get; set; }
        /// <summary>
        /// Only NumeroRiga is the key, so each value can appear once in the whole table whatever
        /// its NumeroOrdine. A second plain insert with the same value fails with a constraint
        /// error; an insert-or-replace overwrites the existing row.
        /// </summary>
        [PrimaryKey]
        public string NumeroRiga { get; set; }
        public string Codice_Articolo_ordine { get; set; }
        public string Descrizione_Articolo_ordine { get; set; }
        /// <summary>
        /// Quantities here are doubles, while QtaVen and QtaOma are ints. Moving a value across
        /// needs an explicit cast that drops the fraction, so 2.5 becomes 2.
        /// </summary>
        public double Quantita_ordine { get; set; }
        public double QxC_ordine { get; set; }
        public string UV_ordine { get; set; }
        public double Prezzo_Unitario_ordine { get; set; }
        public double Totale_Riga { get; set; }
        public double Quantita_Omaggio_ordine { get; set; }
        public double IVA { get; set; }
        public double scontoP1_ordine { get; set; }
        public double scontoP2_ordine { get; set; }
        public double scontoP3_ordine { get; set; }
        public double scontoP4_ordine { get; set; }
        public double scontoP5_ordine { get; set; }
        public double scontoP6_ordine { get; set; }
        public double scontoP7_ordine { get; set; }
        public double scontoP8_ordine { get; set; }
        public string flagprovvigione1_ordine { get; set; }
        public string IDCanvass { get; set; }
        public string ProgCanvass { get; set; }
        public double PrezzoListino { get; set; }
        public double ScontoListino1 { get; set; }
        public double ScontoListino2 { get; set; }
        public double ScontoListino3 { get; set; }
        public double ScontoListino4 { get; set; }
        public int QtaVen { get; set; }
        public int QtaOma { get; set; }
        public int OmaggiQ1 { get; set; }
        /// <summary>
        /// The tier values do not share one type: ScontoQ1 is an int, ScontoQ2 to ScontoQ5 are
        /// doubles, and every OmaggiQ tier is an int.
        /// </summary>
        public int ScontoQ1 { get; set; }
        public int OmaggiQ2 { get; set; }
        public double ScontoQ2 { get; set; }
        public int OmaggiQ3 { get; set; }
        public double ScontoQ3 { get; set; }
        public int OmaggiQ4 { get; set; }
        public double ScontoQ4 { get; set; }
        public int OmaggiQ5 { get; set; }
        public double ScontoQ5 { get; set; }
        public int QtaMinimaCanvass { get; set; }
        public bool inOfferta { get; set; }
        public bool AlistinoSpeciale { get; set; }
        public double TotCauzioni { get; set; }
        public string NOTA { get; set; }
        public string codicecauzione { get; set; }
        public string codicesconto { get; set; }
        public double Scontoborsellino { get; set; }
        public double Omaggiborsellino { get; set; }
        public double ConsFatturato { get; set; }
        public double ConsOmaggi { get; set; }
        public double ConsFatturato_old { get; set; }
        public double ConsOmaggi_old { get; set; }
        public string CatBors { get; set; }
        public double COSTOPZ { get; set; }
        public string CausaleReso { get; set; }
        public string DescrizioneReso { get; set; }
        /// <summary>
        /// An unset DateTime holds DateTime.MinValue, not null, so an empty date has to be tested
        /// against that value.
        /// </summary>
        public DateTime DataConsegna2 { get; set; }
        public DateTime DataDisponibile { get; set; }
        /// <summary>
        /// Behaves as a plain auto-property; the explicit backing field adds no checks.
        /// </summary>
        public string Macroreparto { get { return _macroreparto; } set { _macroreparto = value; } }
        public string Reparto { get { return _reparto; } set { _reparto = value; } }
        public string DaOma { get; set; }
        public double Imponibile_Pallet { get; set; }
        public double Totale_Pallet { get; set; }
        public string Tipo_Sconto1 { get; set; }
        public string Tipo_Sconto2 { get; set; }
        public string Tipo_Sconto3 { get; set; }
        public string Tipo_Sconto4 { get; set; }
        public string FlagTiposco_Ordine { get; set; }
        public string Tipo_Sconto6 { get; set; }
        public string Tipo_Sconto7 { get; set; }
        public string Tipo_Sconto8 { get; set; }
        /// <summary>
        /// Tot_Peso is a stored value; nothing in this class computes it from pesopezzo or the
        /// quantities.
        /// </summary>
        public double Tot_Peso { get; set; }
        public string Escludi_Sconto_Quantita { get; set; }
        public string Escludi_Sconto_Logistico { get; set; }
        public double Provvigione { get; set; }
        public string CodiceListino { get; set; }
        public double Prezzo_consigliato { get; set; }
        public string Cliente_Prenotazione { get; set; }
        public int Punteggio_Fiocco { get; set; }
        public string Tipo_Canvass { get; set; }
        public double PrMinimoOrdine { get; set; }
        public string Formato { get; set; }
        public double Maggiorazione { get; set; }
        public string FlagModifica { get; set; }
        public string Visionata { get; set; }
        public string CodBors { get; set; }
        public string TipoOmaggioBors { get; set; }
        public double Sconto9_Ordine { get; set; }

        //campi aggiuntivi nello scarico dello storico
        public string codice { get; set; }
        public string ean { get; set; }
        /// <summary>
        /// QxcC is an int here, while LsReqDisp keeps it as a double.
        /// </summary>
        public int QxcC { get; set; }
        public int QxcM { get; set; }
        public int QxcCluster { get; set; }
        public string DesConf { get; set; }
        public string DesMin { get; set; }
        public string DesCluster { get; set; }
        public string FlagPeso { get; set; }
        public string UM { get; set; }
        public double accisa { get; set; }
        public string DescrizioneArt { get; set; }
        public double pesopezzo { get; set; }

        private string _macroreparto;
        private string _reparto;


    }
}
