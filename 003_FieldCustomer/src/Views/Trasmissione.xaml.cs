/*
 * Runs a data-exchange page: a button tap, or the constructor flag for an automatic run, starts
 * StartTrasmission on a background thread, which calls Cl_Trasmission to send and receive files,
 * unpacks and imports what arrived, then hands off to P_Importa, Trasmetti_WebService_SQL or the
 * catalogue image sync StartTrasmission_Catalogo. Worker threads reach the UI only through
 * SetTextLog, SetState, Reset, Message_Popup and CloseWindow, all queued on the main thread. The
 * web-service import reports progress back through WillSteps, which can start the catalogue sync.
 * When Update_Now is set, the catalogue sync ends by popping the page, and OnDisappearing then
 * raises RefreshMenu.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FieldCustomer.General;

namespace FieldCustomer.Views
{
    public partial class Trasmissione : ContentPage
    {
        /// <summary>
        /// Automatic-run flag, fixed by the constructor: when true, the page starts a transmission
        /// each time it appears, chains on to the catalogue sync, and pops itself when that sync
        /// ends.
        /// </summary>
        bool Update_Now = false;
        /// <summary>
        /// Raised from OnDisappearing so that whoever opened the page can rebuild its menu after
        /// the exchange.
        /// </summary>
        public event EventHandler<EventArgs> RefreshMenu;
        /// <summary>
        /// Passing true makes the page run the whole exchange by itself instead of waiting for a
        /// button tap.
        /// </summary>
        public Trasmissione(bool _aggiorna)
        {
            Update_Now = _aggiorna;
            InitializeComponent();
        }

        /// <summary>
        /// Page exit (for example through CloseWindow) turns stand-by off again, so the screen
        /// service is not left in the state set during a transfer.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            Apdate_Stand_by(false);
            // The null check skips the call when no handler is attached.
            if (RefreshMenu != null)
            {
                RefreshMenu(this, new EventArgs());
            }
        }

        /// <summary>
        /// Applies per-platform layout and, for automatic runs, starts the exchange.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    // Android specific code
                    break;
                // On iOS the padding comes from the device safe-area insets, with the bottom inset
                // replaced by -50 so content reaches lower than the safe area would allow.
                case Device.iOS:
                    // iOS specific code
                    var newPadding = Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SafeAreaInsets(On<Xamarin.Forms.PlatformConfiguration.iOS>());
                    newPadding.Bottom = -50;
                    Padding = newPadding;
                    break;
                case Device.UWP:
                    // UWP specific code
                    break;
            }

            // This check runs on every appearance, not just the first, so an automatic page that
            // appears again starts another exchange.
            if (Update_Now)
            {
                // Goes through the same checks as the confirm button, with a null event argument.
                Confirm_Clicked(this, null);
            }
        }

        /// <summary>
        /// Declines the stock-check warning by closing its popup without transmitting.
        /// </summary>
        void NoConfirm_Clicked(object sender, EventArgs args)
        {
            popupMessageConfirmTrasm.IsOpen = false;
        }

        /// <summary>
        /// Accepts the stock-check warning: closes the popup and starts StartTrasmission on a new
        /// thread so the UI thread is not blocked by network and file work.
        /// </summary>
        async void Confirm_TrasmClicked(object sender, EventArgs args)
        {
            popupMessageConfirmTrasm.IsOpen = false;
            System.Threading.Thread m_Thread;
            m_Thread = new System.Threading.Thread(StartTrasmission);
            m_Thread.Start();

        }

        /// <summary>
        /// Shows smessage in the shared popupMessage popup; it touches UI elements, so worker
        /// threads wrap calls to it in BeginInvokeOnMainThread.
        /// </summary>
        void Message_Popup(string smessage)
        {
            // The template builds a new label each time the popup content is created, capturing
            // smessage from this call.
            var dataTemplate = new DataTemplate(() =>
            {
                // Creating label
                var popupContent = new Label();
                popupContent.HeightRequest = 300;
                popupContent.WidthRequest = 360;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.BackgroundColor = Color.White;
                popupContent.TextColor = Color.FromHex("#484343");
                popupContent.Padding = new Thickness(10, 10, 10, 10);
                popupContent.Text = smessage;
                // Popup height and header are set inside the template, so they take effect when
                // the content is built.
                popupMessage.PopupView.HeightRequest = 230;
                popupMessage.PopupView.HeaderTitle = "Attenzione";
                return popupContent;
            });

            // Setting content template for the PopupView.
            popupMessage.PopupView.ContentTemplate = dataTemplate;
            // Opening the popup after the template is assigned makes the new message appear.
            popupMessage.PopupView.BackgroundColor = Color.White;
            popupMessage.IsOpen = true;
        }

        /// <summary>
        /// Forwards the flag to the platform IScreenDisable service on the main thread; workers
        /// pass true while a transfer runs and false when it ends.
        /// </summary>
        public void Apdate_Stand_by(bool disabilita)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                DependencyService.Get<IScreenDisable>().AbilitaDisabilitaScreen(disabilita);
            });
        }

        /// <summary>
        /// Appends sriga to the log box on a new line, clearing it first when azzera is true.
        /// </summary>
        async Task SetTextLog(string sriga, bool azzera)
        {
            // The method has no await, so its Task is already complete when it returns; the
            // .Wait() calls elsewhere return once the update is queued, before the text changes.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (azzera)
                {
                    txtlog.Text = "";
                }

                // Every entry starts with a line break, so a cleared log begins with an empty
                // line.
                txtlog.Text = txtlog.Text + "\n" + sriga;
            });
        }

        /// <summary>
        /// Pops this page with animation on the main thread; the pop triggers OnDisappearing and so
        /// RefreshMenu.
        /// </summary>
        async Task CloseWindow()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Navigation.PopAsync(true);
            });
        }
        /// <summary>
        /// Runs on its own thread after StartTrasmission when a web-server address is set: checks
        /// the server is reachable, then lets Cl_TrasmissioneSQL do the transfer while WillSteps
        /// reports its progress.
        /// </summary>
        public void Trasmetti_WebService_SQL()
        {
            // Clears the log so the web-service phase starts with a fresh log.
            SetTextLog("Tentativo di connessione al web service ...\n", true).Wait();
            try
            {
                // Reachability is checked first, so an unreachable server only logs a message and
                // nothing is transferred.
                bool esito = DependencyService.Get<IVerifica_Internet_Web_Service>().Verifica_Internet_Web_Service(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER);
                if (esito)
                {
                    // The using block disposes the transfer object when Trasmetti returns or
                    // throws.
                    using (FieldCustomer.General.Cl_TrasmissioneSQL ws = new FieldCustomer.General.Cl_TrasmissioneSQL())
                    {
                        // Stand-by is switched on before the transfer; WillSteps switches it off
                        // at step 6 unless the catalogue sync follows.
                        Apdate_Stand_by(true);
                        // The handler must be attached before Trasmetti runs, or the step
                        // notifications would not reach the log and timeline.
                        ws.WillUpdateSteps += WillSteps;
                        // The log box and timeline controls are passed in as well, so the transfer
                        // class also has direct access to them.
                        ws.Trasmetti(App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER, App.MyApplication.MyParametry.TERMINALE, App.MyApplication.MyParametry.Data_Aggiornamento, "", !App.MyApplication.MyParametry.Inizializzato, App.MyApplication.s_datafiltro, true, true, -1,App.MyApplication.MyParametry.Cliente_Codice_Fittizio, txtlog, timelineimport);
                    }
                }
                else
                {
                    SetTextLog("Connessione al web service non riuscita\n", true).Wait();
                }

            }
            catch
            {
                // Any exception from the check or the transfer replaces the log with a single
                // error line.
                SetTextLog("Errore di connessione al web service...\n", true).Wait();
            }
        }

        /// <summary>
        /// Receives the transfer's step codes as a boxed int in Sender (anything else throws on the
        /// cast): -2 receiving, -1 received and import starting, 0 import start, 6 import end.
        /// </summary>
        void WillSteps(object Sender, EventArgs evt)
        {
            // Negative codes only add log lines; they do not touch the timeline.
            if ((int)Sender == -2)
            {
                SetTextLog("Ricezione dati dal web service...\n", false).Wait();
            }
            else if ((int)Sender == -1)
            {
                SetTextLog("Ricevuti dati dal web service...\n", false).Wait();
                SetTextLog("Inizio importazione dati...\n", false).Wait();
            }
            else if ((int)Sender == 0)
            {
                // Code 0 puts the UI in import mode: confirm button off, all timeline steps back
                // to NotStarted, indeterminate progress bar shown.
                Reset(true, false).Wait();
            }
            else if ((int)Sender == 6)
            {
                // Code 6 restores the idle UI and then reloads the local database state before the
                // product list is rebuilt.
                Reset(true, true).Wait();
                // ResetTable, CloseDB and Inizializza are waited one after another, so the
                // database is reopened only after it has closed.
                App.myDB.ResetTable().Wait();
                App.myDB.CloseDB().Wait();
                App.myDB.Inizializza(App.MyApplication.DirApplication).Wait();
                // Rebuilds the in-memory product list from the reopened database with the current
                // customer, range, price-list and discount codes; .Result blocks this worker
                // thread until the query ends.
                App.MyApplication.List_Tuttiprodotti = App.myDB.Ricerca_Tutti_Prodotti(App.MyApplication.MyParametry.Cliente_Codice_Fittizio, App.MyApplication.CodiceGamma, App.MyApplication.CodiceListinoSpeciale, App.MyApplication.CodiceListinoRiferimento, App.MyApplication.CodiceScontoSpeciale, App.MyApplication.CodiceSconto, App.MyApplication.ListinoCauzioni).Result;
                // An automatic run with the catalogue enabled goes on to the image sync on a new
                // thread, which manages stand-by itself; otherwise stand-by is turned off here.
                if (Update_Now && App.MyApplication.MyParametry.AbilitaCatalogo)
                {
                    System.Threading.Thread m_Thread;
                    m_Thread = new System.Threading.Thread(StartTrasmission_Catalogo);
                    m_Thread.Start();
                }
                else
                {
                    Apdate_Stand_by(false);
                }
            }
            // Non-negative codes double as timeline indexes: code 6 marks
            // timelineimport.Children[6] Completed, so the timeline needs at least seven step
            // views.
            if ((int)Sender >= 0) SetState((int)Sender, Syncfusion.XForms.ProgressBar.StepStatus.Completed).Wait();

        }
        /// <summary>
        /// Syncs catalogue images: gets a sorted list of index files and an FTP connection from
        /// Cl_Trasmission, and for every index file newer than the last catalogue update it reads
        /// lines starting with N (download) or D (delete) and records the results through App.myDB.
        /// </summary>
        void StartTrasmission_Catalogo()
        {
            SetTextLog("Connessione in corso...", true).Wait();
            string smsg = "";
            string sriga;
            bool bdecomprimi = false;
            List<string> sList;
            string sDescrizione = "";
            SetTextLog("Sincronizzazione catalogo in corso...\n", true).Wait();
            DateTime dtdatafilezip;
            Rebex.Net.Ftp ftp = null;
            string sprefisso = "";
            // SincronizzaCatalogo sets ftp and sprefisso by reference; sprefisso is what gets
            // logged when the list is empty.
            sList = FieldCustomer.General.Cl_Trasmission.SincronizzaCatalogo(ref sprefisso, bdecomprimi, ref ftp);

            // Number of reconnection attempts allowed after a failed download; each attempt waits
            // one second after dropping the old connection.
            int icconta = 16;
            bool bRiprova = false;
            bool bfinefile = false;
            Int32 icIndice = 0;

            // Stand-by stays on for the whole sync and is turned off near the end of the method.
            Apdate_Stand_by(true);
            // These messages only report the outcome; the processing below still depends on sList
            // and ftp separately.
            if (ftp == null || ftp.IsAuthenticated == false)
            {
                SetTextLog("Impossibile connettersi al server\n", false).Wait();
            }
            else if (sList == null)
            {
                SetTextLog("Nessun dato da sincronizzare\n", false).Wait();
            }
            else if(sList.Count==0)
            {
                SetTextLog("Nessun dato da sincronizzare\n", false).Wait();
            }
            // A null list skips all processing, but the empty-file cleanup and stand-by reset
            // below still run.
            if (sList != null)
            {
                if (sList.Count > 0 && ftp!=null)
                {
                    // Sorting is by full name; if names share their first five characters, this
                    // puts them in timestamp order, so the stored update date advances file by
                    // file.
                    sList.Sort();
                    for (int ii = 0; ii <= sList.Count - 1; ii++)
                    {
                        if (bfinefile == true)
                        {
                            break;
                        }
                        // List entries whose combined path would leave DirPhoto (for example one
                        // containing "..") are skipped.
                        if (!IsInsideFolder(App.MyApplication.DirPhoto, System.IO.Path.Combine(App.MyApplication.DirPhoto, sList[ii].ToString())))
                        {
                            continue;
                        }
                        // Characters 5 to 18 of the name are read as a yyyyMMddHHmmss timestamp; a
                        // shorter name or non-digit characters throw here, and nothing in this
                        // method catches that.
                        sDescrizione = sList[ii].ToString().Substring(5, 14);
                        // Year from characters 0-3 of the slice, then month, day, hour, minute and
                        // second from two characters each.
                        dtdatafilezip = new DateTime(Convert.ToInt32(sDescrizione.Substring(0, 4)), (int)Convert.ToInt16(sDescrizione.Substring(4, 2)), (int)Convert.ToInt16(sDescrizione.Substring(6, 2)), (int)Convert.ToInt16(sDescrizione.Substring(8, 2)), (int)Convert.ToInt16(sDescrizione.Substring(10, 2)), (int)Convert.ToInt16(sDescrizione.Substring(12, 2)));
                        // Only files newer than the last catalogue update are processed; icIndice
                        // counts them to decide the closing message.
                        if (dtdatafilezip > App.MyApplication.MyParametry.Data_Aggiornamento_Catalogo)
                        {
                            icIndice += 1;
                            // The index file is expected already in DirPhoto; if it is missing,
                            // the entry is passed over without further work.
                            if (System.IO.File.Exists(System.IO.Path.Combine(App.MyApplication.DirPhoto, sList[ii].ToString())))
                            {
                                System.IO.StreamReader sr = null;
                                try
                                {
                                    // A failure to open leaves sr null, which leads to deleting
                                    // the file below.
                                    sr = new System.IO.StreamReader(System.IO.Path.Combine(App.MyApplication.DirPhoto, sList[ii].ToString()));
                                }
                                catch
                                {
                                    sr = null;
                                }
                                if (sr != null)
                                {
                                    bool bFileLocked = false;
                                    // Each pass reads one line in the condition and another
                                    // inside; a mismatch between the two, or an exception (such as
                                    // Equals on a null second line at end of file), sets
                                    // bFileLocked and ends the loop.
                                    while ((sriga = sr.ReadLine()) != null && bFileLocked == false)
                                    {
                                        try
                                        {
                                            //'Tento di aprire il file
                                            bFileLocked = !sr.ReadLine().Equals(sriga);
                                        }
                                        catch
                                        {
                                            bFileLocked = true;
                                        }
                                    }
                                    // The reader is closed before the file is reopened as sr1, so
                                    // the two readers never hold the file at once.
                                    sr.Close();
                                    sr.Dispose();
                                }
                                else
                                {
                                    //Errore apertura lo cancello e riprovo al prossimo giro
                                    try
                                    {
                                        // A file that cannot be opened is deleted, ignoring delete
                                        // errors, and the loop moves to the next list entry.
                                        System.IO.File.Delete(System.IO.Path.Combine(App.MyApplication.DirPhoto, sList[ii].ToString()));
                                    }
                                    catch { };
                                    continue;
                                }
                                // Each line of the index is handled in turn until end of file, an
                                // empty line or a failed reconnection.
                                System.IO.StreamReader sr1 = new System.IO.StreamReader(System.IO.Path.Combine(App.MyApplication.DirPhoto , sList[ii].ToString()));
                                // bfinefile is shared with the for loop: once a reconnection run
                                // fails, both this loop and the outer loop stop.
                                while (bfinefile == false)
                                {
                                    try
                                    {
                                        sriga = sr1.ReadLine();
                                        if (sriga != null && sriga.Length > 0)
                                        {
                                            string smykey;
                                            // The first character selects the action and the rest
                                            // of the line is the remote path; for example a line
                                            // "Nimg.100k.jpg" downloads img.100k.jpg into
                                            // DirPhoto.
                                            if (sriga.Substring(0, 1).ToString().ToUpper() == "N")
                                            {
                                                string sdirdest = App.MyApplication.DirPhoto;
                                                smykey = System.IO.Path.Combine(App.MyApplication.DirPhoto, sriga.Substring(1, sriga.Length - 1));
                                                // Any path containing LOCANDINA, in any case, is
                                                // saved under DirApplication/locandine instead of
                                                // DirPhoto.
                                                if (smykey.ToUpper().IndexOf("LOCANDINA")>=0)
                                                {
                                                    sdirdest = System.IO.Path.Combine(App.MyApplication.DirApplication, "locandine");
                                                    smykey = System.IO.Path.Combine(App.MyApplication.DirApplication, "locandine", sriga.Substring(1, sriga.Length - 1));
                                                }
                                                // A destination outside its target folder is skipped
                                                // and the next index line is read.
                                                if (!IsInsideFolder(sdirdest, smykey))
                                                {
                                                    continue;
                                                }
                                                try
                                                {
                                                    // A previous download failed and its reconnection
                                                    // did not finish, so the connection is rebuilt
                                                    // before this download.
                                                    if (bRiprova == true)
                                                    {
                                                        icconta = 16;
                                                        while (bRiprova == true && icconta != 0)
                                                        {
                                                            if (ftp != null)
                                                            {
                                                                try
                                                                {
                                                                    ftp.Disconnect();
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                // The old connection is disposed and nulled so
                                                                // Riconnetti sets up a new one through the ref
                                                                // argument.
                                                                ftp.Dispose();
                                                                ftp = null;
                                                                System.Threading.Thread.Sleep(1000);
                                                            }
                                                            SetTextLog("Riconnessione al server in corso...\n", true).Wait();
                                                            FieldCustomer.General.Cl_Trasmission.Riconnetti(ref sprefisso, false, ref ftp, true);
                                                            // Retry continues while the new connection is either
                                                            // not connected or not authenticated.
                                                            bRiprova = !ftp.IsConnected || !ftp.IsAuthenticated;
                                                            icconta -= 1;
                                                            if (bRiprova == true)
                                                            {
                                                                if (icconta != 0)
                                                                {
                                                                    SetTextLog("Errore di riconnessione, attendere...\n", true).Wait();
                                                                }
                                                                else
                                                                {
                                                                    // After 16 failed attempts the whole sync of index
                                                                    // files stops.
                                                                    bfinefile = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                    // This break leaves the line loop; the for loop then
                                                    // stops on bfinefile at its next pass.
                                                    if (bfinefile == true)
                                                    {
                                                        //Errore di riconnessione
                                                        break;
                                                    }
                                                    // Downloads the remote path to the local target
                                                    // computed above.
                                                    ftp.GetFile(sriga.Substring(1, sriga.Length - 1), smykey);

                                                    // Only files whose name contains ".100k." or
                                                    // LOCANDINA are recorded in the database; other
                                                    // downloads are stored on disk only.
                                                    if (sriga.IndexOf(".100k.") >= 0 || sriga.ToUpper().IndexOf("LOCANDINA") >= 0)
                                                    {
                                                        App.myDB.insert_Foto_articoli(sriga.Substring(1, sriga.Length - 1), sriga.Substring(1, sriga.Length - 1), false);
                                                    }

                                                    SetTextLog("Ricevuto file   ..." + sriga.Substring(1, sriga.Length - 1) + "\n", true).Wait();

                                                }
                                                catch (Exception erri)
                                                {
                                                    // A failed download starts a reconnection run right
                                                    // away and then retries this one file once.
                                                    bRiprova = true;
                                                    SetTextLog("Errore download file " + sriga.Substring(1, sriga.Length - 1)+"\n", false).Wait();
                                                    SetTextLog("Attendere per la riconnessione ...\n", true).Wait();
                                                    // The counter is reset so every failure gets a full
                                                    // set of 16 attempts.
                                                    icconta = 16;
                                                    while (bRiprova == true && icconta != 0)
                                                    {
                                                        if (ftp != null)
                                                        {
                                                            try
                                                            {
                                                                ftp.Disconnect();
                                                            }
                                                            catch
                                                            {

                                                            }

                                                            ftp.Dispose();
                                                            ftp = null;
                                                            System.Threading.Thread.Sleep(1000);
                                                        }
                                                        SetTextLog("Riconnessione al server in corso...\n", true).Wait();
                                                        FieldCustomer.General.Cl_Trasmission.Riconnetti(ref sprefisso, false, ref ftp, true);
                                                        bRiprova = !ftp.IsConnected || !ftp.IsAuthenticated;
                                                        icconta -= 1;
                                                        // On a good reconnection the file is downloaded
                                                        // again; the continue that follows re-checks the
                                                        // loop condition, which is now false, so the next
                                                        // index line is read whether the retry worked or
                                                        // not.
                                                        if (bRiprova == false)
                                                        {
                                                            try
                                                            {
                                                                ftp.GetFile(sriga.Substring(1, sriga.Length - 1), smykey);

                                                                if (sriga.IndexOf(".100k.") >= 0 || sriga.ToUpper().IndexOf("LOCANDINA")>=0)
                                                                {
                                                                    App.myDB.insert_Foto_articoli(sriga.Substring(1, sriga.Length - 1), sriga.Substring(1, sriga.Length - 1), false);
                                                                }

                                                                SetTextLog("Ricevuto file   ..." + sriga.Substring(1, sriga.Length - 1) + "\n", true).Wait();
                                                                continue;
                                                            }
                                                            catch (Exception erri3)
                                                            {
                                                                continue;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Reconnection failed, so the whole sync of index
                                                            // files stops.
                                                            bfinefile = true;
                                                        }

                                                    }
                                                }
                                            }
                                            else if (sriga.Substring(0, 1).ToString().ToUpper() == "D")
                                            {
                                                // Deletion is limited to paths that stay inside
                                                // DirPhoto and files that exist; the database entry
                                                // is updated with its delete flag even when nothing
                                                // was deleted.
                                                if (IsInsideFolder(App.MyApplication.DirPhoto, System.IO.Path.Combine(App.MyApplication.DirPhoto, sriga.Substring(1, sriga.Length - 1))) && System.IO.File.Exists(System.IO.Path.Combine(App.MyApplication.DirPhoto, sriga.Substring(1, sriga.Length - 1))))
                                                {
                                                    System.IO.File.Delete(System.IO.Path.Combine(App.MyApplication.DirPhoto, sriga.Substring(1, sriga.Length - 1)));
                                                }
                                                App.myDB.insert_Foto_articoli(sriga.Substring(1, sriga.Length - 1), "", true);
                                            }
                                        }
                                        else
                                        {
                                            // An empty line or end of file ends this index file.
                                            break;
                                        }
                                    }
                                    catch (Exception errimain)
                                    {
                                        // Errors on a single line are kept in smsg and the loop
                                        // goes on to the next line.
                                        smsg = errimain.Message;
                                    }
                                }
                                // The index reader is closed after its lines are processed; it is
                                // not disposed here.
                                sr1.Close();
                                // The update date moves only when the file was fully processed:
                                // the database gets the current time, while memory gets the file
                                // timestamp, so later files are compared with it.
                                if (bfinefile == false)
                                {
                                    App.myDB.Aggiorna_Data_AggiornaMento_Catalogo(DateTime.Now, false);
                                    App.MyApplication.MyParametry.Data_Aggiornamento_Catalogo = dtdatafilezip;
                                }
                            }
                        }
                    }
                    // The connection is closed only when index files were processed; on the other
                    // branches it is left as it is.
                    if (ftp != null)
                    {
                        ftp.Disconnect();
                        ftp.Dispose();
                        ftp = null;
                    }
                    // No file newer than the last update means nothing is rebuilt.
                    if (icIndice == 0)
                    {
                        SetTextLog("Nessun aggiornamento da effettuare\n", false).Wait();
                    }
                    else
                    {
                        SetTextLog("Elaborazione in corso\n", false).Wait();
                        // After changes, the in-memory product list is rebuilt so it uses the
                        // newly recorded photos.
                        App.MyApplication.List_Tuttiprodotti = App.myDB.Ricerca_Tutti_Prodotti(App.MyApplication.MyParametry.Cliente_Codice_Fittizio, App.MyApplication.CodiceGamma, App.MyApplication.CodiceListinoSpeciale, App.MyApplication.CodiceListinoRiferimento, App.MyApplication.CodiceScontoSpeciale, App.MyApplication.CodiceSconto, App.MyApplication.ListinoCauzioni).Result;
                    }
                    SetTextLog("Sincronizzazione immagini terminata \n", false).Wait();
                }
                else
                {
                    // With an empty list, whatever SincronizzaCatalogo returned in sprefisso is
                    // logged.
                    SetTextLog(sprefisso + "\n", false).Wait();
                }
            }
            // Removes zero-length files from the top level of DirPhoto, such as those left by
            // interrupted downloads; subfolders are not scanned.
            Apdate_Stand_by(true);
            if (System.IO.Directory.Exists(App.MyApplication.DirPhoto))
            {
                string[] files = System.IO.Directory.GetFiles(App.MyApplication.DirPhoto, "*.*");
                if (files.Length != 0)
                {
                    foreach (string s in files)
                    {
                        System.IO.FileInfo fi = new System.IO.FileInfo(s);
                        if (fi.Length == 0)
                        {
                            System.IO.File.Delete(fi.FullName);
                        }
                        fi = null;
                    }
                }
            }
            // End of the sync: stand-by off, and an automatic run closes the page.
            Apdate_Stand_by(false);
            if (Update_Now)
            {
                CloseWindow();
            }
        }
        /// <summary>
        /// Main exchange, run on a worker thread: checks the connection, refreshes the app
        /// configuration, calls Cl_Trasmission.Trasmetti and Ricevi, unpacks and imports received
        /// files, then starts the next phase on another thread.
        /// </summary>
        void StartTrasmission()
        {
            SetTextLog("Connessione in corso...", true).Wait();
            string sdirapplication = App.MyApplication.DirApplication;
            // The tx folder must exist before the path below, which points inside it, is built.
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(sdirapplication, "tx")))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sdirapplication, "tx"));
            }
            // The path is built here but not read later in this method.
            string sordine = System.IO.Path.Combine(sdirapplication, "tx", "age" + App.MyApplication.MyParametry.TERMINALE + ".000");
            string smsg = "";
            bool bemail = false;
            bool BDoppioVocalectrasm = false;
            bool bInvioAncheSenzaData = true;
            // A null customer code is turned into an empty string so the file names built from it
            // below do not contain null.
            App.MyApplication.MyParametry.Cliente_Codice_Fittizio = App.MyApplication.MyParametry.Cliente_Codice_Fittizio == null ? "" : App.MyApplication.MyParametry.Cliente_Codice_Fittizio;
            // A failed connection test shows a popup and ends the exchange before anything is
            // sent.
            if (!FieldCustomer.General.Cl_Trasmission.Test_Trasm())
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Message_Popup("Errore di connessione");
                });
                return;
            }
            // For a page not yet initialized, the customer configuration is required: if
            // MyParametryCustomer is still null after import, the run stops with the returned
            // message.
            if (!App.MyApplication.MyParametry.Inizializzato)
            {
                string smsg2 = "";
                // On success the received file rx/appcustomer_<customer code>.000 is imported and
                // the parameters are checked again.
                if (FieldCustomer.General.Cl_Trasmission.RiceviConfigurazioneApp_Customer(bemail, ref smsg2))
                {
                    App.myDB.ImportaConfigurazioneAppCustomer(System.IO.Path.Combine(sdirapplication, "rx", "appcustomer_" + App.MyApplication.MyParametry.Cliente_Codice_Fittizio + ".000"));
                    App.myDB.Verifica_Parametri();
                    if (App.MyApplication.MyParametryCustomer == null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Message_Popup(smsg2);
                        });
                        return;
                    }
                }
                else
                {
                    // A failed receive only shows a message when one was returned, and the
                    // exchange goes on.
                    if (smsg2 != "")
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            Message_Popup(smsg2);
                        });

                    }
                }
            }
            else
            {
                // Once initialized, the configuration is refreshed on a best-effort basis and a
                // failure is ignored.
                string smsg2 = "";
                if (FieldCustomer.General.Cl_Trasmission.RiceviConfigurazioneApp_Customer(bemail, ref smsg2))
                {
                    App.myDB.ImportaConfigurazioneAppCustomer(System.IO.Path.Combine(sdirapplication, "rx", "appcustomer_" + App.MyApplication.MyParametry.Cliente_Codice_Fittizio + ".000"));
                    App.myDB.Verifica_Parametri();
                }
            }

            // The locandine folder must exist before the catalogue sync saves LOCANDINA files
            // there.
            if (!System.IO.Directory.Exists(System.IO.Path.Combine(sdirapplication, "locandine")))
            {
                System.IO.Directory.CreateDirectory(System.IO.Path.Combine(sdirapplication, "locandine"));
            }

            // Everything that follows runs only when Trasmetti returns true; otherwise the method
            // ends with no further log line.
            if (FieldCustomer.General.Cl_Trasmission.Trasmetti(ref smsg, bemail, false, BDoppioVocalectrasm, false, bInvioAncheSenzaData, ""))
            {
                SetTextLog("Connesso", false).Wait();
                SetTextLog("Trasmessi ordini...", false).Wait();

                bool bConfermaRiceve = false;
                bool bDatiRicevuti = false;
                bool bElencoFtp = false;

                // Ricevi sets bConfirmaRiceve and bDatiRicevuti by reference; only bDatiRicevuti
                // is used afterwards.
                FieldCustomer.General.Cl_Trasmission.Ricevi(ref smsg, bemail, ref bConfermaRiceve, ref bDatiRicevuti, App.MyApplication.MyParametry.Invia_Logo,false);
                SetTextLog("Ricezione aggiornamenti in corso...", false).Wait();

                if (bDatiRicevuti == true)
                {
                    // The update package is named sede<terminal>.000 or, with Gestione_Customer,
                    // txcustomer.<terminal>.
                    string sile = "sede" + App.MyApplication.MyParametry.TERMINALE + ".000";
                    if(App.MyApplication.Gestione_Customer)
                    {
                        sile = "txcustomer." + App.MyApplication.MyParametry.TERMINALE;
                    }
                    
                    if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", sile)))
                    {
                        SetTextLog("Ricevuti aggiornamenti...", false).Wait();

                        // A positive return from DecomprimiFile on either package sets bElencoFtp,
                        // which sends the run to P_Importa instead of the web service or
                        // catalogue.
                        if (FieldCustomer.General.Cl_Trasmission.DecomprimiFile(System.IO.Path.Combine(sdirapplication, "rx"), sile) > 0)
                        {
                            bElencoFtp = true;
                        }
                        // A second per-customer package, listapptx.<customer code>, is unpacked
                        // when present.
                        if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", "listapptx." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio)))
                        {
                            if (FieldCustomer.General.Cl_Trasmission.DecomprimiFile(System.IO.Path.Combine(sdirapplication, "rx"), "listapptx." + App.MyApplication.MyParametry.Cliente_Codice_Fittizio) > 0)
                            {
                                bElencoFtp = true;
                            }
                        }
                    }
                }
                else
                {
                    SetTextLog("Non ci sono aggiornamenti da ricevere.", false).Wait();
                }
                // The order-confirmation package is always unpacked when present, but its contents
                // are imported only if no update package was received and Prinorio is off.
                if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", "siaordini_z." + App.MyApplication.MyParametry.TERMINALE)))
                {
                    if (FieldCustomer.General.Cl_Trasmission.DecomprimiFile(System.IO.Path.Combine(sdirapplication, "rx"), "siaordini_z." + App.MyApplication.MyParametry.TERMINALE) > 0)
                    {
                        // Each import below opens the file, passes the reader to Importa_File_
                        // with its table name, then closes and deletes the file so it is not
                        // imported twice.
                        if (bDatiRicevuti == false && !App.MyApplication.Prinorio)
                        {
                            SetTextLog("Importazione conferme ordini...", false).Wait();
                            App.myDB.Importa_Conferme_Ordini(System.IO.Path.Combine(sdirapplication, "rx", "SIAORDINI." + App.MyApplication.MyParametry.TERMINALE));

                            // Upper- and lower-case SIAART names are checked separately; on a
                            // case-sensitive file system both can exist and both are imported.
                            if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", "SIAART." + App.MyApplication.MyParametry.TERMINALE)))
                            {
                                System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.Path.Combine(sdirapplication, "rx", "SIAART." + App.MyApplication.MyParametry.TERMINALE));
                                int ikriga = 0;
                                App.myDB.Importa_File_(sr, "SIAART", "", ref ikriga);
                                if (sr != null)
                                {
                                    //'Chiudo
                                    sr.Close();
                                    sr.Dispose();
                                    System.IO.File.Delete(System.IO.Path.Combine(sdirapplication, "rx", "SIAART." + App.MyApplication.MyParametry.TERMINALE));
                                }
                            }
                            if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", "siaart." + App.MyApplication.MyParametry.TERMINALE)))
                            {
                                System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.Path.Combine(sdirapplication, "rx", "siaart." + App.MyApplication.MyParametry.TERMINALE));
                                int ikriga = 0;
                                App.myDB.Importa_File_(sr, "SIAART", "", ref ikriga);
                                if (sr != null)
                                {
                                    //'Chiudo
                                    sr.Close();
                                    sr.Dispose();
                                    System.IO.File.Delete(System.IO.Path.Combine(sdirapplication, "rx", "siaart." + App.MyApplication.MyParametry.TERMINALE));
                                }
                            }
                            // GARSATO and SIAGIATAGLIE go through the same open, import, delete
                            // steps under their own table names.
                            if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", "GARSATO." + App.MyApplication.MyParametry.TERMINALE)))
                            {
                                SetTextLog("Importazione disponibilità prodotti...", false).Wait();
                                System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.Path.Combine(sdirapplication, "rx", "GARSATO." + App.MyApplication.MyParametry.TERMINALE));
                                int ikriga = 0;
                                App.myDB.Importa_File_(sr, "GARSATO", "", ref ikriga);
                                if (sr != null)
                                {
                                    //'Chiudo
                                    sr.Close();
                                    sr.Dispose();
                                    System.IO.File.Delete(System.IO.Path.Combine(sdirapplication, "rx", "GARSATO." + App.MyApplication.MyParametry.TERMINALE));
                                }
                            }
                            if (System.IO.File.Exists(System.IO.Path.Combine(sdirapplication, "rx", "SIAGIATAGLIE." + App.MyApplication.MyParametry.TERMINALE)))
                            {
                                SetTextLog("Importazione disponibilità prodotti...", false).Wait();
                                System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.Path.Combine(sdirapplication, "rx", "SIAGIATAGLIE." + App.MyApplication.MyParametry.TERMINALE));
                                int ikriga = 0;
                                App.myDB.Importa_File_(sr, "SIAGIATAGLIE", "", ref ikriga);
                                if (sr != null)
                                {
                                    //'Chiudo
                                    sr.Close();
                                    sr.Dispose();
                                    System.IO.File.Delete(System.IO.Path.Combine(sdirapplication, "rx", "SIAGIATAGLIE." + App.MyApplication.MyParametry.TERMINALE));
                                }
                            }

                        }
                    }
                }
                else
                {
                    SetTextLog("Nessun dato da ricevere", false).Wait();
                }

                // Without a web-server address the log shows the end of the connection here, as no
                // web-service phase follows.
                if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "")
                {
                    SetTextLog("Fine connessione  ...", false).Wait();
                }

                // The next phase is chosen in order: P_Importa if a package was unpacked, else the
                // web-service transfer if an address is set, else the catalogue sync on automatic
                // runs only.
                if (bElencoFtp == true)
                {
                    System.Threading.Thread m_Thread;
                    m_Thread = new System.Threading.Thread(P_Importa);
                    m_Thread.Start();

                }
                else
                {
                    if (App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER != "")
                    {
                        System.Threading.Thread m_Thread;
                        m_Thread = new System.Threading.Thread(Trasmetti_WebService_SQL);
                        m_Thread.Start();
                    }
                    else
                    {
                        if (Update_Now)
                        {
                            System.Threading.Thread m_Thread;
                            m_Thread = new System.Threading.Thread(StartTrasmission_Catalogo);
                            m_Thread.Start();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shows smessage in the confirmation popup whose buttons lead to Confirm_TrasmClicked or
        /// NoConfirm_Clicked.
        /// </summary>
        void Message_PopupNoTrasm(string smessage)
        {
            var dataTemplate = new DataTemplate(() =>
            {
                // Creating label
                var popupContent = new Label();
                popupContent.HeightRequest = 300;
                popupContent.WidthRequest = 360;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.BackgroundColor = Color.White;
                popupContent.TextColor = Color.FromHex("#484343");
                popupContent.Padding = new Thickness(10, 10, 10, 10);
                popupContent.Text = smessage;
                popupMessage.PopupView.HeightRequest = 230;
                popupMessage.PopupView.HeaderTitle = "Attenzione";
                return popupContent;
            });

            // Setting content template for the PopupView.
            popupMessageConfirmTrasm.PopupView.ContentTemplate = dataTemplate;
            popupMessageConfirmTrasm.PopupView.BackgroundColor = Color.White;
            popupMessageConfirmTrasm.IsOpen = true;
        }

        /// <summary>
        /// Entry point from the confirm button and from automatic runs: checks the customer code
        /// and, when Blocca_APIDISPO is set, product stock before starting StartTrasmission on a
        /// new thread.
        /// </summary>
        void Confirm_Clicked(object sender, EventArgs e)
        {
            // An empty customer code stops the run, because the file names used during the
            // exchange are built from it.
            if (App.MyApplication.MyParametry.Cliente_Codice_Fittizio == "")
            {
                Message_Popup("Attenzione non é stato specificato il codice cliente nei parametri");
                return;
            }
            if (App.MyApplication.MyParametry.Blocca_APIDISPO)
            {
                int IconteggioQta = 0;
                SetTextLog("Verifica disponibilità prodotti...", true).Wait();
                // Verifica_Giacenze returns the number of blocked orders, converted to int; for
                // example 3 makes the popup report three orders and wait for the user.
                IconteggioQta = Convert.ToInt32(FieldCustomer.General.Cl_Trasmission.Verifica_Giacenze(null, false));
                // With blocked orders the thread is not started here; Confirm_TrasmClicked starts
                // it if the user accepts.
                if (IconteggioQta > 0)
                {
                    Message_PopupNoTrasm("Attenzione " + IconteggioQta.ToString() + " ordini sono stati bloccati perché alcuni prodotti non sono disponibili, questi ordini non erranno trasmessi . Si vuole procedere ugualmente ?");
                    return;
                }
            }


            // The exchange runs off the UI thread, so all its UI changes go through the
            // main-thread helpers.
            System.Threading.Thread m_Thread;
            m_Thread = new System.Threading.Thread(StartTrasmission);
            m_Thread.Start();
        }
        /// <summary>
        /// Starts the catalogue image sync alone, after the same customer-code check.
        /// </summary>
        void Confirm_Clicked_Catalogo(object sender, EventArgs e)
        {
            if (App.MyApplication.MyParametry.Cliente_Codice_Fittizio == "")
            {
                Message_Popup("Attenzione non é stato specificato il codice cliente nei parametri");
                return;
            }
            System.Threading.Thread m_Thread;
            m_Thread = new System.Threading.Thread(StartTrasmission_Catalogo);
            m_Thread.Start();
        }
        /// <summary>
        /// Closes the generic message popup.
        /// </summary>
        void SfButton_ClosePopup(object sender, EventArgs e)
        {
            popupMessage.IsOpen = false;
        }
        /// <summary>
        /// Sets the status of the timeline step at index position on the main thread; the step
        /// views are reached by index in the timeline's children.
        /// </summary>
        private async Task SetState(int position, Syncfusion.XForms.ProgressBar.StepStatus status)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                (timelineimport.Children[position] as Syncfusion.XForms.ProgressBar.StepView).Status = status;
            });
        }
        /// <summary>
        /// Switches the UI between import mode (enabled false) and idle mode (enabled true); the
        /// confirm button follows enabled, so it stays off while an import runs.
        /// </summary>
        private async Task Reset(bool web_service, bool enabled)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                btnconferma.IsEnabled = enabled;
                // Import mode: all step views reset to NotStarted, border hidden, indeterminate
                // progress bar and timeline shown.
                if (enabled == false)
                {
                    txtlog.Text = txtlog.Text + "\nInizio importazione dati ...";
                    foreach (Syncfusion.XForms.ProgressBar.StepView timeline in timelineimport.Children)
                    {
                        timeline.Status = Syncfusion.XForms.ProgressBar.StepStatus.NotStarted;
                    }
                    fxborder.IsVisible = false;
                    progressbar.IsIndeterminate = true;
                    progressbar.IsVisible = true;
                    // enabled is false in this branch, so the import grid is always shown here.
                    grdimportazione.IsVisible = !enabled;
                    timelineimport.IsVisible = true;
                }
                else
                {
                    txtlog.Text = txtlog.Text + "\nOperazione terminata...";
                    progressbar.IsIndeterminate = false;
                    progressbar.IsVisible = false;
                    timelineimport.IsVisible = false;
                    fxborder.IsVisible = true;
                }

            });
        }
        /// <summary>
        /// Tells whether spath resolves to a location inside sbase; any exception from path
        /// handling counts as outside.
        /// </summary>
        private static bool IsInsideFolder(string sbase, string spath)
        {
            try
            {
                // An empty or null base means the current directory; both paths are made absolute
                // so ".." parts are resolved before comparing.
                string sroot = System.IO.Path.GetFullPath(string.IsNullOrEmpty(sbase) ? "." : sbase);
                // The trailing separator stops a sibling folder matching: with base /data/photo
                // the root becomes /data/photo/, so /data/photo2/a.jpg fails the check.
                if (!sroot.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    sroot += System.IO.Path.DirectorySeparatorChar;
                }
                string sfull = System.IO.Path.GetFullPath(spath);
                // Ordinal comparison is case-sensitive; for example /data/photo/../x.jpg resolves
                // to /data/x.jpg and returns false.
                return sfull.StartsWith(sroot, StringComparison.Ordinal);
            }
            catch
            {
                // An invalid path is treated as outside the folder.
                return false;
            }
        }
        /// <summary>
        /// Extracts the eight characters after the first underscore of a file name and converts
        /// them with GetDateValue.
        /// </summary>
        private string F_DataStorico(string snomefile)
        {
            string sd = "";
            try
            {
                // With no underscore IndexOf returns -1, so the slice starts at 0; for example
                // abc_12345678.txt gives 12345678.
                sd = snomefile.Substring(snomefile.IndexOf("_") + 1, 8);
                sd = App.myDB.GetDateValue(sd.Trim(), false);
            }
            catch
            {
            }
            // On an exception the result is empty, or the raw eight characters when only
            // GetDateValue failed.
            return sd;
        }
    }
}
