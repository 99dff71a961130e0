/*
 * Shows a canvass as two lists of articles, a sale tab and a gift tab, and lets the user check,
 * register or delete it. The constructor wraps the passed lists in a CanvassModel, binds both
 * lists to it and hooks their events. As each row appears, it is filled with quantities from the
 * passed lists and, for gift rows, from the temporary order details. Every selection change
 * re-checks the canvass conditions and stores the result in cvM.Ok, which drives the status icon.
 * Registering is refused until cvM.Ok is "S".
 */
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using Newtonsoft.Json;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.SfNumericUpDown.XForms;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class ItemsCanvass : CoolContentPage
    {

        /// <summary>
        /// Canvass header: DESCRIZIONE is the title, Tiposconto picks the visible tabs, Soglia is
        /// shown as the target and Ok holds the checked state ("S" when met).
        /// </summary>
        CANVASSM cvM;
        SfListView listcurrentV;
        SfListView listcurrentO;
        /// <summary>
        /// Quantities already entered for each tab; the ItemAppearing handlers copy them onto the
        /// rows by matching Codice.
        /// </summary>
        List<TableArticoli> ListItemsV;
        List<TableArticoli> ListItemsO;
        int SelectedItem = -1;
        /// <summary>
        /// While true, the overridden back action asks for confirmation instead of leaving.
        /// </summary>
        bool saverequest = true;
        CanvassModel Model;
        public string IDCV;
        public string ProgCV;

        public ItemsCanvass(List<TableArticoli> _listVcurrent, List<TableArticoli> _listOcurrent, CANVASSM _cvm, List<TableArticoli> _AllArt)
        {
            InitializeComponent();
            NavigationPage.SetBackButtonTitle(this, "Ordine");

            cvM = _cvm;

            lbltitoloric.Text = cvM.DESCRIZIONE;

            ListItemsV = _listVcurrent;
            ListItemsO = _listOcurrent;
            listcurrentV = ListcurrentV;
            listcurrentO = ListcurrentO;
            App.MyApplication.FooterCanvass = true;

            // The model also gets the full article list; its CanvassVItems and CanvassOItems feed
            // the two lists, and it becomes the page BindingContext, which the ItemAppearing
            // handlers cast back to CanvassModel.
            Model = new CanvassModel(_listVcurrent, _listOcurrent, cvM, _AllArt);
            listcurrentV.ItemsSource = Model.CanvassVItems;
            listcurrentO.ItemsSource = Model.CanvassOItems;
            this.BindingContext = Model;

            listcurrentV.SelectionChanging += ListView_SelectionChanging;
            listcurrentV.ItemAppearing += ProductsListVen_ItemAppearing;

            listcurrentO.SelectionChanging += ListView_SelectionChanging;
            listcurrentO.ItemAppearing += ProductsListOma_ItemAppearing;
            // Gives the gift list its own binding context, the raw ListItemsO, rather than the
            // Model it would inherit; its ItemsSource stays the model collection set above.
            listcurrentO.BindingContext = ListItemsO;

            // Types M, A, K, R and B show both tabs, sale and gift; any other type shows only the
            // first header, so the gift tab is not reachable.
            if (cvM.Tiposconto == "M" || cvM.Tiposconto == "A" || cvM.Tiposconto == "K" || cvM.Tiposconto == "R" || cvM.Tiposconto == "B")
            {
                tabView.VisibleHeaderCount = 2;

            }
            else
            {
                tabView.VisibleHeaderCount = 1;
            }

            // A Soglia of 0 is displayed as "1"; e.g. Soglia 12 shows "12".
            lbltotVen.Text = (cvM.Soglia == 0) ? "1" : cvM.Soglia.ToString();

            // Icon starts as the alert and switches to ok only when the stored check already
            // passed.
            img_raggiunto.Source = "Icon_Alert.png";
            if (cvM.Ok == "S")
            {
                img_raggiunto.Source = "ok.png";
            }

            // The custom back action is installed only when the base page enables the override;
            // otherwise back goes straight through OnBackButtonPressed.
            if (this.EnableBackButtonOverride)
            {
                this.CustomBackButtonAction = (async () =>
                {
                    if (saverequest)
                    {
                        DataTemplate dt = new DataTemplate(() =>
                        {
                            Label popupContent = new Label();
                            popupContent.HeightRequest = 260;
                            popupContent.WidthRequest = 260;
                            popupContent.LineBreakMode = LineBreakMode.WordWrap;
                            popupContent.BackgroundColor = Color.White;
                            popupContent.TextColor = Color.FromHex("#484343");
                            popupContent.Padding = new Thickness(10, 10, 10, 10);


                            popupContent.Text = "Attenzione , vuoi uscire senza salvare?. Confermi?";

                            return popupContent;
                        });

                        //Set the size of the popup
                        popupLayoutClose.PopupView.HeightRequest = 230;
                        popupLayoutClose.PopupView.HeaderTitle = "Attenzione";
                        popupLayoutClose.PopupView.ContentTemplate = dt;
                        popupLayoutClose.PopupView.BackgroundColor = Color.White;

                        // Opening is posted to the main thread because this action may run outside
                        // it.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            popupLayoutClose.IsOpen = true;
                        });
                    }
                    else
                    {
                        // No pending-save request, so leave without asking.
                        await this.Navigation.PopAsync();
                    }
                });
            }


            // AllowDataShaping makes the gift list's data source re-apply its sorting, grouping
            // and filtering when a bound item's properties change, such as the QtaOmaggio set in
            // ProductsListOma_ItemAppearing.
            this.ListcurrentO.DataSource.LiveDataUpdateMode = LiveDataUpdateMode.AllowDataShaping;
        }

        #region Eventi sul click

        private void Close(System.Object sender, System.EventArgs e)
        {
            popupLayoutClose.IsOpen = false;
        }

        void Conferma(System.Object sender, System.EventArgs e)
        {
            popupLayoutClose.IsOpen = false;
            // Confirming the exit popup closes it and leaves the page; the navigation is not
            // awaited.
            this.Navigation.PopAsync();
        }

        protected override bool OnBackButtonPressed()
        {
            // Sets the footer flag before the default hardware-back handling runs.
            App.MyApplication.BackFooter = true;
            return base.OnBackButtonPressed();
        }

        private void Close_Popup(System.Object sender, System.EventArgs e)
        {
            popupLayoutRegistra.IsOpen = false;
        }

        async void Close_Window(object sender, EventArgs e)
        {
            popupLayoutClose.IsOpen = false;
            await this.Navigation.PopAsync();

        }

        /// <summary>
        /// Any selection change in either list re-runs the check; the returned quantity is ignored
        /// here.
        /// </summary>
        async void ListView_SelectionChanging(object sender, Syncfusion.ListView.XForms.ItemSelectionChangingEventArgs e)
        {
            Verifica_Canvass_Raggiunto();
        }

        /// <summary>
        /// Stores the result in cvM.Ok, which AsyncRegistraCanvass reads, then refreshes the icon
        /// from it.
        /// </summary>
        void Refresh_Confirm_Button(bool ok)
        {

            if (ok)
            {
                cvM.Ok = "S";
            }
            else
            {
                cvM.Ok = "";
            }

            img_raggiunto.Source = "Icon_Alert.png";
            if (cvM.Ok == "S")
            {
                img_raggiunto.Source = "ok.png";
            }

        }

        void Info_Clicked(object sender, System.EventArgs e)
        {

        }
        #endregion

        #region Eventi per Prodotti
        /// <summary>
        /// The model prepares the row twice: once generically, then for kind "V" after the ordered
        /// quantity is copied. E.g. a row with Codice "A1" and a ListItemsV entry "A1" with
        /// QtaOrdinata 5 shows 5.
        /// </summary>
        private void ProductsListVen_ItemAppearing(object sender, Syncfusion.ListView.XForms.ItemAppearingEventArgs e)
        {
            var itemTypeObject = e.ItemData as TableArticoli;

            if (itemTypeObject == null)
            {
                return;
            }
            (this.BindingContext as CanvassModel).Setting_ItemArticoli(itemTypeObject);

            // Only the first entry with a matching Codice is used when duplicates exist.
            if (ListItemsV.Where(ee => ee.Codice == itemTypeObject.Codice).Count() > 0)
            {
                itemTypeObject.QtaOrdinata = ListItemsV.Where(ee => ee.Codice == itemTypeObject.Codice).First().QtaOrdinata;
            }

            (this.BindingContext as CanvassModel).Setting_ItemArticoli(itemTypeObject, "V");
            itemTypeObject.VenditaVis = true;

        }

        private void ProductsListOma_ItemAppearing(object sender, Syncfusion.ListView.XForms.ItemAppearingEventArgs e)
        {
            var itemTypeObject = e.ItemData as TableArticoli;

            if (itemTypeObject == null)
            {
                return;
            }
            (this.BindingContext as CanvassModel).Setting_ItemArticoli(itemTypeObject);

            if (ListItemsO.Where(ee => ee.Codice == itemTypeObject.Codice).Count() > 0)
            {
                itemTypeObject.QtaOmaggio = ListItemsO.Where(ee => ee.Codice == itemTypeObject.Codice).First().QtaOmaggio;
            }

            // Gift visibility resets on each appearance; the first temporary order line with the
            // same article code then overrides QtaOmaggio, even over the value copied from
            // ListItemsO, and makes the row visible only if its gift quantity is above 0.
            itemTypeObject.VisOma = false;
            for (int i = 0; i <= App.MyApplication.MyOrder.MyDetailOrderTemp.Count() - 1; i++)
            {
                if (App.MyApplication.MyOrder.MyDetailOrderTemp[i].Codice_Articolo_ordine == itemTypeObject.Codice)
                {
                    itemTypeObject.QtaOmaggio = App.MyApplication.MyOrder.MyDetailOrderTemp[i].Quantita_Omaggio_ordine;
                    itemTypeObject.VisOma = (App.MyApplication.MyOrder.MyDetailOrderTemp[i].Quantita_Omaggio_ordine > 0 ? true : false);
                    break;
                }
            }

        }

        #endregion  

        #region Elimina Canvass

        /// <summary>
        /// Deletion goes through the model; the page stays open.
        /// </summary>
        private void Conferma_Delete(System.Object sender, EventArgs args)
        {
            Model.Cancella_Articoli_Canvass();
            popupLayoutDelete.IsOpen = false;
        }

        private void Close_Popup2(System.Object sender, System.EventArgs e)
        {
            popupLayoutDelete.IsOpen = false;
        }

        /// <summary>
        /// Closes the delete popup, rebuilds its content with the confirmation text and reopens it;
        /// Conferma_Delete or Close_Popup2 answer it.
        /// </summary>
        private void AsyncCancellaCanvass(object sender, EventArgs args)
        {
            popupLayoutDelete.IsOpen = false;

            DataTemplate dt = new DataTemplate(() =>
            {
                Label popupContent = new Label();
                popupContent.HeightRequest = 260;
                popupContent.WidthRequest = 260;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.TextColor = Color.FromHex("#484343");
                popupContent.BackgroundColor = Color.White;
                popupContent.Padding = new Thickness(10, 10, 10, 10);

                
                popupContent.Text = "Confermi la cancellazione del canvass?";

                return popupContent;
            });

            //Set the size of the popup
            popupLayoutDelete.PopupView.HeightRequest = 230;
            popupLayoutDelete.PopupView.HeaderTitle = "Attenzione";
            popupLayoutDelete.PopupView.ContentTemplate = dt;
            popupLayoutDelete.PopupView.BackgroundColor = Color.White;
            popupLayoutDelete.IsOpen = true;

        }

        private void ChiudiBlocco(System.Object sender, System.EventArgs e)
        {
            popupLayoutBlocco.IsOpen = false;
        }

        #endregion

        #region Eventi per Registra Canvass

        /// <summary>
        /// The model saves first; closing the popup and popping the page are then posted as two
        /// separate main-thread actions, in that order.
        /// </summary>
        void Conferma_Registra(System.Object sender, EventArgs args)
        {
            Model.Registra_Canvass();
            Device.BeginInvokeOnMainThread(async () =>
            {
                popupLayoutRegistra.IsOpen = false;
            });
            Device.BeginInvokeOnMainThread(async () =>
            {
                await this.Navigation.PopAsync();
            });
        }

        /// <summary>
        /// If the last check did not pass, a blocking message is shown and registration stops;
        /// ChiudiBlocco closes it.
        /// </summary>
        private void AsyncRegistraCanvass(object sender, EventArgs e)
        {
            if (cvM.Ok != "S")
            {
                popupLayoutBlocco.IsOpen = false;
                DataTemplate d = new DataTemplate(() =>
                {

                    Label popupContent = new Label();
                    popupContent.HeightRequest = 260;
                    popupContent.WidthRequest = 260;
                    popupContent.LineBreakMode = LineBreakMode.WordWrap;
                    popupContent.TextColor = Color.FromHex("#484343");
                    popupContent.BackgroundColor = Color.White;
                    popupContent.Padding = new Thickness(10, 10, 10, 10);


                    popupContent.Text = "Non sono state rispettate le condizioni del canvass";

                    return popupContent;
                });

                //Set the size of the popup
                popupLayoutBlocco.PopupView.HeightRequest = 230;
                popupLayoutBlocco.PopupView.HeaderTitle = "Attenzione";
                popupLayoutBlocco.PopupView.ContentTemplate = d;
                popupLayoutBlocco.PopupView.BackgroundColor = Color.White;
                popupLayoutBlocco.IsOpen = true;
                return;
            }
            // Conditions met: ask for confirmation, answered by Conferma_Registra or Close_Popup.
            popupLayoutClose.IsOpen = false;

            DataTemplate dt = new DataTemplate(() =>
            {
                Label popupContent = new Label();
                popupContent.HeightRequest = 260;
                popupContent.WidthRequest = 260;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.TextColor = Color.FromHex("#484343");
                popupContent.BackgroundColor = Color.White;
                popupContent.Padding = new Thickness(10, 10, 10, 10);

                
                popupContent.Text = "Confermi la registrazione del canvass?";

                return popupContent;
            });

            //Set the size of the popup
            popupLayoutRegistra.PopupView.HeightRequest = 230;
            popupLayoutRegistra.PopupView.HeaderTitle = "Attenzione";
            popupLayoutRegistra.PopupView.ContentTemplate = dt;
            popupLayoutRegistra.PopupView.BackgroundColor = Color.White;
            popupLayoutRegistra.IsOpen = true;

        }
        #endregion

        /// <summary>
        /// The model fills the reference values; only its boolean result, which sets cvM.Ok, and
        /// qvend, which is returned, are used here. Flag8 from the header is passed to the model's
        /// check.
        /// </summary>
        public Double Verifica_Canvass_Raggiunto()
        {
            Double Vtot = 0;
            Double qvend = 0;
            bool dy = false;
            string NV = "";
            string NNV = "";
            bool ok = Model.Verifica_Canvass_Raggiunto(ref Vtot, ref qvend, ref dy, cvM.Flag8, ref NV, ref NNV);
            Refresh_Confirm_Button(ok);
            return qvend;
        }

        /// <summary>
        /// Tab 0 shows Soglia, or "1" when it is 0; tab 1 shows Soglia, or nothing when Soglia is 0
        /// or no gift items were passed in.
        /// </summary>
        private void tabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            if (e.Index == 0)
            {
                lbltotVen.Text = (cvM.Soglia == 0) ? "1" : cvM.Soglia.ToString();
            }
            else if (e.Index == 1)
            {
                if (ListItemsO.Count > 0)
                {
                    lbltotVen.Text = (cvM.Soglia == 0) ? "" : cvM.Soglia.ToString();
                }
                else
                {
                    lbltotVen.Text = "";
                }
            }
        }
    }
}
