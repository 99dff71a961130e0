/*
 * Order-summary page. It lists the cart rows (TableArticoli) through HeaderOrderViewModel, shows
 * the order total, limits the delivery calendar and hosts the popups for confirming, cancelling
 * and clearing the order. Tapping a row stores its display index in SelectedItem and opens
 * DetailProduct modally. When the page appears again, OnAppearing copies
 * App.MyApplication.MyOrder.Current_art back into that row, drops the row if every quantity is
 * zero and recomputes the totals. Most order state is shared through App.MyApplication, not held
 * on the page itself.
 */
using FieldCustomer.Controls;
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using Rebex.Net;
using Syncfusion.ListView.XForms;
using Syncfusion.SfCalendar.XForms;
using Syncfusion.XForms.ComboBox;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ImageSource = Xamarin.Forms.ImageSource;
using Image = Xamarin.Forms.Image;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FooterDocument : ContentPage
    {
        /// <summary>
        /// Display index of the row being edited in DetailProduct; -1 means no edit is pending, and
        /// OnAppearing acts only when the value is 0 or more.
        /// </summary>
        int SelectedItem = -1;
        SfListView listcurrent;
        /// <summary>
        /// The list the page was opened with; OnAppearing searches it for an article's position,
        /// and Annulla_Clicked passes it to the database to discard the changes.
        /// </summary>
        List<TableArticoli> ListItems;
        HeaderOrderViewModel Model;
        System.Timers.Timer mytimer;
        string smsg = "";
        bool InTrasm = false;
        Syncfusion.XForms.Buttons.SfButton btnReg;
        public FooterDocument(List<TableArticoli> _listcurrent)
        {
            InitializeComponent();
            Listordered.ItemTemplate = new DataTemplate(LoadDataTemplate);
            // The footer gets root = this so its buttons run this page's handlers.
            popupLayout.PopupView.FooterTemplate = new DataTemplate(() => new PiedeConferma { root = this }.LoadDataTemplate());
            popupLayoutAnnulla.PopupView.FooterTemplate = CreateFooterTemplate();
            popupLayoutAzzera.PopupView.FooterTemplate = CreateNomsgFooterTemplate();
            popupLayoutCancellaOrdine.PopupView.FooterTemplate = CancelFooterTemplate;
            popupNoRighe.PopupView.FooterTemplate = CreateNoRigheFooterTemplate();
            popupNoTrasmChiudi.PopupView.FooterTemplate = CreateCloseNoTrasmFooterTemplate();
            popupLayoutTrasmissione.PopupView.FooterTemplate = CreateTrasmissioneOkTemplate();

            App.InTransaction = false;
            App.MyApplication.FooterCanvass = false;
            NavigationPage.SetBackButtonTitle(this, "Ordine");
            listcurrent = Listordered;
            Model = new HeaderOrderViewModel(_listcurrent);
            ListItems = _listcurrent;
            // The list shows the view model's collection, not the list passed in; rows are removed
            // from that collection.
            Listordered.ItemsSource = Model.OrdertItems;
            this.BindingContext = Model;
            stackCalendar.BindingContext = Model;

            // The pickup switch is on only when the header's Differito is exactly "S".
            chkritiro.IsOn = (App.MyApplication.MyOrder.MyHeaderOrderTemp.Differito == "S");
            pnlritiro.IsVisible = App.MyApplication.MyParametryCustomer.SELEZIONACONSEGNA;
            // Needs Model to be assigned first, because it starts with Model.Calcola_Totali.
            Calcola_Totali();

            // Attaching the events 
            Listordered.SelectionChanging += ListView_SelectionChanging;
            Listordered.ItemAppearing += ProductsListAll_ItemAppearing;
            Listordered.PropertyChanged += ListView_PropertyChanged;

            MonthViewSettings monthViewSettings = new MonthViewSettings();
            monthViewSettings.HeaderBackgroundColor = Color.FromHex("#d54381");
            sfcalendar.MonthViewSettings = monthViewSettings;
            //Setting the value of calendar
            sfcalendar.MaxDate = DateTime.Today.AddDays(300);
            List<DateTime> res = new List<DateTime>();
            // Blocks every day from today up to, but not including, Data_Consegna; if
            // Data_Consegna is today or earlier, this loop adds nothing.
            for (DateTime dd = System.DateTime.Today; dd < (App.MyApplication.MyOrder.MyHeaderOrderTemp.Data_Consegna); dd = dd.AddDays(1))
            {
                res.Add(dd);
            }
            // From Data_Consegna onward, a day is blocked when no Giri entry has a Giorno equal to
            // f_Giorno for that date; with no Giri entries at all, only Saturdays are blocked.
            // Example: today is Monday and Data_Consegna is Wednesday, so Monday and Tuesday are
            // blocked by the loop above, and this loop starts from Wednesday.
            for (DateTime dd = App.MyApplication.MyOrder.MyHeaderOrderTemp.Data_Consegna; dd <= sfcalendar.MaxDate; dd = dd.AddDays(1))
            {
                if (App.MyApplication.MyOrder.myCollection_Giri.Count() > 0)
                {
                    int igg = App.MyApplication.f_Giorno(dd);
                    if ((from ee in App.MyApplication.MyOrder.myCollection_Giri
                         where (Int32)ee.Giorno == (Int32)igg
                         select ee).Count() == 0)
                    {
                        res.Add(dd);
                    }
                }
                else if (dd.DayOfWeek == DayOfWeek.Saturday)
                {
                    res.Add(dd);
                }
            }
            sfcalendar.BlackoutDates = res;

            // In a historical (Storico) order, the cancel, confirm and clear buttons are hidden,
            // so it cannot be changed from this page.
            btnannulla.IsVisible = !App.MyApplication.MyOrder.Storico;
            btnconferma.IsVisible = !App.MyApplication.MyOrder.Storico;
            btnazzera.IsVisible = !App.MyApplication.MyOrder.Storico;
            // This last assignment replaces the SELEZIONACONSEGNA-based visibility set earlier in
            // the constructor.
            pnlritiro.IsVisible = (!App.MyApplication.Briravan);
        }
        protected override bool OnBackButtonPressed()
        {
            // Sets the flag before the default back navigation runs.
            App.MyApplication.BackFooter = true;
            return base.OnBackButtonPressed();
        }
        private void OnLabelTotale(object sender, EventArgs args)
        {
            Application.Current.MainPage.Navigation.PushAsync(new OrderNotes(), false);
        }
        /// <summary>
        /// Asks the view model to recompute the header figures, then builds the displayed total
        /// from them.
        /// </summary>
        private void Calcola_Totali()
        {
            Model.Calcola_Totali();
            lbltitTotale.Text = "Totale";
            // Total = TOTALE + IVA + TotCauzioni + Abbuono plus 22% of it + IVAIMPOSTA5 plus 22%
            // of it. Example: 100 + 22 + 0 + (50 + 11) + 0 = 183, shown with two decimals in the
            // current culture.
            lblTotale.Text = String.Format("{0:f2}", (App.MyApplication.MyOrder.MyHeaderOrderTemp.TOTALE + App.MyApplication.MyOrder.MyHeaderOrderTemp.IVA + App.MyApplication.MyOrder.MyHeaderOrderTemp.TotCauzioni + (App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono + App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono * 22 / 100) + (App.MyApplication.MyOrder.MyHeaderOrderTemp.IVAIMPOSTA5 + App.MyApplication.MyOrder.MyHeaderOrderTemp.IVAIMPOSTA5 * 22 / 100)));
            if (App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono > 0)
            {
                // The asterisk marks a total that includes an Abbuono.
                lbltitTotale.Text = "* Totale";
            }
            // Counts the detail rows of the temporary order, not the total quantity.
            btncarrello.Text = "Hai " + App.MyApplication.MyOrder.MyDetailOrderTemp.Count.ToString() + " prodotti nel carrello";
        }
        private void ListView_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Setting ItemsSource to null and then back, as OnAppearing and NoCancella_Clicked do,
            // raises this twice, so two delayed reassignments are queued.
            if (e.PropertyName == "ItemsSource")
            {
                InitializeTimer();
            }
        }
        private async void InitializeTimer()
        {
            // After 2 seconds the same collection instance is assigned again.
            await WaitAndExecute(2000, () =>
            {
                Listordered.ItemsSource = Model.OrdertItems;
            });
        }

        private async Task WaitAndExecute(int milisec, Action actionToExecute)
        {
            // Started from the UI thread, the code after the await resumes on the UI context, so
            // the action can change controls.
            await Task.Delay(milisec);
            actionToExecute();
        }

        /// <summary>
        /// Runs for each row as it becomes visible: the view model prepares the row and, for
        /// canvass type 100, the row takes its prices and quantities from the matching temporary
        /// order line.
        /// </summary>
        private void ProductsListAll_ItemAppearing(object sender, ItemAppearingEventArgs e)
        {
            // Get the current item, which has appeared in the DataSource.
            TableArticoli product = (e.ItemData as TableArticoli);
            (this.BindingContext as HeaderOrderViewModel).Setting_ItemArticoli(product);
            if (App.MyApplication.Type_Canvass == 100)
            {
                // Stops at the first order line whose article code matches the row; later
                // duplicates are ignored.
                for (int Indris = 0; Indris <= App.MyApplication.MyOrder.MyDetailOrderTemp.Count - 1; Indris++)
                {
                    if (App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].Codice_Articolo_ordine == product.Codice)
                    {
                        product.PrezzoApplicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].Prezzo_Unitario_ordine;
                        product.ScontoP1Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP1_ordine;
                        product.ScontoP2Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP2_ordine;
                        product.ScontoP3Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP3_ordine;
                        product.ScontoP4Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP4_ordine;
                        product.ScontoP5Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP5_ordine;
                        product.IDCanvass = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].IDCanvass;
                        product.IDCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].IDCanvass;
                        product.ProgCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].ProgCanvass;
                        product.QtaOmaggio = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].Quantita_Omaggio_ordine;
                        product.QtaOrdinata = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].Quantita_ordine;
                        product.VisOma = (product.QtaOmaggio > 0);
                        product.FotoAlert = "";
                        if (App.MyApplication.MyParametry.Blocca_APIDISPO)
                        {
                            // Example: 8 ordered + 2 free = 10 against an availability of 9 shows
                            // the alert icon; 8 + 1 = 9 shows none.
                            if ((product.QtaOmaggio + product.QtaOrdinata) > product.Disponibilita)
                            {
                                product.FotoAlert = "Icon_Alert.png";
                            }
                            else
                            {
                                product.FotoAlert = "";
                            }
                        }
                        // Setto i prezzi dei canvass
                        (this.BindingContext as HeaderOrderViewModel).Setting_PrezziVisualizza(product);
                        break;
                    }
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Hides the progress bar each time the page comes back to the front.
            if (progressbar != null)
            {
                progressbar.IsVisible = false;
            }
            // Acts only on return from DetailProduct, which was opened by
            // ListView_SelectionChanging after it set SelectedItem.
            if (SelectedItem >= 0)
            {
                if (App.MyApplication.MyOrder.Current_art != null)
                {
                    (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).QtaOrdinata = App.MyApplication.MyOrder.Current_art.QtaOrdinata;
                    (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).Imagecarrello = "carriepilogo.png";
                    (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).VisOma = ((listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).QtaOmaggio > 0);
                    (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).FotoAlert = "";

                    (this.BindingContext as HeaderOrderViewModel).Setting_ItemArticoli((listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli));
                    // Same copy as in ProductsListAll_ItemAppearing without the quantities, which
                    // were already taken from Current_art above.
                    if (App.MyApplication.Type_Canvass == 100)
                    {
                        for (int Indris = 0; Indris <= App.MyApplication.MyOrder.MyDetailOrderTemp.Count - 1; Indris++)
                        {
                            if (App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].Codice_Articolo_ordine == (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).Codice)
                            {
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).PrezzoApplicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].Prezzo_Unitario_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP1Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP1_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP2Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP2_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP3Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP3_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP4Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP4_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP5Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].scontoP5_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).IDCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].IDCanvass;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ProgCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[Indris].ProgCanvass;
                                // Setto i prezzi dei canvass

                                (this.BindingContext as HeaderOrderViewModel).Setting_PrezziVisualizza(listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli);
                                break;
                            }
                        }
                    }


                    // A row with no ordered, free or Omaggiborsellino quantity left is removed
                    // from the cart view.
                    if (App.MyApplication.MyOrder.Current_art.QtaOrdinata == 0 && App.MyApplication.MyOrder.Current_art.QtaOmaggio == 0 && App.MyApplication.MyOrder.Current_art.Omaggiborsellino == 0)
                    {
                        int posizione = -1;
                        // The index found in ListItems is then used on Model.OrdertItems, so both
                        // lists must hold the article at the same position.
                        for (int Indris = 0; Indris <= ListItems.Count - 1; Indris++)
                        {
                            if (ListItems[Indris].Codice == App.MyApplication.MyOrder.Current_art.Codice)
                            {
                                posizione = Indris;
                                break;
                            }
                        }
                        Model.OrdertItems.RemoveAt(posizione);
                        App.MyApplication.MyOrder.Refresh_Row_temp(App.MyApplication.MyOrder.Current_art);
                        // ItemsSource is cleared and reassigned so the list rebuilds without the
                        // removed row.
                        Listordered.ItemsSource = null;
                        Listordered.ItemsSource = Model.OrdertItems;
                        Listordered.RefreshListViewItem((int)0, 200, true);
                    }
                    else
                    {
                        App.MyApplication.MyOrder.Refresh_Row_temp(App.MyApplication.MyOrder.Current_art);
                        listcurrent.RefreshListViewItem((int)0, 200, true);
                    }

                    // Cleared so a later appearance of the page with no row tapped does not
                    // rewrite a row.
                    SelectedItem = -1;
                    Calcola_Totali();
                }
            }
        }

        /// <summary>
        /// Fills the confirmation popup whose footer comes from PiedeConferma; only the body text
        /// changes between calls.
        /// </summary>
        private void Message_Popup(string smessage)
        {
            DataTemplate Popupview = new DataTemplate(() =>
            {
                var popupContent = new Label()
                {
                    HeightRequest = 300,
                    WidthRequest = 360,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.FromHex("#484343"),
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10f, 10f, 10f, 10f),
                    Text = smessage
                };
                return popupContent;
            });
            popupLayout.PopupView.HeightRequest = 230;
            popupLayout.PopupView.HeaderTitle = "Attenzione";
            popupLayout.PopupView.ContentTemplate = Popupview;
            popupLayout.PopupView.BackgroundColor = Color.White;
            popupLayout.IsOpen = true;
        }
        /// <summary>
        /// Shows the message with the popup whose footer comes from CreateNoRigheFooterTemplate.
        /// </summary>
        private void Message_Popup_NoRighe(string smessage)
        {
            DataTemplate Popupview = new DataTemplate(() =>
            {
                var popupContent = new Label()
                {
                    HeightRequest = 300,
                    WidthRequest = 360,
                    LineBreakMode = LineBreakMode.WordWrap,
                    BackgroundColor = Color.White,
                    TextColor = Color.FromHex("#484343"),
                    Padding = new Thickness(10f, 10f, 10f, 10f),
                    Text = smessage
                };
                return popupContent;
            });
            popupNoRighe.PopupView.HeightRequest = 230;
            popupNoRighe.PopupView.HeaderTitle = "Attenzione";
            popupNoRighe.PopupView.ContentTemplate = Popupview;
            popupNoRighe.PopupView.BackgroundColor = Color.White;
            popupNoRighe.IsOpen = true;

        }
        /// <summary>
        /// Shows the message with the popup whose footer comes from
        /// CreateCloseNoTrasmFooterTemplate.
        /// </summary>
        private void Message_Popup_NoTrasm(string smessage)
        {
            DataTemplate Popupview = new DataTemplate(() =>
            {
                var popupContent = new Label()
                {
                    HeightRequest = 300,
                    WidthRequest = 360,
                    LineBreakMode = LineBreakMode.WordWrap,
                    BackgroundColor = Color.White,
                    TextColor = Color.FromHex("#484343"),
                    Padding = new Thickness(10f, 10f, 10f, 10f),
                    Text = smessage
                };
                return popupContent;
            });
            popupNoTrasmChiudi.PopupView.HeightRequest = 230;
            popupNoTrasmChiudi.PopupView.HeaderTitle = "Attenzione";
            popupNoTrasmChiudi.PopupView.ContentTemplate = Popupview;
            popupNoTrasmChiudi.PopupView.BackgroundColor = Color.White;
            popupNoTrasmChiudi.IsOpen = true;

        }

        private async void ListView_SelectionChanging(object sender, ItemSelectionChangingEventArgs e)
        {
            // The index is taken from DisplayItems, the same collection OnAppearing indexes later.
            SelectedItem = (sender as SearchableEventList).DataSource.DisplayItems.IndexOf(e.AddedItems[0]);
            string codice = (e.AddedItems[0] as TableArticoli).Codice;
            DetailProduct myportapri = new DetailProduct((sender as SearchableEventList).ItemsSource as List<TableArticoli>, SelectedItem, codice);
            // The await ends once the modal page is shown, not when it is closed; OnAppearing
            // handles what happens on return.
            await Application.Current.MainPage.Navigation.PushModalAsync(myportapri, false);

            ((sender as SearchableEventList).SelectedItems as System.Collections.ObjectModel.ObservableCollection<Object>).Clear();
            e.AddedItems.Clear();
        }

        private void btnconferma_Clicked(object sender, EventArgs args)
        {
            Message_Popup("Confermi la registrazione dell'ordine?");
        }
        private void Trasmissione_Ok_Clicked(object sender, EventArgs args)
        {
            if (popupLayoutTrasmissione != null)
            {
                popupLayoutTrasmissione.IsOpen = false;
            }
            // Removes every page between the root and this one. Example: stack [root, A, B, this]
            // becomes [root, this], and the pop below returns to root.
            while (Navigation.NavigationStack.Count > 2)
            {
                Navigation.RemovePage(Navigation.NavigationStack[1]);
            }
            Navigation.PopAsync(true);
        }
        private void NomsgOrd_Clicked(object sender, EventArgs args)
        {
            popupLayout.IsOpen = false;
        }
        /// <summary>
        /// First discards the order changes in the database through AzzeraModifiche_Ordine, then
        /// unwinds navigation back to the root page.
        /// </summary>
        private async void Annulla_Clicked(object sender, EventArgs args)
        {
            popupLayoutAnnulla.IsOpen = false;
            await App.myDB.AzzeraModifiche_Ordine(ListItems, false);
            while (Navigation.NavigationStack.Count > 2)
            {
                Navigation.RemovePage(Navigation.NavigationStack[1]);
            }
            await Navigation.PopAsync(true);


        }
        private async void NomsgAnnulla_Clicked(object sender, EventArgs args)
        {
            popupLayoutAnnulla.IsOpen = false;
        }
        private void btnannulla_Clicked(object sender, EventArgs args)
        {
            // With an empty cart there is nothing to discard, so only an information popup
            // appears.
            if (App.MyApplication.MyOrder.MyDetailOrderTemp.Count == 0)
            {
                Message_Popup_NoRighe("Il carrello é vuoto");
                return;
            }
            else
            {
                DataTemplate Popupview = new DataTemplate(() =>
                {
                    var popupContent = new Label()
                    {
                        HeightRequest = 300,
                        WidthRequest = 360,
                        LineBreakMode = LineBreakMode.WordWrap,
                        BackgroundColor = Color.White,
                        Padding = new Thickness(10f, 10f, 10f, 10f),
                        TextColor = Color.FromHex("#484343"),
                        Text = "Attenzione l'ordine verrà chiuso senza le modifiche fatte.Confermi?"

                    };
                    return popupContent;
                });
                popupLayoutAnnulla.PopupView.HeightRequest = 230;
                popupLayoutAnnulla.PopupView.HeaderTitle = "Attenzione";
                popupLayoutAnnulla.PopupView.ContentTemplate = Popupview;
                popupLayoutAnnulla.PopupView.BackgroundColor = Color.White;
                popupLayoutAnnulla.IsOpen = true;
            }
        }
        private void NomsgNoAzzera_Clicked(object sender, EventArgs args)
        {
            popupLayoutAzzera.IsOpen = false;
        }
        private void btnazzeraOrdine_Clicked(object sender, EventArgs args)
        {

            DataTemplate Popupview = new DataTemplate(() =>
            {
                var popupContent = new Label()
                {
                    HeightRequest = 300,
                    WidthRequest = 360,
                    LineBreakMode = LineBreakMode.WordWrap,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10f, 10f, 10f, 10f),
                    TextColor = Color.FromHex("#484343"),
                    Text = "Attenzione l'ordine verrà azzerato.Confermi?"
                };
                return popupContent;
            });
            popupLayoutAzzera.PopupView.HeightRequest = 230;
            popupLayoutAzzera.PopupView.HeaderTitle = "Attenzione";
            popupLayoutAzzera.PopupView.ContentTemplate = Popupview;
            popupLayoutAzzera.PopupView.BackgroundColor = Color.White;
            popupLayoutAzzera.IsOpen = true;
        }
        /// <summary>
        /// Shows the success popup after transmission; WillSetClose is detached from
        /// Cl_Trasmission.WillStopEvent when the popup builds its content, not when this method is
        /// called.
        /// </summary>
        private void btnChiudidopotrasmisione()
        {
            DataTemplate Popupview = new DataTemplate(() =>
            {
                var popupContent = new Label()
                {
                    HeightRequest = 300,
                    WidthRequest = 360,
                    LineBreakMode = LineBreakMode.WordWrap,
                    TextColor = Color.FromHex("#484343"),
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10f, 10f, 10f, 10f),
                    Text = "Trasmissione ordine completata con successo"
                };
                Cl_Trasmission.WillStopEvent -= WillSetClose;
                return popupContent;
            });
            popupLayoutTrasmissione.PopupView.HeightRequest = 230;
            popupLayoutTrasmissione.PopupView.HeaderTitle = "Attenzione";
            popupLayoutTrasmissione.PopupView.ContentTemplate = Popupview;
            popupLayoutTrasmissione.PopupView.BackgroundColor = Color.White;
            popupLayoutTrasmissione.IsOpen = true;
        }
        /// <summary>
        /// Clears the whole order: every row found in List_Tuttiprodotti gets zero quantities and
        /// is refilled from that product, then the collection and the stored order are emptied and
        /// the list is rebound.
        /// </summary>
        private void NoCancella_Clicked(object sender, EventArgs args)
        {
            popupLayoutCancellaOrdine.IsOpen = false;
            // Quantities are reset while iterating, before Clear, because clearing the collection
            // inside the foreach would break the enumeration.
            foreach (TableArticoli art in Model.OrdertItems)
            {
                if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).Count() > 0)
                {
                    if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First() != null)
                    {
                        art.QtaOmaggio = 0;
                        art.QtaOrdinata = 0;
                        Cl_Setting_Item.fill_articolo_Griglia_Totale(art, App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First());
                    }
                }
            }
            Model.OrdertItems.Clear();

            // Azzera_Ordine runs after the rows are reset, so the detail count shown by
            // Calcola_Totali below reflects the empty order.
            App.MyApplication.MyOrder.Azzera_Ordine();
            Listordered.ItemsSource = null;
            Listordered.ItemsSource = Model.OrdertItems;
            Listordered.RefreshListViewItem((int)0, 200, true);
            SelectedItem = -1;
            Calcola_Totali();
            // Also closes the clear-order popup, so both confirmation popups end closed.
            popupLayoutAzzera.IsOpen = false;
        }
    }
}
