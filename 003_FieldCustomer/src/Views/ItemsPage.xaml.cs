#pragma warning disable CS0618
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using FieldCustomer.General;
using System.Collections.Generic;
using FieldCustomer.Controls;

using Syncfusion.ListView.XForms;
using SelectionControllerExt = FieldCustomer.Views.ListMacro.SelectionControllerExt;
namespace FieldCustomer.Views
{
    public partial class ItemsPage : CoolContentPage
    {
        /// <summary>
        /// Row index of the product opened for detail or quantity update, or -1 when nothing is
        /// pending. It is read together with listcurrent, and OnAppearing resets both once the row
        /// has been refreshed.
        /// </summary>
        int SelectedItem = -1;
        /// <summary>
        /// The list whose DataSource SelectedItem indexes into; null when no row is pending.
        /// </summary>
        SearchableEventList listcurrent;
        /// <summary>
        /// Macro code passed to the constructor. OnAppearing applies it once when
        /// Filter_Detail_Order is 53, then empties it so later appearances skip it.
        /// </summary>
        private string codiceMacro = "";
        public ItemsPage(string scodmacro)
        {
            InitializeComponent();
           

            App.InTransaction = false;

            NavigationPage.SetHasBackButton(this, false);
            codiceMacro = scodmacro;

            // The four product lists share one handler that opens the product detail page.
            // Listcanvass gets its own handler because its rows are CANVASSM objects, not
            // TableArticoli.
            ProductsListSto.SelectionChanging += ListView_SelectionChanging;
            ProductsListAll.SelectionChanging += ListView_SelectionChanging;
            
            ProductsListPromo.SelectionChanging += ListView_SelectionChanging;
            ProductsListNew.SelectionChanging += ListView_SelectionChanging;
            Listcanvass.SelectionChanging += ListView_SelectionCanvass;

            // Each product row is passed to the view model as it appears, so per-row values are
            // set lazily rather than for the whole list up front.
            ProductsListAll.ItemAppearing += ProductsListAll_ItemAppearing;
            ProductsListSto.ItemAppearing += ProductsListAll_ItemAppearing;
            ProductsListPromo.ItemAppearing += ProductsListAll_ItemAppearing;
            ProductsListNew.ItemAppearing += ProductsListAll_ItemAppearing;
            MyMacroList.ItemTapped += MyMacroList_ItemTapped;

            // Each list gets its own SelectionControllerExt instance, built around that same list.
            ProductsListSto.SelectionController = new SelectionControllerExt(ProductsListSto);
            ProductsListAll.SelectionController = new SelectionControllerExt(ProductsListAll);
            ProductsListPromo.SelectionController = new SelectionControllerExt(ProductsListPromo);
            ProductsListNew.SelectionController = new SelectionControllerExt(ProductsListNew);
            MyMacroList.SelectionController = new SelectionControllerExt(MyMacroList);

            // Exactly one of Listcanvass and ProductsListPromo is shown, unless the company check
            // below hides both.
            this.Listcanvass.IsVisible = (App.MyApplication.Type_Canvass == 100);
            this.ProductsListPromo.IsVisible = !(App.MyApplication.Type_Canvass == 100);

            // Case-insensitive substring test: upper-casing Societa makes any spelling of the name
            // that contains it match.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("ZENLETRA") >= 0)
            {
                this.Listcanvass.IsVisible = false;
                this.ProductsListPromo.IsVisible = false;
            }
            App.MyApplication.BackFooter = false;

            // When EnableBackButtonOverride is true, the custom back action replaces plain
            // navigation with the logic below.
            if (EnableBackButtonOverride)
            {

                CustomBackButtonAction = async () =>
                {

                    // In cart mode the page closes at once, without asking for confirmation.
                    if (App.MyApplication.Gestione_Carrello)
                    {
                        Close_Window(this, null);
                        return;
                    }
                    // Otherwise a popup warns that leaving discards the order changes; Close_Popup
                    // keeps the page and Close_Window leaves it.
                    DataTemplate con = new DataTemplate(() =>
                    {
                        Label popupContent = new Label
                        {
                            HeightRequest = 260,
                            WidthRequest = 260,
                            LineBreakMode = LineBreakMode.WordWrap, // Automatic line break
                            BackgroundColor = Color.White,
                            Padding = new Thickness(10, 10, 10, 10),
                            TextColor = Color.FromHex("#484343"),
                            Text = "Attenzione , rientrando le modifiche all'ordine andranno perse. Confermi?",
                        };

                        return popupContent;
                    });
                    popupLayoutClose.PopupView.HeightRequest = 230;
                    popupLayoutClose.PopupView.HeaderTitle = "Attenzione";
                    popupLayoutClose.PopupView.ContentTemplate = con;
                    popupLayoutClose.PopupView.BackgroundColor = Color.White;
                    // Opening the popup is queued on the main thread, so it happens after the back
                    // action returns.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        popupLayoutClose.IsOpen = true;
                    });
                };
            }

