using FieldCustomer.General;
using Newtonsoft.Json;
using SQLite;
using System;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {


        /// <summary>
        /// Builds a STORICO from a history line that holds up to four purchase blocks. Every field
        /// starts at a default, and a later read of the same field overwrites an earlier one. The
        /// last field read sits at offset 279, so a line shorter than 280 characters throws
        /// ArgumentOutOfRangeException. Prices and discounts keep two implied decimals: "001250"
        /// becomes 12.50 and "0500" becomes 5.00.
        /// </summary>
        private STORICO F_record_Storico_Melrobex(string ss)
        {

			STORICO p = new STORICO();
			p.QtaVenduta  = 0;
			p.UnitaVendita = "";
			p.Omaggi       = 0;
			p.UvOma        = "";

			p.ScontoP6 = 0;
			p.ScontoP7 = 0;
			p.Listino = "";
			p.Listino2 = "";
			p.Listino3 = "";
			p.Listino4 = "";
			p.ScontoP62 = 0;
			p.ScontoP72 = 0;
			p.ScontoP63 = 0;
			p.ScontoP73 = 0;
			p.ScontoP64 = 0;
			p.ScontoP74 = 0;
			p.InPromo1 = "";
			p.InPromo2 = "";
			p.InPromo3 = "";
			p.InPromo4 = "";
			p.Articolo = "";
			p.Cliente = "";
			p.DataAcquisto = DateTime.MinValue;
			p.DataAcquisto2 = DateTime.MinValue;
			p.DataAcquisto3 = DateTime.MinValue;
			p.DataAcquisto4 = DateTime.MinValue;
			p.Prezzo = 0;
			p.Prezzo2 = 0;
			p.Prezzo3 = 0;
			p.Prezzo4 = 0;
			p.ScontoP1 = 0;
			p.ScontoP2 = 0;
			p.ScontoP3 = 0;
			p.ScontoP4 = 0;
			p.ScontoP5 = 0;
			p.ScontoP12 = 0;
			p.ScontoP13 = 0;
			p.ScontoP14 = 0;
			p.ScontoP22 = 0;
			p.ScontoP23 = 0;
			p.ScontoP24 = 0;
			p.ScontoP52 = 0;
			p.ScontoP32 = 0;
			p.ScontoP33 = 0;
			p.ScontoP34 = 0;
			p.ScontoP53 = 0;
			p.ScontoP42 = 0;
			p.ScontoP43 = 0;
			p.ScontoP44 = 0;
			p.ScontoP54 = 0;
			int inizio = 0;
			p.Cliente = ss.Substring(0, 6).Trim();
			inizio += 6;
			inizio += 3;
			p.Articolo = ss.Substring(inizio, 15).Trim();
			inizio += 15;
			// This purchase date, read at offset 24, is replaced at offset 85 further down.
			p.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
			inizio += 6;
			p.QtaVenduta = Convert.ToDouble(ss.Substring(inizio, 6));
			inizio += 6;
			inizio += 6;
			p.UnitaVendita = "C";
			p.Prezzo = 0;
			p.Prezzo = Convert.ToDouble(ss.Substring(inizio, 6)) / 100;
			inizio += 6;
			// The cursor is 48 here, so offset 48 is skipped and the five 4-character discounts
			// occupy offsets 49 to 68.
			inizio = 49;
			p.ScontoP1 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP2 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP3 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP4 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP5 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			inizio += 5;
			inizio += 3;
			inizio += 6;
			inizio += 2;
			// After skipping offsets 69 to 84, the date at offset 85 overwrites the one read at
			// offset 24. It is overwritten again by offset 91 unless that field is "000000".
			p.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
			inizio += 6;
			if (ss.Substring(inizio, 6).Trim() != "000000")
            {
				p.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
            }
			inizio += 6;
			// Quantity at offset 97 and price at offset 106 replace the values read from offsets
			// 30 and 42.
			p.QtaVenduta = Convert.ToDouble(ss.Substring(inizio, 6));
			inizio += 6;
			p.Omaggi = Convert.ToDouble(ss.Substring(inizio, 3));
			inizio += 3;
			p.Prezzo = 0;
			p.Prezzo = Convert.ToDouble(ss.Substring(inizio, 6)) / 100;
			// Jumping to 113 skips offset 112, the character after the 6-character price.
			inizio = 113;
			p.ScontoP1 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP2 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP3 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			p.ScontoP4 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
			inizio += 4;
			// The fifth discount is 5 characters wide (129 to 133), but the cursor advances by 4
			// and then 5, ending at 138.
			p.ScontoP5 = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
			inizio += 4;
			inizio += 5;
			// A "B" at offset 138 gives unit "U"; any other character gives "C".
			if (ss.Substring(inizio, 1) == "B")
			{
				p.UnitaVendita = "U";
			}
			else
			{
				p.UnitaVendita = "C";
			}

			inizio += 1;

			inizio = 138;
			// A block whose date field is "000000" is skipped, so its date, price and discount
			// fields keep the defaults set at the top. Blocks 2, 3 and 4 repeat the same layout at
			// bases 138, 185 and 232, and each ends with a unit flag at base + 47.
			if (ss.Substring(inizio, 6).Trim() !="000000")
            {
				p.DataAcquisto2 = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
				inizio += 6;
				p.QtaVenduta2 = Convert.ToDouble(ss.Substring(inizio, 6));
				inizio += 6;
				p.Omaggi2 = Convert.ToDouble(ss.Substring(inizio, 3));
				inizio += 3;
				p.Prezzo2 = 0;
				p.Prezzo2 = Convert.ToDouble(ss.Substring(inizio, 6)) / 100;
				inizio = 160;
				p.ScontoP12 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP22 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP32 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP42 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP52 = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
				inizio += 4;
				inizio += 5;
				if (ss.Substring(inizio, 1) == "B")
				{
					p.UnitaVendita2 = "U";
				}
				else
				{
					p.UnitaVendita2 = "C";
				}

				inizio += 1;

            }

			inizio = 185;
			if (ss.Substring(inizio, 6).Trim() != "000000")
			{
				p.DataAcquisto3 = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
				inizio += 6;
				p.QtaVenduta3 = Convert.ToDouble(ss.Substring(inizio, 6));
				inizio += 6;
				p.Omaggi3 = Convert.ToDouble(ss.Substring(inizio, 3));
				inizio += 3;
				p.Prezzo3 = 0;
				p.Prezzo3 = Convert.ToDouble(ss.Substring(inizio, 6)) / 100;
				inizio = 207;
				p.ScontoP13 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP23 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP33 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP43 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP53 = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
				inizio += 4;
				inizio += 5;
				if (ss.Substring(inizio, 1) == "B")
				{
					p.UnitaVendita3 = "U";
				}
				else
				{
					p.UnitaVendita3 = "C";
				}

				inizio += 1;

			}

			inizio = 232;
			if (ss.Substring(inizio, 6).Trim() != "000000")
			{
				p.DataAcquisto4 = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
				inizio += 6;
				p.QtaVenduta4 = Convert.ToDouble(ss.Substring(inizio, 6));
				inizio += 6;
				p.Omaggi4 = Convert.ToDouble(ss.Substring(inizio, 3));
				inizio += 3;
				p.Prezzo4 = 0;
				p.Prezzo4 = Convert.ToDouble(ss.Substring(inizio, 6)) / 100;
				inizio += 6;
				inizio = 254;
				p.ScontoP14 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP24 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP34 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP44 = Convert.ToDouble(ss.Substring(inizio, 4)) / 100;
				inizio += 4;
				p.ScontoP54 = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
				inizio += 4;
				inizio += 5;
				if (ss.Substring(inizio, 1) == "B")
				{
					p.UnitaVendita4 = "U";
				}
				else
				{
					p.UnitaVendita4 = "C";
				}

				inizio += 1;
			}





			return p;


		}
		/// <summary>
		/// Builds an AGENTI record. The code is 4 characters wide, or 6 when Opera_Keys is set; the
		/// name (50) and terminal (3) follow it. Lines under 10 characters return null, and lines
		/// too short for a fixed field throw.
		/// </summary>
		private AGENTI F_record_Agenti(string ss)
		{
			if (ss.Length < 10)
			{
				return null;
			}
			int inizio = 0;


			AGENTI p = new AGENTI();


			int sl = 4;
			if (App.MyApplication.Opera_Keys) sl = 6;

			p.CODICE = ss.Substring(0, sl).Trim();
			inizio += sl;

			p.NOME_AGENTE = SafeTrim(ss.Substring(inizio, 50)).Trim();
			inizio += 50;

			p.TERMINALE = SafeTrim(ss.Substring(inizio, 3)).Trim();
			p.VALOREABBUONOMASSIMO=0;

			// The margin is 5 digits at offset 187: "01250" gives 12.50, and a "-" at offset 192
			// negates it.
			if (App.MyApplication.Zalterel && ss.Length >=192)
			{ 
				p.MARGINE_MEDIO = Convert.ToDouble(ss.Substring(187, 5)) / 100;
				if (ss.Length > 192 && ss.Substring(192, 1) == "-") p.MARGINE_MEDIO = -p.MARGINE_MEDIO;
			}

			inizio += 3;
			p.EMAIL = "";

			// For these company types and Opera_Keys, price list and discount settings are
			// constants instead of read. Phone (offset 195) and email (offset 215) are only read
			// under Opera_Keys, and their length is capped by what remains of the line.
			if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.Opera_Keys || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
			{
				p.LISTINO_BASE = "0";

				p.TIPOSCONTO1 = "P";
				p.TIPOSCONTO2 = "P";
				p.TIPOSCONTO3 = "P";
				p.TIPOSCONTO4 = "P";
				p.SCONTO_BASE = "00";
				p.Filiale = "";
				p.DATAIMPBORS = DateTime.MinValue;
				if (App.MyApplication.Opera_Keys && ss.Length > 205) p.TELEFONO = ss.Substring(195, Math.Min(20, ss.Length - 195));
				if (App.MyApplication.Opera_Keys && ss.Length > 250) p.EMAIL = ss.Substring(215, Math.Min(200, ss.Length - 215));
			}
			else { 

				// This layout reads up to offset 129, so the line must have at least 130
				// characters.
				p.LISTINO_BASE = SafeTrim(ss.Substring(109, 8)).Trim();
				inizio += 10;

				p.TIPOSCONTO1 = SafeTrim(ss.Substring(120, 1)).Trim();
				inizio += 1;
				p.TIPOSCONTO2 = SafeTrim(ss.Substring(121, 1)).Trim();
				inizio += 1;
				p.TIPOSCONTO3 = SafeTrim(ss.Substring(122, 1)).Trim();
				inizio += 1;
				p.TIPOSCONTO4 = SafeTrim(ss.Substring(123, 1)).Trim();
				p.SCONTO_BASE = SafeTrim(ss.Substring(117, 2)).Trim();
				p.Filiale = SafeTrim(ss.Substring(124, 6)).Trim();
				p.DATAIMPBORS = DateTime.MinValue;
			}

			p.ABILITATOPROMO = "S";
			p.MAGAZZINO = "";
			p.ABILITATOPRENOTAZIONI = "S";




			return p;


		}
		/// <summary>
		/// Header layout: customer 10, promo code 6, description 100, start date 8, end date 8,
		/// type 13, treatment 11, choice flag 1, which needs 157 characters.
		/// </summary>
		private PROMO_TESTA F_record_PromoTesta(string ss)
		{
			PROMO_TESTA p = new PROMO_TESTA();

			int inizio = 0;
			if (ss.Length < 10)
			{
				return null;
			}
			
			p.ClienteCodice = ss.Substring(0, 10).Trim(); inizio += 10;
			p.CodicePromo= ss.Substring(inizio, 6).Trim(); inizio += 6;
			p.DescrizionePromo = SafeTrim(ss.Substring(inizio, 100).Trim()); inizio += 100;
			
			p.PromoDal = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 8).Trim(), false)); inizio += 8;
			p.PromoAl = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 8).Trim(), false)); inizio += 8;
			p.TipoPromo = SafeTrim(ss.Substring(inizio, 13).Trim()); inizio += 13;
			p.Trattamento = SafeTrim(ss.Substring(inizio, 11).Trim()); inizio += 11;
			p.PromoAScelta = SafeTrim(ss.Substring(inizio, 1).Trim());inizio += 1;
			


			return p;


		}


		/// <summary>
		/// Layout: promo code 6, article 15, price 6, discount 5, surcharge 5. "00850" in the
		/// discount field gives 8.50.
		/// </summary>
		private static PROMO_LISTA_ARTICOLI F_record_PromoArticoli(string ss)
		{
			PROMO_LISTA_ARTICOLI p = new PROMO_LISTA_ARTICOLI();
			int inizio = 0;
			if (ss.Length < 10)
			{
				return null;
			}


			p.CodicePromo = ss.Substring(0, 6).Trim();
			inizio += 6;

			p.CodiceArticolo = ss.Substring(inizio, 15).Trim();
			inizio += 15;

			p.PrezzoPromo = Convert.ToDouble(ss.Substring(inizio,6))/100;
			inizio += 6;

			p.PercSconto = Convert.ToDouble(ss.Substring(inizio,5)) / 100;
			inizio += 5;

			p.PercMaggiorazione = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
			inizio += 5;

			return p;


		}
		/// <summary>
		/// Reads only the 10-character customer code and the 6-character promo code.
		/// </summary>
		private static PROMO_ATTIVE_CLIENTE F_record_PromoClienti(string ss)
		{
			PROMO_ATTIVE_CLIENTE p = new PROMO_ATTIVE_CLIENTE();

			int inizio = 0;
			if (ss.Length < 10)
			{
				return null;
			}


			p.CodiceCliente = ss.Substring(0, 10).Trim();
			inizio += 10;

			p.CodicePromo = ss.Substring(inizio, 6).Trim();
			inizio += 6;

			

			return p;


		}

		/// <summary>
		/// Returns true when at least one SIAGAMMA row matches both codes after trimming the stored
		/// columns. Null arguments are matched as empty strings. It blocks on the async query
		/// through .Result.
		/// </summary>
		public  bool  f_ingamma(string sgamma,string scodice)
        {
			var data = _database.QueryAsync<SIAGAMMA>("SELECT * FROM SIAGAMMA WHERE trim(CODICEGAMMA)=? AND trim(ARTICOLO)=?", sgamma ?? "", scodice ?? "").Result;
			return (data.Count > 0);
		}
		/// <summary>
		/// Layout: promo code 6, article 15, then group, family, type and line at 30 characters
		/// each, then price 6, discount 5 and surcharge 5. That ends at offset 157.
		/// </summary>
		private static PROMO_RIGHE_FILTRO F_record_PromoRighe(string ss)
		{
			PROMO_RIGHE_FILTRO p = new PROMO_RIGHE_FILTRO();

			int inizio = 0;
			if (ss.Length < 10)
			{
				return null;
			}


			p.CodicePromo = ss.Substring(0, 6).Trim();
			inizio += 6;

			p.CodiceArticolo = ss.Substring(inizio, 15).Trim();
			inizio += 15;
			
			p.CodiceGruppo= ss.Substring(inizio, 30).Trim();
			inizio += 30;

			p.CodiceFamiglia = ss.Substring(inizio, 30).Trim();
			inizio += 30;
			p.CodiceTipo = ss.Substring(inizio, 30).Trim();
			inizio += 30;
			p.CodiceLinea = ss.Substring(inizio, 30).Trim();
			inizio += 30;

			p.PrezzoPromo = Convert.ToDouble(ss.Substring(inizio, 6)) / 100;
			inizio += 6;

			p.PercSconto = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
			inizio += 5;

			p.PercMaggiorazione = Convert.ToDouble(ss.Substring(inizio, 5)) / 100;
			inizio += 5;



			return p;


		}


		/// <summary>
		/// Article 15 characters, availability date 6, blocked flag 1. The line must reach offset
		/// 21.
		/// </summary>
		private DISPONIBILITA F_record_Disponibilita(string ss)
		{
			DISPONIBILITA p = new DISPONIBILITA();
			int inizio = 0;
			inizio = 0;
			

			if (ss.Length < 10)
			{
				return null;
			}

			p.ARTICOLO = ss.Substring(inizio, 15).Trim();
			inizio += 15;

			p.MAGAZZINO = "";
			// A date that fails to parse is ignored, leaving DISPONIBILEDAL at its default.
			try {
				p.DISPONIBILEDAL = Convert.ToDateTime(GetDateValue(ss.Substring(inizio, 6).Trim(), false));
			}
			catch { }
			inizio += 6;
			p.BLOCCATO = ss.Substring(inizio, 1).Trim();
			// With VALDATEC set, the blocked flag is always cleared.
			if (App.MyApplication.VALDATEC) p.BLOCCATO = "";

			return p;


        }
		/// <summary>
		/// Builds a TABELLE entry from a 3-character type and a code of up to 8 characters.
		/// Optional fields are read only when the line is long enough.
		/// </summary>
		private TABELLE F_record_Tabelle(string ss)
		{
			if (ss.Length < 10)
			{
				return null;
			}
			TABELLE p = new TABELLE();

			p.TIPO = ss.Substring(0, 3).Trim().Trim();
			
	
			// Math.Min shortens the code on lines under 11 characters. Since lines under 10 return
			// null, at least 7 characters are always read.
			p.CODICE =  SafeTrim(ss.Substring(3, Math.Min(8, ss.Length - 3))).Trim();
			if (p.TIPO == "CAT")
            {
				// CAT codes are cut to 3 characters when the company type is empty or "STANDARD".
				if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
					p.CODICE =  SafeTrim(ss.Substring(3, 3)).Trim();

			}


			p.DESCRIZIONE = "";
			if (ss.Length > 40)
				p.DESCRIZIONE =  SafeTrim(ss.Substring(11,30)).Trim();


			p.FLAG = "";
			if (ss.Length > 51)
				p.FLAG = ss.Substring(50,1).Trim();


			p.VALORE = 0;
			if (ss.Length > 50)
            {
				// The value is 9 characters at offset 41 divided by 100, so "000012345" gives
				// 123.45. Parse failures leave it at 0.
				try
				{
					p.VALORE = Convert.ToDouble(ss.Substring(41, 9).Trim()) / 100;
				}
				catch { }
            }

			p.TIPOART62 = "";
			// Under Opera_Keys, on lines longer than 56 characters, the flag at offset 55 replaces
			// the one at offset 50, and type "STA" is stored as "TPO".
			if ((App.MyApplication.Opera_Keys) && (ss.Length > 56))
            {

				p.FLAG = ss.Substring(55,1).Trim();
				if (p.TIPO == "STA") p.TIPO = "TPO";


			}




			return p;


		}

	}
}
