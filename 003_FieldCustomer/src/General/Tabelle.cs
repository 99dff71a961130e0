// Data models used by the first-commit files and written nowhere in the commit (tables and projections of the app's SQLite database).
using System;
using SQLite;

namespace FieldCustomer.General
{
    /// <summary>
    /// Listed in Cl_Database.Tabelle, so a new database gets an AGENTI table from Crea_Tabella,
    /// with one column per property named after it. No property carries [PrimaryKey], so the table
    /// has no key and identical rows can coexist.
    /// </summary>
    public class AGENTI
    {
        public string ABILITATOPRENOTAZIONI { get; set; }
        public string ABILITATOPROMO { get; set; }
        public string CODICE { get; set; }
        /// <summary>
        /// The only DateTime here, so the one column Crea_Tabella leaves without a default. It is
        /// stored as text in the connection's yyyy-MM-dd HH:mm:ss format.
        /// </summary>
        public DateTime DATAIMPBORS { get; set; }
        public string EMAIL { get; set; }
        public string Filiale { get; set; }
        public string GESTITOBANCA { get; set; }
        public string GESTITOBANCA2 { get; set; }
        /// <summary>
        /// Doubles become float columns defaulting to 0, so an SQL insert that leaves out
        /// LIMITEINFERIORE and LIMITESUPERIORE gives 0 for both. Nothing in the model keeps one
        /// below the other.
        /// </summary>
        public double LIMITEINFERIORE { get; set; }
        public double LIMITESUPERIORE { get; set; }
        public string LISTINO_BASE { get; set; }
        public string MAGAZZINO { get; set; }
        public double MARGINE_MEDIO { get; set; }
        public string NOME_AGENTE { get; set; }
        public string SCONTO_BASE { get; set; }
        public string TELEFONO { get; set; }
        public string TERMINALE { get; set; }
        /// <summary>
        /// TIPOSCONTO1 to TIPOSCONTO4 are four separate text columns, each defaulting to ''.
        /// </summary>
        public string TIPOSCONTO1 { get; set; }
        public string TIPOSCONTO2 { get; set; }
        public string TIPOSCONTO3 { get; set; }
        public string TIPOSCONTO4 { get; set; }
        public double VALOREABBUONOMASSIMO { get; set; }
    }

    /// <summary>
    /// Not in Cl_Database.Tabelle, so Inizializza creates no table for it. It holds a single text
    /// property.
    /// </summary>
    public class AltriDatiCustomer
    {
        public string ClienteAbbinato { get; set; }
    }

