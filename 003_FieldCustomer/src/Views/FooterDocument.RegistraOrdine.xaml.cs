/*
 * Drives the order footer: deleting, saving, stock-checking and transmitting the order currently
 * being built, then leaving the order screens. A save-and-send starts in Registra_Ord_Trasmetti,
 * which blocks repeat calls through InTrasm and starts a one-shot 100 ms timer. On elapse, the
 * work moves back to the UI thread and either checks stock first (P_Verifica_Giacenze) or goes
 * straight to P_ControllaRegistrazione. That step either opens the card payment page or saves the
 * order and starts transmission, whose WillStopEvent result arrives in WillSetClose. State shared
 * across these steps lives in the fields smsg, InTrasm, btnReg and mytimer.
 */
#region Namespaces

using FieldCustomer.Controls;
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion Namespaces

namespace FieldCustomer.Views
{
	public partial class FooterDocument : ContentPage
    {
        async void Cancella_Clicked(object sender, EventArgs args)
        {
            popupLayoutCancellaOrdine.IsOpen = false;
            // Before the order is discarded, each line that still matches a product in the full
            // catalogue gets zero ordered and free quantities, and the grid row is recalculated so
            // that availability no longer counts this order.
            foreach (var art in Model.OrdertItems)
            {
                // A line is only touched when a matching code exists and the first match is not a
                // null entry; otherwise it is skipped silently.
                if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).Count() > 0 && App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First() != null)
                {
                    art.QtaOmaggio = 0;
                    art.QtaOrdinata = 0;
                    Cl_Setting_Item.fill_articolo_Griglia_Totale(art, App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First()); //aggiorno le qta disponibili in griglia
                }
            }
            // The order is cleared in memory first, then deleted from the database using the
            // temporary header's order number as it stands after Azzera_Ordine.
            Model.OrdertItems.Clear();
            App.MyApplication.MyOrder.Azzera_Ordine();
            App.myDB.DeleteOrder(App.MyApplication.MyOrder.MyHeaderOrderTemp.NumeroOrdine);
            // Setting ItemsSource to null before reassigning it makes the list rebind to the now
            // empty collection.
            Listordered.ItemsSource = null;
            Listordered.ItemsSource = Model.OrdertItems;
            Listordered.RefreshListViewItem(0, 200, true);
            SelectedItem = -1; // DESELEZIONO
            // This keeps only the root page and this page: a stack of [Root, A, B, Footer] loses
            // A, then B, leaving two pages, so the PopAsync below lands on the root.
            while ( Navigation.NavigationStack.Count > 2)
            {
                Navigation.RemovePage(Navigation.NavigationStack[1]);
            }
            await Navigation.PopAsync(true);
        }
        async void NomsgAzzera_Clicked(object sender, EventArgs args)
        {
            popupLayoutAzzera.IsOpen = false;
            // Builds the content of the second confirmation popup; Cancella_Clicked closes that
            // same popup when it carries out the deletion.
            DataTemplate dataTemplatePopup = new DataTemplate(() =>
            {
                Label popupContent = new Label() { HeightRequest = 260, WidthRequest = 260, LineBreakMode = LineBreakMode.WordWrap };
                popupContent.TextColor = Color.FromHex("#484343");
                popupContent.BackgroundColor = Color.White;
                popupContent.Padding = new Thickness(10, 10, 10, 10);
                popupContent.Text = "Vuoi cancellare anche l'ordine?";
                return popupContent;
            });

            popupLayoutCancellaOrdine.PopupView.HeightRequest = 230;
            popupLayoutCancellaOrdine.PopupView.HeaderTitle = "Attenzione";
            popupLayoutCancellaOrdine.PopupView.ContentTemplate = dataTemplatePopup;
            popupLayoutCancellaOrdine.PopupView.BackgroundColor = Color.White;
            popupLayoutCancellaOrdine.IsOpen = true;
        }
        async void Registra_Ord(Object sender, EventArgs args)
        {
            popupLayout.IsOpen = false;
            // Saving an empty cart only shows a message and leaves navigation unchanged.
            if (App.MyApplication.MyOrder.MyDetailOrderTemp.Count == 0)
            {
                Message_Popup_NoRighe("Il carrello é vuoto");
                return;
            }
            // The order is saved with the false flag and not transmitted, and the page leaves only
            // after the save has completed.
            await App.myDB.Registra_Ordine(ListItems, false);
            App.MyApplication.MyOrder.Closing = true;
            while (Navigation.NavigationStack.Count > 2)
            {
                Navigation.RemovePage(Navigation.NavigationStack[1]);
            }
                await Navigation.PopAsync(true);
        }

        public void RegORd()
        {
            App.MyApplication.MyOrder.Closing = true;
            // The returned task is not awaited, so RegORd returns before the save finishes, and
            // Closing is already true by then.
            App.myDB.Registra_Ordine(ListItems, false);
        }
        async void Chiudi_Ordine()
        {
            App.MyApplication.MyOrder.Closing = true;
            await App.myDB.Registra_Ordine(ListItems, false);
            // Unlike the loops elsewhere, this removes just one page, the one at index 1, before
            // popping.
            Navigation.RemovePage(Navigation.NavigationStack[1]);
            await Navigation.PopAsync(true);
        }
        void Show_Wait()
        {
            // Marshalled to the UI thread, so both Show_Wait and Stop_Wait can be called from any
            // thread, for example the thread started in P_StartTrasm.
            Device.InvokeOnMainThreadAsync(() =>
            {
                progressbar.IsVisible = true;
            });
        }
        void Stop_Wait()
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                progressbar.IsVisible = false;
            });
        }
        /// <summary>
        /// Handler for Cl_Trasmission.WillStopEvent; the sender carries the transmission message,
        /// where an empty string means success.
        /// </summary>
        public void WillSetClose(Object Sender, EventArgs evt)
        {
            smsg = Sender as string;
            // Resetting InTrasm and re-enabling the saved button lets the user try again whatever
            // the outcome.
            InTrasm = false;
            if (btnReg != null) btnReg.IsEnabled = true;
            if (smsg == "")
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    progressbar.IsVisible = false;
                    popupLayout.IsOpen = false;
                    btnChiudidopotrasmisione();
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    progressbar.IsVisible = false;
                    popupLayout.IsOpen = false;
                    // Only the failure path unsubscribes here, and the failure popup appears only
                    // when no web server address is configured.
                    Cl_Trasmission.WillStopEvent -= WillSetClose;
                    if (smsg != "" && App.MyApplication.MyParametry.INDIRIZZO_WEB_SERVER == "") 
                        Message_Popup_NoTrasm("L'ordine é stato registrato ma la trasmissione non é andata a buon fine");
                });
            }
        }

        private async Task P_Verifica_Giacenze()
        {

            Device.BeginInvokeOnMainThread(() => {
                // Verifica_Giacenze marks the header as blocked with "X"; any other value lets the
                // order go straight on to registration.
                App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato = Cl_Trasmission.Verifica_Giacenze(ListItems, true);
                if (App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato != "X")
                {
                    P_ControllaRegistrazione();
                    return;
                }
                foreach (var art in Model.OrdertItems)
                {
                    if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).Count() > 0 && App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First() != null)
                    {
                        // When blocked, the availability reported for each line is written into
                        // the catalogue product's ettolitri and the grid row is refreshed.
                        App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First().ettolitri = art.Disponibilita;
                        Cl_Setting_Item.fill_articolo_Griglia_Totale(art, App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First()); //aggiorno le qta disponibili in griglia
                    }
                }
                Message_Popup_NoRighe("L'ordine é stato bloccato controllare la disponibilità dei prodotti");
                InTrasm = false;
                // Each order line in turn becomes the selected item and the current article, with
                // OnAppearing re-run for it.
                for (int x = 0; x <= Model.OrdertItems.Count - 1; x++)
                {
                    SelectedItem = x;
                    DetailProduct Dp = new DetailProduct(Listordered.ItemsSource as List<TableArticoli>, SelectedItem, Model.OrdertItems[x].Codice);
                    App.MyApplication.MyOrder.Current_art = Model.OrdertItems[x];
                    this.OnAppearing();
                }
                progressbar.IsVisible = false;
                listcurrent.DataSource.Refresh();

            });
        }

        private async Task P_ControllaRegistrazione()
        {
            App.MyApplication.MyOrder.MyHeaderOrderTemp.Trasmetti = "S";
            // In demo mode card payment is forced on, so the second half of the condition below
            // only matters when Demo is false.
            if (App.MyApplication.Demo)
            {
                App.MyApplication.MyParametryCustomer.PAGACARTA = true;
            }
            if (App.MyApplication.MyParametryCustomer.PAGACARTA || (App.MyApplication.Demo && App.MyApplication.MyParametry.USER_FTP != "demo-user_123")) {
				await Navigation.PushAsync(new AddCardPage(ListItems), false);
			} else { 
                popupLayout.IsOpen = false;
                smsg = "";
                // Result blocks until the save completes and returns the token that Trasmetti
                // needs.
                var TokenResponse = App.myDB.Registra_Ordine(ListItems, false).Result;
                App.MyApplication.MyOrder.Closing = true;
                App.MyApplication.MyOrder.Revisione = true;

                // The handler is subscribed before Trasmetti is called, so its completion event
                // reaches WillSetClose.
                Cl_Trasmission.WillStopEvent += WillSetClose;
                Cl_Trasmission.Trasmetti(ref smsg, false, true, false, false, true, TokenResponse); //TRASMISSIONE PARZIALE
            }
        }

        private int Hide_Popup()
        {
            popupLayout.IsOpen = false;
            progressbar.IsVisible = true;
            // The timer is created once, does not repeat (AutoReset false), and is re-armed by
            // setting Enabled on each call.
            if (mytimer == null)
            {
                mytimer = new System.Timers.Timer(100);
                mytimer.AutoReset = false;
                mytimer.Elapsed += Mytimer_Elapsed;
            }
            // Work therefore begins about 100 ms later, after the popup close and progress bar
            // change have already been requested.
            mytimer.Enabled = true;
            return 0;
        }

        /// <summary>
        /// Elapsed fires on a thread-pool thread, so all UI and order work is sent to the main
        /// thread.
        /// </summary>
        private void Mytimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                mytimer.Enabled = false;
                popupLayout.IsOpen = false;
                // The Blocca_APIDISPO parameter decides whether stock must be checked before the
                // order can be registered.
                if (App.MyApplication.MyParametry.Blocca_APIDISPO)
                {
                    P_Verifica_Giacenze();
                }
                else
                {
                    P_ControllaRegistrazione();
                }
            });
        }

        async void Registra_Ord_Trasmetti(Object sender, EventArgs args)
        {
            if (App.MyApplication.MyOrder.MyDetailOrderTemp.Count == 0)
            {
                Message_Popup_NoRighe("Il carrello é vuoto");
                // InTrasm is cleared even on an empty cart so a later attempt is not blocked.
                InTrasm = false;
                return;
            }
            if (InTrasm) return; //Per evitare che arrivi più di una chiamata contemporaneamente (a volte chiudeva l'ordine e lo reinseriva)
            InTrasm = true;
            if (sender is Syncfusion.XForms.Buttons.SfButton)
            {
                (sender as Syncfusion.XForms.Buttons.SfButton).IsEnabled = false;
                // Kept so that WillSetClose can re-enable the button once transmission ends.
                btnReg = sender as Syncfusion.XForms.Buttons.SfButton;
            }
            Hide_Popup();
        }
        private void P_StartTrasm()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                // This local smsg hides the field, so WillSetClose never sees this value.
                var smsg = "";
                var TokenResponse = App.myDB.Registra_Ordine(ListItems, false).Result;
                App.MyApplication.MyOrder.Closing = true;

                Cl_Trasmission.Trasmetti(ref smsg, false, true, false, false, true, TokenResponse); //TRASMISSIONE PARZIALE
                // Stop_Wait marshals back to the UI thread itself, so the extra thread only posts
                // the hide request.
                Thread TheThread = new Thread(new ThreadStart(Stop_Wait));
                TheThread.Start();
                if (smsg == "")
                {
                    // WillSetClose is removed in both outcomes, so a later WillStopEvent does not
                    // run the close path again.
                    Cl_Trasmission.WillStopEvent -= WillSetClose;
                    btnChiudidopotrasmisione();
                }
                else
                {
                    Cl_Trasmission.WillStopEvent -= WillSetClose;
                    Message_Popup_NoRighe("Trasmissione ordine non avvenuta verificare la connessione del dispositivo");
                }
            });
        }

        private void SfButton_NoRighe_Clicked(object sender, EventArgs e)
        {
            popupNoRighe.IsOpen = false;
        }

        void SfButton_CloseNoTrasm_Clicked(Object sender, EventArgs e)
        {
            popupNoTrasmChiudi.IsOpen = false;
            // Passing nulls means Trasmissione_Ok_Clicked must not depend on its sender or
            // arguments.
            Trasmissione_Ok_Clicked(null, null);
        }

        private async void SfButton_Nota(Object sender, EventArgs e)
        {
            // The notes page is pushed on the application's main page navigation, not on this
            // page's own Navigation.
            await Xamarin.Forms.Application.Current.MainPage.Navigation.PushAsync(new OrderNotes(), false);
        }

        void chkritiroChange(System.Object sender, Syncfusion.XForms.Buttons.SwitchStateChangedEventArgs e)
        {
            // An active switch stores "S" as the deferred flag and an inactive one an empty
            // string, then totals are recalculated.
            App.MyApplication.MyOrder.MyHeaderOrderTemp.Differito = chkritiro.IsOn == true ? "S" : "";
            
            Calcola_Totali();
        }
    }
}
