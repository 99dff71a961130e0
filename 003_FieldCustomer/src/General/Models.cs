/*
 * Declares plain data classes that sqlite-net maps to tables in a local SQLite database. Because
 * no class carries a Table or Column attribute, each table is named after its class and each
 * public get/set property becomes a column with the property's name. The classes hold no logic and
 * share no state. Values move only when calling code passes instances to a SQLite connection or
 * reads them back from it, and a table must exist before its class can be inserted or queried. One
 * wide auto-keyed record, PARAMETRI, sits beside smaller tables, and two of them, Righe_Ordini_Sto
 * and TEMP_Righe_Ordini, repeat one column list.
 */
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using FieldCustomer.General;
using SQLite;

namespace FieldCustomer.General
{
    /// <summary>
    /// Wide record that mixes bool switches, string codes, int counters, double amounts and
    /// DateTime values under a surrogate integer key. A new instance holds the C# type defaults
    /// (false, 0, 0.0, null, DateTime.MinValue), so saving one unchanged writes those values into
    /// every column.
    /// </summary>
    public class PARAMETRI
    {
        /// <summary>
        /// AutoIncrement lets SQLite generate the key. An instance inserted with Index_Field at 0
        /// gets a new row id, and sqlite-net writes that id back into this property after Insert,
        /// so the same object can then go to Update.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Index_Field { get; set; }
        public string TERMINALE { get; set; }
        public string NOME_AGENTE { get; set; }
        public string AGENTE { get; set; }
        public string Cliente_Codice_Fittizio { get; set; }
        public string LISTINO_BASE { get; set; }
        /// <summary>
        /// First of four string slots numbered 1 to 4. Sco1–Sco4 and PercSco1–PercSco4 further down
        /// follow the same numbering, but the class links them only by suffix.
        /// </summary>
        public string TIPOSCONTO1 { get; set; }
        public string TIPOSCONTO2 { get; set; }
        public string TIPOSCONTO3 { get; set; }
        public string TIPOSCONTO4 { get; set; }
        public string PASSWORD_PARAMETRI { get; set; }
        public string HOST_FTP { get; set; }
        public string USER_FTP { get; set; }
        public string LISTINODEFAULT { get; set; }
        public string PASSWORD_FTP { get; set; }
        public bool RXTXFTP { get; set; }
        public string SOTTODIRECTORY_FTP { get; set; }
        public string Host_wifi { get; set; }
        /// <summary>
        /// Plain int column. Raising Numero_Ordine or iprogtra in memory changes nothing in the
        /// database until the instance is written back with Update or InsertOrReplace.
        /// </summary>
        public int Numero_Ordine { get; set; }
        public int iprogtra { get; set; }
        public int GiorniConsegna { get; set; }
        public int GiorniStoricoOrdini { get; set; }
        public int GiorniStoricoIncassi { get; set; }
        public int GiorniAperturaPartita { get; set; }
        public string rivalsaomaggi { get; set; }
        public bool CambioPrezzi { get; set; }
        public bool ScontiOmaggi { get; set; }// Sconti/Omaggi in campo unitario
        public bool CambioSconti { get; set; }
        public string Sco1 { get; set; }
        public string Sco2 { get; set; }
        public string Sco3 { get; set; }
        public string Sco4 { get; set; }
        public bool CambiaListino { get; set; }
        /// <summary>
        /// These double fields map to SQLite REAL, so fractional values such as 0.1 are stored as
        /// binary floating point and may not compare exactly equal after a round trip.
        /// </summary>
        public double PercSco1 { get; set; }
        public double PercSco2 { get; set; }
        public double PercSco3 { get; set; }
        public double PercSco4 { get; set; }
        public string SbloccoFuoriFido { get; set; }
        public bool ModificaUV { get; set; }
        public bool FatturatoCorrispettivo { get; set; }
        public bool Azzera_Sconti_SeOmaggi { get; set; }
        public int Tipo_Nota { get; set; }
        public bool Visualizza_Costo { get; set; }

        public bool Visualizza_Margine { get; set; }

        public bool Sposta_Livello { get; set; }

