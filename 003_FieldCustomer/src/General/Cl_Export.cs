/*
 * Turns stored sales orders into fixed-width text records, appends them to export files in a given
 * folder, and then moves the exported orders into history tables. Esporta_Ordini reads order lines
 * joined with their header, customer and article. It passes each row to Scrivi_riga, which
 * assembles one record column by column from the Formatta* and f_* padding helpers, and writes
 * line, gift, shipping-charge, header and note records to separate files. Flags and parameters on
 * App.MyApplication, together with the Societa company name, change widths and optional columns,
 * so the same row can give records of different layouts. Storicizza_Ordine and the end of
 * Esporta_Ordini copy transmitted orders into the *_Sto tables before deleting them, and
 * Esporta_Versione appends a version stamp line.
 */
using System;
using System.IO;
using System.Text;
using SQLite;
using System.Collections.Generic;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    /// <summary>
    /// Has only static members and is used without instances; most helpers return text sized to an
    /// exact column width, so a record's layout depends on every field keeping its width.
    /// </summary>
    public class Cl_Export
    {

        #region Routine Formattazione campo per fisso
        /// <summary>
        /// Fits text into exactly len characters. Longer text keeps its first len characters and
        /// shorter text is padded on the right with spaces, so ("AB", 4) gives "AB  " and
        /// ("ABCDEF", 4) gives "ABCD". Alphanumeric columns of the export records go through here.
        /// </summary>
        public static string Formattastringa(string stringa, int len)
        {
            // A null value is treated as empty and so comes back as len spaces.
            if (stringa == null)
            {
                stringa = "";
            }
            StringBuilder miastringa = new StringBuilder(len);
            miastringa.Length = 0;
            try
            {
                if (stringa.Length > len)
                {
                    miastringa.Append(stringa.Substring(0, len));
                }
                else
                {
                    miastringa.Append(stringa);
                    // Right padding keeps text left-aligned in its column.
                    while (miastringa.Length < len)
                        miastringa.Append(" ");
                }
            }
            catch
            {

            }
            return miastringa.ToString();
        }
        /// <summary>
        /// Builds a six-character ddMMyy date. The text is parsed only to check it and to read the
        /// year, while day and month are copied from positions 0-1 and 3-4 of the input. The input
        /// must therefore start with a two-digit day, one separator and a two-digit month, e.g.
        /// "25/12/2023 10:00:00" gives "25" + "12" + "23" = "251223".
        /// </summary>
        public static string FormattaDataGGMMAA(string stringadata)
        {
            int anno = 0;
            try
            {
                DateTime data = Convert.ToDateTime(stringadata);
                anno = data.Year;
                // A four-digit year keeps its last two digits; a year below 1000 has a shorter
                // text and keeps its first two characters instead.
                if (anno.ToString().Length == 4)
                    return stringadata.Substring(0, 2) + stringadata.Substring(3, 2) + anno.ToString().Substring(2, 2);
                else
                    return stringadata.Substring(0, 2) + stringadata.Substring(3, 2) + anno.ToString().Substring(0, 2);
            }
            catch
            {
                // Null, unparsable or too-short text yields six spaces, so the date column keeps
                // its width.
                return "      ";
            }
        }

        /// <summary>
        /// Computes a margin for one row and encodes it as digits without a decimal point, followed
        /// by a sign and zero-padded to ilen characters. With tipo 0 the revenue is the list price
        /// times ordered plus gift quantity, net of three cascaded list discounts unless lordo is
        /// true; any other tipo uses Totale_Riga. perc asks for a percentage of revenue instead of
        /// revenue minus cost.
        /// </summary>
        private static string f_marg_riga(EXPORT_ORDINI tabtesord, int tipo, bool perc, int ilen, bool lordo)
        {
            decimal MargLordo;
            MargLordo = 0;
            decimal costomerce;
            costomerce = 0;
            try
            {
                // Merchandise cost is COSTOPZ times the ordered quantity plus the gift quantity
                // times QxC_ordine; if the conversion throws, the cost stays 0.
                costomerce = Convert.ToDecimal(tabtesord.COSTOPZ * tabtesord.Quantita_ordine + tabtesord.Quantita_Omaggio_ordine * tabtesord.QxC_ordine);
            }
            catch
            {

            }
            if (tipo == 0)
            {
                try
                {
                    MargLordo = Convert.ToDecimal(tabtesord.PrezzoListino);
                    if (lordo == false)
                    {
                        // The discounts cascade: the first applies to the list price and the
                        // second and third to the running result. For example, price 100 with 10,
                        // 5 and 0 gives 90, then 85.5, then 85.5.
                        MargLordo = MargLordo - (Convert.ToDecimal(tabtesord.PrezzoListino) * (Convert.ToDecimal(tabtesord.ScontoListino1) / 100));
                        MargLordo = MargLordo - (MargLordo * (Convert.ToDecimal(tabtesord.ScontoListino2) / 100));
                        MargLordo = MargLordo - (MargLordo * (Convert.ToDecimal(tabtesord.ScontoListino3) / 100));
                    }
                    MargLordo = MargLordo * (Convert.ToDecimal(tabtesord.Quantita_ordine) + Convert.ToDecimal(tabtesord.Quantita_Omaggio_ordine));
                    // Only when Zalterel is set and the piece weight is positive is the value
                    // scaled further by weight and QxC_ordine.
                    if (Convert.ToDecimal(tabtesord.PesoPezzo) > 0 && App.MyApplication.Zalterel)
                        MargLordo = MargLordo * Convert.ToDecimal(tabtesord.PesoPezzo) * Convert.ToDecimal(tabtesord.QxC_ordine);
                }
                catch
                {
                }
            }
            else
            {
                // Any other tipo takes the stored line total as revenue; a failed conversion
                // leaves 0.
                try
                {
                    MargLordo = Convert.ToDecimal(tabtesord.Totale_Riga);
                }
                catch
                {
                }
            }

            if (perc)
            {
                // Zero revenue yields 0 instead of a division by zero. Example: revenue 200 and
                // cost 150 give (200-150)/200*100 = 25.
                MargLordo = MargLordo == 0 ? 0 : ((MargLordo - costomerce) / MargLordo) * 100;
            }
            else
            {
                MargLordo = MargLordo - costomerce;
            }
            // The absolute value is printed with two decimals and both separator characters
            // removed, so 25 becomes "2500" and the last two digits are hundredths.
            string MargLordo_ST = string.Format("{0:F2}", System.Math.Abs(MargLordo));
            MargLordo_ST = MargLordo_ST.Replace(",", "");
            MargLordo_ST = MargLordo_ST.Replace(".", "");
            // At most ilen-1 digits remain, to leave room for the sign; truncation keeps the
            // leading digits, so an overlong value loses its low-order digits.
            if (MargLordo_ST.Length > ilen - 1)
            {
                MargLordo_ST = MargLordo_ST.Substring(0, ilen - 1);
            }
            // Only a strictly positive value gets '+'; zero and negatives get '-'.
            if (MargLordo > 0)
            {
                MargLordo_ST = MargLordo_ST + "+";
            }
            else
            {
                MargLordo_ST = MargLordo_ST + "-";
            }
            // Example with ilen 9: "2500" + "+" gives "2500+", which is padded to "00002500+".
            while (MargLordo_ST.Length < ilen)
            {
                MargLordo_ST = "0" + MargLordo_ST;
            }
            return MargLordo_ST;
        }
        /// <summary>
        /// Encodes a coordinate in 21 characters: sixteen fixed decimals with the separator
        /// removed, a trailing sign, and leading zeros. A coordinate with a two-digit integer part
        /// gives 2 + 16 digits plus the sign, 19 characters, padded with two leading zeros.
        /// </summary>
        public static string f_formatta_GPS(double val)
        {
            string x = string.Format("{0:F16}", val);
            x = x.Replace(",", "");
            x = x.Replace(".", "");
            // Only values above zero get '+'; zero gets '-'.
            if (val > 0)
                x = x + "+";
            else
                x = x + "-";
            while (x.Length < 21)
            {
                x = "0" + x;
            }
            // An overlong result is cut to 20 characters and ends with '+', keeping the
            // 21-character width.
            if (x.Length > 21)
            { x = x.Substring(0, 20) + "+"; }

            return x;
        }
        /// <summary>
        /// Works like FormattaDataGGMMAA but with a four-digit year, giving ddMMyyyy. For example
        /// "25/12/2023" gives "25122023", and a year text shorter than four digits gets "20" in
        /// front of it.
        /// </summary>
        public static string FormattaDataGGMMAAAA(string stringadata)
        {
            int anno = 0;
            try
            {
                DateTime data = Convert.ToDateTime(stringadata);
                anno = data.Year;
                if (anno.ToString().Length == 4)
                    return stringadata.Substring(0, 2) + stringadata.Substring(3, 2) + anno.ToString();
                else
                    return stringadata.Substring(0, 2) + stringadata.Substring(3, 2) + "20" + anno.ToString();
            }
            catch
            {
                // Parse or substring failures return six spaces, the same blank as the
                // six-character variant.
                return "      ";
            }
        }

        /// <summary>
        /// Writes an unsigned price as digits only, with App.MyApplication.Decimali implied
        /// decimals and zero-padded on the left to lun characters. Blank input counts as zero and
        /// negatives lose their sign. Example with Decimali 2 and a comma decimal separator: "12,5"
        /// becomes "12,50", then "1250", then "001250" for lun 6.
        /// </summary>
        public static string Formattaprezzo(string valore, int lun)
        {
            decimal myvalore;
            string valoreRet;
            try
            {
                // A null value throws on Trim and falls to the catch, which returns lun zeros.
                if (valore.Trim() == "")
                {
                    valore = "0";
                }
                myvalore = Convert.ToDecimal(valore);
                if (myvalore < 0)
                {
                    myvalore = -myvalore;
                }
                valore = string.Format("{0:f" + App.MyApplication.Decimali + "}", myvalore);
                // Only a comma separator is removed here, by joining the digits on either side of
                // it.
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                // A value longer than lun keeps its leading characters, so low-order digits are
                // dropped and the column is not widened.
                if (valore.Length > lun)
                {
                    valore = valore.Substring(0, lun);
                }
                else
                {
                    while (valore.Length < lun)
                    {
                        valore = "0" + valore;
                    }
                }
            }
            catch
            {
                // Any failure, including unparsable text, gives exactly lun zeros: "0" plus lun-1
                // more.
                valore = "0";
                for (int i = 1; i < lun; i++)
                {
                    valore = "0" + valore;
                }
            }

            // Final cap so the result is never longer than lun characters.
            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            valoreRet = valore;
            return valoreRet;
        }

        /// <summary>
        /// Works like Formattaprezzo but always uses two implied decimals instead of
        /// App.MyApplication.Decimali. Blank, negative, overlong and failing input are handled the
        /// same way.
        /// </summary>
        public static string Formattaprezzo_ixvinia(string valore, int lun)
        {
            decimal myvalore;
            try
            {
                if (valore.Trim() == "")
                {
                    valore = "0";
                }
                myvalore = Convert.ToDecimal(valore);
                if (myvalore < 0)
                {
                    myvalore = -myvalore;
                }
                valore = string.Format("{0:f2}", myvalore);
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                if (valore.Length > lun)
                {
                    valore = valore.Substring(0, lun);
                }
                else
                {
                    while (valore.Length < lun)
                    {
                        valore = "0" + valore;
                    }
                }
            }
            catch
            {
                valore = "0";
                for (int i = 1; i < lun; i++)
                {
                    valore = "0" + valore;
                }
            }

            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            return valore;
        }

        /// <summary>
        /// Formats a signed value with three implied decimals, zero-padded to lun. Unlike
        /// Formattaprezzo, the input text is first cut to six characters, and a negative value
        /// keeps its minus character. Example with a comma separator: "2,5" becomes "2,500", then
        /// "2500", then "0002500" for lun 7.
        /// </summary>
        public static string Formattaprezzo3(string valore, int lun)
        {
            decimal myvalore;
            try
            {
                // Because the text is cut before parsing, "1,2345678" is read as "1,2345".
                if (valore.Length > 6)
                {
                    valore = valore.Substring(0, 6);
                }

                // Blank text counts as zero; a null value throws on Length and gives lun zeros
                // through the catch.
                if (valore.Trim() == "")
                {
                    valore = "0";
                }
                myvalore = Convert.ToDecimal(valore);
                valore = string.Format("{0:f3}", myvalore);
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                if (valore.Length > lun)
                {
                    valore = valore.Substring(0, lun);
                }
                else
                {
                    while (valore.Length < lun)
                    {
                        valore = "0" + valore;
                    }
                }
            }
            catch
            {
                valore = "0";
                for (int i = 1; i < lun; i++)
                {
                    valore = "0" + valore;
                }
            }

            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            return valore;
        }

        /// <summary>
        /// Formats a quantity with four implied decimals, zero-padded on the left and capped at lun
        /// characters. Empty text is not mapped to zero: it fails to convert and yields lun zeros,
        /// which is how Scrivi_riga gets a zero column from an empty string. Example with a comma
        /// separator: "3" becomes "3,0000", then "30000", then "00030000" for lun 8.
        /// </summary>
        public static string Formattaquantita(string valore, int lun)
        {
            decimal myvalore;
            try
            {
                myvalore = Convert.ToDecimal(valore);
                valore = string.Format("{0:f4}", myvalore);
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                while (valore.Length < lun)
                {
                    valore = "0" + valore;
                }

            }
            catch
            {
                valore = "0";
                for (int i = 1; i < lun; i++)
                {
                    valore = "0" + valore;
                }
            }


            // Truncation keeps the leading characters. With lun 8, "12345,5" becomes "123455000"
            // and then "12345500", losing its last digit.
            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            return valore;
        }
        /// <summary>
        /// Formats a discount through Formattasconti at width 4 and keeps its first lun characters.
        /// With lun 2, 12.5 becomes "1250" and then "12", the whole percentage without decimals, as
        /// long as it is below 100.
        /// </summary>
        public static string Formattasconti2dec(string valore, int lun)
        {
            valore = Formattasconti(valore, 4);

            if (valore.Length > lun)
                valore = valore.Substring(0, lun);

            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            return valore;
        }
        /// <summary>
        /// Left-pads text with zeros to lun characters and cuts it to its first lun characters,
        /// without any numeric parsing, so "123" with lun 7 becomes "0000123". A null value appends
        /// nothing and comes back as lun zeros.
        /// </summary>
        public static string Formattanumero(string valore, int lun)
        {
            StringBuilder miastringa = new StringBuilder(300);
            miastringa.Length = 0;
            miastringa.Append(valore);
            try
            {
                while (miastringa.Length < lun)
                {
                    miastringa.Insert(0, "0");
                }

            }
            catch
            {
                miastringa.Append("0");
                for (int i = 1; i < lun; i++)
                {
                    miastringa.Insert(0, "0");
                }
            }
            // Text longer than lun is cut from the end, keeping its leading characters.
            if (miastringa.Length > lun)
            {
                miastringa.Length = lun;
            }
            return miastringa.ToString();
        }
        /// <summary>
        /// Left-pads with zeros to at least two characters, so "7" gives "07"; longer text is
        /// returned unchanged. Day, month, hour and minute parts of the timestamps go through here.
        /// </summary>
        public static string f_2(string ss)
        {
            while (ss.Length < 2)
            {
                ss = "0" + ss;
            }
            return ss;
        }
        /// <summary>
        /// Three-character counterpart of f_2: "7" gives "007".
        /// </summary>
        public static string f_3(string ss)
        {
            while (ss.Length < 3)
            {
                ss = "0" + ss;
            }
            return ss;
        }
        /// <summary>
        /// Shortens a four-character year to its last two characters only when ilen is 2, so "2024"
        /// gives "24"; any other input comes back unchanged.
        /// </summary>
        public static string f_anno(string sanno, int ilen)
        {
            if (sanno.Length == 4 && ilen == 2)
            {
                return sanno.Substring(2, 2);
            }
            else
            {
                return sanno;
            }
        }
        /// <summary>
        /// Zero-pads an integer to at least ilen digits, e.g. (42, 8) gives "00000042". It never
        /// truncates, so a number with more digits widens the field.
        /// </summary>
        private static string formatta_num(int val, int ilen)
        {
            string ritorno = val.ToString();
            while (ritorno.Length < ilen)
            {
                ritorno = "0" + ritorno;
            }
            return ritorno;

        }
        /// <summary>
        /// Keeps only the last non-blank character of the code and zero-pads it to ten characters,
        /// so "AB12" gives "0000000002". An empty or all-blank code gives ten zeros.
        /// </summary>
        private static string f_aziendaRos(string scodice)
        {
            scodice = scodice.TrimEnd();
            if (scodice.Length > 0)
            {
                scodice = scodice.Substring(scodice.Length - 1, 1);
            }
            while (scodice.Length < 10)
            {
                scodice = "0" + scodice;
            }
            return scodice;
        }
        /// <summary>
        /// Drops every CR and LF so a multi-line note fits on one record line; other characters,
        /// tabs included, are kept.
        /// </summary>
        public static string f_nota(string ss)
        {
            //rimuove gli a capo
            string ritorno = "";
            for (int ii = 0; ii <= ss.Length - 1; ii++)
            {
                if (ss[ii] != '\n' && ss[ii] != '\r')
                {
                    ritorno += ss[ii];
                }
            }
            return ritorno;
        }
        /// <summary>
        /// Each CR and each LF becomes its own '|', so a CRLF pair yields "||" and the line breaks
        /// of the note stay visible in a single record.
        /// </summary>
        public static string f_nota_Talriro(string ss)
        {
            //rimuove gli a capo e li sostituisce con |
            string ritorno = "";
            for (int ii = 0; ii <= ss.Length - 1; ii++)
            {
                if (ss[ii] != '\n' && ss[ii] != '\r')
                {
                    ritorno += ss[ii];
                }
                else
                {
                    ritorno += "|";
                }
            }
            return ritorno;
        }
        /// <summary>
        /// Formats a discount as an unsigned value with two implied decimals, zero-padded and
        /// capped at lun characters. With a comma separator, 5 becomes "5,00", then "500", then
        /// "0500" for lun 4, while 100 gives "10000" and is cut to "1000". Callers that need the
        /// sign add it themselves, as Scrivi_riga does for the cash discount.
        /// </summary>
        public static string Formattasconti(string valore, int lun)
        {
            decimal myvalore;
            StringBuilder miastringa = new StringBuilder(300);
            miastringa.Length = 0;
            string valoreRet;
            try
            {
                myvalore = Convert.ToDecimal(valore);
                if (myvalore < 0)
                {
                    myvalore = -myvalore;
                }
                valore = string.Format("{0:f2}", myvalore);
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                miastringa.Append(valore);
                while (miastringa.Length < lun)
                {
                    miastringa.Insert(0, "0");
                }

            }
            catch
            {
                // Conversion fails before anything is appended, so this path yields lun zeros.
                miastringa.Append("0");
                for (int i = 1; i < lun; i++)
                {
                    miastringa.Insert(0, "0");
                }
            }

            valore = miastringa.ToString();

            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            valoreRet = valore;
            return valoreRet;
        }
        /// <summary>
        /// One-decimal variant of Formattasconti: 12.5 becomes "12,5", then "125", then "0125" for
        /// lun 4.
        /// </summary>
        public static string Formattasconti3(string valore, int lun)
        {
            decimal myvalore;
            StringBuilder miastringa = new StringBuilder(300);
            miastringa.Length = 0;
            string valoreRet;
            try
            {
                myvalore = Convert.ToDecimal(valore);
                if (myvalore < 0)
                {
                    myvalore = -myvalore;
                }
                valore = string.Format("{0:f1}", myvalore);
                if (valore.IndexOf(",") >= 0)
                {
                    valore = valore.Substring(0, valore.IndexOf(",")) + valore.Substring(valore.IndexOf(",") + 1, valore.Length - valore.IndexOf(",") - 1);
                }
                miastringa.Append(valore);
                while (miastringa.Length < lun)
                {
                    miastringa.Insert(0, "0");
                }

            }
            catch
            {
                miastringa.Append("0");
                for (int i = 1; i < lun; i++)
                {
                    miastringa.Insert(0, "0");
                }
            }

            valore = miastringa.ToString();

            if (valore.Length > lun)
            {
                valore = valore.Substring(0, lun);
            }
            valoreRet = valore;
            return valoreRet;
        }
        #endregion

        #region formattaglio del file per Cliente
        /// <summary>
        /// Returns zero for every row; Scrivi_riga assigns it to the quantity when Opera_Keys is
        /// set.
        /// </summary>
        private static int F_TotqtaVariante(EXPORT_ORDINI _tabtesord)
        {
            return 0;
        }
        /// <summary>
        /// Builds one fixed-width order-line record from a joined row, appending each field in
        /// column order to miastringa and returning the result. omabors switches the quantity
        /// columns to gift quantities and Omaggioborsellino for the extra gift records written by
        /// Esporta_Ordini. The Zalterel argument enables conversion of quantities by piece weight
        /// or carton size. iriga is written as the line number, and App.MyApplication flags and the
        /// Societa name pick widths and optional columns; some configurations return early with a
        /// shorter record.
        /// </summary>
        private static string Scrivi_riga(EXPORT_ORDINI tabtesord, ref StringBuilder miastringa, bool omabors, bool Zalterel, bool scrivitestata, ref StringBuilder stringa_testata, int iriga, int iprogre)
        {
            // The caller passes the same builder for every row, so it is emptied before the new
            // record is built.
            miastringa.Length = 0;

            string scontocassa = "";

            scontocassa = "0000";
            // The cash discount is formatted unsigned, and a negative source then has its first
            // digit replaced with '-': -2.5 gives "0250" and then "-250", still four characters.
            scontocassa = Formattasconti(tabtesord.scontocassa_ord.ToString().Trim(), 4);
            if (scontocassa.Length > 1)
            {
                if (Convert.ToDouble(tabtesord.scontocassa_ord.ToString()) < 0)
                {
                    scontocassa = "-" + scontocassa.Substring(1, scontocassa.Length - 1);
                }
            }
            string miaNAZIONEDEST = App.MyApplication.MyParametry.AGENTE;
            // Width of the customer code and delivery zone columns: 10 by default and 6 for the
            // listed flag combinations. It is reassigned further down, where it becomes the width
            // of the price-list code.
            var lencod = 10;
            if (App.MyApplication.ELLELIX && App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") < 0 || App.MyApplication.ELLELIX2 || App.MyApplication.VALDATEC)
            {
                lencod = 6;
            }
            // Record prefix: the constant "010", the terminal code in three characters, then the
            // delivery date as ddMMyy.
            miastringa.Append("010");
            miastringa.Append(Formattastringa(App.MyApplication.MyParametry.TERMINALE, 3));

            string data = FormattaDataGGMMAA(tabtesord.Data_Consegna.ToString());
            data = Formattastringa(data, 6);
            miastringa.Append(data);
            string UV = tabtesord.UV_ordine.Trim();

            // ELLELIX2 writes the customer code as six zero-padded characters. For a customer with
            // Stato_cli "N", the first character is dropped first, so "N123" becomes "000123".
            if (App.MyApplication.ELLELIX2)
            {
                if (tabtesord.Stato_cli == "N")
                {
                    miastringa.Append(tabtesord.Codice_Cliente == null ? "000000" : tabtesord.Codice_Cliente.Trim().Substring(1, tabtesord.Codice_Cliente.Trim().Length - 1).PadLeft(6, '0'));
                }
                else
                {
                    miastringa.Append(tabtesord.Codice_Cliente == null ? "000000" : tabtesord.Codice_Cliente.ToString().Trim().PadLeft(6, '0'));
                }
            }
            else
            {
                // Under Zalterel or Opera_Keys, a customer with Stato_cli "N" gets a blank code
                // column of lencod width.
                if ((App.MyApplication.Zalterel || App.MyApplication.Opera_Keys) && tabtesord.Stato_cli.ToString() == "N")
                {
                    miastringa.Append(Formattastringa("", lencod));
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.Codice_Cliente == null ? "" : tabtesord.Codice_Cliente.Trim(), lencod));
                }
            }
            // Article code in 15 characters, unit price in 6, first discount in 4, second discount
            // as two integer digits, then a zero price placeholder of five characters.
            miastringa.Append(Formattastringa(tabtesord.Codice_Articolo_ordine == null ? "" : tabtesord.Codice_Articolo_ordine.Trim(), 15));

            miastringa.Append(Formattaprezzo(tabtesord.Prezzo_Unitario_ordine.ToString(), 6));
            // Opera_Keys puts scontobors in the first discount column in place of scontoP1_ordine.
            if (App.MyApplication.Opera_Keys)
            {
                miastringa.Append(Formattasconti(tabtesord.scontobors.ToString().Trim(), 4));
            }
            else
            {
                miastringa.Append(Formattasconti(tabtesord.scontoP1_ordine.ToString().Trim(), 4));
            }

            miastringa.Append(Formattasconti2dec(tabtesord.scontoP2_ordine.ToString().Trim(), 2));
            miastringa.Append(Formattaprezzo("0", 5));
            // First quantity column: the ordered quantity for normal records, the gift quantity
            // for omabors records under Zalterel or Opera_Keys, and zero for omabors records
            // otherwise.
            double qta = 0;
            if (omabors == false)
            {
                qta = tabtesord.Quantita_ordine;
            }
            if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
            {
                if (omabors == true)
                {
                    qta = tabtesord.Quantita_Omaggio_ordine;
                }
            }
            // qtaTstr keeps the integer quantity before weight or carton conversion.
            // Convert.ToInt32 rounds to the nearest integer with halves to even, so 2.5 gives 2.
            int qtaTstr = Convert.ToInt32(qta);
            // With FlagPeso "S" and a positive piece weight, the quantity becomes a weight; with
            // unit "C" it becomes pieces through QxcC, so 3 cartons of 12 give 36.
            if (Zalterel || App.MyApplication.Opera_Keys)
            {
                if (tabtesord.FlagPeso == "S")
                {
                    if (tabtesord.PesoPezzo > 0)
                        qta = qta * tabtesord.PesoPezzo;
                }
                else if (UV == "C")
                {
                    qta = qta * tabtesord.QxcC;
                }
                if (App.MyApplication.Opera_Keys)
                {
                    qta = F_TotqtaVariante(tabtesord);
                }
            }
            // A negative quantity writes '-' and then its magnitude one position narrower, so
            // signed and unsigned values take the same width: in the default layout '-' plus 7
            // characters against 8.
            try
            {
                if (Convert.ToDecimal(qta) < 0)
                {
                    miastringa.Append("-");
                    if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                    {
                        miastringa.Append(formatta_num((int)qta, 4));
                    }
                    else if (App.MyApplication.ELLELIX2)
                    {
                        miastringa.Append(formatta_num(qtaTstr, 3));
                    }
                    else
                    {
                        // The leading '-' of the number text is stripped before formatting, since
                        // the sign has already been written.
                        miastringa.Append(Formattaquantita(qta.ToString().Substring(1, qta.ToString().Length - 1), 7));
                    }
                }
                else
                {
                    if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                    {
                        miastringa.Append(formatta_num((int)qta, 4));
                    }
                    else if (App.MyApplication.ELLELIX2)
                    {
                        miastringa.Append(formatta_num(qtaTstr, 4));
                    }
                    else
                    {
                        miastringa.Append(Formattaquantita(qta.ToString(), 8));
                    }
                }
            }
            catch
            {
                // On any failure the column is filled with eight zeros.
                miastringa.Append("00000000");
            }
            qta = 0;
            // Second quantity column: the gift quantity for normal records or Omaggioborsellino
            // for omabors records; a failed conversion leaves 0.
            try
            {
                if (omabors == false)
                {
                    qta = Convert.ToDouble(tabtesord.Quantita_Omaggio_ordine.ToString());
                }
                else
                {
                    qta = Convert.ToDouble(tabtesord.Omaggioborsellino.ToString());
                }
            }
            catch
            { }
            // qtaTot is the integer gift quantity before conversion, later scaled by carton or
            // cluster size; qta then gets the same weight or carton conversion as the first
            // quantity.
            int qtaTot = Convert.ToInt32(qta);
            if (Zalterel || App.MyApplication.Opera_Keys)
            {
                if (tabtesord.FlagPeso == "S")
                {
                    if (tabtesord.PesoPezzo > 0)
                        qta = qta * tabtesord.PesoPezzo;
                }
                else if (UV == "C")
                {
                    qta = qta * tabtesord.QxcC;
                }
            }

            // Same sign handling as the first quantity: '-' plus 6 characters against 7 unsigned
            // in the default layout.
            try
            {
                if (Convert.ToDouble(qta) < 0)
                {
                    miastringa.Append("-");
                    if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                    {
                        miastringa.Append(formatta_num((int)qta, 3));
                    }
                    else if (App.MyApplication.ELLELIX2)
                    {
                        miastringa.Append(Formattaquantita(qta.ToString().Substring(1, qta.ToString().Length - 1), 2));
                    }
                    else
                    {
                        miastringa.Append(Formattaquantita(qta.ToString().Substring(1, qta.ToString().Length - 1), 6));
                    }
                }
                else
                {
                    if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                    {
                        miastringa.Append(formatta_num((int)qta, 3));
                    }
                    else if (App.MyApplication.ELLELIX2)
                    {
                        miastringa.Append(Formattaquantita(qta.ToString(), 3));
                    }
                    else
                    {
                        miastringa.Append(Formattaquantita(qta.ToString(), 7));
                    }
                }
            }
            catch
            {
                // On failure the gift column is filled with seven zeros.
                miastringa.Append("0000000");
            }
            try
            {
                // Only the first character of Numero_Consegna is kept; a null value throws on
                // Trim, and "1" is written instead.
                miastringa.Append(Formattastringa(tabtesord.Numero_Consegna.Trim(), 1));
            }
            catch
            {
                miastringa.Append("1");
            }
            try
            {
                // Unit-of-measure marker. Carton units write a space and cluster units write "K",
                // and both also scale qtaTstr and qtaTot by units per carton or per cluster, so 2
                // cartons with QxcC 6 make qtaTstr 12. Under Zalterel or Opera_Keys, or for any
                // other unit, "B" is written and nothing is scaled.
                if ((UV == "C" || UV == "2") && !App.MyApplication.Zalterel && !App.MyApplication.Opera_Keys)
                {
                    miastringa.Append(" ");
                    qtaTstr = qtaTstr * (int)tabtesord.QxcC;
                    qtaTot = qtaTot * (int)tabtesord.QxcC;
                }
                else if ((UV == "K" || UV == "3") && !App.MyApplication.Zalterel && !App.MyApplication.Opera_Keys)
                {
                    miastringa.Append("K");
                    qtaTstr = qtaTstr * tabtesord.QxCCluster;
                    qtaTot = qtaTot * tabtesord.QxCCluster;
                }
                else
                {
                    miastringa.Append("B");
                }
            }
            catch
            {
                miastringa.Append(" ");
            }
            // One company name gets a fixed block here. When ELLELIX2 is off, the record gets a
            // space, a two-character document-type marker, a gift marker and a six-character
            // document number. With ELLELIX2 on and no company match, nothing is written here.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                miastringa.Append("  1      ");
            }
            else if (App.MyApplication.ELLELIX2 == false)
            {
                miastringa.Append(" ");
                // Under this flag, order type "D" writes "D" here and later its document number
                // padded to six digits; other types leave both blank.
                if (App.MyApplication.Rossetto)
                {
                    if (tabtesord.tipoordine.Trim() == "D")
                    {
                        miastringa.Append("D");
                    }
                    else
                    {
                        miastringa.Append(" ");
                    }
                    miastringa.Append(" ");
                }
                else if (tabtesord.flagprovvigione1_ordine == "C" && App.MyApplication.MyParametry.FatturatoCorrispettivo)
                {
                    // "5 " marks rows with commission flag "C" when FatturatoCorrispettivo is set.
                    miastringa.Append("5 ");
                }
                else
                {
                    miastringa.Append("  ");
                }

                // OmaggioQ5 equal to 1 writes '-' in this column, otherwise a space.
                if (tabtesord.OmaggioQ5.ToString() == "1")
                {
                    miastringa.Append("-");
                }
                else
                {
                    miastringa.Append(" ");
                }
                if (App.MyApplication.Rossetto)
                {
                    if (tabtesord.tipoordine.Trim() == "D")
                    {
                        miastringa.Append(tabtesord.NUMERODOCUMENTO.ToString().PadLeft(6, '0'));
                    }
                    else
                    {
                        miastringa.Append("      ");
                    }
                }
                else
                {
                    miastringa.Append("      ");
                }
            }

            // Cash discount in four characters, two spaces, the row note without line breaks in 40
            // characters, and then the registration time as HH:mm.
            miastringa.Append(scontocassa);
            miastringa.Append("  ");
            miastringa.Append(Formattastringa(f_nota(tabtesord.Notariga.Trim()), 40));
            try
            {
                miastringa.Append(f_2(tabtesord.Data_Registrazione.Hour.ToString()) + ":" + f_2(tabtesord.Data_Registrazione.Minute.ToString()));
            }
            catch
            {
                // If reading the time throws, "00:00" keeps the five-character width.
                miastringa.Append("00:00");
            }
            // Order date as ddMMyy.
            data = FormattaDataGGMMAA(tabtesord.Data_Ordine.ToString().Trim());
            data = Formattastringa(data, 6);
            miastringa.Append(data);
            // For two company names this block is eleven spaces. The others write a space, six
            // fixed digits and eight spaces, fifteen characters in all.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                miastringa.Append("           "); //non abbiamo a disposizione la data consegna
            }
            else
            {
                miastringa.Append(" 301299"); // data di trasmissione ordine sempre sbagliata
                miastringa.Append("        "); // data di esportazione
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                miastringa.Append("      "); //non abbiamo a disposizione la data consegna
            }
            else
            {
                // Second delivery date as ddMMyy; if reading Dataconsegna2 throws, Data_Consegna
                // is used instead.
                try
                {
                    miastringa.Append(FormattaDataGGMMAA(tabtesord.Dataconsegna2.ToString().Trim()));
                }
                catch
                {
                    miastringa.Append(FormattaDataGGMMAA(tabtesord.Data_Consegna.ToString().Trim()));
                }
            }

            // Delivery zone column: six spaces for ELLELIX or ELLELIX2, ten for AGDistr, otherwise
            // CODICEZONACONS in lencod characters.
            if (App.MyApplication.ELLELIX2 || App.MyApplication.ELLELIX)
            {
                miastringa.Append("      ");
            }
            else if (App.MyApplication.AGDistr)
            {
                miastringa.Append("          ");
            }
            else
            {
                miastringa.Append(Formattastringa(tabtesord.CODICEZONACONS == null ? "" : tabtesord.CODICEZONACONS.Trim(), lencod));
            }

            // Carrier column. ELLELIX writes vettore. AGDistr, one company name, or payments
            // management off outside the listed cases give eight spaces. Otherwise the customer's
            // carrier is written, and under ELLELIX2 the customer's transport code follows in six
            // more characters.
            if (App.MyApplication.ELLELIX)
            {
                miastringa.Append(Formattastringa(tabtesord.vettore == null ? "" : tabtesord.vettore.Trim(), 8));
            }
            else if (App.MyApplication.AGDistr || App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("TELTERA") >= 0 || App.MyApplication.MyParametry.GESTIONE_INCASSI == false && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("ELRITIX") < 0 && App.MyApplication.ELLELIX2 == false)
            {
                miastringa.Append("        ");
            }
            else
            {

                if (App.MyApplication.ELLELIX2)
                {
                    miastringa.Append(Formattastringa(tabtesord.Vettore_cli == null ? "" : tabtesord.Vettore_cli.Trim(), 8));
                }

                if (App.MyApplication.ELLELIX2)
                {
                    miastringa.Append(Formattastringa(tabtesord.Trasporto_cli == null ? "" : tabtesord.Trasporto_cli.Trim(), 6));
                }
                else if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VINICOLA MISAREN") >= 0)
                {
                    miastringa.Append(Formattastringa(tabtesord.vettore == null ? "" : tabtesord.vettore.Trim(), 8));

                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.Vettore_cli == null ? "" : tabtesord.Vettore_cli.Trim(), 8));

                }
            }
            // Outside ELLELIX2: the delivery number in 3 characters, or blanks, then the delivery
            // zone in 4 (CODICEZONACONS for AGDistr, miazonacons otherwise). For the two company
            // names, seven spaces replace the three-character number. ELLELIX2 writes a single
            // space instead.
            if (!App.MyApplication.ELLELIX2)
            {
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                {
                    miastringa.Append("       "); //non abbiamo a disposizione la data consegna
                }
                else if (App.MyApplication.AGDistr == false && App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("TELTERA") < 0)
                {
                    miastringa.Append(Formattastringa(tabtesord.mionumcons == null ? "" : tabtesord.mionumcons.Trim(), 3));
                }
                else
                {
                    miastringa.Append("   ");
                }

                if (App.MyApplication.AGDistr)
                {
                    miastringa.Append(Formattastringa(tabtesord.CODICEZONACONS == null ? "" : tabtesord.CODICEZONACONS.Trim(), 4));
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.miazonacons == null ? "" : tabtesord.miazonacons.Trim(), 4));
                }
            }
            else
            {
                miastringa.Append(" ");
            }

            // Order-type column: three spaces when AGGIUNTAORDINE is on or for the company names.
            if (App.MyApplication.MyParametry.AGGIUNTAORDINE || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                miastringa.Append("   ");
            }
            else if (!App.MyApplication.MARCHISPA)
            {
                // A null type becomes "C " and an empty one "C", and both pad to the same column.
                // Rows with IW "2" are written as type "05" unless their type is "02"; Opera_Keys
                // uses six characters, the rest three.
                string ttt = tabtesord.tipoordine == null ? "C " : tabtesord.tipoordine == "" ? "C" : tabtesord.tipoordine.Trim();
                if (tabtesord.IW == "2" && ttt != "02")
                    miastringa.Append(Formattastringa("05", 3));
                else if (App.MyApplication.Opera_Keys)
                    miastringa.Append(Formattastringa(tabtesord.tipoordine == null ? "C " : tabtesord.tipoordine == "" ? "C" : tabtesord.tipoordine.Trim(), 6));
                else
                    miastringa.Append(Formattastringa(tabtesord.tipoordine == null ? "C " : tabtesord.tipoordine == "" ? "C" : tabtesord.tipoordine.Trim(), 3));
            }
            else
            {
                // Under this flag, a non-empty default order cause from MyParametryCustomer
                // overrides the row's order type.
                if (App.MyApplication.MyParametryCustomer.CausaleOrdineDefault != "" && App.MyApplication.MyParametryCustomer.CausaleOrdineDefault != null)
                {
                    miastringa.Append(Formattastringa(App.MyApplication.MyParametryCustomer.CausaleOrdineDefault.Trim(), 3));
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.tipoordine == null ? "" : tabtesord.tipoordine.Trim(), 3));
                }
            }
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                // Side effect: each record built stores its order number in
                // App.MyApplication.Ordine_Piu_Recente_trasmesso, which therefore holds the last
                // one exported; the number is then written in eight characters.
                App.MyApplication.Ordine_Piu_Recente_trasmesso = tabtesord.NumeroOrdine.ToString();
                miastringa.Append(Formattastringa(tabtesord.NumeroOrdine.ToString().Trim(), 8));
            }
            else
            {
                App.MyApplication.Ordine_Piu_Recente_trasmesso = tabtesord.NumeroOrdine.ToString();
                miastringa.Append(formatta_num(tabtesord.NumeroOrdine, 8));
            }
            // Line number in four characters: zero-padded for the company names, so 3 gives
            // "0003", and otherwise left-aligned with spaces, "3   ".
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                miastringa.Append(formatta_num(iriga, 4));
            }
            else
            {
                miastringa.Append(Formattastringa(iriga.ToString().Trim(), 4));
            }
            // Payment code: six characters for Opera_Keys, three otherwise.
            if (App.MyApplication.Opera_Keys)
            {
                miastringa.Append(Formattastringa(tabtesord.codpagord == null ? "" : tabtesord.codpagord.Trim(), 6));
            }
            else
            {
                miastringa.Append(Formattastringa(tabtesord.codpagord == null ? "" : tabtesord.codpagord.Trim(), 3));
            }
            // Second and third line discounts; the second also appeared earlier in two-digit form.
            miastringa.Append(Formattasconti(tabtesord.scontoP2_ordine.ToString(), 4));
            miastringa.Append(Formattasconti(tabtesord.scontoP3_ordine.ToString(), 4));
            //uv accis
            if (App.MyApplication.AccisaUv)
            {
                // With AccisaUv and IW "2", the fourth discount comes first and the purse
                // discount, when non-zero, takes the fifth slot. Otherwise a non-zero purse
                // discount replaces the fourth discount and the fifth follows. Either way two
                // four-character columns are written.
                if (tabtesord.IW.ToString() == "2")
                {
                    miastringa.Append(Formattasconti(tabtesord.scontoP4_ordine.ToString(), 4));
                    if (tabtesord.Scontoborsellino != 0)
                    {
                        miastringa.Append(Formattasconti(tabtesord.Scontoborsellino.ToString().Trim(), 4));
                    }
                    else
                    {
                        miastringa.Append(Formattasconti(tabtesord.scontoP5_ordine.ToString(), 4));
                    }
                }
                else
                {
                    if (tabtesord.Scontoborsellino != 0)
                    {
                        miastringa.Append(Formattasconti(tabtesord.Scontoborsellino.ToString(), 4));
                    }
                    else
                    {
                        miastringa.Append(Formattasconti(tabtesord.scontoP4_ordine.ToString(), 4));
                    }
                    miastringa.Append(Formattasconti(tabtesord.scontoP5_ordine.ToString(), 4));
                }
            }
            else
            {
                if (tabtesord.Scontoborsellino != 0)
                {
                    miastringa.Append(Formattasconti(tabtesord.Scontoborsellino.ToString().Trim(), 4));
                }
                else
                {
                    miastringa.Append(Formattasconti(tabtesord.scontoP4_ordine.ToString(), 4));
                }
                miastringa.Append(Formattasconti(tabtesord.scontoP5_ordine.ToString(), 4));
            }

            //imballo nuovo
            miastringa.Append("          ");
            // One company gets a fixed tail plus the one-character Tipo_FuoriFido and goes
            // straight to the final return; every other layout continues with the price list,
            // timestamps and optional blocks below.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {
                miastringa.Append("0000000000000000000000000000000000000000+           0000000000");
                miastringa.Append(Formattastringa(tabtesord.Tipo_FuoriFido.ToString(), 1));
            }
            else
            {
                // Twenty-eight zeros for fixed placeholder columns.
                miastringa.Append("0000000000000000000");
                miastringa.Append("000000000");
                // Price-list code: "E" for ELLELIX2, "1" under one company flag, otherwise the
                // row's special list when AlistinoSpeciale is set or else its reference list.
                // lencod is reused as the list code width: 10, 8, or 4 for ELLELIX and ELLELIX2.
                string ListinoSel = App.MyApplication.MyParametry.LISTINO_BASE;
                if (App.MyApplication.ELLELIX2)
                {
                    ListinoSel = "E";
                }
                else if (App.MyApplication.MARCHISPA)
                {
                    lencod = 10;
                    ListinoSel = "1";
                }
                else
                {
                    lencod = 8;
                    if (tabtesord.AlistinoSpeciale)
                    {
                        ListinoSel = tabtesord.CodiceListinoSpeciale;
                    }
                    else
                    {
                        ListinoSel = tabtesord.Listino_Rif;
                    }
                }
                string prog = " ";
                // The company names blank the list code.
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                {
                    ListinoSel = "";
                }
                // With AGGIUNTAORDINE, type "04" marks the progress column with "C".
                if (App.MyApplication.MyParametry.AGGIUNTAORDINE)
                {
                    prog = tabtesord.tipoordine == null ? " " : tabtesord.tipoordine.ToString() == "04" ? "C" : " ";
                }
                if (App.MyApplication.ELLELIX || App.MyApplication.ELLELIX2)
                {
                    lencod = 4;
                }
                // Eleven spaces, the progress marker, "0000+", the list code, and the time of
                // building as ddMMyyHH:mm from the device clock, eleven characters.
                miastringa.Append("           " + Formattastringa(prog, 1) + "0000+" + Formattastringa(ListinoSel, lencod) + f_2(DateTime.Now.Day.ToString()) + f_2(DateTime.Now.Month.ToString()) + f_anno(DateTime.Now.Year.ToString(), 2) + f_2(DateTime.Now.Hour.ToString()) + ":" + f_2(DateTime.Now.Minute.ToString()));
                // ELLELIX and ELLELIX2 write the timestamp a second time and their own fixed tail,
                // then return here, so none of the columns below appear in their records.
                if (App.MyApplication.ELLELIX || App.MyApplication.ELLELIX2)
                {
                    miastringa.Append(f_2(DateTime.Now.Day.ToString()) + f_2(DateTime.Now.Month.ToString()) + f_anno(DateTime.Now.Year.ToString(), 2) + f_2(DateTime.Now.Hour.ToString()) + ":" + f_2(DateTime.Now.Minute.ToString()));
                    if (App.MyApplication.ELLELIX2)
                    {
                        miastringa.Append("     ");
                    }
                    miastringa.Append("00000000 00000000");
                    if (App.MyApplication.ELLELIX2)
                    {
                        miastringa.Append("000                                                            00000000000+00000000000+ ");
                    }
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                    {
                        miastringa.Append("  ");
                    }
                    return miastringa.ToString();
                }
                // Payment code again, six characters for Opera_Keys and five otherwise.
                if (App.MyApplication.Opera_Keys)
                {
                    miastringa.Append(Formattastringa(tabtesord.codpagord == null ? "" : tabtesord.codpagord.Trim(), 6));
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.codpagord == null ? "" : tabtesord.codpagord.Trim(), 5));
                }
                miastringa.Append("000000000");

                // Canvass identifier in 10 characters and canvass progressive in 1.
                miastringa.Append(Formattastringa(tabtesord.IDCanvass == null ? "" : tabtesord.IDCanvass.Trim(), 10));
                miastringa.Append(Formattastringa(tabtesord.ProgCanvass == null ? "" : tabtesord.ProgCanvass.Trim(), 1));

                // qta still holds the converted gift quantity from above, so "S" marks a
                // commission-flag "C" row without a gift quantity.
                if (qta == 0 && tabtesord.flagprovvigione1_ordine == "C")
                {
                    miastringa.Append("S");
                }
                else
                {
                    miastringa.Append("N");
                }

                // "S" marks purse gift records under ValleNix.
                if (omabors && App.MyApplication.ValleNix)
                    miastringa.Append("S");
                else
                    miastringa.Append(" ");
                miastringa.Append(Formattastringa("", 16));
                // Formattaquantita of an empty string fails to convert and so yields eight zeros;
                // the call with "0" also gives eight zeros.
                miastringa.Append(Formattaquantita("", 8));
                miastringa.Append(" ");
                miastringa.Append(Formattaquantita("0", 8));
                miastringa.Append("000");
                miastringa.Append(Formattastringa("", 30));
                // Return cause in 30 characters under ValleNix or one other flag, blank otherwise.
                if (App.MyApplication.MARCHISPA || App.MyApplication.ValleNix)
                {
                    miastringa.Append(Formattastringa(tabtesord.CausaleReso == null ? "" : tabtesord.CausaleReso, 30));
                }
                else
                {
                    miastringa.Append(Formattastringa("", 30));
                }

                miastringa.Append("00000000000+");
                miastringa.Append("00000000000+");
                miastringa.Append(" ");
                // "S" when FlagTiposco_Ordine is "S" or "F", ignoring case and blanks; a space
                // otherwise or when it is null.
                miastringa.Append(tabtesord.FlagTiposco_Ordine == null ? " " : tabtesord.FlagTiposco_Ordine.Trim().ToUpper() == "S" || tabtesord.FlagTiposco_Ordine.Trim().ToUpper() == "F" ? "S" : " ");
                // Integer ordered quantity after carton or cluster scaling, as eleven characters
                // plus a sign. With a comma separator, 36 becomes "36,0000", then "360000", then
                // "00000360000+".
                try
                {
                    string miaqta = "";
                    if (Convert.ToDecimal(qtaTstr) < 0)
                    {
                        miaqta = Convert.ToString(-Convert.ToDecimal(qtaTstr));
                        miastringa.Append(Formattaquantita(miaqta, 11) + "-");
                    }
                    else
                    {
                        miaqta = Convert.ToString(qtaTstr);
                        miastringa.Append(Formattaquantita(miaqta, 11) + "+");
                    }
                }
                catch
                {
                    miastringa.Append("00000000000+");
                }
                // Unit of measure; an empty unit becomes a space, and a longer unit code is
                // written in full.
                if (UV == "")
                {
                    UV = " ";
                }
                miastringa.Append(UV);
                miastringa.Append(" ");

                // When margins or GPS are enabled, this block is 14 + 29 + 6 + 42 = 91 characters.
                // The plain branch below writes 30 + 61 = 91 as well, so the following columns
                // stay aligned either way.
                if (App.MyApplication.MyParametry.GESTIONE_MARGINI || App.MyApplication.MyParametry.ATTIVA_GPS_ORDINE)
                {
                    miastringa.Append(Formattastringa(tabtesord.RagioneSociale1 == null ? "" : tabtesord.RagioneSociale1.Trim(), 14));
                    //dati margine
                    if (App.MyApplication.MyParametry.GESTIONE_MARGINI)
                    {
                        // Margin data: the first character of Cap, then three margin figures and a
                        // signed ScontoQ4. Each alternative writes the same width, 1 + 9 + 9 + 5 +
                        // 5 = 29, matching the 29 blanks of the disabled case.
                        miastringa.Append(Formattastringa(tabtesord.Cap == null ? " " : tabtesord.Cap.Trim(), 1));
                        if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                        {
                            // Under Zalterel or Opera_Keys: gross list value minus cost,
                            // Totale_Riga minus cost, and the gross percentage margin in five
                            // characters. Otherwise: a zero amount, the net percentage margin, and
                            // ScontoQ2 with its own sign.
                            miastringa.Append(f_marg_riga(tabtesord, 0, false, 9, true));
                        }
                        else
                        {
                            miastringa.Append("00000000+");
                        }
                        if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                        {
                            miastringa.Append(f_marg_riga(tabtesord, 1, false, 9, true));
                        }
                        else
                        {
                            miastringa.Append(f_marg_riga(tabtesord, 0, true, 9, false));
                        }

                        if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                        {
                            miastringa.Append(f_marg_riga(tabtesord, 0, true, 5, true));
                        }
                        else
                        {
                            miastringa.Append(Formattasconti(tabtesord.ScontoQ2.ToString().Trim(), 4));
                            // ScontoQ2 is formatted unsigned, so its sign is appended separately;
                            // zero gets '-'.
                            if (tabtesord.ScontoQ2 > 0)
                            {
                                miastringa.Append("+");
                            }
                            else
                            {
                                miastringa.Append("-");
                            }
                        }
                        miastringa.Append(Formattasconti(tabtesord.ScontoQ4.ToString(), 4));
                        if (tabtesord.ScontoQ4 > 0)
                        {
                            miastringa.Append("+");
                        }
                        else
                        {
                            miastringa.Append("-");
                        }
                    }
                    else
                    {
                        miastringa.Append("          ");
                        miastringa.Append("         ");
                        miastringa.Append("     ");
                        miastringa.Append("     ");
                    }
                    if (App.MyApplication.MyParametry.GESTIONE_MARGINI)
                    {
                        if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                        {
                            // Six-character price: the list price under Zalterel or Opera_Keys,
                            // the unit cost COSTOPZ otherwise.
                            miastringa.Append(Formattaprezzo(tabtesord.PrezzoListino.ToString(), 6));
                        }
                        else
                        {
                            miastringa.Append(Formattaprezzo(tabtesord.COSTOPZ.ToString().Trim(), 6));
                        }
                    }
                    else
                    {
                        miastringa.Append("      ");
                    }

                    // Two 21-character coordinates from f_formatta_GPS, or 42 blanks.
                    if (App.MyApplication.MyParametry.ATTIVA_GPS_ORDINE)
                    {
                        miastringa.Append(f_formatta_GPS(tabtesord.coord_x));
                        miastringa.Append(f_formatta_GPS(tabtesord.coord_y));
                    }
                    else
                    {
                        miastringa.Append(Formattastringa("", 42));
                    }

                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.RagioneSociale1 == null ? "" : tabtesord.RagioneSociale1.Trim(), 30));
                    miastringa.Append(Formattastringa("", 61));
                }
                // Billing code in 12 characters, blank for new customers under Opera_Keys.
                if (App.MyApplication.Opera_Keys && tabtesord.Stato_cli == "N")
                {
                    //nuovo cliente
                    miastringa.Append("            ");
                }
                else
                {
                    miastringa.Append(Formattastringa(tabtesord.CodiceFatt.Trim(), 12));
                }
                // Under this flag, the customer code's last character padded by f_aziendaRos to
                // ten; otherwise ten blanks.
                if (App.MyApplication.Rossetto)
                {
                    miastringa.Append(f_aziendaRos(tabtesord.Codice_Cliente.Trim()));
                }
                else
                {
                    miastringa.Append(Formattastringa("", 10));
                }

                // Agent column: the row's Agente, falling back to Codice_Terminale when it is null
                // or blank after trimming; six characters for Opera_Keys, four otherwise. This
                // replaces the value assigned at the top of the method.
                miaNAZIONEDEST = tabtesord.Agente == null ? tabtesord.Codice_Terminale : tabtesord.Agente.ToString().Trim();
                if (miaNAZIONEDEST == "")
                {
                    miaNAZIONEDEST = tabtesord.Codice_Terminale;
                }
                if (App.MyApplication.Opera_Keys)
                {
                    miastringa.Append(Formattastringa(miaNAZIONEDEST, 6));
                }
                else
                {
                    miastringa.Append(Formattastringa(miaNAZIONEDEST, 4));
                }
                miastringa.Append(" " + Formattastringa("", 12));

                miastringa.Append("0000+");
                {
                    miastringa.Append("000000000");
                }
                // Under the Zalterel argument or Opera_Keys, four zeros; otherwise the sixth and
                // seventh discounts, eight characters.
                if (Zalterel || App.MyApplication.Opera_Keys)
                {
                    miastringa.Append("0000"); //ImpSiconConIVA
                }
                else
                {
                    miastringa.Append(Formattasconti(tabtesord.scontoP6_ordine.ToString().Trim(), 4));
                    miastringa.Append(Formattasconti(tabtesord.scontoP7_ordine.ToString().Trim(), 4));
                }
                // Unit price with four implied decimals as fourteen zero-padded digits: 1.25 times
                // 10000 is 12500, giving "00000000012500". decimal.Round with zero decimals rounds
                // halves to even, and a failure leaves the fourteen zeros.
                string impcon = "00000000000000";
                try
                {
                    impcon = Convert.ToString(decimal.Round(Convert.ToDecimal(tabtesord.Prezzo_Unitario_ordine.ToString().Trim()) * 10000, 0));
                    while (impcon.Length < 14)
                    {
                        impcon = "0" + impcon;
                    }
                }
                catch
                {

                }

                miastringa.Append(impcon);

                // One-character transmit flag: a space under ValleNix, DaTrasmettere when credit
                // control with a positive tolerance is active outside Zalterel, and no column at
                // all otherwise.
                if (App.MyApplication.ValleNix)
                {
                    miastringa.Append(" ");
                }
                else if (!App.MyApplication.Zalterel && App.MyApplication.MyParametry.GIORNI_TOLLERANZA_FIDO > 0 && App.MyApplication.MyParametry.ATTIVA_GESTIONE_CONTROLLO_FIDI)
                {
                    miastringa.Append(tabtesord.DaTrasmettere == null ? " " : Formattastringa(tabtesord.DaTrasmettere, 1));
                }

                // Optional tails: the VAT number in 11 characters under MGDF, and the order note
                // without line breaks in 250 characters under one company flag.
                if (App.MyApplication.MGDF)
                {
                    miastringa.Append(Formattastringa(tabtesord.Partiva, 11));
                }
                if (App.MyApplication.MARCHISPA)
                {
                    miastringa.Append(Formattastringa(f_nota(tabtesord.NOTA.Trim()), 250));
                }
                // Extra columns for Zalterel and Opera_Keys. The list price appears only when its
                // text differs from the unit price, otherwise six zeros. List discounts 1 to 4
                // follow, each taken from the list value when it differs from the order discount
                // and from the order discount when the texts match.
                if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                {
                    //UTILIZZATO PER CAMPI AGGIUNTIVI ORDINE

                    if (tabtesord.Prezzo_Unitario_ordine.ToString().Trim() != tabtesord.PrezzoListino.ToString().Trim())
                        miastringa.Append(Formattaprezzo(tabtesord.PrezzoListino.ToString().Trim(), 6));
                    else
                        miastringa.Append(Formattaprezzo("000000", 6));

                    if (tabtesord.scontoP1_ordine.ToString().Trim() != tabtesord.ScontoListino1.ToString().Trim())
                        miastringa.Append(Formattasconti(tabtesord.ScontoListino1.ToString().Trim(), 4));
                    else
                        miastringa.Append(Formattasconti(tabtesord.scontoP1_ordine.ToString().Trim(), 4));

                    if (tabtesord.scontoP2_ordine.ToString().Trim() != tabtesord.ScontoListino2.ToString().Trim())
                        miastringa.Append(Formattasconti(tabtesord.ScontoListino2.ToString().Trim(), 4));
                    else
                        miastringa.Append(Formattasconti(tabtesord.scontoP2_ordine.ToString().Trim(), 4));

                    if (tabtesord.scontoP3_ordine.ToString().Trim() != tabtesord.ScontoListino3.ToString().Trim())
                        miastringa.Append(Formattasconti(tabtesord.ScontoListino3.ToString().Trim(), 4));
                    else
                        miastringa.Append(Formattasconti(tabtesord.scontoP3_ordine.ToString().Trim(), 4));

                    if (tabtesord.scontoP4_ordine.ToString().Trim() != tabtesord.ScontoListino4.ToString().Trim())
                        miastringa.Append(Formattasconti(tabtesord.ScontoListino4.ToString().Trim(), 4));
                    else
                        miastringa.Append(Formattasconti(tabtesord.scontoP4_ordine.ToString().Trim(), 4));


                    // ValleNix appends "D" and the out-of-credit type, mapping "B" to "S"; for one
                    // company name it also adds the article code in 50 characters and the payment
                    // code in 10.
                    if (App.MyApplication.ValleNix)
                    {
                        miastringa.Append("D");
                        if (tabtesord.Tipo_FuoriFido.Trim() == "B")
                        {
                            miastringa.Append(Formattastringa("S", 1));
                        }
                        else
                        {
                            miastringa.Append(Formattastringa(tabtesord.Tipo_FuoriFido.Trim(), 1));
                        }
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA BIANCA") >= 0)
                        {
                            miastringa.Append(Formattastringa(tabtesord.Codice_Articolo_ordine.Trim(), 50));
                            miastringa.Append(Formattastringa(tabtesord.codpagord == null ? "" : tabtesord.codpagord.Trim(), 10));
                        }
                    }
                    // The last column is the article description in 30 characters.
                    miastringa.Append(Formattastringa(tabtesord.Descrizione_Articolo_ordine.Trim(), 30));
                }

            }

            return miastringa.ToString();
        }
        #endregion

        #region Esporta Versione
        /// <summary>
        /// Appends one ASCII line to versione.&lt;Cliente_Codice_Fittizio&gt; in the export folder,
        /// creating the file if needed. The line holds the software version, the letter "I" and the
        /// current time as dd/MM/yyyy hh:mm:ss, where hh is the 12-hour clock.
        /// </summary>
        public static void Esporta_Versione(string spath_estrazione)
        {
            StreamWriter mybarr = null;
            string sCodiciFiliali = App.MyApplication.MyParametry.Cliente_Codice_Fittizio;
            try
            {

                mybarr = new StreamWriter(Path.Combine(spath_estrazione, "versione." + sCodiciFiliali), true, Encoding.ASCII);
                mybarr.WriteLine(App.MyApplication.VersioneSoftware + "I" + DateTime.Now.ToString("dd/MM/yyyy hh:mm:ss"));
            }
            finally
            {
                mybarr.Close();
            }
        }
        #endregion

        #region Storicizza Ordine
        /// <summary>
        /// Moves transmitted orders, those with trasmetti other than 'N', into the history tables:
        /// it copies headers, lines and flag-specific detail rows with insert ... select *, then
        /// deletes the live rows. An empty number selects every transmitted order; otherwise only
        /// the given number is selected, with single quotes doubled inside the literal. Each
        /// history table must have the same column count as its live table for select * to insert.
        /// </summary>
        public static void Storicizza_Ordine(string snumeroordine)
        {
            string strWherenumord = snumeroordine == "" ? "" : " and numeroordine='" + (snumeroordine ?? "").Replace("'", "''") + "'";
            try
            {
                // All copies run before any delete, and a failing copy is rethrown, so rows are
                // not deleted after a failed copy.
                App.myDB.Esegui_Query("insert into Testata_Ordine_Sto select * from  Testata_Ordine where trasmetti <>'N' " + strWherenumord);
            }
            catch
            {
                throw;
            }
            try
            {
                // Lines are found through their header's order number, so they must be copied
                // while the headers still exist.
                App.myDB.Esegui_Query("insert into Righe_Ordini_Sto select * from  Righe_Ordini where numeroordine in (Select numeroordine from Testata_Ordine where trasmetti <>'N' " + strWherenumord + ")");
            }
            catch
            {
                throw;
            }
            // Opera_Keys also archives the size detail rows.
            if (App.MyApplication.Opera_Keys)
            {
                try
                {
                    App.myDB.Esegui_Query("insert into Righe_Ordini_Sto_DET_TAGLIE select * from  Righe_Ordini_DET_TAGLIE where numeroordine in (Select numeroordine from Testata_Ordine where trasmetti <>'N' " + strWherenumord + ")");
                }
                catch
                {
                    throw;
                }
            }
            if (App.MyApplication.Rossetto)
            {
                App.myDB.Esegui_Query("insert into Righe_Ordini_Sto_DET  select * from  Righe_Ordini_DET  where numeroordine in (Select numeroordine from Testata_Ordine where trasmetti <>'N' " + strWherenumord + ")");
            }
            // Deletion goes from lines to headers: the line deletes find their orders through
            // Testata_Ordine, so deleting headers first would leave the lines behind.
            App.myDB.Esegui_Query("delete from  Righe_Ordini where  NumeroOrdine   in (select NumeroOrdine from Testata_Ordine where trasmetti <>'N' " + strWherenumord + " )");
            if (App.MyApplication.Rossetto)
            {
                App.myDB.Esegui_Query("delete from  Righe_Ordini_DET  where  NumeroOrdine   in (select NumeroOrdine from Testata_Ordine where trasmetti <>'N' " + strWherenumord + " )");
            }
            // Headers go last, once nothing else refers to them.
            App.myDB.Esegui_Query("delete from  Testata_Ordine where trasmetti <>'N' " + strWherenumord);
        }
        #endregion

        #region Esporta Ordini
        /// <summary>
        /// Exports transmitted orders to text files in spath_estrazione and returns the path of the
        /// main orders file, or an empty string if an error occurs before it is set. A null or
        /// empty snumeroordine exports every transmitted order, otherwise only that order. Records
        /// go to ordini.&lt;code&gt;, notes to ordmsg.&lt;code&gt;, offers to offerte.&lt;code&gt;
        /// under Zalterel, and header data to a fourth file in two configurations. &lt;code&gt; is
        /// Cliente_Codice_Fittizio. With no web server address and a full export, the orders are
        /// then moved to history.
        /// </summary>
        public static string Esporta_Ordini(string spath_estrazione, string snumeroordine)
        {
            string mystrpath;
            mystrpath = "";
            StringBuilder miastringa = new StringBuilder(3000);
            StringBuilder miastringa1 = new StringBuilder(3000);
            string Lastringa;
            string temacli;
            // strWhere filters the join query through alias B, and strWhere2 is the same filter
            // without an alias for the archive statements; both double single quotes in the order
            // number.
            string strWhere = (snumeroordine == null) ? "" : ((snumeroordine == "") ? "" : " AND B.NumeroOrdine = '" + snumeroordine.Replace("'", "''") + "' ");
            string strWhere2 = (snumeroordine == null) ? "" : ((snumeroordine == "") ? "" : " AND NumeroOrdine = '" + snumeroordine.Replace("'", "''") + "' ");
            // i is the line number within the current order and is reset for each new order; conta
            // counts orders seen, and mynumordprec holds the current order number to detect the
            // switch to the next one.
            int i;
            i = 1;

            string mynumordprec;
            mynumordprec = "";
            StreamWriter outFile1 = null;
            StreamWriter outFile2 = null;
            StreamWriter outFile3 = null;
            StreamWriter outFile4 = null;
            bool myprimavolta;
            string strsql;
            int conta = 0;
            bool primariga = false;
            int cliprog = 10;
            // Customer code width in the notes file: 10, or 6 for the listed flag combinations.
            if (App.MyApplication.ELLELIX && App.MyApplication.VELLAVIA || App.MyApplication.ELLELIX2)
            {
                cliprog = 6;
            }
            string sCodiciFiliali = App.MyApplication.MyParametry.Cliente_Codice_Fittizio;
            try
            {
                // One row per order line joined with its header, customer and article; lines
                // without a matching customer or article are left out by the inner joins. Headers
                // with Trasmetti 'N' and lines whose three quantities are all zero are excluded.
                // Rows are sorted by order and line number, which the order-change detection below
                // needs.
                strsql = " SELECT B.Codice_Agente,B.Tipo_Documento ,B.Codice_Terminale,B.NOTA as Nota_ord,B.Trasmetti, B.Codice_Pagamento as codpagord, B.scontocassa as scontocassa_ord,A.Nota as Notariga, A.*, B.*,C.*,C.Vettore as Vettore_cli, C.ListinoAbilitato10 as GG_Cons , C.Trasporto as Trasporto_cli,C.Stato as Stato_cli,C.CodiceListino as Listino_Rif, D.* from Righe_Ordini A , Testata_Ordine B , AnagraficaClienti C , ARTICOLI D where A.NumeroOrdine = B.NumeroOrdine " + strWhere + " AND B.Codice_Cliente=C.Codice AND A.Codice_Articolo_ordine=D.Codice and B.Trasmetti <>'N'   and (A.OmaggiBorsellino <>0 OR A.QUANTITA_ORDINE <>0 OR A.QUANTITA_OMAGGIO_ORDINE <>0) order by numeroordine,NumeroRiga";

                try
                {
                    List<EXPORT_ORDINI> myrsordini1 = App.myDB.ListExportOrdini(strsql);

                    mystrpath = Path.Combine(spath_estrazione, "ordini." + sCodiciFiliali);
                    // Checked before the writer is created, because creating it makes the file
                    // exist; myprimavolta is true only when this export starts the file.
                    myprimavolta = !File.Exists(Path.Combine(spath_estrazione, "ordini." + sCodiciFiliali));
                    // All writers append in ASCII, so records from earlier exports stay in the
                    // files, and characters outside ASCII are written as '?'.
                    outFile1 = new StreamWriter(Path.Combine(spath_estrazione, "ordini." + sCodiciFiliali), true, Encoding.ASCII);
                    outFile2 = new StreamWriter(Path.Combine(spath_estrazione, "ordmsg." + sCodiciFiliali), true, Encoding.ASCII);
                    // Records end with CR LF whatever the platform's default line ending.
                    outFile1.NewLine = Convert.ToChar(13) + Convert.ToChar(10).ToString();
                    outFile2.NewLine = Convert.ToChar(13) + Convert.ToChar(10).ToString();
                    if (App.MyApplication.Zalterel)
                    {
                        outFile3 = new StreamWriter(Path.Combine(spath_estrazione, "offerte." + sCodiciFiliali), true, Encoding.ASCII);
                    }
                    // MISAVAN writes the "*AZIE1" line only once, at the top of a new orders file.
                    if (App.MyApplication.MISAVAN & myprimavolta)
                    {
                        outFile1.WriteLine("*AZIE1");
                    }
                    if (App.MyApplication.VALDATEC || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0)
                    {
                        if (App.MyApplication.VALDATEC)
                        {
                            outFile4 = new StreamWriter(Path.Combine(spath_estrazione, "agetord." + sCodiciFiliali), true, Encoding.ASCII);
                        }
                        else
                        {
                            outFile4 = new StreamWriter(Path.Combine(spath_estrazione, "AGE-TORD." + sCodiciFiliali), true, Encoding.ASCII);
                        }
                        outFile4.NewLine = Convert.ToChar(13) + Convert.ToChar(10).ToString();
                    }
                    // contaRecord and conta2 let the loop recognise its last row, where the final
                    // order's shipping line is written. myRowPrec keeps the previous row for the
                    // shipping line of an order that has just ended.
                    var contaRecord = myrsordini1.Count;
                    var conta2 = 0;
                    EXPORT_ORDINI myRowPrec = null;

                    if (myrsordini1.Count > 0 && outFile1 != null && outFile2 != null)
                    {
                        foreach (EXPORT_ORDINI myRow in myrsordini1)
                        {
                            conta2++;
                            // A different order number means the previous order has ended.
                            if (mynumordprec != myRow.NumeroOrdine.ToString().Trim())
                            {
                                // Shipping-charge line for the order just ended. It is written
                                // only when there was a previous order that is not deferred
                                // (Differito not "S"), SpeseSpedizione is positive, and a shipping
                                // article code is set. The previous row object is overwritten as a
                                // one-unit line at the shipping price, with every discount and
                                // list value zeroed, and is then formatted like any line.
                                if (mynumordprec != "" && myRowPrec != null && myRowPrec.Differito != "S" && App.MyApplication.SpeseSpedizione > 0 && App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA != "" && App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA != null)
                                {
                                    myRowPrec.Prezzo_Unitario_ordine = App.MyApplication.SpeseSpedizione;
                                    myRowPrec.Codice_Articolo_ordine = App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA;
                                    myRowPrec.Quantita_ordine = 1;
                                    myRowPrec.Quantita_Omaggio_ordine = 0;
                                    myRowPrec.scontoP1_ordine = 0;
                                    myRowPrec.scontoP2_ordine = 0;
                                    myRowPrec.scontoP3_ordine = 0;
                                    myRowPrec.scontoP4_ordine = 0;
                                    myRowPrec.scontoP5_ordine = 0;
                                    myRowPrec.scontoP6_ordine = 0;
                                    myRowPrec.PrezzoListino = 0;
                                    myRowPrec.ScontoListino1 = 0;
                                    myRowPrec.ScontoListino2 = 0;
                                    myRowPrec.ScontoListino3 = 0;
                                    myRowPrec.ScontoListino4 = 0;
                                    Lastringa = Scrivi_riga(myRowPrec, ref miastringa1, false, App.MyApplication.Zalterel || App.MyApplication.Opera_Keys, primariga, ref miastringa, i, conta);
                                    if (Lastringa != "")
                                    {
                                        outFile1.WriteLine(Lastringa);
                                    }
                                }
                                // Reset for the new order: i goes to 0 so the first line is
                                // numbered 1, and primariga marks that its header is still to be
                                // written.
                                i = 0;
                                primariga = true;
                                conta++;
                            }
                            i++;
                            Lastringa = Scrivi_riga(myRow, ref miastringa1, false, App.MyApplication.Zalterel || App.MyApplication.Opera_Keys, primariga, ref miastringa, i, conta);
                            // In the two header-file configurations, the first line of each order
                            // sends the header builder's text to outFile4 and clears it.
                            if (primariga && (App.MyApplication.VALDATEC || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0))
                            {
                                outFile4.WriteLine(miastringa.ToString());
                                miastringa.Length = 0;
                                primariga = false;
                            }
                            else if (primariga)
                            {
                                // Under Zalterel or Opera_Keys the first line also becomes a
                                // header record: the line text plus four spaces, the order note in
                                // 156 characters and the note type in 1, prefixed with "TES".
                                // Orders of type "900" go to the offers file with the branch code
                                // in 3 characters and the customer code without its 'N' characters
                                // in 10; all others go to the orders file.
                                if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                                {
                                    Lastringa = Lastringa + "    ";
                                    Lastringa = Lastringa + Formattastringa(f_nota(myRow.Nota_ord), 156);
                                    Lastringa = Lastringa + Formattastringa(myRow.Tiponota, 1);
                                    if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                                    {
                                        if (myRow.tipoordine == "900")
                                        {
                                            outFile3.WriteLine("TES" + Lastringa + Formattastringa(sCodiciFiliali, 3) + Formattastringa(myRow.Codice_Cliente.Replace("N", ""), 10));
                                        }
                                        else
                                        {
                                            outFile1.WriteLine("TES" + Lastringa);
                                        }
                                    }
                                    else
                                    {
                                        outFile1.WriteLine(Lastringa);
                                    }
                                    primariga = false;
                                }
                            }
                            // Line record: under Zalterel or Opera_Keys it is prefixed with "RIG",
                            // written only for a non-zero ordered quantity and routed like the
                            // header; otherwise it is written as is.
                            if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                            {
                                if (myRow.Quantita_ordine != 0)
                                {
                                    if (myRow.tipoordine == "900")
                                    {
                                        outFile3.WriteLine("RIG" + Lastringa + Formattastringa(sCodiciFiliali, 3) + Formattastringa(myRow.Codice_Cliente.Replace("N", ""), 10));
                                    }
                                    else
                                    {
                                        outFile1.WriteLine("RIG" + Lastringa);
                                    }
                                }
                            }
                            else
                            {
                                outFile1.WriteLine(Lastringa);
                            }
                            // A non-zero gift quantity adds a second record built with omabors
                            // true and its own line number.
                            if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                            {
                                if (myRow.Quantita_Omaggio_ordine != 0)
                                {
                                    i++;
                                    Lastringa = Scrivi_riga(myRow, ref miastringa1, true, App.MyApplication.Zalterel || App.MyApplication.Opera_Keys, primariga, ref miastringa, i, conta);
                                    if (myRow.tipoordine == "900")
                                    {
                                        outFile3.WriteLine("RIG" + Lastringa + Formattastringa(sCodiciFiliali, 3) + Formattastringa(myRow.Codice_Cliente.Replace("N", ""), 10));
                                    }
                                    else
                                    {
                                        outFile1.WriteLine("RIG" + Lastringa);
                                    }

                                }
                            }
                            // MISAVAN also writes a separate gift record, without a prefix and
                            // without weight conversion.
                            if (App.MyApplication.MISAVAN && myRow.Quantita_Omaggio_ordine != 0)
                            {
                                i++;
                                Lastringa = Scrivi_riga(myRow, ref miastringa1, true, false, primariga, ref miastringa, i, conta);
                                if (App.MyApplication.MISAVAN)
                                {
                                    outFile1.WriteLine(Lastringa);
                                }
                                else
                                {
                                    outFile1.WriteLine("RIG" + Lastringa);
                                }
                            }
                            // A non-zero Omaggioborsellino adds one more gift record, whose weight
                            // conversion follows Zalterel only.
                            if (myRow.Omaggioborsellino != 0)
                            {
                                i++;
                                Lastringa = Scrivi_riga(myRow, ref miastringa1, true, App.MyApplication.Zalterel, primariga, ref miastringa, i, conta);
                                if (primariga)
                                {
                                    if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                                    {
                                        if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                                        {
                                            outFile1.WriteLine("TES" + Lastringa);
                                        }
                                        else
                                        {
                                            outFile1.WriteLine(Lastringa);
                                        }
                                        primariga = false;
                                    }
                                }
                                if (App.MyApplication.Zalterel || App.MyApplication.Opera_Keys)
                                {
                                    outFile1.WriteLine("RIG" + Lastringa);
                                }
                                else
                                {
                                    outFile1.WriteLine(Lastringa);
                                }
                            }
                            // temacli adds a marker to the notes for order types "02" and "03"
                            // when AGGIUNTAORDINE is on.
                            temacli = "";
                            if (App.MyApplication.MyParametry.AGGIUNTAORDINE)
                            {
                                if (myRow.tipoordine == "02")
                                {
                                    temacli = " ** AGGIUNTA ORDINE **";
                                }
                                else if (myRow.tipoordine == "03")
                                {
                                    temacli = " ** RITIRO IO **";
                                }
                            }
                            // A notes record is written once per order, on its first row, when any
                            // order note or temacli is non-empty. Any exception while building or
                            // writing it is caught and ignored, and the export continues.
                            if (!(myRow.Nota_ord.Trim().Equals("") && myRow.Nota_Ordine_Trasportatore.Trim().Equals("") && myRow.NOTA_RITIRO.Trim().Equals("") && myRow.NOTA_FATTURA.Trim().Equals("") && myRow.NOTA_CONSEGNATARIO2.Trim().Equals("") && myRow.NOTA_MAGAZZINO.Trim().Equals("") && myRow.NOTA_CONTABILITA.Trim().Equals("") && temacli == ""))
                            {
                                if (mynumordprec != myRow.NumeroOrdine.ToString())
                                {
                                    try
                                    {
                                        StringBuilder mybarr = new StringBuilder(3000);
                                        // One company's layout: agent in 3 characters, order
                                        // number in 7, note in 210, registration time as HHmmss,
                                        // then "000".
                                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0)
                                        {
                                            mybarr.Append(Formattastringa(App.MyApplication.MyParametry.AGENTE, 3));
                                            mybarr.Append(Formattanumero(myRow.NumeroOrdine.ToString().Trim(), 7));

                                            mybarr.Append(Formattastringa((myRow.Nota_ord != null ? f_nota(myRow.Nota_ord + temacli).ToString() : temacli == null ? "" : temacli), 210));
                                            mybarr.Append(f_2(myRow.Data_Registrazione.Hour.ToString()) + f_2(myRow.Data_Registrazione.Minute.ToString()) + f_2(myRow.Data_Registrazione.Second.ToString()));
                                            mybarr.Append("000");
                                        }
                                        else
                                        {
                                            if (App.MyApplication.MISAVAN)
                                            {
                                                // MISAVAN layout: customer code padded to six, "D",
                                                // and the note padded to 70; PadRight does not cut
                                                // longer values.
                                                mybarr.Append(myRow.Codice_Cliente == null ? "000000" : myRow.Codice_Cliente.Trim().PadRight(6, ' '));
                                                mybarr.Append("D");
                                                mybarr.Append(myRow.Nota_ord == null ? "".PadRight(70, ' ') : myRow.Nota_ord.Trim().PadRight(70, ' '));
                                            }
                                            else
                                            {
                                                // Default layout starts like a line record: "010",
                                                // the terminal code, the delivery date and the
                                                // customer code.
                                                mybarr.Append("010" + App.MyApplication.MyParametry.TERMINALE);
                                                mybarr.Append(Formattastringa(FormattaDataGGMMAA(myRow.Data_Consegna.ToString().Trim()), 6));
                                                if (App.MyApplication.ELLELIX2)
                                                {
                                                    //aggiunta per gestire i clienti nuovi con lo zero all'inizio
                                                    if (myRow.Stato_cli == "N")
                                                    {
                                                        mybarr.Append(myRow.Codice_Cliente == null ? "000000" : myRow.Codice_Cliente.Trim().Substring(1, myRow.Codice_Cliente.ToString().Trim().Length - 1).PadLeft(6, '0'));
                                                    }
                                                    else
                                                    {
                                                        mybarr.Append(myRow.Codice_Cliente == null ? "000000" : myRow.Codice_Cliente.Trim().PadLeft(6, '0'));

                                                    }
                                                }
                                                else
                                                {
                                                    mybarr.Append(Formattastringa(myRow.Codice_Cliente.Trim(), cliprog));
                                                }
                                                // Note type, "1" when null, then the note in 140
                                                // characters; one Tipo_Azienda value uses 300, and
                                                // under TALRIRO line breaks become '|'.
                                                mybarr.Append(myRow.Tiponota == null ? "1" : myRow.Tiponota.Trim());
                                                if (App.MyApplication.TALRIRO)
                                                {
                                                    mybarr.Append(Formattastringa((myRow.Nota_ord != null ? f_nota_Talriro(myRow.Nota_ord.Trim() + temacli) : temacli == null ? "" : temacli), 140));
                                                }
                                                else if (App.MyApplication.Tipo_Azienda == "MARCHI")
                                                {
                                                    mybarr.Append(Formattastringa((myRow.Nota_ord != null ? f_nota(myRow.Nota_ord + temacli) : temacli == null ? "" : temacli), 300));
                                                }
                                                else
                                                {
                                                    mybarr.Append(Formattastringa((myRow.Nota_ord != null ? f_nota(myRow.Nota_ord + temacli) : temacli == null ? "" : temacli), 140));
                                                }
                                                // Order date, then the order number: six digits for
                                                // ELLELIX2, eight characters for the company names,
                                                // otherwise six digits and two spaces.
                                                // Convert.ToInt32 throws on a non-numeric number,
                                                // which loses the whole notes record through the
                                                // catch.
                                                mybarr.Append(Formattastringa(FormattaDataGGMMAA(myRow.Data_Ordine.ToString()), 6));
                                                if (App.MyApplication.ELLELIX2)
                                                {
                                                    mybarr.Append(formatta_num(Convert.ToInt32(myRow.NumeroOrdine.ToString().Trim()), 6));
                                                }
                                                else if (App.MyApplication.MyParametry.Societa.IndexOf("DITTA ESEMPIO") >= 0 || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
                                                {
                                                    mybarr.Append(Formattastringa(myRow.NumeroOrdine.ToString().Trim(), 8));
                                                }
                                                else
                                                {
                                                    mybarr.Append(formatta_num(Convert.ToInt32(myRow.NumeroOrdine.ToString()), 6) + "  ");
                                                }
                                                // Outside ELLELIX and ELLELIX2: the carrier note in
                                                // 140 characters, or 300 blanks under one flag, then
                                                // either the order type with a second 300-character
                                                // note block or a single space.
                                                if (!App.MyApplication.ELLELIX && App.MyApplication.ELLELIX2 == false)
                                                {
                                                    if (App.MyApplication.MARCHISPA)
                                                    {
                                                        mybarr.Append(Formattastringa("", 300));
                                                    }
                                                    else
                                                    {
                                                        mybarr.Append(Formattastringa((myRow.Nota_Ordine_Trasportatore == null ? Formattastringa("", 140) : f_nota(myRow.Nota_Ordine_Trasportatore.Trim() + temacli)), 140));
                                                    }
                                                    if (App.MyApplication.MARCHISPA)
                                                    {
                                                        mybarr.Append(Formattastringa(myRow.tipoordine == null ? "" : myRow.tipoordine.Trim(), 1));
                                                        if (myRow.Nota_ord.Trim().Length > 300)
                                                        {
                                                            mybarr.Append(Formattastringa("", 300));
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                mybarr.Append(Formattastringa(f_nota(myRow.Nota_ord.Trim()).Substring(300, 600 - myRow.Nota_ord.Trim().Length), 300));
                                                            }
                                                            catch
                                                            {
                                                                mybarr.Append(Formattastringa("", 300));
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        mybarr.Append(" ");
                                                    }
                                                }
                                                // DaTrasmettere as one character; under ValleNix
                                                // five more notes of 512 characters each follow.
                                                mybarr.Append(myRow.DaTrasmettere == null ? " " : Formattastringa(myRow.DaTrasmettere, 1));
                                                if (App.MyApplication.ValleNix)
                                                {
                                                    mybarr.Append(Formattastringa((myRow.NOTA_RITIRO == null ? "" : f_nota(myRow.NOTA_RITIRO + temacli)), 512));
                                                    mybarr.Append(Formattastringa((myRow.NOTA_FATTURA == null ? "" : f_nota(myRow.NOTA_FATTURA + temacli)), 512));
                                                    mybarr.Append(Formattastringa((myRow.NOTA_MAGAZZINO == null ? "" : f_nota(myRow.NOTA_MAGAZZINO + temacli)), 512));
                                                    mybarr.Append(Formattastringa((myRow.NOTA_CONTABILITA == null ? "" : f_nota(myRow.NOTA_CONTABILITA + temacli)), 512));
                                                    mybarr.Append(Formattastringa((myRow.NOTA_CONSEGNATARIO2 == null ? "" : f_nota(myRow.NOTA_CONSEGNATARIO2 + temacli)), 512));
                                                }
                                            }
                                        }
                                        outFile2.WriteLine(mybarr.ToString());
                                    }

                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            // Remembers this order so its next rows are not taken as a new order,
                            // and keeps the row for a later shipping line.
                            mynumordprec = myRow.NumeroOrdine.ToString().Trim();
                            myRowPrec = myRow;
                            // Cartaria removes history rows for this order number, limiting the
                            // header delete to the same order date.
                            if (App.MyApplication.Cartaria)
                            {
                                App.myDB.Esegui_Query("delete from Testata_Ordine_Sto where numeroordine=" + mynumordprec + " AND data_ordine like '%" + myRow.Data_Ordine.ToString("yyyy-MM-dd") + "%'");
                                App.myDB.Esegui_Query("delete from Righe_Ordini_Sto where numeroordine=" + mynumordprec);

                            }

                            // No order change follows the last row, so the final order's shipping
                            // line is written here under the same conditions.
                            if (contaRecord == conta2)
                            {
                                if (myRow != null && myRow.Differito != "S" && App.MyApplication.SpeseSpedizione > 0 && App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA != "" && App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA != null)
                                {

                                    myRow.Prezzo_Unitario_ordine = App.MyApplication.SpeseSpedizione;
                                    myRow.Codice_Articolo_ordine = App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA;
                                    myRow.Quantita_ordine = 1;
                                    myRow.Quantita_Omaggio_ordine = 0;
                                    myRow.scontoP1_ordine = 0;
                                    myRow.scontoP2_ordine = 0;
                                    myRow.scontoP3_ordine = 0;
                                    myRow.scontoP4_ordine = 0;
                                    myRow.scontoP5_ordine = 0;
                                    myRow.scontoP6_ordine = 0;
                                    myRow.PrezzoListino = 0;
                                    myRow.ScontoListino1 = 0;
                                    myRow.ScontoListino2 = 0;
                                    myRow.ScontoListino3 = 0;
                                    myRow.ScontoListino4 = 0;
                                    Lastringa = Scrivi_riga(myRow, ref miastringa1, false, App.MyApplication.Zalterel || App.MyApplication.Opera_Keys, primariga, ref miastringa, i, conta);
                                    if (Lastringa != "")
                                    {
                                        outFile1.WriteLine(Lastringa);
                                    }
                                }
                            }
                        }
                    }
                    // The files are closed and flushed before the exported orders are archived and
                    // deleted.
                    outFile1.Close();
                    outFile2.Close();
                    if (App.MyApplication.Zalterel)
                    {
                        outFile3.Close();
                    }
                    if (App.MyApplication.VALDATEC || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0)
                    {
                        outFile4.Close();
                    }

                    // Prinorio replaces the filter so that only headers without a parent-order
                    // note are archived. strWhere2 was empty at this point anyway, because
                    // archiving runs only for a full export.
                    if (App.MyApplication.Prinorio)
                    {
                        strWhere2 = " AND (Nota_Ordine_Padre = '' OR Nota_Ordine_Padre is null)";
                    }
                    // Archiving runs only without a web server address and for a full export, in
                    // the same copy-then-delete order as Storicizza_Ordine.
                    if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                    {
                        if (snumeroordine == null || snumeroordine == "")
                        {
                            try
                            {
                                App.myDB.Esegui_Query("insert into Testata_Ordine_Sto select * from  Testata_Ordine where trasmetti <>'N' " + strWhere2);
                            }
                            catch
                            {
                                throw;
                            }
                            try
                            {
                                App.myDB.Esegui_Query("insert into Righe_Ordini_Sto select * from  Righe_Ordini where numeroordine in (Select numeroordine from Testata_Ordine where trasmetti <>'N' " + strWhere2 + ")");
                            }
                            catch
                            {
                                throw;
                            }
                            if (App.MyApplication.Opera_Keys)
                            {
                                App.myDB.Esegui_Query("insert into Righe_Ordini_Sto_DET_TAGLIE select * from  Righe_Ordini_DET_TAGLIE where numeroordine in (Select numeroordine from Testata_Ordine where trasmetti <>'N' " + strWhere2 + ")");
                            }
                            if (App.MyApplication.Rossetto)
                            {
                                App.myDB.Esegui_Query("insert into Righe_Ordini_Sto_DET  select * from  Righe_Ordini_DET  where numeroordine in (Select numeroordine from Testata_Ordine where trasmetti <>'N' " + strWhere2 + ")");
                            }
                            App.myDB.Esegui_Query("delete from  Righe_Ordini where  NumeroOrdine   in (select NumeroOrdine from Testata_Ordine where trasmetti <>'N' " + strWhere2 + " )");
                            if (App.MyApplication.Rossetto)
                            {
                                App.myDB.Esegui_Query("delete from  Righe_Ordini_DET  where  NumeroOrdine   in (select NumeroOrdine from Testata_Ordine where trasmetti <>'N' " + strWhere2 + " )");
                            }
                            App.myDB.Esegui_Query("delete from  Testata_Ordine where trasmetti <>'N' " + strWhere2);
                            // CANCELLA_CORRISPETTIVO then removes history lines with commission
                            // flag 'C'.
                            if (App.MyApplication.MyParametry.CANCELLA_CORRISPETTIVO)
                            {
                                App.myDB.Esegui_Query("delete from  Righe_Ordini_Sto where flagprovvigione1_ordine ='C' ");
                            }
                        }
                    }
                }
                catch (Exception ee)
                {
                    // Errors are logged through f_SalvaLog and not rethrown, so the caller still
                    // gets mystrpath.
                    App.MyApplication.f_SalvaLog("Errore inizio esportazione ordini ->" + ee.Message);

                }
            }
            catch (Exception eee)
            {
                App.MyApplication.f_SalvaLog("Errore inizio esportazione ordini ->" + eee.Message);
            }
            finally
            {
                // The orders and notes writers are closed here on both the success and failure
                // paths.
                if (outFile1 != null)
                {
                    outFile1.Close();
                    outFile1.Dispose();
                    outFile1 = null;
                }
                if (outFile2 != null)
                {
                    outFile2.Close();
                    outFile2.Dispose();
                    outFile2 = null;
                }
            }
            return mystrpath;
        }
        #endregion
    }
}
