/*
 * Parses fixed-width text lines into client records (SIACLIF) and canvass detail records
 * (CANVASSD). Each field is cut from a set column while a running offset x moves along the line.
 * The layout is chosen from App.MyApplication: the Societa setting picks one of two client
 * layouts, and the Opera_Keys, BELSAVIO and TALRIRO flags change the detail layout. The detail
 * parser also fills in descriptions and header fields from lists the caller has already loaded:
 * TABELLE, ARTICOLI and CANVASSM. Both methods can return null, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FieldCustomer.Models;
using Xamarin.Forms;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {
        /// <summary>
        /// Builds one SIACLIF from a client line, or returns null for a line shorter than 10
        /// characters. AGENTE is in neither layout and is always set empty.
        /// </summary>
        private SIACLIF F_record_Siaclif(string ss)
        {
            int x = 0;

            SIACLIF my_rec = new SIACLIF();

            // This is the only length check, yet each layout needs far more than 10 characters;
            // Substring throws ArgumentOutOfRangeException on a line that ends before the last
            // field it reads.
            if (ss.Length < 10)
            {
                return null;
            }

            // When Societa, upper-cased, contains this literal, the wider layout applies: CODICE
            // 0-9, NOME 10-49, NOME2 50-89, INDIRIZZO 90-129, CAP 130-134, CITTA 135-164,
            // PROVINCIA 165-166, PIVA 167-177. The line therefore needs 178 characters.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VELLAVIA") >= 0)
            {

                my_rec.CODICE = ss.Substring(0, 10).Trim();
                x = x + 10;
                my_rec.NOME = SafeTrim(ss.Substring(x, 40).Trim());
                x = x + 40;
                my_rec.NOME2 = SafeTrim(ss.Substring(x, 40).Trim());
                x = x + 40;
                my_rec.INDIRIZZO = SafeTrim(ss.Substring(x, 40).Trim());
                x = x + 40;
                my_rec.CAP = SafeTrim(ss.Substring(x, 5).Trim());
                x = x + 5;
                my_rec.CITTA = SafeTrim(ss.Substring(x, 30).Trim());
                x = x + 30;
                my_rec.PROVINCIA = SafeTrim(ss.Substring(x, 2).Trim());
                x = x + 2;
                my_rec.PIVA = SafeTrim(ss.Substring(x, 11).Trim());
                my_rec.AGENTE = "";

                x = x + 11;

            }
            else
            {
                // The other layout has narrower fields and puts CITTA before CAP: NOME 10-44,
                // NOME2 45-79, INDIRIZZO 80-109, CITTA 110-134, CAP 135-139, PROVINCIA 140-141,
                // PIVA 142-152, so 153 characters are needed.
                my_rec.CODICE = ss.Substring(0, 10).Trim();
                x = x + 10;
                my_rec.NOME = SafeTrim(ss.Substring(x, 35).Trim());
                x = x + 35;
                my_rec.NOME2 = SafeTrim(ss.Substring(x, 35).Trim());
                x = x + 35;
                my_rec.INDIRIZZO = SafeTrim(ss.Substring(x, 30).Trim());
                x = x + 30;
                my_rec.CITTA = SafeTrim(ss.Substring(x, 25).Trim());
                x = x + 25;
                my_rec.CAP = SafeTrim(ss.Substring(x, 5).Trim());
                x = x + 5;
                my_rec.PROVINCIA = SafeTrim(ss.Substring(x, 2).Trim());
                x = x + 2;
                my_rec.PIVA = SafeTrim(ss.Substring(x, 11).Trim());
                my_rec.AGENTE = "";
                x = x + 11;

            }
            return my_rec;
        }
        /// <summary>
        /// Parses one canvass detail line of type stipo into a CANVASSD and fills it from the
        /// lookup lists. A non-empty sarticolo replaces the article read from the line. The method
        /// returns null when no CANVASSM header has the same ID and PROGRESSIVO.
        /// </summary>
        private static CANVASSD F_record_DettagliocanvassOma(string ss, string stipo, List<CANVASSM> lstescanvass, List<ARTICOLI> lsarticoli, List<TABELLE> lstabelle, string sarticolo)
        {

            int x = 0;

            CANVASSD my_rec = new CANVASSD();

            // ID (columns 0-9) and PROGRESSIVO (column 10) together form the key matched against
            // the header list further down.
            my_rec.ID = ss.Substring(0, 10).Trim();
            x = x + 10;

            my_rec.PROGRESSIVO = ss.Substring(x, 1).Trim();
            x = x + 1;




            my_rec.Soglia_tes = 0;
            // Convert.ToInt32 accepts digits padded with spaces but throws FormatException on a
            // blank or non-numeric field, and nothing here catches it.
            if (sarticolo == "" || stipo == "O")
            {
                my_rec.Soglia_tes = Convert.ToInt32(ss.Substring(x, 5));
            }

            if (sarticolo == "")
            {
                try
                {
                    // This is an absolute offset and equals the column after the article field:
                    // 43+25=68 with Opera_Keys, 43+15=58 otherwise. A failed conversion is
                    // swallowed, so qtaminima keeps its default.
                    my_rec.qtaminima = Convert.ToDouble(ss.Substring(App.MyApplication.Opera_Keys ? 68 : 58, 5));
                }
                catch { }
            }

            // The Soglia column is skipped whether or not it was read, so the later offsets do not
            // depend on stipo or sarticolo.
            x = x + 5;


            // Fifteen unread characters follow, moving x from 16 to 31.
            x = x + 15;


            // riga is in columns 31-40. Like Soglia, it throws on non-numeric text.
            my_rec.riga = Convert.ToInt32(ss.Substring(x, 10));
            x = x + 10;


            // Grupposconto (columns 41-42) is kept untrimmed, so the table lookup below compares
            // the raw two characters.
            my_rec.Grupposconto = ss.Substring(x, 2);
            x = x + 2;

            my_rec.Flag = stipo;







            // The article column starts at 43 and is 25 wide with Opera_Keys, otherwise 15.
            if (sarticolo != "")
            {
                my_rec.Articolo = sarticolo;
            }
            else
            {
                if (App.MyApplication.Opera_Keys)
                {
                    my_rec.Articolo = ss.Substring(x, 25).Trim();
                }
                else if (App.MyApplication.BELSAVIO)
                {
                    my_rec.Articolo = ss.Substring(x, 15).Trim();
                }
                else
                {
                    // The fixed 43 is the same value x holds here.
                    my_rec.Articolo = ss.Substring(43, 15).Trim();
                }
            }


            // x moves past the article column even when sarticolo replaced it, so the fields after
            // it keep their fixed positions: x becomes 68 with Opera_Keys and 58 otherwise.
            if (App.MyApplication.Opera_Keys)
            {
                x = x + 25;
            }
            else
            {
                x = x + 15;
            }

            // This skips the five-character qtaminima column, which was read earlier by its
            // absolute offset.
            x = x + 5;

            // Fornitore sits at 73-82 with Opera_Keys and at 63-72 otherwise. Like Sottolinea and
            // Gruppopromozione, it is not trimmed.
            my_rec.Fornitore = ss.Substring(x, 10);
            x = x + 10;

            my_rec.Sottolinea = ss.Substring(x, 4);
            x = x + 4;



            // Two unread characters lie between Sottolinea and Gruppopromozione.
            x = x + 2;


            my_rec.Gruppopromozione = ss.Substring(x, 3);
            x = x + 3;

            // Prezzo2 and sconto2 are set to zero and their 8- and 5-character columns are skipped
            // unread.
            my_rec.Prezzo2 = 0;
            x = x + 8;
            my_rec.sconto2 = 0;
            x = x + 5;


            my_rec.FlagTiposco = "";
            my_rec.Ok = "";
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

            // A line without an article describes a group. The first non-empty key among
            // Grupposconto, Fornitore, Sottolinea and Gruppopromozione picks the description, and
            // "**" marks a group defined by one of the later keys.
            if (my_rec.Articolo == "")
            {
                if (my_rec.Grupposconto != "")
                {
                    // The Count check before First means First cannot throw on an empty match.
                    // When codes repeat, the first matching TABELLE entry wins.
                    if (lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).Count() > 0)
                    {
                        if (lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).First() != null)
                        {
                            my_rec.Descrizionegruppo = lstabelle.Where(aa => aa.TIPO == "SCO" && aa.CODICE == my_rec.Grupposconto).First().DESCRIZIONE;
                        }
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
                    if (lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).Count() > 0)
                    {
                        if (lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).First() != null)
                        {
                            my_rec.Descrizionegruppo = lstabelle.Where(aa => aa.TIPO == "LIN" && aa.CODICE == my_rec.Sottolinea).First().DESCRIZIONE;
                        }
                    }
                    else
                    {
                        // This fallback text is used when the LIN table has no entry for the code.
                        my_rec.Descrizionegruppo = "ARTICOLI DELLA SOTTOLINEA " + my_rec.Sottolinea;
                    }


                }
                else if (my_rec.Gruppopromozione != "")
                {
                    my_rec.Grupposconto = "**";
                    my_rec.Descrizionegruppo = "ARTICOLI DELLA PROMOZIONE " + my_rec.Gruppopromozione;
                }
            }
            else
            {
                // The first ARTICOLI entry whose Codice equals the trimmed article supplies
                // description, FlagPesovar and discount codes. When none matches, these fields
                // stay unset.
                if (lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).Count() > 0)
                {
                    my_rec.Descrizionearticolo = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().Descrizione;
                    my_rec.FlagPesovar = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().FlagPesovar;
                    my_rec.articolosconto = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().articolosconto;
                    my_rec.CodSconto1 = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().CodSconto1;
                    my_rec.CodSconto2 = lsarticoli.Where(aa => aa.Codice == my_rec.Articolo.Trim()).First().CodSconto2;
                }
            }



            // These defaults stand only until the header lookup. When a header matches, every one
            // of them is overwritten; when none matches, the record is discarded.
            my_rec.Dal_tes = DateTime.MinValue;
            my_rec.Al_tes = DateTime.MaxValue;
            my_rec.Tutti_tes = "S";
            my_rec.Canale_tes = "";
            my_rec.Filiale_tes = "";
            my_rec.Agente_tes = "";
            my_rec.Tipocliente_tes = "";
            my_rec.Cliente_tes = "";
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




            // The first CANVASSM with the same ID and PROGRESSIVO supplies every _tes field, so if
            // keys repeat, the first entry wins.
            if (lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).Count() > 0)
            {

                my_rec.Dal_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Dal;
                my_rec.Al_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Al;

                my_rec.Tutti_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tutti;
                my_rec.Canale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Canale;
                my_rec.Filiale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale;
                my_rec.Agente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Agente;
                my_rec.Tipocliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Tipocliente;
                my_rec.Cliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Cliente;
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
                my_rec.Descrizionecanale_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Descrizionecanale;
                my_rec.Nomeagente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomeagente;
                my_rec.Nomecliente_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Nomecliente;
                my_rec.Filiale2_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Filiale2;
                my_rec.Listino_tes = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Listino.Trim();
                my_rec.PREZZIIW = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().PREZZIIW;
                my_rec.Escludi_Sconto_Quantita = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Escludi_Sconto_Quantita;
                my_rec.Escludi_Sconto_Logistico = lstescanvass.Where(ee => ee.ID == my_rec.ID && ee.PROGRESSIVO == my_rec.PROGRESSIVO).First().Escludi_Sconto_Logistico;


                // For type "O" lines longer than 87 characters under TALRIRO, columns 83-86
                // replace the header's channel description. With Opera_Keys these are the same
                // columns that hold Sottolinea.
                if (App.MyApplication.TALRIRO && stipo == "O" && ss.Length > 87)
                {
                    my_rec.Descrizionecanale_tes = ss.Substring(83, 4).Trim();

                }

            }
            else
            {
                // A detail line with no matching header produces null instead of a record.
                my_rec = null;
            }

            return my_rec;


        }
    }
}