        public bool Recupera_Storico { get; set; }

        public int QtaDefault { get; set; }

        public bool NoBorsellino { get; set; }

        public bool Fuorifidobors { get; set; }

        public bool Bloccabudget { get; set; }

        public bool Borscapoarea { get; set; }

        public bool Borsellinomerce { get; set; }

        public bool Prezzimovimentato { get; set; }

        public bool Scontimovimentato { get; set; }

        public int ilprminimo { get; set; }

        public bool Visualizza_Costo_Totale { get; set; }

        public bool Visualizza_Margine_Totale { get; set; }

        public bool ABFLAG1 { get; set; }

        public string TIPOAZIENDA { get; set; }

        public string Escludi_Listino { get; set; }

        public double maxordini { get; set; }

        public bool ModPaginTestata { get; set; }

        public bool quattrodecimali { get; set; }

        public bool BorsDinamico { get; set; }


        /// <summary>
        /// DefaultValue comes from System.ComponentModel and only records metadata. Constructing
        /// the class does not assign it, so ABBUONO starts as null, not "N", unless some code reads
        /// the attribute or sets the property. The same holds for every DefaultValue in this class.
        /// </summary>
        [DefaultValue("N")]
        public string ABBUONO { get; set; }

        [DefaultValue(false)]
        public bool DISTINTAOBBL { get; set; }

        public string VERSIONEDB { get; set; }

        /// <summary>
        /// The same rule applies to numbers: a new instance holds 0 here, not 5, until a value is
        /// assigned.
        /// </summary>
        [DefaultValue(5)]
        public int POSISCQTA { get; set; }

        [DefaultValue(0)]
        public double giorni_sblocco { get; set; }

        /// <summary>
        /// Likewise, DefaultValue(true) does not change construction, so visualizzareparto starts
        /// false.
        /// </summary>
        [DefaultValue(true)]
        public bool visualizzareparto { get; set; }

        [DefaultValue(false)]
        public bool ESCLUDI_SCONTOPAGAMENTO { get; set; }
        //Aggiunti i due campi per il calcolo degli sconti a 3 livelli
        [DefaultValue(false)]
        public bool VISUALIZZA_TRE_LIVELLI { get; set; }
        [DefaultValue(false)]
        public bool VISUALIZZA4RITIRI { get; set; }
        //27/10/12 - aggiunti i campi per gestire la possibilità di cancellare il corrispettivo e il reso
        [DefaultValue(false)]
        public bool CANCELLA_CORRISPETTIVO { get; set; }

        [DefaultValue(false)]
        public bool ABILITA_RESO { get; set; }

        [DefaultValue("")]
        public string CODICE_AZIENDA_TERMINALI { get; set; }

        [DefaultValue(false)]
        public bool Invia_Logo { get; set; }

        [DefaultValue(false)]
        public bool GestioneFido_Particolare { get; set; }

        [DefaultValue(false)]
        public bool GESTIONE_BLU { get; set; }

        [DefaultValue(false)]
        public bool USE_SSL { get; set; }

        [DefaultValue(false)]
        public DateTime Data_Aggiornamento_Catalogo { get; set; }

        [DefaultValue(false)]
        public bool AbilitaCatalogo { get; set; }

        [DefaultValue(false)]
        public bool Solo_un_Livello { get; set; }

        [DefaultValue("")]
        public string Blocca_sotto_margine { get; set; }

        [DefaultValue(false)]
        public bool Abilita_cliente_Nuovo { get; set; }

        /// <summary>
        /// Int counter stored as INTEGER. Any increment is done by callers and persists only when
        /// the row is saved again.
        /// </summary>
        [DefaultValue(0)]
        public int ProgressivoCliente { get; set; }

        public bool BLOCCACLI { get; set; }


        /// <summary>
        /// The minimum amount and its two bools are mirrored by IMPORTOMASSIMO with
        /// SegnalaSeImportoMassimo and ControllaImportoMassimo. The class keeps each value
        /// independent and does not check that the minimum stays below the maximum.
        /// </summary>
        [DefaultValue(0)]
        public double IMPORTOMINIMO { get; set; }

