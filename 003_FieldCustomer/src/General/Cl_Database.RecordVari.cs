/*
 * Turns fixed-width text records into table objects through private F_record_ methods, each taking
 * one line and cutting fields out with Substring at known widths. A running offset i tracks the
 * next column, though several methods also read absolute positions. Shared helpers do the
 * conversions: SafeTrim cleans text, GetDecimalValue inserts the implied decimal point, and
 * GetDateValue rebuilds compact dates as "yyyy-MM-dd 00:00:00" text that callers pass to
 * Convert.ToDateTime. Many parsers return null for lines under 10 chars and wrap optional fields
 * in try/catch to keep defaults. Some layouts switch on flags and parameters read from
 * App.MyApplication.
 */
using SQLite;
using System;
using System.Linq;
using System.Text;
using Xamarin.Forms;
namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        /// <summary>
        /// Splits a login record into three space-padded columns: 30 chars of customer, then 50 of
        /// email and 50 of password, all trimmed. A line under 10 chars yields null, and a line of
        /// 10 to 129 chars makes Substring throw, so a usable record is at least 130 chars long.
        /// </summary>
        private LOGIN_APP F_record_Login(string ss)
        // Login
        {
            if (ss.Length < 10) return null;
            int i = 0;
            LOGIN_APP MyVar = new LOGIN_APP();
            MyVar.Customer = ss.Substring(0, 30).Trim();
            i += 30;
            MyVar.Email = ss.Substring(i, 50).Trim();
            i += 50;
            MyVar.Password = ss.Substring(i, 50).Trim();
            i += 50;
            return MyVar;
        }

        /// <summary>
        /// Reads a 50-char file name at offset 0 and two 8-char dates at 50 and 58. GetDateValue
        /// turns "15032024" into "2024-03-15 00:00:00" before Convert.ToDateTime. There is no try
        /// here, so an empty or zero date makes the conversion throw out of this method.
        /// </summary>
        private PERIODOVOLANTINI F_record_PeriodoVolantini(string ss)
        {
            //PERIODO VOLANTINI
            if (ss.Length < 10) return null;
            int i = 0;
            PERIODOVOLANTINI MyVar = new PERIODOVOLANTINI();
            MyVar.NOMEFILE = ss.Substring(0, 50).Trim();
            i += 50;
            MyVar.DAL = Convert.ToDateTime(GetDateValue(ss.Substring(i, 8).Trim(), false));
            i += 8;
            MyVar.AL = Convert.ToDateTime(GetDateValue(ss.Substring(i, 8).Trim(), false)); i += 50;
            return MyVar;
        }
        /// <summary>
        /// Keeps only the first 30 chars as the macro-department code; nothing after offset 30 is
        /// read.
        /// </summary>
        private SIAGRUBtoB F_record_VenditaGruppiBtB(string ss)
        {
            //GRUPPI
            if (ss.Length < 10) return null;

            int i = 0;
            SIAGRUBtoB MyVar = new SIAGRUBtoB();
            MyVar.Codice_Macroreparto = ss.Substring(0, 30).Trim();
            i += 30;

            return MyVar;
        }
        /// <summary>
        /// Layout: a 50-char article code, then one flag char at 50 for Vendibile and one at 51 for
        /// Novita. Each flag is true only for an exact "S" after trimming, so a blank or lowercase
        /// char gives false.
        /// </summary>
        private VENDITAARTICOLI F_record_VenditaArticoli(string ss)
        {
            if (ss.Length < 10) return null;
            int i = 0;
            VENDITAARTICOLI MyVar = new VENDITAARTICOLI();
            MyVar.Articolo = ss.Substring(0, 50).Trim();
            i += 50;
            MyVar.Vendibile = (ss.Substring(i, 1).Trim() == "S");
            i += 1;
            MyVar.Novita = (ss.Substring(i, 1).Trim() == "S");
            i += 50;
            return MyVar;
        }


        /// <summary>
        /// Layout by position: customer 0–9, a single-digit day at 10, Consegnatario 11–14,
        /// NumeroGiro 15–16 and NumSeq 18–20; position 17 is not read. The day goes through
        /// Convert.ToInt32, so a blank or a letter there throws, and the line needs at least 21
        /// chars.
        /// </summary>
        private GIRICONSEGNA F_record_Giri(string ss)
        {
            //GIRICONSEGNA
            if (ss.Length < 10) return null;
            int i = 0;
            GIRICONSEGNA MyVar = new GIRICONSEGNA();
            MyVar.Cliente = ss.Substring(i, 10).Trim();
            i += 10;
            MyVar.Giorno = Convert.ToInt32(ss.Substring(i, 1).Trim());
            i += 1;
            MyVar.Consegnatario = ss.Substring(i, 4).Trim();
            MyVar.NumeroGiro = ss.Substring(15, 2).Trim();
            MyVar.NumSeq = ss.Substring(18, 3).Trim();
            return MyVar;
        }
        /// <summary>
        /// There is no length guard here: customer (20), article (30) and one enable char must all
        /// be present, so a line shorter than 51 chars throws. Each value is trimmed and then
        /// passed through SafeTrim, which drops NULs, turns '?' into 'e' and doubles apostrophes.
        /// </summary>
        private CLIENTIARTICOLIBtoB F_record_Cliart(string ss)
        {
            CLIENTIARTICOLIBtoB MyVar = new CLIENTIARTICOLIBtoB();
            int i = 0;
            MyVar.CLIENTE = SafeTrim(ss.Substring(0, 20).Trim());
            i += 20;
            MyVar.ARTICOLO = SafeTrim(ss.Substring(i, 30).Trim());
            i += 30;
            MyVar.ABILITATO = SafeTrim(ss.Substring(i, 1).Trim());
            i += 1;
            return MyVar;
        }
        /// <summary>
        /// Reads part code (10), description (30) and unit of measure (2), ending at offset 42.
        /// When the line is longer than 50 chars, a 30-char part code starting at 42 replaces the
        /// 10-char one.
        /// </summary>
        private SIAMD1 F_record_LanlenorMd1(string ss)
        {
            SIAMD1 MyVar = new SIAMD1();
            int i = 0;
            MyVar.PARTE = SafeTrim(ss.Substring(0, 10).Trim());
            i += 10;
            MyVar.DESCRIZIONE = SafeTrim(ss.Substring(i, 30).Trim());
            i += 30;
            MyVar.UM = SafeTrim(ss.Substring(i, 2).Trim());
            i += 2;
            if (ss.Length >50)
                MyVar.PARTE = SafeTrim(ss.Substring(i, 30).Trim());

            return MyVar;
        }
        /// <summary>
        /// Fixed layout: customer 0–9, part 10–19, position 20–29, warehouse 30–59, a quantity
        /// field at 60 and a 6-char date at 63. A blank position is stored as "*".
        /// </summary>
        private SIAMD3 F_record_LanlenorMd3(string ss)
        {
            SIAMD3 MyVar = new SIAMD3();
            int i = 0;
            MyVar.CLIENTE = SafeTrim(ss.Substring(0, 10).Trim());
            i += 10;
            MyVar.PARTE = SafeTrim(ss.Substring(i, 10).Trim());
            i += 10;
            MyVar.POSIZIONE = SafeTrim(ss.Substring(i, 10).Trim());
            i += 10;
            if (MyVar.POSIZIONE == "") MyVar.POSIZIONE = "*";
            MyVar.MAGAZZINO = SafeTrim(ss.Substring(i, 30).Trim());
            i += 30;
            // Quantity defaults to 1 and stays 1 whenever the five chars from offset 60 contain a
            // "*".
            MyVar.QUANTITA = 1;
            if (ss.Substring(i, 5).IndexOf("*") < 0)
            {
                // Three shapes of the quantity field are handled. "-12" takes the two digits after
                // the dash, and " -5" (dash in second place) takes the one digit after it; neither
                // is negated. Anything else parses all three chars, so " 12" gives 12.
                if (ss.Substring(i, 1) == "-")
                    MyVar.QUANTITA = Convert.ToInt32(ss.Substring(i + 1, 2).Trim());
                else
                if (ss.Substring(i + 1, 1) == "-")
                    MyVar.QUANTITA = Convert.ToInt32(ss.Substring(i + 2, 1).Trim());
                else
                    MyVar.QUANTITA = Convert.ToInt32(ss.Substring(i, 3).Trim());
            }
            // Advances past the 3-char quantity only, so the fourth and fifth chars checked for
            // "*" are the start of the date field that follows.
            i += 3;
            // If GetDateValue cannot build a date it returns an empty string, Convert.ToDateTime
            // throws, and the catch leaves DataInst at its default.
            try
            {
                MyVar.DataInst = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
            }
            i += 6;
            // Records over 80 chars carry a 30-char part code at offset 69, right after the date,
            // and it replaces the 10-char part read earlier.
            if (ss.Length > 80)
                MyVar.PARTE = SafeTrim(ss.Substring(69, 30).Trim());
            return MyVar;
        }
        /// <summary>
        /// Layout: customer 0–9, last date 10–15, first technician 16–45, next date 46–51, second
        /// technician 52–81. An unparsable date is swallowed by its catch and keeps its default,
        /// but the line must still reach 82 chars or the final Substring throws.
        /// </summary>
        private SIAMD2 F_record_LanlenorMd2(string ss)
        {
            SIAMD2 MyVar = new SIAMD2();
            int i = 0;
            MyVar.CLIENTE = SafeTrim(ss.Substring(0, 10).Trim());
            i += 10;
            try
            {
                MyVar.DATAULT = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
            }
            i += 6;
            MyVar.NOMETECNICO = SafeTrim(ss.Substring(i, 30).Trim());
            i += 30;
            try
            {
                MyVar.DATAPROX = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
            }
            i += 6;
            MyVar.NOMETECNICO2 = SafeTrim(ss.Substring(i, 30).Trim());
            i += 30;
            return MyVar;
        }

        /// <summary>
        /// Parses an empties-balance record whose customer column is 10 chars, or 6 when the
        /// application flag tested below is set. Each balance is a 9-digit magnitude followed by a
        /// one-char sign. With a 10-char customer, crates sit at 12–20 with sign at 21 and bottles
        /// at 22–30 with sign at 31, so "000000012" followed by "-" gives -12.
        /// </summary>
        private VuotiClienti F_record_LanlenorSVuo(string ss)
        {
            if (ss.Length < 10) return null;

            VuotiClienti MyVar = new VuotiClienti();
            int lung = 10;
            if (App.MyApplication.ELLELIX) lung = 6;
            int i = 0;
            MyVar.Cliente = ss.Substring(0, lung).Trim();
            i += lung;
            MyVar.Codice_vuoto = ss.Substring(i, 2).Trim();
            i += 2;
            // Convert.ToInt32 accepts surrounding spaces in the 9-char field but throws on other
            // non-digits, and with no try a malformed balance aborts the record.
            MyVar.Saldocasse = Convert.ToInt32(ss.Substring(i, 9));
            i += 9;
            if (ss.Substring(i, 1).Trim() == "-") MyVar.Saldocasse = -MyVar.Saldocasse;
            i++;
            MyVar.Saldobottiglie = Convert.ToInt32(ss.Substring(i, 9));
            i += 9;
            if (ss.Substring(i, 1).Trim() == "-") MyVar.Saldobottiglie = -MyVar.Saldobottiglie;
            i++;
            // A customer with both balances zero also gives null, so callers get null for short
            // lines and for empty balances alike.
            if (MyVar.Saldocasse == 0 && MyVar.Saldobottiglie == 0)
                MyVar = null;

            return MyVar;
        }
        /// <summary>
        /// Layout: list code 0–7, empty code 8–9, description 10–39 and bottles per crate 40–43.
        /// Four 7-char amounts follow at 44, 51, 58 and 65, each scaled by 1/10000 ("0015000" →
        /// 1.5). Every field has its own try, so a short line keeps the fields that fit; the rest
        /// fall back to 1 for bottles per crate, 0 for the two deposits and 1 for the two price
        /// fields.
        /// </summary>
        private SIALISCAU F_record_LisCau(string ss)
        {
            SIALISCAU MyVar = new SIALISCAU();
            int i = 0;
            MyVar.CODICELISTINO = ss.Substring(0, 8).Trim();
            i += 8;
            try
            {
                MyVar.CODICEVUOTO = ss.Substring(i, 2).Trim();
            }
            catch
            {
                MyVar.CODICEVUOTO = "";
            }
            i += 2;
            try
            {
                MyVar.DESCRIZIONE = ss.Substring(i, 30).Trim();
            }
            catch
            {
                MyVar.CODICEVUOTO = "";
            }
            i += 30;
            try
            {
                MyVar.BOTTPERCAS = Convert.ToInt32(SafeTrim(ss.Substring(i, 4)).Trim());
            }
            catch
            {
                MyVar.BOTTPERCAS = 1;
            }
            i += 4;
            try
            {
                // The literal offsets 44 and 51 equal the running offset here (8+2+30+4 = 44, then
                // 44+7 = 51). Moving an earlier field means changing these literals as well as i.
                MyVar.CAUZIONECASSA = Convert.ToDouble(SafeTrim(ss.Substring(44, 7)).Trim()) / 10000;
            }
            catch
            {
                MyVar.CAUZIONECASSA = 0;
            }
            i += 7;
            try
            {
                MyVar.CAUZIONEBOTTIGLIA = Convert.ToDouble(SafeTrim(ss.Substring(51, 7)).Trim()) / 10000;
            }
            catch
            {
                MyVar.CAUZIONEBOTTIGLIA = 0;
            }
            i += 7;
            try
            {
                MyVar.MERCURIALECASSA = Convert.ToDouble(SafeTrim(ss.Substring(i, 7)).Trim()) / 10000;
            }
            catch
            {
                MyVar.MERCURIALECASSA = 1;
            }
            i += 7;
            try
            {
                MyVar.MERCURIALEBOTTIGLIA = Convert.ToDouble(SafeTrim(ss.Substring(i, 7)).Trim()) / 10000;
            }
            catch
            {
                MyVar.MERCURIALEBOTTIGLIA = 1;
            }
            return MyVar;
        }

        /// <summary>
        /// Fills the same type as F_record_LisCau from a layout without a list code, so the list
        /// code is always "1" and the empty code starts at 0. Bottles per crate take 3 chars at 32,
        /// and the four amounts take 6 chars each at 35, 41, 47 and 53. They are divided by 10000
        /// and use the same fallbacks.
        /// </summary>
        private SIALISCAU F_record_SiatVuo(string ss)
        {
            SIALISCAU MyVar = new SIALISCAU();
            int i = 0;
            MyVar.CODICELISTINO = "1";
            try
            {
                MyVar.CODICEVUOTO = ss.Substring(i, 2).Trim();
            }
            catch
            {
                MyVar.CODICEVUOTO = "";
            }
            i += 2;
            try
            {
                MyVar.DESCRIZIONE = ss.Substring(i, 30).Trim();
            }
            catch
            {
                MyVar.CODICEVUOTO = "";
            }
            i += 30;
            try
            {
                MyVar.BOTTPERCAS = Convert.ToInt32(SafeTrim(ss.Substring(i, 3)).Trim());
            }
            catch
            {
                MyVar.BOTTPERCAS = 1;
            }
            i += 3;
            try
            {
                MyVar.CAUZIONECASSA = Convert.ToDouble(SafeTrim(ss.Substring(i, 6)).Trim()) / 10000;
            }
            catch
            {
                MyVar.CAUZIONECASSA = 0;
            }
            i += 6;
            try
            {
                MyVar.CAUZIONEBOTTIGLIA = Convert.ToDouble(SafeTrim(ss.Substring(i, 6)).Trim()) / 10000;
            }
            catch
            {
                MyVar.CAUZIONEBOTTIGLIA = 0;
            }
            i += 6;
            try
            {
                MyVar.MERCURIALECASSA = Convert.ToDouble(SafeTrim(ss.Substring(i, 6)).Trim()) / 10000;
            }
            catch
            {
                MyVar.MERCURIALECASSA = 1;
            }
            i += 6;
            try
            {
                MyVar.MERCURIALEBOTTIGLIA = Convert.ToDouble(SafeTrim(ss.Substring(i, 6)).Trim()) / 10000;
            }
            catch
            {
                MyVar.MERCURIALEBOTTIGLIA = 1;
            }

            return MyVar;
        }
        /// <summary>
        /// Only the type char at 0 and a 15-char article code at 1 come from the line. The validity
        /// window runs from DateTime.MinValue to 100 days after today, and the alternative article,
        /// min/max quantity and note are blanked.
        /// </summary>
        private SIANOVITA F_record_LanlenorNovita(string ss)
        {
            if (ss.Length < 10) return null;

            SIANOVITA MyVar = new SIANOVITA();
            int i = 0;
            MyVar.Tipo = ss.Substring(0, 1).Trim();
            i += 1;

            MyVar.ARTICOLO = ss.Substring(i, 15).Trim();
            i += 15;
            MyVar.DAL = DateTime.MinValue;
            MyVar.AL = DateTime.Today.AddDays(100);
            MyVar.ARTICOLO_ALT = "";
            MyVar.QTA_MIN = 0;
            MyVar.QTA_MAX = 0;
            MyVar.NOTA = "";

            return MyVar;
        }

        /// <summary>
        /// Reads range code 0–9, article 10–24 and type at 25. Stock is always 0 and the contract
        /// window defaults to the whole DateTime range. Contract data is read only from lines over
        /// 60 chars, and each later field has its own length test.
        /// </summary>
        private SIAGAMMA F_record_LanlenorGamma(string ss)
        {
            if (ss.Length < 10) return null;

            SIAGAMMA MyVar = new SIAGAMMA();
            int i = 0;
            MyVar.CodiceGamma = ss.Substring(0, 10).Trim();
            i += 10;

            MyVar.ARTICOLO = ss.Substring(i, 15).Trim();
            i += 15;
            MyVar.Giacenza = 0;

            MyVar.Tipo = ss.Substring(i, 1).Trim();
            i += 1;
            MyVar.CODICE_CONTRATTO = "";
            MyVar.DESCRIZIONE_CONTRATTO = "";
            MyVar.DAL = DateTime.MinValue;
            MyVar.AL = DateTime.MaxValue;

            if (ss.Length > 60)
            {
                // Contract code (26–40) and description (41–90) are stored untrimmed, unlike the
                // fields above.
                MyVar.CODICE_CONTRATTO = ss.Substring(i, 15);
                i += 15;

                if (ss.Length > 90) MyVar.DESCRIZIONE_CONTRATTO = ss.Substring(i, 50);
                i += 50;

                // These dates are 8 chars, so GetDateValue reads them as DDMMYYYY. "00000000"
                // means no date and keeps the MinValue/MaxValue default.
                if (ss.Length > 95 && ss.Substring(i, 8).Trim() != "00000000") MyVar.DAL = Convert.ToDateTime(GetDateValue(ss.Substring(i, 8).Trim(), false));
                i += 8;

                if (ss.Length > 106 && ss.Substring(i, 8).Trim() != "00000000") MyVar.AL = Convert.ToDateTime(GetDateValue(ss.Substring(i, 8).Trim(), false));
                

            }
            return MyVar;

        }

        /// <summary>
        /// Returns "" for null. Otherwise it copies the string, dropping NUL chars, replacing each
        /// '?' with 'e' and writing each apostrophe twice, so "l'ora?" becomes "l''orae". The
        /// builder is sized at twice the input because doubled apostrophes make the result longer.
        /// </summary>
        public string SafeTrim(string v)
        {
            int i;
            if (v == null)
                return "";
            System.Text.StringBuilder app = new System.Text.StringBuilder(v.Length * 2);
            for (i = 0; i < v.Length; i++)
            {
                if (v[i] != 0)
                {
                    if (v[i] == '?')
                        app.Append('e');
                    else
                        app.Append(v[i]);
                    if (v[i] == '\'')
                        app.Append("\'");
                }
            }
            return app.ToString();
        }
        /// <summary>
        /// Turns a fixed-width digit field into decimal text, with the last dec chars as the
        /// fraction. "001250" with dec 2 parses "0012" as 12 and appends ".50", giving "12.50".
        /// With segno true the last char is a sign, so "01234-" gives "-12.34". Any parse failure,
        /// such as a blank or non-digit integer part, returns "0".
        /// </summary>
        public string GetDecimalValue(string v, int dec, bool segno = false)
        {
            UInt64 T;
            int i = v.Length;
            System.Text.StringBuilder sb = new System.Text.StringBuilder(i + 2);
            try
            {
                if (segno)
                    i--;
                T = Convert.ToUInt64(v.Substring(0, i - dec).Trim());
                if (segno && v[i] == '-')
                    sb.Append("-");
                // Going through UInt64 strips leading zeros from the integer part; the fraction
                // digits are copied as they are.
                sb.Append(Convert.ToString(T));
                if (dec > 0)
                {
                    sb.Append("." + v.Substring(i - dec, dec).Trim());
                }
            }
            catch
            {
                return "0";
            }
            return sb.ToString();
        }
        /// <summary>
        /// Builds "yyyy-MM-dd 00:00:00" from a DDMMYY or DDMMYYYY string, or MMDD-first when
        /// reverse is true, for callers to pass to Convert.ToDateTime. The year always starts at
        /// offset 4 and is 4 chars long when the input has more than 6 chars. Example: "150324"
        /// gives year 24, which is below 80, so 2024 and "2024-03-15 00:00:00"; "150380" gives
        /// 1980.
        /// </summary>
        public string GetDateValue(string v, bool reverse = false)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(12);
            UInt32 y = 0, m = 0, g = 0;
            int k = v.Length;
            try
            {
                y = Convert.ToUInt16(v.Substring(4, k > 6 ? 4 : 2));
                m = Convert.ToUInt16(v.Substring(reverse ? 0 : 2, 2));
                g = Convert.ToUInt16(v.Substring(reverse ? 2 : 0, 2));
                if (k < 8) // is year only 2 digits
                {
                    if (y > 79)
                        y += 1900;
                    else
                        y += 2000;
                }
            }
            catch
            {
            }
            // If parsing failed or any part is zero, as with "000000", the result is an empty
            // string rather than a date.
            if (y > 0 && m > 0 && g > 0)
            {
                String sg = g.ToString();
                if (sg.Length == 1)
                    sg = "0" + sg;
                String sm = m.ToString();
                if (sm.Length == 1)
                    sm = "0" + sm;
                sb.Append(y.ToString() + "-" + sm + "-" + sg + " 00:00:00");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Expects DDMMYYYY, so "15032024" gives 15 March 2024. There is no catch, so bad text or
        /// an invalid day throws.
        /// </summary>
        public DateTime GetDateValue2(String sdata)
        {

            return new DateTime(Convert.ToInt16(sdata.Substring(4, 4)), Convert.ToInt16(sdata.Substring(2, 2)), Convert.ToInt16(sdata.Substring(0, 2)));
        }

        /// <summary>
        /// Reads the "yyyy-MM-dd" layout that GetDateValue produces, taking positions 0, 5 and 8
        /// and ignoring the separators and any time part.
        /// </summary>
        public DateTime Converti_Data(String sdata)
        {

            return new DateTime(Convert.ToInt16(sdata.Substring(0, 4)), Convert.ToInt16(sdata.Substring(5, 2)), Convert.ToInt16(sdata.Substring(8, 2)));
        }


        /// <summary>
        /// Parses YYYYMMDD, year first unlike GetDateValue2. The all-zero string is the only
        /// sentinel and maps to DateTime.MinValue; any other invalid text throws.
        /// </summary>
        private DateTime F_Convert_Data(String ss)
        {

            if (ss == "00000000")
            {
                return DateTime.MinValue;
            }

            int yy = Convert.ToInt32(ss.Substring(0, 4));
            int mm = Convert.ToInt32(ss.Substring(4, 2));
            int dd = Convert.ToInt32(ss.Substring(6, 2));

            return new DateTime(yy, mm, dd);
        }
        /// <summary>
        /// Layout: agent 0–3, two 8-char DDMMYYYY dates at 4 and 12, group 20–23, customer 24–33,
        /// name 34–133 and description 134–233. A 12-digit quantity at 234 is scaled by 1/10000
        /// ("000000125000" → 12.5). Text fields keep their padding, and nothing has a fallback, so
        /// a bad date or short line throws.
        /// </summary>
        private DIECIPIUTRE F_record_10piutre(string ss)
        {
            DIECIPIUTRE MyVar = new DIECIPIUTRE();
            int i = 0;
            MyVar.AGENTE = ss.Substring(i, 4);
            i += 4;
            MyVar.DAL = Convert.ToDateTime(GetDateValue(ss.Substring(i, 8).Trim(), false));
            i += 8;
            MyVar.AL = Convert.ToDateTime(GetDateValue(ss.Substring(i, 8).Trim(), false));
            i += 8;
            MyVar.Gruppo = ss.Substring(i, 4);
            i += 4;
            MyVar.Cliente = ss.Substring(i, 10);
            i += 10;
            MyVar.NomeCliente = ss.Substring(i, 100);
            i += 100;
            MyVar.Descrizione = ss.Substring(i, 100);
            i += 100;
            MyVar.Quantita = Convert.ToDouble(ss.Substring(i, 12)) / 10000;
            return MyVar;
        }
        /// <summary>
        /// Parses a discount record: type at 0, group 1–10, article 11–25, then 6-char start and
        /// end dates at 26 and 32. An unreadable start date becomes yesterday and an unreadable end
        /// date the day after tomorrow.
        /// </summary>
        private SCONTI F_record_Sconti(string ss)
        {
            if (ss.Length < 10) return null;
            SCONTI MyVar = new SCONTI();
            int i = 0;
            MyVar.Tipo = ss.Substring(i, 1).Trim();
            i++;
            MyVar.Gruppo = ss.Substring(i, 10).Trim();
            i += 10;
            MyVar.Codicearticolo = ss.Substring(i, 15).Trim();
            i += 15;
            try
            {
                MyVar.DataInizio = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
                MyVar.DataInizio = DateTime.Today.AddDays(-1);
            }
            i += 6;
            try
            {
                MyVar.DataFine = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
                MyVar.DataFine = DateTime.Today.AddDays(+2);
            }
            i += 6;
            try
            {
                // Four 4-char percentages at 38, 42, 46 and 50 carry two implied decimals: "1250"
                // becomes "12.50" via GetDecimalValue, then 0.125 after dividing by 100.
                // GetDecimalValue already returns "0" for non-numeric text, so these catches fire
                // when the line is too short for the Substring.
                MyVar.ScontoP1 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 2, false)) / 100;
            }
            catch
            {
                MyVar.ScontoP1 = 0;
            }
            i += 4;
            try
            {
                MyVar.ScontoP2 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 2, false)) / 100;
            }
            catch
            {
                MyVar.ScontoP2 = 0;
            }
            i += 4;
            try
            {
                MyVar.ScontoP3 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 2, false)) / 100;
            }
            catch
            {
                MyVar.ScontoP3 = 0;
            }
            i += 4;
            try
            {
                MyVar.ScontoP4 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 2, false)) / 100;
            }
            catch
            {
                MyVar.ScontoP4 = 0;
            }
            i += 4;


            try
            {
                // The value discount at 54 is 5 chars with two decimals, so "00500" becomes "5.00"
                // and then 0.05.
                MyVar.ScontoV = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 2, false)) / 100;
            }
            catch
            {
                MyVar.ScontoV = 0;
            }
            i += 5;





            // All fourteen tier values start at 0, and each read below also falls back to 0, so
            // tiers past the end of a short line stay 0.
            MyVar.OmaggiQ1 = 0;
            MyVar.OmaggiQ2 = 0;
            MyVar.OmaggiQ3 = 0;
            MyVar.OmaggiQ4 = 0;
            MyVar.OmaggiQ5 = 0;
            MyVar.OmaggiQ6 = 0;
            MyVar.OmaggiQ7 = 0;
            MyVar.ScontoQ1 = 0;
            MyVar.ScontoQ2 = 0;
            MyVar.ScontoQ3 = 0;
            MyVar.ScontoQ4 = 0;
            MyVar.ScontoQ5 = 0;
            MyVar.ScontoQ6 = 0;
            MyVar.ScontoQ7 = 0;

            try
            {
                // The first tier is read differently from the rest. It is a 6-char free-goods
                // quantity at 59 and a 3-char whole-number discount at 65, with no division by
                // 100.
                MyVar.OmaggiQ1 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 6), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ1 = 0;
            }
            i += 6;
            try
            {
                MyVar.ScontoQ1 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 3), 0, false));
            }
            catch
            {
                MyVar.ScontoQ1 = 0;
            }
            i += 3;
            //Questi 6 sono il terzo sconto - li salto ...
            i += 6;

            // The first tier ends at 68 and the next six chars are skipped, so i is already 74
            // here. The assignment pins tiers 2–7 to start at 74 whatever the first tier's widths.
            i = 74;
            try
            {
                // Tiers 2 to 7 each take a 5-char quantity with no decimals and a 4-char discount
                // divided by 100, so "1500" gives 15 and then 0.15. Tier 7 ends at offset 128.
                MyVar.OmaggiQ2 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ2 = 0;
            }
            i += 5;
            try
            {
                MyVar.ScontoQ2 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 0, false)) / 100;
            }
            catch
            {
                MyVar.ScontoQ2 = 0;
            }
            i += 4;
            try
            {
                MyVar.OmaggiQ3 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ3 = 0;
            }
            i += 5;
            try
            {
                MyVar.ScontoQ3 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 0, false)) / 100;
            }
            catch
            {
                MyVar.ScontoQ3 = 0;
            }
            i += 4;
            try
            {
                MyVar.OmaggiQ4 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ4 = 0;
            }
            i += 5;
            try
            {
                MyVar.ScontoQ4 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 0, false)) / 100;
            }
            catch
            {
                MyVar.ScontoQ4 = 0;
            }
            i += 4;
            try
            {
                MyVar.OmaggiQ5 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ5 = 0;
            }
            i += 5;
            try
            {
                MyVar.ScontoQ5 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 0, false)) / 100;
            }
            catch
            {
                MyVar.ScontoQ5 = 0;
            }
            i += 4;
            try
            {
                MyVar.OmaggiQ6 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ6 = 0;
            }
            i += 5;
            try
            {
                MyVar.ScontoQ6 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 0, false)) / 100;
            }
            catch
            {
                MyVar.ScontoQ6 = 0;
            }
            i += 4;
            try
            {
                MyVar.OmaggiQ7 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 5), 0, false));
            }
            catch
            {
                MyVar.OmaggiQ7 = 0;
            }
            i += 5;
            try
            {
                MyVar.ScontoQ7 = Convert.ToDouble(GetDecimalValue(ss.ToString().Substring(i, 4), 0, false)) / 100;
            }
            catch
            {
                MyVar.ScontoQ7 = 0;
            }
            i += 4;

            // Prices are not part of this record and start at 0.
            MyVar.Prezzo = 0;
            MyVar.Prezzonetto = 0;

            MyVar.Flagnetto = "";
            // The net flag is one char from absolute offset 125, read only when the application
            // flag tested here is set; otherwise it stays "".
            if (App.MyApplication.ValleNix)
            {
                MyVar.Flagnetto = ss.Substring(125, 1).Trim();
            }

            // FlagMerce is set only for lines longer than 134 chars; shorter lines leave it
            // unassigned.
            if (ss.Length > 134)
            {
                MyVar.FlagMerce = ss.Substring(134, 1);
            }


            return MyVar;
        }
        /// <summary>
        /// Parses an open-item record whose layout depends on company parameters. Two TIPOAZIENDA
        /// values tested together throughout, several application flags and text searched in
        /// Societa decide the widths of the customer, document number and amounts, and some
        /// absolute offsets. The type char, due date, document number, risk and payment chars
        /// always follow the customer column in that order.
        /// </summary>
        private PARTITE F_record_Partite(string ss)
        {
            if (ss.Length < 10) return null;
            PARTITE MyVar = new PARTITE();
            int i = 0;
            i = 0;
            // The customer column is 6 chars for the first pair of TIPOAZIENDA values when the
            // application flag tested with them is off, and 10 chars otherwise.
            if (((App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" && App.MyApplication.VELLAVIA == false) || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2" && App.MyApplication.VELLAVIA == false))
            {
                MyVar.Cliente = ss.Substring(i, 6).Trim();
                i += 6;
            }
            else if (App.MyApplication.Torbenor == true || App.MyApplication.Zalterel == true || App.MyApplication.ValleNix == true || App.MyApplication.Cima == true || App.MyApplication.PriveNia == true || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("BELVOLIN") >= 0)
            {
                MyVar.Cliente = ss.Substring(i, 10).Trim();
                i += 10;
            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD" || App.MyApplication.MyParametry.TIPOAZIENDA == "")
            {
                // For STANDARD or an empty type, the customer code comes from absolute offset 358,
                // yet i still advances by 10, so the type char is read at offset 10.
                MyVar.Cliente = ss.Substring(358, 10).Trim();
                i += 10;
            }
            else
            {
                MyVar.Cliente = ss.Substring(i, 10).Trim();
                i += 10;
            }
            MyVar.Tipo = ss.Substring(i, 1).Trim();
            i += 1;

            // A due date that cannot be built is skipped, leaving DataScadenza at its default.
            try
            {
                MyVar.DataScadenza = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
            }
            i += 6;

            // The document number width depends on the branch: 8 or 7 chars for the two types
            // (both advance 8), 17 when Societa contains the tested text, and 14 otherwise.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
            {
                MyVar.NumeroDoc = ss.Substring(i, 8).Trim();
                i += 8;
            }
            else if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2" && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
            {
                MyVar.NumeroDoc = ss.Substring(i, 7).Trim();
                i += 8;
            }
            else if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                MyVar.NumeroDoc = ss.Substring(i, 17).Trim();
                i += 17;
            }
            else
            {
                MyVar.NumeroDoc = ss.Substring(i, 14).Trim();
                i += 14;
            }
            MyVar.Prog = 1;

            try
            {
                MyVar.Rischio = ss.Substring(i, 1).Trim();
                // For one Societa match, a blank risk on an item already past its due date becomes
                // "3".
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DE NORVARIA") >= 0)
                {
                    if (MyVar.Rischio == "" && MyVar.DataScadenza < DateTime.Today) MyVar.Rischio = "3";
                }
            }
            catch
            {
            }

            i += 1;
            try
            {
                MyVar.Pagamento = ss.Substring(i, 1).Trim();
            }
            catch
            {
                MyVar.Pagamento = "";
            }

            i += 1;
            // Amounts are digit runs with two implied decimals followed by a sign char. They are 9
            // digits in the two-type branch without the Societa match and 13 otherwise, so
            // "000012345" then "-" gives -123.45. K keeps the signed amount because the document
            // total below uses it.
            Double K = 0;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                {
                    try
                    {
                        K = Convert.ToDouble(ss.Substring(i, 9)) / 100;
                        i += 9;
                        if (ss.Substring(i, 1) == "-") K = -K;
                        i += 1;
                        MyVar.Importo = K;
                    }
                    catch
                    {
                        // A failed parse leaves i where the amount began, so the fields that
                        // follow are read from that position; the other amount branches behave the
                        // same way.
                        K = 0;
                    }
                }
                else
                {
                    try
                    {
                        K = Convert.ToDouble(ss.Substring(i, 13)) / 100;
                        i += 13;
                        if (ss.Substring(i, 1) == "-") K = -K;
                        i += 1;
                        MyVar.Importo = K;
                    }
                    catch
                    {
                        K = 0;
                    }
                }
            }
            else
            {
                try
                {
                    K = Convert.ToDouble(ss.Substring(i, 13)) / 100;
                    i += 13;
                    if (ss.Substring(i, 1) == "-") K = -K;
                    i += 1;
                    MyVar.Importo = K;
                }
                catch
                {
                    K = 0;
                }
            }
            try
            {
                MyVar.DataDoc = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
            }
            i += 6;
            // The document total uses the same widths as the amount. In the two-type branches it
            // is negated when its own sign char is "-" or when the amount was negative.
            Double TOTALEDOCUMENTO = 0;
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                {
                    try
                    {
                        TOTALEDOCUMENTO = Convert.ToDouble(ss.Substring(i, 9)) / 100;
                        i += 9;
                        if (ss.Substring(i, 1) == "-" || K < 0) TOTALEDOCUMENTO = -TOTALEDOCUMENTO;
                        i += 1;
                        MyVar.TotaleDoc = TOTALEDOCUMENTO;
                    }
                    catch
                    {
                        TOTALEDOCUMENTO = 0;
                    }
                }
                else
                {
                    try
                    {
                        TOTALEDOCUMENTO = Convert.ToDouble(ss.Substring(i, 13)) / 100;
                        i += 13;
                        if (ss.Substring(i, 1) == "-" || K < 0) TOTALEDOCUMENTO = -TOTALEDOCUMENTO;
                        i += 1;
                        MyVar.TotaleDoc = TOTALEDOCUMENTO;
                    }
                    catch
                    {
                        TOTALEDOCUMENTO = 0;
                    }
                }
            }
            else
            {
                try
                {
                    TOTALEDOCUMENTO = Convert.ToDouble(ss.Substring(i, 13)) / 100;
                    i += 13;
                    // Here && binds tighter than ||, so the total is negated on its own "-" sign,
                    // or on a negative amount only when the application flag is set.
                    if (ss.Substring(i, 1) == "-" || K < 0 && App.MyApplication.Zalterel) TOTALEDOCUMENTO = -TOTALEDOCUMENTO;
                    i += 1;
                    MyVar.TotaleDoc = TOTALEDOCUMENTO;
                }
                catch
                {
                    TOTALEDOCUMENTO = 0;
                }
            }
            MyVar.NumeroRata = 1;
            MyVar.NumeroEffetto = "";
            //Banche O.B.
            try
            {
                // The first bank char sits at absolute offset 308, and a blank there means "C". A
                // line too short for it leaves Banca1 unset.
                if (ss.Substring(308, 1).Trim() == "") MyVar.Banca1 = "C"; else MyVar.Banca1 = ss.Substring(308, 1);
            }
            catch
            {
            }


            // In the two-type branch without the Societa match the bank is always "C". Everywhere
            // else the 9 chars from 309 are appended to the first bank char.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                {
                    try
                    {
                        MyVar.Banca1 = "C";
                    }
                    catch
                    {
                    }
                }
                else
                {
                    try
                    {
                        MyVar.Banca1 = MyVar.Banca1 + ss.Substring(309, 9);
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                try
                {
                    MyVar.Banca1 = MyVar.Banca1 + ss.Substring(309, 9);
                }
                catch
                {
                }
            }

            //Banca Competenza
            MyVar.Banca2 = "";

            // Skips 71 chars after the document total. In the two-type branch without the Societa
            // match the position is then pinned to 120, which equals 49 + 71 when both amounts
            // parsed and still holds when one did not.
            i += 71;

            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                {
                    i = 120;
                }
            }

            // The summary invoice date (6 chars) and number (8 chars) follow, and each is
            // optional.
            try
            {
                MyVar.DataFattRiepilogo = Convert.ToDateTime(GetDateValue(ss.Substring(i, 6).Trim(), false));
            }
            catch
            {
            }
            i += 6;
            try
            {
                MyVar.NumeroFattRiepilogo = ss.Substring(i, 8).Trim();
            }
            catch
            {
            }
            i += 8;

            // The agent comes from the parameters in the two-type branch without the Societa
            // match, and from 4 chars of the line otherwise.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX" || App.MyApplication.MyParametry.TIPOAZIENDA == "ELLELIX2")
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                {
                    MyVar.Agente = App.MyApplication.MyParametry.AGENTE;
                }
                else
                {
                    try
                    {
                        MyVar.Agente = ss.Substring(i, 4).Trim();
                    }
                    catch
                    {
                    }
                }
            }
            else
            {
                try
                {
                    MyVar.Agente = ss.Substring(i, 4).Trim();
                }
                catch
                {
                }
            }
            i += 4;
            // Interest, collection and cheque fields are not in the record. They start empty or
            // zero, with today's date for the interest and reduced-due dates and MinValue for the
            // collection dates.
            MyVar.GiorniRitardo = 0;
            MyVar.Interessi = 0;
            MyVar.DataInteressi = DateTime.Today;
            MyVar.DataScadRed = DateTime.Today;
            MyVar.TotaleIncasso = 0;

            //Incasso 1
            MyVar.Incasso1 = 0;
            MyVar.DataIncasso1 = DateTime.MinValue;
            MyVar.Tipoincasso1 = "";
            MyVar.Scadenzaincasso1 = DateTime.MinValue;
            MyVar.Abi1 = "";
            MyVar.Cab1 = "";
            MyVar.Nassegno1 = "";
            //Incasso 2
            MyVar.Incasso2 = 0;
            MyVar.DataIncasso2 = DateTime.MinValue;
            MyVar.Tipoincasso2 = "";
            MyVar.Scadenzaincasso2 = DateTime.MinValue;
            MyVar.Abi2 = "";
            MyVar.Cab2 = "";
            MyVar.Nassegno2 = "";
            //Ultimo Incasso
            MyVar.Incasso3 = 0;
            MyVar.DataIncasso3 = DateTime.MinValue;
            MyVar.Tipoincasso3 = "";
            MyVar.Scadenzaincasso3 = DateTime.MinValue;
            MyVar.Abi3 = "";
            MyVar.Cab3 = "";
            MyVar.Nassegno3 = "";
            MyVar.codicefat = "";
            // For STANDARD or an empty type, lines over 377 chars supply the invoice code at 358
            // and the second bank at 368. Offset 358 is the same span used as the customer code
            // above.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
            {
                if (ss.Length > 377)
                {
                    MyVar.codicefat = ss.Substring(358, 10).Trim();
                    MyVar.Banca2 = ss.Substring(368, 10).Trim();
                }
            }

            // When Societa contains the tested text, fixed offsets 361, 37 and 311 override the
            // invoice code and both banks, with no length check.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                MyVar.codicefat = ss.Substring(361, 10).Trim();
                MyVar.Banca2 = ss.Substring(37, 10).Trim();
                MyVar.Banca1 = ss.Substring(311, 10).Trim();
            }

            // For another Societa match, lines of at least 398 chars replace the document number
            // with 17 chars from offset 378.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("LINEA BIANCA") >= 0)
            {
                if (ss.Length >= 398)
                    MyVar.NumeroDoc = ss.Substring(378, 17).Trim();
            }
            return MyVar;
        }

        /// <summary>
        /// Layout: list code 0–9, article 10–24 and a 10-char price with four implied decimals
        /// ("0000012500" → 1.25). Two 14-char quantities follow, from and to, each with three
        /// implied decimals ("00000000005000" → 5). The method is static and uses no instance
        /// helper, and a blank or short field throws.
        /// </summary>
        private static SIALISQUANTITA F_record_ListiniQTALinea(string ss)
        {
            int i = 0;
            SIALISQUANTITA MyVar = new SIALISQUANTITA();
            MyVar.CODICELISTINO = ss.Substring(0, 10).Trim();
            i += 10;
            MyVar.ARTICOLO = ss.Substring(i, 15).Trim();
            i += 15;
            MyVar.PREZZO = Convert.ToDouble(ss.Substring(i, 10).Trim()) / 10000;
            i += 10;
            MyVar.DAQUANTITA = Convert.ToDouble(ss.Substring(i, 14).Trim()) / 1000;
            i += 14;
            MyVar.AQUANTITA = Convert.ToDouble(ss.Substring(i, 14).Trim()) / 1000;
            i += 14;
            return MyVar;
        }
    }
}
