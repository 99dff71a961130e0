/*
 * Turns one fixed-width text line into a STORICO record, merges a newly read record into an
 * existing one, and writes a record back to the storico table. F_record_Storico picks column
 * offsets from application-wide flags (ELLELIX, MARCHISPA, Galtedex, Garroren, TALRIRO, the
 * Societa name and TIPOAZIENDA), so the same line is read differently per installation. A parsed
 * record fills only its first set of values. Shifta_Storico pushes an existing record's values one
 * slot down into the 2, 3 and 4 fields when the new purchase date is later. Update_Storico stores
 * all four slots, matched on trimmed client and article codes.
 */
using Newtonsoft.Json;
using System;
#pragma warning disable 1591
namespace FieldCustomer.General
{
    public partial class Cl_Database
    {

        /// <summary>
        /// Parses ss by fixed character positions and returns a record, or null when the line is
        /// skipped. insdoc is set to false only in the Garroren over-length case; every other
        /// return leaves it true. Each Substring assumes ss is long enough for the offsets of the
        /// active flag, otherwise it throws ArgumentOutOfRangeException.
        /// </summary>
        private STORICO F_record_Storico(string ss, ref bool insdoc)
        {
            insdoc = true;
            // With Garroren, lines longer than 266 characters give null and insdoc false.
            if (App.MyApplication.Garroren == true && ss.Length > 266)
            {
                insdoc = false;
                return null;
            }

            // A line whose character at index 249 is "-" is dropped with null, while insdoc stays
            // true.
            if (ss.Length > 245)
            {
                if (ss.Substring(249, 1) == "-")
                    return null;
            }

            STORICO x = new STORICO();

            // ml is both the offset and the width of the client code: 10 reads characters 10 to
            // 19, ELLELIX's 6 reads characters 6 to 11. If that field is blank, the code comes
            // from the first ml characters instead.
            var ml = 10;
            if (App.MyApplication.ELLELIX == true)
                ml = 6;

            x.Cliente = ss.Substring(ml, ml).Trim();
            x.Maggiorazione = 0;
            x.Maggiorazione2 = 0;
            x.Maggiorazione3 = 0;
            x.Maggiorazione4 = 0;
            if (x.Cliente.Trim() == "")
            {
                x.Cliente = ss.Substring(0, ml).Trim();
            }

            //Ellelix
            if (App.MyApplication.ELLELIX == true)
            {
                // The article code is 15 characters at 104 for ELLELIX, at 112 otherwise.
                x.Articolo = ss.Substring(104, 15).Trim();
            }
            else
            {
                x.Articolo = ss.Substring(112, 15).Trim();
            }

            // gg, mm and yy are read as ddMMyyyy from an offset chosen in this order: MARCHISPA
            // 56, Galtedex 24, Societa name match 40, ELLELIX 40, otherwise 48. A blank part
            // becomes 0. For example "15032021" at the offset gives gg 15, mm 3, yy 2021.
            int gg = 0;
            int mm = 0;
            int yy = 0;
            bool ii = false;
            if (App.MyApplication.MARCHISPA == true)
            {
                gg = ss.Substring(56, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(56, 2));
                mm = ss.Substring(58, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(58, 2));
                yy = ss.Substring(60, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(60, 4));
            }
            else if (App.MyApplication.Galtedex == true)
            {
                gg = ss.Substring(24, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(24, 2));
                mm = ss.Substring(26, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(26, 2));
                yy = ss.Substring(28, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(28, 4));
            }
            else if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("ALNEZO ZENDAREN") >= 0)
            {
                gg = ss.Substring(40, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(40, 2));
                mm = ss.Substring(42, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(42, 2));
                yy = ss.Substring(44, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(44, 4));
            }
            //Ellelix
            else if (App.MyApplication.ELLELIX == true)
            {
                gg = ss.Substring(40, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(40, 2));
                mm = ss.Substring(42, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(42, 2));
                yy = ss.Substring(44, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(44, 4));
            }
            else
            {
                gg = ss.Substring(48, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(48, 2));
                mm = ss.Substring(50, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(50, 2));
                yy = ss.Substring(52, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(52, 4));
            }

            // ii is set when any part is outside 1-31, 1-12 or 1900-2050. Blank parts read as 0,
            // so they always set it.
            if (gg < 1 || gg > 31)
                ii = true;
            if (mm < 1 || mm > 12)
                ii = true;
            if (yy < 1900 || yy > 2050)
                ii = true;