        [DefaultValue(false)]
        public bool ControllaImportoMinimo { get; set; }

        public bool SegnalaSeImportoMinimo { get; set; }

        public string SEGNALAZIONE_CANVASS { get; set; }

        public double IMPORTOMASSIMO { get; set; }

        public bool SegnalaSeImportoMassimo { get; set; }

        public bool ControllaImportoMassimo { get; set; }

        /// <summary>
        /// Int32 is the same type as int, so this maps to an INTEGER column like the other
        /// counters.
        /// </summary>
        [DefaultValue(0)]
        public Int32 GIORNI_TOLLERANZA_FIDO { get; set; }

        [DefaultValue(false)]
        public bool ATTIVA_GESTIONE_CONTROLLO_FIDI { get; set; }

        [DefaultValue(false)]
        public bool Visualizzasottoreparto { get; set; }

        [DefaultValue("")]
        public string Societa { get; set; }

        [DefaultValue(0)]
        public double Max_Corrispettivo { get; set; }

        [DefaultValue(false)]
        public bool Gestione_Limiti_Corrispettivo { get; set; }

        [DefaultValue(false)]
        public bool Gestione_Limiti_OmaCorrispettivo { get; set; }

        [DefaultValue(false)]
        public bool GESTIONE_QUESTIONARI { get; set; }

        public string INDIRIZZO_WEB_SERVER { get; set; }

        /// <summary>
        /// Non-nullable DateTime. A row written without assigning it carries DateTime.MinValue
        /// (year 1), so a "never set" check must compare against that value rather than null.
        /// </summary>
        public DateTime Data_Aggiornamento { get; set; }

        public DateTime Data_Ultimo_Aggiornamento_Catalogo { get; set; }

        public int CONTA_RIC { get; set; }

        /*28/06/19 - Prendo il codice cliente quando faccio la trasmissione e lo metto qui.*/
        public string Nominativo { get; set; }

        public bool GestioneStralci { get; set; }

        public bool AzzeraScontiseOmaggi { get; set; }

        public bool BorsUnico { get; set; }

        public string Nascondigiac { get; set; }

        public string PREZZOPEZZO { get; set; }

        public int VISCANVASS { get; set; }

        public double Extrabudget { get; set; }

        public bool OrdinaRighe { get; set; }

        public bool ARTCANVASS { get; set; }

        public bool DuplicaOrdine { get; set; }

        public bool SeparaConsegne { get; set; }

        public bool VisualizzaTotali { get; set; }

        public bool ATTIVAPREZZONETTO { get; set; }

        public bool AGGIUNTAORDINE { get; set; }

        public bool PREZZOKG { get; set; }

        public bool Blocca_Registrazione { get; set; }

        public string CODICE_TERMINALE_FITTIZIO { get; set; }

        public bool Visualizza_Codice_Articolo { get; set; }

        public bool CALCOLO_RESIDUO_PARTITE { get; set; }

        public bool ATTIVA_RICONTABILIZZA { get; set; }

        public bool BLOCCA_AGE_TRASMISSIONE { get; set; }

        //Attiva il passaggio dei parametri lat lon per la geolocalizzazione
        public bool ATTIVA_GPS_ORDINE { get; set; }

        //Attiva la gestione del Margine
        public bool GESTIONE_MARGINI { get; set; }

        //Margine + dal
        public DateTime Data_dal_margine_piu { get; set; }

        //Margine + al
        public DateTime Data_al_margine_piu { get; set; }

        //Somma margine + da calcolare su riga
        public double MARGINE_PIU_RIGA { get; set; }

        //Somma margine + da calcolare su totale
        public double MARGINE_PIU_TOTALE { get; set; }

        //Numero righe minimo per calcolare margine +
        public int MINNUMERO_RIGHE { get; set; }

        //Margine minimo per bloccare ordine
        public double MARGINE_MINIMO { get; set; }

        //Margine massimo per bloccare ordine
        public double MARGINE_MASSIMO { get; set; }

        //Attiva Gestione Incassi
        public bool GESTIONE_INCASSI { get; set; }

