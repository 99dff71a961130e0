/*
 * Turns one fixed-width text line of a canvass detail into a CANVASSD record, as a private helper
 * of the partial Cl_Database class. Field positions and numeric scales change with the
 * App.MyApplication flags VALDATEC, BELSAVIO, Opera_Keys, TALRIRO and Zalterel, so the running
 * offset e and several hard-coded positions must stay in step. Descriptions are then filled from
 * the passed TABELLE and ARTICOLI lists. The header fields are copied from the CANVASSM entry with
 * the same ID and PROGRESSIVO, and without such a header the method returns null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FieldCustomer.Models;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Data.Common;
using SQLite;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        /// <summary>
        /// stipo is stored as Flag and also selects the TALRIRO channel layout. A non-empty
        /// scodicearticolo replaces the parsed article code and skips the minimum quantity. Numeric
        /// fields that fail to parse are swallowed and left as they were, but a non-numeric riga,
        /// or a line too short for any Substring, throws.
        /// </summary>
        private CANVASSD F_record_Dettagliocanvass(string ss, string stipo, List<CANVASSM> lstescanvass, List<ARTICOLI> lsarticoli, List<TABELLE> lstabelle, string scodicearticolo)
        {
            // e is the running read position. In the default layout it takes the values 0, 10, 11,
            // 21, 23, 38, 43, 48, 58, 62, 65, 73 and 78.
            int e = 0;
            CANVASSD my_rec = new CANVASSD();
            my_rec.ID = ss.Substring(0, 10).Trim();
            e = e + 10;
            my_rec.PROGRESSIVO = ss.Substring(e, 1).Trim();
            e = e + 1;
            // riga is parsed outside any try, so a non-numeric ten-character field here aborts the
            // whole record with an exception.
            my_rec.riga = Convert.ToInt32(ss.Substring(e, 10));
            e = e + 10;
            my_rec.Grupposconto = ss.Substring(e, 2).Trim();
            // Under VALDATEC the discount group is cleared and e advances by one instead of two,
            // so every later e-based field starts one position earlier, for example the article at
            // 22 instead of 23.
            if (App.MyApplication.VALDATEC == true)
            {
                my_rec.Grupposconto = "";
                e = e + 1;
            }
            else
            {
                e = e + 2;
            }
            my_rec.Flag = stipo;
            if (scodicearticolo == "")
            {
                if (App.MyApplication.BELSAVIO == true)
                {
                    // BELSAVIO reads the article at fixed position 23, independent of e.
                    my_rec.Articolo = ss.Substring(23, 15).Trim();
                }
                else
                {
                    if (App.MyApplication.Opera_Keys == true)
                    {
                        my_rec.Articolo = ss.Substring(e, 25).Trim();
                    }
                    else
                    {
                        my_rec.Articolo = ss.Substring(e, 15).Trim();
                    }
                }
            }
            else
            {
                my_rec.Articolo = scodicearticolo;

            }
            // The offset advances by the article width even when scodicearticolo was supplied,
            // because the field is still present in the line.
            if (App.MyApplication.Opera_Keys == true)
            {
                e = e + 25;
            }
            else
            {
                e = e + 15;
            }
            if (App.MyApplication.VALDATEC == true)
            {
                // VALDATEC always takes the article from position 22, overriding a supplied
                // scodicearticolo as well.
                my_rec.Articolo = ss.Substring(22, 15).Trim();
            }
            my_rec.qtaminima = 0;
            if (scodicearticolo == "")
            {
                try
                {
                    // The minimum quantity and the discount use fixed positions 38 and 43 (48 and
                    // 53 with Opera_Keys) rather than e. A blank or non-numeric quantity leaves
                    // qtaminima at 0.
                    my_rec.qtaminima = Convert.ToDouble(ss.Substring(App.MyApplication.Opera_Keys == true ? 48 : 38, 5));
                }
                catch
                {

                }
            }
            e = e + 5;
            try
            {
                // The five digits carry two implied decimals, so "00550" becomes 5.5. On a parse
                // failure sconto keeps whatever value the record already had.
                my_rec.sconto = Convert.ToDouble(ss.Substring(App.MyApplication.Opera_Keys == true ? 53 : 43, 5)) / 100;
            }
            catch
            {

            }

            my_rec.AZZERA_SC1 = "";
            my_rec.AZZERA_SC2 = "";
            my_rec.AZZERA_SC3 = "";
            my_rec.AZZERA_SC4 = "";
            my_rec.AZZERA_SC5 = "";
            e = e + 5;
            // Supplier, subline and promotion group follow at 48, 58 and 62 in the default layout,
            // and they drive the group description below.
            my_rec.Fornitore = ss.Substring(e, 10).Trim();
            e = e + 10;
            my_rec.Sottolinea = ss.Substring(e, 4).Trim();
            e = e + 4;
            my_rec.Gruppopromozione = ss.Substring(e, 3).Trim();
            e = e + 3;
            // BELSAVIO skips 15 more characters before the price, so Prezzo2 is read at 80 instead
            // of 65.
            if (App.MyApplication.BELSAVIO == true)
            {
                e = e + 15;
            }
            if (App.MyApplication.VALDATEC == true)
            {
                my_rec.Gruppopromozione = "";
            }
            try
            {
                // The eight-digit price has three implied decimals for BELSAVIO and TALRIRO and
                // two otherwise, so "00012345" gives 12.345 or 123.45.
                if (App.MyApplication.BELSAVIO == true)
                {
                    my_rec.Prezzo2 = Convert.ToDouble(ss.Substring(e, 8).Trim()) / 1000;
                }
                else if (App.MyApplication.TALRIRO == true)
                {
                    my_rec.Prezzo2 = Convert.ToDouble(ss.Substring(e, 8).Trim()) / 1000;
                }
                else
                {
                    my_rec.Prezzo2 = Convert.ToDouble(ss.Substring(e, 8).Trim()) / 100;
                }

            }
            catch
            {

            }
            if (App.MyApplication.VALDATEC == true)
            {
                try
                {
                    // VALDATEC rereads the price from fixed position 64 with two decimals. If that
                    // read fails, the value from the generic read stays.
                    my_rec.Prezzo2 = Convert.ToDouble(ss.Substring(64, 8).Trim()) / 100;
                }
                catch
                {

                }
            }
            e = e + 8;
            try
            {
                // The second discount is five digits with two implied decimals, read right after
                // the price (73 in the default layout).
                my_rec.sconto2 = Convert.ToDouble(ss.Substring(e, 5).Trim()) / 100;
            }
            catch
            {

            }
            if (App.MyApplication.VALDATEC == true)
            {
                try
                {
                    my_rec.sconto2 = Convert.ToDouble(ss.Substring(73, 4).Trim()) / 100;
                }
                catch
                {

                }
            }
            // BELSAVIO replaces the second discount with the first one.
            if (App.MyApplication.BELSAVIO == true)
            {
                try
                {
                    my_rec.sconto2 = my_rec.sconto;
                }
                catch
                {

                }
            }
            e = e + 5;

            // FlagTiposco is read at fixed position 78 (88 with Opera_Keys), so the line must be
            // at least 79 or 89 characters long or Substring throws.
            my_rec.FlagTiposco = ss.Substring(App.MyApplication.Opera_Keys == true ? 88 : 78, 1);
            my_rec.Ok = "";
            // Zalterel overrides any earlier price with a 14-digit field at 79 carrying four
            // implied decimals; for example "00000000123450" gives 12.345.
            if (App.MyApplication.Zalterel == true)
            {
                try
                {
                    my_rec.Prezzo2= Convert.ToDouble(ss.Substring(79, 14).Trim()) / 10000;
                }
                catch
                {

                }
            }

            my_rec.Flag1 = "";
            my_rec.Flag2 = "";
            my_rec.Flag3 = "";
            my_rec.Flag4 = "";
            my_rec.Flag5 = "";
            my_rec.Flag6 = "";
            my_rec.Flag7 = "";
            my_rec.Flag8 = "";
            my_rec.Descrizionegruppo = "";
            my_rec.qtaord = 0;
            my_rec.qtaordkg = 0;

            // A line without an article describes a group. The first non-empty value among
            // discount group, supplier, subline and promotion group decides the description, and
            // the last three set Grupposconto to "**".
            if (my_rec.Articolo == "")
            {
                if (my_rec.Grupposconto != "")
                {
                    // The description comes from the first SCO entry in lstabelle with the same
                    // code. If no entry exists or its description is blank, a generic text is
                    // used.
                    if (lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).Count() > 0 && lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).First() != null)
                    {
                        my_rec.Descrizionegruppo = lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).First().DESCRIZIONE;
                    }
                    if (my_rec.Descrizionegruppo.Trim() == "")
                    {
                        my_rec.Descrizionegruppo = $"ARTICOLI DEL GRUPPO SCONTO";
                    }
                }
                else if (my_rec.Fornitore != "")
                {
                    my_rec.Grupposconto = "**";
                    my_rec.Descrizionegruppo = "PROMO PER FORNITORE";
                }
                else if (my_rec.Sottolinea != "")
                {
                    my_rec.Grupposconto = "**";
                    // For a subline the LIN entry supplies the description. Only when no entry
                    // exists does the fallback text with the code apply.
                    if (lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).Count() > 0)
                    {
                        if (lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).First() != null)
                        {
                            my_rec.Descrizionegruppo = lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).First().DESCRIZIONE;
                        }
                    }
                    else
                    {
                        my_rec.Descrizionegruppo = $"ARTICOLI DELLA SOTTOLINEA {my_rec.Sottolinea}";
                    }
                }
                else if (my_rec.Gruppopromozione != "")
                {
                    my_rec.Grupposconto = "**";
                    my_rec.Descrizionegruppo = $"ARTICOLI DELLA PROMOZIONE {my_rec.Gruppopromozione}";
                }

            }
            else if (lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).Count() > 0)
            {
                // Article attributes are copied from the first ARTICOLI entry whose Codice matches
                // the trimmed article. When none matches, these fields are left untouched.
                my_rec.Descrizionearticolo = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().Descrizione;
                my_rec.FlagPesovar = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().FlagPesovar;
                my_rec.articolosconto = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().articolosconto;
                my_rec.CodSconto1 = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().CodSconto1;
                my_rec.CodSconto2 = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().CodSconto2;
            }



            // Header fields start with neutral defaults: an unbounded validity range, Tutti "S",
            // empty codes, PREZZIIW "1" and both exclusions set to "N".
            my_rec.Dal_tes = DateTime.MinValue;
            my_rec.Al_tes = DateTime.MaxValue;
            my_rec.Tutti_tes = "S";
            my_rec.Canale_tes = "";
            my_rec.Filiale_tes = "";
            my_rec.Agente_tes = "";
            my_rec.Tipocliente_tes = "";
            my_rec.Cliente_tes = "";
            my_rec.Soglia_tes = 0;
            my_rec.Tiposconto_tes = "";
            my_rec.Ok_tes = "";
            my_rec.Obbligatorio_tes = "";
            my_rec.Sottocanale_tes = "";
            my_rec.Tipologia_tes = "";
            my_rec.Flag1_tes = "";
            my_rec.Flag2_tes = "";
            my_rec.Flag3_tes = "";
            my_rec.Flag4_tes = "";
            my_rec.Flag5_tes = "";
            my_rec.Flag6_tes = "";
            my_rec.Flag7_tes = "";
            my_rec.Flag8_tes = "";
            my_rec.Descrizionecanale_tes = "";
            my_rec.Nomeagente_tes = "";
            my_rec.Nomecliente_tes = "";
            my_rec.Filiale2_tes = "";
            my_rec.Listino_tes = "";
            my_rec.PREZZIIW = "1";
            my_rec.Escludi_Sconto_Quantita = "N";
            my_rec.Escludi_Sconto_Logistico = "N";

            // Under TALRIRO the channel description comes from the line itself, as 16 characters
            // at 93 for type V or 4 characters at 83 for type O, provided the line is long enough.
            // The header copy below skips this field for TALRIRO so this value is not overwritten.
            if (App.MyApplication.TALRIRO)
            {
                if (stipo == "V" && ss.Length > 113)
                {
                    my_rec.Descrizionecanale_tes = ss.Substring(93, 16).Trim();
                }
                else if (stipo == "O" && ss.Length > 87)
                {
                    my_rec.Descrizionecanale_tes = ss.Substring(83, 4).Trim();
                }
            }

            // The header is the CANVASSM whose ID and PROGRESSIVO match this line's, and all its
            // fields are copied onto the detail.
            if (lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).Count() > 0)
            {
                my_rec.Dal_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Dal;
                my_rec.Al_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Al;
                my_rec.Tutti_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tutti;
                my_rec.Canale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Canale;
                my_rec.Filiale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale;
                my_rec.Agente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Agente;
                my_rec.Tipocliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tipocliente;
                my_rec.Cliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Cliente;
                my_rec.Soglia_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Soglia;
                my_rec.Tiposconto_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tiposconto;
                my_rec.Ok_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Ok;
                my_rec.Obbligatorio_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Obbligatorio;
                my_rec.Sottocanale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Sottocanale;
                my_rec.Tipologia_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tipologia;
                my_rec.Flag1_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag1;
                my_rec.Flag2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag2;
                my_rec.Flag3_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag3;
                my_rec.Flag4_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag4;
                my_rec.Flag5_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag5;
                my_rec.Flag6_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag6;
                my_rec.Flag7_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag7;
                my_rec.Flag8_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Flag8;
                if(App.MyApplication.TALRIRO==false)
                    my_rec.Descrizionecanale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Descrizionecanale;
                my_rec.Nomeagente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomeagente;
                my_rec.Nomecliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomecliente;
                my_rec.Filiale2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale2;
                my_rec.Listino_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Listino.Trim();
                my_rec.PREZZIIW = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().PREZZIIW;
                my_rec.Escludi_Sconto_Quantita = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Escludi_Sconto_Quantita;
                my_rec.Escludi_Sconto_Logistico = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Escludi_Sconto_Logistico;


                // For header discount type P or S under VALDATEC the price is zeroed. For type T
                // the line discount is zeroed, whatever value was parsed.
                if (my_rec.Tiposconto_tes == "P" || my_rec.Tiposconto_tes == "S")
                {
                    if (App.MyApplication.VALDATEC == true)
                    {
                        my_rec.Prezzo2 = 0;
                    }
                }
                if (my_rec.Tiposconto_tes == "T")
                {
                    my_rec.sconto = 0;
                }

            }
            else
            {
                // A detail with no matching header is rejected, so callers must handle a null
                // result.
                my_rec = null;
            }

            return my_rec;
        }

    }
}
