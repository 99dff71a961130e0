/*
 * Builds the application's working configuration from the local SQLite tables by copying the first
 * PARAMETRI and DRANELIO rows and the dummy customer's price-list codes into App.MyApplication. It
 * then sets per-company flags and overrides settings by matching substrings of Societa or exact
 * values of CODICE_AZIENDA_TERMINALI. Many checks read flags set by earlier checks in the same
 * pass, so the order of the if blocks decides the outcome. Verifica_Parametri ends by calling
 * Verifica_Parametri2, which resets the pricing defaults and refills them from the agent row tied
 * to this terminal. Two helpers read order headers and the delivery charge price, and every query
 * blocks on .Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;
using FieldCustomer.General;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {

        /// <summary>
        /// Needs MyParametry to be non-null, either from an earlier value or from a PARAMETRI row.
        /// Societa, CODICE_AZIENDA_TERMINALI and USER_FTP are dereferenced without null checks, so
        /// a null in any of them throws NullReferenceException.
        /// </summary>
        public void Verifica_Parametri()
        {
            // Only the first row is used. With an empty table, MyParametry keeps whatever value it
            // had before the call.
            List<PARAMETRI> pp = _database.QueryAsync<PARAMETRI>("SELECT * FROM PARAMETRI").Result;
            if (pp.Count > 0)
            {
                App.MyApplication.MyParametry = pp[0];
            }

            List<DRANELIO> ppp = _database.QueryAsync<DRANELIO>("SELECT * FROM DRANELIO").Result;
            if (ppp.Count > 0)
            {
                // Null FTP fields become empty strings, so anything reading MyParametryCustomer
                // gets "" instead of null.
                ppp[0].Host_Ftp_Trasmissione = ppp[0].Host_Ftp_Trasmissione == null ? "" : ppp[0].Host_Ftp_Trasmissione;
                ppp[0].User_Ftp_Trasmissione = ppp[0].User_Ftp_Trasmissione == null ? "" : ppp[0].User_Ftp_Trasmissione;
                ppp[0].Password_Ftp_Trasmissione = ppp[0].Password_Ftp_Trasmissione == null ? "" : ppp[0].Password_Ftp_Trasmissione;

                // Demo is read here, before this method sets it further down from USER_FTP and
                // Societa. Only a value set before the call affects this override.
                if (App.MyApplication.Demo)
                {
                    ppp[0].Host_Ftp_Trasmissione = "203.0.113.10";
                    ppp[0].User_Ftp_Trasmissione = "<FTP_USER>";
                    ppp[0].Password_Ftp_Trasmissione = "<FTP_PASSWORD>";
                }

                // The row object itself is stored, so the normalised FTP fields above are the
                // values the rest of the application reads.
                App.MyApplication.MyParametryCustomer = ppp[0];

                App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA = ppp[0].CODICESPESECONSEGNA;

                // The delivery charge is the price of the LISTINO article whose code is
                // CODICESPESECONSEGNA, or 0 when no such article exists.
                App.MyApplication.SpeseSpedizione = App.myDB.Leggi_SpeseSpedizione(App.MyApplication.MyParametryCustomer.CODICESPESECONSEGNA).Result;
            }

            // Looks up the customer whose code is Cliente_Codice_Fittizio, sending a null code as
            // an empty string. Its price-list, deposit, range and discount codes become global
            // defaults, with each null mapped to "". When nothing matches, the previous global
            // values stay.
            List<AnagraficaClienti> aanag = _database.QueryAsync<AnagraficaClienti>("SELECT * FROM Anagraficaclienti where codice=?", App.MyApplication.MyParametry.Cliente_Codice_Fittizio ?? "").Result;
            if (aanag.Count > 0)
            {
                App.MyApplication.CodiceListinoSpeciale = aanag[0].CodiceListinoSpeciale == null ? "" : aanag[0].CodiceListinoSpeciale;
                App.MyApplication.CodiceListinoRiferimento = aanag[0].CodiceListino == null ? "" : aanag[0].CodiceListino;
                App.MyApplication.ListinoCauzioni = aanag[0].ListinoCauzioni == null ? "" : aanag[0].ListinoCauzioni;
                App.MyApplication.CodiceGamma = aanag[0].Gamma == null ? "" : aanag[0].Gamma;
                App.MyApplication.CodiceScontoSpeciale = aanag[0].CodiceScontoSpeciale == null ? "" : aanag[0].CodiceScontoSpeciale;
                App.MyApplication.CodiceSconto = aanag[0].CodiceSconto == null ? "" : aanag[0].CodiceSconto;
            }

            // ValleNix is only assigned further down, so this reads its value from before the
            // call. For example, with ValleNix false on entry, Type_Canvass stays 100 even if the
            // later check turns ValleNix on.
            App.MyApplication.Type_Canvass = 100;
            if (App.MyApplication.ValleNix)
                App.MyApplication.Type_Canvass = 101;

            // The company rules start here. Most tests upper-case Societa and look for a substring
            // anywhere in it, so the name matches in any letter case. Some later tests instead
            // compare CODICE_AZIENDA_TERMINALI for exact equality.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("BIRRA SELROZA") >= 0)
            {
                App.MyApplication.MyParametry.Tipo_Nota = 2;
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("CYVOTIX SRL") >= 0)
            {
                App.MyApplication.MyParametry.GIORNI_COPIA_COMMISSIONE = 180;
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("BIRRA SELROZA") >= 0)
            {
                App.MyApplication.MyParametry.ATTIVA_GESTIONE_POSTIT = true;
            }

            // The maximum amount moves into Max_Corrispettivo and IMPORTOMASSIMO is zeroed, so
            // afterwards the value lives only in Max_Corrispettivo.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDANOR") >= 0)
            {
                App.MyApplication.MyParametry.Max_Corrispettivo = App.MyApplication.MyParametry.IMPORTOMASSIMO;
                App.MyApplication.MyParametry.IMPORTOMASSIMO = 0;
            }

            // Discount types are reduced to two values. Anything other than exactly "E" becomes
            // "P", including null, empty and lower-case "e". Verifica_Parametri2 can overwrite
            // these again from the agent row.
            if (App.MyApplication.MyParametry.TIPOSCONTO1 != "E")
                App.MyApplication.MyParametry.TIPOSCONTO1 = "P";
            if (App.MyApplication.MyParametry.TIPOSCONTO2 != "E")
                App.MyApplication.MyParametry.TIPOSCONTO2 = "P";
            if (App.MyApplication.MyParametry.TIPOSCONTO3 != "E")
                App.MyApplication.MyParametry.TIPOSCONTO3 = "P";
            if (App.MyApplication.MyParametry.TIPOSCONTO4 != "E")
                App.MyApplication.MyParametry.TIPOSCONTO4 = "P";

            // Decimali starts at 2 and Azienda_Default_Rossetto starts empty on every call.
            // Company blocks below raise Decimali to 3, and the last block to assign it wins.
            App.MyApplication.Decimali = 2;

            App.MyApplication.Azienda_Default_Rossetto = "";


            // Verifica_Parametri2 resets LISTINO_BASE to "0" and reapplies this value at its end,
            // so this assignment alone does not last.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("QUANETRO GROUP") >= 0)
            {
                App.MyApplication.MyParametry.LISTINO_BASE = "B";
            }

            // This is an exact match on the trimmed code and is case-sensitive.
            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim() == "TALNOTO")
            {
                App.MyApplication.Zalterel = true;
            }

            // Three Societa substrings are folded into one CODICE_AZIENDA_TERMINALI value. This
            // must happen before the exact-code test further down, so that test sets the VALDATEC
            // flag for these companies too.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("VALDATEC") >= 0
                || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("CYVILIA") >= 0
                || App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("SOLTANOR") >= 0)
            {
                App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI = "VALDATEC";
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.ToUpper().Trim() == "RALTADEX")
            {
                App.MyApplication.Raltadex = true;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.ToUpper().Trim() == "BRIRAVAN" || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("BRIRAVAN") >= 0)
            {
                App.MyApplication.Briravan = true;
            }

            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("GARROREN") >= 0)
            {
                App.MyApplication.Garroren = true;

                App.MyApplication.Azienda_Default_Rossetto = "4";
                App.MyApplication.Decimali = 3;

                // Escludi_Listino drives two settings. A non-empty value, null included, turns
                // Sposta_Livello on and GESTIONE_INCASSI off. An empty value leaves Sposta_Livello
                // unchanged and turns GESTIONE_INCASSI on.
                if (App.MyApplication.MyParametry.Escludi_Listino != "")
                    App.MyApplication.MyParametry.Sposta_Livello = true;

                App.MyApplication.MyParametry.GESTIONE_INCASSI = App.MyApplication.MyParametry.Escludi_Listino == "";

            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI == "ALNEZO")
            {
                App.MyApplication.MARCHISPA = true;

                // Verifica_Parametri2 resets LISTINO_BASE, then sets "MA" again from the MARCHISPA
                // flag raised here.
                App.MyApplication.MyParametry.LISTINO_BASE = "MA";
                App.MyApplication.Decimali = 3;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim() == "ELLELIX2")
            {
                App.MyApplication.ELLELIX2 = true;

                App.MyApplication.MyParametry.AbilitaCatalogo = true;

                App.MyApplication.MyParametry.ABILITA_RESO = false;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim() == "VALDATEC")
            {
                App.MyApplication.VALDATEC = true;
                App.MyApplication.Decimali = 3;
            }

            // Demo mode is set from the FTP user or from a Societa containing the demo text. The
            // DRANELIO override above has already run, so it does not see this value in the same
            // call.
            if (App.MyApplication.MyParametry.USER_FTP.ToUpper() == "LANLENOR-DEMO_123" || App.MyApplication.MyParametry.Societa.ToUpper().Trim().IndexOf("DEMO") >= 0)
            {
                App.MyApplication.Demo = true;
            }

            // Both this block and the next one set DRAVOZO. The ValleNix check below also fires on
            // DRAVOZO, so these companies get ATTIVA_GIRI_VISITA as well.
            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("GARBETEC") >= 0)
            {
                App.MyApplication.DRAVOZO = true;
                App.MyApplication.MyParametry.GG_RANGE_SBLOCCO = 15;
                App.MyApplication.MyParametry.BLOCCAARTSOT = true;

                App.MyApplication.MyParametry.Borsellinomerce = true;
                App.MyApplication.MyParametry.BorsUnico = true;

                App.MyApplication.MyParametry.Bloccabudget = true;
            }

            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("DRAVOZO") >= 0)
            {
                App.MyApplication.DRAVOZO = true;
                App.MyApplication.MyParametry.BLOCCAARTSOT = true;
            }

            if (App.MyApplication.MyParametry.Societa.Trim().ToUpper().IndexOf("ZENLETRA") >= 0)
            {
                App.MyApplication.PagamentoOrdineCard = true;
            }

            // Unlike the other Societa tests, this one is an exact, case-sensitive comparison on
            // the untrimmed value.
            if (App.MyApplication.MyParametry.Societa == "MG.DF")
            {
                App.MyApplication.TORMETRO = true;
                App.MyApplication.MyParametry.Solo_un_Livello = true;
                App.MyApplication.Decimali = 3;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim() == "NORROLIX")
            {
                App.MyApplication.Gestione_Blu = true;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim() == "CIMA")
            {
                App.MyApplication.Cima = true;
            }

            // Either the exact terminal code or the Societa substring is enough to set PriveNia.
            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim() == "PRIVENIAIBUZIONE" || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("JALSARIO") >= 0)
            {
                App.MyApplication.PriveNia = true;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim().ToUpper() == "PRINORIO")
            {
                App.MyApplication.Prinorio = true;
            }

            // AGENTE is seeded from TERMINALE here. Verifica_Parametri2 replaces it when an AGENTI
            // row matches this terminal or the table holds exactly one row.
            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim().ToUpper() == "MISAVAN" )
            {
                App.MyApplication.MISAVAN = true;
                App.MyApplication.MyParametry.AGENTE = App.MyApplication.MyParametry.TERMINALE;

                App.MyApplication.MyParametry.giorni_sblocco = 0;
                App.MyApplication.MyParametry.BLOCCA_AGE_TRASMISSIONE = false;

                App.MyApplication.MyParametry.ATTIVA_GIRI_VISITA = true;
            }

            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim().ToUpper() == "ALVANOR")
            {
                App.MyApplication.AlvaNor = true;
                App.MyApplication.MyParametry.AGENTE = App.MyApplication.MyParametry.TERMINALE;
                App.MyApplication.MyParametry.Invia_Logo = true;
                App.MyApplication.MyParametry.FatturatoCorrispettivo = false;

                App.MyApplication.MyParametry.Solo_un_Livello = true;

                App.MyApplication.MyParametry.Visualizza_Codice_Articolo = true;
                App.MyApplication.MyParametry.GiorniConsegna = 30;

                App.MyApplication.MyParametry.GESTIONE_INCASSI = false;

                App.MyApplication.MyParametry.DuplicaOrdine = true;
            }

            // Fires for the exact terminal code, or whenever DRAVOZO was set above. Only the
            // Societa substring inside the block decides Giorni_Max_Assegno.
            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim().ToUpper() == "VALLENIX" || App.MyApplication.DRAVOZO)
            {
                App.MyApplication.ValleNix = true;
                App.MyApplication.MyParametry.ATTIVA_GIRI_VISITA = true;
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARBETEC") >= 0)
                    App.MyApplication.MyParametry.Giorni_Max_Assegno = 15;
            }
            // Because this block comes after the ValleNix block, its false for ATTIVA_GIRI_VISITA
            // wins when both apply.
            if (App.MyApplication.MyParametry.CODICE_AZIENDA_TERMINALI.Trim().ToUpper() == "TALRIRO")
            {
                App.MyApplication.TALRIRO = true;
                App.MyApplication.MyParametry.AGENTE = App.MyApplication.MyParametry.TERMINALE;
                App.MyApplication.MyParametry.rivalsaomaggi = "N";
                App.MyApplication.Decimali = 3;
                App.MyApplication.MyParametry.ATTIVA_GIRI_VISITA = false;
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("CYVOTIX") >= 0)
            {
                App.MyApplication.MyParametry.PREZZOPEZZO = "S";
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("ALNELOR DISTRIBUZIONE") >= 0)
            {
                App.MyApplication.MyParametry.GestioneFido_Particolare = true;
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("NORROLIX") >= 0)
            {
                App.MyApplication.Gestione_Blu = true;
            }

            // The condition also accepts the AlnezoZendaren and Galtedex flags, which this method
            // never sets, so they must already be true on entry. The block turns on
            // GESTIONE_INCASSI, Registra_Impianti and GESTIONE_DISTINTE and sets
            // s_webservicedistinte to a fixed service address.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0
                || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GALTEDEX") >= 0
                || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("ALNEZO ZENDAREN") >= 0 || App.MyApplication.AlnezoZendaren 
                || App.MyApplication.Galtedex)
            {
                App.MyApplication.MyParametry.TIPOAZIENDA = "ELLELIX";
                App.MyApplication.MyParametry.GESTIONE_INCASSI = true;
                App.MyApplication.MyParametry.Registra_Impianti = true;
                App.MyApplication.MyParametry.GESTIONE_DISTINTE = true;
                App.MyApplication.MyParametry.s_webservicedistinte = "http://203.0.113.10:1186/Dincassi.asmx";
            }

            // Any value other than the empty string enables Invia_Logo, and that includes null.
            if (App.MyApplication.MyParametry.CODICE_TERMINALE_FITTIZIO != "")
                App.MyApplication.MyParametry.Invia_Logo = true;


            // In this block several settings are assigned twice, and the later assignment decides
            // the result. Bloccabudget is set false and then true, ending true with Extrabudget
            // 150. CambioPrezzi ends true on every branch.
            if (App.MyApplication.Prinorio)
            {
                // Lorbedor_Lek is set when Societa contains any of three substrings. It selects
                // price list "A" below and controls NOME_AGENTE and the LISTINO_BASE fallback in
                // Verifica_Parametri2.
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LORBEDOR") >= 0 || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("IXVINIA") >= 0 || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDENIX") >= 0 )
                {
                    App.MyApplication.Lorbedor_Lek = true;
                }

                App.MyApplication.Decimali = 3;

                App.MyApplication.MyParametry.FatturatoCorrispettivo = false;

                App.MyApplication.MyParametry.BorsDinamico = true;
                App.MyApplication.MyParametry.Bloccabudget = false;

                App.MyApplication.MyParametry.CambioPrezzi = true;
                App.MyApplication.MyParametry.CambioSconti = true;

                // Companies without this substring get Sco1 "N" and Sposta_Livello. Companies with
                // it keep Sco1 and instead lose ATTIVA_GESTIONE_POSTIT, then get the net-price,
                // per-kg and UV settings and the Gardenix flag below.
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDENIX") < 0)
                {
                    App.MyApplication.MyParametry.Sco1 = "N";
                } else
                {
                    App.MyApplication.MyParametry.CambioPrezzi = true;
                }

                App.MyApplication.MyParametry.Sco2 = "S";
                App.MyApplication.MyParametry.Sco3 = "N";
                App.MyApplication.MyParametry.Sco4 = "N";


                App.MyApplication.MyParametry.BLOCCACLI = false;

                App.MyApplication.MyParametry.GESTIONE_DISTINTE = true;

                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDENIX") < 0)
                {
                    App.MyApplication.MyParametry.Sposta_Livello = true;
                }
                else
                {
                    App.MyApplication.MyParametry.ATTIVA_GESTIONE_POSTIT = false;
                }

                App.MyApplication.MyParametry.Bloccabudget = true;
                App.MyApplication.MyParametry.Extrabudget = 150;

                if (App.MyApplication.Lorbedor_Lek)
                {
                    // This survives Verifica_Parametri2 only when no agent row is read there.
                    // Otherwise the agent's LISTINO_BASE replaces it.
                    App.MyApplication.MyParametry.LISTINO_BASE = "A";

                    App.MyApplication.MyParametry.CAMBIOLISTINO_TESTATA = true;

                    App.MyApplication.MyParametry.GestioneStralci = true;
                }

                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDENIX") >= 0)
                {
                    App.MyApplication.MyParametry.ATTIVAPREZZONETTO = true;
                    App.MyApplication.MyParametry.PREZZOKG = true;
                    App.MyApplication.MyParametry.ModificaUV = true;
                    App.MyApplication.MyParametry.CodiceBonifico = "9999998";
                    App.MyApplication.MyParametry.CambioPrezzi = true;

                    App.MyApplication.Gardenix = true;
                }

                // This overrides any true that the ValleNix block set earlier for the same
                // company.
                App.MyApplication.MyParametry.ATTIVA_GIRI_VISITA = false;


                App.MyApplication.MyParametry.BorsDinamico = true;

            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("ALROLIA") >= 0)
            {
                App.MyApplication.MyParametry.ATTIVAPREZZONETTO = true;
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("LINEA BIANCA") >= 0)
            {
                App.MyApplication.MyParametry.PREZZOKG = true;
                App.MyApplication.MyParametry.PREZZOPEZZO = "S";
            }

            // Must run last. Verifica_Parametri2 relies on the Briravan, AlvaNor, Prinorio,
            // Lorbedor_Lek and MARCHISPA flags set above, and it overwrites LISTINO_BASE and the
            // discount types.
            Verifica_Parametri2();
        }

        /// <summary>
        /// Resets the agent-dependent pricing fields to fixed defaults and then fills them from the
        /// AGENTI table. When called on its own, it works with whatever flag values are already
        /// present.
        /// </summary>
        public void Verifica_Parametri2()
        {
            App.MyApplication.MyParametry.LISTINO_BASE = "0";
            App.MyApplication.MyParametry.SCONTO_BASE = "00";
            App.MyApplication.MyParametry.Margine_Medio = 0;
            App.MyApplication.MyParametry.Gestione_Banca_Sconti = "S";
            App.MyApplication.MyParametry.Gestione_Banca_Sconti2 = "";
            App.MyApplication.MyParametry.MagazzinoAgente = "";

            // The Briravan warehouse and branch defaults depend on the start of TERMINALE:
            // terminals beginning with "3" or "4" get the second pair. A matched agent row
            // overwrites both below.
            if (App.MyApplication.Briravan)
            {
                App.MyApplication.MyParametry.MagazzinoAgente = "M01";
                App.MyApplication.MyParametry.Filiale_Agente = "SANTILARIO";

                if (App.MyApplication.MyParametry.TERMINALE.StartsWith("3") || App.MyApplication.MyParametry.TERMINALE.StartsWith("4"))
                {
                    App.MyApplication.MyParametry.MagazzinoAgente = "M11";
                    App.MyApplication.MyParametry.Filiale_Agente = "CESENA";
                }
            }

            bool LetturaAgente = false;


            List<AGENTI> aAgenti = _database.QueryAsync<AGENTI>("SELECT * FROM AGENTI").Result;
            if (aAgenti.Count > 0)
            {
                // Agents are matched on TERMINALE left-padded with zeros to three characters: "7"
                // becomes "007" and "12" becomes "012", while "1234" stays as is. When several
                // agents share the terminal, the first row returned wins.
                if (aAgenti.Where(ee => ee.TERMINALE == App.MyApplication.MyParametry.TERMINALE.PadLeft(3, '0')).Count() > 0)
                {
                    AGENTI aagente = aAgenti.Where(ee => ee.TERMINALE == App.MyApplication.MyParametry.TERMINALE.PadLeft(3, '0')).First();
                    App.MyApplication.MyParametry.AGENTE = aagente.CODICE;

                    // NOME_AGENTE is copied only for AlvaNor, or for Prinorio without
                    // Lorbedor_Lek. Otherwise it keeps its previous value.
                    if (App.MyApplication.AlvaNor || (App.MyApplication.Prinorio && App.MyApplication.Lorbedor_Lek == false ))
                        App.MyApplication.MyParametry.NOME_AGENTE = aagente.NOME_AGENTE;


                    // Agent values are copied as stored, nulls included, so a null LISTINO_BASE
                    // replaces the "0" default.
                    App.MyApplication.MyParametry.LISTINO_BASE = aagente.LISTINO_BASE;
                    App.MyApplication.MyParametry.SCONTO_BASE = aagente.SCONTO_BASE;

                    // Each discount type falls back to "P" only when null or empty. Any other
                    // stored value is kept as is, unlike the E/P reduction in Verifica_Parametri.
                    App.MyApplication.MyParametry.TIPOSCONTO1 = aagente.TIPOSCONTO1 == null ? "P" : (aagente.TIPOSCONTO1 == "" ? "P" : aagente.TIPOSCONTO1);
                    App.MyApplication.MyParametry.TIPOSCONTO2 = aagente.TIPOSCONTO2 == null ? "P" : (aagente.TIPOSCONTO2 == "" ? "P" : aagente.TIPOSCONTO2);
                    App.MyApplication.MyParametry.TIPOSCONTO3 = aagente.TIPOSCONTO3 == null ? "P" : (aagente.TIPOSCONTO3 == "" ? "P" : aagente.TIPOSCONTO3);
                    App.MyApplication.MyParametry.TIPOSCONTO4 = aagente.TIPOSCONTO4 == null ? "P" : (aagente.TIPOSCONTO4 == "" ? "P" : aagente.TIPOSCONTO4);

                    App.MyApplication.MyParametry.Email_Agente = aagente.EMAIL;
                    App.MyApplication.MyParametry.Filiale_Agente = aagente.Filiale;
                    App.MyApplication.MyParametry.Margine_Medio = aagente.MARGINE_MEDIO;
                    App.MyApplication.MyParametry.VALOREABBUONOMASSIMO = aagente.VALOREABBUONOMASSIMO;
                    App.MyApplication.MyParametry.Gestione_Banca_Sconti = aagente.GESTITOBANCA;
                    App.MyApplication.MyParametry.Gestione_Banca_Sconti2 = aagente.GESTITOBANCA2;
                    App.MyApplication.MyParametry.LIMITEINFERIORE = aagente.LIMITEINFERIORE;
                    App.MyApplication.MyParametry.LIMITESUPERIORE = aagente.LIMITESUPERIORE;
                    App.MyApplication.MyParametry.MagazzinoAgente = aagente.MAGAZZINO;

                    LetturaAgente = true;
                }
            }

            // This is the fallback when no terminal matched. With exactly one agent in the table,
            // that agent is used. With two or more unmatched agents, nothing is copied and the
            // defaults above stay.
            if (LetturaAgente == false && aAgenti.Count == 1)
            {
                AGENTI aagente = aAgenti[0];

                App.MyApplication.MyParametry.AGENTE = aagente.CODICE;

                if (App.MyApplication.AlvaNor || (App.MyApplication.Prinorio && App.MyApplication.Lorbedor_Lek == false))
                    App.MyApplication.MyParametry.NOME_AGENTE = aagente.NOME_AGENTE;


                App.MyApplication.MyParametry.LISTINO_BASE = aagente.LISTINO_BASE;
                App.MyApplication.MyParametry.SCONTO_BASE = aagente.SCONTO_BASE;

                App.MyApplication.MyParametry.TIPOSCONTO1 = aagente.TIPOSCONTO1 == null ? "P" : (aagente.TIPOSCONTO1 == "" ? "P" : aagente.TIPOSCONTO1);
                App.MyApplication.MyParametry.TIPOSCONTO2 = aagente.TIPOSCONTO2 == null ? "P" : (aagente.TIPOSCONTO2 == "" ? "P" : aagente.TIPOSCONTO2);
                App.MyApplication.MyParametry.TIPOSCONTO3 = aagente.TIPOSCONTO3 == null ? "P" : (aagente.TIPOSCONTO3 == "" ? "P" : aagente.TIPOSCONTO3);
                App.MyApplication.MyParametry.TIPOSCONTO4 = aagente.TIPOSCONTO4 == null ? "P" : (aagente.TIPOSCONTO4 == "" ? "P" : aagente.TIPOSCONTO4);

                App.MyApplication.MyParametry.Email_Agente = aagente.EMAIL;
                App.MyApplication.MyParametry.Filiale_Agente = aagente.Filiale;
                App.MyApplication.MyParametry.Margine_Medio = aagente.MARGINE_MEDIO;
                App.MyApplication.MyParametry.VALOREABBUONOMASSIMO = aagente.VALOREABBUONOMASSIMO;
                App.MyApplication.MyParametry.Gestione_Banca_Sconti = aagente.GESTITOBANCA;
                App.MyApplication.MyParametry.Gestione_Banca_Sconti2 = aagente.GESTITOBANCA2;
                App.MyApplication.MyParametry.LIMITEINFERIORE = aagente.LIMITEINFERIORE;
                App.MyApplication.MyParametry.LIMITESUPERIORE = aagente.LIMITESUPERIORE;
                App.MyApplication.MyParametry.MagazzinoAgente = aagente.MAGAZZINO;

                LetturaAgente = true;
            }

            // Applies only when no agent row was read, so a read agent's LISTINO_BASE is kept.
            if (App.MyApplication.Lorbedor_Lek && LetturaAgente == false)
                App.MyApplication.MyParametry.LISTINO_BASE = "A";

            // These overrides run after the agent copy, so for these companies they replace the
            // agent's LISTINO_BASE or PREZZOPEZZO.
            if (App.MyApplication.MARCHISPA)
                App.MyApplication.MyParametry.LISTINO_BASE = "MA";

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("QUANETRO GROUP") >= 0)
            {
                App.MyApplication.MyParametry.LISTINO_BASE = "B";
            }

            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("GARDENIX") >= 0)
            {
                App.MyApplication.MyParametry.PREZZOPEZZO = "S";
            }

            // Only null is replaced. An empty agent code copied from AGENTI stays empty.
            if (App.MyApplication.MyParametry.AGENTE==null)
                App.MyApplication.MyParametry.AGENTE = App.MyApplication.MyParametry.TERMINALE;
        }

        /// <summary>
        /// Returns every current or archived order header. The archive table Testata_Ordine_sto
        /// maps to the same Testata_Ordine class and is sorted newest first. The current table is
        /// sorted oldest first by registration date, then by order number.
        /// </summary>
        public async System.Threading.Tasks.Task<List<Testata_Ordine>> Ricerca_Tutti_Ordini(bool storico)
        {
            string sSql = "SELECT * FROM Testata_Ordine order by Data_registrazione,NumeroOrdine";

            if (storico)
                sSql = "SELECT * FROM Testata_Ordine_sto order by Data_registrazione desc , NumeroOrdine desc";

            List<Testata_Ordine> aOrdini = _database.QueryAsync<Testata_Ordine>(sSql).Result;

            // Only current orders are prepared for display. Trasmetti is cleared, and a Bloccato
            // of "X" becomes an icon file name while any other value becomes "". These changes
            // stay on the in-memory objects, and nothing is written back here.
            if (storico == false)
            {
                foreach (Testata_Ordine o in aOrdini)
                {
                    o.Trasmetti = "";
                    o.Bloccato = (o.Bloccato == "X") ? "Icon_Alert.png" : "";
                }
            }

            return aOrdini;
        }


        /// <summary>
        /// Returns the Prezzo of a LISTINO row whose codicearticolo equals scodice, sending null as
        /// "". With no match it returns 0. The query has no ORDER BY, so with duplicate codes,
        /// which row is used is not fixed.
        /// </summary>
        public async System.Threading.Tasks.Task<double> Leggi_SpeseSpedizione(string scodice)
        {
            string sSql = "SELECT * FROM LISTINO where codicearticolo=? ";

            List<LISTINO> aListino = _database.QueryAsync<LISTINO>(sSql, scodice ?? "").Result;

            if (aListino.Count > 0)
            {
                return aListino[0].Prezzo;
            }

            return 0;
        }
    }
}