        //Attiva la gestione delle distinte
        public bool GESTIONE_DISTINTE { get; set; }

        //Giorni se vado a copiare una commissione copio in base ai giorni
        public int GIORNI_COPIA_COMMISSIONE { get; set; }

        //Seleziona gli ordini che ti fanno vedere per trasmetterli
        public bool SELEZIONA_ORDINI_TRASMISSIONE { get; set; }

        //Permetto di modificare il listino nell'intestazione
        public bool CAMBIOLISTINO_TESTATA { get; set; }

        //Permetto di Gestire Ordini Web
        public bool GESTIONE_ORDINI_WEB { get; set; }

        //Attiva la gestione dei giri di visita
        public bool ATTIVA_GIRI_VISITA { get; set; }

        //Importo cassa minima sotto la quale l'agente può fare ordine, se la consegna non è di oggi
        public double QUANTITA_MINIMA_CONSEGNA { get; set; }

        //ORARIO MINIMO RAGGIUNTO, se superato non posso inviare ordine
        public string Ora_minima1 { get; set; }

        //ORARIO MINIMO RAGGIUNTO, se superato non posso inviare ordine
        public string Ora_minima2 { get; set; }

        //Parametro con il quale sblocco un fuori fido, deve esserci stato un incasso almeno nello stesso mese
        public int GG_RANGE_SBLOCCO { get; set; }

        //Parametro con il quale si imposta il massimo del budget di pagamento assegno
        public int Giorni_Max_Assegno { get; set; }

        //Parametro con il quale blocco il cambio d'articolo sotto listino nella scelta della disponibiltità, se non è sottocodice non blocco
        public bool BLOCCAARTSOT { get; set; }

        //Attiva la gestione del Post it del cliente
        public bool ATTIVA_GESTIONE_POSTIT { get; set; }

        //Attiva la gestione delle POS nell'incasso
        public bool ATTIVA_GESTIONE_POS { get; set; }

        //Seleziona se vibualizzare la rottura per le sottoreparti taglie e colori
        public bool Taglie_Colori { get; set; }

        //Gestione della mappa
        public bool GESTIONE_MAPS { get; set; }

        //Ripristino i campi perduti con la 8.0
        public bool Registra_Impianti { get; set; }

        public string s_webservicedistinte { get; set; }

        public string CodiceBonifico { get; set; }

        public string sbloccaconpost { get; set; }

        public string Sco8 { get; set; }

        public string SCONTO_BASE { get; set; }

        public double Margine_Medio { get; set; }
        public string Gestione_Banca_Sconti { get; set; }

        public string Gestione_Banca_Sconti2 { get; set; }

        //campi che vengono calcolati
        public string MagazzinoAgente { get; set; }
        public string Email_Agente { get; set; }
        public string Filiale_Agente { get; set; }

        /// <summary>
        /// Both bounds below are independent doubles. Nothing here keeps LIMITEINFERIORE at or
        /// below LIMITESUPERIORE.
        /// </summary>
        public double VALOREABBUONOMASSIMO { get; set; }
        public double LIMITEINFERIORE { get; set; }
        public double LIMITESUPERIORE { get; set; }

        public string Ispettore { get; set; }

        public string LOGIN_OK { get; set; }

        /// <summary>
        /// Starts false on a new instance, and data_inizializza starts at DateTime.MinValue. Both
        /// change only when calling code assigns them and saves the row.
        /// </summary>
        public bool Inizializzato { get; set; }

        /// <summary>
        /// A date-like value kept as text, so any SQL ordering or comparison on this column is by
        /// string, not by calendar value.
        /// </summary>
        public string sDataFiltro { get; set; }

        public DateTime data_inizializza { get; set; }

        public bool Blocca_APIDISPO { get; set; }

        public string WEB_APIDISPO { get; set; }
    }

    //26012021 creata tabella con login e password temporanee di customer
    public class LOGIN_APP
    {
        [PrimaryKey, AutoIncrement]
        public int Index_Field { get; set; }
        public string Customer { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
    }

