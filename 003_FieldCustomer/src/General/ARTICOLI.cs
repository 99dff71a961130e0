/*
 * Declares two sqlite-net table classes. ARTICOLI holds one row per Codice, with many string,
 * numeric, boolean and date columns. FOTO_ARTICOLI holds image fields for a Codice in a table of
 * its own. Neither class has methods. Each public property becomes a column of the same name and
 * type, and rows are read and written by whatever code opens the SQLite connection.
 */
using System;
using SQLite;
namespace FieldCustomer.General
{
    /// <summary>
    /// sqlite-net names the table after the class, so renaming ARTICOLI would point the code at a
    /// new, empty table rather than the existing one.
    /// </summary>
    public class ARTICOLI
    {
        /// <summary>
        /// Codice is the only key column, so two articles can't share a code. A plain Insert of an
        /// existing Codice fails with a constraint error, while InsertOrReplace overwrites the
        /// whole row, including every other column.
        /// </summary>
        [PrimaryKey]
        public string Codice { get; set; } 
        public string Descrizione { get; set; }
        public int QConf { get; set; }
        public string CodSconto1 { get; set; }
        public string CodSconto2 { get; set; }
        public string CodPromo { get; set; }
        public string Macroreparto { get; set; }
        public string Reparto { get; set; }
        public string Sottoreparto { get; set; }
        public string FlagPubbl { get; set; }
        public double IVA { get; set; }
        public string FlagDisp { get; set; }
        public string EAN { get; set; }
        public double Tassa { get; set; }
        public double Accisa { get; set; }
        public double Contrassegno { get; set; }
        public double CONAI { get; set; }
        public string UM { get; set; }
        public string UV1 { get; set; }
        public string UV2 { get; set; }
        public string EANPezzo { get; set; }
        public double PesoPezzo { get; set; }
        public double PesoCartone { get; set; }
        public double QxcC { get; set; }
        public double QxcM { get; set; }
        public string Fornitore { get; set; }
        public string Linea { get; set; }
        public string Sottolinea { get; set; }
        public string DesConf { get; set; }
        public string DesMin { get; set; }
        public double QxCCluster { get; set; }
        public string DesCluster { get; set; }
        public int MinORd { get; set; }
        public string FlagPeso { get; set; }
        public string FlagPesovar { get; set; }
        public string UMStandard { get; set; }
        /// <summary>
        /// Property casing is kept as written in the column names, and SQLite compares column names
        /// case-insensitively. A new property must therefore differ from existing ones by more than
        /// case; for example, a property named descrizione beside Descrizione would clash.
        /// </summary>
        public string descrizione2 { get; set; } 
        public string scontomerce { get; set; }
        public double ettolitri { get; set; }
        public string articolosconto { get; set; }
        public string notaarticolo { get; set; }
        public double costo { get; set; }
        public string CategoriaBorsellino { get; set; }
        public string Fiocco { get; set; }
        public double SCONTOMAX { get; set; }
        public double COEMARCHI { get; set; }
        public string DESUMMARCHI { get; set; }
        public string CODICE_AZIENDA { get; set; }
        public double  capacita { get; set; } 
        public string  escludi_assortimento { get; set; } 
        public string  FORMATO { get; set; } 
        public string  BRAND { get; set; } 
        public double QXPAL { get; set; }
        public int SCONTOQTA { get; set; } 
        public double QTAMINSCQTA { get; set; } 
        public double Margine_minimo { get; set; } 
        public string Blocca_Margine_Minimo { get; set; } 
        public double Margine_Massimo { get; set; } 
        public string Blocca_Margine_Massimo { get; set; }
        public string ESCLUDI_CALCOLO_MARGINE { get; set; } 
        public string BLOCCA_OMAGGIO { get; set; } 
        public string InizArticolo { get; set; }
        public string InizFornitore { get; set; }
        public string TAG1 { get; set; }
        public string TAG2 { get; set; }
        public string TAG3 { get; set; }
        public string TAG4 { get; set; }
        public string TAG5 { get; set; }
        public string CODICE_VUOTO { get; set; }
        public string Codice_Taglia { get; set; }
        /// <summary>
        /// Thirty separate boolean columns rather than a list. sqlite-net stores each one as an
        /// integer 0 or 1, and a thirty-first would need its own property and column.
        /// </summary>
        public bool Vendibile1 { get; set; }
        public bool Vendibile2 { get; set; }
        public bool Vendibile3 { get; set; }
        public bool Vendibile4 { get; set; }
        public bool Vendibile5 { get; set; }
        public bool Vendibile6 { get; set; }
        public bool Vendibile7 { get; set; }
        public bool Vendibile8 { get; set; }
        public bool Vendibile9 { get; set; }
        public bool Vendibile10 { get; set; }
        public bool Vendibile11 { get; set; }
        public bool Vendibile12 { get; set; }
        public bool Vendibile13 { get; set; }
        public bool Vendibile14 { get; set; }
        public bool Vendibile15 { get; set; }
        public bool Vendibile16 { get; set; }
        public bool Vendibile17 { get; set; }
        public bool Vendibile18 { get; set; }
        public bool Vendibile19 { get; set; }
        public bool Vendibile20 { get; set; }
        public bool Vendibile21 { get; set; }
        public bool Vendibile22 { get; set; }
        public bool Vendibile23 { get; set; }
        public bool Vendibile24 { get; set; }
        public bool Vendibile25 { get; set; }
        public bool Vendibile26 { get; set; }
        public bool Vendibile27 { get; set; }
        public bool Vendibile28 { get; set; }
        public bool Vendibile29 { get; set; }
        public bool Vendibile30 { get; set; }
        public string Stagione { get; set; }
        public bool Obbligatorio { get; set; }
        /// <summary>
        /// A non-nullable DateTime: a row built without setting it carries default(DateTime), that
        /// is DateTime.MinValue, rather than an empty value.
        /// </summary>
        public DateTime DataMinima { get; set; }
        public bool ControlloPaia { get; set; }
        public string BUS1 { get; set; }
        public string BUS2 { get; set; }
        public string BUS3 { get; set; }
        public string BUS4 { get; set; }
        public double MaxOrd { get; set; }
    }
    /// <summary>
    /// Uses the same key name and type as ARTICOLI, but no relation is declared. A photo row can
    /// exist without a matching article, and deleting an article leaves its photo row in place.
    /// </summary>
    public class FOTO_ARTICOLI
    {
        [PrimaryKey]
        public string Codice { get; set; }
        public string Foto1 { get; set; }
        public string Foto2 { get; set; }
        public double width { get; set; }
        public double height { get; set; }
    }
}