            // Filter 53 starts with the macro list in front; a later macro tap calls
            // VisMacrobtn(true) to switch back.
            if (App.MyApplication.Filter_Detail_Order == 53)
            {
                App.MyApplication.View_Macrolist = true;
                VisMacrobtn(false);
            }
        }
        /// <summary>
        /// Applies the tapped macro's code as a filter on the active product list and leaves macro
        /// mode.
        /// </summary>
        private void MyMacroList_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // Any tab other than 1 is forced to 0, so after this line the code goes to
            // ProductsListAll or ProductsListSto.
            if (tabView.SelectedIndex != 1) tabView.SelectedIndex = 0;
            App.MyApplication.View_Macrolist = false;
            switch (tabView.SelectedIndex)
            {
                case 0:
                    ProductsListAll.SearchTextMacro = (e.ItemData as MacroModel).Codice;
                    break;
                case 1:
                    ProductsListSto.SearchTextMacro = (e.ItemData as MacroModel).Codice;
                    break;
                case 2:
                    if (App.MyApplication.Type_Canvass != 100)
                        ProductsListPromo.SearchTextMacro = (e.ItemData as MacroModel).Codice;
                    else
                        Listcanvass.SearchTextMacro = "";
                    break;
                case 3:
                    ProductsListNew.SearchTextMacro = (e.ItemData as MacroModel).Codice;
                    break;
        }

            VisMacrobtn(true);

        }
        /// <summary>
        /// Closes the confirmation popup and keeps the user on this page.
        /// </summary>
        void Close_Popup(object sender, EventArgs e)
        {
            popupLayoutClose.IsOpen = false;
        }
        /// <summary>
        /// Closes the popup and pops this page with animation; the cart-mode back action calls it
        /// directly with null arguments.
        /// </summary>
        async void Close_Window(object sender, EventArgs e)
        {
            popupLayoutClose.IsOpen = false;
            await Navigation.PopAsync(true);
        }
        /// <summary>
        /// Lets the view model prepare each article as its row appears. In canvass mode the first
        /// temporary order line with the same Codice overrides the price, the five discounts, the
        /// canvass ID and progressive, and the stock. The view model then recomputes the displayed
        /// prices.
        /// </summary>
        void ProductsListAll_ItemAppearing(object sender, ItemAppearingEventArgs e)
        {
           
            var Articolo = e.ItemData as TableArticoli;

            (BindingContext as EventListViewModel).Setting_ItemArticoli(Articolo);

            if (App.MyApplication.Type_Canvass == 100)
            {
                for (int i = 0; i <= App.MyApplication.MyOrder.MyDetailOrderTemp.Count - 1; i++)
                {
                    if (App.MyApplication.MyOrder.MyDetailOrderTemp[i].Codice_Articolo_ordine == Articolo.Codice)
                    {
                        Articolo.PrezzoApplicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].Prezzo_Unitario_ordine;

                        Articolo.ScontoP1Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP1_ordine;
                        Articolo.ScontoP2Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP2_ordine;
                        Articolo.ScontoP3Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP3_ordine;
                        Articolo.ScontoP4Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP4_ordine;
                        Articolo.ScontoP5Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP5_ordine;

                        Articolo.IDCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[i].IDCanvass;
                        Articolo.ProgCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[i].ProgCanvass;
                        Articolo.Giacenza_Ord = App.MyApplication.MyOrder.MyDetailOrderTemp[i].Giacenza;


                        (BindingContext as EventListViewModel).Setting_PrezziVisualizza(Articolo);
                        // Only the first matching order line is used.
                        break;
                    }
                }
            }

        }

        /// <summary>
        /// Adds nothing to the base behaviour; event handlers are detached only on confirmed
        /// hardware back.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
        
        /// <summary>
        /// Returns true at once, which consumes the hardware back press; the Yes/No dialog runs
        /// afterwards on the main thread, so x never changes the return value. On Yes, product and
        /// macro handlers are detached, all lists are emptied, Current_art is cleared and the page
        /// is popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            bool x = true;
            Device.BeginInvokeOnMainThread(async () =>
            {
                x = await DisplayAlert("Alert!", "Do you really want to exit?", "Yes", "No");
                if (x)
                {

                    ProductsListSto.SelectionChanging -= ListView_SelectionChanging;
                    ProductsListAll.SelectionChanging -= ListView_SelectionChanging;
                    ProductsListPromo.SelectionChanging -= ListView_SelectionChanging;
                    ProductsListNew.SelectionChanging -= ListView_SelectionChanging;
                    ProductsListAll.ItemAppearing -= ProductsListAll_ItemAppearing;
                    ProductsListSto.ItemAppearing -= ProductsListAll_ItemAppearing;
                    ProductsListPromo.ItemAppearing -= ProductsListAll_ItemAppearing;
                    ProductsListNew.ItemAppearing -= ProductsListAll_ItemAppearing;


                    MyMacroList.ItemTapped -= MyMacroList_ItemTapped;

                    // listcurrent may point to one of the product lists, which are cleared again
                    // below.
                    if (listcurrent != null) listcurrent.DataSource.Items.Clear();

                    ProductsListSto.DataSource.Items.Clear();
                    ProductsListAll.DataSource.Items.Clear();
                    ProductsListPromo.DataSource.Items.Clear();
                    ProductsListNew.DataSource.Items.Clear();

                    MyMacroList.DataSource.Items.Clear();

                    // Clearing Current_art ensures no quantity from this session is carried into
                    // the next detail return.
                    App.MyApplication.MyOrder.Current_art = null;
                    x = true;
                    await Navigation.PopAsync(true);
                }
                else
                {
                    x = false;
                }
            });
            return true;
        }
       
        /// <summary>
        /// Runs on first display and after returning from DetailProduct or ItemsCanvass. The
        /// pending selection is handled first, then the tab is chosen and refreshed. The finally
        /// block always recomputes the total.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
           
            try
            {           
                //returning from detail

                if (App.MyApplication.MyOrder.Current_art == null && SelectedItem >= 0)
                {
                    // Back from detail with no article: the method returns, leaving SelectedItem
                    // and listcurrent set, and the finally block still updates the total.
                    return;
                }

                // A pending row with an article: the ordered quantity and cart icon are copied
                // into the row the user opened.
                if (SelectedItem >= 0 && listcurrent != null && App.MyApplication.MyOrder.Current_art != null && listcurrent.DataSource.DisplayItems[SelectedItem] is TableArticoli)
                {
                    (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).QtaOrdinata = App.MyApplication.MyOrder.Current_art.QtaOrdinata;
                    (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).Imagecarrello = "carriepilogo.png";
                    // Pushes the updated article into the temporary order rows before the view
                    // model recomputes the row.
                    App.MyApplication.MyOrder.Refresh_Row_temp(listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli);

                    (BindingContext as EventListViewModel).Setting_ItemArticoli(listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli);

                    //ordini canvass setto prezzi
                    if (App.MyApplication.Type_Canvass == 100)
                    {
                        // Same lookup as ProductsListAll_ItemAppearing, copying price, discounts
                        // and canvass identifiers but not Giacenza_Ord.
                        for (int i = 0; i <= App.MyApplication.MyOrder.MyDetailOrderTemp.Count - 1; i++)
                        {
                            if (App.MyApplication.MyOrder.MyDetailOrderTemp[i].Codice_Articolo_ordine == (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).Codice)
                            {
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).PrezzoApplicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].Prezzo_Unitario_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP1Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP1_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP2Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP2_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP3Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP3_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP4Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP4_ordine;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ScontoP5Applicato = App.MyApplication.MyOrder.MyDetailOrderTemp[i].scontoP5_ordine;


                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).IDCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[i].IDCanvass;
                                (listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli).ProgCanvass_ordine = App.MyApplication.MyOrder.MyDetailOrderTemp[i].ProgCanvass;
                                (BindingContext as EventListViewModel).Setting_PrezziVisualizza(listcurrent.DataSource.DisplayItems[SelectedItem] as TableArticoli);
                                break;
                            }
                        }
                    }

                    // Redraws only the affected row, then clears the pending pair so the next
                    // appearance goes through normal tab selection.
                    listcurrent.RefreshListViewItem(SelectedItem, 200, true);
                    SelectedItem = -1;
                    listcurrent = null;
                    return;
                }


                // Chooses the starting tab from Filter_Detail_Order: 50 with history → 1, 51 → 2,
                // 52 → 3, anything else → 0. For example, 50 with an empty HistoryEventList falls
                // through to tab 0.
                if (App.MyApplication.Filter_Detail_Order == 50 && (BindingContext as EventListViewModel).HistoryEventList.Count > 0)
                {
                    tabView.SelectedIndex = 1;
                }
                else
                if (App.MyApplication.Filter_Detail_Order == 51)
                {
                    tabView.SelectedIndex = 2;
                }
                else
                   if (App.MyApplication.Filter_Detail_Order == 52)
                {
                    tabView.SelectedIndex = 3;
                }
                else
                {
                    tabView.SelectedIndex = 0;
                }

                // When BackFooter is set, the visible tab's list is refreshed; in canvass mode tab
                // 2 refreshes Listcanvass instead of the promo list.
                if (App.MyApplication.BackFooter)
                {
                    switch (tabView.SelectedIndex)
                    {
                        case 0:
                            ProductsListAll.RefreshView();
                            break;
                        case 1:
                            ProductsListSto.RefreshView();
                            break;
                        case 2:
                            if (App.MyApplication.Type_Canvass == 100)
                            {
                                Listcanvass.RefreshView();
                                
                            }
                            else
                                ProductsListPromo.RefreshView();
                            break;
                        case 3:
                            ProductsListNew.RefreshView();
                            break;
                    }


                } 

                // The constructor sets BackFooter to false, so a first appearance stops here after
                // the optional macro filter.
                if (App.MyApplication.BackFooter == false)
                {


                    if (App.MyApplication.Filter_Detail_Order == 53 && codiceMacro != "")
                    {
                        // Binds the search entry's text to MacroLisSearchTextMacro before
                        // ProductsListAll receives the macro code.
                        SearchEntry.SetBinding(Label.TextProperty, new Binding("MacroLisSearchTextMacro", BindingMode.Default, null, null, null, null));
                        ProductsListAll.SearchTextMacro = codiceMacro;
                        VisMacrobtn(true);
                        codiceMacro = "";
                    }

                    return;
                }

                // Reached only with BackFooter true: the visible list is refreshed again from
                // index 0.
                switch (tabView.SelectedIndex)
                {
                    case 0:
                        ProductsListAll.RefreshListViewItem(0, 20, true);
                        break;
                    case 1:
                        ProductsListSto.RefreshListViewItem(0, 20, true);
                        break;
                    case 2:
                        if (App.MyApplication.Type_Canvass == 100)
                        {
                            Listcanvass.RefreshListViewItem(0, 20, true);
                            
                        }
                        else
                            ProductsListPromo.RefreshListViewItem(0, 20, true);
                        break;
                    case 3:
                        ProductsListNew.RefreshListViewItem(0, 20, true);
                        break;
                }
                // Saves the temporary order header to the local database after the list refresh.
                App.myDB.Refresh_Header_Temp(App.MyApplication.MyOrder.MyHeaderOrderTemp);
            }
            finally
            {
                // Runs on every exit, including the early returns. Gift plus ordered quantity is
                // summed over all temporary lines; lines of 3+1 and 2+0 show "6".
                double tot = 0;
                foreach (TEMP_Righe_Ordini art in App.MyApplication.MyOrder.MyDetailOrderTemp)
                {
                    tot = tot + art.Quantita_Omaggio_ordine + art.Quantita_ordine;
                }
               btntot.Text=tot.ToString();
            }
        }

        /// <summary>
        /// Does the same as MyMacroList_ItemTapped, but takes the first newly selected MacroModel
        /// and does not reset View_Macrolist.
        /// </summary>
        private async void ListView_SelectionChangingMacro(object sender, ItemSelectionChangingEventArgs e)
        {
            // As with tapping, the index ends as 0 or 1, so only the first two cases take effect.
            if (tabView.SelectedIndex != 1) tabView.SelectedIndex = 0;
            switch (tabView.SelectedIndex)
            {
                case 0:
                    ProductsListAll.SearchTextMacro = (e.AddedItems[0] as MacroModel).Codice;
                    break;
                case 1:
                    ProductsListSto.SearchTextMacro = (e.AddedItems[0] as MacroModel).Codice;
                    break;
                case 2:
                    if (App.MyApplication.Type_Canvass != 100)
                        ProductsListPromo.SearchTextMacro = (e.AddedItems[0] as MacroModel).Codice;
                    break;
                case 3:
                    ProductsListNew.SearchTextMacro = (e.AddedItems[0] as MacroModel).Codice;
                    break;
        }
            // Emptying AddedItems after use matches the other selection handlers in this page.
            e.AddedItems.Clear();

            VisMacrobtn(true);

        }

        /// <summary>
        /// Forwards the canvass code to the page's view model.
        /// </summary>
        public async void Show_Canvass(string scodice) {
           (BindingContext as EventListViewModel).Show_Canvass(scodice);
        }
       
        /// <summary>
        /// Records art's position in the active tab's list and applies Current_art's quantity to
        /// the matching displayed row. IndexOf returns -1 when art is absent, which skips the
        /// update. In canvass mode tab 2 has no product list, so nothing is updated.
        /// </summary>
        public void Setting_Qta(TableArticoli art)
        {
            switch (tabView.SelectedIndex)
            {
                case 0:
                    SelectedItem = (ProductsListAll.ItemsSource as List<TableArticoli>).IndexOf(art);
                    listcurrent = ProductsListAll;
                    break;
                case 1:
                    SelectedItem = (ProductsListSto.ItemsSource as List<TableArticoli>).IndexOf(art);
                    listcurrent = ProductsListSto;
                    break;
                case 2:
                    SelectedItem = -1;
                    listcurrent = null;
                    if (App.MyApplication.Type_Canvass != 100)
                    {
                        SelectedItem = (ProductsListPromo.ItemsSource as List<TableArticoli>).IndexOf(art);
                        listcurrent = ProductsListPromo;
                    }
                    break;
                case 3:
                    SelectedItem = (ProductsListNew.ItemsSource as List<TableArticoli>).IndexOf(art);
                    listcurrent = ProductsListNew;
                    break;
            }

            try
            {
                // The row updated is the first displayed item whose Codice equals Current_art's,
                // which need not be art itself.
                if (SelectedItem >= 0 && listcurrent != null && App.MyApplication.MyOrder.Current_art != null)
                {
                       // Count() > 0 checks for a match before First(), which would throw on an
                       // empty result.
                       if (listcurrent.DataSource.DisplayItems.Where(ee => (ee as TableArticoli).Codice == App.MyApplication.MyOrder.Current_art.Codice).Count() > 0)
                    { 
                        var art1 = listcurrent.DataSource.DisplayItems.Where(ee => (ee as TableArticoli).Codice == App.MyApplication.MyOrder.Current_art.Codice).First() as TableArticoli;

                        if (art1 != null)
                        {
                            art1.QtaOrdinata = App.MyApplication.MyOrder.Current_art.QtaOrdinata;
                            art1.Imagecarrello = "carriepilogo.png";
                            App.MyApplication.MyOrder.Refresh_Row_temp(art1);

                            (BindingContext as EventListViewModel).Setting_ItemArticoli(art1);
                        }
                    }
                    
                }
                // Clearing the pair here stops OnAppearing from applying the same quantity a
                // second time.
                SelectedItem = -1;
                listcurrent = null;
            }
            catch { }
        }
        /// <summary>
        /// Opens the selected canvass. The row's index and list are stored, the view model reloads
        /// canvass items for its ID and PROGRESSIVO, and ItemsCanvass is pushed with the view
        /// model's collections.
        /// </summary>
        async void ListView_SelectionCanvass(object sender, ItemSelectionChangingEventArgs e)
        {
          
               
                // Index is taken from DataSource.Items, matching the handling of product rows.
                SelectedItem = (sender as SearchableEventList).DataSource.Items.IndexOf(e.AddedItems[0] as CANVASSM);
                listcurrent = sender as SearchableEventList;

             (ProductsListAll.BindingContext as EventListViewModel).RefreshCanvassItems((e.AddedItems[0] as CANVASSM).ID, (e.AddedItems[0] as CANVASSM).PROGRESSIVO);
           
            // The selection is cleared only after the push completes, so the canvass row has no
            // selection when the user comes back.
            await Application.Current.MainPage.Navigation.PushAsync(new ItemsCanvass((Listcanvass.BindingContext as EventListViewModel).CanvassVItems, (ProductsListAll.BindingContext as EventListViewModel).CanvassOItems, e.AddedItems[0] as CANVASSM, (Listcanvass.BindingContext as EventListViewModel).EventItems));
            (sender as SearchableEventList).SelectedItems.Clear();
            e.AddedItems.Clear();


        }

        /// <summary>
        /// Opens DetailProduct for the tapped article with the list's ItemsSource, the row index
        /// and the article code. On return, OnAppearing uses SelectedItem and listcurrent to update
        /// that row.
        /// </summary>
        async void ListView_SelectionChanging(object sender, ItemSelectionChangingEventArgs e)
        {
            SelectedItem = (sender as SearchableEventList).DataSource.Items.IndexOf(e.AddedItems[0] as TableArticoli);
            listcurrent = sender as SearchableEventList;

            var detail = new DetailProduct((sender as SearchableEventList).ItemsSource as List<TableArticoli>, SelectedItem, (e.AddedItems[0] as TableArticoli).Codice);
            // The detail page is shown modally and without animation.
            await Application.Current.MainPage.Navigation.PushModalAsync(detail, false);

            (sender as SearchableEventList).SelectedItems.Clear();
            e.AddedItems.Clear();

        }

        /// <summary>
        /// Swaps the title for the search box and clears the macro list's filter text. The box
        /// grows from 0 to TitleView.Width in 16 ms frames over 250 ms, with opacity tracking
        /// width/TitleView.Width. Halfway, width is W/2 and opacity is 0.5; on completion the entry
        /// gets focus.
        /// </summary>
        private void SearchButton_Clicked(object sender, EventArgs e)
        {
            SearchButton.IsVisible = false;
            Search.IsVisible = true;
            Title.IsVisible = false;
            MyMacroList.SearchTextMacro = "";

            if (TitleView != null)
            {
                var animation = new Animation(property =>
                {
                    Search.WidthRequest = property;
                    var opacity = property / TitleView.Width;
                    Search.Opacity = opacity;

                }, 0, TitleView.Width, Easing.Linear);

                animation.Commit(Search, "Expand", 16, 250, Easing.Linear, (p, q) => SearchExpandAnimationCompleted());
            }
        }

        /// <summary>
        /// Shrinks the search box from TitleView.Width to 0 with fading opacity; Search is hidden
        /// and Title shown only when the animation completes. The entry text is cleared at once.
        /// When TitleView is null, Search stays visible.
        /// </summary>
        private void BackToTitle_Clicked(object sender, EventArgs e)
        {
            SearchButton.IsVisible = true;

            if (TitleView != null)
            {

                var animation = new Animation(property =>
                {
                    Search.WidthRequest = property;
                    var opacity = property / TitleView.Width;
                    Search.Opacity = opacity;

                }, TitleView.Width, 0, Easing.Linear);

                animation.Commit(Search, "Shrink", 16, 250, Easing.Linear, (p, q) => SearchBoxAnimationCompleted());
            }

            SearchEntry.Text = string.Empty;
        }

        private void SearchBoxAnimationCompleted()
        {
            Search.IsVisible = false;
            Title.IsVisible = true; 
        }
        /// <summary>
        /// Toggles search: opens it while the search button is visible, otherwise returns to the
        /// title.
        /// </summary>
        private void BackToCloseClicked(object sender, EventArgs e)
        {
            if (SearchButton.IsVisible){
                SearchButton_Clicked(this, null);
                return;
            }

            BackToTitle_Clicked(this, null);
        }

        /// <summary>
        /// Focus is given only after the expand animation ends, when the entry is fully visible.
        /// </summary>
        private void SearchExpandAnimationCompleted()
        {
            SearchEntry.Focus();
        }

    }
}