    public class LOCANDINE
    {
        [PrimaryKey, AutoIncrement]
        public int Index_Field { get; set; }
        /// <summary>
        /// NotNull makes sqlite-net declare the column NOT NULL, so inserting an instance with
        /// nomefile left null fails instead of saving a row. Repeated values are still accepted
        /// because no unique index is declared.
        /// </summary>
        [NotNull]
        public string nomefile { get; set; }
        /// <summary>
        /// Stored as integer 0 or 1, and false for a new instance until set.
        /// </summary>
        public bool Letto { get; set; }
        /// <summary>
        /// Not filled in automatically. A row inserted without assigning it stores
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Data_Inserimento { get; set; }
    }

    //19052021 ripristinata tabella siaclif
    public class SIACLIF
    {
        /// <summary>
        /// CODICE is the key and has no AutoIncrement, so the caller must assign it. Inserting a
        /// second row with an existing CODICE violates the key, while InsertOrReplace overwrites
        /// the stored row.
        /// </summary>
        [PrimaryKey]
        public string CODICE { get; set; }
        public string NOME { get; set; }
        public string NOME2 { get; set; }
        public string INDIRIZZO { get; set; }
        public string CITTA { get; set; }
        public string CAP { get; set; }
        public string PROVINCIA { get; set; }
        public string PIVA { get; set; }
        /// <summary>
        /// Plain text column. No foreign key ties it to another table, so any match with other data
        /// happens only in queries.
        /// </summary>
        public string AGENTE { get; set; }
    }

    //08072021 ripristinata tabella siacvwl
    public class SIACVWL
    {
        /// <summary>
        /// Declares the same three string properties with the same attributes as SIACVBL, so the
        /// two classes map to tables of identical shape under different names.
        /// </summary>
        [PrimaryKey]
        public string IDCANVASS { get; set; }
        [PrimaryKey]
        public string PROGRESSIVO { get; set; }
        [PrimaryKey]
        public string CLIENTE { get; set; }
    }

    //20072021 ripristinata tabella siacvbl
    public class SIACVBL
    {
        /// <summary>
        /// Shape matches SIACVWL exactly. A change to one class's properties does not carry over to
        /// the other.
        /// </summary>
        [PrimaryKey]
        public string IDCANVASS { get; set; }
        [PrimaryKey]
        public string PROGRESSIVO { get; set; }
        [PrimaryKey]
        public string CLIENTE { get; set; }
    }

    //26012021
    public class IMPIANTI
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        [PrimaryKey]
        public string PARTE { get; set; }
        [PrimaryKey]
        public string DESCRIZIONEPARTE { get; set; }
        /// <summary>
        /// Double column, so fractional quantities are kept. DataInst below stores
        /// DateTime.MinValue when left unassigned.
        /// </summary>
        public double QUANTITA { get; set; }
        public DateTime DataInst { get; set; }
        public string PARTECOD { get; set; }
    }

    //06062022 ripristinata tabella myvuoti
    public class MYVUOTI
    {
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Codice_vuoto { get; set; }
        /// <summary>
        /// Typed double here, while VuotiClienti declares Saldocasse and Saldobottiglie as int.
        /// Moving a value from this class to that one needs an explicit cast, which drops any
        /// fraction: 2.5 becomes 2.
        /// </summary>
        public double Saldocasse { get; set; }
        public double Saldobottiglie { get; set; }
        /// <summary>
        /// A separate column from Codice_vuoto. The class copies nothing between the two.
        /// </summary>
        public string CODICEVUOTO { get; set; }
        public string DESCRIZIONE { get; set; }
        public double CAUZIONECASSA { get; set; }
        public double CAUZIONEBOTTIGLIA { get; set; }
        /// <summary>
        /// Stored, not computed. The class derives nothing from the saldo and cauzione fields, so
        /// TOT holds whatever the caller assigned.
        /// </summary>
        public double TOT { get; set; }
    }

