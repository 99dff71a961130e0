/*
 * Sends locally collected goods data to the server from one screen and shows progress while it
 * does so. The catalog button and the Si button of the confirmation popup both lead to one of two
 * upload routines. InsertDBSqlite sends every VenduProduct record, its photo and a print report.
 * InsertCatalago sends conservation products one at a time and then runs a full SyncOrchestrator
 * synchronization. The shared flag GlobalSettings.fAinserimentoDBVendu is true while
 * InsertDBSqlite runs, and both click handlers return at once while it is set.
 */
using FieldCustomer.Converters;
using FieldCustomer.MyClasses;
using FieldCustomer.Resources.Strings;
using Rebex.IO;
using Rebex.Net;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class Trasmissione : ContentPage
    {
        public Trasmissione()
        {
            InitializeComponent ();

            // Footers are assigned before any popup opens, so each popup has its buttons the first
            // time it is shown.
            popupMessage.PopupView.FooterTemplate = FooterChiudiTemplate();
            popupMessageConfirmTrasm.PopupView.FooterTemplate = FooterConfermaTemplate();
          
            btncatalogo.Clicked += Btncatalogo_Clicked;

            btnconferma.Clicked += Btnconferma_Clicked;

        }

        //footer popup messaggio: pulsante chiudi
        private DataTemplate FooterChiudiTemplate()
        {
            // The factory runs whenever the popup builds its footer, so each build creates a fresh
            // button with its own handler subscription.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(0, 5, 0, 5)
                };

                var btnchiudi = CreaBottonePopup("Chiudi");
                btnchiudi.Clicked += SfButton_ClosePopup;
                layout.Children.Add(btnchiudi);

                return layout;
            });
        }

        //footer popup conferma trasmissione: pulsanti No / Si
        private DataTemplate FooterConfermaTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 5, 0, 5)
                };

                // No only closes the confirmation popup, while Si starts the transfer through
                // Confirm_TrasmClicked.
                var btnno = CreaBottonePopup(" No ");
                btnno.Clicked += NoConfirm_Clicked;
                layout.Children.Add(btnno);

                var btnsi = CreaBottonePopup("Si");
                btnsi.Clicked += Confirm_TrasmClicked;
                layout.Children.Add(btnsi);

                return layout;
            });
        }

        /// <summary>
        /// Builds a popup button 120 units wide with a corner radius of 10 on every side; font and
        /// style are dynamic resources, so they follow whatever the Montserrat-SemiBold and
        /// SfGradientButtonStyle keys hold at runtime.
        /// </summary>
        private Syncfusion.XForms.Buttons.SfButton CreaBottonePopup(string testo)
        {
            var bottone = new Syncfusion.XForms.Buttons.SfButton
            {
                WidthRequest = 120,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            bottone.SetValue(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, new Thickness(10));
            bottone.SetDynamicResource(Syncfusion.XForms.Buttons.SfButton.FontFamilyProperty, "Montserrat-SemiBold");
            bottone.SetDynamicResource(VisualElement.StyleProperty, "SfGradientButtonStyle");
            bottone.Text = testo;

            return bottone;
        }


        /// <summary>
        /// Returns immediately while InsertDBSqlite is running, because that method keeps
        /// fAinserimentoDBVendu true until it finishes.
        /// </summary>
        async private void Btncatalogo_Clicked(object sender, EventArgs e)
        {
            //blocco inserimento corsia durante inserimento.
            if (GlobalSettings.fAinserimentoDBVendu)
                return;

            // Drops the first timeline step before uploading, and the timeline is rebuilt from
            // caricatimeline afterwards; RemoveAt(0) needs at least one step in Steps.
            timelineimport.Steps.RemoveAt(0);
            // InsertDBSqlite captures this already-false state and restores it, so it is this
            // method that re-enables the button at the end.
            btncatalogo.IsEnabled = false;
            await InsertDBSqlite();

            //ricarica timeline
            timelineimport.ItemsSource = caricatimeline();
            timelineimport.IndicatorPosition = Syncfusion.XForms.ProgressBar.TimelineItem.BelowLine;

            // After the first run the caption becomes Invia dati, and the button is re-enabled
            // whatever the result, since InsertDBSqlite handles its own failures.
            btncatalogo.Text = "Invia dati";
            btncatalogo.IsEnabled = true;
        }


        /// <summary>
        /// Set when InsertCatalago starts and read by OnDisappearing; it keeps its default value if
        /// no catalog upload has run.
        /// </summary>
        DateTime startTime;
        SyncOrchestrator syncOrchestrator;
        /// <summary>
        /// Each send returns a string array whose first element is OK on success; otherwise
        /// elements 0 to 2 become the alert title, message and button text, and the upload stops at
        /// that record.
        /// </summary>
        async Task InsertCatalago()
        {
            try
            {

                grdimportazione.IsVisible = false;
                progressbar.IsVisible = true;

                var beniconservazioneProduct = GlobalSettings.ConservazioneProductTableHelper.Read();

                // Fixed before the loop, so percentages are measured against the starting count
                // even as successful items are removed from the list.
                var totalSteps = beniconservazioneProduct.Count;

                //tempo
                startTime = DateTime.UtcNow;
                
                int progressbarvalue = 0;

                // Iterating a ToList copy lets the loop remove sent items from the original list
                // without breaking the enumeration.
                foreach (var item in beniconservazioneProduct.ToList())
                {
                    var senddata = await SyncOrchestrator.SendBeniConservazioneResults(item);

                    // On success, any id whose string starts with 1d also gets its render products
                    // and planogram sent, both read through LeggiCsvRender by _idLocale;
                    // Substring(0, 2) needs an id of at least two characters.
                    if (senddata[0] == "OK")
                    {
                        //se espositore fatto render + plano con D
                        if (item._id.ToString().Substring(0, 2) == "1d")
                        {
                            //espositore
                            var r = await SyncOrchestrator.SendC1Results(LeggiCsvRender.ProdottiRender(item._idLocale), item._idLocale);

                            var pr = await SyncOrchestrator.SendPianograma(LeggiCsvRender.Pianogramma(item._idLocale), item._idLocale, item._idArchivioCampiElementi);
                            
                        }

                        //doneitem
                        progressbarvalue = progressbarvalue + 1;
                        // Integer percentage: with 3 items the successes give 1*100/3 = 33, then
                        // 66, then 100, and the clamp keeps the value at 100 or below; the
                        // division runs only inside the loop, so totalSteps is non-zero here.
                        var doneitem = progressbarvalue * 100 / totalSteps;

                        if (doneitem > 100)
                            doneitem = 100;

                        progressbar.Progress = doneitem;

                        //cancella catalogo
                        beniconservazioneProduct.Remove(item);
                    }
                    else
                    {
                        //messaggio di errore
                        await DisplayAlert(senddata[0].ToString(), senddata[1].ToString(), senddata[2].ToString());
                        // Items already sent stay removed, later items are not attempted and the
                        // final synchronization is skipped.
                        progressbar.Progress = 0;
                        grdimportazione.IsVisible = true;
                        progressbar.IsVisible = false;

                        return;
                    }

                    // A 50 ms pause between records.
                    await Task.Delay(50);
                }

                // Runs only after every record was sent; the static SyncOrchestrator.fErrore then
                // decides whether the success alert appears.
                syncOrchestrator = new SyncOrchestrator();
                await syncOrchestrator.SynchronizeAsync();
                
                
                progressbar.Progress = 0;

                grdimportazione.IsVisible = true;
                progressbar.IsVisible = false;

                if (SyncOrchestrator.fErrore)
                    return;

                await DisplayAlert("Sincronizzata", "", "Ok");

            }
            catch (Exception ex)
            {
                // Shows the full exception text, then restores the same UI state as the
                // send-failure branch.
                await DisplayAlert("ERRORE#", ex.ToString(), "Cancel");

                progressbar.Progress = 0;
                grdimportazione.IsVisible = true;
                progressbar.IsVisible = false;
            }


        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Logs the seconds since the last catalog upload started; if none has run, startTime
            // is DateTime's default and the figure is very large.
            Console.WriteLine($"OnDisappearing: {(DateTime.UtcNow - startTime).TotalSeconds}");
            base.OnDisappearing();
        }




        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            // Re-applied on every size change, taking the radius from the Cornerfloat resource.
            fxborder.SetDynamicResource(Syncfusion.XForms.Border.SfBorder.CornerRadiusProperty, "Cornerfloat");

            // Portrait only when height exceeds width; a square page takes the landscape branch.
            if (height > width)
            {
                timelineimport.Orientation = Syncfusion.XForms.ProgressBar.Orientation.Vertical;
                btncatalogo.Margin = new Thickness(20, 5, 20, 5);
                btnconferma.Margin = new Thickness(20, 5, 20, 5);

                // Leaves 20 units on each side, matching the button margins.
                fxborder.WidthRequest = width - 40;
                
            }
            else
            {
                timelineimport.Orientation = Syncfusion.XForms.ProgressBar.Orientation.Horizontal;
                btncatalogo.Margin = new Thickness(30, 5, 30, 5);
                btnconferma.Margin = new Thickness(30, 5, 30, 5);

                // Two thirds of the page width, rounded: 900 gives 600, and 1000 gives 666.67,
                // which rounds to 667.
                fxborder.WidthRequest = Convert.ToDouble(Math.Round(width / 1.5));

            }
        }


        public void SfButton_ClosePopup(object sender, EventArgs e)
        {
            this.popupMessageConfirmTrasm.IsOpen = false;
        }

        public void NoConfirm_Clicked(object sender, EventArgs e)
        {
            this.popupMessageConfirmTrasm.IsOpen = false;
        }

        /// <summary>
        /// Same busy guard as the catalog button, so a confirmation during a running local upload
        /// is ignored.
        /// </summary>
        public async void Confirm_TrasmClicked(object sender, EventArgs e)
        {
            //blocco inserimento corsia durante inserimento.
            if (GlobalSettings.fAinserimentoDBVendu)
                return;

            if (popupMessageConfirmTrasm.IsOpen)
                this.popupMessageConfirmTrasm.IsOpen = false;


            if (popupMessageConfirmTrasm.IsOpen)
            {
                this.popupMessageConfirmTrasm.IsOpen = false;
            }


            labelsenda.Text = "";

            // Cleared before the upload; InsertDBSqlite clears it again after a successful send.
            GlobalSettings.ImportoDatiFromServer = false; ;


            progressbar.IsVisible = true;
            // Controls are disabled during the upload and re-enabled below, because each upload
            // method catches its own exceptions; UsaDatiLocali chooses between them.
            btnconferma.IsEnabled = false;
            txtlog.IsEnabled = false;

            //invia dati bene
            if (GlobalSettings.UsaDatiLocali)

                await InsertDBSqlite();

            else
               await InsertCatalago();


            // labelsenda was emptied above, so the log box shows only text set during this run.
            txtlog.Text = labelsenda.Text;
            progressbar.IsVisible = false;
            btnconferma.IsEnabled = true;
            txtlog.IsEnabled = true;

        }



        //nuova opz passaggio dati in locale
        private async Task InsertDBSqlite()
        {
            // Every exit clears this flag: the send-failure branch does so before its return, and
            // the success and exception paths reach the last line.
            if (!GlobalSettings.fAinserimentoDBVendu)
                GlobalSettings.fAinserimentoDBVendu = true;

            try
            {
                int iErrore = 0;            

                // The entry state is restored on success and on send failure, while the exception
                // path always re-enables the button.
                Boolean fbtncatalogtoenabled = btncatalogo.IsEnabled;
            
                btncatalogo.IsEnabled = false;
              
                progressbar.IsVisible = true;

                //Lettura tutti i background
                var allvenduproduc = GlobalSettings.VenduProductTableHelper.Read();

                //creare elenco bene da stampare dopo invio dei dati   sennò var allvenduproduc = GlobalSettings.VenduProductTableHelper.Read(); si svuota
                var _beniStampa = allvenduproduc.GroupBy(s => s._idArchivioCampiElementi).Select(g => g.First()).ToList();

                // The deduplicated list keeps the first record per _idArchivioCampiElementi, so
                // five records over two archive ids give two entries; it goes to the quarantine
                // post before the per-record sends.
                GestioneFileAppLog.Log("Precaricamento dati ", "muleviscali", 3);   //3) 1 --> mes, 2 -->req, 3-->muleviscali, 4 --> trasmissione, 5 --> elenco trasmissione

                //******prima cancello records del desttop non inviabili perche idutente incongruente************

                GestioneFileAppLog.Log("Cancella dati ", "muleviscali", 3);   //3) 1 --> mes, 2 -->req, 3-->muleviscali, 4 --> trasmissione, 5 --> elenco trasmissione

                //cancella prodotti quarantena (id univoco)
                await GlobalSettings.RestClienti.PostDataQuerarantenaAsyncwithoutObject(GlobalSettings.CustomerStringId, GlobalSettings.idMacchina, _beniStampa);

                //voci varie
                foreach (var item in GlobalSettings.VenduProductTableHelper.Read())
                {
                    // The table is read again instead of reusing allvenduproduc; on OK the second
                    // element is parsed as an integer and added to iErrore before the record's
                    // photo is sent.
                    var senddata = await SyncOrchestrator.SendCatalagoSiac(item);

                    if (senddata[0] == "OK")
                    {
                        iErrore += Convert.ToInt32(senddata[1]);

                        //senda foto
                        await SyncOrchestrator.SendPhotoSiac(item);


                    }
                    else
                    {
                        // The first failure stops the loop and restores the UI and busy flag
                        // before returning, so the print report is not posted.
                        await Application.Current.MainPage.DisplayAlert(senddata[0].ToString(), senddata[1].ToString(), senddata[2].ToString());
                        progressbar.Progress = 0;
                        btncatalogo.IsEnabled = fbtncatalogtoenabled;
                        progressbar.IsVisible = false;
                        GlobalSettings.fAinserimentoDBVendu = false;
                        return;
                    }

                }


                //Rapportino di stampa all'interno di Fields
                GestioneFileAppLog.Log("Rapportino di stampa ", "muleviscali", 3);   //3) 1 --> mes, 2 -->req, 3-->muleviscali, 4 --> trasmissione, 5 --> elenco trasmissione

                //1 eliminata lettura bene stampati perche solo da quando riattivazione view stampa prodotti - farà primo run
                DataTable dtEliminati = new DataTable();

                //0
                DataTable dtStampati = new DataTable();

                // Both tables stay empty unless IDLocalita equals this value, and the print report
                // is posted either way.
                if (GlobalSettings.IDLocalita == 185)
                {
                    //1
                    dtEliminati = GlobalSettings.ElencoBeneStampaTableHelper.ReadEliminaStampaBene();

                    //0
                    dtStampati = GlobalSettings.ElencoBeneStampaTableHelper.ReadStampaBene();

                }

                GestioneFileAppLog.Log("Invio Stampa ", "muleviscali", 3);   //3) 1 --> mes, 2 -->req, 3-->muleviscali, 4 --> trasmissione, 5 --> elenco trasmissione

                await GlobalSettings.RestClienti.PostElaboraStampaBeni(dtStampati, dtEliminati, GlobalSettings.CustomerStringId, GlobalSettings.idMacchina);

                GestioneFileAppLog.Log("Fine Sincro  ", "muleviscali", 3);   //3 1) 1 --> mes, 2 -->req, 3-->muleviscali, 4 --> trasmissione, 5 --> elenco trasmissione

                //reset progress
                progressbar.Progress = 0;
                // Restores the state captured on entry, which stays false when called from the
                // catalog button.
                btncatalogo.IsEnabled = fbtncatalogtoenabled;
            
                progressbar.IsVisible = false;

                //stato migrazione true o false
                GlobalSettings.ImportoDatiFromServer = false;


                // Reached only when every record was sent and the print post completed without
                // throwing.
                await DisplayAlert("Sincronizzata", "", "Ok");

            }
            catch (Exception ex)
            {
                // Any exception lands here, including a non-numeric count from Convert.ToInt32;
                // the button is then re-enabled unconditionally and indeterminate mode is switched
                // off.
                await Application.Current.MainPage.DisplayAlert("Error", " err. invio datI  " + ex.Message, "OK");

                btncatalogo.IsEnabled = true;
                progressbar.IsIndeterminate = false;
                progressbar.IsVisible = false;
            }
           

            // The shared path for success and caught exceptions, which frees both click handlers
            // again.
            GlobalSettings.fAinserimentoDBVendu = false;

        }



    }
}
