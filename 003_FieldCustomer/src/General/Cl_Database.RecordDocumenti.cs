/*
 * Turns fixed-width text records into LISTINO, SIASTRA, Testata_Documenti and Righe_Documenti
 * objects for the local database class. Each parser reads fields by character offset, partly with
 * a running offset n_ch_ that advances by each field's width and partly at fixed positions.
 * Installation flags on App.MyApplication and the TIPOAZIENDA and Societa parameters choose field
 * widths, offsets and which fields exist. Numeric fields are mostly parsed inside try/catch and
 * fall back to 0, while unguarded reads let Substring or Convert exceptions escape to the caller.
 * The header and row parsers share the same client-code and date-validation rules, and f_num is a
 * standalone all-digits check.
 */
using FieldCustomer.General;
using SQLite;
using System;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    /// <summary>
    /// Clase per la gestione diretta del Database locale e delle sue tabelle
    /// </summary>
    public partial class Cl_Database
    {
        /// <summary>
        /// funzione che converte un record di testo con le specifiche di tracciato per la tabella dei LISTINI
        /// </summary>
        private LISTINO F_record_Listini(string ss)
        {

            // Prices are scaled by the decimal count. Opera_Keys forces three decimals, and below
            // only the value 3 selects division by 1000; any other setting divides by 100.
            int dec = App.MyApplication.Decimali;
            if (App.MyApplication.Opera_Keys) dec = 3;


            // Records shorter than 10 characters yield null. Longer records are still read at
            // fixed widths with no length check, so a record that ends before a required field
            // makes Substring throw ArgumentOutOfRangeException out of this method.
            if (ss.Length < 10) return null;

            // n_ch_ is the running read offset. In the default layout Tipo is at 0, Codice at 1-8,
            // Codicearticolo at 9-23 and Prezzo at 24-29.
            int n_ch_ = 0;
            LISTINO richiesta = new LISTINO();

            richiesta.Tipo = ss.Substring(n_ch_, 1).Trim(); n_ch_ = n_ch_ + 1;
            // Fields absent from the record get empty or zero values here; the Zalterel block
            // below is the only place that can overwrite FLAG_INCRE and BLOCCA_PRE_MIN.
            richiesta.FLAG_INCRE = "";
            richiesta.BLOCCA_PRE_MIN = "";

            richiesta.Provvigione = 0;
            richiesta.Prezzoconsigliato = 0;
            richiesta.Maggiorazione = 0;

            // Codice is 10 characters for MARCHISPA, 6 for ELLELIX or ELLELIX2 and 8 otherwise,
            // and every later running offset shifts with it.
            if (App.MyApplication.MARCHISPA)
            {
                richiesta.Codice = ss.Substring(n_ch_, 10).Trim(); n_ch_ = n_ch_ + 10;
            }
            else if (App.MyApplication.ELLELIX || App.MyApplication.ELLELIX2)
            {
                richiesta.Codice = ss.Substring(n_ch_, 6).Trim(); n_ch_ = n_ch_ + 6;
            }
            else
            {
                richiesta.Codice = ss.Substring(n_ch_, 8).Trim(); n_ch_ = n_ch_ + 8;
            }

            // Opera_Keys widens the article code from 15 to 25 characters, moving the price and
            // discounts 10 characters to the right.
            if (App.MyApplication.Opera_Keys)
            {
                richiesta.Codicearticolo = ss.Substring(n_ch_, 25).Trim(); n_ch_ = n_ch_ + 25;
            }
            else
            {
                richiesta.Codicearticolo = ss.Substring(n_ch_, 15).Trim(); n_ch_ = n_ch_ + 15;
            }

            // Example: a value of 12500 returned by GetDecimalValue becomes 12.5 when dec is 3 and
            // 125 otherwise.
            if(dec == 3)
            {
                richiesta.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 6), 2, false)) / 1000; n_ch_ = n_ch_ + 6;
            }
            else
            {
                richiesta.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 6), 2, false)) / 100; n_ch_ = n_ch_ + 6;
            }
          

            // Discounts are four characters in hundredths, so a converted 1050 gives 10.5. A
            // failed read sets the discount to 0, and the offset advance sits outside the try so
            // later fields keep their positions.
            try { richiesta.ScontoP1 = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 4), 2, false)) / 100; }
            catch { richiesta.ScontoP1 = 0; }
            n_ch_ = n_ch_ + 4;

            try { richiesta.ScontoP2 = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 4), 2, false)) / 100; }
            catch { richiesta.ScontoP2 = 0; }
            n_ch_ = n_ch_ + 4;

            // ELLELIX2 records carry two more discounts, after which the offset skips 5 and then 3
            // unread characters.
            if (App.MyApplication.ELLELIX2)
            {
                try { richiesta.ScontoP3 = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 4), 2, false)) / 100; }
                catch { richiesta.ScontoP3 = 0; }
                n_ch_ = n_ch_ + 4;

                try { richiesta.ScontoP4 = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 4), 2, false)) / 100; }
                catch { richiesta.ScontoP4 = 0; }
                n_ch_ = n_ch_ + 4;
                n_ch_ = n_ch_ + 5;
                n_ch_ = n_ch_ + 3;
            }


            // The ELLELIX layout has no gift, minimum-price, net-price or merchandise-discount
            // fields, so they get neutral values, with Flagscontomerce set to N.
            if (App.MyApplication.ELLELIX)
            {
                richiesta.OmaggiV = 0;

                richiesta.OmaggiQ = 0;

                richiesta.PrezzoMinimo = 0;

                richiesta.Flagnetto = "";

                richiesta.Prezzonetto = 0;

                richiesta.Flagscontomerce = "N";

                richiesta.ScontoP3 = 0;
                richiesta.ScontoP4 = 0;
            }
            else if (App.MyApplication.ELLELIX2)
            {
                richiesta.OmaggiV = 0;

                richiesta.OmaggiQ = 0;

                // ELLELIX2 reads the minimum price at the fixed offset 51, not at the running
                // offset, and always in hundredths regardless of dec.
                richiesta.PrezzoMinimo = Convert.ToDouble(GetDecimalValue(ss.Substring(51, 6), 2, false)) / 100;

                richiesta.Flagnetto = "";

                richiesta.Prezzonetto = 0;

                richiesta.Flagscontomerce = "N";

                richiesta.ScontoP3 = 0;
                richiesta.ScontoP4 = 0;
            }
            else
            {
                // In the default layout the gift value (6 characters) and gift quantity (3
                // characters) are whole numbers, requested with 0 decimals, and unlike the
                // discounts they are not wrapped in try/catch.
                richiesta.OmaggiV = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 6), 0, false)); n_ch_ = n_ch_ + 6;

                richiesta.OmaggiQ = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 3), 0, false)); n_ch_ = n_ch_ + 3;

                // The offset jumps to the fixed position 82, past the characters after the gift
                // quantity, which ends at 46 with an 8-character Codice. PrezzoMinimo then
                // occupies 82-87 and Flagnetto 88.
                n_ch_ = 82;
                if (dec == 3)
                {
                    richiesta.PrezzoMinimo = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 6), 2, false)) / 1000; n_ch_ = n_ch_ + 6;
                }
                else
                {
                    richiesta.PrezzoMinimo = Convert.ToDouble(GetDecimalValue(ss.Substring(n_ch_, 6), 2, false)) / 100; n_ch_ = n_ch_ + 6;
                }
               

                richiesta.Flagnetto = ss.Substring(n_ch_, 1).Trim();
                // ValleNix takes the net flag from position 125 instead, and the running offset
                // still advances past 88.
                if(App.MyApplication.ValleNix)
                {
                    richiesta.Flagnetto = ss.Substring(125, 1).Trim(); 
                }
                n_ch_ = n_ch_ + 1;

                richiesta.Prezzonetto = 0;

                // Flagscontomerce is read at the fixed position 89, right after the 88 where
                // Flagnetto sits in the default layout.
                richiesta.Flagscontomerce = ss.Substring(89, 1).Trim();
            }
            n_ch_ = n_ch_ + 1;

            // Zalterel records of at least 108 characters replace the minimum price with a plain
            // 6-digit field at 100 in thousandths (012500 gives 12.5). They also read
            // single-character flags at 106 and 107. Shorter records keep the earlier values.
            if (App.MyApplication.Zalterel )
            {
                if (ss.Length >= 108)
                {
                    richiesta.PrezzoMinimo = Convert.ToDouble(ss.Substring(100, 6)) / 1000;
                    richiesta.BLOCCA_PRE_MIN = ss.Substring(106, 1);
                    richiesta.FLAG_INCRE = ss.Substring(107, 1);
                }
            }

            // Under PriveNia the price-list codes 7A and 9A yield null, the same result as a
            // too-short record; every other record is returned.
            if (!(App.MyApplication.PriveNia && (richiesta.Codice.Trim() == "7A" || richiesta.Codice.Trim() == "9A")))
                return richiesta;
            else
                return null;
        }

        /// <summary>
        /// funzione che converte un record di testo con le specifiche di tracciato della tabella Siastra
        /// </summary>
        private SIASTRA F_record_LanlenorStra(string ss, int progre)
        {

            // This is the only null return in this method. The date reads below need at least 106
            // characters and sit outside any try, so a shorter record or a non-numeric date part
            // throws out of the method.
            if (ss.Length < 10) return null;

            SIASTRA richiesta = new SIASTRA();
            int n_ch_ = 0;
            int aa = 0, mm = 0, gg = 0;
            bool errore = false;

            // The date at 98-105 is read in DDMMYYYY form: aa holds the two-digit day, mm the
            // month and gg the four-digit year, as the DateTime constructor below uses them. Any
            // part out of range, for example a day of 00 or a year outside 1900-2050, sets errore.
            aa = Convert.ToInt32(ss.Substring(98, 2));
            mm = Convert.ToInt32(ss.Substring(100, 2));
            gg = Convert.ToInt32(ss.Substring(102, 4));
            if (aa < 1 || aa > 31) errore = true;
            if (mm < 1 || mm > 12) errore = true;
            if (gg < 1900 || gg > 2050) errore = true;


            // Layout: ID at 0-8 (kept untrimmed), CLIENTE 9-18, Articolo 19-33, QuantitaInevasa
            // 34-45 and Prezzo 46-61. Six four-character discounts follow at 62-85, then the
            // canvass flag at 86, canvass progressive at 87, canvass id at 88-97 and the date at
            // 98-105.
            richiesta.ID = ss.Substring(0, 9); n_ch_ = n_ch_ + 9;
            richiesta.PROGRESSIVO = progre;

            richiesta.CLIENTE = ss.Substring(n_ch_, 10).Trim(); n_ch_ = n_ch_ + 10;
            richiesta.Articolo = ss.Substring(n_ch_, 15).Trim(); n_ch_ = n_ch_ + 15;
            // Quantities and prices are in thousandths, so 000000012500 becomes 12.5. A failed
            // conversion gives 0, and the offset advance stays outside the try.
            try { richiesta.QuantitaInevasa = Convert.ToDouble(ss.Substring(n_ch_, 12)) / 1000; }
            catch { richiesta.QuantitaInevasa = 0; }
            n_ch_ = n_ch_ + 12;
            try { richiesta.Prezzo = Convert.ToDouble(ss.Substring(n_ch_, 16)) / 1000; }
            catch { richiesta.Prezzo = 0; }
            n_ch_ = n_ch_ + 16;
            // Discounts are in hundredths, so 1050 becomes 10.5.
            try { richiesta.sconto = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { richiesta.sconto = 0; }
            n_ch_ = n_ch_ + 4;
            try { richiesta.sconto2 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { richiesta.sconto2 = 0; }
            n_ch_ = n_ch_ + 4;
            try { richiesta.sconto3 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { richiesta.sconto3 = 0; }
            n_ch_ = n_ch_ + 4;
            try { richiesta.sconto4 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { richiesta.sconto4 = 0; }
            n_ch_ = n_ch_ + 4;
            try { richiesta.sconto5 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { richiesta.sconto5 = 0; }
            n_ch_ = n_ch_ + 4;
            try { richiesta.sconto_cliente = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { richiesta.sconto_cliente = 0; }
            n_ch_ = n_ch_ + 4;
            // The three canvass fields are kept untrimmed, padding included.
            richiesta.Flagcanvass = ss.Substring(n_ch_, 1); n_ch_ = n_ch_ + 1;
            richiesta.PROGCANVASS = ss.Substring(n_ch_, 1); n_ch_ = n_ch_ + 1;
            richiesta.IDCANVASS = ss.Substring(n_ch_, 10); n_ch_ = n_ch_ + 10;
            // With an invalid date, one TIPOAZIENDA value forces a date ten days before today;
            // otherwise the same 8 characters go through GetDateValue. Any exception is swallowed,
            // leaving DATASTRALCIO unassigned by this method.
            if (errore)
            {
                try
                {

                    if (App.MyApplication.MyParametry.TIPOAZIENDA == "VALDATEC")
                    {
                        richiesta.DATASTRALCIO = DateTime.Today.AddDays(-10);
                    }
                    else
                    {
                        richiesta.DATASTRALCIO = Convert.ToDateTime(GetDateValue(ss.Substring(n_ch_, 8).Trim(), false));
                    }
                }
                catch
                {
                }
            }
            else
            {
                // Valid parts build the date directly, year first.
                richiesta.DATASTRALCIO = new DateTime(gg, mm, aa);
            }
            // Together with the next skips this passes 8 + 4 + 4 + 14 unread characters, so the
            // ordered quantity starts at 128.
            n_ch_ = n_ch_ + 8;

            n_ch_ = n_ch_ + 4;

            n_ch_ = n_ch_ + 4;

            n_ch_ = n_ch_ + 14;
            // The ordered quantity defaults to the unfilled quantity. It is replaced only when the
            // record is longer than 137 characters and the 12 characters at 128 convert; a 138- or
            // 139-character record makes Substring throw, and the catch restores the default.
            richiesta.QuantitaOrdinata = richiesta.QuantitaInevasa;
            if (ss.Length > n_ch_ + 9)
            {
                try { richiesta.QuantitaOrdinata = Convert.ToDouble(ss.Substring(n_ch_, 12)) / 1000; }
                catch{ richiesta.QuantitaOrdinata = richiesta.QuantitaInevasa; }
            }
            n_ch_ = n_ch_ + 12;

            return richiesta;
        }

        /// <summary>
        /// funzione che converte un record di testo con le specifiche di tracciato della tabella delle Testate Documenti
        /// </summary>
        private Testata_Documenti F_record_TestateDocumenti(string ss)
        {
            bool errore = false;
            Testata_Documenti richiesta = new Testata_Documenti();
            
            int xx = 0;
            // ln_cliente is the width of each of the two leading client-code fields: 10, or 6 for
            // Galtedex, ELLELIX and one company name. xx moves the tail fields two characters
            // right for MARCHISPA.
            int ln_cliente = 10;
            if (App.MyApplication.MARCHISPA) xx = 2;
           
            

            int aa = 0, mm = 0, gg = 0;

            // The document date is validated in DDMMYYYY form at an offset that depends on the
            // layout: 40 for the six-character client layouts, 32 for an empty or STANDARD
            // TIPOAZIENDA and 48 otherwise. Blank parts become 0 and so fail the range checks,
            // while non-numeric parts throw.
            if (App.MyApplication.Galtedex || App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("ALNEZO GINO") >= 0)
            {
                aa = (ss.Substring(40, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(40, 2)));
                mm = (ss.Substring(42, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(42, 2)));
                gg = (ss.Substring(44, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(44, 4)));
                ln_cliente = 6;
            }
            else if (App.MyApplication.ELLELIX)
            {
                aa = (ss.Substring(40, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(40, 2)));
                mm = (ss.Substring(42, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(42, 2)));
                gg = (ss.Substring(44, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(44, 4)));
                ln_cliente = 6;
            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
            {
                aa = (ss.Substring(32, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(32, 2)));
                mm = (ss.Substring(34, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(34, 2)));
                gg = (ss.Substring(36, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(36, 4)));
            }
            else
            {
                aa = (ss.Substring(48, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(48, 2)));
                mm = (ss.Substring(50, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(50, 2)));
                gg = (ss.Substring(52, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(52, 4)));
            }
            // errore is set when any of day 1-31, month 1-12 or year 1900-2050 fails, and it then
            // decides which offset each date is read from.
            if (aa < 1 || aa > 31) errore = true;
            if (mm < 1 || mm > 12) errore = true;
            if (gg < 1900 || gg > 2050) errore = true;




            int n_ch_ = 0;
            // The client code comes from the second field, and the first field is used if that one
            // is blank. With ln_cliente 10 these are characters 10-19 and 0-9.
            richiesta.Cliente = ss.Substring(ln_cliente, ln_cliente).Trim();
            if (richiesta.Cliente.Trim() == "")
            {
                richiesta.Cliente = ss.Substring(0, ln_cliente).Trim();
            }

            // The running offset now passes both client fields. In the standard layout this gives
            // ANNO 20-23, NumeroDocumento 24-31, document date 32-39, NumeroFattura 40-47, invoice
            // date 48-55 and delivery date 56-63.
            n_ch_ = n_ch_ + ln_cliente; 
            n_ch_ = n_ch_ + ln_cliente;

            richiesta.ANNO = ss.Substring(n_ch_, 4); n_ch_ = n_ch_ + 4;
            richiesta.NumeroDocumento = SafeTrim(ss.Substring(n_ch_, 8)).Trim(); n_ch_ = n_ch_ + 8;
            // ELLELIX reads the document date at 40 when valid and at 48 otherwise. Other layouts
            // with an invalid date try 56 and then 32; a valid date is read at 32 for an empty or
            // STANDARD TIPOAZIENDA and at 48 for the rest.
            if (App.MyApplication.ELLELIX)
            {
                if (errore)
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(), false));
                }
                else
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(40, 8).Trim(), false));
                }
            }
            else if (errore)
            {
                if (App.MyApplication.Garroren)
                {
                    aa = (ss.Substring(32, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(32, 2)));
                    mm = (ss.Substring(34, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(34, 2)));
                    gg = (ss.Substring(36, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(36, 4)));
                }
                else if (ss.Substring(56, 8).Trim() != "" && ss.Substring(56, 8).Trim() != "00000000")
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(56, 8).Trim(), false));
                }
                else
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim(), false));
                }
            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")

            {
                richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim(), false));
            }
            else
            {
                richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(), false));
            }
            n_ch_ = n_ch_ + 8;

            richiesta.NumeroFattura = SafeTrim(ss.Substring(n_ch_, 8)); n_ch_ = n_ch_ + 8;

            // Invoice date: Garroren with an invalid date stores DateTime.MinValue. ELLELIX uses
            // 48, or MinValue when that field is blank or zeros, and the other layouts use 48 or
            // fall back to the date at 32.
            if (errore && App.MyApplication.Garroren)
            {
                richiesta.Data_Fattura = DateTime.MinValue;
            }
            else if (App.MyApplication.ELLELIX)
            {
                if (ss.Substring(48, 8).Trim() != "" && ss.Substring(48, 8).Trim() != "00000000")
                {
                    richiesta.Data_Fattura = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(), false));
                }
                else
                {
                    richiesta.Data_Fattura = DateTime.MinValue;
                }
            }
            else if (ss.Substring(48, 8).Trim() != "" && ss.Substring(48, 8).Trim() != "00000000")
            {
                richiesta.Data_Fattura = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(), false));
            }
            else
            {
                richiesta.Data_Fattura = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim(), false));
            }
            n_ch_ = n_ch_ + 8;

            // Delivery date: ELLELIX reuses the document-date offsets (40, or 48 when invalid).
            // Other layouts read at the running offset (56 in the standard layout), with the same
            // blank or zero fallback to 32.
            if (App.MyApplication.ELLELIX)
            {
                if (errore)
                {
                    richiesta.Data_Consegna = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(), false));
                }
                else
                {
                    richiesta.Data_Consegna = Convert.ToDateTime(GetDateValue(ss.Substring(40, 8).Trim(), false));
                }
            }
            else if (errore && App.MyApplication.Garroren)
            {
                richiesta.Data_Consegna = DateTime.MinValue;
            }
            else if (ss.Substring(n_ch_, 8).Trim() != "" && ss.Substring(n_ch_, 8).Trim() != "00000000")
            {
                richiesta.Data_Consegna = Convert.ToDateTime(GetDateValue(ss.Substring(n_ch_, 8).Trim(), false));
            }
            else
            {
                richiesta.Data_Consegna = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim(), false));
            }
            n_ch_ = n_ch_ + 8;

            // When the document number is blank, the invoice number takes its place.
            if (richiesta.NumeroDocumento.Trim() == "")
                richiesta.NumeroDocumento = richiesta.NumeroFattura.Trim();
           
            richiesta.TOTALE = 0;

            // Totals are 15 digits in hundredths followed by a sign character, so 000000000012345
            // followed by a - gives -123.45. ELLELIX uses the fixed offsets 56/71, 72/87 and
            // 88/103, which match the running offset because ELLELIX always has ln_cliente 6. A
            // failed conversion leaves the total at 0.
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.TOTALE = Convert.ToDouble(ss.Substring(56, 15)) / 100;
                    if (ss.Substring(71, 1) == "-") richiesta.TOTALE = -richiesta.TOTALE;
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    richiesta.TOTALE = Convert.ToDouble(ss.Substring(n_ch_, 15)) / 100;
                }
                catch{ }
            }
            n_ch_ = n_ch_ + 15;

            // Other layouts take the sign from the character right after the 15 digits; in the
            // standard layout TOTALE is 64-78 with its sign at 79.
            if (!App.MyApplication.ELLELIX && ss.Substring(n_ch_, 1) == "-") richiesta.TOTALE = -richiesta.TOTALE;
            n_ch_ = n_ch_ + 1;

            // TotCauzioniE follows the same pattern, at 80-94 with its sign at 95 in the standard
            // layout.
            richiesta.TotCauzioniE = 0;
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.TotCauzioniE = Convert.ToDouble(ss.Substring(72, 15)) / 100;
                    if (ss.Substring(87, 1) == "-") richiesta.TotCauzioniE = -richiesta.TotCauzioniE;
                }
                catch
                {

                }
            }
            else
            {
                try
                {
                    richiesta.TotCauzioniE = Convert.ToDouble(ss.Substring(n_ch_, 15)) / 100;
                }catch { }
            }
            n_ch_ = n_ch_ + 15;

            if (!App.MyApplication.ELLELIX && ss.Substring(n_ch_, 1) == "-") richiesta.TotCauzioniE = -richiesta.TotCauzioniE;
            n_ch_ = n_ch_ + 1;

            // TotCauzioniU follows the same pattern, at 96-110 with its sign at 111 in the
            // standard layout; for ELLELIX the digits come from the running offset 88 and the sign
            // from the fixed 103.
            richiesta.TotCauzioniU = 0;
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.TotCauzioniU = Convert.ToDouble(ss.Substring(n_ch_, 15)) / 100;
                    if (ss.Substring(103, 1) == "-") richiesta.TotCauzioniU = -richiesta.TotCauzioniU;
                }
                catch{ }
            }
            else
            {
                try
                {
                    richiesta.TotCauzioniU = Convert.ToDouble(ss.Substring(n_ch_, 15)) / 100;
                }catch { }
            }
            n_ch_ = n_ch_ + 15;

            if (!App.MyApplication.ELLELIX && ss.Substring(n_ch_, 1) == "-") richiesta.TotCauzioniU = -richiesta.TotCauzioniU;
            n_ch_ = n_ch_ + 1;

            // The offset jumps to 184 plus the MARCHISPA shift and skips two 8-character blocks
            // without reading them, so Imponibile and IVA stay 0 and the agent code starts at 200,
            // or 202 for MARCHISPA.
            n_ch_ = 184 + xx;
            richiesta.Imponibile = 0;
            if (richiesta.TOTALE < 0) richiesta.Imponibile = -richiesta.Imponibile;
            n_ch_ = n_ch_ + 8;

            richiesta.IVA = 0;
            if (richiesta.TOTALE < 0) richiesta.IVA = -richiesta.IVA;
            n_ch_ = n_ch_ + 8;

            if (richiesta.TOTALE == 0) richiesta.TOTALE = richiesta.Imponibile + richiesta.IVA;

            // ELLELIX records get no agent, note or document type here. Other layouts read the
            // 4-character agent code at 200+xx and the document type at the fixed 244, which
            // ignores xx.
            if (!App.MyApplication.ELLELIX)
            {
                //PARTE RELATIVA ALL'AGENTE
                richiesta.Codice_Agente = ss.Substring(n_ch_, 4); n_ch_ = n_ch_ + 4;

                //parte riguardante le note

                richiesta.Nota = "";

                richiesta.TipoDocumento = ss.Substring(244, 1);
            }

            return richiesta;

        }

        /// <summary>
        /// funzione che converte un record di testo con le specifiche di tracciato della tabella delle Righe Documenti
        /// </summary>
        private Righe_Documenti F_record_RigheDocumenti(string ss)
        {
            bool errore = false;
            // Garroren rows longer than 266 characters yield null; this is the only null return in
            // this method.
            if (App.MyApplication.Garroren && ss.Length > 266) return null;
            Righe_Documenti richiesta = new Righe_Documenti();

            int ln_cliente = 10;
            int n_ch_ = 0;

            richiesta.Listino = "";

            int aa = 0, mm = 0, gg = 0;

            // Client width and date validation mirror the header parser, so a row carries the same
            // document number and date as its header record.
            if (App.MyApplication.Galtedex || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("ALNEZO GINO") >= 0)
            {
                aa = (ss.Substring(40, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(40, 2)));
                mm = (ss.Substring(42, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(42, 2)));
                gg = (ss.Substring(44, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(44, 4)));
                ln_cliente = 6;
            }
            else if (App.MyApplication.ELLELIX)
            {
                aa = (ss.Substring(40, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(40, 2)));
                mm = (ss.Substring(42, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(42, 2)));
                gg = (ss.Substring(44, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(44, 4)));
                ln_cliente = 6;
            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
            {
                aa = (ss.Substring(32, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(32, 2)));
                mm = (ss.Substring(34, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(34, 2)));
                gg = (ss.Substring(36, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(36, 4)));
            }
            else
            {
                aa = (ss.Substring(48, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(48, 2)));
                mm = (ss.Substring(50, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(50, 2)));
                gg = (ss.Substring(52, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(52, 4)));
            }
            if (aa < 1 || aa > 31) errore = true;
            if (mm < 1 || mm > 12) errore = true;
            if (gg < 1900 || gg > 2050) errore = true;


            // Rows share the header's leading layout of two client fields, ANNO, NumeroDocumento
            // and the document date, with the date offset chosen by the same errore rules.
            n_ch_ = n_ch_ + ln_cliente;
            n_ch_ = n_ch_ + ln_cliente;

            richiesta.ANNO = ss.Substring(n_ch_, 4); n_ch_ = n_ch_ + 4;
            richiesta.NumeroDocumento = SafeTrim(ss.Substring(n_ch_, 8)).Trim(); n_ch_ = n_ch_ + 8;
            if (App.MyApplication.ELLELIX)
            {
                if(errore)
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(),false));
                }
                else
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(40, 8).Trim(), false));
                }
            }
            else if (errore)
            {
                if (App.MyApplication.Garroren)
                {
                    aa = (ss.Substring(32, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(32, 2)));
                    mm = (ss.Substring(34, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(34, 2)));
                    gg = (ss.Substring(36, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(36, 4)));
                }
                else if (ss.Substring(56, 8).Trim() != "" && ss.Substring(56, 8).Trim() != "00000000")
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(56, 8).Trim(), false));
                }
                else
                {
                    richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim(), false));
                }
            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")

            {
                richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim(), false));
            }
            else
            {
                richiesta.Data_Documento = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim(), false));
            }
            n_ch_ = n_ch_ + 8;

            // From here most fields sit at fixed offsets. The article code is at 112-126 and UV at
            // 135-136 outside ELLELIX, and at 104-118 and 120-121 for ELLELIX.
            n_ch_ = 112;

            // A blank document number is replaced by the 8 characters at 40.
            if (richiesta.NumeroDocumento == "")
                richiesta.NumeroDocumento = SafeTrim(ss.Substring(40,8)).Trim();
            
            if (App.MyApplication.ELLELIX)
            {
                richiesta.Codice_Articolo = ss.Substring(104, 15).Trim();
                richiesta.UV = ss.Substring(120, 2);
            }
            else
            {
                richiesta.Codice_Articolo = ss.Substring(n_ch_, 15).Trim();
                richiesta.UV = ss.Substring(135, 2);
            }
            n_ch_ = 135;

            // For a Societa containing one particular name, the article code is replaced by a
            // 50-character field at 311. This needs at least 361 characters, and no try wraps the
            // read.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LANRATO") >= 0)
            {
                richiesta.Codice_Articolo = ss.Substring(311, 50).Trim();
               
            }

            // xx moves the tail fields two characters right for MARCHISPA: description 204-243,
            // row number 245-248 and sign 249, each plus xx. A failed row-number parse leaves
            // NumeroRiga unchanged.
            int xx = 0;
            if (App.MyApplication.MARCHISPA) xx = 2;
            if (App.MyApplication.ELLELIX)
            {
                richiesta.NumeroRiga = 1;
            }
            else
            {
                try
                {
                    richiesta.NumeroRiga = Convert.ToInt32(ss.Substring(245 + xx, 4));
                }
                catch
                {
                }
            }

            
            if (!App.MyApplication.ELLELIX)
            {
                richiesta.Descrizione_Articolo = SafeTrim(ss.Substring(204 + xx, 40));
            }
            else
            {
                richiesta.Descrizione_Articolo = "";
            }
            // Imponibile and IVA are 8 digits in hundredths at 184+xx and 192+xx, or 157 and 165
            // for ELLELIX, so 00012345 gives 123.45. Failed conversions leave 0.
            n_ch_ = 184 + xx;
            richiesta.Imponibile = 0;
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.Imponibile = Convert.ToDouble(ss.Substring(157, 8)) / 100;
                }catch { }
            }
            else
            {
                try
                {
                    richiesta.Imponibile = Convert.ToDouble(ss.Substring(n_ch_, 8)) / 100;
                }
                catch { }
            }
            n_ch_ = n_ch_ + 8;

            richiesta.IVA = 0;
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.IVA = Convert.ToDouble(ss.Substring(165, 8)) / 100;
                }catch { }
            }
            else
            {
                try
                {
                    richiesta.IVA = Convert.ToDouble(ss.Substring(n_ch_, 8)) / 100;
                }
                catch { }
            }
            n_ch_ = n_ch_ + 8;

            // A - at 249+xx negates IVA here; Imponibile and Quantita are negated at the end, once
            // Quantita has its final value.
            if (!App.MyApplication.ELLELIX && ss.Substring(249 + xx, 1) == "-") richiesta.IVA = -richiesta.IVA;

            // QtaPeso is 9 digits in thousandths at 137+xx and is read only outside ELLELIX.
            richiesta.QtaPeso = 0;
            if (!App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.QtaPeso = Convert.ToDouble(ss.Substring(137 + xx, 9)) / 1000;
                }
                catch { }
            }

            // Quantity is a 6-digit whole-number field, at 122 outside ELLELIX and at 252+xx for
            // ELLELIX.
            richiesta.Quantita = 0;
            if (!App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.Quantita = Convert.ToDouble(ss.Substring(122, 6));
                }
                catch { }
            }
            else
            {
                try
                {
                    richiesta.Quantita = Convert.ToDouble(ss.Substring(252 + xx, 6));
                }
                catch { }
            }
            // QxC parses as Int32 from 3 characters, at 131 for ELLELIX and at 261+xx otherwise.
            richiesta.QxC = 0;
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.QxC = Convert.ToInt32(ss.Substring(131, 3));
                }
                catch { }
            }
            else
            {
                try
                {
                    richiesta.QxC = Convert.ToInt32(ss.Substring(261 + xx, 3));
                }
                catch { }
            }
            // Gift flag: MARCHISPA reads 265. ELLELIX marks a row with zero Imponibile as a gift
            // and zeroes its quantity. Other layouts read 264+xx only when the record is longer
            // than 264.
            richiesta.Omaggio = "";
            if (App.MyApplication.MARCHISPA)
            {
                richiesta.Omaggio = ss.Substring(265, 1);
            }
            else if(App.MyApplication.ELLELIX)
            {
                if(richiesta.Imponibile == 0)
                {
                    richiesta.Omaggio = "S";
                    richiesta.Quantita = 0;
                }
            }
            else if (ss.Length > 264)
            {
                richiesta.Omaggio = ss.Substring(264 + xx, 1);
            }

            // A zero quantity is filled from QtaPeso truncated to whole units, so 12.5 becomes 12.
            // TALRIRO always takes QtaPeso untruncated, even when a quantity was read.
            if (richiesta.Quantita == 0 || App.MyApplication.TALRIRO)
            {
                if (!App.MyApplication.TALRIRO)
                    richiesta.Quantita = Math.Truncate(richiesta.QtaPeso);
                else
                    richiesta.Quantita = richiesta.QtaPeso;
            }

            richiesta.Prezzo = 0;
            // TALRIRO also forces the gift flag to S when position 264 holds S, overriding any
            // earlier value.
            if (App.MyApplication.TALRIRO && ss.Substring(264, 1) == "S") richiesta.Omaggio = "S";
            // Price is 9 digits in thousandths at 149+xx, or 134 for ELLELIX, so 000012500 gives
            // 12.5.
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.Prezzo = Convert.ToDouble(ss.Substring(134, 9)) / 1000;
                }catch { }
            }
            else
            {
                try
                {
                    richiesta.Prezzo = Convert.ToDouble(ss.Substring(149 + xx, 9)) / 1000;
                }
                catch { }
            }
            // Discounts run as consecutive 4-character fields in hundredths, starting at 158+xx or
            // at 143 for ELLELIX.
            richiesta.scontoP1 = 0;
            n_ch_ = 158 + xx;
            if (App.MyApplication.ELLELIX)
            {
                n_ch_ = 143;
            }
            try { richiesta.scontoP1 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { }
            n_ch_ = n_ch_ + 4;

            richiesta.scontoP2 = 0;
            // ELLELIX reads scontoP2 as a bare 2-character value without dividing, yet the offset
            // still advances by 4.
            if (App.MyApplication.ELLELIX)
            {
                try
                {
                    richiesta.scontoP2 = Convert.ToDouble(ss.Substring(n_ch_, 2));
                }
                catch { }
            }
            else
            {
                try
                {
                    richiesta.scontoP2 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100;
                }
                catch { }
            }
            n_ch_ = n_ch_ + 4;

            // ELLELIX rows end here, so this method does not set MESE, CLIENTE, ETTOLIT or the
            // later discounts for them.
            if (App.MyApplication.ELLELIX) return richiesta;
           
            richiesta.scontoP3 = 0;
            try { richiesta.scontoP3 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { }
            n_ch_ = n_ch_ + 4;

            richiesta.scontoP4 = 0;
            try { richiesta.scontoP4 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { }
            n_ch_ = n_ch_ + 4;

            richiesta.scontoP5 = 0;
            try { richiesta.scontoP5 = Convert.ToDouble(ss.Substring(n_ch_, 4)) / 100; }
            catch { }
            n_ch_ = n_ch_ + 4;
            // MESE is the document month as two digits, so month 3 becomes 03.
            richiesta.MESE = richiesta.Data_Documento.Month.ToString();
            if (richiesta.Data_Documento.Month.ToString().Length <= 1)
                richiesta.MESE = "0" + richiesta.MESE;
            // The client code follows the header rule: the second field, or the first if that is
            // blank.
            richiesta.CLIENTE = ss.Substring(ln_cliente, ln_cliente).Trim();
            if (richiesta.CLIENTE.Trim() == "")
            {
                richiesta.CLIENTE = ss.Substring(0, ln_cliente).Trim();
            }
            richiesta.ETTOLIT = 0;

            // scontoP6 and scontoP7 are read only for an empty TIPOAZIENDA and records longer than
            // 274 characters, from 265-268 and 269-272. Blank fields leave them unset.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "" && ss.Length > 274)
            {
                try
                {
                    if(ss.Substring(265, 4).Trim() != "")
                    {
                        richiesta.scontoP6 = Convert.ToDouble(ss.Substring(265, 4)) / 100;
                    }
                }
                catch { }
                try
                {
                    if (ss.Substring(269, 4).Trim() != "")
                    {
                        richiesta.scontoP7 = Convert.ToDouble(ss.Substring(269, 4)) / 100;
                    }
                }
                catch { }

            }
            // The sign at 249+xx negates Imponibile and then Quantita last, so a quantity filled
            // from QtaPeso is negated too.
            if (!App.MyApplication.ELLELIX && ss.Substring(249 + xx, 1) == "-") richiesta.Imponibile = -richiesta.Imponibile;
            
            if (!App.MyApplication.ELLELIX && ss.Substring(249 + xx, 1) == "-") richiesta.Quantita = -richiesta.Quantita;
          

            return richiesta;

        }
        /// <summary>
        /// funzione per controllare che una stringa di testo lanlenor numerica
        /// </summary>
        public static bool f_num(string sll)
        {
            // The result starts true and can only turn false, so an empty string counts as
            // numeric, while a null string throws at sll.Length.
            bool f_num = true;

            for (int i_d = 0; i_d <= sll.Length - 1; i_d++)
            {
                // Each character is compared as a one-character string, and the nested ifs reach
                // the assignment only when it matches none of 0-9. Inputs such as 12a, -5, a space
                // or a decimal point therefore return false.
                if (sll[i_d].ToString() != "0") if (sll[i_d].ToString() != "1") if (sll[i_d].ToString() != "2") if (sll[i_d].ToString() != "3") if (sll[i_d].ToString() != "4") if (sll[i_d].ToString() != "5") if (sll[i_d].ToString() != "6") if (sll[i_d].ToString() != "7") if (sll[i_d].ToString() != "8") if (sll[i_d].ToString() != "9") if (sll[i_d].ToString() != "0") { f_num = false; }
            }
            return f_num;
        }
    }

}