    //21112022 ripristinata tabella partite
    public class PARTITE
    {
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Tipo { get; set; }
        [PrimaryKey]
        public DateTime DataScadenza { get; set; }
        [PrimaryKey]
        public string NumeroDoc { get; set; }
        /// <summary>
        /// Integer column. Like every value here, it gets no automatic numbering because it has no
        /// AutoIncrement.
        /// </summary>
        [PrimaryKey]
        public int Prog { get; set; }
        public string Rischio { get; set; }
        public string Pagamento { get; set; }
        public double Importo { get; set; }
        public DateTime DataDoc { get; set; }
        public double TotaleDoc { get; set; }
        public int NumeroRata { get; set; }
        public string NumeroEffetto { get; set; }
        public string Banca1 { get; set; }
        public string Banca2 { get; set; }
        public DateTime DataFattRiepilogo { get; set; }
        public string NumeroFattRiepilogo { get; set; }
        public string Agente { get; set; }
        /// <summary>
        /// Saved as given. The class computes no delay from DataScadenza or any other date.
        /// </summary>
        public int GiorniRitardo { get; set; }
        public DateTime DataScadRed { get; set; }
        public DateTime DataInteressi { get; set; }
        public double Interessi { get; set; }
        /// <summary>
        /// Stored independently of Incasso1–Incasso3. Nothing here keeps it equal to their sum; for
        /// example, slots of 100, 50 and 0 do not set it to 150.
        /// </summary>
        public double TotaleIncasso { get; set; }
        /// <summary>
        /// First of three parallel slot groups with suffixes 1, 2 and 3. Each group has an amount,
        /// its date, type, due date, Abi, Cab and Nassegno. A fourth group would need seven new
        /// properties, and so seven new columns.
        /// </summary>
        public double Incasso1 { get; set; }
        public DateTime DataIncasso1 { get; set; }
        public string Tipoincasso1 { get; set; }
        public DateTime Scadenzaincasso1 { get; set; }
        public string Abi1 { get; set; }
        public string Cab1 { get; set; }
        public string Nassegno1 { get; set; }
        public double Incasso2 { get; set; }
        public DateTime DataIncasso2 { get; set; }
        public string Tipoincasso2 { get; set; }
        public DateTime Scadenzaincasso2 { get; set; }
        public string Abi2 { get; set; }
        public string Cab2 { get; set; }
        public string Nassegno2 { get; set; }
        public double Incasso3 { get; set; }
        public DateTime DataIncasso3 { get; set; }
        public string Tipoincasso3 { get; set; }
        public DateTime Scadenzaincasso3 { get; set; }
        public string Abi3 { get; set; }
        public string Cab3 { get; set; }
        public string Nassegno3 { get; set; }
        public string codicefat { get; set; }
    }

    public class VuotiClienti
    {
        [PrimaryKey]
        public string Cliente { get; set; }
        [PrimaryKey]
        public string Codice_vuoto { get; set; }
        [PrimaryKey]
        public int Saldocasse { get; set; }
        /// <summary>
        /// Int columns here, unlike the double fields of the same names in MYVUOTI.
        /// </summary>
        public int Saldobottiglie { get; set; }
    }

    //26012021 ripristinata tabella siabl
    public class SIABL
    {
        [PrimaryKey]
        public string CLIENTE { get; set; }
        [PrimaryKey]
        public string ARTICOLO { get; set; }
        /// <summary>
        /// DAL and AL are independent dates. Nothing enforces DAL &lt;= AL, and an unassigned one
        /// stores DateTime.MinValue.
        /// </summary>
        public DateTime DAL { get; set; }
        public DateTime AL { get; set; }
    }

    /// <summary>
    /// Declares the same properties, in the same order and with the same types and attributes, as
    /// TEMP_Righe_Ordini. If rows are copied between the two tables property by property, any
    /// property added to or retyped in one must be mirrored in the other.
    /// </summary>
    public class Righe_Ordini_Sto
    {
        [PrimaryKey]
        public int NumeroOrdine { get; set; }
        /// <summary>
        /// NumeroRiga is text, so SQL ordering on it is textual: "10" sorts before "2".
        /// </summary>
        [PrimaryKey]
        public string NumeroRiga { get; set; }
     
