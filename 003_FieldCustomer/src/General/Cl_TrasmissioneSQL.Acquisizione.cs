/*
 * Applies the server's reply from a transmission to the local SQLite database and, when more
 * updates are wanted, fetches and loads the next data set. P_AcquisisciEsito reads the shared
 * dt_ret. For each table that TBLESITO reports as accepted, it archives, confirms or clears the
 * matching local rows. It then stores the IdModify filter, empties the outgoing Ds_Comunication
 * tables and may call the download service. A returned data set becomes the new dt_ret and is
 * loaded by P_AcquisisciDataSet on a new thread, which reports progress through SetSteps, or
 * raises WillStopEvent when singolo_Ordine is set. F_Insert_Listini_Abilitati replaces a table
 * wholesale, and f_Nuova_Riga_Ordine fills one outgoing order-line DataRow.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Data;
using System.IO;
using Rebex.Net;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using FieldCustomer;
using SQLite;

namespace FieldCustomer.General
{
    public partial class Cl_TrasmissioneSQL : IDisposable
    {

        /// <summary>
        /// Every database call blocks with Wait or Result, so this method runs synchronously on its
        /// caller's thread. Most statements sit in their own try with an empty catch, so one
        /// failing statement does not stop the ones after it.
        /// </summary>
        private void P_AcquisisciEsito()
        {

            // Reset here so the flag is true only if this reply confirmed the order header table
            // (set at the end of that branch below).
            ricevuto_ordine = false;

            // The DataSet table indexer returns null for a name that is not present, so a reply
            // without TBLESITO skips all per-table handling.
            if (dt_ret.Tables["TBLESITO"] != null)
            {
                // This first pass handles only the new-customer result. It must finish before the
                // second pass deletes transmitted Testata_Ordine rows, because the statements
                // below decide which customers to keep by looking for their orders in
                // Testata_Ordine.
                foreach (DataRow row in dt_ret.Tables["TBLESITO"].Rows)
                {
                    // Both the table name and ESITO are upper-cased, so "true" and "True" both
                    // count as success; any other ESITO value leaves the local rows untouched.
                    if (row["tabella"].ToString().ToUpper() == "LANLENOR_CLIENTINUOVI_MOD" && row["ESITO"].ToString().ToUpper() == "TRUE")
                    {
                        try
                        {
                            // Clears the 'M' state on every customer record, so modified customers
                            // are no longer pending.
                            App.myDB._database.ExecuteScalarAsync<int>("UPDATE  Anagraficaclienti set Stato='' where (Stato='M'  )").Wait();
                        }
                        catch { }

                        try
                        {
                            // For each new 'D' record with no order header, deletes the new 'F'
                            // record whose CODICE equals that record's CodiceFatt; a null
                            // CodiceFatt is sent as "". This must run before the statement at 48
                            // deletes those 'D' records, since this query selects them.
                            foreach (AnagraficaClienti cliente in App.myDB._database.QueryAsync<AnagraficaClienti>("SELECT * FROM ANAGRAFICACLIENTI WHERE STATO = 'N' AND TIPOANAGRAFICA = 'D'   AND CODICE NOT IN(SELECT CODICE_CLIENTE FROM TESTATA_ORDINE)").Result)
                            {
                                App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM  Anagraficaclienti   where (  Stato='N'  and TipoAnagrafica='F' AND CODICE=?)", cliente.CodiceFatt ?? "").Wait();
                            }
                        }
                        catch { }

                        try
                        {
                            // Then removes the new 'D' records themselves that have no order
                            // header.
                            App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM  Anagraficaclienti   where    Stato='N'   and TipoAnagrafica='D' and Codice  not in ( select Codice_Cliente from Testata_Ordine )").Wait();
                        }
                        catch { }

                        try
                        {
                            // For new 'D' customers that have a header with Trasmetti<>'N' and an
                            // empty or null NOTA_ORDINE_PADRE, confirms the linked 'F' record by
                            // clearing its state. It must run before 63, which changes the Stato
                            // this query filters on.
                            foreach (AnagraficaClienti cliente in App.myDB._database.QueryAsync<AnagraficaClienti>("SELECT * FROM ANAGRAFICACLIENTI WHERE STATO='N' AND TIPOANAGRAFICA='D' AND CODICE     IN (Select Codice_Cliente from Testata_Ordine where  Trasmetti<>'N' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null))").Result)
                            {
                                App.myDB._database.ExecuteScalarAsync<int>("UPDATE    Anagraficaclienti set Stato=''  where (  Stato='N'  and TipoAnagrafica='F' AND CODICE=?)", cliente.CodiceFatt ?? "").Wait();
                            }
                        }
                        catch { }

                        try
                        {
                            // Then confirms the 'D' records themselves with the same order
                            // condition.
                            App.myDB._database.ExecuteScalarAsync<int>("UPDATE  Anagraficaclienti set Stato = '' where    Stato = 'N'   and TipoAnagrafica = 'D' and Codice    in (Select Codice_Cliente from Testata_Ordine where Trasmetti <> 'N' AND(NOTA_ORDINE_PADRE = '' or NOTA_ORDINE_PADRE is null))").Wait();
                        }
                        catch { }
                    }
                }

                // Second pass: each row is matched by table name and handled by at most one
                // branch.
                foreach (DataRow row in dt_ret.Tables["TBLESITO"].Rows)
                {
                    if (row["tabella"].ToString().ToUpper() == "LANLENOR_TESTATA_ORDINI" && row["ESITO"].ToString().ToUpper() == "TRUE")
                    {
                        // Cleared on a confirmed order header table; this string is later passed
                        // as the sender of WillStopEvent.
                        sMessageTrasmission = "";
                        try
                        {
                            // Copies qualifying headers (trasmetti<>'N', BLOCCATO<>'X', no parent
                            // note) to history. If the copy fails, continue skips every later step
                            // for this row, so nothing is deleted unarchived and ricevuto_ordine
                            // stays false.
                            App.myDB._database.ExecuteScalarAsync<int>("insert into Testata_Ordine_Sto select * from Testata_Ordine where  trasmetti <>'N'  AND BLOCCATO <>'X' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null)").Wait();
                        }
                        catch { continue; }

                        try
                        {
                            // Lines are copied before being deleted; a failure here also skips the
                            // rest of the row.
                            App.myDB._database.ExecuteScalarAsync<int>("insert into Righe_Ordini_Sto select * from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where trasmetti <>'N'  AND BLOCCATO <>'X' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null))").Wait();
                        }
                        catch { continue; }

                        try
                        {
                            // The subselect still finds the headers because they are only deleted
                            // at 106.
                            App.myDB._database.ExecuteScalarAsync<int>("delete from Righe_Ordini where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where trasmetti <>'N'  AND BLOCCATO <>'X' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null))").Wait();
                        }
                        catch { }

                        try
                        {
                            // Detail rows are archived the same way, but a failure here is
                            // swallowed and the steps after it still run.
                            App.myDB._database.ExecuteScalarAsync<int>("INSERT INTO Righe_Ordini_Sto_DET   SELECT * FROM Righe_Ordini_DET where  NumeroOrdine in ( select NumeroOrdine from Testata_Ordine where trasmetti <>'N'  AND BLOCCATO <>'X' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null))").Wait();
                        }
                        catch { }

                        try
                        {
                            App.myDB._database.ExecuteScalarAsync<int>("delete from Righe_Ordini_DET where  NumeroOrdine  in ( select NumeroOrdine from Testata_Ordine where trasmetti <>'N'  AND BLOCCATO <>'X' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null))").Wait();
                        }
                        catch { }

                        try
                        {
                            // Headers are deleted last because the statements from 82 to 100 reach
                            // their lines through them.
                            App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM   Testata_Ordine   where  trasmetti <>'N'  AND BLOCCATO <>'X' AND (NOTA_ORDINE_PADRE='' or NOTA_ORDINE_PADRE is null)").Wait();
                        }
                        catch { }

                        try
                        {
                            // Marks every non-blocked history header that is not yet 'X' with
                            // BankTransID='X'.
                            App.myDB._database.ExecuteScalarAsync<int>("UPDATE   Testata_Ordine_STO   SET BankTransID='X'  where  BankTransID <>'X'  AND BLOCCATO <>'X' ").Wait();
                        }
                        catch { }

                        try
                        {
                            // Drops archived detail rows whose order number has no history header,
                            // including those whose headers were trimmed earlier.
                            App.myDB._database.ExecuteScalarAsync<int>("delete from Righe_Ordini_DET_Sto where  NumeroOrdine not in ( select NumeroOrdine from Testata_Ordine_Sto  ) ").Wait();
                        }
                        catch { }

                        try
                        {
                            // Same clean-up for archived order lines.
                            App.myDB._database.ExecuteScalarAsync<int>("delete from Righe_Ordini_Sto where  NumeroOrdine not in ( select NumeroOrdine from Testata_Ordine_Sto  ) ").Wait();
                        }
                        catch { }

                        // Only reached when both archive copies above succeeded.
                        ricevuto_ordine = true;
                    }
                    else
                    {
                        // The other results each run one statement, and only when ESITO is true.
                        if (row["tabella"].ToString().ToUpper() == "LANLENOR_INCASSIAGENTI")
                        {
                            if (row["ESITO"].ToString().ToUpper() == "TRUE")
                            {
                                try
                                {
                                   // Marks every archived collection entry with tipo='S'.
                                   App.myDB._database.ExecuteScalarAsync<int>("UPDATE partitesto set tipo='S' where tipo <>'S'").Wait();

                                }
                                catch {}

                            }
                        }
                        else if (row["tabella"].ToString().ToUpper() == "TESTATA_ORDINI_WEB_DEL")
                        {
                            if (row["ESITO"].ToString().ToUpper() == "TRUE")
                            {
                                try
                                {
                                    // Empties the whole table once the server confirms it.
                                    App.myDB._database.ExecuteScalarAsync<int>("delete from TESTATA_ORDINI_WEB_DEL").Wait();
                                }
                                catch {}
                            }
                        }

                        else if (row["tabella"].ToString().ToUpper() == "LANLENOR_VISITE_NEGATIVE")
                        {
                            if (row["ESITO"].ToString().ToUpper() == "TRUE")
                            {
                                try
                                {
                                    // Marks visits still in the '' state as 'S'.
                                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE  VISITE2 set Stato='S' where (Stato='')").Wait();

                                }
                                catch {}
                            }
                        }


                        else if (row["tabella"].ToString().ToUpper() == "LANLENOR_CLIORDINI")
                        {
                            if (row["ESITO"].ToString().ToUpper() == "TRUE")
                            {
                                try
                                {
                                    // Empties the whole table once the server confirms it.
                                    App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM   LANLENOR_CLIORDINI").Wait();

                                }
                                catch {}
                            }
                        }

                    }
                }
            }

            // Loaded through the same PopolaTabella path as the downloaded tables.
            if (dt_ret.Tables["NUMECLIENTI"] != null)
            {
                PopolaTabella(dt_ret.Tables["NUMECLIENTI"]);
            }
            if (dt_ret.Tables["Modify"] != null)
            {
                // An empty Modify table leaves s_datafiltro at its previous value.
                if (dt_ret.Tables["Modify"].Rows.Count > 0)
                {
                    // Only the first row's IdModify is used.
                    App.MyApplication.s_datafiltro = dt_ret.Tables["Modify"].Rows[0]["IdModify"].ToString();
                }
            }
            // Reset here; it becomes true again only from the PARDOWNLOAD row below.
            App.MyApplication.ricez_iniz = false;
            // Clears the rows of every outgoing table so they are not sent again. PARDOWNLOAD and
            // LANLENOR_TERMINALIAGENTI keep their rows, and PARDOWNLOAD is updated to request the
            // next download.
            foreach (DataTable dt in Ds_Comunication.Tables)
            {
                if (dt.TableName.ToUpper() != "PARDOWNLOAD" && dt.TableName.ToUpper() != "LANLENOR_TERMINALIAGENTI")
                {
                    dt.Rows.Clear();
                }
                else
                {
                    if (dt.TableName.ToUpper() == "PARDOWNLOAD")
                    {
                        // Assumes PARDOWNLOAD has at least one row. It asks for updates and
                        // carries the filter just received.
                        dt.Rows[0]["ricevi_agg"] = "S";
                        dt.Rows[0]["IdModify"] = App.MyApplication.s_datafiltro;
                        // True only when Inizializzazione is exactly "S".
                        App.MyApplication.ricez_iniz = (dt.Rows[0]["Inizializzazione"].ToString() == "S") ? true : false;
                        // Persists the filter; a null value is stored as "".
                        App.myDB._database.ExecuteScalarAsync<int>("update parametri set sDataFiltro =?", App.MyApplication.s_datafiltro ?? "").Wait();

                    }
                }
            }
            // Boma_Lek always asks for updates; otherwise Ricevi_Aggiornamenti keeps whatever
            // value it already had.
            if (App.MyApplication.Boma_Lek)
            {
                Ricevi_Aggiornamenti = true;
            }
            // For Raltadex or Briravan, updates are requested only outside single-order mode. This
            // assignment overrides the one above when Boma_Lek is also set.
            if (App.MyApplication.Raltadex || App.MyApplication.Briravan)
            {
                Ricevi_Aggiornamenti = (singolo_Ordine) ? false : true;
            }
            // History is trimmed when GiorniStoricoOrdini exceeds 180. With Boma_Lek set and
            // Societa not containing "IXVINIA", any positive value is enough. Example: a value of
            // 30 with Boma_Lek off trims nothing; with Boma_Lek on and another Societa, orders
            // older than 30 days go.
            if ((App.MyApplication.MyParametry.GiorniStoricoOrdini > 180) || (App.MyApplication.Boma_Lek && (App.MyApplication.MyParametry.Societa.IndexOf("IXVINIA") < 0) && App.MyApplication.MyParametry.GiorniStoricoOrdini>0))
            {
                // The cutoff is today minus the configured days at midnight, passed as text in
                // yyyy-MM-dd 00:00:00 form.
                App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM  Testata_Ordine_STO where data_ordine <?", DateTime.Today.AddDays(-App.MyApplication.MyParametry.GiorniStoricoOrdini).ToString("yyyy-MM-dd 00:00:00")).Wait();
                // Then removes archived lines whose header no longer exists.
                App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM  Righe_Ordini_STO where numeroordine not in (select NumeroOrdine from Testata_Ordine_STO)").Wait();

            }

            if (Ricevi_Aggiornamenti)
            {
                // Sends the remaining Ds_Comunication content to the configured web server
                // address, passing the rx folder path; a null result means no data came back.
                DataSet dtx = DependencyService.Get<IDownloadOrdini>().DownloadOrdini(this.Ds_Comunication, App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER, Path.Combine(App.MyApplication.DirApplication, "rx"));
                if (dtx != null)
                {
                    // Makes sure the rx folder exists before ReadFileFromServer is given that
                    // path.
                    if (!Directory.Exists(Path.Combine(App.MyApplication.DirApplication, "rx")))
                    {
                        Directory.CreateDirectory(Path.Combine(App.MyApplication.DirApplication, "rx"));
                    }


                    // A FileTransfer table means the data must be read through ReadFileFromServer;
                    // otherwise the returned set is used directly as dt_ret.
                    if (dtx.Tables["FileTransfer"] != null)
                    {

                        // If this returns null, no loading thread starts and the method ends
                        // without any further call or event.
                        dt_ret = ReadFileFromServer(dtx, Path.Combine(App.MyApplication.DirApplication, "rx"));
                        if (dt_ret != null)
                        {
                            // dt_ret is shared with P_AcquisisciDataSet, so it is assigned before
                            // the thread starts. This method returns at once and the loading
                            // continues on that thread.
                            Thread demo = new Thread(P_AcquisisciDataSet);
                            demo.Start();
                            return;
                        }
                    }
                    else
                    {
                        dt_ret = dtx;

                        {
                            Thread demo = new Thread(P_AcquisisciDataSet);
                            demo.Start();
                            return;
                        }

                    }
                }
                else
                {
                    // No data came back. In full mode only the update date is recorded; in
                    // single-order mode WillStopEvent is raised with sMessageTrasmission as
                    // sender.
                    if (!singolo_Ordine)
                    {
                        App.myDB.Aggiorna_Data_AggiornaMento();
                    }
                    else
                    {

                        if (WillStopEvent != null)
                            WillStopEvent(sMessageTrasmission, new EventArgs());

                    }

                }
            }
            else
            {
                // No download was requested, so only single-order mode signals the end here.
                if (singolo_Ordine && WillStopEvent != null)
                    WillStopEvent(sMessageTrasmission, new EventArgs());
            }
        }

        /// <summary>
        /// Loads dt_ret into the database in a fixed order. Customers come first, then
        /// LANLENOR_SIAPRETES, canvass master and detail, and document headers. Then every table
        /// not excluded at 372, and Modify last. Afterwards it runs the flag-specific clean-ups and
        /// balance updates, records the update dates, and reports completion.
        /// </summary>
        private void P_AcquisisciDataSet()
        {

            acquisito_canvass = false;

            int index = 0;
            index++;

            // In full mode the progress steps -1 to 2 are reported back to back, with bystep set
            // before each; in single-order mode bystep still changes but SetSteps is not called.
            if (!singolo_Ordine)
            {
                SetSteps(-1);
                bystep = 0;
                SetSteps(0);
                bystep = 1;
                SetSteps(1);
                bystep = 2;
                SetSteps(2);
            }


            foreach (DataTable dt in dt_ret.Tables)
            {
                // Name matching in these loops is case-sensitive, while the loops at 372 and 395
                // compare upper-cased names; each loop stops at the first match.
                if (dt.TableName == "LANLENOR_ANAGRAFICACLIENTI")
                {
                    index++;
                    PopolaTabella(dt);
                    break;
                }
            }

            bystep = 3;
            if (!singolo_Ordine)
            {
                SetSteps(3);
            }
            foreach (DataTable dt in dt_ret.Tables)
            {
                if (dt.TableName == "LANLENOR_SIAPRETES")
                {
                    index++;
                    PopolaTabella(dt);
                    break;
                }
            }


            foreach (DataTable dt in dt_ret.Tables)
            {
                if (dt.TableName == "LANLENOR_CANVASSM")
                {
                    index++;
                    PopolaTabella(dt);
                    break;
                }
            }

            foreach (DataTable dt in dt_ret.Tables)
            {
                if (dt.TableName == "LANLENOR_CANVASSD")
                {
                    index++;
                    PopolaTabella(dt);
                    break;
                }
            }
            foreach (DataTable dt in dt_ret.Tables)
            {
                if (dt.TableName == "LANLENOR_TESTATA_DOCUMENTI")
                {
                    index++;
                    // When both ricevi_aggior and Raltadex are set, STORICO and both document
                    // tables are emptied before the headers load. RIGHE_DOCUMENTI is then refilled
                    // by the general loop below.
                    if (App.MyApplication.ricevi_aggior && App.MyApplication.Raltadex)
                    {
                        App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM STORICO").Wait();
                        App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM TESTATA_DOCUMENTI").Wait();
                        App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM RIGHE_DOCUMENTI").Wait();
                    }
                    PopolaTabella(dt);
                    break;
                }
            }
            foreach (DataTable dt in dt_ret.Tables)
            {
                // Skips the tables already loaded above, TBLESITO, Modify (loaded last) and the
                // two web order tables, which this method never loads.
                if (dt.TableName.ToUpper() != "LANLENOR_CANVASSM" && dt.TableName.ToUpper() != "LANLENOR_CANVASSD" && dt.TableName.ToUpper() != "LANLENOR_RIGHE_ORDINI_WEB" && dt.TableName.ToUpper() != "LANLENOR_TESTATAORDINIWEB" && dt.TableName.ToUpper() != "LANLENOR_ANAGRAFICACLIENTI" && dt.TableName.ToUpper() != "TBLESITO" && dt.TableName.ToUpper() != "MODIFY" && dt.TableName.ToUpper() != "LANLENOR_TESTATA_DOCUMENTI")
                {
                    index++;
                    // Reaching the document lines in full mode reports progress step 4.
                    if (dt.TableName.ToUpper() == "LANLENOR_RIGHE_DOCUMENTI" && !singolo_Ordine)
                    {
                        bystep = 4;
                        if (!singolo_Ordine)
                        {
                            SetSteps(4);
                        }
                    }
                    PopolaTabella(dt);
                }
            }
            bystep = 5;
            if (!singolo_Ordine)
            {
                SetSteps(5);
            }
             
             
            // Modify is loaded only after all other tables.
            foreach (DataTable dt in dt_ret.Tables)
            {
                if (dt.TableName.ToUpper() == "MODIFY")
                {
                    index++;
                    PopolaTabella(dt);
                    break;
                }
            }

            if (App.MyApplication.Diametro)
            {
                // Runs after loading, so it removes sub-departments whose codicemacro no longer
                // appears as a macroreparto in the refreshed articoli.
                App.myDB._database.ExecuteScalarAsync<int>("Delete   from sottoreparti where codicemacro not in (select macroreparto from articoli)").Wait();
            }

            if (App.MyApplication.Cartaria)
            {
                try
                {
                    // Removes documents dated 180 days ago or earlier. The cutoff here is text in
                    // yyyyMMdd form, unlike the yyyy-MM-dd form used for order dates.
                    App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM TESTATA_DOCUMENTI WHERE DATA_DOCUMENTO <=?", DateTime.Today.AddDays(-180).ToString("yyyyMMdd")).Wait();
                }
                catch (Exception)
                {
                }
                try
                {
                    App.myDB._database.ExecuteScalarAsync<int>("DELETE FROM RIGHE_DOCUMENTI WHERE DATA_DOCUMENTO <=?", DateTime.Today.AddDays(-180).ToString("yyyyMMdd")).Wait();
                }
                catch (Exception)
                {
                }
                try
                {
                    // Archived headers flagged DIFFERITO='S' get Prov_Destinazione 'DIFF'.
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE  TESTATA_ORDINE_STO set Prov_Destinazione= 'DIFF' where DIFFERITO='S'").Wait();
                }
                catch (Exception)
                {
                }

            }

            if (App.MyApplication.Briravan)
            {
                // SCADUTO becomes the sum of type '0' items with rischio other than 'B' that fell
                // due before today. Only customers with at least one PARTITE row are updated. If
                // none of their items pass the filter, the subquery gives NULL, which is reset to
                // 0 below.
                App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI  SET SCADUTO = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =CODICE AND TIPO='0' and rischio<>'B' AND DATASCADENZA < ? GROUP BY CLIENTE) \tWHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)",
                                                        DateTime.Today.ToString("yyyy-MM-dd")).Wait();
                try
                {
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set scaduto =0 where scaduto is null").Wait();
                    // The flag follows SCADUTO: 'S' when non-zero, empty when zero.
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set flagscaduto ='S' where SCADUTO <>0").Wait();
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set flagscaduto ='' where SCADUTO =0").Wait();
                }
                catch (Exception)
                {
                }

                // INSCADENZA is zeroed for every customer, so it adds nothing to SALDO below.
                App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set INSCADENZA  = 0").Wait();
                // SCADERE sums type '0' items due today or later, plus those with rischio 'B'
                // whatever their due date.
                App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI  SET SCADERE = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =CODICE AND TIPO='0' and (DATASCADENZA >=  ? or rischio='B') GROUP BY CLIENTE) \tWHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)",
                                                        DateTime.Today.ToString("yyyy-MM-dd 00:00:00")).Wait();
                try
                {
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set SCADERE =0 where SCADERE is null").Wait();
                    // Example: SCADUTO 100, SCADERE 50 and RISCHIO 20 give SALDO 170, since
                    // INSCADENZA is 0.
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set SALDO =SCADUTO+INSCADENZA+SCADERE+RISCHIO").Wait();

                }
                catch (Exception)
                {
                }
                // SALDOEXTRA sums every item, of any type, due before today minus
                // Giorni_Tolleranza_Fido days. With a tolerance of 10, only items more than 10
                // days overdue count.
                App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI  SET SALDOEXTRA = ( SELECT SUM(IMPORTO) FROM PARTITE WHERE CLIENTE =CODICE AND (DATASCADENZA < ?  ) GROUP BY CLIENTE) \tWHERE EXISTS ( SELECT * FROM PARTITE WHERE CLIENTE = CODICE)",
                                                        DateTime.Today.AddDays(-App.MyApplication.Giorni_Tolleranza_Fido).ToString("yyyy-MM-dd 00:00:00")).Wait();
                try
                {
                    // Only ever sets 'F' here; customers whose SALDOEXTRA drops to zero keep their
                    // previous flag.
                    App.myDB._database.ExecuteScalarAsync<int>("UPDATE ANAGRAFICACLIENTI set Flagfidogiorni='F' where SALDOEXTRA>0").Wait();

                }
                catch (Exception)
                {
                }
            }

            App.myDB.Aggiorna_Data_AggiornaMento();
            // Stores the filter again after loading; null is stored as "".
            App.myDB._database.ExecuteScalarAsync<int>("update parametri set sDataFiltro =?", App.MyApplication.s_datafiltro ?? "").Wait();
            // The initialization date is recorded only when the PARDOWNLOAD row asked for
            // initialization.
            if (App.MyApplication.ricez_iniz)
            {
                App.myDB.Aggiorna_Data_Iniz();
            }

            bystep = 6;
            // Full mode reports the final step; single-order mode instead raises WillStopEvent
            // with sMessageTrasmission as sender.
            if (!singolo_Ordine)
            {
                SetSteps(6);
            }
            else
            {
                if (WillStopEvent != null)
                {
                    WillStopEvent(sMessageTrasmission, new EventArgs());
                }
            }
        }


        /// <summary>
        /// Replaces the whole LISTINIABILITATI table with the given list. The delete runs on its
        /// own, while InsertAllAsync with true inserts the list inside a transaction. The caller's
        /// list is left empty on return.
        /// </summary>
        public static void F_Insert_Listini_Abilitati(List<LISTINIABILITATI> lslisti)
        {
            App.myDB._database.ExecuteScalarAsync<int>("Delete from LISTINIABILITATI").Wait();
            App.myDB._database.InsertAllAsync(lslisti, true).Wait();
            lslisti.Clear();
        }



        /// <summary>
        /// Copies one Righe_Ordini_Art into a DataRow whose table must have every column named
        /// here, since the DataRow indexer throws for an unknown column. stiporiga "A" marks a sold
        /// line and "O" a gift line, and several branches depend on the application flags.
        /// </summary>
        private void f_Nuova_Riga_Ordine(Righe_Ordini_Art red2, string sagente, DateTime dataord, string sIspettore, ref DataRow row, string stiporiga, int iriga, DateTime data_registrazione, string sformato, double quantita, string snotaformato,double scPag_Raltadex,bool prenotazione,double sconto_pag,double omaggio)
        {
            // With Cartaria, the agent always comes from the parameters, ignoring sagente.
            if (App.MyApplication.Cartaria)
            {
                sagente = App.MyApplication.MyParametry.AGENTE;

            }
            row["Agente"] = sagente;

            row["NumeroOrdine"] = red2.NumeroOrdine;

            row["Data_Ordine"] = dataord;

            row["NumeroRiga"] = iriga;

            row["Codice_Articolo_Ordine"] = red2.Codice_Articolo_ordine;

            row["Descrizione_Articolo_Ordine"] = red2.Descrizione_Articolo_ordine;
            if (App.MyApplication.Cartaria)
                row["Data_Registrazione"] = data_registrazione;

            // "A" lines use the ordered quantity; every other line type uses the gift quantity as
            // its quantity.
            if (stiporiga == "A")
            {
                row["Quantita_Ordine"] = red2.Quantita_ordine;
            }
            else
            {
                row["Quantita_Ordine"] = red2.Quantita_Omaggio_ordine;
            }
            // Skipped for Prinorio and Cartaria, whose rows leave this column unset.
            if (!App.MyApplication.Prinorio && !App.MyApplication.Cartaria)
            {
                row["Quantita_Omaggio_Ordine"] = red2.Quantita_Omaggio_ordine;
            }
                

            row["Qxc_Ordine"] = red2.QxC_ordine;
            row["UV_Ordine"] = red2.UV_ordine;

            // Diametro turns a 'B' unit into single units with one piece per pack.
            if (App.MyApplication.Diametro && row["UV_Ordine"].ToString() == "B")
            {
                row["UV_Ordine"] = "U";
                row["Qxc_Ordine"] = "1";
            }
            // Gift lines carry no price, total or discounts; only Raltadex keeps the unit price,
            // and the VAT code is kept in every case.
            if (stiporiga == "O")
            {
                if (App.MyApplication.Raltadex)
                {
                    row["Prezzo_Unitario_Ordine"] = red2.Prezzo_Unitario_ordine;
                }
                else
                {
                    row["Prezzo_Unitario_Ordine"] = 0;
                }

                row["Totale_Riga"] = 0;
                row["IVA"] = red2.IVA;
                row["ScontoP1_Ordine"] = 0;
                row["ScontoP2_Ordine"] = 0;
                row["ScontoP3_Ordine"] = 0;
                row["ScontoP4_Ordine"] = 0;
                row["ScontoP5_Ordine"] = 0;
                if (App.MyApplication.Raltadex)
                {
                    row["ScontoP6_Ordine"] = 0;
                }
                row["CausaleReso"] = "";
                row["DescrizioneReso"] = "";
            }
            else
            {
                if (App.MyApplication.Serra)
                {
                    // decimal.Round uses banker's rounding by default, so 1.2345 becomes 1.234.
                    row["Prezzo_Unitario_Ordine"] = decimal.Round((decimal)red2.Prezzo_Unitario_ordine, 3);
                }
                else
                {

                    row["Prezzo_Unitario_Ordine"] = red2.Prezzo_Unitario_ordine;
                    
                }
                row["Totale_Riga"] = red2.Totale_Riga;
                row["IVA"] = red2.IVA;
                row["ScontoP1_Ordine"] = red2.scontoP1_ordine;
                row["ScontoP2_Ordine"] = red2.scontoP2_ordine;
                row["ScontoP3_Ordine"] = red2.scontoP3_ordine;
                // Prinorio without Boma_Lek sends discount 7 in the fourth discount column.
                if (App.MyApplication.Prinorio && !App.MyApplication.Boma_Lek)
                {
                    row["ScontoP4_Ordine"] = red2.scontoP7_ordine;
                }
                else
                {
                    row["ScontoP4_Ordine"] = red2.scontoP4_ordine;
                }
                row["ScontoP5_Ordine"] = red2.scontoP5_ordine;
                row["CausaleReso"] = red2.CausaleReso;
                row["DescrizioneReso"] = red2.DescrizioneReso;
            }
            // For Briravan, the unit comes from UM. When the line unit is 'U' and UVPZ is set,
            // UVPZ replaces it, and the price set above is recomputed per pack. Zero divisors are
            // treated as 1.
            if (App.MyApplication.Briravan)
            {
                int qxc = 1;
                int qxc_o = 1;
                qxc = (red2.qxcDivC == 0) ? 1 : red2.qxcDivC;
                qxc_o = (red2.qxcDivM == 0) ? 1 : red2.qxcDivM;
                string uvpz = (red2.UVPZ == null) ? "" : red2.UVPZ;
                row["UV_Ordine"] = red2.UM;


                if (red2.UV_ordine == "U" && uvpz != "")
                {
                    row["UV_Ordine"] = uvpz;
                }

                if (red2.UV_ordine == "U" && uvpz != "")
                {
                    // Example: price 12, qxcDivC 6 and qxcDivM 4 give 12/6 = 2.00, times 4 = 8,
                    // with Qxc_Ordine 4.
                    row["Prezzo_Unitario_Ordine"] = Convert.ToDouble(decimal.Round((decimal)red2.Prezzo_Unitario_ordine / qxc, 2)) * qxc_o;
                    row["Qxc_Ordine"] = qxc_o;
                }

            }
            // Raltadex sets these for both line types, taking discount 9 from sconto_pag.
            if (App.MyApplication.Raltadex)
            {
                row["ScontoP6_Ordine"] = 0;
                row["ScontoP7_Ordine"] = 0;
                row["ScontoP8_Ordine"] = 0;
                row["ScontoP9_Ordine"] = sconto_pag;
            }
            

            #region Caricamento sconti e prezzi di riferimento
            row["Provvigione"] = red2.Provvigione;
            row["Tipo_sconto1"] = red2.Tipo_Sconto1;
            row["Tipo_sconto2"] = red2.Tipo_Sconto2;
            row["Tipo_sconto3"] = red2.Tipo_Sconto3;
            row["Tipo_sconto4"] = red2.Tipo_Sconto4;
            row["PrezzoListino"] = red2.PrezzoListino;
            row["ScontoListino1"] = red2.ScontoListino1;
            row["ScontoListino2"] = red2.ScontoListino2;
            row["ScontoListino3"] = red2.ScontoListino3;
            row["ScontoListino4"] = red2.ScontoListino4;
            row["AListinoSpeciale"] = red2.AlistinoSpeciale;
            row["Totcauzioni"] = red2.TotCauzioni;
            row["Nota"] = red2.NOTA;
            row["codicecauzione"] = red2.codicecauzione;
            row["codicesconto"] = red2.codicesconto;
            row["Cons_Borsellino"] = red2.ConsFatturato;
            row["ConsOmaggiBorsellino"] = red2.ConsOmaggi;
            row["CatBors"] = red2.CatBors;
            row["FlagTiposco_Ordine"] = red2.FlagTiposco_Ordine;
            row["IDCanvass"] = red2.IDCanvass;
            row["ProgCanvass"] = red2.ProgCanvass;
            // For Boma_Lek, a booking moves ProgCanvass into IDCanvass and empties ProgCanvass,
            // and Serra then forces IDCanvass to 'P'. A normal order keeps ProgCanvass with an
            // empty IDCanvass.
            if (App.MyApplication.Boma_Lek)
            {
                if (prenotazione)
                {
                    row["IDCanvass"] = red2.ProgCanvass;
                    row["ProgCanvass"] = "";
                    if (App.MyApplication.Serra)
                    {
                        row["IDCanvass"] = "P";
                    }
                }
                else
                {
                    row["IDCanvass"] = "";
                    row["ProgCanvass"] = red2.ProgCanvass;
                }
            }
            // Briravan always writes the fixed list code "0001".
            if (App.MyApplication.Briravan)
            {
                string lis = "003";
                lis = "0001";
                row["CodiceListino"] = lis;
            }
            else
            {
                row["CodiceListino"] = red2.CodiceListino;
            }

            row["Ispettore"] = sIspettore;
            row["Causaleriga"] = stiporiga;
            // Raltadex marks gift lines that are not on offer with 'S'.
            if (App.MyApplication.Raltadex && stiporiga == "O" && red2.inOfferta == false)
            {
                row["Causaleriga"] = "S";
            }

            row["Maggiorazione"] = red2.Maggiorazione;
            // A given format is written to Formato only when it has no " - " separator. In either
            // case Nota is replaced by snotaformato, overriding the note copied above.
            if (sformato != "")
            {
                if (sformato.IndexOf(" - ") < 0)
                {
                    row["Formato"] = sformato;
                }
                row["Nota"] = snotaformato;
            }
            else
            {
                // Without a given format, the article's own format is used, trimmed, or "" if
                // null.
                row["Formato"] = red2.Formato == null ? "" : red2.Formato.Trim();
            }

            row["Stato"] = "";
            // TimeStamp takes the local time when the row is built.
            row["TimeStamp"] = DateTime.Now;
            row["Codiva"] = red2.Sottolinea == null ? "" : red2.Sottolinea.Trim();
            
            // This changes CodiceListino on red2 only; this row's CodiceListino was already
            // written above.
            if (App.MyApplication.Prinorio && !App.MyApplication.Boma_Lek && red2.Tipo_Canvass != null && red2.Tipo_Canvass == "T" && red2.IDCanvass != "")
            {
                red2.CodiceListino = "T";
            }
            // Raltadex converts the discount type letters 'P' to "0" and 'E' to "1"; any other
            // value keeps what was copied above.
            if (App.MyApplication.Raltadex)
            {
                if (red2.Tipo_Sconto1 == "P")
                {
                    row["Tipo_sconto1"] = "0";
                }
                else if (red2.Tipo_Sconto1 == "E")
                {
                    row["Tipo_sconto1"] = "1";
                }
                if (red2.Tipo_Sconto2 == "P")
                {
                    row["Tipo_sconto2"] = "0";
                }
                else if (red2.Tipo_Sconto2 == "E")
                {
                    row["Tipo_sconto2"] = "1";
                }
                if (red2.Tipo_Sconto3 == "P")
                {
                    row["Tipo_sconto3"] = "0";
                }
                else if (red2.Tipo_Sconto3 == "E")
                {
                    row["Tipo_sconto3"] = "1";
                }
                if (red2.Tipo_Sconto4 == "P")
                {
                    row["Tipo_sconto4"] = "0";
                }
                else if (red2.Tipo_Sconto4 == "E")
                {
                    row["Tipo_sconto4"] = "1";
                }

                if (red2.FlagTiposco_Ordine == "P")
                {
                    row["FlagTiposco_Ordine"] = "0";

                }
                else if (red2.FlagTiposco_Ordine == "E")
                {
                    row["FlagTiposco_Ordine"] = "1";
                }
            }
            #endregion
        }
    }
}
