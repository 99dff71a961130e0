/*
 * Turns rows read from the SQL source into the app's local model records: canvass detail lines,
 * numerators, EAN codes, mix discounts, brand discount caps and stock availability. Each helper
 * reads named columns, turns DBNull into a default (empty string, 0, 1 or DateTime.MinValue) and
 * usually trims text. Some helpers do more than map fields. The two numerator readers update local
 * counters through App.myDB when a row belongs to this terminal and the current year. The canvass
 * mapper reads matching header data from a list and may query the local LISTINO table. Many
 * results also depend on App.MyApplication flags such as Raltadex and on the company name in the
 * parameters.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using FieldCustomer.Models;
using System.Net.Http;
using System.Net.Http.Headers;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {
        /// <summary>
        /// Builds one CANVASSD from a detail row. stipo always becomes Flag. A non-empty sarticolo
        /// replaces the row's Articolo. A non-empty sfornitore picks the supplier-promo
        /// description. Header fields ending in _tes are copied from the first lstescanvass entry
        /// whose trimmed ID and PROGRESSIVO match the row.
        /// </summary>
        private static CANVASSD F_record_Row_Canvassd(System.Data.DataRow dtrow, string stipo, List<CANVASSM> lstescanvass, List<TABELLE> lstabelle
                                                     , string sarticolo, string sfornitore)
        {
            // Filled only for companies whose name contains SERRA, from the matched header's
            // NOTA_CANVASS. It is later used as the LISTINO TIPO when looking up Prezzo2.
            string smarchio = "";

            CANVASSD my_rec = new CANVASSD();

            my_rec.ID = dtrow["ID"] == DBNull.Value ? "" : dtrow["ID"].ToString();
            my_rec.PROGRESSIVO = dtrow["PROGRESSIVO"] == DBNull.Value ? "" : dtrow["PROGRESSIVO"].ToString();

            my_rec.riga = dtrow["RIGA"] == DBNull.Value ? 1 : System.Convert.ToInt32(dtrow["RIGA"].ToString());

            my_rec.Grupposconto = dtrow["Grupposconto"] == DBNull.Value ? "" : dtrow["Grupposconto"].ToString().Trim();
            my_rec.Flag = stipo;

            if (sarticolo == "")
                my_rec.Articolo = dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            else
                my_rec.Articolo = sarticolo;

            // qtaminima is read only for rows tied to an article. Group, sottolinea and promotion
            // rows keep whatever default CANVASSD gives it.
            if (my_rec.Articolo != "")
                my_rec.qtaminima = dtrow["qtaminima"] == DBNull.Value ? 1 : System.Convert.ToDouble(dtrow["qtaminima"].ToString());

            my_rec.sconto = dtrow["sconto"] == DBNull.Value ? 1 : System.Convert.ToDouble(dtrow["sconto"].ToString());
            my_rec.Fornitore = dtrow["Fornitore"] == DBNull.Value ? "" : dtrow["Fornitore"].ToString().Trim();
            my_rec.Sottolinea = dtrow["Sottolinea"] == DBNull.Value ? "" : dtrow["Sottolinea"].ToString().Trim();
            my_rec.Gruppopromozione = dtrow["Gruppopromozione"] == DBNull.Value ? "" : dtrow["Gruppopromozione"].ToString().Trim();

            my_rec.Prezzo2 = dtrow["Prezzo2"] == DBNull.Value ? 1 : System.Convert.ToDouble(dtrow["Prezzo2"].ToString());
            my_rec.sconto2 = dtrow["sconto2"] == DBNull.Value ? 1 : System.Convert.ToDouble(dtrow["sconto2"].ToString());

            my_rec.FlagTiposco = dtrow["FlagTiposco"] == DBNull.Value ? "" : dtrow["FlagTiposco"].ToString();

            my_rec.Flag1 = dtrow["Flag1"] == DBNull.Value ? "" : dtrow["Flag1"].ToString();
            my_rec.Flag2 = dtrow["Flag2"] == DBNull.Value ? "" : dtrow["Flag2"].ToString();
            my_rec.Flag3 = dtrow["Flag3"] == DBNull.Value ? "" : dtrow["Flag3"].ToString();
            my_rec.Flag4 = dtrow["Flag4"] == DBNull.Value ? "" : dtrow["Flag4"].ToString();
            my_rec.Flag5 = dtrow["Flag5"] == DBNull.Value ? "" : dtrow["Flag5"].ToString();
            my_rec.Flag6 = dtrow["Flag6"] == DBNull.Value ? "" : dtrow["Flag6"].ToString();
            my_rec.Flag7 = dtrow["Flag7"] == DBNull.Value ? "" : dtrow["Flag7"].ToString();
            my_rec.Flag8 = dtrow["Flag8"] == DBNull.Value ? "" : dtrow["Flag8"].ToString();

            // Copied after the sarticolo override, so articolosconto always equals the final
            // Articolo.
            my_rec.articolosconto = my_rec.Articolo;
            my_rec.PREZZIIW = "";

            my_rec.Prezzonetto = dtrow["Prezzonetto"] == DBNull.Value ? 0 : System.Convert.ToDouble(dtrow["Prezzonetto"].ToString());

            my_rec.Escludi_Sconto_Logistico = "";
            my_rec.Escludi_Sconto_Quantita = "";


            my_rec.Descrizionearticolo = "";

            my_rec.Provvigione = 0;
            // The Provvigione column is read only when Prinorio is true and Lorbedor_Lek is false,
            // so the column has to exist only in that setup. Otherwise the value stays 0. Reading
            // a missing DataRow column throws ArgumentException.
            if (App.MyApplication.Prinorio && !App.MyApplication.Lorbedor_Lek)
                my_rec.Provvigione = dtrow["Provvigione"] == DBNull.Value ? 0 : System.Convert.ToDouble(dtrow["Provvigione"].ToString());

            // The else-if chain below belongs to the outer if/else, whatever the indentation
            // suggests. Only rows with an article get "**" and one label, checked in this order:
            // supplier, sottolinea, promotion group, and finally DesArt as the article
            // description. For example, Articolo "A1", sfornitore "" and Sottolinea "S3" give
            // Grupposconto "**" and "ARTICOLI DELLA SOTTOLINEA S3".
            if (my_rec.Articolo == "")
            {
                if (my_rec.Grupposconto != "")
                    my_rec.Descrizionegruppo = "ARTICOLI DEL GRUPPO SCONTO " + my_rec.Grupposconto;
            }
            else
                if (sfornitore != "")
            {
                my_rec.Grupposconto = "**";
                my_rec.Descrizionegruppo = "PROMO PER FORNITORE " + sfornitore;
            }
            else
                if (my_rec.Sottolinea != "")
            {
                my_rec.Grupposconto = "**";
                my_rec.Descrizionegruppo = "ARTICOLI DELLA SOTTOLINEA " + my_rec.Sottolinea;
            }
            else
                    if (my_rec.Gruppopromozione != "")
            {
                my_rec.Grupposconto = "**";
                my_rec.Descrizionegruppo = "ARTICOLI DELLA PROMOZIONE " + my_rec.Gruppopromozione;
            }
            else
                my_rec.Descrizionearticolo = dtrow["DesArt"] == DBNull.Value ? "" : dtrow["DesArt"].ToString();

            // Under Raltadex, Flag7 is overwritten. MonoCodOmaggio "Y" becomes "S", and any other
            // value, null included, becomes "".
            if (App.MyApplication.Raltadex)
                my_rec.Flag7 = dtrow["MonoCodOmaggio"] == DBNull.Value ? "" : dtrow["MonoCodOmaggio"].ToString() == "Y" ? "S" : "";

            // Both sides are trimmed, so padding in ID or PROGRESSIVO does not stop a match. Each
            // field assignment re-runs the same filter and takes its First. When nothing matches,
            // every _tes field keeps its default and smarchio stays empty.
            if (lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() &&
                                         ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).Count() > 0)
                if (lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() &&
                                         ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First() != null)
                {

                    my_rec.Agente_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Agente;
                    my_rec.Dal_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Dal;
                    my_rec.Al_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Al;
                    my_rec.Canale_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Canale;
                    my_rec.Cliente_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Cliente;
                    my_rec.Descrizionecanale_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Descrizionecanale;

                    my_rec.Descrizionecanale_tes = "";

                    my_rec.Filiale_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Filiale;
                    my_rec.Filiale2_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Filiale2;
                    my_rec.Flag1_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag1;
                    my_rec.Flag2_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag2;
                    my_rec.Flag3_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag3;
                    my_rec.Flag4_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag4;
                    my_rec.Flag5_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag5;
                    my_rec.Flag6_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag6;
                    my_rec.Flag7_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag7;
                    my_rec.Flag8_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Flag8;
                    my_rec.Listino_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Listino;
                    my_rec.Nomeagente_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Nomeagente;
                    my_rec.Nomecliente_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Nomecliente;
                    my_rec.Obbligatorio_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Obbligatorio;
                    my_rec.Sottocanale_tes = "";
                    my_rec.Tipocliente_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Tipocliente;
                    // Tipologia_tes is taken from the header's Tiposconto property.
                    my_rec.Tipologia_tes = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().Tiposconto;

                    // Rows flagged "O" get their threshold from QTATOT, with null giving 1. A
                    // positive threshold clears qtaminima unless Raltadex is set. For example,
                    // QTATOT 10 outside Raltadex gives Soglia_tes 10 and qtaminima 0.
                    if (my_rec.Flag == "O")
                    {
                        my_rec.Soglia_tes = dtrow["QTATOT"] == DBNull.Value ? 1 : System.Convert.ToDouble(dtrow["QTATOT"].ToString());
                        if (my_rec.Soglia_tes > 0 && !App.MyApplication.Raltadex)
                            my_rec.qtaminima = 0;
                    }
                    // The company check is a case-insensitive substring test on
                    // MyParametry.Societa. The same test guards the LISTINO lookup further down.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                            smarchio = lstescanvass.Where(ee => ee.ID.Trim() == my_rec.ID.Trim() && ee.PROGRESSIVO.Trim() == my_rec.PROGRESSIVO.Trim()).First().NOTA_CANVASS;
                }

            // All five AZZERA flags start as "S". Only Raltadex replaces them with the row's
            // AZZERA_SC_1 to AZZERA_SC_5 values, where null gives "".
            my_rec.AZZERA_SC1 = "S";
            my_rec.AZZERA_SC2 = "S";
            my_rec.AZZERA_SC3 = "S";
            my_rec.AZZERA_SC4 = "S";
            my_rec.AZZERA_SC5 = "S";

            if (App.MyApplication.Raltadex)
            {
                my_rec.AZZERA_SC1 = dtrow["AZZERA_SC_1"] == DBNull.Value ? "" : dtrow["AZZERA_SC_1"].ToString();
                my_rec.AZZERA_SC2 = dtrow["AZZERA_SC_2"] == DBNull.Value ? "" : dtrow["AZZERA_SC_2"].ToString();
                my_rec.AZZERA_SC3 = dtrow["AZZERA_SC_3"] == DBNull.Value ? "" : dtrow["AZZERA_SC_3"].ToString();
                my_rec.AZZERA_SC4 = dtrow["AZZERA_SC_4"] == DBNull.Value ? "" : dtrow["AZZERA_SC_4"].ToString();
                my_rec.AZZERA_SC5 = dtrow["AZZERA_SC_5"] == DBNull.Value ? "" : dtrow["AZZERA_SC_5"].ToString();

                // FlagTiposco is re-read from the row, then numeric codes become letters: "0"
                // becomes "P" and "1" becomes "F". Any other value, including "", passes through
                // unchanged.
                my_rec.FlagTiposco = dtrow["FlagTiposco"] == DBNull.Value ? "" : dtrow["FlagTiposco"].ToString();
                if (my_rec.FlagTiposco == "0")
                    my_rec.FlagTiposco = "P";
                else
                    if (my_rec.FlagTiposco == "1" && App.MyApplication.Raltadex)
                    my_rec.FlagTiposco = "F";
            }

            // For SERRA companies with a header note, Prezzo2 is first cleared and then taken from
            // the first LISTINO row with TIPO = smarchio and CODICEARTICOLO = Articolo. With no
            // such row, Prezzo2 stays 0. The .Result call blocks the calling thread until the
            // SQLite query finishes.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("SERRA") >= 0)
                if (smarchio != "")
                {
                    my_rec.Prezzo2 = 0;
                    List<LISTINO> lstarticoli = App.myDB._database.QueryAsync<LISTINO>("SELECT * FROM LISTINO WHERE TIPO=? AND CODICEARTICOLO =?", smarchio, my_rec.Articolo).Result;
                    if (lstarticoli.Count > 0) my_rec.Prezzo2 = lstarticoli[0].Prezzo;
                }

            // PREZZIIW was set to "" earlier. Under Raltadex it holds the VALORE_OMAGGI text
            // instead, or "0" when that column is null.
            if (App.MyApplication.Raltadex)
                my_rec.PREZZIIW = dtrow["VALORE_OMAGGI"] == DBNull.Value ? "0" : dtrow["VALORE_OMAGGI"].ToString();

            return my_rec;
        }

        /// <summary>
        /// Reads a client-numerator row and, when it belongs to this terminal and the current year,
        /// passes Codice to App.myDB.Aggiorna_Numeratore_Clienti. It returns null in every case, so
        /// callers get nothing to store and the call is useful only for that update. A null Codice
        /// becomes "0".
        /// </summary>
        private static NUMECLIENTI F_record_Row_Nume(System.Data.DataRow dtrow)
        {
            NUMECLIENTI my_rec = new NUMECLIENTI();

            my_rec.Anno = dtrow["Anno"] == DBNull.Value ? "" : dtrow["Anno"].ToString().Trim();
            my_rec.Codice = dtrow["Codice"] == DBNull.Value ? "0" : dtrow["Codice"].ToString().Trim();
            my_rec.Terminale = dtrow["Terminale"] == DBNull.Value ? "" : dtrow["Terminale"].ToString().Trim();

            if (my_rec.Terminale == App.MyApplication.MyParametry.TERMINALE)
            {
                // The comparison is against the four-digit current year, so Anno must trim to
                // exactly four digits to match.
                if (my_rec.Anno == DateTime.Today.ToString("yyyy"))
                {
                    App.myDB.Aggiorna_Numeratore_Clienti(my_rec.Codice);
                }
            }


            return null;
        }

        /// <summary>
        /// Works like the client-numerator reader, but Numero is parsed as Int64 and sent to
        /// Aggiorna_Numeratore. The record is returned whether or not the terminal and year match.
        /// </summary>
        private static NUMERATORI F_record_Row_Numeratori(System.Data.DataRow dtrow)
        {

            NUMERATORI my_rec = new NUMERATORI();

            my_rec.Anno = dtrow["Anno"] == DBNull.Value ? "" : dtrow["Anno"].ToString().Trim();
            // Convert.ToInt64 on the trimmed text throws FormatException for text that is not an
            // integer, such as "12.0". A null value gives 0.
            my_rec.Numero = dtrow["Numero"] == DBNull.Value ? 0 : Convert.ToInt64(dtrow["Numero"].ToString().Trim());
            my_rec.Terminale = dtrow["Terminale"] == DBNull.Value ? "" : dtrow["Terminale"].ToString().Trim();

            if (my_rec.Terminale == App.MyApplication.MyParametry.TERMINALE)
            {
                if (my_rec.Anno == DateTime.Today.ToString("yyyy"))
                {
                    App.myDB.Aggiorna_Numeratore(my_rec.Numero);
                }
            }

            return my_rec;
        }

        /// <summary>
        /// Maps an article code to one of its EAN barcodes, trimming both values and using "" for
        /// nulls.
        /// </summary>
        private static CODICIEAN F_record_Row_CodiciEan(System.Data.DataRow dtrow)
        {
            CODICIEAN my_rec = new CODICIEAN();

            my_rec.Articolo=dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            my_rec.CodiceEan = dtrow["CodiceEan"] == DBNull.Value ? "" : dtrow["CodiceEan"].ToString().Trim();

            return my_rec;
        }

        /// <summary>
        /// This table's column is named BUSINESSUNIT, without an underscore, unlike BUSINESS_UNIT
        /// in the brand-cap and availability rows. Every numeric field defaults to 0 when null.
        /// </summary>
        private static SCONTI_MIX F_record_Row_my_rec_SCONTI_MIX(System.Data.DataRow dtrow)
        {
            SCONTI_MIX my_rec = new SCONTI_MIX();

            my_rec.BUSINESS_UNIT = dtrow["BUSINESSUNIT"] == DBNull.Value ? "" : dtrow["BUSINESSUNIT"].ToString().Trim();
            my_rec.CodMarchio = dtrow["CodMarchio"] == DBNull.Value ? "" : dtrow["CodMarchio"].ToString().Trim();
            my_rec.CodAge = dtrow["CodAge"] == DBNull.Value ? "" : dtrow["CodAge"].ToString().Trim();
            my_rec.CodCliente = dtrow["CodCliente"] == DBNull.Value ? "" : dtrow["CodCliente"].ToString().Trim();
            my_rec.QtaMinima = dtrow["QtaMinima"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["QtaMinima"].ToString().Trim());
            my_rec.NrMarchi = dtrow["NrMarchi"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["NrMarchi"].ToString().Trim());
            my_rec.QtaMarchi = dtrow["QtaMarchi"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["QtaMarchi"].ToString().Trim());
            my_rec.Sconto = dtrow["Sconto"] == DBNull.Value ? 0 : Convert.ToDouble(dtrow["Sconto"].ToString().Trim());

            return my_rec;

        }

        /// <summary>
        /// Maps one discount cap per business unit, group and brand. A null SCONTOMAX becomes 0.
        /// </summary>
        private static SCONTOMAX_MARCHI F_record_Row_SCONTOMAX_MARCHI(System.Data.DataRow dtrow)
        {

            SCONTOMAX_MARCHI my_rec = new SCONTOMAX_MARCHI();

            my_rec.BUSINESS_UNIT = dtrow["BUSINESS_UNIT"] == DBNull.Value ? "" : dtrow["BUSINESS_UNIT"].ToString().Trim();
            my_rec.GRUPPO = dtrow["GRUPPO"] == DBNull.Value ? "" : dtrow["GRUPPO"].ToString().Trim();
            my_rec.MARCHIO = dtrow["MARCHIO"] == DBNull.Value ? "" : dtrow["MARCHIO"].ToString().Trim();
            my_rec.SCONTOMAX = dtrow["SCONTOMAX"] == DBNull.Value ? 0 : System.Convert.ToDouble(dtrow["SCONTOMAX"].ToString());

            return my_rec;
        }

        /// <summary>
        /// Maps warehouse availability with lot expiry, an alternative article and the next
        /// delivery. Null dates become DateTime.MinValue, which is the marker for "no date". Null
        /// quantities become 0.
        /// </summary>
        private static DISPONIBILITA_INT F_record_Row_Disponibilita_Int(System.Data.DataRow dtrow)
        {
            DISPONIBILITA_INT my_rec = new DISPONIBILITA_INT();

            my_rec.MAGAZZINO=dtrow["MAGAZZINO"]==DBNull.Value?"":dtrow["MAGAZZINO"].ToString().Trim();
            my_rec.ARTICOLO= dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            my_rec.ALTERNATIVO= dtrow["ALTERNATIVO"] == DBNull.Value ? "" : dtrow["ALTERNATIVO"].ToString().Trim();
            my_rec.QUANTITA=dtrow["QUANTITA"]==DBNull.Value?0: System.Convert.ToDouble(dtrow["QUANTITA"].ToString());
            // Dates are parsed from their text with Convert.ToDateTime, which uses the current
            // culture.
            my_rec.PRIMA_SCADENZA_LOTTO= dtrow["PRIMA_SCADENZA_LOTTO"] == DBNull.Value ? DateTime.MinValue : System.Convert.ToDateTime(dtrow["PRIMA_SCADENZA_LOTTO"].ToString());
            my_rec.QUANTITA_ALTERNATIVA= dtrow["QUANTITA_ALTERNATIVA"] == DBNull.Value ? 0 : System.Convert.ToDouble(dtrow["QUANTITA_ALTERNATIVA"].ToString());
            my_rec.SCADENZA_ALTERNATIVA= dtrow["SCADENZA_ALTERNATIVA"] == DBNull.Value ? DateTime.MinValue : System.Convert.ToDateTime(dtrow["SCADENZA_ALTERNATIVA"].ToString());
            my_rec.DISPONIBILEDAL=dtrow["DISPONIBILEDAL"]==DBNull.Value?DateTime.MinValue:System.Convert.ToDateTime(dtrow["DISPONIBILEDAL"].ToString());
            my_rec.PROSSIMA_CONSEGNA_QTA= dtrow["PROSSIMA_CONSEGNA_QTA"] == DBNull.Value ? 0 : System.Convert.ToDouble(dtrow["PROSSIMA_CONSEGNA_QTA"].ToString());
            my_rec.PROSSIMA_CONSEGNA_DATA= dtrow["PROSSIMA_CONSEGNA_DATA"] == DBNull.Value ? DateTime.MinValue : System.Convert.ToDateTime(dtrow["PROSSIMA_CONSEGNA_DATA"].ToString());
            my_rec.BLOCCATO= dtrow["BLOCCATO"] == DBNull.Value ? "" : dtrow["BLOCCATO"].ToString().Trim();

            // BUSINESS_UNIT is read only under Raltadex, so only that setup needs the column.
            // Everywhere else it stays "".
            my_rec.BUSINESS_UNIT = "";
            if (App.MyApplication.Raltadex)
                my_rec.BUSINESS_UNIT = dtrow["BUSINESS_UNIT"] == DBNull.Value ? "" : dtrow["BUSINESS_UNIT"].ToString().Trim();

            return my_rec;
        }

        /// <summary>
        /// Maps a simpler availability row. CostoOrdine is always set to 0 here rather than read
        /// from the row.
        /// </summary>
        private static DISPONIBILITA F_record_Row_Disponibilita(System.Data.DataRow dtrow)
        {
            DISPONIBILITA my_rec = new DISPONIBILITA();

            my_rec.ARTICOLO= dtrow["Articolo"] == DBNull.Value ? "" : dtrow["Articolo"].ToString().Trim();
            my_rec.BLOCCATO= dtrow["BLOCCATO"] == DBNull.Value ? "" : dtrow["BLOCCATO"].ToString().Trim();
            my_rec.CostoOrdine = 0;
            my_rec.DISPONIBILEDAL=dtrow["DISPONIBILEDAL"]==DBNull.Value?DateTime.MinValue: System.Convert.ToDateTime(dtrow["DISPONIBILEDAL"].ToString());
            my_rec.MAGAZZINO = dtrow["MAGAZZINO"] == DBNull.Value ? "" : dtrow["MAGAZZINO"].ToString().Trim();

            // Availability that started before today clears the block flag. A null DISPONIBILEDAL
            // becomes DateTime.MinValue, which is always before today, so such rows end with
            // BLOCCATO "N" whatever the column held.
            if (my_rec.DISPONIBILEDAL < DateTime.Today)
                my_rec.BLOCCATO = "N";
            return my_rec;
        }

    }

}