        public string Codice_Articolo_ordine { get; set; }
        public string Descrizione_Articolo_ordine { get; set; }
        public double Quantita_ordine { get; set; }
        public double QxC_ordine { get; set; }
        public string UV_ordine { get; set; }
        public double Prezzo_Unitario_ordine { get; set; }
        /// <summary>
        /// Stored, not computed from quantity, price or the sconto fields. The class holds no
        /// formula, so the value changes only when the caller assigns it.
        /// </summary>
        public double Totale_Riga { get; set; }
        public double Quantita_Omaggio_ordine { get; set; }
        public double IVA { get; set; }
        /// <summary>
        /// First of eight numbered double slots, scontoP1_ordine to scontoP8_ordine. Sconto9_Ordine
        /// near the end of the class is declared under a separate name.
        /// </summary>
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
        /// <summary>
        /// Start of five OmaggiQn/ScontoQn pairs that are parallel by suffix only. The class does
        /// not relate a pair's values to each other.
        /// </summary>
        public int OmaggiQ1 { get; set; }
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
        /// <summary>
        /// Kept as a separate column beside ConsFatturato, and ConsOmaggi_old beside ConsOmaggi.
        /// The class copies nothing between them.
        /// </summary>
        public double ConsFatturato_old { get; set; }
        public double ConsOmaggi_old { get; set; }
        public string CatBors { get; set; }
        public double COSTOPZ { get; set; }
        public string CausaleReso { get; set; }
        public string DescrizioneReso { get; set; }
        /// <summary>
        /// An unassigned delivery or availability date stores DateTime.MinValue rather than null.
        /// </summary>
        public DateTime DataConsegna2 { get; set; }
        public DateTime DataDisponibile { get; set; }
        public string Macroreparto { get; set; }
        public string Reparto { get; set; }
        public string DaOma { get; set; }
        public double Imponibile_Pallet { get; set; }
        public double Totale_Pallet { get; set; }
        /// <summary>
        /// Tipo_Sconto1–4 and Tipo_Sconto6–8 are separate columns, with FlagTiposco_Ordine declared
        /// between the fourth and the sixth.
        /// </summary>
        public string Tipo_Sconto1 { get; set; }
        public string Tipo_Sconto2 { get; set; }
        public string Tipo_Sconto3 { get; set; }
        public string Tipo_Sconto4 { get; set; }
        public string FlagTiposco_Ordine { get; set; }
        public string Tipo_Sconto6 { get; set; }
        public string Tipo_Sconto7 { get; set; }
        public string Tipo_Sconto8 { get; set; }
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

        /// <summary>
        /// Double column. The class computes nothing from it and does not relate it to
        /// Quantita_ordine.
        /// </summary>
        public double Giacenza { get; set; }
    }

    /// <summary>
    /// Property-for-property copy of Righe_Ordini_Sto under another table name. Rows in the two
    /// tables are independent, and saving one does not touch the other.
    /// </summary>
    public class TEMP_Righe_Ordini
    {
        [PrimaryKey]
        public int NumeroOrdine { get; set; }
        /// <summary>
        /// Text, as in Righe_Ordini_Sto, so "10" sorts before "2" when ordered in SQL.
        /// </summary>
        [PrimaryKey]
        public string NumeroRiga { get; set; }

        public string Codice_Articolo_ordine { get; set; }
        public string Descrizione_Articolo_ordine { get; set; }
        public double Quantita_ordine { get; set; }
        public double QxC_ordine { get; set; }
        public string UV_ordine { get; set; }
        public double Prezzo_Unitario_ordine { get; set; }
        /// <summary>
        /// Stored value only. No property here recalculates it when quantity, price or discounts
        /// change.
        /// </summary>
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
        public DateTime DataConsegna2 { get; set; }
        public DateTime DataDisponibile { get; set; }
        public string Macroreparto { get; set; }
        public string Reparto { get; set; }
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

        /// <summary>
        /// When sqlite-net's CreateTable runs against an existing table, it adds columns for
        /// properties that lack one but does not drop or rename columns. Renaming Giacenza would
        /// therefore leave the old column in place and add a new empty one.
        /// </summary>
        public double Giacenza { get; set; }
    }

}
