namespace FieldCustomer.General
{
    public class Costanti
    {
        //indica dove sto facendo il recupero c'è' nessun ordine in corso
        public const int RECUPERO_DA_STORICO = 30;
        /// <summary>
        /// Recovery sources use 30–33 and filters use 50–55; keep the groups apart so one plain int
        /// cannot be read as both.
        /// </summary>
        public const int RECUPERO_DA_TEMP = 31;
        public const int RECUPERO_DA_ORDINE = 32;
        public const int NESSUN_RECUPERO = 33;

        //indica una filtro di recupero dell'ordine
        //che è utilizzato sulla tabella temporanea per cambiare la query di recupero dell'ordine
        public const int Filtro_Detail_Order_STORICO = 50;
        /// <summary>
        /// Each filter needs its own value, because the value selects the recovery query.
        /// </summary>
        public const int Filtro_Detail_Order_OFFERTE = 51;
        public const int Filtro_Detail_Order_NOVITA = 52;
        public const int Filtro_Detail_Order_MACRO = 53;
        public const int Filtro_Detail_Order_ARTICOLI = 54;
        public const int Filtro_Detail_Order_PRENOTATI = 55;

        //Gestione Trasmissione
        public const int MAX_FTP_RETRY = 16;

        //KEYCHAIN
        public const string TYPE_MASTERCARD = "Mastercard";
        public const string TYPE_VISA = "Visa";
        public const string TYPE_PAYPAL = "Paypal";
        public const string TYPE_AMEX = "Amex";

        // Form Servizi
        public const int TYPE_CANVASS = 100;
        /// <summary>
        /// Form codes start at 100, well clear of the recovery and filter groups.
        /// </summary>
        public const int TYPE_PROMO = 101;
    }
}
