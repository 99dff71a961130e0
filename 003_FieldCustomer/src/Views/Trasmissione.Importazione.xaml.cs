/*
 * Loads the data files received in the "rx" folder under the application directory into the local
 * database through App.myDB, checking a fixed list of file names one after another, and then
 * reopens the database and refreshes the in-memory lists built from it. Each file name is a fixed
 * prefix plus the TERMINALE parameter. A few prefixes are first tried with Cliente_Codice_Fittizio
 * instead. Each file found is streamed to Importa_File_ with an uppercase tag and deleted only
 * when that call returns without throwing, so a failed file stays in rx for a later run. Progress
 * is reported through SetState on steps 0 to 6, between Reset and Apdate_Stand_by calls. Every
 * database and page call is blocked on with Wait or Result, so the method runs synchronously on
 * its caller's thread and may finish by starting Trasmetti_WebService_SQL or
 * StartTrasmission_Catalogo on a new thread.
 */
using Syncfusion.XForms.ProgressBar;
using System;
using System.IO;
using System.Text;
using System.Threading;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
	public partial class Trasmissione : ContentPage
    {
        /// <summary>
        /// Handles the files in a fixed order: parameter and table files first, then articles and
        /// customers, lists, promotions, ranges, the remaining prefixes, and last the SIADOC files.
        /// The finally block reopens the database and reloads the caches even when an exception
        /// escapes. An exception raised outside a per-file try, such as one from a StreamReader
        /// constructor, is not caught here. It skips every remaining file and the closing SetState
        /// and Reset calls, runs the finally block, and then propagates to the caller.
        /// </summary>
        private void P_Importa()
        {
            // Passed by reference to every Importa_File_ call, so each import starts from whatever
            // value the previous one left. It is set back to 0 only before the SIADOC files are
            // processed.
            int xxx = 0;
            // Incremented once for each file that was found, after its try/catch, so it counts
            // attempts whether the import succeeded or not.
            int conta_i = 0;
            // Root for both dirfile and the DirectoryInfo used for the SIADOC listing, so both
            // look in the same rx folder.
            string DirRoot = App.MyApplication.DirApplication;
            // All the names below are combined with this folder. On a case-sensitive file system,
            // names that differ only in case are separate files, so some prefixes are checked in
            // both cases.
            string dirfile = Path.Combine(DirRoot, "rx");
            // Paired with Apdate_Stand_by(false) at the top of the finally block, so the second
            // call also runs when an exception leaves the try.
            Apdate_Stand_by(true);
            //Ricerca files di ricezione
            Reset(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "",false).Wait();
            // Step 0 spans the Siaparametri2, SIAAGE, CLIENTIARTICOLIBtoB and SIATAB/siatab blocks
            // and is marked Completed unconditionally after them.
            SetState(0, StepStatus.InProgress).Wait();
            try
            {
                // Every file block below has the same shape: test for the file, open it, pass it
                // to Importa_File_, close it, delete it. Because the delete comes after the import
                // inside the try, an import that throws leaves the file in rx, and it will be
                // found again the next time P_Importa runs.
                if (File.Exists(Path.Combine(dirfile, "Siaparametri2." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                    {
                        SetState(0, StepStatus.InProgress).Wait();
                    }
                    // The reader is created outside the inner try, so an error opening the file is
                    // not handled by this block's catch and ends the whole import.
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "Siaparametri2." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        // The tag is uppercase even where the file name is not. Later blocks read
                        // lowercase or mixed-case files under the same uppercase tags. The empty
                        // third argument is only filled in for SIADOC files, with the
                        // F_DataStorico result.
                        App.myDB.Importa_File_(reader, "SIAPARAMETRI2", "", ref xxx);
                        reader.Close();
                        reader = null;
                        // Here Verifica_Parametri runs after the file is deleted. The SIAAGE block
                        // calls it before deleting. In both blocks it only runs after a successful
                        // import.
                        File.Delete(Path.Combine(dirfile, "Siaparametri2." + App.MyApplication.MyParametry.TERMINALE));
                        App.myDB.Verifica_Parametri();
                    }
                    catch
                    {
                        // This bare catch ignores which exception occurred. As in every other
                        // handler in this method, the only reaction is a call to Update_Conta_Ric.
                        // Execution then continues with the next file.
                        App.myDB.Update_Conta_Ric();
                    }
                    // Outside the try, so this count also goes up when the import above failed.
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIAAGE." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAAGE." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        // Imports under the SIAAGE tag. Verifica_Parametri then runs again, so it
                        // is called once for each successful Siaparametri2 or SIAAGE import in a
                        // run.
                        App.myDB.Importa_File_(reader, "SIAAGE", "", ref xxx);
                        reader.Close();
                        reader = null;
                        App.myDB.Verifica_Parametri();
                        File.Delete(Path.Combine(dirfile, "SIAAGE." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // The prefix is mixed case and the tag passed to Importa_File_ matches it exactly.
                // On a case-sensitive file system, only this exact spelling is found.
                if (File.Exists(Path.Combine(dirfile, "CLIENTIARTICOLIBtoB." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "CLIENTIARTICOLIBtoB." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "CLIENTIARTICOLIBtoB", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "CLIENTIARTICOLIBtoB." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Uppercase SIATAB is handled first. If that import succeeds, the file is deleted.
                // On a file system that ignores case, the lowercase check below then finds
                // nothing.
                if (File.Exists(Path.Combine(dirfile, "SIATAB." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIATAB." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIATAB", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIATAB." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // The lowercase spelling is imported under the same SIATAB tag. On a
                // case-sensitive system, both spellings can exist and both are imported. Where
                // case is ignored and the uppercase attempt failed, the same file is still present
                // and gets a second attempt here.
                if (File.Exists(Path.Combine(dirfile, "siatab." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "siatab." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIATAB", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "siatab." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Completing step 0 and starting step 1 happens with or without a web server
                // address. The later step transitions only happen when INDIRIZZO_WEB_SERVER is
                // empty.
                SetState(0, StepStatus.Completed).Wait();
                SetState(1, StepStatus.InProgress).Wait();
                // Step 1 spans SIATVUO through SIASTRA: articles, groups, customers and related
                // files.
                if (File.Exists(Path.Combine(dirfile, "SIATVUO." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIATVUO." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIATVUO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIATVUO." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Uppercase SIALISCAU is tried first. The lowercase spelling has its own
                // independent block below with the same tag, following the same pattern as
                // SIATAB/siatab.
                if (File.Exists(Path.Combine(dirfile, "SIALISCAU." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIALISCAU." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIALISCAU", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIALISCAU." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Independent of the uppercase block. Both run when both spellings exist on a
                // case-sensitive system.
                if (File.Exists(Path.Combine(dirfile, "sialiscau." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "sialiscau." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIALISCAU", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "sialiscau." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIASVUO follows the common shape, with one attempt per run.
                if (File.Exists(Path.Combine(dirfile, "SIASVUO." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIASVUO." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIASVUO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIASVUO." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIAART is the only file that is read twice: once under the SIAART tag and once
                // under DESCRIPTION_SIAART.
                if (File.Exists(Path.Combine(dirfile, "SIAART." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    
                    // This first reader uses StreamReader's default UTF-8 decoding, with
                    // byte-order-mark detection.
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAART." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAART", "", ref xxx);
                        reader.Close();
                        reader = null;
                        // The second pass reopens the same file with ISO-8859-1 (Latin-1)
                        // decoding. It only runs after the SIAART pass has returned without
                        // throwing, because it sits inside the outer try after that call.
                        StreamReader reader1 = new StreamReader(Path.Combine(dirfile, "SIAART." + App.MyApplication.MyParametry.TERMINALE), Encoding.GetEncoding("iso-8859-1"));
                        try
                        {
                            App.myDB.Importa_File_(reader1, "DESCRIPTION_SIAART", "", ref xxx);
                            reader1.Close();
                            reader1 = null;
                            // File.Delete does not throw for a missing file. After this delete
                            // succeeds, the outer delete below does nothing.
                            File.Delete(Path.Combine(dirfile, "SIAART." + App.MyApplication.MyParametry.TERMINALE));
                        }
                        catch (Exception ex1)
                        {
                            var xx = ex1.Message;
                            App.myDB.Update_Conta_Ric();
                        }
                        // If the DESCRIPTION_SIAART pass threw, its inner catch handles it and
                        // this delete still removes the file. Unlike other blocks, the file is
                        // then not retried on the next run. If the first SIAART pass throws,
                        // neither delete runs.
                        File.Delete(Path.Combine(dirfile, "SIAART." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Lowercase siagru takes priority. The uppercase file is only examined in the else
                // branch, so at most one of the two is imported per run. If both exist on a
                // case-sensitive system, SIAGRU waits for a later run.
                if (File.Exists(Path.Combine(dirfile, "siagru." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "siagru." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAGRU", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "siagru." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                else if (File.Exists(Path.Combine(dirfile, "SIAGRU." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAGRU." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAGRU", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAGRU." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIACLI and siacli are handled like SIATAB: two separate ifs, so both spellings
                // can be imported in one run under the SIACLI tag.
                if (File.Exists(Path.Combine(dirfile, "SIACLI." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACLI." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLI", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACLI." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Runs whether or not the uppercase block found a file. Where case is ignored,
                // this only finds a file when the uppercase import failed and left it behind.
                if (File.Exists(Path.Combine(dirfile, "siacli." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "siacli." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLI", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "siacli." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIACLIF is distinct from SIACLI because the prefix includes the dot. The test
                // for "SIACLI." never matches this file.
                if (File.Exists(Path.Combine(dirfile, "SIACLIF." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACLIF." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLIF", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACLIF." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIASTRA is the last file of step 1.
                if (File.Exists(Path.Combine(dirfile, "SIASTRA." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIASTRA." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIASTRA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIASTRA." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // With no web server address, step 1 ends here and step 2 starts. With an address,
                // steps 2 to 5 are never touched, and step 1 stays InProgress until step 6 is
                // marked Completed.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    SetState(1, StepStatus.Completed).Wait();
                    SetState(2, StepStatus.InProgress).Wait();
                }
                // Step 2 spans GARSATO, periodovolantini, Vendita_Articoli and Vendita_Gruppi.
                if (File.Exists(Path.Combine(dirfile, "GARSATO." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "GARSATO." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "GARSATO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "GARSATO." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // The file name is lowercase but the tag is uppercase. No uppercase spelling of
                // this file is checked.
                if (File.Exists(Path.Combine(dirfile, "periodovolantini." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "periodovolantini." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "PERIODOVOLANTINI", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "periodovolantini." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // The tag drops the underscore that the file name has: Vendita_Articoli becomes
                // VENDITAARTICOLI.
                if (File.Exists(Path.Combine(dirfile, "Vendita_Articoli." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "Vendita_Articoli." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "VENDITAARTICOLI", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "Vendita_Articoli." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Same mapping as above: Vendita_Gruppi is imported under VENDITAGRUPPI.
                if (File.Exists(Path.Combine(dirfile, "Vendita_Gruppi." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "Vendita_Gruppi." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "VENDITAGRUPPI", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "Vendita_Gruppi." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Moves from step 2 to step 3 only when no web server address is configured.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    SetState(2, StepStatus.Completed).Wait();
                    SetState(3, StepStatus.InProgress).Wait();
                }
                // For SIALIS, SIALISQUANTITA, SIASCO and SIAGAMMA, the Cliente_Codice_Fittizio
                // file takes precedence over the TERMINALE file. Example: if both
                // SIALIS.<fittizio> and SIALIS.<terminale> exist, the first is imported and the
                // second is deleted unread. If only the TERMINALE file exists, the else branch
                // imports it.
                if (File.Exists(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIALIS", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                        // Runs only after the Cliente_Codice_Fittizio import succeeded. The
                        // TERMINALE copy is removed without being imported. If that import throws,
                        // both files stay, and the else branch is not reached in this run.
                        if (File.Exists(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.TERMINALE)))
                        {
                            File.Delete(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.TERMINALE));
                        }
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                else if (File.Exists(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    // Reached only when no Cliente_Codice_Fittizio file exists. The TERMINALE file
                    // is then imported under the same SIALIS tag.
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIALIS", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIALIS." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Same precedence rule as SIALIS: the Cliente_Codice_Fittizio copy wins, and a
                // successful import also discards the TERMINALE copy.
                if (File.Exists(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIALISQUANTITA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                        if (File.Exists(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.TERMINALE)))
                        {
                            File.Delete(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.TERMINALE));
                        }
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                else if (File.Exists(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    // The fallback path, taken only when the Cliente_Codice_Fittizio file is
                    // absent.
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIALISQUANTITA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIALISQUANTITA." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIASCO follows the same two-suffix precedence as SIALIS and SIALISQUANTITA.
                if (File.Exists(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIASCO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                        if (File.Exists(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.TERMINALE)))
                        {
                            File.Delete(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.TERMINALE));
                        }
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                else if (File.Exists(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    // The TERMINALE copy is used only when no Cliente_Codice_Fittizio copy exists.
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIASCO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIASCO." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Moves from step 3 to step 4 when no web server address is set. Step 4 spans
                // SIACVM through SIAGAMMA.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    SetState(3, StepStatus.Completed).Wait();
                    SetState(4, StepStatus.InProgress).Wait();
                }
                // SIACVM, SIACVD and SIACV2 are three independent blocks. A failure in one does
                // not stop the others.
                if (File.Exists(Path.Combine(dirfile, "SIACVM." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACVM." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACVM", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACVM." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIACVD." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACVD." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACVD", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACVD." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIACV2." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACV2." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACV2", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACV2." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // The four SIACLI_PROMO files are also independent. Each is imported under a tag
                // equal to its prefix and deleted on success.
                if (File.Exists(Path.Combine(dirfile, "SIACLI_PROMOTESTA." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACLI_PROMOTESTA." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLI_PROMOTESTA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACLI_PROMOTESTA." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }

                // Same shape as the other blocks. The tag is the full file prefix.
                if (File.Exists(Path.Combine(dirfile, "SIACLI_PROMOLISTAARTICOLIPERPROMO." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACLI_PROMOLISTAARTICOLIPERPROMO." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLI_PROMOLISTAARTICOLIPERPROMO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACLI_PROMOLISTAARTICOLIPERPROMO." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIACLI_PROMOATTIVEPERCLIENTE." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACLI_PROMOATTIVEPERCLIENTE." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLI_PROMOATTIVEPERCLIENTE", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACLI_PROMOATTIVEPERCLIENTE." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // The last of the SIACLI_PROMO files.
                if (File.Exists(Path.Combine(dirfile, "SIACLI_PROMO_RIGHEFILTRO." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIACLI_PROMO_RIGHEFILTRO." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIACLI_PROMO_RIGHEFILTRO", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIACLI_PROMO_RIGHEFILTRO." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }

                // SIAGAMMA uses the same two-suffix precedence as SIALIS: Cliente_Codice_Fittizio
                // first, then TERMINALE only when the first is absent.
                if (File.Exists(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAGAMMA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                        if (File.Exists(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.TERMINALE)))
                        {
                            File.Delete(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.TERMINALE));
                        }
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                else if (File.Exists(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    // Fallback used only when no SIAGAMMA file for Cliente_Codice_Fittizio exists.
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAGAMMA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAGAMMA." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Moves from step 4 to step 5 when no web server address is set. Step 5 spans
                // SIAPAR through LANLENOR10PIUTRE.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    SetState(4, StepStatus.Completed).Wait();
                    SetState(5, StepStatus.InProgress).Wait();
                }
                if (File.Exists(Path.Combine(dirfile, "SIAPAR." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAPAR." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAPAR", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAPAR." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIAMD1, SIAMD2 and SIAMD3 are checked separately. Any subset of them may be
                // present.
                if (File.Exists(Path.Combine(dirfile, "SIAMD1." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAMD1." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAMD1", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAMD1." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIAMD2." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAMD2." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAMD2", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAMD2." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIAMD3." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAMD3." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAMD3", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAMD3." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIAGCONS follows the common shape.
                if (File.Exists(Path.Combine(dirfile, "SIAGCONS." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAGCONS." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAGCONS", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAGCONS." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                if (File.Exists(Path.Combine(dirfile, "SIANOVITA." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIANOVITA." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIANOVITA", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIANOVITA." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // SIAVART follows the common shape.
                if (File.Exists(Path.Combine(dirfile, "SIAVART." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "SIAVART." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "SIAVART", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "SIAVART." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // LOGIN follows the common shape: imported under the LOGIN tag and deleted on
                // success.
                if (File.Exists(Path.Combine(dirfile, "LOGIN." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "LOGIN." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "LOGIN", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "LOGIN." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // LANLENOR10PIUTRE is the last file of the fixed list.
                if (File.Exists(Path.Combine(dirfile, "LANLENOR10PIUTRE." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    StreamReader reader = new StreamReader(Path.Combine(dirfile, "LANLENOR10PIUTRE." + App.MyApplication.MyParametry.TERMINALE));
                    try
                    {
                        App.myDB.Importa_File_(reader, "LANLENOR10PIUTRE", "", ref xxx);
                        reader.Close();
                        reader = null;
                        File.Delete(Path.Combine(dirfile, "LANLENOR10PIUTRE." + App.MyApplication.MyParametry.TERMINALE));
                    }
                    catch (Exception ex)
                    {
                        var xx = ex.Message;
                        App.myDB.Update_Conta_Ric();
                    }
                    conta_i = conta_i + 1;
                }
                // Moves from step 5 to step 6 when no web server address is set. Step 6 covers the
                // SIADOC files.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    SetState(5, StepStatus.Completed).Wait();
                    SetState(6, StepStatus.InProgress).Wait();
                }
                // Called after the fixed list no matter how many files were found or how many
                // imports failed.
                App.myDB.Aggiorna_Data_AggiornaMento();
                // Sets the in-memory parameter to the local clock at this moment, after the
                // database update above.
                App.MyApplication.MyParametry.Data_Aggiornamento = DateTime.Now;
                // Lists the same rx folder as dirfile, so the SIADOC wildcards are resolved
                // against it.
                DirectoryInfo info = new DirectoryInfo(Path.Combine(DirRoot, "rx"));
                try
                {
                    // Resets the value so the SIADOC imports start from 0 instead of whatever the
                    // last fixed-list import left.
                    xxx = 0;
                    // Blocks the calling thread for 5 seconds before the SIADOC files are listed.
                    Thread.Sleep(5000);
                    // Set to true only after a Cliente_Codice_Fittizio SIADOC import returns
                    // without throwing. It decides whether the TERMINALE SIADOC file below is
                    // imported or just discarded.
                    Boolean CatalogoNuovo = false;
                    // Because of the break statements, only the first listed match is handled. Any
                    // further SIADOC files for this suffix stay in rx for later runs.
                    foreach (var fileName in info.GetFiles("SIADOC_*." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio))
                    {
                        // Upper-casing makes this test accept the prefix in any case.
                        if (fileName.Name.ToUpper().Trim().IndexOf("SIADOC") >= 0)
                        {
                            // A listed file that no longer exists ends the loop without importing
                            // anything.
                            if (!File.Exists(Path.Combine(dirfile, fileName.Name))) break;
                            // F_DataStorico derives a value from the file name. The SIADOC imports
                            // are the only calls here that pass a non-empty third argument to
                            // Importa_File_.
                            string Storico = F_DataStorico(fileName.Name);
                            // Uses System.Text.Encoding.Default, unlike StreamReader's default and
                            // the ISO-8859-1 used for the second SIAART pass.
                            StreamReader reader = new StreamReader(Path.Combine(dirfile, fileName.Name), System.Text.Encoding.Default);
                            App.myDB.Importa_File_(reader, "SIADOC", Storico, ref xxx);
                            CatalogoNuovo = true;
                            File.Delete(Path.Combine(dirfile, fileName.Name));
                            reader.Close();
                            reader = null;
                            break;
                        }
                    }
                    // The TERMINALE SIADOC files are handled the same way, and again only the
                    // first match is processed.
                    foreach (var fileName in info.GetFiles("SIADOC_*." + App.MyApplication.MyParametry.TERMINALE))
                    {
                        if (fileName.Name.ToUpper().Trim().IndexOf("SIADOC") >= 0)
                        {
                            if (!File.Exists(Path.Combine(dirfile, fileName.Name))) break;
                            string Storico = F_DataStorico(fileName.Name);
                            StreamReader reader = new StreamReader(Path.Combine(dirfile, fileName.Name), System.Text.Encoding.Default);
                            // Example: if SIADOC_a.<fittizio> was imported above,
                            // SIADOC_b.<terminale> is deleted here without being imported. If no
                            // Cliente_Codice_Fittizio file was imported, it is imported normally.
                            if (!CatalogoNuovo)
                            {
                                App.myDB.Importa_File_(reader, "SIADOC", Storico, ref xxx);
                            }
                            // Runs in both cases, so the TERMINALE SIADOC file is removed whether
                            // or not it was imported.
                            File.Delete(Path.Combine(dirfile, fileName.Name));
                            reader.Close();
                            reader = null;
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    var xx = ex.Message;
                    // One catch covers both loops. A throw in the first loop skips the second loop
                    // entirely and leaves the failing file in rx. The run still continues to the
                    // step 6 completion below.
                    App.myDB.Update_Conta_Ric();
                }
                // Step 6 is completed with or without a web server address. This is the only step
                // transition both modes share after step 1.
                SetState(6, StepStatus.Completed).Wait();
                // Same first argument as the opening Reset. The second argument is now true, at
                // the end of a run that reached this point.
                Reset(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "", true).Wait();
            }
            finally
            {
                // The first statement of the finally block, so the stand-by state is cleared even
                // when an exception escapes.
                Apdate_Stand_by(false);
                // The database is reset and closed, then initialised again from the application
                // directory. Verifica_Parametri then runs against the reopened database. Each task
                // is waited on in turn.
                App.myDB.ResetTable().Wait();
                App.myDB.CloseDB().Wait();
                App.myDB.Inizializza(App.MyApplication.DirApplication).Wait();
                App.myDB.Verifica_Parametri();
                // Only without a web server address are the cached lists rebuilt from the
                // database. Each Result blocks until its query finishes.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    App.MyApplication.LsCliart = App.myDB.Leggi_CliArt().Result;
                    // Filters by Cliente_Codice_Fittizio and the current CodiceGamma,
                    // CodiceListinoSpeciale, CodiceListinoRiferimento, CodiceScontoSpeciale,
                    // CodiceSconto and ListinoCauzioni values held on App.MyApplication.
                    App.MyApplication.List_Tuttiprodotti = App.myDB.Ricerca_Tutti_Prodotti(App.MyApplication.MyParametry.Cliente_Codice_Fittizio, App.MyApplication.CodiceGamma, App.MyApplication.CodiceListinoSpeciale, App.MyApplication.CodiceListinoRiferimento, App.MyApplication.CodiceScontoSpeciale, App.MyApplication.CodiceSconto, App.MyApplication.ListinoCauzioni).Result;
                    App.MyApplication.Lstestatacanvass = App.myDB.Leggi_Testata_Canvass().Result;
                }
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER != "")
                {
                    // With a web server address, Trasmetti_WebService_SQL runs on a new thread.
                    // P_Importa returns without waiting for it.
                    Thread t = new Thread(Trasmetti_WebService_SQL);
                    t.Start();
                }
                else if (Update_Now == true)
                {
                    // Without an address, StartTrasmission_Catalogo is started only when
                    // Update_Now is true. Otherwise no further thread is started.
                    Thread t = new Thread(StartTrasmission_Catalogo);
                    t.Start();
                }
            }
        }
    }
}
