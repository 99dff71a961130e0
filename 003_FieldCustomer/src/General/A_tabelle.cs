/*
 * Declares plain row classes for sqlite-net tables, with no logic of their own. Each public
 * get/set property becomes a column named exactly like the property, and the SQLite.PrimaryKey
 * attribute marks the properties meant as key columns. Renaming a property therefore changes the
 * column it reads and writes.
 */
using System;

namespace FieldCustomer.General
{
	/// <summary>
	/// Four properties carry the key attribute, one of them the double SOGLIA_PALLET, so any lookup
	/// on that key compares exact floating-point values. SCONTO_PERC is the only column outside the
	/// key.
	/// </summary>
	public class LANLENOR_SCOCAR
    {
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        [SQLite.PrimaryKey]
        public string Descrizione { get; set; }
        [SQLite.PrimaryKey]
        public string Macroreparto { get; set; }
        [SQLite.PrimaryKey]
        public double SOGLIA_PALLET { get; set; }
		public double SCONTO_PERC { get; set; }		
	}

	/// <summary>
	/// Shaped like LANLENOR_SCOCAR, with a double SCONTO among the key properties and PROVVIGIONE
	/// as the only value column.
	/// </summary>
	public class SIAPROVVIGIONI
    {
        [SQLite.PrimaryKey]
        public string CodiceAgente { get; set; }
        [SQLite.PrimaryKey]
        public string CLIENTE { get; set; }
        [SQLite.PrimaryKey]
        public string ARTICOLO { get; set; }
        [SQLite.PrimaryKey]
        public double SCONTO { get; set; }
		public double PROVVIGIONE { get; set; }		
	}

	/// <summary>
	/// Codice is the only key property; the other three are free-text columns.
	/// </summary>
	public class REGIONI
    {
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
		public string CodProv { get; set; }
		public string Regione { get; set; }
		public string Zona { get; set; }		
    }

	/// <summary>
	/// No property carries the key attribute, so nothing in this class marks a row as unique. Every
	/// day-related value is held as a string, with no format checked here.
	/// </summary>
	public class SIAGIRI_CHIUSURE
    {
		//-- PER GIRI CLIENTI
		public string ClienteFatturazione { get; set; }
		public string ClienteDestinazione { get; set; }
		public string TipoVisita { get; set; }
		public string Lunedi { get; set; }
		public string Martedi { get; set; }
		public string Mercoledi { get; set; }
		public string Giovedi { get; set; }
		public string Venerdi { get; set; }
		public string Sabato { get; set; }
		public string Domenica { get; set; }

		/// <summary>
		/// The Monday and Tuesday columns are spelled OraVisita_ while the rest use Ora_Visita_,
		/// and column names must match these spellings as they stand.
		/// </summary>
		public string OraVisita_Lunedi { get; set; }
		public string OraVisita_Martedi { get; set; }
		public string Ora_Visita_Mercoledi { get; set; }
		public string Ora_Visita_Giovedi { get; set; }
		public string Ora_Visita_Venerdi { get; set; }
		public string Ora_Visita_Sabato { get; set; }
		public string Ora_Visita_Domenica { get; set; }
		public string Chiusura_Lunedi { get; set; }
		public string Chiusura_Martedi { get; set; }
		public string Chiusura_Mercoledi { get; set; }
		public string Chiusura_Giovedi { get; set; }
		public string Chiusura_Venerdi { get; set; }
		public string Chiusura_Sabato { get; set; }
        public string Chiusura_Domenica { get; set; }
    }

    /// <summary>
    /// Carries the same three key properties as LANLENOR_SCOCAR but has no value columns.
    /// </summary>
    public class LANLENOR_CFGGRP
    {
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        [SQLite.PrimaryKey]
        public string Descrizione { get; set; }
        [SQLite.PrimaryKey]
        public string Macroreparto { get; set; }
       
    }

    public class COSTITrasporto
    {
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        public string Regione { get; set; }
        /// <summary>
        /// LitriDa and LitriA are plain doubles, and the class does not enforce that one is lower
        /// than the other.
        /// </summary>
        public double LitriDa { get; set; }
        public double LitriA { get; set; }
		public double Costo { get; set; }		
    }

    /// <summary>
    /// CodBors and Macroreparto carry the key attribute; StarterKit and Reso are stored as strings,
    /// not booleans.
    /// </summary>
    public class BORSELLINO_REPARTO
    {
		[SQLite.PrimaryKey]
		public string CodBors { get; set; }
		[SQLite.PrimaryKey]
        public string Macroreparto { get; set; }
		public string DscBors { get; set; }
		public double Massimale { get; set; }		
		public string StarterKit { get; set; }		
		public string Reso { get; set; }		
		public string CausaleSconto { get; set; }		
    }

    public class CALCOLO_DATE_AXD
    {
		//-- PER LA GESTIONE DELL'ELENCO VISITE
        [SQLite.PrimaryKey]
        public string Codice { get; set; }
        /// <summary>
        /// Two DateTime properties are part of the key, so lookups must match their stored values
        /// exactly.
        /// </summary>
        [SQLite.PrimaryKey]
        public DateTime Ora_Dal { get; set; }
        [SQLite.PrimaryKey]
        public DateTime Ora_Al { get; set; }
        /// <summary>
        /// These are unbounded ints, and no range is checked here.
        /// </summary>
        public int GiornoAdd1 { get; set; }        
        public int GiornoAdd2 { get; set; }        
        public string BUSINESS_UNIT { get; set; }
    }
    public class CANVASSM_MAX_QTA
    {
        [SQLite.PrimaryKey]
        public string CODICE_GRUPPO { get; set; }
        [SQLite.PrimaryKey]
        public string ID { get; set; }
        [SQLite.PrimaryKey]
        public string PROGRESSIVO { get; set; }
        public int QTA_MAX { get; set; }        
    }

    /// <summary>
    /// Has no key property, so nothing here prevents duplicate rows.
    /// </summary>
    public class NUMECLIENTI
    {
        public string Anno { get; set; }        
        public string Terminale { get; set; }
        public string Codice { get; set; }
    }
    public class NUMERATORI
    {
        public string Terminale { get; set; }
        public string Anno { get; set; }
        /// <summary>
        /// Numero is 64-bit and has no key attribute on any property of this class.
        /// </summary>
        public Int64 Numero { get; set; }
    }
    public class SCONTI_MIX
    {
        [SQLite.PrimaryKey]
        public string BUSINESS_UNIT { get; set; }
        [SQLite.PrimaryKey]
        public string CodMarchio { get; set; }
        /// <summary>
        /// CodAge and CodCliente are not among the key properties.
        /// </summary>
        public string CodAge { get; set; }
        public string CodCliente { get; set; }
        public double QtaMinima { get; set; }
        public double NrMarchi { get; set; }
        public double QtaMarchi { get; set; }
        public double Sconto { get; set; }
    }
}