            // Branches are tried in this order, so a Garroren line with a valid date falls through
            // to the later flag checks. For Garroren with an invalid date, the date is re-read as
            // ddMMyyyy from offset 32 and built directly.
            if (ii == true && App.MyApplication.Garroren == true)
            {
                gg = ss.Substring(32, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(32, 2));
                mm = ss.Substring(34, 2).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(34, 2));
                yy = ss.Substring(36, 4).Trim() == "" ? 0 : Convert.ToInt32(ss.Substring(36, 4));
                x.DataAcquisto = new DateTime(yy, mm, gg);
            }
            else if (App.MyApplication.Galtedex == true)
            {
                // Galtedex, the Societa match and ELLELIX use the 8 characters at offset 48 when
                // the primary date was invalid. Otherwise they use the same 8 characters the parts
                // came from. Either value goes through GetDateValue and Convert.ToDateTime.
                if (ii == true)
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim()));
                }
                else
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(24, 8).Trim()));
                }
            }
            else if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("ALNEZO ZENDAREN") >= 0)
            {
                if (ii == true)
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim()));
                }
                else
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(40, 8).Trim()));
                }
            }
            else if (App.MyApplication.MARCHISPA == true)
            {
                // MARCHISPA ignores ii: it uses offset 56 unless those 8 characters are all zeros,
                // then falls back to offset 32.
                if (ss.Substring(56, 8).Trim() != "00000000")
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(56, 8).Trim()));
                }
                else
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim()));
                }
            }
            //Ellelix
            else if (App.MyApplication.ELLELIX == true)
            {
                if (ii == true)
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(48, 8).Trim()));
                }
                else
                {
                    x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(40, 8).Trim()));
                }
            }
            else
            {
                // In the default layout, an invalid date is read from offset 56, or from 32 if 56
                // is blank. A valid date is built directly from the parts already parsed.
                if (ii == true)
                {
                    if (ss.Substring(56, 8).Trim() == "")
                    {
                        x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(32, 8).Trim()));
                    }
                    else
                    {
                        x.DataAcquisto = Convert.ToDateTime(GetDateValue(ss.Substring(56, 8).Trim()));
                    }
                }
                else
                {
                    x.DataAcquisto = new DateTime(yy, mm, gg);
                }
            }

            x.QtaVenduta = 0;
            x.UnitaVendita = "";
            x.Omaggi = 0;
            x.UvOma = "";
            x.ScontoP6 = 0;
            x.ScontoP7 = 0;
            x.ScontoP62 = 0;
            x.ScontoP72 = 0;
            x.ScontoP63 = 0;
            x.ScontoP73 = 0;
            x.ScontoP64 = 0;
            x.ScontoP74 = 0;
            x.InPromo1 = "";
            x.InPromo2 = "";
            x.InPromo3 = "";
            x.InPromo4 = "";
            int hh = 0;
            // hh shifts the default price, discount and gift offsets by 2 for MARCHISPA. In the
            // default quantity branch below, hh is always 0, because MARCHISPA is handled before
            // it.
            if (App.MyApplication.MARCHISPA == true)
            {
                hh = 2;
            }
            //Ellelix
            if (App.MyApplication.ELLELIX == true)
            {
                // For ELLELIX, the quantity is 9 characters at 122 scaled down by 1000. The
                // 3-digit field at 131 sets unit "C" when above 1, otherwise the unit is "U".
                x.QtaVenduta = Convert.ToDouble(GetDecimalValue(ss.Substring(122, 9), 3)) / 1000;
                x.UnitaVendita = "U";
                if (Convert.ToInt32(ss.Substring(131, 3)) > 1)
                    x.UnitaVendita = "C";
            }
            else if (App.MyApplication.MARCHISPA == true)
            {
                x.QtaVenduta = Convert.ToDouble(ss.Substring(139, 9)) / 1000;
                x.UnitaVendita = "U";
                if (Convert.ToInt32(ss.Substring(148, 3)) > 1)
                    x.UnitaVendita = "C";
            }
            else if (App.MyApplication.Garroren == true)
            {
                // Garroren keeps the 6-digit quantity at 252 as a whole number and takes the unit
                // character at 250.
                x.QtaVenduta = Convert.ToInt32(ss.Substring(252, 6));
                x.UnitaVendita = ss.Substring(250, 1);
            }
            else
            {
                // The default layout reads a quantity only when the 9-character field at 149 (the
                // same field read as price below) is neither all zeros nor contains "*". Otherwise
                // quantity and unit are set to 0 and empty.
                if (ss.Substring(149 + hh, 9) != "000000000" && ss.Substring(149 + hh, 9).IndexOf("*") < 0)
                {
                    x.QtaVenduta = Convert.ToDouble(GetDecimalValue(ss.Substring(252 + hh, 9), 3)) / 1000;
                    // TALRIRO replaces the quantity with the field at 137 and keeps its decimals.
                    // All other installations truncate toward zero, so 12.5 becomes 12.
                    if (App.MyApplication.TALRIRO == true)
                    {
                        x.QtaVenduta = Convert.ToDouble(GetDecimalValue(ss.Substring(137, 9), 3)) / 1000;
                    }
                    else
                    {
                        x.QtaVenduta = Convert.ToDouble(decimal.Truncate(Convert.ToDecimal(x.QtaVenduta)));
                    }
                    x.UnitaVendita = ss.Substring(250 + hh, 1);
                }
                else
                {
                    x.QtaVenduta = 0;
                    x.UnitaVendita = "";
                }
            }
            //Ellelix
            if (App.MyApplication.ELLELIX == true)
            {
                x.Prezzo = 0;
                // For ELLELIX, the price at 134 is scaled by 1000 and skipped when it holds "*" or
                // "-". The two discounts at 143 and 147 are scaled by 100, and each stays 0 when
                // it contains "*".
                if ((ss.Substring(134, 9).IndexOf("*") < 0) && ss.Substring(134, 9).IndexOf("-") < 0)
                    x.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(134, 9), 3)) / 1000;

                x.ScontoP1 = 0;
                if (ss.Substring(143, 4).IndexOf("*") < 0)
                    x.ScontoP1 = Convert.ToDouble(GetDecimalValue(ss.Substring(143, 4), 2)) / 100;

                x.ScontoP2 = 0;
                if (ss.Substring(147, 4).IndexOf("*") < 0)
                    x.ScontoP2 = Convert.ToDouble(GetDecimalValue(ss.Substring(147, 4), 2)) / 100;


                // Seven zeros at 158 turn the whole line into a free-goods line. The sale quantity
                // and unit move into Omaggi and UvOma, and the sale fields are cleared.
                if (ss.Substring(158, 7) == "0000000")
                {
                    x.Omaggi = x.QtaVenduta;
                    x.QtaVenduta = 0;
                    x.UvOma = x.UnitaVendita;
                    x.UnitaVendita = "";
                }
                else
                {
                    x.Omaggi = 0;
                    x.UvOma = "";
                }

            }
            else
            {

                x.Prezzo = 0;
                // The price is at 149 plus hh, and five 4-character discounts are at 158, 162,
                // 166, 170 and 174 plus hh. A field with "*" leaves its value at 0, and so does a
                // price with "-".
                if ((ss.Substring(149 + hh, 9).IndexOf("*") < 0) && ss.Substring(149 + hh, 9).IndexOf("-") < 0)
                    x.Prezzo = Convert.ToDouble(GetDecimalValue(ss.Substring(149 + hh, 9), 3)) / 1000;

                x.ScontoP1 = 0;
                if (ss.Substring(158 + hh, 4).IndexOf("*") < 0)
                    x.ScontoP1 = Convert.ToDouble(GetDecimalValue(ss.Substring(158 + hh, 4), 2)) / 100;

                x.ScontoP2 = 0;
                if (ss.Substring(162 + hh, 4).IndexOf("*") < 0)
                    x.ScontoP2 = Convert.ToDouble(GetDecimalValue(ss.Substring(162 + hh, 4), 2)) / 100;

                x.ScontoP3 = 0;
                if (ss.Substring(166 + hh, 4).IndexOf("*") < 0)
                    x.ScontoP3 = Convert.ToDouble(GetDecimalValue(ss.Substring(166 + hh, 4), 2)) / 100;

                x.ScontoP4 = 0;
                if (ss.Substring(170 + hh, 4).IndexOf("*") < 0)
                    x.ScontoP4 = Convert.ToDouble(GetDecimalValue(ss.Substring(170 + hh, 4), 2)) / 100;

                x.ScontoP5 = 0;
                if (ss.Substring(174 + hh, 4).IndexOf("*") < 0)
                    x.ScontoP5 = Convert.ToDouble(GetDecimalValue(ss.Substring(174 + hh, 4), 2)) / 100;

                // From here MARCHISPA uses a shift of 1 instead of 2, so its gift flag is read at
                // 265, the gift unit at 251 and the gift quantity from 253.
                if (App.MyApplication.MARCHISPA == true)
                    hh = hh - 1;
                x.Omaggi = 0;
                x.UvOma = "";

                // An "S" at 264 plus hh marks free goods. The gift quantity comes from 9
                // characters at 252 plus hh and its unit from 250 plus hh, while the sale quantity
                // is left as read.
                if (ss.Length > 265)
                {
                    if (ss.Substring(264 + hh, 1) == "S")
                    {
                        x.Omaggi = Convert.ToDouble(GetDecimalValue(ss.Substring(252 + hh, 9), 3)) / 1000;
                        x.UvOma = ss.Substring(250 + hh, 1);
                        // TALRIRO instead moves the sale quantity and unit into the gift fields
                        // and clears the sale ones.
                        if (App.MyApplication.TALRIRO == true)
                        {
                            x.Omaggi = x.QtaVenduta;
                            x.QtaVenduta = 0;
                            x.UvOma = x.UnitaVendita;
                            x.UnitaVendita = "";
                        }
                    }
                }
            }

            // A line with neither sold nor free quantity is counted as one unit sold.
            if (x.QtaVenduta == 0)
            {
                if (x.Omaggi == 0)
                {
                    x.QtaVenduta = 1;
                }
            }

            // Slots 2 to 4 start empty, with dates set to DateTime.MinValue, so a freshly parsed
            // record carries only its own purchase. Shifta_Storico fills these slots when merging
            // into an existing record.
            x.DataAcquisto2 = DateTime.MinValue;
            x.QtaVenduta2 = 0;
            x.UnitaVendita2 = "";
            x.Costo1 = 0;
            x.Prezzo2 = 0;
            x.ScontoP12 = 0;
            x.ScontoP22 = 0;
            x.ScontoP32 = 0;
            x.ScontoP42 = 0;
            x.ScontoP52 = 0;
            x.Omaggi2 = 0;
            x.UvOma2 = "";
            x.Costo2 = 0;
            x.DataAcquisto3 = DateTime.MinValue;
            x.Prezzo3 = 0;
            x.ScontoP13 = 0;
            x.ScontoP23 = 0;
            x.ScontoP33 = 0;
            x.ScontoP43 = 0;
            x.ScontoP53 = 0;
            x.Omaggi3 = 0;
            x.UvOma3 = "";
            x.Costo3 = 0;
            x.DataAcquisto4 = DateTime.MinValue;
            x.Prezzo4 = 0;
            x.ScontoP14 = 0;
            x.ScontoP24 = 0;
            x.ScontoP34 = 0;
            x.ScontoP44 = 0;
            x.ScontoP54 = 0;
            x.Omaggi4 = 0;
            x.ScontoP6 = 0;
            x.ScontoP7 = 0;
            x.ScontoP62 = 0;
            x.ScontoP72 = 0;
            x.ScontoP63 = 0;
            x.ScontoP73 = 0;
            x.ScontoP64 = 0;
            x.ScontoP74 = 0;
            x.UvOma4 = "";
            x.Costo4 = 0;


            // Costo1 needs more than 301 characters and an accepted f_num check on the 13
            // characters at 288. It is scaled by 10000, so "0000000125000" gives 12.5.
            if (ss.Length > 280)
            {
                if (ss.Length > 301)
                {
                    if (f_num(ss.Substring(288, 13)))
                    {
                        x.Costo1 = Convert.ToDouble(ss.Substring(288, 13)) / 10000;
                    }
                }
            }

            // ScontoP6 and ScontoP7 are read only when TIPOAZIENDA is empty or STANDARD and the
            // line is longer than 274 characters. Each 4-character field is divided by 100, so
            // "1050" gives 10.5. A field that fails to convert leaves its value at 0.
            if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
            {
                if (ss.Length > 274)
                {
                    try
                    {
                        x.ScontoP6 = Convert.ToDouble(ss.Substring(265, 4)) / 100;
                    }
                    catch
                    {
                    }
                    try
                    {
                        x.ScontoP7 = Convert.ToDouble(ss.Substring(269, 4)) / 100;
                    }
                    catch
                    {
                    }
                }
            }


            // A "-" at position 79 negates sold and free quantities for the same TIPOAZIENDA
            // values. It runs after the one-unit default, so a signed line with no quantities
            // yields -1.
            if (ss.Substring(79, 1) == "-")
            {
                if (App.MyApplication.MyParametry.TIPOAZIENDA == "" || App.MyApplication.MyParametry.TIPOAZIENDA == "STANDARD")
                {
                    x.QtaVenduta = -x.QtaVenduta;
                    x.Omaggi = -x.Omaggi;
                }
            }
            return x;
        }

        /// <summary>
        /// Merges my_rec_cli into my_old_rec in place. Only a strictly later purchase date triggers
        /// the shift. An equal or earlier date leaves my_old_rec unchanged apart from the
        /// UnitaVendita4 check at the end.
        /// </summary>
        public void Shifta_Storico(STORICO my_old_rec, STORICO my_rec_cli)
        {
            if (my_rec_cli.DataAcquisto > my_old_rec.DataAcquisto)
            {
                // Each group moves slot 3 to 4, 2 to 3 and 1 to 2, dropping the old slot 4, then
                // copies the new record's value into slot 1.
                my_old_rec.DataAcquisto4 = my_old_rec.DataAcquisto3;
                my_old_rec.DataAcquisto3 = my_old_rec.DataAcquisto2;
                my_old_rec.DataAcquisto2 = my_old_rec.DataAcquisto;
                my_old_rec.DataAcquisto = my_rec_cli.DataAcquisto;
                // Listino and Costo are shifted, but slot 1 is not taken from my_rec_cli, so
                // Listino and Costo1 keep their previous values. ScontoP6 and ScontoP7 are not
                // touched here.
                my_old_rec.Listino4 = my_old_rec.Listino3;
                my_old_rec.Listino3 = my_old_rec.Listino2;
                my_old_rec.Listino2 = my_old_rec.Listino;

                my_old_rec.Costo4 = my_old_rec.Costo3;
                my_old_rec.Costo3 = my_old_rec.Costo2;
                my_old_rec.Costo2 = my_old_rec.Costo1;

                my_old_rec.QtaVenduta4 = my_old_rec.QtaVenduta3;
                my_old_rec.QtaVenduta3 = my_old_rec.QtaVenduta2;
                my_old_rec.QtaVenduta2 = my_old_rec.QtaVenduta;
                my_old_rec.QtaVenduta = my_rec_cli.QtaVenduta;
                my_old_rec.Omaggi4 = my_old_rec.Omaggi3;
                my_old_rec.Omaggi3 = my_old_rec.Omaggi2;
                my_old_rec.Omaggi2 = my_old_rec.Omaggi;
                my_old_rec.Omaggi = my_rec_cli.Omaggi;
                my_old_rec.UnitaVendita4 = my_old_rec.UnitaVendita3;
                my_old_rec.UnitaVendita3 = my_old_rec.UnitaVendita2;
                my_old_rec.UnitaVendita2 = my_old_rec.UnitaVendita;
                my_old_rec.UnitaVendita = my_rec_cli.UnitaVendita;
                my_old_rec.UvOma4 = my_old_rec.UvOma3;
                my_old_rec.UvOma3 = my_old_rec.UvOma2;
                my_old_rec.UvOma2 = my_old_rec.UvOma;
                my_old_rec.UvOma = my_rec_cli.UvOma;
                my_old_rec.Prezzo4 = my_old_rec.Prezzo3;
                my_old_rec.Prezzo3 = my_old_rec.Prezzo2;
                my_old_rec.Prezzo2 = my_old_rec.Prezzo;
                my_old_rec.Prezzo = my_rec_cli.Prezzo;
                my_old_rec.ScontoP14 = my_old_rec.ScontoP13;
                my_old_rec.ScontoP13 = my_old_rec.ScontoP12;
                my_old_rec.ScontoP12 = my_old_rec.ScontoP1;
                my_old_rec.ScontoP1 = my_rec_cli.ScontoP1;
                my_old_rec.ScontoP24 = my_old_rec.ScontoP23;
                my_old_rec.ScontoP23 = my_old_rec.ScontoP22;
                my_old_rec.ScontoP22 = my_old_rec.ScontoP2;
                my_old_rec.ScontoP2 = my_rec_cli.ScontoP2;
                my_old_rec.ScontoP34 = my_old_rec.ScontoP33;
                my_old_rec.ScontoP33 = my_old_rec.ScontoP32;
                my_old_rec.ScontoP32 = my_old_rec.ScontoP3;
                my_old_rec.ScontoP3 = my_rec_cli.ScontoP3;
                my_old_rec.ScontoP44 = my_old_rec.ScontoP43;
                my_old_rec.ScontoP43 = my_old_rec.ScontoP42;
                my_old_rec.ScontoP42 = my_old_rec.ScontoP4;
                my_old_rec.ScontoP4 = my_rec_cli.ScontoP4;
                my_old_rec.ScontoP54 = my_old_rec.ScontoP53;
                my_old_rec.ScontoP53 = my_old_rec.ScontoP52;
                my_old_rec.ScontoP52 = my_old_rec.ScontoP5;
                my_old_rec.ScontoP5 = my_rec_cli.ScontoP5;
                my_old_rec.InPromo4 = my_old_rec.InPromo3;
                my_old_rec.InPromo3 = my_old_rec.InPromo2;
                my_old_rec.InPromo2 = my_old_rec.InPromo1;
                my_old_rec.InPromo1 = my_rec_cli.InPromo1;
            }
            // UnitaVendita4 is never null after this call, whether or not a shift happened.
            if (my_old_rec.UnitaVendita4 == null)
            {
                my_old_rec.UnitaVendita4 = "";
            }
        }

        /// <summary>
        /// Writes every slot of obj to the storico row whose trimmed cliente and Articolo equal
        /// obj's trimmed codes. A null obj returns 0 without touching the database.
        /// </summary>
        public int Update_Storico(STORICO obj)
        {


            if (obj == null)
            {
                return 0;
            }
            else
            {
                // Numbers are inlined with ToString and any comma is replaced by a dot, so a value
                // shown as 12,5 is written as 12.5. Dates are inlined as date('yyyy-MM-dd'), so
                // DateTime.MinValue becomes date('0001-01-01'). Text columns use ? placeholders.
                string query =
                 "update storico set " +
                    "    DataAcquisto = date('" + ((DateTime)(obj.DataAcquisto)).ToString("yyyy-MM-dd") + "') " +
                    ", QtaVenduta = " + obj.QtaVenduta.ToString().Replace(",", ".") +
                    ", UnitaVendita = ? " +
                    ", Prezzo = " + obj.Prezzo.ToString().Replace(",", ".") +
                    ", ScontoP1 = " + obj.ScontoP1.ToString().Replace(",", ".") +
                    ", ScontoP2 = " + obj.ScontoP2.ToString().Replace(",", ".") +
                    ", ScontoP3 = " + obj.ScontoP3.ToString().Replace(",", ".") +
                    ", ScontoP4 = " + obj.ScontoP4.ToString().Replace(",", ".") +
                    ", ScontoP5 = " + obj.ScontoP5.ToString().Replace(",", ".") +
                    ", ScontoP6 = " + obj.ScontoP6.ToString().Replace(",", ".") +
                    ", ScontoP7 = " + obj.ScontoP7.ToString().Replace(",", ".") +
                    ", Omaggi = " + obj.Omaggi.ToString().Replace(",", ".") +
                    ", UvOma = ? " +
                    ", DataAcquisto2 = date('" + ((DateTime)obj.DataAcquisto2).ToString("yyyy-MM-dd") + "') " +
                    ", QtaVenduta2 = " + obj.QtaVenduta2.ToString().Replace(",", ".") +
                    ", UnitaVendita2 = ? " +
                    ", Prezzo2 = " + obj.Prezzo2.ToString().Replace(",", ".") +
                    ", ScontoP12 = " + obj.ScontoP12.ToString().Replace(",", ".") +
                    ", ScontoP22 = " + obj.ScontoP22.ToString().Replace(",", ".") +
                    ", ScontoP32 = " + obj.ScontoP32.ToString().Replace(",", ".") +
                    ", ScontoP42 = " + obj.ScontoP42.ToString().Replace(",", ".") +
                    ", ScontoP52 = " + obj.ScontoP52.ToString().Replace(",", ".") +
                    ", Omaggi2 = " + obj.Omaggi2.ToString().Replace(",", ".") +
                    ", UvOma2 = ? " +
                    ", DataAcquisto3 = date('" + ((DateTime)obj.DataAcquisto3).ToString("yyyy-MM-dd") + "') " +
                    ", QtaVenduta3 = " + obj.QtaVenduta3.ToString().Replace(",", ".") +
                    ", UnitaVendita3 = ? " +
                    ", Prezzo3 = " + obj.Prezzo3.ToString().Replace(",", ".") +
                    ", ScontoP13 = " + obj.ScontoP13.ToString().Replace(",", ".") +
                    ", ScontoP23 = " + obj.ScontoP23.ToString().Replace(",", ".") +
                    ", ScontoP33 = " + obj.ScontoP33.ToString().Replace(",", ".") +
                    ", ScontoP43 = " + obj.ScontoP43.ToString().Replace(",", ".") +
                    ", ScontoP53 = " + obj.ScontoP53.ToString().Replace(",", ".") +
                    ", Omaggi3 = " + obj.Omaggi3.ToString().Replace(",", ".") +
                    ", UvOma3 = ? " +
                    ", DataAcquisto4 = date('" + ((DateTime)obj.DataAcquisto4).ToString("yyyy-MM-dd") + "') " +
                    ", QtaVenduta4 = " + obj.QtaVenduta4.ToString().Replace(",", ".") +
                    ", UnitaVendita4 = ? " +
                    ", Prezzo4 = " + obj.Prezzo4.ToString().Replace(",", ".") +
                    ", ScontoP14 = " + obj.ScontoP14.ToString().Replace(",", ".") +
                    ", ScontoP24 = " + obj.ScontoP24.ToString().Replace(",", ".") +
                    ", ScontoP34 = " + obj.ScontoP34.ToString().Replace(",", ".") +
                    ", ScontoP44 = " + obj.ScontoP44.ToString().Replace(",", ".") +
                    ", ScontoP54 = " + obj.ScontoP54.ToString().Replace(",", ".") +
                    ", Omaggi4 = " + obj.Omaggi4.ToString().Replace(",", ".") +
                    ", UvOma4 = ? " +
                    ", ScontoP62 = " + obj.ScontoP62.ToString().Replace(",", ".") +
                    ", ScontoP63 = " + obj.ScontoP63.ToString().Replace(",", ".") +
                    ", ScontoP64 = " + obj.ScontoP64.ToString().Replace(",", ".") +
                    ", ScontoP72 = " + obj.ScontoP72.ToString().Replace(",", ".") +
                    ", ScontoP73 = " + obj.ScontoP73.ToString().Replace(",", ".") +
                    ", ScontoP74 = " + obj.ScontoP74.ToString().Replace(",", ".") +
                    ", Listino = ? " +
                    ", Listino2 = ? " +
                    ", Listino3 = ? " +
                    ", Listino4 = ? " +
                    ", InPromo1 = ? " +
                    ", InPromo2 = ? " +
                    ", InPromo3 = ? " +
                    ",  InPromo4 = ? " +
                    " where " +
                    " trim(cliente) = ? AND " +
                    " trim(Articolo) = ?";

                // The order must match the ? placeholders in the query: eight unit columns, four
                // Listino, four InPromo, then cliente and Articolo, 18 in all. Null strings are
                // sent as "".
                object[] args = new object[]
                {
                    (object)obj.UnitaVendita ?? "",
                    (object)obj.UvOma ?? "",
                    (object)obj.UnitaVendita2 ?? "",
                    (object)obj.UvOma2 ?? "",
                    (object)obj.UnitaVendita3 ?? "",
                    (object)obj.UvOma3 ?? "",
                    (object)obj.UnitaVendita4 ?? "",
                    (object)obj.UvOma4 ?? "",
                    (object)obj.Listino ?? "",
                    (object)obj.Listino2 ?? "",
                    (object)obj.Listino3 ?? "",
                    (object)obj.Listino4 ?? "",
                    (object)obj.InPromo1 ?? "",
                    (object)obj.InPromo2 ?? "",
                    (object)obj.InPromo3 ?? "",
                    (object)obj.InPromo4 ?? "",
                    obj.Cliente.Trim(),
                    obj.Articolo.Trim()
                };

                // Waits on the asynchronous call through Result and returns its integer scalar.
                return _database.ExecuteScalarAsync<int>(query, args).Result;
            }
        }
    }
}
