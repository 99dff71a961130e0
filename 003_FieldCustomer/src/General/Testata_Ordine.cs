/*
 * Declares three sqlite-net table classes for order headers. Testata_Ordine and
 * TEMP_Testata_Ordine have the same columns in the same order. Testata_Ordine_Cliente repeats that
 * list up to NUMERODOCUMENTO, drops Bloccato and adds its own columns from Codice onward. Each
 * class is its own table keyed by an int NumeroOrdine, with no base class or shared code, so the
 * columns stay alike only by hand. No methods appear: callers fill the properties, and the SQLite
 * connection reads and writes whole rows.
 */
using System;
using SQLite;
using System.ComponentModel;

namespace FieldCustomer.General
{
    /// <summary>
    /// Each public property maps to a column with the property's name. Renaming a property leaves
    /// existing data in the old column and starts the renamed column empty.
    /// </summary>
    public class Testata_Ordine
    {
        /// <summary>
        /// The key is not auto-incremented, so the caller must set NumeroOrdine before inserting. A
        /// new header left at 0 is stored with key 0, and a second such insert fails on the unique
        /// key.
        /// </summary>
        [PrimaryKey]
        public int NumeroOrdine { get; set; }
        /// <summary>
        /// The three dates are non-nullable, and one left unset is saved as DateTime.MinValue. Code
        /// reading them can only tell "unset" from a real date by comparing with that value.
        /// </summary>
        public DateTime Data_Ordine { get; set; }
        public DateTime Data_Consegna { get; set; }
        public DateTime Data_Registrazione { get; set; }
        public string Codice_Terminale { get; set; }
        public string Codice_Agente { get; set; }
        public string Codice_Cliente { get; set; }
        public string Nome_Cliente1 { get; set; }
        public string Codice_Pagamento { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public string Numero_Consegna { get; set; }
        /// <summary>
        /// IVA and TOTALE are binary doubles, so sums do not come out exact; for example, 0.1 + 0.2
        /// gives 0.30000000000000004. Round before comparing or displaying amounts.
        /// </summary>
        public double IVA { get; set; }
        public double TOTALE { get; set; }
        public string Stato { get; set; }
        public string Nota { get; set; }
        public string Tiponota { get; set; }
        public string zona { get; set; } //--> Zona da applicare al documento
        public string Vettore { get; set; }
        public string mionumcons { get; set; }
        public string miazonacons { get; set; }
        public double TotCauzioni { get; set; }
        public string BankTransID { get; set; }
        public string tipoordine { get; set; }
        public string CodicePrenotazione { get; set; }
        public string DescrizionePrenotazione { get; set; }
        public double totrighe { get; set; }
        public double totpezzi { get; set; }
        public double totcartoni { get; set; }
        public double totpezziuv1 { get; set; }
        public double scontocassa { get; set; }
        /// <summary>
        /// DefaultValue from System.ComponentModel is only metadata and does not initialize the
        /// auto-property. A new Testata_Ordine has DaTrasmettere and Trasmetti set to null until
        /// code assigns them. An "S" in a stored row comes from code that assigns it or reads the
        /// attribute.
        /// </summary>
        [DefaultValue("S")]
        public string DaTrasmettere { get; set; }
        [DefaultValue("S")]
        public string Trasmetti { get; set; }
        public string Nota_Ordine_Padre { get; set; }
        /// <summary>
        /// For coord_x and coord_y, the declared default 0 equals the value a double already starts
        /// with. A header created without coordinates therefore stores 0 for both.
        /// </summary>
        [DefaultValue(0)]
        public double coord_x { get; set; }
        [DefaultValue(0)]
        public double coord_y { get; set;}
        public string Nota_Ordine_Trasportatore { get; set; }
        public string Codice_Destinazione { get; set; }    //Lo aggiungo perchè il codice destinazione mi serve per gli ordini pervenuti
        public string Nome_Destinazione { get; set; }
        public string Indirizzo_Destinazione { get; set; }
        public string Localita_Destinazione { get; set; }
        public string Cap_Destinazione { get; set; }
        public string Prov_Destinazione { get; set; }
        public double Abbuono { get; set; }
        public string Ispettore { get; set; }
        public string Tipo_FuoriFido { get; set; }
        public string Tipo_Documento { get; set; }
        public string Trasporto { get; set; }
        public string Differito { get; set; }
        /// <summary>
        /// Four groups of five numbered columns: CIVA, IVAIMPONIBILE, IVAIMPOSTA and IVADESCRI. A
        /// header holds at most five entries per group. A sixth means a new property in every group
        /// and in every header class that mirrors these columns.
        /// </summary>
        public string CIVA1 { get; set; }
        public string CIVA2 { get; set; }
        public string CIVA3 { get; set; }
        public string CIVA4 { get; set; }
        public string CIVA5 { get; set; }
        public double IVAIMPONIBILE1 { get; set; }
        public double IVAIMPONIBILE2 { get; set; }
        public double IVAIMPONIBILE3 { get; set; }
        public double IVAIMPONIBILE4 { get; set; }
        public double IVAIMPONIBILE5 { get; set; }
        public double IVAIMPOSTA1 { get; set; }
        public double IVAIMPOSTA2 { get; set; }
        public double IVAIMPOSTA3 { get; set; }
        public double IVAIMPOSTA4 { get; set; }
        public double IVAIMPOSTA5 { get; set; }
        public string IVADESCRI1 { get; set; }
        public string IVADESCRI2 { get; set; }
        public string IVADESCRI3 { get; set; }
        public string IVADESCRI4 { get; set; }
        public string IVADESCRI5 { get; set; }
        public double scontobors { get; set; }
        public string NOTA_CONTABILITA { get; set; }
        public string NOTA_FATTURA { get; set; }
        public string NOTA_MAGAZZINO { get; set; }
        public string NOTA_RITIRO { get; set; }
        public string NOTA_CONSEGNATARIO2 { get; set; }
        /// <summary>
        /// The KIT_ columns sit in the header itself, one set per order. KIT_QTA is an int, so a
        /// quantity such as 2.5 must be cast and becomes 2, while KIT_TOTALE keeps its decimals.
        /// </summary>
        public int KIT_QTA { get; set; }
        public string KIT_INSEGNA { get; set; }
        public string KIT_RAGIONESOCIALE { get; set; }
        public string KIT_PROPRIETARIO { get; set; }
        public string KIT_INDIRIZZO { get; set; }
        public string KIT_NCIVICO { get; set; }
        public string KIT_CITTA { get; set; }
        public string KIT_CAP { get; set; }
        public string KIT_TELEFONO { get; set; }
        public string KIT_CELLULARE1 { get; set; }
        public string KIT_CELLULARE2 { get; set; }
        public string KIT_EMAIL { get; set; }
        public string KIT_CHIUSURA { get; set; }
        public string KIT_ORARI { get; set; }
        public double KIT_TOTALE { get; set; }
        public string KIT_MARCHI { get; set; }
        public string KIT_NOTA { get; set; }
        /// <summary>
        /// NUMERODOCUMENTO is a plain int column, separate from the key NumeroOrdine. Nothing here
        /// makes it unique, and it reads 0 when unset.
        /// </summary>
        public int NUMERODOCUMENTO { get; set; }
        public string Bloccato { get; set; }
    }

