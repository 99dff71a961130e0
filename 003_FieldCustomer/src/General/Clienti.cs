/*
 * Flat record of per-customer settings: login and identity strings, boolean switches for which
 * prices and discounts are shown and which features are on, marketplace and FTP transmission
 * credentials, order and payment defaults, and fixed delivery charges. No attribute marks a key,
 * so nothing here makes CLIENTE unique.
 */
using System;
using SQLite;

namespace FieldCustomer.General
{
    public class DRANELIO
    {
        public string CLIENTE { get; set; }
        public string EMAIL { get; set; }
        public string DESCRIZIONE { get; set; }
        public string PASSWORD { get; set; }
        public bool VISUALIZZAPREZZOLORDO { get; set; }
        public bool VISUALIZZASCONTI { get; set; }
        public bool VISUALIZZAPREZZONETTO { get; set; }
        public bool ATTIVATOBTOB { get; set; }
        public string AGENTE { get; set; }
        public string TERMINALE { get; set; }
        public bool PAGACARTA { get; set; }
        public string TIPOMARKETPLACE { get; set; }
        public string USERMARKETPLACE { get; set; }
        public string PASSWORDMARKETPLACE { get; set; }
        /// <summary>
        /// Left unset, ORARIOMAX holds DateTime.MinValue rather than null.
        /// </summary>
        public DateTime ORARIOMAX { get; set; }
        public bool ValidaDaTerminale { get; set; }
        public string CausaleOrdineDefault { get; set; }
        public string PagamentiPermessi { get; set; }
        public string Host_Ftp_Trasmissione { get; set; }
        public string User_Ftp_Trasmissione { get; set; }
        public string Password_Ftp_Trasmissione { get; set; }
        /// <summary>
        /// This is a double, so money amounts carry binary rounding: 0.1 + 0.2 is not exactly 0.3.
        /// </summary>
        public double SPESEFISSE { get; set; }
        public string CODICESPESECONSEGNA { get; set; }
        public bool SELEZIONACONSEGNA { get; set; }
    }
}