    /// <summary>
    /// The PDF header query left-joins this table where Codice equals the header's Codice_Cliente,
    /// and reads Codice, Partiva as PartIVA, CodiceFatt and IW. A header with no matching client
    /// still prints, with those fields null. With no key, a Codice stored twice doubles the header
    /// rows, and only the first is printed.
    /// </summary>
    public class AnagraficaClienti
    {
        public string ABI { get; set; }
        public string Agente { get; set; }
        public string Banca { get; set; }
        public string BUSINESS_UNIT { get; set; }
        public string CAB { get; set; }
        public string Canale { get; set; }
        public string Cap { get; set; }
        public string CategoriaBorsellino { get; set; }
        public string CC { get; set; }
        public string Cellulare { get; set; }
        public string Chiusura { get; set; }
        public string Citta { get; set; }
        /// <summary>
        /// The join key for CL_CreaPdfOrdine_Standard. Crea_Tabella gives it no key or unique
        /// constraint.
        /// </summary>
        public string Codice { get; set; }
        public string Codice_Abbinato { get; set; }
        public string CODICE_AZIENDA { get; set; }
        /// <summary>
        /// Selected by the PDF header query along with Partiva and IW.
        /// </summary>
        public string CodiceFatt { get; set; }
        public string CodiceFiscale { get; set; }
        public string CodiceListino { get; set; }
        public string CodiceListinoSpeciale { get; set; }
        public string CodiceSconto { get; set; }
        public string CodiceScontoSpeciale { get; set; }
        public string CODICEZONACONS { get; set; }
        public string Email { get; set; }
        public string EMAIL_PEC { get; set; }
        public double ExtraFido { get; set; }
        public string Fax { get; set; }
        public double FFIDO { get; set; }
        /// <summary>
        /// FidoGiorni, FidoScoperti and the other int properties become integer columns defaulting
        /// to 0, like the doubles.
        /// </summary>
        public int FidoGiorni { get; set; }
        public double FidoImporto { get; set; }
        public int FidoScoperti { get; set; }
        public string FILIALE { get; set; }
        public string FlagBloccoFido { get; set; }
        public string FlagFidoGiorni { get; set; }
        public string FlagFidoImporto { get; set; }
        public string FlagFidoPartite { get; set; }
        public string FlagFisica { get; set; }
        public string flagfuorifido { get; set; }
        public string FlagGestisceFido { get; set; }
        public string FlagPromo { get; set; }
        public string flagscaduto { get; set; }
        public string FlagStop { get; set; }
        public string Fornitore_Freddo { get; set; }
        public string Fornitore_Gelato { get; set; }
        public string Gamma { get; set; }
        public string GCONSEGNA { get; set; }
        /// <summary>
        /// GGVisita is text, while GiornoVisita and OraVisita below are ints.
        /// </summary>
        public string GGVisita { get; set; }
        public int GiorniExtraFido { get; set; }
        public int GiorniPartite { get; set; }
        public int GiornoVisita { get; set; }
        public string HMS1 { get; set; }
        public string HMS2 { get; set; }
        public string IBAN { get; set; }
        public string Indirizzo { get; set; }
        public string InizDestinazione { get; set; }
        public double InScadenza { get; set; }
        public string Ispettore { get; set; }
        public string IW { get; set; }
        /// <summary>
        /// The ten ListinoAbilitato properties are declared in text order (1, then 10, then 2 to
        /// 9), and the columns follow the mapping's order.
        /// </summary>
        public string ListinoAbilitato1 { get; set; }
        public string ListinoAbilitato10 { get; set; }
        public string ListinoAbilitato2 { get; set; }
        public string ListinoAbilitato3 { get; set; }
        public string ListinoAbilitato4 { get; set; }
        public string ListinoAbilitato5 { get; set; }
        public string ListinoAbilitato6 { get; set; }
        public string ListinoAbilitato7 { get; set; }
        public string ListinoAbilitato8 { get; set; }
        public string ListinoAbilitato9 { get; set; }
        public string ListinoCauzioni { get; set; }
        public double MARGINE_MEDIO { get; set; }
        public double MassimoOrdine { get; set; }
        public double MinimoOrdine { get; set; }
        public string NotaCodifica { get; set; }
        public string NoteFattura { get; set; }
        public string NoteFisseTestata1 { get; set; }
        public string NoteFisseTestata2 { get; set; }
        public string NumeroCons { get; set; }
        public string NUMGIRO { get; set; }
        public int NumPartite { get; set; }
        public int OraVisita { get; set; }
        public string OrdiniBloccati { get; set; }
        public string PagaCauzioni { get; set; }
        public string Pagamento { get; set; }
        /// <summary>
        /// Read back as PartIVA. When it is null or empty, the PDF leaves out the P.IVA line.
        /// </summary>
        public string Partiva { get; set; }
        public string Provincia { get; set; }
        public string quale_stato { get; set; }
        public string RagioneSociale1 { get; set; }
        public string RagioneSociale2 { get; set; }
        public double Rischio { get; set; }
        /// <summary>
        /// Saldo and the other balance doubles default to 0 in a table made by Crea_Tabella.
        /// </summary>
        public double Saldo { get; set; }
        public double saldo_assegni { get; set; }
        public double saldo_effetti { get; set; }
        public double saldo_insoluti { get; set; }
        public double saldo_legale { get; set; }
        public double SaldoDoc { get; set; }
        public double saldoextra { get; set; }
        public double Scadere { get; set; }
        public double Scaduto { get; set; }
        public double ScontoCassa { get; set; }
        public double ScontoFisso1 { get; set; }
        public double ScontoFisso2 { get; set; }
        public string SCONTOIMPIANTI { get; set; }
        public string SCONTOQTA { get; set; }
        public int ScopertiGiorno { get; set; }
        public string Sottocanale { get; set; }
        public string Stato { get; set; }
        public string Stato2 { get; set; }
        public string Telefono { get; set; }
        public string TipoAnagrafica { get; set; }
        public string TipoCliente { get; set; }
        public string TipoDocumento { get; set; }
        public string Tipologia { get; set; }
        public string TipoVisita { get; set; }
        public double TolleranzaFido { get; set; }
        public string Trasporto { get; set; }
        public string ValorizzaBolla { get; set; }
        public double VariazioneFatturato { get; set; }
        public string Vettore { get; set; }
        public string Zona { get; set; }
        public double FatturatoTrimestre { get; set; }
        public double FatturatoTrimestrePrec { get; set; }
        public double FatturatoTotPrec { get; set; }
        public double FatturatoTotPrecNow { get; set; }
        public double FatturatoAnnoincorso { get; set; }
        public string Corrispettivo { get; set; }
        public double longitudine { get; set; }
        public string ListinoFisso { get; set; }
        public string ExCodiceGestione { get; set; }
        public string ABILITA_SCONTOMIX { get; set; }
        public double Valore_Metratura { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle: 68 properties become 68 columns of a CANVASSD table with no
    /// key. ID is ordinary text, because Crea_Tabella keys only [PrimaryKey] properties.
    /// </summary>
    public class CANVASSD
    {
        public string Agente_tes { get; set; }
        /// <summary>
        /// Al_tes and Dal_tes are the only DateTime properties, so they are the only columns
        /// without a default.
        /// </summary>
        public DateTime Al_tes { get; set; }
        public string Articolo { get; set; }
        public string articolosconto { get; set; }
        public string AZZERA_SC1 { get; set; }
        public string AZZERA_SC2 { get; set; }
        public string AZZERA_SC3 { get; set; }
        public string AZZERA_SC4 { get; set; }
        public string AZZERA_SC5 { get; set; }
        public string Canale_tes { get; set; }
        public string Cliente_tes { get; set; }
        public string CodSconto1 { get; set; }
        public string CodSconto2 { get; set; }
        public DateTime Dal_tes { get; set; }
        public string Descrizionearticolo { get; set; }
        public string Descrizionecanale_tes { get; set; }
        public string Descrizionegruppo { get; set; }
        public string Escludi_Sconto_Logistico { get; set; }
        public string Escludi_Sconto_Quantita { get; set; }
        public string Filiale_tes { get; set; }
        public string Filiale2_tes { get; set; }
        public string Flag { get; set; }
        public string Flag1 { get; set; }
        /// <summary>
        /// Each of Flag1 to Flag8 has a twin with the _tes suffix, and every one of them is its own
        /// text column.
        /// </summary>
        public string Flag1_tes { get; set; }
        public string Flag2 { get; set; }
        public string Flag2_tes { get; set; }
        public string Flag3 { get; set; }
        public string Flag3_tes { get; set; }
        public string Flag4 { get; set; }
        public string Flag4_tes { get; set; }
        public string Flag5 { get; set; }
        public string Flag5_tes { get; set; }
        public string Flag6 { get; set; }
        public string Flag6_tes { get; set; }
        public string Flag7 { get; set; }
        public string Flag7_tes { get; set; }
        public string Flag8 { get; set; }
        public string Flag8_tes { get; set; }
        public string FlagPesovar { get; set; }
        public string FlagTiposco { get; set; }
        public string Fornitore { get; set; }
        public string Gruppopromozione { get; set; }
        public string Grupposconto { get; set; }
        public string ID { get; set; }
        public string Listino_tes { get; set; }
        public string Nomeagente_tes { get; set; }
        public string Nomecliente_tes { get; set; }
        public string Obbligatorio_tes { get; set; }
        public string Ok { get; set; }
        public string Ok_tes { get; set; }
        public string PREZZIIW { get; set; }
        public double Prezzo2 { get; set; }
        public string PROGRESSIVO { get; set; }
        public double qtaminima { get; set; }
        /// <summary>
        /// qtaord, qtaordkg and riga are ints and hold whole numbers only, while qtaminima beside
        /// them is a double.
        /// </summary>
        public int qtaord { get; set; }
        public int qtaordkg { get; set; }
        public int riga { get; set; }
        public double sconto { get; set; }
        public double sconto2 { get; set; }
        public double Soglia_tes { get; set; }
        public string Sottocanale_tes { get; set; }
        public string Sottolinea { get; set; }
        public string Tipocliente_tes { get; set; }
        public string Tipologia_tes { get; set; }
        public string Tiposconto_tes { get; set; }
        public string Tutti_tes { get; set; }
        /// <summary>
        /// Prezzonetto is a double here, as in LISTINO, but an int in SCONTI.
        /// </summary>
        public double Prezzonetto { get; set; }
        public double Provvigione { get; set; }
    }

    /// <summary>
    /// The Table attribute sets the table name, so Crea_Tabella creates LANLENOR10PIUTRE rather
    /// than DIECIPIUTRE, and hand-written SQL must use that name.
    /// </summary>
    [Table("LANLENOR10PIUTRE")]
    public class DIECIPIUTRE
    {
        public string AGENTE { get; set; }
        public DateTime AL { get; set; }
        public string Cliente { get; set; }
        public DateTime DAL { get; set; }
        public string Descrizione { get; set; }
        public string Gruppo { get; set; }
        public string NomeCliente { get; set; }
        /// <summary>
        /// Quantita is the only number. AL and DAL are dates with no default.
        /// </summary>
        public double Quantita { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle: five columns, with CostoOrdine the only number and
    /// DISPONIBILEDAL the only date.
    /// </summary>
    public class DISPONIBILITA
    {
        public string ARTICOLO { get; set; }
        public string BLOCCATO { get; set; }
        public DateTime DISPONIBILEDAL { get; set; }
        public string MAGAZZINO { get; set; }
        public double CostoOrdine { get; set; }
    }

    /// <summary>
    /// Also listed in Cl_Database.Tabelle. It repeats ARTICOLO, BLOCCATO, DISPONIBILEDAL and
    /// MAGAZZINO from DISPONIBILITA, drops CostoOrdine, and adds quantity, date and BUSINESS_UNIT
    /// columns.
    /// </summary>
    public class DISPONIBILITA_INT
    {
        public string ALTERNATIVO { get; set; }
        public string ARTICOLO { get; set; }
        public string BLOCCATO { get; set; }
        public DateTime DISPONIBILEDAL { get; set; }
        public string MAGAZZINO { get; set; }
        /// <summary>
        /// There are four DateTime properties here, so four columns have no default; each is stored
        /// as yyyy-MM-dd HH:mm:ss text.
        /// </summary>
        public DateTime PRIMA_SCADENZA_LOTTO { get; set; }
        public DateTime PROSSIMA_CONSEGNA_DATA { get; set; }
        public double PROSSIMA_CONSEGNA_QTA { get; set; }
        public double QUANTITA { get; set; }
        public double QUANTITA_ALTERNATIVA { get; set; }
        public DateTime SCADENZA_ALTERNATIVA { get; set; }
        public string BUSINESS_UNIT { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. Crea_Tabella makes Cliente, Consegnatario, NumeroGiro and
    /// NumSeq varchar default '', and Giorno integer default 0.
    /// </summary>
    public class GIRICONSEGNA
    {
        public string Cliente { get; set; }
        public string Consegnatario { get; set; }
        public int Giorno { get; set; }
        public string NumeroGiro { get; set; }
        /// <summary>
        /// NumSeq is text, so sorting by it is textual: "10" comes before "9" unless it is cast, as
        /// the PDF query does with NumeroRiga.
        /// </summary>
        public string NumSeq { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle, with thirteen doubles and seven text columns. None is a date,
    /// so Crea_Tabella gives every column a default.
    /// </summary>
    public class LISTINO
    {
        public string BLOCCA_PRE_MIN { get; set; }
        public string Codice { get; set; }
        public string Codicearticolo { get; set; }
        public string FLAG_INCRE { get; set; }
        public string Flagnetto { get; set; }
        public string Flagscontomerce { get; set; }
        public double Maggiorazione { get; set; }
        public double OmaggiQ { get; set; }
        public double OmaggiV { get; set; }
        public double Prezzo { get; set; }
        public double Prezzoconsigliato { get; set; }
        public double PrezzoMinimo { get; set; }
        public double Prezzonetto { get; set; }
        public double Provvigione { get; set; }
        /// <summary>
        /// ScontoP1 to ScontoP4 are four separate doubles, each 0 by default.
        /// </summary>
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public string Tipo { get; set; }
        public double ScontoPallet { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle, with two text columns. CodicePromo is a column of all four
    /// PROMO_ tables.
    /// </summary>
    public class PROMO_ATTIVE_CLIENTE
    {
        public string CodiceCliente { get; set; }
        public string CodicePromo { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. All five of its properties appear again, with the same types,
    /// in PROMO_RIGHE_FILTRO.
    /// </summary>
    public class PROMO_LISTA_ARTICOLI
    {
        public string CodiceArticolo { get; set; }
        public string CodicePromo { get; set; }
        public double PercMaggiorazione { get; set; }
        public double PercSconto { get; set; }
        public double PrezzoPromo { get; set; }
    }

    /// <summary>
    /// Has PROMO_LISTA_ARTICOLI's five columns plus CodiceFamiglia, CodiceGruppo, CodiceLinea and
    /// CodiceTipo. Listed in Cl_Database.Tabelle.
    /// </summary>
    public class PROMO_RIGHE_FILTRO
    {
        public string CodiceArticolo { get; set; }
        public string CodiceFamiglia { get; set; }
        public string CodiceGruppo { get; set; }
        public string CodiceLinea { get; set; }
        public string CodicePromo { get; set; }
        public string CodiceTipo { get; set; }
        public double PercMaggiorazione { get; set; }
        public double PercSconto { get; set; }
        public double PrezzoPromo { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. Its client column is named ClienteCodice, while
    /// PROMO_ATTIVE_CLIENTE names its own CodiceCliente.
    /// </summary>
    public class PROMO_TESTA
    {
        public string ClienteCodice { get; set; }
        public string CodicePromo { get; set; }
        public string DescrizionePromo { get; set; }
        public DateTime PromoAl { get; set; }
        public string PromoAScelta { get; set; }
        /// <summary>
        /// PromoDal and PromoAl are the only dates, so they are the only columns without a default.
        /// </summary>
        public DateTime PromoDal { get; set; }
        public string TipoPromo { get; set; }
        public string Trattamento { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. It shares NumeroDocumento, ANNO, Data_Documento and
    /// IDPRENOTAZIONE with Testata_Documenti, and IDCANVASS with SIASTRA.
    /// </summary>
    public class Righe_Documenti
    {
        public string ANNO { get; set; }
        public string CLIENTE { get; set; }
        public string Codice_Articolo { get; set; }
        public DateTime Data_Documento { get; set; }
        public string Descrizione_Articolo { get; set; }
        public int ETTOLIT { get; set; }
        public double Imponibile { get; set; }
        public double IVA { get; set; }
        public string Listino { get; set; }
        /// <summary>
        /// ANNO and MESE are text, so comparing them is textual: "9" sorts after "10".
        /// </summary>
        public string MESE { get; set; }
        public string NumeroDocumento { get; set; }
        /// <summary>
        /// NumeroRiga is an int here, so its column is integer and sorts numerically without a
        /// cast.
        /// </summary>
        public int NumeroRiga { get; set; }
        public string Omaggio { get; set; }
        public double Prezzo { get; set; }
        public double QtaPeso { get; set; }
        public double Quantita { get; set; }
        public int QxC { get; set; }
        /// <summary>
        /// scontoP1 to scontoP7 match Flagsco1 to Flagsco7 below in count and numbering, seven of
        /// each.
        /// </summary>
        public double scontoP1 { get; set; }
        public double scontoP2 { get; set; }
        public double scontoP3 { get; set; }
        public double scontoP4 { get; set; }
        public double scontoP5 { get; set; }
        public double scontoP6 { get; set; }
        public double scontoP7 { get; set; }
        public string UV { get; set; }
        public double Totale { get; set; }
        public string IDPRENOTAZIONE { get; set; }
        public double Qtaconsegnata { get; set; }
        public string IDCANVASS { get; set; }
        public string Flagsco1 { get; set; }
        public string Flagsco2 { get; set; }
        public string Flagsco3 { get; set; }
        public string Flagsco4 { get; set; }
        public string Flagsco5 { get; set; }
        public string Flagsco6 { get; set; }
        public string Flagsco7 { get; set; }
        public double PesoPezzo { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. OmaggiQ1 to OmaggiQ7 and ScontoQ1 to ScontoQ7 form two
    /// parallel groups of seven, and ScontoP1 to ScontoP4 a group of four.
    /// </summary>
    public class SCONTI
    {
        public string Codicearticolo { get; set; }
        /// <summary>
        /// DataFine and DataInizio are the only dates. SCONTI_KEY repeats them along with
        /// Codicearticolo, Gruppo and Tipo.
        /// </summary>
        public DateTime DataFine { get; set; }
        public DateTime DataInizio { get; set; }
        public string FlagMerce { get; set; }
        public string Flagnetto { get; set; }
        public string Gruppo { get; set; }
        public double OmaggiQ1 { get; set; }
        public double OmaggiQ2 { get; set; }
        public double OmaggiQ3 { get; set; }
        public double OmaggiQ4 { get; set; }
        public double OmaggiQ5 { get; set; }
        public double OmaggiQ6 { get; set; }
        public double OmaggiQ7 { get; set; }
        public double Prezzo { get; set; }
        /// <summary>
        /// An int here, unlike the double Prezzonetto of LISTINO and CANVASSD, so this column is
        /// created as integer and holds whole numbers.
        /// </summary>
        public int Prezzonetto { get; set; }
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public double ScontoQ1 { get; set; }
        public double ScontoQ2 { get; set; }
        public double ScontoQ3 { get; set; }
        public double ScontoQ4 { get; set; }
        public double ScontoQ5 { get; set; }
        public double ScontoQ6 { get; set; }
        public double ScontoQ7 { get; set; }
        public double ScontoV { get; set; }
        public string Tipo { get; set; }
        public double Provvigione { get; set; }
        public double PrezzoConsigliato { get; set; }
    }

    /// <summary>
    /// Not in Cl_Database.Tabelle. All five of its properties exist in SCONTI with the same names
    /// and types, so a query on that table can select straight into it.
    /// </summary>
    public class SCONTI_KEY
    {
        public string Codicearticolo { get; set; }
        public DateTime DataFine { get; set; }
        public DateTime DataInizio { get; set; }
        public string Gruppo { get; set; }
        public string Tipo { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. DATAINIZIO and DATAFINE are dates without defaults, and
    /// qtamin and SCONTO are doubles defaulting to 0.
    /// </summary>
    public class SCONTIQUANTITA
    {
        public string CODICEARTGRU { get; set; }
        public string CODICECLICAT { get; set; }
        public DateTime DATAFINE { get; set; }
        public DateTime DATAINIZIO { get; set; }
        public double qtamin { get; set; }
        public double SCONTO { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. Giacenza is the only number, and DAL and AL the only dates.
    /// </summary>
    public class SIAGAMMA
    {
        public DateTime AL { get; set; }
        public string ARTICOLO { get; set; }
        public string CODICE_CONTRATTO { get; set; }
        public string CodiceGamma { get; set; }
        public DateTime DAL { get; set; }
        public string DESCRIZIONE_CONTRATTO { get; set; }
        public double Giacenza { get; set; }
        public string Tipo { get; set; }
    }

    /// <summary>
    /// A one-column table, created for a new database because it is listed in Cl_Database.Tabelle.
    /// </summary>
    public class SIAGRUBtoB
    {
        public string Codice_Macroreparto { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. BOTTPERCAS is an integer column and the four CAUZIONE and
    /// MERCURIALE values are float, all defaulting to 0.
    /// </summary>
    public class SIALISCAU
    {
        public int BOTTPERCAS { get; set; }
        public double CAUZIONEBOTTIGLIA { get; set; }
        public double CAUZIONECASSA { get; set; }
        public string CODICELISTINO { get; set; }
        public string CODICEVUOTO { get; set; }
        public string DESCRIZIONE { get; set; }
        public double MERCURIALEBOTTIGLIA { get; set; }
        public double MERCURIALECASSA { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle together with SIAMD2 and SIAMD3. It has three text columns,
    /// and PARTE also appears in SIAMD3.
    /// </summary>
    public class SIAMD1
    {
        public string DESCRIZIONE { get; set; }
        public string PARTE { get; set; }
        public string UM { get; set; }
    }

    /// <summary>
    /// CLIENTE here matches the CLIENTE column of SIAMD3. DATAPROX and DATAULT are dates without
    /// defaults.
    /// </summary>
    public class SIAMD2
    {
        public string CLIENTE { get; set; }
        public DateTime DATAPROX { get; set; }
        public DateTime DATAULT { get; set; }
        public string NOMETECNICO { get; set; }
        public string NOMETECNICO2 { get; set; }
    }

    /// <summary>
    /// QUANTITA is an int, so its column is integer. DataInst is the only date.
    /// </summary>
    public class SIAMD3
    {
        public string CLIENTE { get; set; }
        public DateTime DataInst { get; set; }
        public string MAGAZZINO { get; set; }
        public string PARTE { get; set; }
        public string POSIZIONE { get; set; }
        public int QUANTITA { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. ARTICOLO and ARTICOLO_ALT are also the whole of
    /// SIAALTERNATIVI, for which Inizializza creates no table.
    /// </summary>
    public class SIANOVITA
    {
        public DateTime AL { get; set; }
        public string ARTICOLO { get; set; }
        public string ARTICOLO_ALT { get; set; }
        public DateTime DAL { get; set; }
        public string NOTA { get; set; }
        /// <summary>
        /// QTA_MAX and QTA_MIN both default to 0, and nothing in the model keeps QTA_MIN at or
        /// below QTA_MAX.
        /// </summary>
        public double QTA_MAX { get; set; }
        public double QTA_MIN { get; set; }
        public string Tipo { get; set; }
        public double PUNTEGGIOFIOCCO { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. ID and IDCANVASS are text and PROGRESSIVO an int, while
    /// sconto to sconto5 plus sconto_cliente are six doubles.
    /// </summary>
    public class SIASTRA
    {
        public string Articolo { get; set; }
        public string CLIENTE { get; set; }
        public DateTime DATASTRALCIO { get; set; }
        public string Flagcanvass { get; set; }
        public string ID { get; set; }
        public string IDCANVASS { get; set; }
        public double Prezzo { get; set; }
        public string PROGCANVASS { get; set; }
        public int PROGRESSIVO { get; set; }
        public double QuantitaInevasa { get; set; }
        public double QuantitaOrdinata { get; set; }
        public double sconto { get; set; }
        public double sconto_cliente { get; set; }
        public double sconto2 { get; set; }
        public double sconto3 { get; set; }
        public double sconto4 { get; set; }
        public double sconto5 { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. Both of its columns are also the first two of SOTTOREPARTI.
    /// </summary>
    public class SIAVART
    {
        public string Codicemacro { get; set; }
        public string Codicereparto { get; set; }
    }

    /// <summary>
    /// Has SIAVART's Codicemacro and Codicereparto plus Codicesottoreparto and Descrizione.
    /// SCONTO_MASSIMO and SCONTO_MINIMO are ints, so they hold whole numbers.
    /// </summary>
    public class SOTTOREPARTI
    {
        public string Codicemacro { get; set; }
        public string Codicereparto { get; set; }
        public string Codicesottoreparto { get; set; }
        public string Descrizione { get; set; }
        public int SCONTO_MASSIMO { get; set; }
        public int SCONTO_MINIMO { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. Most properties come in four variants: a base name, then the
    /// same name with 2, 3 and 4 appended. Costo1 and InPromo1 are the exceptions, carrying the 1
    /// explicitly.
    /// </summary>
    public class STORICO
    {
        public string Articolo { get; set; }
        public string Cliente { get; set; }
        public double Costo1 { get; set; }
        public double Costo2 { get; set; }
        public double Costo3 { get; set; }
        public double Costo4 { get; set; }
        /// <summary>
        /// The four DataAcquisto columns are the only dates, so they are the only columns without a
        /// default.
        /// </summary>
        public DateTime DataAcquisto { get; set; }
        public DateTime DataAcquisto2 { get; set; }
        public DateTime DataAcquisto3 { get; set; }
        public DateTime DataAcquisto4 { get; set; }
        public string InPromo1 { get; set; }
        public string InPromo2 { get; set; }
        public string InPromo3 { get; set; }
        public string InPromo4 { get; set; }
        public string Listino { get; set; }
        public string Listino2 { get; set; }
        public string Listino3 { get; set; }
        public string Listino4 { get; set; }
        public double Maggiorazione { get; set; }
        public double Maggiorazione2 { get; set; }
        public double Maggiorazione3 { get; set; }
        public double Maggiorazione4 { get; set; }
        public double Omaggi { get; set; }
        public double Omaggi2 { get; set; }
        public double Omaggi3 { get; set; }
        public double Omaggi4 { get; set; }
        public double Prezzo { get; set; }
        public double Prezzo2 { get; set; }
        public double Prezzo3 { get; set; }
        public double Prezzo4 { get; set; }
        public double QtaVenduta { get; set; }
        public double QtaVenduta2 { get; set; }
        public double QtaVenduta3 { get; set; }
        public double QtaVenduta4 { get; set; }
        public double ScontoP1 { get; set; }
        /// <summary>
        /// Each ScontoP name joins two numbers: ScontoP12 is ScontoP1 with suffix 2, and ScontoP73
        /// is ScontoP7 with suffix 3. Seven numbers times four variants make 28 columns.
        /// </summary>
        public double ScontoP12 { get; set; }
        public double ScontoP13 { get; set; }
        public double ScontoP14 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP22 { get; set; }
        public double ScontoP23 { get; set; }
        public double ScontoP24 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP32 { get; set; }
        public double ScontoP33 { get; set; }
        public double ScontoP34 { get; set; }
        public double ScontoP4 { get; set; }
        public double ScontoP42 { get; set; }
        public double ScontoP43 { get; set; }
        public double ScontoP44 { get; set; }
        public double ScontoP5 { get; set; }
        public double ScontoP52 { get; set; }
        public double ScontoP53 { get; set; }
        public double ScontoP54 { get; set; }
        public double ScontoP6 { get; set; }
        public double ScontoP62 { get; set; }
        public double ScontoP63 { get; set; }
        public double ScontoP64 { get; set; }
        public double ScontoP7 { get; set; }
        public double ScontoP72 { get; set; }
        public double ScontoP73 { get; set; }
        public double ScontoP74 { get; set; }
        public string UnitaVendita { get; set; }
        public string UnitaVendita2 { get; set; }
        public string UnitaVendita3 { get; set; }
        public string UnitaVendita4 { get; set; }
        public string UvOma { get; set; }
        public string UvOma2 { get; set; }
        public string UvOma3 { get; set; }
        public string UvOma4 { get; set; }
    }

    /// <summary>
    /// Not in Cl_Database.Tabelle. It has GIRICONSEGNA's properties without Cliente, with the same
    /// names and types, so rows of that table select straight into it.
    /// </summary>
    public class TableItem_Giri
    {
        public string Consegnatario { get; set; }
        public int Giorno { get; set; }
        public string NumeroGiro { get; set; }
        public string NumSeq { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle. Data_Consegna, Data_Documento and Data_Fattura are its dates,
    /// and Imponibile, IVA, TOTALE and the two TotCauzioni values are doubles.
    /// </summary>
    public class Testata_Documenti
    {
        public string ANNO { get; set; }
        public string Cliente { get; set; }
        public string Codice_Agente { get; set; }
        public DateTime Data_Consegna { get; set; }
        public DateTime Data_Documento { get; set; }
        public DateTime Data_Fattura { get; set; }
        public double Imponibile { get; set; }
        public double IVA { get; set; }
        public string Nota { get; set; }
        public string NumeroDocumento { get; set; }
        public string NumeroFattura { get; set; }
        public string TipoDocumento { get; set; }
        public double TOTALE { get; set; }
        public double TotCauzioniE { get; set; }
        public double TotCauzioniU { get; set; }
        /// <summary>
        /// IDPRENOTAZIONE is text here and in Righe_Documenti.
        /// </summary>
        public string IDPRENOTAZIONE { get; set; }
        public string STATO { get; set; }
    }

    /// <summary>
    /// Not in Cl_Database.Tabelle. It combines PROMO_LISTA_ARTICOLI's CodicePromo,
    /// PercMaggiorazione, PercSconto and PrezzoPromo with PROMO_TESTA's PromoAScelta, TipoPromo and
    /// Trattamento, the shape that a join of those two tables on CodicePromo returns.
    /// </summary>
    public class PROMO_ARTICOLO_DETT
    {
        public string CodicePromo { get; set; }
        public double PercMaggiorazione { get; set; }
        public double PercSconto { get; set; }
        public double PrezzoPromo { get; set; }
        public string PromoAScelta { get; set; }
        public string TipoPromo { get; set; }
        public string Trattamento { get; set; }
    }

    /// <summary>
    /// Listed in Cl_Database.Tabelle, with three dates that have no default. Its ID is also a
    /// column of SIAPREDET.
    /// </summary>
    public class SIAPRETES
    {
        public string ID { get; set; }
        public string CLIENTE { get; set; }
        public string DESCRIZIONE { get; set; }
        public DateTime DAL { get; set; }
        public DateTime Al { get; set; }
        public DateTime Datamin_consegna { get; set; }
    }

    public class SCONTIQUANTITA_ORDINE
    {
    }

    public class TableItem_Tabellevarie
    {
    }

    /// <summary>
    /// This class and every class after it are outside Cl_Database.Tabelle, so Inizializza creates
    /// none of their tables. Here the list has CALCOLO_DATE_AXD instead.
    /// </summary>
    public class CALCOLO_DATE
    {
        public string CODICE { get; set; }
        public int GIORNODAL { get; set; }
        public int GIORNOAL { get; set; }
        public int GIORNOADD { get; set; }
        public int GIORNOTO { get; set; }
        /// <summary>
        /// ORADAL and ORAAL are full DateTime values, beside four int day fields.
        /// </summary>
        public DateTime ORADAL { get; set; }
        public DateTime ORAAL { get; set; }
    }

    public class CODICIEAN
    {
        public string Articolo { get; set; }
        public string CodiceEan { get; set; }
    }

    public class COSTI_ESPRESSI
    {
        public string CODICE { get; set; }
        public double EuroKilo { get; set; }
    }

    /// <summary>
    /// All six properties are text, with INIZARTICOLO and INIZFORNITORE next to ARTICOLO and
    /// FORNITORE.
    /// </summary>
    public class FORNITORI_CONSIGLIATI
    {
        public string ARTICOLO { get; set; }
        public string CANALE { get; set; }
        public string CLIENTE { get; set; }
        public string FORNITORE { get; set; }
        public string INIZARTICOLO { get; set; }
        public string INIZFORNITORE { get; set; }
    }

    /// <summary>
    /// GIORNO, PROGRESSIVO and SETTIMANA are ints, and AGENTE and CLIENTE are text.
    /// </summary>
    public class GIRVIS
    {
        public string AGENTE { get; set; }
        public string CLIENTE { get; set; }
        public int GIORNO { get; set; }
        public int PROGRESSIVO { get; set; }
        public int SETTIMANA { get; set; }
    }

    public class ISPETTORI_AGENTI
    {
        public string AGENTE { get; set; }
        public string ISPETTORE { get; set; }
    }

    /// <summary>
    /// Numeroordine is an int, while the NumOrd that CL_CreaPdfOrdine_Standard takes is text.
    /// </summary>
    public class LANLENOR_CLIORDINI
    {
        public string Agente { get; set; }
        public string CodiceCliente { get; set; }
        public string CodiceDestinazione { get; set; }
        public string STATO { get; set; }
        public int Numeroordine { get; set; }
        public DateTime DataOrdine { get; set; }
    }

    /// <summary>
    /// Shares Tipo, Codicearticolo, Gruppo, DataInizio, DataFine, Prezzo and ScontoP1 to ScontoP4
    /// with SCONTI, and adds ScontoP5, FlagSc1 to FlagSc5, CodiceSconto, Fscia and Marchio.
    /// </summary>
    public class LANLENOR_SCONTI_INT
    {
        public string Tipo { get; set; }
        public string Codicearticolo { get; set; }
        public string CodiceSconto { get; set; }
        public string FlagSc1 { get; set; }
        public string FlagSc2 { get; set; }
        public string FlagSc3 { get; set; }
        public string FlagSc4 { get; set; }
        public string FlagSc5 { get; set; }
        public string Fscia { get; set; }
        public string Gruppo { get; set; }
        public string Marchio { get; set; }
        public DateTime DataInizio { get; set; }
        public DateTime DataFine { get; set; }
        public double Prezzo { get; set; }
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public double ScontoP5 { get; set; }
    }

    public class LISTINIABILITATI
    {
        public string Agente { get; set; }
        public string Codice { get; set; }
    }

    /// <summary>
    /// Repeats most LISTINO columns, some in different letter case (CODICEARTICOLO,
    /// PREZZOCONSIGLIATO, PROVVIGIONE). It adds CODICELISTINO and CODICEPRENOTAZIONE, and lacks
    /// Codice, BLOCCA_PRE_MIN, Flagscontomerce, Maggiorazione and Tipo.
    /// </summary>
    public class LISTINI_PRENOTAZIONI
    {
        public string CODICEARTICOLO { get; set; }
        public string CODICELISTINO { get; set; }
        public string CODICEPRENOTAZIONE { get; set; }
        public string Flagnetto { get; set; }
        public string FLAG_INCRE { get; set; }
        public double OmaggiQ { get; set; }
        public double OmaggiV { get; set; }
        public double Prezzo { get; set; }
        public double PREZZOCONSIGLIATO { get; set; }
        public double PrezzoMinimo { get; set; }
        public double Prezzonetto { get; set; }
        public double PROVVIGIONE { get; set; }
        public double ScontoP1 { get; set; }
        public double ScontoP2 { get; set; }
        public double ScontoP3 { get; set; }
        public double ScontoP4 { get; set; }
        public double ScontoPallet { get; set; }
    }

    /// <summary>
    /// riga is an int, beside the text properties Cliente and Testo.
    /// </summary>
    public class NOTCLI
    {
        public string Cliente { get; set; }
        public string Testo { get; set; }
        public int riga { get; set; }
    }

    /// <summary>
    /// NumeroOrdine is an int, Data the only date and Quantita_Venduta a double.
    /// </summary>
    public class ORDSBLO
    {
        public string Terminale { get; set; }
        public string Cliente { get; set; }
        public string Articolo { get; set; }
        public string Stato { get; set; }
        public int NumeroOrdine { get; set; }
        public DateTime Data { get; set; }
        public double Quantita_Venduta { get; set; }
    }

    /// <summary>
    /// SCONTOMAX is the only number, beside three text codes.
    /// </summary>
    public class SCONTOMAX_MARCHI
    {
        public string BUSINESS_UNIT { get; set; }
        public string GRUPPO { get; set; }
        public string MARCHIO { get; set; }
        public double SCONTOMAX { get; set; }
    }

    /// <summary>
    /// The same two names and types as SIANOVITA's ARTICOLO and ARTICOLO_ALT.
    /// </summary>
    public class SIAALTERNATIVI
    {
        public string ARTICOLO { get; set; }
        public string ARTICOLO_ALT { get; set; }
    }

    /// <summary>
    /// ANNO and MESE are text, so "9" sorts after "10". FATTURATO, CONSFATTURATO, BUDGETFATTURATO,
    /// CONSOMAGGI and OMAGGI are five doubles.
    /// </summary>
    public class SIABORS
    {
        public string AGENTE { get; set; }
        public string CATCLIENTE { get; set; }
        public string CATPRODOTTO { get; set; }
        public string ANNO { get; set; }
        public string MESE { get; set; }
        public string ABILITA_SC { get; set; }
        public string ABILITA_OMA { get; set; }
        public double FATTURATO { get; set; }
        public double CONSFATTURATO { get; set; }
        public double BUDGETFATTURATO { get; set; }
        public double CONSOMAGGI { get; set; }
        public double OMAGGI { get; set; }
    }

    /// <summary>
    /// Descrizione1 to Descrizione5 are five separate text properties.
    /// </summary>
    public class SIADES
    {
        public string Cliente { get; set; }
        public string Destinazione { get; set; }
        public string Descrizione1 { get; set; }
        public string Descrizione2 { get; set; }
        public string Descrizione3 { get; set; }
        public string Descrizione4 { get; set; }
        public string Descrizione5 { get; set; }
        public string Modificato { get; set; }
    }

    /// <summary>
    /// Shares CODICEGAMMA, DESCRIZIONE_CONTRATTO, TIPO, DAL and Al with SIAGAMMA, ignoring letter
    /// case, and adds VALUE1, VALUE2 and the ints TIPO1 and TIPO2.
    /// </summary>
    public class SIAGAMMA_INT
    {
        public string CODICEGAMMA { get; set; }
        public string DESCRIZIONE_CONTRATTO { get; set; }
        public string TIPO { get; set; }
        public string VALUE1 { get; set; }
        public string VALUE2 { get; set; }
        public DateTime Al { get; set; }
        public DateTime DAL { get; set; }
        public int TIPO1 { get; set; }
        public int TIPO2 { get; set; }
    }

    /// <summary>
    /// Its ID matches the ID of SIAPRETES. Prezzo, sconto to sconto4 and Provvigione are doubles.
    /// </summary>
    public class SIAPREDET
    {
        public string ARTICOLO { get; set; }
        public string ID { get; set; }
        public string Listino { get; set; }
        public double Prezzo { get; set; }
        public double sconto { get; set; }
        public double sconto2 { get; set; }
        public double sconto3 { get; set; }
        public double sconto4 { get; set; }
        public double Provvigione { get; set; }
    }

    /// <summary>
    /// Codice_Articolo and Codice_Articolo2 are two text properties, with a double Quantita.
    /// </summary>
    public class SIASET
    {
        public string Codice_Articolo { get; set; }
        public string Codice_Articolo2 { get; set; }
        public string Descrizione { get; set; }
        public double Quantita { get; set; }
    }

    /// <summary>
    /// Anno and Mese are text. Valore, Omaggi, Scontomedio, Ettolitri and Margine are five doubles.
    /// </summary>
    public class STATISTICHE
    {
        public string Tiporecord { get; set; }
        public string Agente { get; set; }
        public string Cliente { get; set; }
        public string Anno { get; set; }
        public string Mese { get; set; }
        public string Gruppo { get; set; }
        public string Articolo { get; set; }
        public string Nome_Cliente { get; set; }
        public double Valore { get; set; }
        public double Omaggi { get; set; }
        public double Scontomedio { get; set; }
        public double Ettolitri { get; set; }
        public double Margine { get; set; }
    }

    /// <summary>
    /// A single text property.
    /// </summary>
    public class TERMINALIAGENTI
    {
        public string Codice_agente { get; set; }
    }
}