    /// <summary>
    /// Has the same leading columns as Testata_Ordine, without Bloccato, plus the columns from
    /// Codice to ScontoFisso2. The two types are unrelated, so moving a row between the tables
    /// means copying the shared columns by name, and a Bloccato value has nowhere to go here.
    /// </summary>
    public class Testata_Ordine_Cliente
    {
        /// <summary>
        /// This key is unique only within this table, so a NumeroOrdine here can equal one in
        /// Testata_Ordine without conflict.
        /// </summary>
        [PrimaryKey]
        public int NumeroOrdine { get; set; }
        public DateTime Data_Ordine { get; set; }
        public DateTime Data_Consegna { get; set; }
        public DateTime Data_Registrazione { get; set; }
        public string Codice_Terminale { get; set; }
        public string Codice_Agente { get; set; }
        public string Codice_Cliente { get; set; }
        public string Nome_Cliente1 { get; set; }
        public string Codice_Pagamento { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public string Numero_Consegna { get; set; }
        public double IVA { get; set; }
        public double TOTALE { get; set; }
        public string Stato { get; set; }
        public string Nota { get; set; }
        public string Tiponota { get; set; }
        public string zona { get; set; } //--> Zona da applicare al documento
        public string Vettore { get; set; }
        public string mionumcons { get; set; }
        public string miazonacons { get; set; }
        public double TotCauzioni { get; set; }
        public string BankTransID { get; set; }
        public string tipoordine { get; set; }
        public string CodicePrenotazione { get; set; }
        public string DescrizionePrenotazione { get; set; }
        public double totrighe { get; set; }
        public double totpezzi { get; set; }
        public double totcartoni { get; set; }
        public double totpezziuv1 { get; set; }
        public double scontocassa { get; set; }
        /// <summary>
        /// As in Testata_Ordine, these attributes do not initialize the properties, so a new
        /// instance also starts with null here.
        /// </summary>
        [DefaultValue("S")]
        public string DaTrasmettere { get; set; }
        [DefaultValue("S")]
        public string Trasmetti { get; set; }
        public string Nota_Ordine_Padre { get; set; }
        [DefaultValue(0)]
        public double coord_x { get; set; }
        [DefaultValue(0)]
        public double coord_y { get;  set;}
        public string Nota_Ordine_Trasportatore { get; set; }
        public string Codice_Destinazione { get; set; }    //Lo aggiungo perchè il codice destinazione mi serve per gli ordini pervenuti
        public string Nome_Destinazione { get; set; }
        public string Indirizzo_Destinazione { get; set; }
        public string Localita_Destinazione { get; set; }
        public string Cap_Destinazione { get; set; }
        public string Prov_Destinazione { get; set; }
        public double Abbuono { get; set; }
        public string Ispettore { get; set; }
        public string Tipo_FuoriFido { get; set; }
        public string Tipo_Documento { get; set; }
        public string Trasporto { get; set; }
        public string Differito { get; set; }
        public string CIVA1 { get; set; }
        public string CIVA2 { get; set; }
        public string CIVA3 { get; set; }
        public string CIVA4 { get; set; }
        public string CIVA5 { get; set; }
        public double IVAIMPONIBILE1 { get; set; }
        public double IVAIMPONIBILE2 { get; set; }
        public double IVAIMPONIBILE3 { get; set; }
        public double IVAIMPONIBILE4 { get; set; }
        public double IVAIMPONIBILE5 { get; set; }
        public double IVAIMPOSTA1 { get; set; }
        public double IVAIMPOSTA2 { get; set; }
        public double IVAIMPOSTA3 { get; set; }
        public double IVAIMPOSTA4 { get; set; }
        public double IVAIMPOSTA5 { get; set; }
        public string IVADESCRI1 { get; set; }
        public string IVADESCRI2 { get; set; }
        public string IVADESCRI3 { get; set; }
        public string IVADESCRI4 { get; set; }
        public string IVADESCRI5 { get; set; }
        public double scontobors { get; set; }
        public string NOTA_CONTABILITA { get; set; }
        public string NOTA_FATTURA { get; set; }
        public string NOTA_MAGAZZINO { get; set; }
        public string NOTA_RITIRO { get; set; }
        public string NOTA_CONSEGNATARIO2 { get; set; }
        public int KIT_QTA { get; set; }
        public string KIT_INSEGNA { get; set; }
        public string KIT_RAGIONESOCIALE { get; set; }
        public string KIT_PROPRIETARIO { get; set; }
        public string KIT_INDIRIZZO { get; set; }
        public string KIT_NCIVICO { get; set; }
        public string KIT_CITTA { get; set; }
        public string KIT_CAP { get; set; }
        public string KIT_TELEFONO { get; set; }
        public string KIT_CELLULARE1 { get; set; }
        public string KIT_CELLULARE2 { get; set; }
        public string KIT_EMAIL { get; set; }
        public string KIT_CHIUSURA { get; set; }
        public string KIT_ORARI { get; set; }
        public double KIT_TOTALE { get; set; }
        public string KIT_MARCHI { get; set; }
        public string KIT_NOTA { get; set; }
        public int NUMERODOCUMENTO { get; set; }
        public string Codice { get; set; }  //Mettiamo il codice del cliente in questo caso
        /// <summary>
        /// Tipodocumento is a separate column from Tipo_Documento above. The underscore keeps the
        /// names distinct even under SQLite's case-insensitive column matching, so the two can hold
        /// different values and each must be set.
        /// </summary>
        public string Tipodocumento { get; set; } //campo considerato "Tipo"
        public string TipoAnagrafica { get; set; }

        public string CodiceFatt { get; set; }
        public string zonacliente { get; set; }//--> Zona dal cliente collegato
        public string AGENTE_ORDINE { get; set; }
        public double ScontoFisso2 { get; set; }
    }
    /// <summary>
    /// A column-for-column copy of Testata_Ordine, in a table of its own. A change to either class
    /// must be made to both, or rows copied between them lose, or leave empty, the fields that one
    /// side lacks.
    /// </summary>
    public class TEMP_Testata_Ordine
    {
        /// <summary>
        /// Keyed like Testata_Ordine but in a separate table, so the same NumeroOrdine can sit here
        /// and in Testata_Ordine at once.
        /// </summary>
        [PrimaryKey]
        public int NumeroOrdine { get; set; }
        public DateTime Data_Ordine { get; set; }
        public DateTime Data_Consegna { get; set; }
        public DateTime Data_Registrazione { get; set; }
        public string Codice_Terminale { get; set; }
        public string Codice_Agente { get; set; }
        public string Codice_Cliente { get; set; }
        public string Nome_Cliente1 { get; set; }
        public string Codice_Pagamento { get; set; }
        public string Indirizzo { get; set; }
        public string Localita { get; set; }
        public string Cap { get; set; }
        public string Provincia { get; set; }
        public string Numero_Consegna { get; set; }
        public double IVA { get; set; }
        public double TOTALE { get; set; }
        public string Stato { get; set; }
        public string Nota { get; set; }
        public string Tiponota { get; set; }
        public string zona { get; set; } //--> Zona da applicare al documento
        public string Vettore { get; set; }
        public string mionumcons { get; set; }
        public string miazonacons { get; set; }
        public double TotCauzioni { get; set; }
        public string BankTransID { get; set; }
        public string tipoordine { get; set; }
        public string CodicePrenotazione { get; set; }
        public string DescrizionePrenotazione { get; set; }
        public double totrighe { get; set; }
        public double totpezzi { get; set; }
        public double totcartoni { get; set; }
        public double totpezziuv1 { get; set; }
        public double scontocassa { get; set; }
        /// <summary>
        /// These attributes do not initialize the properties either, so a new instance starts with
        /// null in both strings.
        /// </summary>
        [DefaultValue("S")]
        public string DaTrasmettere { get; set; }
        [DefaultValue("S")]
        public string Trasmetti { get; set; }
        public string Nota_Ordine_Padre { get; set; }
        [DefaultValue(0)]
        public double coord_x { get; set; }
        [DefaultValue(0)]
        public double coord_y { get; set;}
        public string Nota_Ordine_Trasportatore { get; set; }
        public string Codice_Destinazione { get; set; }    //Lo aggiungo perchè il codice destinazione mi serve per gli ordini pervenuti
        public string Nome_Destinazione { get; set; }
        public string Indirizzo_Destinazione { get; set; }
        public string Localita_Destinazione { get; set; }
        public string Cap_Destinazione { get; set; }
        public string Prov_Destinazione { get; set; }
        public double Abbuono { get; set; }
        public string Ispettore { get; set; }
        public string Tipo_FuoriFido { get; set; }
        public string Tipo_Documento { get; set; }
        public string Trasporto { get; set; }
        public string Differito { get; set; }
        public string CIVA1 { get; set; }
        public string CIVA2 { get; set; }
        public string CIVA3 { get; set; }
        public string CIVA4 { get; set; }
        public string CIVA5 { get; set; }
        public double IVAIMPONIBILE1 { get; set; }
        public double IVAIMPONIBILE2 { get; set; }
        public double IVAIMPONIBILE3 { get; set; }
        public double IVAIMPONIBILE4 { get; set; }
        public double IVAIMPONIBILE5 { get; set; }
        public double IVAIMPOSTA1 { get; set; }
        public double IVAIMPOSTA2 { get; set; }
        public double IVAIMPOSTA3 { get; set; }
        public double IVAIMPOSTA4 { get; set; }
        public double IVAIMPOSTA5 { get; set; }
        public string IVADESCRI1 { get; set; }
        public string IVADESCRI2 { get; set; }
        public string IVADESCRI3 { get; set; }
        public string IVADESCRI4 { get; set; }
        public string IVADESCRI5 { get; set; }
        public double scontobors { get; set; }
        public string NOTA_CONTABILITA { get; set; }
        public string NOTA_FATTURA { get; set; }
        public string NOTA_MAGAZZINO { get; set; }
        public string NOTA_RITIRO { get; set; }
        public string NOTA_CONSEGNATARIO2 { get; set; }
        public int KIT_QTA { get; set; }
        public string KIT_INSEGNA { get; set; }
        public string KIT_RAGIONESOCIALE { get; set; }
        public string KIT_PROPRIETARIO { get; set; }
        public string KIT_INDIRIZZO { get; set; }
        public string KIT_NCIVICO { get; set; }
        public string KIT_CITTA { get; set; }
        public string KIT_CAP { get; set; }
        public string KIT_TELEFONO { get; set; }
        public string KIT_CELLULARE1 { get; set; }
        public string KIT_CELLULARE2 { get; set; }
        public string KIT_EMAIL { get; set; }
        public string KIT_CHIUSURA { get; set; }
        public string KIT_ORARI { get; set; }
        public double KIT_TOTALE { get; set; }
        public string KIT_MARCHI { get; set; }
        public string KIT_NOTA { get; set; }
        public int NUMERODOCUMENTO { get; set; }
        public string Bloccato { get; set; }
    }
}
