/*
 * Imports one fixed-width text file from a StreamReader into the local SQLite database, and the
 * file name passed in snomefile selects which kind of record is read. Before reading, the method
 * creates the list for that kind; some kinds also load lookup tables or delete stale rows at this
 * point. It then reads lines up to the first null or empty one, turns each line into a record
 * through an F_record_* parser, and keeps only the first record for each key of that kind. After
 * the loop, the target table is emptied and the collected list is inserted in one InsertAllAsync
 * call. Parameter lines, article descriptions and STORICO history are different: they are written
 * while the lines are read. Every async SQLite call is blocked on with Wait or Result, so each
 * delete finishes before the insert that follows it.
 */
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.IO;
using FieldCustomer.Models;
using Newtonsoft.Json;
using FieldCustomer;

namespace FieldCustomer.General
{
    public partial class Cl_Database
    {

        /// <summary>
        /// Returns true from its only return statement. Errors are handled unevenly: many branches
        /// wrap their list work in try/catch and skip the line on error, but parser calls outside
        /// those blocks and all save-phase calls let exceptions reach the caller. The name is
        /// matched in two ways. Some kinds are matched on snomefile exactly as passed, and others
        /// after ToUpper and Trim, so a lower-case or padded name reaches only the second group.
        /// datastorico is the text lower bound of the history and document span that is reloaded.
        /// irec is set to zero here and raised only for the kinds that count lines.
        /// </summary>
        public bool Importa_File_(StreamReader sr, string snomefile, string datastorico, ref int irec)
        {
            DateTime dt = DateTime.Today;
            // Moves to 1 January of the previous calendar year. For any date in year Y, dt becomes
            // (Y-1)-01-01, whatever the month and day of today.
            dt = new DateTime(dt.Year - 1, 1, 1);


            // Text form, as yyyy-MM-dd, of the oldest date kept in STORICO and in the document
            // tables. Rows older than this, or dated on or after datastorico, are deleted, so only
            // the span [Datapredatastor, datastorico) survives from earlier imports.
            string Datapredatastor = dt.ToString("yyyy-MM-dd");

            // Year and number of the last document header kept while reading SIADOC lines. A new
            // Testata_Documenti is added only when its year or number differs from these, so
            // consecutive lines of one document give a single header. Both start empty, so the
            // first header with a non-empty year or number is kept.
            string anno = "";
            string numero = "";

            string q = "";
            // Reset before any line is read. Kinds that never increment it return 0 to the caller
            // even when they import rows.
            irec = 0;
            // Each import kind has one collecting list and one scratch record. Only the lists for
            // the selected kind are created below, and every other list stays null. Code reached
            // for one file name must use only the lists created for that name.
            ARTICOLI myrec_art = null;
            AGENTI my_rec_agente = null;
            List<ARTICOLI> listamyarticoli = null;
            List<AGENTI> listamyagenti = null;
            List<SIASTRA> listamyarticowebsia = null;
            List<DIECIPIUTRE> listamydiecipiutre = null;
            List<PARTITE> listamypartite = null;
            List<SOTTOREPARTI> listamysottoreparti = null;
            List<SIAGAMMA> listamysiagamma = null;
            List<SIANOVITA> listamysianovita = null;
            List<SIAVART> listamyvetrina = null;
            List<AnagraficaClienti> listamyclienti = null;
            List<LISTINO> listamylistino = null;
            List<FieldCustomer.Models.CANVASSM> listamycanvasstes = null;
            List<CANVASSD> listamycanvassrig = null;
            List<TABELLE> listamytabelle = null;
            List<SCONTI> listamysconti = null;
            List<SCONTI_KEY> listamysconti_key = null;
            List<DISPONIBILITA> listamydisp = null;
            List<SIACLIF> listasiaclif = null;
            List<SIALISCAU> listamylistinoSialiscau = null;
            List<GIRICONSEGNA> listagiriconsegna = null;
            List<VuotiClienti> listavuoticlienti = null;
            List<Testata_Documenti> listatestadoc = null;
            List<Righe_Documenti> listarighedoc = null;
            List<PROMO_TESTA> listapromotesta = null;
            List<SIALISQUANTITA> listamylistinoQTA = null;
            List<PROMO_LISTA_ARTICOLI> listapromoarticoli = null;
            List<PROMO_ATTIVE_CLIENTE> listapromoclienti = null;
            List<PROMO_RIGHE_FILTRO> listapromorighe = null;
            List<LOGIN_APP> listaLogin_App = null;
            List<PERIODOVOLANTINI> lista_periodovolantini = null;
            List<VENDITAARTICOLI> lista_venditaarticoli = null;
            List<SIAGRUBtoB> lista_vendita_gruppi = null;
            List<CLIENTIARTICOLIBtoB> listacliartBtoB = null;
            SIASTRA my_rec_siastra = null;
            DIECIPIUTRE my_rec_diecipiutre = null;
            PARTITE my_rec_partita = null;
            SIAGAMMA my_rec_siagamma = null;
            SIANOVITA my_rec_sianovita = null;
            AnagraficaClienti my_reccliente = null;
            LISTINO myrec_listino = null;
            FieldCustomer.Models.CANVASSM myrec_tescanvass = null;
            CANVASSD my_rec_canvassd = null;
            SCONTI my_rec_sconti = null;
            SCONTI_KEY my_rec_scontikey = null;
            SCONTIQUANTITA my_rec_scontiqta = null;
            List<SCONTIQUANTITA> listamyscontiqta = null;
            TABELLE mytab = null;
            DISPONIBILITA my_rec_disponibilita = null;
            SIACLIF my_rec_siaclif = null;
            SIALISCAU my_rec_sialiscau = null;
            GIRICONSEGNA myrecgiro = null;
            VuotiClienti myrecvuoticlienti = null;
            Testata_Documenti my_rec_testadoc = null;
            Righe_Documenti my_rec_rigadoc = null;
            STORICO my_rec_sto = null;
            STORICO STO_DB = null;
            PROMO_TESTA my_recPromotesta = null;
            PROMO_LISTA_ARTICOLI my_rec_promo_Articoli = null;
            PROMO_ATTIVE_CLIENTE my_rec_promo_Clienti = null;
            PROMO_RIGHE_FILTRO my_rec_promo_righe = null;
            LOGIN_APP my_rec_loginApp = null;
            PERIODOVOLANTINI myrecvolantini = null;
            VENDITAARTICOLI myrecvendita = null;
            SIAGRUBtoB myrec_siagrubtob = null;
            SIALISQUANTITA my_rec_lisqta = null;
            CLIENTIARTICOLIBtoB my_rec_cliart = null;
            SIAMD1 my_rec_siamd1 = null;
            SIAMD2 my_rec_siamd2 = null;
            SIAMD3 my_rec_siamd3 = null;
            List<SIAMD1> listamysiamd1 = null;
            List<SIAMD2> listamysiamd2 = null;
            List<SIAMD3> listamysiamd3 = null;
            // Column offset of the two 8-character fields that SIADOC lines must carry. It is set
            // for each line from the installation flags before any Substring reads it.
            Int32 maxnumrow = 0;
            // Running counter that starts at 1. SIASTRA, SIAGAMMA and SIAPAR raise it before each
            // line is parsed, and only the SIASTRA parser receives it.
            Int32 pagerecord = 1;
            // Allocation phase. The conditions are tested in order and only the first match runs,
            // so a name that fits two conditions gets only the setup of the earlier branch. SIAART
            // and SIAAGE are compared exactly as passed; most later names are compared upper-cased
            // and trimmed.
            if (snomefile == "SIAART")
            {
                listamyarticoli = new List<ARTICOLI>();
            }
            else if (snomefile == "SIAAGE")
            {
                listamyagenti = new List<AGENTI>();
            }
            else if (snomefile.ToUpper().Trim() == "SIASTRA")
            {
                listamyarticowebsia = new List<SIASTRA>();
            }
            else if (snomefile.ToUpper().Trim() == "LANLENOR10PIUTRE")
            {
                listamydiecipiutre = new List<DIECIPIUTRE>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAPAR")
            {
                listamypartite = new List<PARTITE>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAPAR")
            {
                listamysottoreparti = new List<SOTTOREPARTI>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAGAMMA")
            {
                listamysiagamma = new List<SIAGAMMA>();
            }
            else if (snomefile.ToUpper().Trim() == "SIANOVITA")
            {
                listamysianovita = new List<SIANOVITA>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAVART")
            {
                listamyvetrina = new List<SIAVART>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI" || snomefile.ToUpper().Trim() == "ANAC")
            {
                // SIACLI and ANAC share this AnagraficaClienti list. They use the same parsing in
                // the loop and the same table replacement at the end.
                listamyclienti = new List<AnagraficaClienti>();
            }
            else if (snomefile.ToUpper().Trim() == "SIALIS")
            {
                listamylistino = new List<LISTINO>();
            }
            else if (snomefile.ToUpper().Trim() == "SIALISQUANTITA")
            {
                listamylistinoQTA = new List<SIALISQUANTITA>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAMD1")
            {
                listamysiamd1 = new List<SIAMD1>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAMD2")
            {
                listamysiamd2 = new List<SIAMD2>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAMD3")
            {
                listamysiamd3 = new List<SIAMD3>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACVM")
            {
                listamycanvasstes = new List<FieldCustomer.Models.CANVASSM>();
            }
            else if (snomefile.ToUpper().Trim() == "SIATAB")
            {
                listamytabelle = new List<TABELLE>();
            }
            else if (snomefile.ToUpper().Trim() == "GARSATO")
            {
                listamydisp = new List<DISPONIBILITA>();
            }
            else if (snomefile.ToUpper().Trim() == "PERIODOVOLANTINI")
            {
                lista_periodovolantini = new List<PERIODOVOLANTINI>();
            }

            else if (snomefile.ToUpper().Trim() == "SIACLIF")
            {
                listasiaclif = new List<SIACLIF>();
            }
            else if (snomefile.ToUpper().Trim() == "SIATVUO" || snomefile.ToUpper().Trim() == "SIALISCAU")
            {
                // SIATVUO and SIALISCAU both fill this SIALISCAU list, each through its own parser
                // in the loop. Both end by replacing the SIALISCAU table.
                listamylistinoSialiscau = new List<SIALISCAU>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAGCONS")
            {
                listagiriconsegna = new List<GIRICONSEGNA>();
            }
            else if (snomefile.ToUpper().Trim() == "VuotiClienti" || snomefile.ToUpper().Trim() == "SIASVUO")
            {
                // SIASVUO lines become VuotiClienti records, which replace the VuotiClienti table
                // in the save phase.
                listavuoticlienti = new List<VuotiClienti>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOTESTA")
            {
                listapromotesta = new List<PROMO_TESTA>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOLISTAARTICOLIPERPROMO")
            {
                listapromoarticoli = new List<PROMO_LISTA_ARTICOLI>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOATTIVEPERCLIENTE")
            {
                listapromoclienti = new List<PROMO_ATTIVE_CLIENTE>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMO_RIGHEFILTRO")
            {
                listapromorighe = new List<PROMO_RIGHE_FILTRO>();
            }
            else if (snomefile.ToUpper().Trim() == "LOGIN")
            {
                listaLogin_App = new List<LOGIN_APP>();
            }
            else if (snomefile.ToUpper().Trim() == "SIAGRU")
            {
                // SIAGRU lines are parsed inline in the loop into SOTTOREPARTI records. No
                // F_record_* helper is used for them.
                listamysottoreparti = new List<SOTTOREPARTI>();
            }
            else if (snomefile.ToUpper().Trim() == "VENDITAARTICOLI")
            {
                lista_venditaarticoli = new List<VENDITAARTICOLI>();
            }
            else if (snomefile.ToUpper().Trim() == "VENDITAGRUPPI")
            {
                // VENDITAGRUPPI records are of type SIAGRUBtoB and end up in the SIAGRUBtoB table.
                lista_vendita_gruppi = new List<SIAGRUBtoB>();
            }
            else if (snomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0 || (snomefile == "STOR" && App.MyApplication.MISAVAN == true) || (snomefile.ToUpper().Trim().IndexOf("SIACOM") >= 0 && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0))
            {
                // Three cases enter this branch. The first is any name containing SIADOC. The
                // second is STOR when an installation flag is set. The third is a name containing
                // SIACOM when Societa contains the tested text. The header and row lists created
                // here are written in the save phase; history lines go into STORICO during the
                // loop. The scratch header and row objects are replaced for each line.
                listatestadoc = new List<Testata_Documenti>();
                listarighedoc = new List<Righe_Documenti>();
                my_rec_testadoc = new Testata_Documenti();
                my_rec_rigadoc = new Righe_Documenti();
                // Clears STORICO outside the kept span before any line is read. Rows dated on or
                // after datastorico are about to be reloaded from the file, and rows older than
                // the start of last year are dropped. This runs for every name that enters the
                // branch, even one whose lines are not processed in the loop.
                _database.ExecuteScalarAsync<int>("DELETE FROM STORICO where DataAcquisto >= '" + datastorico + "' OR DataAcquisto < '" + Datapredatastor + "'").Wait();
                // Prunes ARTICOLI against group tables saved by earlier imports. With the first
                // installation flag, articles whose linea is not a codice_macroreparto in
                // SIAGRUBtoB are removed; otherwise, articles whose macroreparto is missing from
                // SOTTOREPARTI are removed. The group tables must already be loaded: if they are
                // empty, NOT IN matches every article and all of them are deleted.
                if (App.MyApplication.ValleNix == true)
                {
                    _database.ExecuteScalarAsync<int>("DELETE FROM ARTICOLI where linea not in (select codice_macroreparto FROM SIAGRUBtoB)").Wait();
                }
                else if (App.MyApplication.ValleNix == false)
                {
                    _database.ExecuteScalarAsync<int>("DELETE FROM ARTICOLI where macroreparto not in (select CODICEMACRO FROM SOTTOREPARTI)").Wait();

                }

            }
            else if (snomefile.ToUpper().Trim() == "CLIENTIARTICOLIBTOB")
            {
                listacliartBtoB = new List<CLIENTIARTICOLIBtoB>();
            }
            else if (snomefile.ToUpper().Trim() == "SIACVD" || snomefile.ToUpper().Trim() == "SIACV_LANLENOR")
            {
                // The canvass detail parser takes the saved canvass headers, articles and tables
                // as arguments, so all three are loaded in full here. These loaded lists replace
                // the empty ones created just above. Rows are accepted only when their header is
                // in the loaded CANVASSM list, so the headers must have been imported first.
                listamycanvassrig = new List<CANVASSD>();
                listamycanvasstes = new List<FieldCustomer.Models.CANVASSM>();
                listamyarticoli = new List<ARTICOLI>();
                listamytabelle = new List<TABELLE>();

                listamycanvasstes = _database.QueryAsync<FieldCustomer.Models.CANVASSM>("SELECT * FROM CANVASSM").Result;
                listamyarticoli = _database.QueryAsync<ARTICOLI>("SELECT * FROM ARTICOLI").Result;
                listamytabelle = _database.QueryAsync<TABELLE>("SELECT * FROM TABELLE").Result;
            }
            else if (snomefile.ToUpper().Trim() == "SIACV2")
            {
                // Same preload as the SIACVD branch, used by F_record_DettagliocanvassOma. This
                // file owns the CANVASSD rows flagged O.
                listamycanvassrig = new List<CANVASSD>();
                listamycanvasstes = new List<FieldCustomer.Models.CANVASSM>();
                listamyarticoli = new List<ARTICOLI>();
                listamytabelle = new List<TABELLE>();

                listamycanvasstes = _database.QueryAsync<FieldCustomer.Models.CANVASSM>("SELECT * FROM CANVASSM").Result;
                listamyarticoli = _database.QueryAsync<ARTICOLI>("SELECT * FROM ARTICOLI").Result;
                listamytabelle = _database.QueryAsync<TABELLE>("SELECT * FROM TABELLE").Result;


            }
            else if (snomefile.ToUpper().Trim() == "SIASCO" || ((App.MyApplication.MISAVAN == true || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0) && snomefile.ToUpper().Trim() == "SIAPRO"))
            {
                // Discount import. It runs for SIASCO always, and for SIAPRO only when an
                // installation flag is set or Societa contains the tested text. The same condition
                // is tested again in the loop and in the save phase. Besides the SCONTI, key and
                // quantity lists, canvass headers, articles and tables are loaded as in the
                // canvass branches.
                listamysconti = new List<SCONTI>();
                listamysconti_key = new List<SCONTI_KEY>();
                my_rec_scontikey = new SCONTI_KEY();
                my_rec_sconti = new SCONTI();
                listamyscontiqta = new List<SCONTIQUANTITA>();
                my_rec_scontiqta = new SCONTIQUANTITA();
                listamycanvassrig = new List<CANVASSD>();
                listamycanvasstes = new List<FieldCustomer.Models.CANVASSM>();
                listamyarticoli = new List<ARTICOLI>();
                listamytabelle = new List<TABELLE>();
                listamycanvasstes = _database.QueryAsync<FieldCustomer.Models.CANVASSM>("SELECT * FROM CANVASSM").Result;
                listamyarticoli = _database.QueryAsync<ARTICOLI>("SELECT * FROM ARTICOLI").Result;
                listamytabelle = _database.QueryAsync<TABELLE>("SELECT * FROM TABELLE").Result;
            }


            // Read loop. It ends at end of stream or at the first empty line. A blank line inside
            // the file therefore stops the import, and the lines after it are ignored, but the
            // save phase still runs with what was collected. If the first line is blank, the
            // target table is emptied and nothing is inserted.
            while (true)
            {
                q = sr.ReadLine();
                if (q == null || q.Length == 0) break;
                //parametri
                if (snomefile.ToUpper().Trim().IndexOf("SIAPARAMETRI2") >= 0)
                {
                    // Each parameter line is applied to the stored parameters at once. The line
                    // containing CODICE_AZIENDA_TERMINALI is applied and then ends the read, and
                    // it is not counted in irec.
                    f_Update_Parametri(q);
                    if (q.IndexOf("CODICE_AZIENDA_TERMINALI") >= 0) break;
                    irec += 1;
                }
                else if (snomefile == "DESCRIPTION_SIAART")
                {

                    // Columns 0-14 hold the article code and columns 15-50 the new description, so
                    // each line must be at least 51 characters long. The update matches the
                    // trimmed stored Codice and changes nothing when no article has that code.
                    // Nothing is collected for the save phase and irec stays 0.
                    _database.ExecuteScalarAsync<int>("UPDATE Articoli SET Descrizione = ? where trim(Codice)=?", SafeTrim(q.Substring(15, 36).Trim()), q.Substring(0, 15).Trim()).Wait();
                }
                else if (snomefile == "SIAART")
                {
                    // Unless Societa contains the tested text, a line with S in column 83 is
                    // skipped before parsing and not counted.
                    if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                    {
                        if (q.Substring(83, 1) == "S") continue;
                    }

                    // Every line that reaches this point is counted, even when the parser returns
                    // null. Of several records with the same Codice, only the first is kept for
                    // the full replacement of ARTICOLI.
                    myrec_art = F_record_Articoli(q);
                    irec += 1;
                    if (myrec_art != null)
                    {
                        if (listamyarticoli.Where((ee) => ee.Codice == myrec_art.Codice).Count() == 0)
                        {
                            listamyarticoli.Add(myrec_art);
                        }
                    }
                }
                else if (snomefile == "SIAAGE")
                {
                    // Agents are keyed by CODICE, and the first record wins. When the agent's
                    // TERMINALE equals this device's TERMINALE parameter and the flag tested here
                    // is set, the agent's name is written into PARAMETRI at once. Any exception in
                    // the block, including one from a null record, moves on to the next line.
                    my_rec_agente = F_record_Agenti(q);
                    try
                    {
                        if (my_rec_agente != null && listamyagenti.Where((ee) => ee.CODICE == my_rec_agente.CODICE).Count() == 0)
                        {
                            listamyagenti.Add(my_rec_agente);
                        }
                        if (my_rec_agente.TERMINALE == App.MyApplication.MyParametry.TERMINALE && App.MyApplication.VELLAVIA == true)
                        {
                            _database.ExecuteScalarAsync<int>("UPDATE PARAMETRI SET NOME_AGENTE= ?", my_rec_agente.NOME_AGENTE).Wait();
                        }

                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACLI" || snomefile.ToUpper().Trim() == "ANAC")
                {
                    // Customers are keyed by Codice, and the first record wins. Every line is
                    // counted in irec, including lines the parser rejects.
                    my_reccliente = F_record_Clienti(q);
                    if (my_reccliente != null && listamyclienti.Where((ee) => ee.Codice == my_reccliente.Codice).Count() == 0)
                    {
                        try
                        {
                            listamyclienti.Add(my_reccliente);
                        }
                        catch { }
                    }
                    irec += 1;
                }
                else if (snomefile.ToUpper().Trim() == "SIATVUO")
                {
                    // Keyed by CODICELISTINO plus CODICEVUOTO: a later line with the same pair is
                    // dropped, and every line is counted.
                    my_rec_sialiscau = F_record_SiatVuo(q);
                    if (my_rec_sialiscau != null && listamylistinoSialiscau.Where((ee) => ee.CODICELISTINO == my_rec_sialiscau.CODICELISTINO && ee.CODICEVUOTO == my_rec_sialiscau.CODICEVUOTO).Count() == 0)
                    {
                        try
                        {
                            listamylistinoSialiscau.Add(my_rec_sialiscau);
                        }
                        catch { }
                    }
                    irec += 1;
                }
                else if (snomefile.ToUpper().Trim() == "SIASVUO")
                {

                    // Keyed by Cliente plus Codice_vuoto. An exception while checking or adding
                    // the record skips the line; it is not counted.
                    myrecvuoticlienti = F_record_LanlenorSVuo(q);
                    try
                    {
                        if (myrecvuoticlienti != null && listavuoticlienti.Where((ee) => ee.Cliente == myrecvuoticlienti.Cliente && ee.Codice_vuoto == myrecvuoticlienti.Codice_vuoto).Count() == 0)
                        {
                            listavuoticlienti.Add(myrecvuoticlienti);
                        }
                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "CLIENTIARTICOLIBTOB")
                {
                    // Only rows whose CLIENTE equals the configured Cliente_Codice_Fittizio are
                    // kept. There is no duplicate check, so repeated rows are all saved.
                    my_rec_cliart = F_record_Cliart(q);
                    try
                    {
                        if (my_rec_cliart != null && my_rec_cliart.CLIENTE == App.MyApplication.MyParametry.Cliente_Codice_Fittizio)
                        {
                            listacliartBtoB.Add(my_rec_cliart);
                        }
                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIAMD1")
                {
                    // No duplicate check for this kind: every parsed row is kept, including
                    // identical ones.
                    my_rec_siamd1 = F_record_LanlenorMd1(q);
                    try
                    {
                        if (my_rec_siamd1 != null)
                        {
                            listamysiamd1.Add(my_rec_siamd1);
                        }
                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }

                else if (snomefile.ToUpper().Trim() == "SIAMD2")
                {
                    // Same handling as SIAMD1: every non-null row is kept and errors skip the
                    // line.
                    my_rec_siamd2 = F_record_LanlenorMd2(q);
                    try
                    {
                        if (my_rec_siamd2 != null)
                        {
                            listamysiamd2.Add(my_rec_siamd2);
                        }
                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }

                else if (snomefile.ToUpper().Trim() == "SIAMD3")
                {
                    // Keyed by CLIENTE, PARTE and POSIZIONE, and the first row with a given triple
                    // wins.
                    my_rec_siamd3 = F_record_LanlenorMd3(q);
                    try
                    {
                        if (my_rec_siamd3 != null && listamysiamd3.Where((ee) => ee.CLIENTE == my_rec_siamd3.CLIENTE && ee.PARTE == my_rec_siamd3.PARTE && ee.POSIZIONE == my_rec_siamd3.POSIZIONE).Count() == 0)
                        {
                            listamysiamd3.Add(my_rec_siamd3);
                        }
                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }

                else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOTESTA")
                {
                    // Promotion headers are keyed by CodicePromo plus ClienteCodice. The same
                    // promotion code can appear once for each customer.
                    my_recPromotesta = F_record_PromoTesta(q);
                    if (my_recPromotesta != null)
                    {
                        if (listapromotesta.Where((ee) => ee.CodicePromo == my_recPromotesta.CodicePromo && ee.ClienteCodice == my_recPromotesta.ClienteCodice).Count() == 0)
                        {
                            listapromotesta.Add(my_recPromotesta);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOLISTAARTICOLIPERPROMO")
                {
                    // Promotion articles are keyed by CodicePromo plus CodiceArticolo, so an
                    // article is listed once per promotion.
                    my_rec_promo_Articoli = F_record_PromoArticoli(q);
                    if (my_rec_promo_Articoli != null)
                    {
                        if (listapromoarticoli.Where((ee) => ee.CodicePromo == my_rec_promo_Articoli.CodicePromo && ee.CodiceArticolo == my_rec_promo_Articoli.CodiceArticolo).Count() == 0)
                        {
                            listapromoarticoli.Add(my_rec_promo_Articoli);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOATTIVEPERCLIENTE")
                {
                    // Active promotions are keyed by customer and promotion code.
                    my_rec_promo_Clienti = F_record_PromoClienti(q);
                    if (my_rec_promo_Clienti != null)
                    {
                        if (listapromoclienti.Where((ee) => ee.CodiceCliente == my_rec_promo_Clienti.CodiceCliente && ee.CodicePromo == my_rec_promo_Clienti.CodicePromo).Count() == 0)
                        {
                            listapromoclienti.Add(my_rec_promo_Clienti);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACLI_PROMO_RIGHEFILTRO")
                {
                    // Filter rows count as duplicates only when all six fields match: promotion,
                    // article, family, group, line and type. Rows that differ in any one field are
                    // all kept.
                    my_rec_promo_righe = F_record_PromoRighe(q);
                    if (my_rec_promo_righe != null)
                    {
                        if (listapromorighe.Where((ee) => ee.CodiceArticolo == my_rec_promo_righe.CodiceArticolo && ee.CodiceFamiglia == my_rec_promo_righe.CodiceFamiglia && ee.CodiceGruppo == my_rec_promo_righe.CodiceGruppo && ee.CodiceLinea == my_rec_promo_righe.CodiceLinea && ee.CodicePromo == my_rec_promo_righe.CodicePromo && ee.CodiceTipo == my_rec_promo_righe.CodiceTipo).Count() == 0)
                        {
                            listapromorighe.Add(my_rec_promo_righe);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIATAB" && App.MyApplication.MISAVAN == false)
                {
                    // Table lines are collected only when the installation flag tested here is
                    // false. Otherwise the SIATAB lines match no later test and are ignored, and
                    // the save phase replaces TABELLE with the fixed entries alone. A repeated
                    // TIPO plus CODICE keeps the first row.
                    mytab = F_record_Tabelle(q);
                    if (mytab == null)
                    {
                        continue;
                    }

                    if (listamytabelle.Where((ee) => ee.TIPO == mytab.TIPO && ee.CODICE == mytab.CODICE).Count() != 0)
                    {
                        continue;
                    }
                    try
                    {
                        listamytabelle.Add(mytab);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACLIF")
                {
                    // Keyed by CODICE, and the first record wins.
                    my_rec_siaclif = F_record_Siaclif(q);
                    if (my_rec_siaclif != null)
                    {

                        if (listasiaclif.Where((ee) => ee.CODICE == my_rec_siaclif.CODICE).Count() == 0)
                        {
                            listasiaclif.Add(my_rec_siaclif);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "PERIODOVOLANTINI")
                {
                    // Flyer periods are keyed by NOMEFILE, so two lines naming the same file keep
                    // only the first period.
                    myrecvolantini = F_record_PeriodoVolantini(q);
                    if (myrecvolantini != null)
                    {

                        if (lista_periodovolantini.Where((ee) => ee.NOMEFILE == myrecvolantini.NOMEFILE).Count() == 0)
                        {
                            lista_periodovolantini.Add(myrecvolantini);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "VENDITAARTICOLI")
                {
                    // Keyed by Articolo, so the table ends up with at most one row per article.
                    myrecvendita = F_record_VenditaArticoli(q);
                    if (myrecvendita != null)
                    {

                        if (lista_venditaarticoli.Where((ee) => ee.Articolo == myrecvendita.Articolo).Count() == 0)
                        {
                            lista_venditaarticoli.Add(myrecvendita);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "VENDITAGRUPPI")
                {
                    // Keyed by Codice_Macroreparto. This table is the one the SIADOC setup uses to
                    // prune ARTICOLI under the first installation flag.
                    myrec_siagrubtob = F_record_VenditaGruppiBtB(q);
                    if (myrec_siagrubtob != null)
                    {

                        if (lista_vendita_gruppi.Where((ee) => ee.Codice_Macroreparto == myrec_siagrubtob.Codice_Macroreparto).Count() == 0)
                        {
                            lista_vendita_gruppi.Add(myrec_siagrubtob);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "LOGIN")
                {
                    // Keyed by Customer, and the first record for a customer wins.
                    my_rec_loginApp = F_record_Login(q);
                    if (my_rec_loginApp != null)
                    {
                        if (listaLogin_App.Where((ee) => ee.Customer == my_rec_loginApp.Customer).Count() == 0)
                        {
                            listaLogin_App.Add(my_rec_loginApp);
                        }

                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIAGCONS")
                {
                    // A delivery-round row is a duplicate only if Cliente, Giorno, Consegnatario,
                    // NumeroGiro and NumSeq all match. The same customer can therefore appear on
                    // several days or rounds.
                    myrecgiro = F_record_Giri(q);
                    if (myrecgiro != null)
                    {
                        if (listagiriconsegna.Where((ee) => ee.Cliente == myrecgiro.Cliente && ee.Giorno == myrecgiro.Giorno && ee.Consegnatario == myrecgiro.Consegnatario && ee.NumeroGiro == myrecgiro.NumeroGiro && ee.NumSeq == myrecgiro.NumSeq).Count() == 0)
                        {
                            listagiriconsegna.Add(myrecgiro);
                        }

                    }
                }
                else if (snomefile.ToUpper().Trim() == "GARSATO")
                {
                    // A row whose MAGAZZINO plus ARTICOLO pair is already collected is skipped
                    // first. A new row is kept only when its ARTICOLO is not null. A null parse
                    // result falls through both tests and adds nothing.
                    my_rec_disponibilita = F_record_Disponibilita(q);
                    if (my_rec_disponibilita != null && listamydisp.Where(p => p.MAGAZZINO == my_rec_disponibilita.MAGAZZINO && p.ARTICOLO == my_rec_disponibilita.ARTICOLO).Count() != 0)
                    {
                        continue;
                    }
                    if (my_rec_disponibilita != null)
                    {
                        try
                        {
                            if (my_rec_disponibilita.ARTICOLO != null)
                            {
                                listamydisp.Add(my_rec_disponibilita);
                            }
                            continue;
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIATVUO")
                {
                    my_rec_sialiscau = F_record_SiatVuo(q);
                    try
                    {
                        if (my_rec_sialiscau.CODICELISTINO != null && listamylistinoSialiscau.Where((ee) => ee.CODICELISTINO == my_rec_sialiscau.CODICELISTINO && ee.CODICEVUOTO == my_rec_sialiscau.CODICEVUOTO).Count() == 0)
                        {
                            listamylistinoSialiscau.Add(my_rec_sialiscau);
                        }
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIALISCAU")
                {
                    // Same key as SIATVUO (CODICELISTINO plus CODICEVUOTO), but parsed by
                    // F_record_LisCau. Lines are not counted in irec.
                    my_rec_sialiscau = F_record_LisCau(q);
                    if (my_rec_sialiscau != null)
                    {
                        if (listamylistinoSialiscau.Where((ee) => ee.CODICELISTINO == my_rec_sialiscau.CODICELISTINO && ee.CODICEVUOTO == my_rec_sialiscau.CODICEVUOTO).Count() == 0)
                        {
                            listamylistinoSialiscau.Add(my_rec_sialiscau);
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIALISQUANTITA")
                {

                    try
                    {
                        // No duplicate check. An exception from the parser or the add skips the
                        // line without ending the import.
                        my_rec_lisqta = F_record_ListiniQTALinea(q);
                        if (my_rec_lisqta != null)
                        {
                            listamylistinoQTA.Add(my_rec_lisqta);
                        }

                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIAVART")
                {
                    // Parsed inline. A line whose first six columns are not all blank gives a
                    // record with the macro code from columns 0-2 and the department code from
                    // columns 3-5. For example, 001002 gives 001 and 002. Each line must be at
                    // least six characters long, and there is no duplicate check.
                    SIAVART my_rec_siavart = null;
                    if (q.Substring(0, 6).Trim() != "")
                    {
                        my_rec_siavart = new SIAVART();
                        my_rec_siavart.Codicemacro = q.Substring(0, 3).Trim();
                        my_rec_siavart.Codicereparto = q.Substring(3, 3).Trim();
                        listamyvetrina.Add(my_rec_siavart);
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIALIS")
                {
                    try
                    {
                        // Price-list rows are keyed by list Codice plus Codicearticolo. The parse
                        // sits inside the try, so a malformed line is skipped.
                        myrec_listino = F_record_Listini(q);
                        if (myrec_listino != null && listamylistino.Where((ee) => ee.Codice == myrec_listino.Codice && ee.Codicearticolo == myrec_listino.Codicearticolo).Count() == 0)
                        {
                            listamylistino.Add(myrec_listino);
                        }
                        continue;
                    }
                    catch (System.Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACVM" || snomefile.ToUpper().Trim() == "SIACVM_LANLENOR")
                {
                    // Canvass headers are keyed by ID plus PROGRESSIVO. The save phase replaces
                    // CANVASSM only when the name is exactly SIACVM.
                    myrec_tescanvass = F_record_Testatacanvass(q);
                    if (myrec_tescanvass == null)
                    {
                        continue;
                    }


                    if (listamycanvasstes.Where((ee) => ee.ID == myrec_tescanvass.ID&&ee.PROGRESSIVO ==myrec_tescanvass.PROGRESSIVO).Count() != 0)
                    {
                        continue;
                    }
                    try
                    {
                        listamycanvasstes.Add(myrec_tescanvass);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACVD" || snomefile.ToUpper().Trim() == "SIACV_LANLENOR")
                {
                    // Lines of 50 characters or fewer are skipped. Four column ranges hold article
                    // selection criteria: 21-22 for CodSconto1, 48-57 for Fornitore, 58-61 for
                    // Sottolinea and 62-64 for CodPromo. When any of them is filled, the row
                    // applies to a set of articles and is expanded below. Otherwise the line is
                    // handled as a single row at the end of the branch.
                    if (q.Length <= 50)
                    {
                        continue;
                    }
                    if (q.Substring(21, 2).Trim() != "" || q.Substring(48, 10).Trim() != "" || q.Substring(58, 4).Trim() != "" || q.Substring(62, 3).Trim() != "")
                    {
                        // A generic row with an empty article code is built first. It is added
                        // when its ID and PROGRESSIVO match a loaded canvass header and no equal
                        // row is in the list; IndexOf compares with the type's Equals.
                        my_rec_canvassd = F_record_Dettagliocanvass(q, "V", listamycanvasstes, listamyarticoli, listamytabelle, "");
                        if (my_rec_canvassd == null)
                        {
                            continue;
                        }
                        if (listamycanvasstes.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO).Count() > 0)
                        {
                            if (listamycanvassrig.IndexOf(my_rec_canvassd) < 0)
                            {

                                try
                                {
                                    listamycanvassrig.Add(my_rec_canvassd);
                                }
                                catch
                                {
                                }
                            }
                        }
                        // The article query is chosen by priority. CodSconto1 alone wins.
                        // Otherwise Fornitore is paired with Sottolinea if present, else with
                        // CodPromo, else used alone. After that come Sottolinea alone, then
                        // CodPromo alone. For example, a blank discount code with Fornitore F1, a
                        // blank Sottolinea and CodPromo P01 selects articles with Fornitore F1 and
                        // CodPromo P01. Values are bound as parameters.
                        string mysql;
                        mysql = "";
                        object[] mysqlargs = new object[0];
                        if (q.Substring(21, 2).Trim() != "")
                        {
                            mysql = "select * from articoli where CodSconto1=?";
                            mysqlargs = new object[] { q.Substring(21, 2).Trim() };
                        }
                        else if (q.Substring(48, 10).Trim() != "")
                        {
                            if (q.Substring(48, 10).Trim() != "" && q.Substring(58, 4).Trim() != "")
                            {
                                mysql = "select * from articoli where Fornitore=? AND  Sottolinea=?";
                                mysqlargs = new object[] { q.Substring(48, 10).Trim(), q.Substring(58, 4).Trim() };
                            }
                            else if (q.Substring(62, 3).Trim() != "")
                            {
                                mysql = "select * from articoli where Fornitore=?   AND CodPromo=?";
                                mysqlargs = new object[] { q.Substring(48, 10).Trim(), q.Substring(62, 3).Trim() };
                            }
                            else
                            {
                                mysql = "select * from articoli where Fornitore=?";
                                mysqlargs = new object[] { q.Substring(48, 10).Trim() };
                            }
                        }
                        else if (q.Substring(58, 4).Trim() != "")
                        {
                            mysql = "select * from articoli where Sottolinea=?";
                            mysqlargs = new object[] { q.Substring(58, 4).Trim() };
                        }
                        else if (q.Substring(62, 3).Trim() != "")
                        {
                            mysql = "select * from articoli where CodPromo=?";
                            mysqlargs = new object[] { q.Substring(62, 3).Trim() };
                        }
                        // Each matching article gets its own row, built with that article's code.
                        // The row is appended only if listamycanvassrig already holds a row with
                        // the same ID and PROGRESSIVO, such as the generic row added above, and no
                        // equal row is present. If the generic row was rejected, none of its
                        // expansions are added.
                        try
                        {
                            foreach (ARTICOLI item in _database.QueryAsync<ARTICOLI>(mysql, mysqlargs).Result)
                            {
                                my_rec_canvassd = F_record_Dettagliocanvass(q, "V", listamycanvasstes, listamyarticoli, listamytabelle, item.Codice);
                                if (listamycanvassrig.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO).Count() > 0)
                                {
                                    if (listamycanvassrig.IndexOf(my_rec_canvassd) < 0)
                                    {

                                        try
                                        {
                                            listamycanvassrig.Add(my_rec_canvassd);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }

                            }
                            // Skips the single-row path below. An exception from the query or the
                            // parser skips the rest of this line.
                            continue;
                        }
                        catch (System.Exception e)
                        {
                            string s = e.Message;
                            continue;
                        }



                    }
                    // A line without any selection criterion gives exactly one row. It is kept
                    // only when its canvass header exists and no equal row is already collected.
                    my_rec_canvassd = F_record_Dettagliocanvass(q, "V", listamycanvasstes, listamyarticoli, listamytabelle, "");
                    if (my_rec_canvassd == null)
                    {
                        continue;
                    }
                    if (listamycanvasstes.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO).Count() <= 0)
                    {
                        continue;
                    }
                    if (listamycanvassrig.IndexOf(my_rec_canvassd) >= 0)
                    {
                        continue;
                    }
                    try
                    {
                        listamycanvassrig.Add(my_rec_canvassd);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIACV2")
                {
                    // Same scheme as SIACVD but with this layout's columns: 41-42 for CodSconto1,
                    // 65-74 for Fornitore, 75-78 for Sottolinea and 79-81 for CodPromo. Rows are
                    // built by F_record_DettagliocanvassOma with flag O.
                    if (q.Length <= 50)
                    {
                        continue;
                    }
                    if (q.Substring(41, 2).Trim() != "" || q.Substring(65, 10).Trim() != "" || q.Substring(75, 4).Trim() != "" || q.Substring(79, 3).Trim() != "")
                    {
                        my_rec_canvassd = F_record_DettagliocanvassOma(q, "O", listamycanvasstes, listamyarticoli, listamytabelle, "");
                        if (my_rec_canvassd == null)
                        {
                            continue;
                        }
                        if (listamycanvasstes.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO).Count() > 0)
                        {

                            // Here the generic row is deduplicated by ID, PROGRESSIVO and riga
                            // together, not by Equals.
                            if (listamycanvassrig.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO && ee.riga == my_rec_canvassd.riga).Count() == 0)
                            {
                                listamycanvassrig.Add(my_rec_canvassd);
                            }



                        }
                        // In this layout Fornitore pairs only with Sottolinea. A line with
                        // Fornitore and CodPromo but no Sottolinea selects on Fornitore alone, and
                        // CodPromo is used only when the other three criteria are blank.
                        string mysql;

                        mysql = "";
                        object[] mysqlargs = new object[0];
                        if (q.Substring(41, 2).Trim() != "")
                        {
                            mysql = "select * from articoli where CodSconto1=?";
                            mysqlargs = new object[] { q.Substring(41, 2).Trim() };
                        }
                        else if (q.Substring(65, 10).Trim() != "")
                        {
                            if (q.Substring(65, 10).Trim() != "" && q.Substring(75, 4).Trim() != "")
                            {
                                mysql = "select * from articoli where Fornitore=? AND Sottolinea=?";
                                mysqlargs = new object[] { q.Substring(65, 10).Trim(), q.Substring(75, 4).Trim() };
                            }
                            else
                            {
                                mysql = "select * from articoli where Fornitore=?";
                                mysqlargs = new object[] { q.Substring(65, 10).Trim() };
                            }
                        }
                        else if (q.Substring(75, 4).Trim() != "")
                        {
                            mysql = "select * from articoli where Sottolinea=?";
                            mysqlargs = new object[] { q.Substring(75, 4).Trim() };
                        }
                        else if (q.Substring(79, 3).Trim() != "")
                        {
                            mysql = "select * from articoli where CodPromo=?";
                            mysqlargs = new object[] { q.Substring(79, 3).Trim() };
                        }

                        // This query and loop have no try/catch around them, so an error from the
                        // query or the parser leaves the method. An expanded row is added only
                        // when a row with its ID and PROGRESSIVO is already collected.
                        foreach (ARTICOLI item in _database.QueryAsync<ARTICOLI>(mysql, mysqlargs).Result)
                        {
                            my_rec_canvassd = F_record_DettagliocanvassOma(q, "O", listamycanvasstes, listamyarticoli, listamytabelle, item.Codice);
                            if (listamycanvassrig.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO).Count() > 0)
                            {
                                if (listamycanvassrig.IndexOf(my_rec_canvassd) < 0)
                                {
                                    listamycanvassrig.Add(my_rec_canvassd);
                                }
                            }
                        }
                        continue;
                    }
                    // Single-row path: the row needs an existing header and no equal row in the
                    // list.
                    my_rec_canvassd = F_record_DettagliocanvassOma(q, "O", listamycanvasstes, listamyarticoli, listamytabelle, "");
                    if (my_rec_canvassd != null)
                    {
                        if (listamycanvasstes.Where((ee) => ee.ID == my_rec_canvassd.ID&&ee.PROGRESSIVO ==my_rec_canvassd.PROGRESSIVO).Count() > 0)
                        {
                            if (listamycanvassrig.IndexOf(my_rec_canvassd) < 0)
                            {
                                listamycanvassrig.Add(my_rec_canvassd);
                            }
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIASTRA")
                {
                    // The counter is raised before parsing, so the parser receives 2 for the first
                    // line, 3 for the second, and so on. Lines that parse to null still advance
                    // it. Records are keyed by CLIENTE, Articolo and DATASTRALCIO.
                    pagerecord++;
                    my_rec_siastra = F_record_LanlenorStra(q, pagerecord);
                    if (my_rec_siastra == null)
                    {
                        continue;
                    }

                    if (listamyarticowebsia.Where((ee) => ee.CLIENTE == my_rec_siastra.CLIENTE && ee.Articolo == my_rec_siastra.Articolo && ee.DATASTRALCIO == my_rec_siastra.DATASTRALCIO).Count() != 0)
                    {
                        continue;
                    }
                    try
                    {
                        listamyarticowebsia.Add(my_rec_siastra);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIANOVITA")
                {
                    // Every non-null parsed record is kept, with no duplicate check.
                    SIANOVITA my_rec_nov = null;
                    my_rec_nov = F_record_LanlenorNovita(q);
                    if (my_rec_nov == null)
                    {
                        continue;
                    }
                    try
                    {
                        listamysianovita.Add(my_rec_nov);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim().IndexOf("SIADOC") >= 0)
                {
                    // The offset of the two required fields depends on the installation flags. It
                    // is 245 by default and under the first flag, 17 under the second flag and 250
                    // under the third.
                    if (App.MyApplication.VALDATEC == true)
                    {
                        maxnumrow = 245;
                    }
                    else if (App.MyApplication.ELLELIX == true)
                    {
                        maxnumrow = 17;
                    }
                    else if (App.MyApplication.BELSAVIO == true)
                    {
                        maxnumrow = 250;
                    }
                    else
                    {
                        maxnumrow = 245;
                    }
                    // A line is used only if it is longer than maxnumrow and both 8-character
                    // fields, at maxnumrow and maxnumrow+8, are non-blank. With offset 245,
                    // columns 245-252 and 253-260 must both hold text, so the line must be at
                    // least 261 characters long.
                    if (q.Length <= 10)
                    {
                        continue;
                    }
                    if (q.Length <=maxnumrow)
                    {
                        continue;
                    }
                    if (q.Substring(maxnumrow, 8).Trim() == "")
                    {
                        continue;
                    }

                    if (q.Substring(maxnumrow+8, 8).Trim() == "")
                    {
                        continue;
                    }
                    // Counted once it passes the layout checks, whether or not a history row comes
                    // from it.
                    irec += 1;
                    Boolean anno_non_nullo = true;
                    my_rec_sto = null;
                    // F_record_Storico parses the history row and sets anno_non_nullo. Under the
                    // first installation flag, that flag decides whether a document header and row
                    // are also built from the same line.
                    my_rec_sto = F_record_Storico(q, ref anno_non_nullo);
                    if (App.MyApplication.VALDATEC == true && anno_non_nullo == true)
                    {
                        my_rec_rigadoc = null;
                        my_rec_rigadoc = F_record_RigheDocumenti(q);
                        my_rec_testadoc = null;
                        my_rec_testadoc = F_record_TestateDocumenti(q);
                        if (my_rec_testadoc != null)
                        {
                            // A header is added when its ANNO differs from the previous header's,
                            // or when its NumeroDocumento differs within the same year. The rows
                            // of one document must therefore be adjacent in the file. For example,
                            // lines for documents 10, 10, 11, 10 in one year add headers 10, 11
                            // and 10 again.
                            if (anno != my_rec_testadoc.ANNO || (numero != my_rec_testadoc.NumeroDocumento && anno == my_rec_testadoc.ANNO))
                            {
                                listatestadoc.Add(my_rec_testadoc);
                                anno = my_rec_testadoc.ANNO;
                                numero = my_rec_testadoc.NumeroDocumento;
                            }
                        }
                        if (my_rec_rigadoc != null)
                        {
                            // A document row is added unless an equal row, by the type's Equals,
                            // is already in the list.
                            if (listarighedoc.IndexOf(my_rec_rigadoc) < 0)
                            {
                                listarighedoc.Add(my_rec_rigadoc);
                            }
                        }
                    }
                    if (my_rec_sto == null)
                    {
                        continue;
                    }
                    if (my_rec_sto == null) continue;
                    // A history row needs a customer and an article, plus a positive sold quantity
                    // or positive free goods. A row with QtaVenduta 0 and Omaggi 0 is dropped
                    // before the database is touched.
                    if (my_rec_sto.Cliente.Trim() == "") continue;
                    if (my_rec_sto.Articolo.Trim() == "") continue;
                    if (my_rec_sto.QtaVenduta <= 0 && my_rec_sto.Omaggi <= 0) continue;
                    try
                    {
                        try
                        {
                            STO_DB = null;
                            // STORICO is looked up by Cliente plus Articolo. The stored row has up
                            // to four purchase slots, DataAcquisto through DataAcquisto4, each
                            // with its own price, discounts, quantity and free goods. When no row
                            // exists yet, the parsed row is inserted as it is.
                            STO_DB = _database.Table<STORICO>().Where(i => i.Cliente == my_rec_sto.Cliente && i.Articolo == my_rec_sto.Articolo).FirstOrDefaultAsync().Result;
                            if (STO_DB != null)
                            {

                                // When the parsed date equals a stored slot date, that slot is
                                // updated in place. Only the first matching slot, checked from 1
                                // to 4, changes. A line with non-zero Omaggi overwrites only the
                                // slot's free-goods field; any other line overwrites cost, price,
                                // the seven discounts, quantity, promo flag and price list. For
                                // example, a date equal to DataAcquisto2 writes Prezzo into
                                // Prezzo2 and QtaVenduta into QtaVenduta2.
                                if (STO_DB.DataAcquisto == my_rec_sto.DataAcquisto)
                                {
                                    if (my_rec_sto.Omaggi != 0)
                                    {
                                        STO_DB.Omaggi = my_rec_sto.Omaggi;
                                    }
                                    else
                                    {
                                        STO_DB.Costo1 = my_rec_sto.Costo1;
                                        STO_DB.Prezzo = my_rec_sto.Prezzo;
                                        STO_DB.ScontoP1 = my_rec_sto.ScontoP1;
                                        STO_DB.ScontoP2 = my_rec_sto.ScontoP2;
                                        STO_DB.ScontoP3 = my_rec_sto.ScontoP3;
                                        STO_DB.ScontoP4 = my_rec_sto.ScontoP4;
                                        STO_DB.ScontoP5 = my_rec_sto.ScontoP5;
                                        STO_DB.ScontoP6 = my_rec_sto.ScontoP6;
                                        STO_DB.ScontoP7 = my_rec_sto.ScontoP7;
                                        STO_DB.QtaVenduta = my_rec_sto.QtaVenduta;
                                        STO_DB.InPromo1 = my_rec_sto.InPromo1;
                                        STO_DB.Listino = my_rec_sto.Listino;
                                    }
                                    // A failed save of the updated slot is ignored, and processing
                                    // continues with the shift check below.
                                    try
                                    {
                                        Update_Storico(STO_DB);
                                    }
                                    catch { }
                                }
                                else if (STO_DB.DataAcquisto2 == my_rec_sto.DataAcquisto)
                                {
                                    if (my_rec_sto.Omaggi != 0)
                                    {
                                        STO_DB.Omaggi2 = my_rec_sto.Omaggi;
                                    }
                                    else
                                    {
                                        STO_DB.Costo2 = my_rec_sto.Costo1;
                                        STO_DB.Prezzo2 = my_rec_sto.Prezzo;
                                        STO_DB.ScontoP12 = my_rec_sto.ScontoP1;
                                        STO_DB.ScontoP22 = my_rec_sto.ScontoP2;
                                        STO_DB.ScontoP32 = my_rec_sto.ScontoP3;
                                        STO_DB.ScontoP42 = my_rec_sto.ScontoP4;
                                        STO_DB.ScontoP52 = my_rec_sto.ScontoP5;
                                        STO_DB.ScontoP62 = my_rec_sto.ScontoP6;
                                        STO_DB.ScontoP72 = my_rec_sto.ScontoP7;
                                        STO_DB.QtaVenduta2 = my_rec_sto.QtaVenduta;
                                        STO_DB.InPromo2 = my_rec_sto.InPromo1;
                                        STO_DB.Listino2 = my_rec_sto.Listino;
                                    }
                                    try
                                    {
                                        Update_Storico(STO_DB);
                                    }
                                    catch { }
                                }
                                else if (STO_DB.DataAcquisto3 == my_rec_sto.DataAcquisto)
                                {
                                    if (my_rec_sto.Omaggi != 0)
                                    {
                                        STO_DB.Omaggi3 = my_rec_sto.Omaggi;
                                    }
                                    else
                                    {
                                        STO_DB.Costo3 = my_rec_sto.Costo1;
                                        STO_DB.Prezzo3 = my_rec_sto.Prezzo;
                                        STO_DB.ScontoP13 = my_rec_sto.ScontoP1;
                                        STO_DB.ScontoP23 = my_rec_sto.ScontoP2;
                                        STO_DB.ScontoP33 = my_rec_sto.ScontoP3;
                                        STO_DB.ScontoP43 = my_rec_sto.ScontoP4;
                                        STO_DB.ScontoP53 = my_rec_sto.ScontoP5;
                                        STO_DB.ScontoP63 = my_rec_sto.ScontoP6;
                                        STO_DB.ScontoP73 = my_rec_sto.ScontoP7;
                                        STO_DB.QtaVenduta3 = my_rec_sto.QtaVenduta;
                                        STO_DB.InPromo3 = my_rec_sto.InPromo1;
                                        STO_DB.Listino3 = my_rec_sto.Listino;
                                    }
                                    try
                                    {
                                        Update_Storico(STO_DB);
                                    }
                                    catch { }
                                }
                                else if (STO_DB.DataAcquisto4 == my_rec_sto.DataAcquisto)
                                {
                                    if (my_rec_sto.Omaggi != 0)
                                    {
                                        STO_DB.Omaggi4 = my_rec_sto.Omaggi;
                                    }
                                    else
                                    {
                                        STO_DB.Costo4 = my_rec_sto.Costo1;
                                        STO_DB.Prezzo4 = my_rec_sto.Prezzo;
                                        STO_DB.ScontoP14 = my_rec_sto.ScontoP1;
                                        STO_DB.ScontoP24 = my_rec_sto.ScontoP2;
                                        STO_DB.ScontoP34 = my_rec_sto.ScontoP3;
                                        STO_DB.ScontoP44 = my_rec_sto.ScontoP4;
                                        STO_DB.ScontoP54 = my_rec_sto.ScontoP5;
                                        STO_DB.ScontoP64 = my_rec_sto.ScontoP6;
                                        STO_DB.ScontoP74 = my_rec_sto.ScontoP7;
                                        STO_DB.Listino4 = my_rec_sto.Listino;
                                        STO_DB.QtaVenduta4 = my_rec_sto.QtaVenduta;
                                        STO_DB.InPromo4 = my_rec_sto.InPromo1;
                                    }
                                    try
                                    {
                                        Update_Storico(STO_DB);
                                    }
                                    catch { }

                                }
                                try
                                {
                                    // After any slot update, if the parsed date is later than the
                                    // first slot's date, the stored and parsed rows go to
                                    // Shifta_Storico and the stored row is saved again. An equal
                                    // or earlier date leaves the row as updated above.
                                    if (STO_DB.DataAcquisto < my_rec_sto.DataAcquisto)
                                    {
                                        Shifta_Storico(STO_DB, my_rec_sto);
                                        Update_Storico(STO_DB);
                                    }

                                }
                                catch (Exception)
                                {

                                }
                                // The existing-row path ends here. Exceptions from the shift or
                                // the save have already been ignored.
                                continue;
                            }
                            else
                            {
                                try
                                {
                                    // Inserts the new Cliente plus Articolo history row. A failed
                                    // insert is ignored and the next line is read.
                                    _database.InsertOrReplaceAsync(my_rec_sto).Wait();
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }
                        catch (Exception)
                        { }

                        continue;
                    }
                    catch (Exception)
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIAGAMMA")
                {
                    pagerecord++;

                    // Range records are keyed by CodiceGamma plus ARTICOLO, and the first record
                    // for a pair wins.
                    my_rec_siagamma = F_record_LanlenorGamma(q);
                    if (my_rec_siagamma == null)
                    {
                        continue;
                    }

                    if (listamysiagamma.Where((ee) => ee.CodiceGamma == my_rec_siagamma.CodiceGamma && ee.ARTICOLO == my_rec_siagamma.ARTICOLO).Count() != 0)
                    {
                        continue;
                    }
                    try
                    {
                        listamysiagamma.Add(my_rec_siagamma);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIAGRU")
                {
                    SOTTOREPARTI my_rec = null;
                    // Only lines longer than 10 characters are parsed, in one of three layouts.
                    // With Opera_Keys: three 6-character codes at 0, 6 and 12, and the rest of the
                    // line as description. With Sposta_Livello: a 6-character macro code, a
                    // 3-character department code at 6, no sub-department and the description from
                    // column 9, and only when columns 3-5 are non-blank. Otherwise: three
                    // 3-character codes at 0, 3 and 6, with up to 40 description characters from
                    // column 9.
                    if (q.Length > 10)
                    {
                        if (App.MyApplication.Opera_Keys == true)
                        {
                            my_rec = new SOTTOREPARTI
                            {
                                Codicemacro = q.Substring(0, 6).Trim(),
                                Codicereparto = q.Substring(6, 6).Trim(),
                                Codicesottoreparto = q.Substring(12, 6).Trim(),
                                Descrizione = q.Substring(18, q.Length - 18).Trim(),
                                SCONTO_MINIMO = 0,
                                SCONTO_MASSIMO = 0
                            };
                        }
                        else if (App.MyApplication.MyParametry.Sposta_Livello == true)
                        {
                            if (q.Substring(3, 3).Trim() != "")
                            {
                                my_rec = new SOTTOREPARTI
                                {
                                    Codicemacro = q.Substring(0, 6).Trim(),
                                    Codicereparto = q.Substring(6, 3).Trim(),
                                    Codicesottoreparto = "",
                                    Descrizione = q.Substring(9, q.Length - 9).Trim(),
                                    SCONTO_MINIMO = 0,
                                    SCONTO_MASSIMO = 0
                                };
                            }
                        }
                        else
                        {
                            // Under the installation flag tested here, a line longer than 50
                            // characters takes its three codes from 10-character fields at 39, 49
                            // and 59 instead; the description still starts at column 9. Without
                            // the flag, 001002003Bibite gives macro 001, department 002,
                            // sub-department 003 and description Bibite.
                            my_rec = new SOTTOREPARTI
                            {
                                Codicemacro = (App.MyApplication.ValleNix == true && q.Length > 50) ? q.Substring(39, 10).Trim() : q.Substring(0, 3).Trim(),
                                Codicereparto = (App.MyApplication.ValleNix == true && q.Length > 50) ? q.Substring(49, 10).Trim() : q.Substring(3, 3).Trim(),
                                Codicesottoreparto = (App.MyApplication.ValleNix == true && q.Length > 50) ? q.Substring(59, 10).Trim() : q.Substring(6, 3).Trim(),
                                Descrizione = q.Substring(9, Math.Min(40, q.Length - 9)).Trim(),
                                SCONTO_MINIMO = 0,
                                SCONTO_MASSIMO = 0

                            };

                        }
                    }
                    // Under the installation flag tested here, the description is replaced by up
                    // to 30 characters from column 9, without trimming.
                    if (App.MyApplication.MISAVAN == true && my_rec != null)
                    {
                        my_rec.Descrizione = q.Substring(9, Math.Min(30, q.Length - 9));
                    }
                    if (my_rec == null)
                    {
                        continue;
                    }
                    // Rows with a blank macro code are dropped. A repeated macro, department and
                    // sub-department triple keeps the first row, and a dropped row is not counted.
                    if (my_rec.Codicemacro.Trim() == "") continue;
                    if (listamysottoreparti.Where((ee) => ee.Codicemacro == my_rec.Codicemacro && ee.Codicereparto == my_rec.Codicereparto && ee.Codicesottoreparto == my_rec.Codicesottoreparto).Count() != 0) continue;
                    try
                    {
                        // A row is added unless TIPOAZIENDA equals the tested value. In that case
                        // it is added only when the matching installation flag is set and its
                        // description is not GENERICA. irec counts the row either way.
                        if (App.MyApplication.MyParametry.TIPOAZIENDA != "VALDATEC" || (App.MyApplication.VALDATEC == true && my_rec.Descrizione.Trim().ToUpper() != "GENERICA"))
                        {
                            listamysottoreparti.Add(my_rec);
                        }
                        irec += 1;
                        continue;
                    }
                    catch (Exception e)
                    {
                        string s = e.Message;
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIAPAR")
                {
                    pagerecord++;

                    // Open items are keyed by Cliente, Tipo, DataScadenza, NumeroDoc and Prog. An
                    // amount and its document total must agree in sign, and amounts within 0.1 of
                    // zero are dropped. For example, Importo 12.5 with TotaleDoc 100 is kept,
                    // Importo -3 with TotaleDoc 10 is dropped, and Importo 0.05 is always dropped.
                    my_rec_partita = F_record_Partite(q);
                    if (my_rec_partita != null)
                    {
                        if (listamypartite.Where((ee) => ee.Cliente == my_rec_partita.Cliente && ee.Tipo == my_rec_partita.Tipo && ee.DataScadenza == my_rec_partita.DataScadenza && ee.NumeroDoc == my_rec_partita.NumeroDoc && ee.Prog == my_rec_partita.Prog).Count() == 0)
                        {
                            if ((my_rec_partita.Importo > 0.1 && my_rec_partita.TotaleDoc >= 0) || (my_rec_partita.Importo < -0.1 && my_rec_partita.TotaleDoc <= 0))
                            {
                                listamypartite.Add(my_rec_partita);
                            }
                        }
                    }
                }
                else if (snomefile.ToUpper().Trim() == "LANLENOR10PIUTRE")
                {
                    // Every non-null parsed record is kept, with no duplicate check.
                    my_rec_diecipiutre = F_record_10piutre(q);
                    if (my_rec_diecipiutre == null)
                    {
                        continue;
                    }
                    try
                    {
                        listamydiecipiutre.Add(my_rec_diecipiutre);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }
                else if (snomefile.ToUpper().Trim() == "SIASCO" || ((App.MyApplication.MISAVAN == true || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0) && snomefile.ToUpper().Trim() == "SIAPRO"))
                {
                    if (snomefile.ToUpper().Trim() == "SIAPRO")
                    {
                        if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") < 0)
                        {
                            if (App.MyApplication.MISAVAN == false) continue;
                        }
                    }
                    // Every discount line that reaches this point is counted, even if it fails to
                    // parse.
                    irec += 1;
                    my_rec_sconti = F_record_Sconti(q);
                    if (my_rec_sconti != null)
                    {
                        my_rec_scontikey = null;
                        // Builds a key record from the parsed discount's type, article code and
                        // validity dates.
                        my_rec_scontikey = new SCONTI_KEY();
                        my_rec_scontikey.Tipo = my_rec_sconti.Tipo;
                        my_rec_scontikey.Gruppo = my_rec_sconti.Tipo;
                        my_rec_scontikey.Codicearticolo = my_rec_sconti.Codicearticolo;
                        my_rec_scontikey.DataInizio = my_rec_sconti.DataInizio;
                        my_rec_scontikey.DataFine = my_rec_sconti.DataFine;
                        // Under either installation condition, my_rec_scontiqta is first filled
                        // from the second tier. The final key check therefore compares against a
                        // current value even when no tier row is added below. This record is not
                        // added to listamyscontiqta at this point.
                        if (App.MyApplication.MISAVAN == true || (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0))
                        {
                            my_rec_scontiqta = new SCONTIQUANTITA();
                            my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                            my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                            my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                            my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                            my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ2;
                            my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ2;
                        }
                        // For Tipo 2, 3 and 4, each tier n from 2 to 7 with a positive OmaggiQn
                        // becomes a SCONTIQUANTITA row, with qtamin = OmaggiQn and SCONTO =
                        // ScontoQn. The row is added unless one with the same article, group,
                        // dates and qtamin exists, and the tier is then zeroed on the SCONTI row.
                        // For example, OmaggiQ2 10 with ScontoQ2 5 and OmaggiQ3 20 with ScontoQ3 8
                        // give quantity rows (10, 5) and (20, 8), and the SCONTI row keeps both
                        // tiers at 0.
                        if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
                        {
                            if (my_rec_sconti.OmaggiQ2 > 0)
                            {
                                my_rec_scontiqta = new SCONTIQUANTITA();
                                my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                                my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                                my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                                my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                                my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ2;
                                my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ2;
                                if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                                {
                                    listamyscontiqta.Add(my_rec_scontiqta);
                                }
                                my_rec_sconti.OmaggiQ2 = 0;
                                my_rec_sconti.ScontoQ2 = 0;
                            }
                        }
                        if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
                        {
                            if (my_rec_sconti.OmaggiQ3 > 0)
                            {
                                my_rec_scontiqta = new SCONTIQUANTITA();
                                my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                                my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                                my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                                my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                                my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ3;
                                my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ3;
                                if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                                {
                                    listamyscontiqta.Add(my_rec_scontiqta);
                                }
                                my_rec_sconti.OmaggiQ3 = 0;
                                my_rec_sconti.ScontoQ3 = 0;
                            }
                        }
                        if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
                        {
                            if (my_rec_sconti.OmaggiQ4 > 0)
                            {
                                my_rec_scontiqta = new SCONTIQUANTITA();
                                my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                                my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                                my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                                my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                                my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ4;
                                my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ4;
                                if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                                {
                                    listamyscontiqta.Add(my_rec_scontiqta);
                                }
                                my_rec_sconti.OmaggiQ4 = 0;
                                my_rec_sconti.ScontoQ4 = 0;
                            }
                        }
                        if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
                        {
                            if (my_rec_sconti.OmaggiQ5 > 0)
                            {
                                my_rec_scontiqta = new SCONTIQUANTITA();
                                my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                                my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                                my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                                my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                                my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ5;
                                my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ5;
                                if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                                {
                                    listamyscontiqta.Add(my_rec_scontiqta);
                                }
                                my_rec_sconti.OmaggiQ5 = 0;
                                my_rec_sconti.ScontoQ5 = 0;
                            }
                        }
                        if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
                        {
                            if (my_rec_sconti.OmaggiQ6 > 0)
                            {
                                my_rec_scontiqta = new SCONTIQUANTITA();
                                my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                                my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                                my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                                my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                                my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ6;
                                my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ6;
                                if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                                {
                                    listamyscontiqta.Add(my_rec_scontiqta);
                                }
                                my_rec_sconti.OmaggiQ6 = 0;
                                my_rec_sconti.ScontoQ6 = 0;
                            }
                        }
                        if (my_rec_sconti.Tipo == "4" || my_rec_sconti.Tipo == "2" || my_rec_sconti.Tipo == "3")
                        {
                            if (my_rec_sconti.OmaggiQ7 > 0)
                            {
                                my_rec_scontiqta = new SCONTIQUANTITA();
                                my_rec_scontiqta.CODICEARTGRU = my_rec_sconti.Codicearticolo;
                                my_rec_scontiqta.CODICECLICAT = my_rec_sconti.Gruppo;
                                my_rec_scontiqta.DATAINIZIO = my_rec_sconti.DataInizio;
                                my_rec_scontiqta.DATAFINE = my_rec_sconti.DataFine;
                                my_rec_scontiqta.qtamin = my_rec_sconti.OmaggiQ7;
                                my_rec_scontiqta.SCONTO = my_rec_sconti.ScontoQ7;
                                if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                                {
                                    listamyscontiqta.Add(my_rec_scontiqta);
                                }
                                my_rec_sconti.OmaggiQ7 = 0;
                                my_rec_sconti.ScontoQ7 = 0;
                            }
                        }
                        if (my_rec_sconti != null)
                        {
                            // The discount row is kept unless one with the same Tipo, Gruppo,
                            // article and date range is already collected. listamysconti_key gets
                            // the key only when the current my_rec_scontiqta has no match in
                            // listamyscontiqta.
                            if (listamysconti.Where((ee) => ee.Tipo == my_rec_sconti.Tipo && ee.Gruppo == my_rec_sconti.Gruppo && ee.Codicearticolo == my_rec_sconti.Codicearticolo && ee.DataFine == my_rec_sconti.DataFine && ee.DataInizio == my_rec_sconti.DataInizio).Count() == 0)
                            {
                                listamysconti.Add(my_rec_sconti);
                            }
                            if (listamyscontiqta.Where((ee) => ee.CODICEARTGRU == my_rec_scontiqta.CODICEARTGRU && ee.CODICECLICAT == my_rec_scontiqta.CODICECLICAT && ee.DATAFINE == my_rec_scontiqta.DATAFINE && ee.DATAINIZIO == my_rec_scontiqta.DATAINIZIO && ee.qtamin == my_rec_scontiqta.qtamin).Count() == 0)
                            {
                                listamysconti_key.Add(my_rec_scontikey);
                            }
                        }
                    }
                }
            }
            // Save phase. For most kinds the target table is emptied and the collected list
            // inserted in one call, so each import replaces the whole table rather than merging
            // into it. Delete and insert are each blocked on in that order. The lists are then
            // cleared and released. SIAART is matched exactly as passed.
            if (snomefile == "SIAART")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM ARTICOLI").Wait();
                _database.InsertAllAsync(listamyarticoli).Wait();
                listamyarticoli.Clear();
                listamyarticoli = null;
                myrec_art = null;
            }
            else if (snomefile == "SIASVUO")
            {
                // Matched exactly as SIASVUO, which replaces the whole VuotiClienti table.
                _database.ExecuteScalarAsync<int>("DELETE FROM VuotiClienti").Wait();
                _database.InsertAllAsync(listavuoticlienti).Wait();
                listavuoticlienti.Clear();
                listavuoticlienti = null;
                myrecvuoticlienti = null;
            }
            else if (snomefile == "LOGIN")
            {
                // Replaces the whole LOGIN_APP table; at most one row is kept per Customer.
                _database.ExecuteScalarAsync<int>("DELETE FROM LOGIN_APP").Wait();
                _database.InsertAllAsync(listaLogin_App).Wait();
                listaLogin_App.Clear();
                listaLogin_App = null;
                my_rec_loginApp = null;
            }
            else if (snomefile == "CLIENTIARTICOLIBtoB")
            {
                // Rows are saved only when snomefile is passed exactly as CLIENTIARTICOLIBtoB,
                // while the earlier tests accept any casing. The table is emptied before only the
                // configured customer's rows are inserted.
                _database.ExecuteScalarAsync<int>("DELETE FROM CLIENTIARTICOLIBtoB").Wait();
                _database.InsertAllAsync(listacliartBtoB).Wait();
                listacliartBtoB.Clear();
                listacliartBtoB = null;
                my_rec_cliart = null;
            }
            else if (snomefile.ToUpper().IndexOf("SIADOC") >= 0)
            {
                // Document rows are deleted before their headers because the row delete finds its
                // NumeroDocumento values through Testata_Documenti. Deleting the headers first
                // would leave the subquery nothing to match. Both deletes use the same span as the
                // STORICO delete. Articles outside SOTTOREPARTI are then pruned again, and the new
                // headers and rows are inserted.
                _database.ExecuteScalarAsync<int>("DELETE FROM Righe_Documenti where NumeroDocumento   in(SELECT NumeroDocumento FROM Testata_Documenti where Data_Documento >= '" + datastorico + "' OR Data_Documento < '" + Datapredatastor + "' )").Wait();
                _database.ExecuteScalarAsync<int>("DELETE FROM Testata_Documenti where Data_Documento >= '" + datastorico + "' OR Data_Documento < '" + Datapredatastor + "'").Wait();
                _database.ExecuteScalarAsync<int>("DELETE FROM ARTICOLI where macroreparto not in (select CODICEMACRO FROm SOTTOREPARTI)").Wait();
                _database.InsertAllAsync(listatestadoc).Wait();
                _database.InsertAllAsync(listarighedoc).Wait();
                listatestadoc.Clear();
                listarighedoc.Clear();
                listatestadoc = null;
                listarighedoc = null;
                my_rec_sto = null;
                my_rec_testadoc = null;
                my_rec_rigadoc = null;
            }
            else if (snomefile == "SIAAGE")
            {
                // Replaces the whole AGENTI table. The PARAMETRI name update was already done in
                // the loop.
                _database.ExecuteScalarAsync<int>("DELETE FROM AGENTI").Wait();
                _database.InsertAllAsync(listamyagenti).Wait();
                listamyagenti.Clear();
                listamyagenti = null;
                my_rec_agente = null;
            }
            else if (snomefile == "SIACLIF")
            {
                // Replaces SIACLIF with records keyed by CODICE.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIACLIF").Wait();
                _database.InsertAllAsync(listasiaclif).Wait();
                listasiaclif.Clear();
                listasiaclif = null;
                my_rec_siaclif = null;
            }
            else if (snomefile == "SIAGCONS")
            {
                // Replaces GIRICONSEGNA with the delivery rounds collected in the loop.
                _database.ExecuteScalarAsync<int>("DELETE FROM GIRICONSEGNA").Wait();
                _database.InsertAllAsync(listagiriconsegna).Wait();
                listagiriconsegna.Clear();
                listagiriconsegna = null;
                myrecgiro = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIANOVITA")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM SIANOVITA").Wait();
                _database.InsertAllAsync(listamysianovita).Wait();
                listamysianovita.Clear();
                listamysianovita = null;
                my_rec_sianovita = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIATVUO" || snomefile.ToUpper().IndexOf("SIALISCAU") >= 0)
            {
                // Runs for SIATVUO and for any name containing SIALISCAU, and replaces the
                // SIALISCAU table with the pairs collected by either parser.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIALISCAU").Wait();
                _database.InsertAllAsync(listamylistinoSialiscau).Wait();
                listamylistinoSialiscau.Clear();
                listamylistinoSialiscau = null;
                my_rec_sialiscau = null;

            }
            else if (snomefile.ToUpper().Trim() == "GARSATO")
            {
                // Replaces DISPONIBILITA. The list is emptied, but its variable is not set to
                // null.
                _database.ExecuteScalarAsync<int>("DELETE FROM DISPONIBILITA").Wait();
                _database.InsertAllAsync(listamydisp).Wait();
                listamydisp.Clear();
                my_rec_disponibilita = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIAMD1")
            {
                // The three SIAMD tables are each replaced by their own file. SIAMD1 and SIAMD2
                // may hold duplicate rows because the loop does not deduplicate them.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIAMD1").Wait();
                _database.InsertAllAsync(listamysiamd1).Wait();
                listamysiamd1.Clear();
                my_rec_siamd1 = null;

            }
            else if (snomefile.ToUpper().Trim() == "SIAMD2")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM SIAMD2").Wait();
                _database.InsertAllAsync(listamysiamd2).Wait();
                listamysiamd2.Clear();
                my_rec_siamd2 = null;

            }
            else if (snomefile.ToUpper().Trim() == "SIAMD3")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM SIAMD3").Wait();
                _database.InsertAllAsync(listamysiamd3).Wait();
                listamysiamd3.Clear();
                my_rec_siamd3 = null;

            }



            else if (snomefile.ToUpper().Trim() == "PERIODOVOLANTINI")
            {
                // Replaces PERIODOVOLANTINI, with at most one period per NOMEFILE.
                _database.ExecuteScalarAsync<int>("DELETE FROM PERIODOVOLANTINI").Wait();
                _database.InsertAllAsync(lista_periodovolantini).Wait();
                lista_periodovolantini.Clear();


                myrecvolantini = null;
            }

            else if (snomefile.ToUpper().Trim() == "VENDITAARTICOLI")
            {
                // Replaces VENDITAARTICOLI, with at most one row per article.
                _database.ExecuteScalarAsync<int>("DELETE FROM VENDITAARTICOLI").Wait();
                _database.InsertAllAsync(lista_venditaarticoli).Wait();
                lista_venditaarticoli.Clear();

                myrecvendita = null;
            }
            else if (snomefile.ToUpper().Trim() == "VENDITAGRUPPI")
            {
                // Replaces SIAGRUBtoB. A later SIADOC import under the first installation flag
                // prunes ARTICOLI against this table.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIAGRUBtoB").Wait();
                _database.InsertAllAsync(lista_vendita_gruppi).Wait();
                lista_vendita_gruppi.Clear();

                myrec_siagrubtob = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOTESTA")
            {
                // Each of the four promotion files replaces only its own table, so they can be
                // imported independently.
                _database.ExecuteScalarAsync<int>("DELETE FROM PROMO_TESTA").Wait();
                _database.InsertAllAsync(listapromotesta).Wait();
                listapromotesta.Clear();
                listapromotesta = null;
                my_recPromotesta = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOLISTAARTICOLIPERPROMO")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM PROMO_LISTA_ARTICOLI").Wait();
                _database.InsertAllAsync(listapromoarticoli).Wait();
                listapromoarticoli.Clear();
                listapromoarticoli = null;
                my_rec_promo_Articoli = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMOATTIVEPERCLIENTE")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM PROMO_ATTIVE_CLIENTE").Wait();
                _database.InsertAllAsync(listapromoclienti).Wait();
                listapromoclienti.Clear();
                listapromoclienti = null;
                my_rec_promo_Clienti = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIACLI_PROMO_RIGHEFILTRO")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM PROMO_RIGHE_FILTRO").Wait();
                _database.InsertAllAsync(listapromorighe).Wait();
                listapromorighe.Clear();
                listapromorighe = null;
                my_rec_promo_righe = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIATAB")
            {
                // When AGGIUNTAORDINE is set, fixed order-type entries TPO 01 to 04 are appended
                // after the file rows. They skip the TIPO plus CODICE check applied to file rows.
                if (App.MyApplication.MyParametry.AGGIUNTAORDINE == true)
                {
                    mytab = new TABELLE();
                    mytab.TIPO = "TPO";
                    mytab.CODICE = "01";
                    mytab.DESCRIZIONE = "Normale";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "TPO";
                    mytab.CODICE = "02";
                    mytab.DESCRIZIONE = "Aggiunta";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "TPO";
                    mytab.CODICE = "03";
                    mytab.DESCRIZIONE = "Ritiro da agente";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "TPO";
                    mytab.CODICE = "04";
                    mytab.DESCRIZIONE = "Conto deposito";
                    listamytabelle.Add(mytab);
                }
                // When Societa contains the tested text, fixed entries are appended in the same
                // way: PAG payment codes 001-005, CCC weekdays from 1 = Lunedì to 7 = Domenica,
                // MET codes 001-003, and TCL venue-type codes. The TCL codes are appended in the
                // order listed, not in numeric order.
                if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0)
                {
                    mytab = new TABELLE();
                    mytab.TIPO = "PAG";
                    mytab.CODICE = "001";
                    mytab.DESCRIZIONE = "Tassativo alla consegna";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "PAG";
                    mytab.CODICE = "002";
                    mytab.DESCRIZIONE = "Rimessa diretta";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "PAG";
                    mytab.CODICE = "003";
                    mytab.DESCRIZIONE = "Rimessa diretta 30 GG";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "PAG";
                    mytab.CODICE = "004";
                    mytab.DESCRIZIONE = "Ricevuta bancaria 30";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "PAG";
                    mytab.CODICE = "005";
                    mytab.DESCRIZIONE = "R.D.F.M";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "1";
                    mytab.DESCRIZIONE = "Lunedì";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "2";
                    mytab.DESCRIZIONE = "Martedì";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "3";
                    mytab.DESCRIZIONE = "Mercoledì";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "4";
                    mytab.DESCRIZIONE = "Giovedì";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "5";
                    mytab.DESCRIZIONE = "Venerdì";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "6";
                    mytab.DESCRIZIONE = "Sabato";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "CCC";
                    mytab.CODICE = "7";
                    mytab.DESCRIZIONE = "Domenica";
                    listamytabelle.Add(mytab);


                    mytab = new TABELLE();
                    mytab.TIPO = "MET";
                    mytab.CODICE = "001";
                    mytab.DESCRIZIONE = "Zona Pedonale";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "MET";
                    mytab.CODICE = "002";
                    mytab.DESCRIZIONE = "Traffico limitato";
                    listamytabelle.Add(mytab);

                    mytab = new TABELLE();
                    mytab.TIPO = "MET";
                    mytab.CODICE = "003";
                    mytab.DESCRIZIONE = "Fascia oraria";
                    listamytabelle.Add(mytab);

                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "01", DESCRIZIONE = "Bar" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "20", DESCRIZIONE = "Gelateria" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "10", DESCRIZIONE = "Pasticceria" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "08", DESCRIZIONE = "Stabilimento balneare bar" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "09", DESCRIZIONE = "Feste - Eventi(pdv allestiti appositam.)" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "11", DESCRIZIONE = "Chiosco" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "15", DESCRIZIONE = "Ambulante" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "33", DESCRIZIONE = "Street food" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "16", DESCRIZIONE = "Camping bar" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "06", DESCRIZIONE = "Circolo/Club" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "12", DESCRIZIONE = "Cinema - teatro" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "13", DESCRIZIONE = "Stazioni di servizio" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "14", DESCRIZIONE = "Parchi tematici bar" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "19", DESCRIZIONE = "Sale giochi" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "17", DESCRIZIONE = "Altro:latteria,macelleria" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "04", DESCRIZIONE = "Ristorante" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "22", DESCRIZIONE = "Fast food" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "02", DESCRIZIONE = "Ristorante self service" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "05", DESCRIZIONE = "Hotel" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "29", DESCRIZIONE = "Camping ristorante" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "30", DESCRIZIONE = "Stabilimento balneare" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "18", DESCRIZIONE = "Mensa e spaccio" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "23", DESCRIZIONE = "Catering" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "07", DESCRIZIONE = "Caserma" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "24", DESCRIZIONE = "Carcere" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "25", DESCRIZIONE = "Ospedali" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "26", DESCRIZIONE = "Distributori automatici" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "27", DESCRIZIONE = "Pub" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "28", DESCRIZIONE = "Discoteche" });
                    listamytabelle.Add(new TABELLE { TIPO = "TCL", CODICE = "31", DESCRIZIONE = "Parchi tematici ristorante" });
                }

                // Replaces TABELLE with the file rows plus any fixed entries. If the loop
                // collected no file rows, only the fixed entries are written.
                _database.ExecuteScalarAsync<int>("DELETE FROM TABELLE").Wait();
                _database.InsertAllAsync(listamytabelle).Wait();
                listamytabelle.Clear();
                listamytabelle = null;
                mytab = null;
            }
            else if (snomefile == "SIASTRA")
            {
                // Matched exactly as SIASTRA and replaces the whole SIASTRA table.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIASTRA").Wait();
                _database.InsertAllAsync(listamyarticowebsia).Wait();
                listamyarticowebsia.Clear();
                listamyarticowebsia = null;
                my_rec_siastra = null;
            }
            else if (snomefile == "LANLENOR10PIUTRE")
            {
                // Matched exactly as LANLENOR10PIUTRE, and the rows go to the table of the same
                // name.
                _database.ExecuteScalarAsync<int>("DELETE FROM LANLENOR10PIUTRE").Wait();
                _database.InsertAllAsync(listamydiecipiutre).Wait();
                listamydiecipiutre.Clear();
                listamydiecipiutre = null;
                my_rec_diecipiutre = null;
            }
            else if (snomefile == "SIAPAR")
            {
                // Replaces PARTITE with the open items that passed the sign and amount filter.
                _database.ExecuteScalarAsync<int>("DELETE FROM PARTITE").Wait();
                _database.InsertAllAsync(listamypartite).Wait();
                listamypartite.Clear();
                listamypartite = null;
                my_rec_partita = null;
            }
            else if (snomefile == "SIAGRU")
            {
                // Replaces SOTTOREPARTI. A later SIADOC import under the default flag uses this
                // table to prune ARTICOLI by macroreparto.
                _database.ExecuteScalarAsync<int>("DELETE FROM SOTTOREPARTI").Wait();
                _database.InsertAllAsync(listamysottoreparti).Wait();
                listamysottoreparti.Clear();
                listamysottoreparti = null;
            }
            else if (snomefile == "SIAGAMMA")
            {
                _database.ExecuteScalarAsync<int>("DELETE FROM SIAGAMMA").Wait();
                _database.InsertAllAsync(listamysiagamma).Wait();
                listamysiagamma.Clear();
                listamysiagamma = null;
            }
            else if (snomefile == "SIAVART")
            {
                // Replaces SIAVART with the macro and department pairs parsed inline.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIAVART").Wait();
                _database.InsertAllAsync(listamyvetrina).Wait();
                listamyvetrina.Clear();
                listamyvetrina = null;
            }
            else if (snomefile == "SIACLI" || snomefile.ToUpper().Trim() == "ANAC")
            {
                // SIACLI must be passed exactly as written; ANAC is accepted in any casing.
                _database.ExecuteScalarAsync<int>("DELETE FROM AnagraficaClienti").Wait();
                _database.InsertAllAsync(listamyclienti).Wait();
                listamyclienti.Clear();
                listamyclienti = null;
            }
            else if (snomefile == "SIALISQUANTITA")
            {
                // Replaces SIALISQUANTITA, with no deduplication of the rows.
                _database.ExecuteScalarAsync<int>("DELETE FROM SIALISQUANTITA").Wait();
                _database.InsertAllAsync(listamylistinoQTA).Wait();
                listamylistinoQTA.Clear();
                listamylistinoQTA = null;
                my_rec_lisqta = null;
            }
            else if (snomefile == "SIALIS")
            {
                // Replaces LISTINO, with one row per list code and article.
                _database.ExecuteScalarAsync<int>("DELETE FROM LISTINO").Wait();
                _database.InsertAllAsync(listamylistino).Wait();
                listamylistino.Clear();
                listamylistino = null;
                myrec_listino = null;
            }
            else if (snomefile == "SIACVM")
            {
                // Replaces CANVASSM only for the exact name SIACVM. The detail files must be
                // imported after this, because they accept only rows whose header is saved here.
                _database.ExecuteScalarAsync<int>("DELETE FROM CANVASSM").Wait();
                _database.InsertAllAsync(listamycanvasstes).Wait();
                listamycanvasstes.Clear();
                listamycanvasstes = null;
                myrec_tescanvass = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIASCO" || ((App.MyApplication.MISAVAN == true || App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0) && snomefile.ToUpper().Trim() == "SIAPRO"))
            {
                // Both discount tables are emptied first. New rows are inserted only when at least
                // one SCONTI row was collected, so a file without valid discount lines leaves
                // SCONTI and SCONTIQUANTITA empty.
                _database.ExecuteScalarAsync<int>("DELETE FROM SCONTI").Wait();
                _database.ExecuteScalarAsync<int>("DELETE FROM SCONTIQUANTITA").Wait();

                if (listamysconti.Count > 0)
                {
                    if (snomefile.ToUpper().Trim() != "SIAPRO" || (snomefile.ToUpper().Trim() == "SIAPRO" && App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("VELLAVIA") >= 0 || App.MyApplication.MISAVAN == true))
                    {
                        _database.InsertAllAsync(listamysconti).Wait();
                        _database.InsertAllAsync(listamyscontiqta).Wait();
                        listamysconti.Clear();
                        listamysconti = null;
                        listamysconti_key.Clear();
                        listamysconti_key = null;
                        listamyscontiqta.Clear();
                        listamyscontiqta = null;
                        my_rec_scontikey = null;
                    }
                }
                my_rec_sconti = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIACVD" || snomefile.ToUpper().Trim() == "SIACV_LANLENOR")
            {
                // The SIACVD file replaces only the CANVASSD rows flagged V and leaves the O rows
                // from SIACV2 in place. SIACV2 does the reverse, so the two detail imports can run
                // in either order.
                _database.ExecuteScalarAsync<int>("DELETE FROM CANVASSD where flag='V'").Wait();
                _database.InsertAllAsync(listamycanvassrig).Wait();
                listamycanvasstes.Clear();
                listamycanvasstes = null;
                listamycanvassrig.Clear();
                listamycanvassrig = null;
                listamyarticoli.Clear();
                listamyarticoli = null;
                // The table list was loaded in the setup phase. It is released only when it was
                // actually created.
                if (listamytabelle != null)
                {
                    listamytabelle.Clear();
                    listamytabelle = null;
                }
                my_rec_canvassd = null;
            }
            else if (snomefile.ToUpper().Trim() == "SIACV2" || snomefile.ToUpper().Trim() == "SIACV_LANLENOR")
            {
                // Replaces only the CANVASSD rows flagged O with the rows built by
                // F_record_DettagliocanvassOma. The V rows stay untouched.
                _database.ExecuteScalarAsync<int>("DELETE FROM CANVASSD where flag='O'").Wait();
                _database.InsertAllAsync(listamycanvassrig).Wait();
                listamycanvasstes.Clear();
                listamycanvasstes = null;
                listamycanvassrig.Clear();
                listamycanvassrig = null;
                listamyarticoli.Clear();
                listamyarticoli = null;
                if (listamytabelle != null)
                {
                    listamytabelle.Clear();
                    listamytabelle = null;
                }
                my_rec_canvassd = null;
            }
            // The method's only return statement. Reaching it means the selected save step
            // completed without an exception, though lines skipped in the loop are not reported.
            return true;
        }
    }
}
