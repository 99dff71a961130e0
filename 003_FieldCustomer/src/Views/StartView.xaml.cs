/*
 * Drives the start page: logo, brand carousels, grouped catalog, drawer menu and the many taps
 * that open an order. Every order entry point first sets CodMacro and
 * App.MyApplication.Filter_Detail_Order, then calls Start_Order. Start_Order checks login and data
 * freshness, then either offers a recovery popup or builds a new Cl_Order and pushes ItemsPage.
 * The popup's answer handlers read inumordapero, set while the popup is prepared, to decide how
 * the order is rebuilt. OnAppearing and RefreshMenu replace the view models of GroupLayout and
 * PDFLayout so their contents reload.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Syncfusion.SfNavigationDrawer.XForms;
using Syncfusion.ListView.XForms;
using System.Collections.ObjectModel;
using FieldCustomer.ViewModels;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Syncfusion.SfCarousel.XForms;
using FieldCustomer.Models;
using FieldCustomer.General;

namespace FieldCustomer.Views
{
    public partial class StartView : ContentPage
    {
        /// <summary>
        /// Group code handed to ItemsPage on the new-order paths. Every entry point clears it first
        /// so a previous catalog tap cannot leak through. Only the catalog tap handlers set it,
        /// from a MovieYear.
        /// </summary>
        private string CodMacro = "";
        private bool IsPresented;
        /// <summary>
        /// Limits the temp-order recovery check in OnAppearing to the first appearance.
        /// </summary>
        private bool MainOpen = true;
        /// <summary>
        /// -1 means no open order is pending. Any other value is the open-order number from
        /// Verifica_Order, which SiRecupera_Clicked passes to Cl_Order with code 32. Both popup
        /// answers reset it to -1.
        /// </summary>
        private int inumordapero = -1;
        private int Quale_Recupero = 33;
        /// <summary>
        /// Supplies the drawer's items. Handle_ItemTapped reads them back through
        /// navigationList.ItemsSource.
        /// </summary>
        MenuCollectionViewModel list_menu = new MenuCollectionViewModel();
        #region Constructor

        public StartView()
        {
            InitializeComponent();
            // Footers are set once here. The popup bodies are rebuilt each time a popup is shown.
            popupLayout.PopupView.FooterTemplate = CreateCloseButtonTemplate();
            popupLayoutLogout.PopupView.FooterTemplate = new DataTemplate(() => new LogoutButtonsTemplate { root = this }.LoadDataTemplate());
            popupRecupera_Ordine.PopupView.FooterTemplate = new DataTemplate(LoadRecoveryButtonsTemplate);
            rotator_marchi.ItemTemplate = CreateMarchiImageTemplate();
            listamarchi.ItemTemplate = CreateCatalogItemTemplate();

            // If the 100k file exists in DirPhoto, or failing that logo_azienda.jpg exists in
            // DirApplication, the logo shows DirApplication/logo_azienda.jpg. If neither exists,
            // Source is left unchanged.
            if (File.Exists(System.IO.Path.Combine(App.MyApplication.DirPhoto, "logo_azienda.100k.jpg")))
            {
                logoazienda.Source = System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg");
            }
            else
            {
                if (File.Exists(System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg")))
                {
                    logoazienda.Source = System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg");
                }
            }

            // Initial view models. OnAppearing disposes of these and replaces them on every
            // appearance.
            GroupLayout.BindingContext = new MenuListModel();
            PDFLayout.BindingContext = new CarouselViewModel();


            #region navbar
            navigationList.ItemsSource = list_menu.MenuCollection;
            #endregion

            #region carrello
            // The three tiles do the same as btncarrello, btnpromo and btnnovita, with filter
            // values 50, 51 and 52.
            grdcarrello.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => {
                    CodMacro = "";
                    App.MyApplication.Filter_Detail_Order = 50;
                    Start_Order();
                })
            });

            grdpromo.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => {
                    CodMacro = "";
                    App.MyApplication.Filter_Detail_Order = 51;
                    Start_Order();
                })
            });
            grdnovita.GestureRecognizers.Add(new TapGestureRecognizer()
            {
                Command = new Command(() => {
                    CodMacro = "";
                    App.MyApplication.Filter_Detail_Order = 52;
                    Start_Order();
                })
            });

            #endregion
        }

        /// <summary>
        /// Runs on every appearance, including the return from ItemsPage or Trasmissione, so the
        /// page refreshes its content each time.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Hides the progress bar that Show_Wait may have shown before navigating away.
            Reset(false);

            lbltotordini.Text = App.myDB.TotOrd_Open();

            if (MainOpen)
            {
                MainOpen = false;
                if (App.myDB.Verifica_TmpOrder())
                {
                    // Passing -1 selects the generic recovery message and leaves inumordapero at
                    // -1, so a yes answer rebuilds the order with code 31.
                    Message_Popup_Recupera(-1);
                }
            }

            // Each appearance shows the rotator with autoplay and hides the carousel.
            // Carousel_SelectionChanged is what stops autoplay.
            rotator_marchi.EnableAutoPlay = true;
            rotator_marchi.IsVisible = true;
            carousel_marchi.IsVisible = false;
            if (File.Exists(System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg")))
            {
                logoazienda.Source = System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg");
            }
            // The old model gets its Refresh_list call before it is detached and a fresh
            // MenuListModel is attached.
            if (GroupLayout.BindingContext != null)
            {
                (GroupLayout.BindingContext as MenuListModel).Refresh_list();
            }
            GroupLayout.BindingContext = null;
            GroupLayout.BindingContext = new MenuListModel();
            // The old carousel model is disposed before it is replaced. RefreshMenu follows the
            // same dispose-then-replace order.
            if (PDFLayout.BindingContext != null)
            {
                (PDFLayout.BindingContext as CarouselViewModel).Dispose_Carousel();
            }
            PDFLayout.BindingContext = null;
            PDFLayout.BindingContext = new CarouselViewModel();
            // Shows the next delivery date from Calcola_DataCons as dd/MM/yyyy.
            txtdataprox.Text = App.MyApplication.Calcola_DataCons().ToString("dd/MM/yyyy");
        }

        #endregion

        private void Menu_Clicked(object sender, EventArgs args)
        {
            // ToggleDrawer flips the drawer's state, so a second tap closes it again.
            IsPresented = true;
            this.navigationDrawer.ToggleDrawer();
        }

        private async void SettingButton_Clicked(object sender, EventArgs args)
        {
            // The cast needs MainPage to be a NavigationPage. Any other page type throws
            // InvalidCastException.
            await ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new Parametri(), false);
        }

        /// <summary>
        /// Wired to Trasmissione's RefreshMenu event in Handle_ItemTapped. After a sync it reloads
        /// the logo, PDF carousel, macro departments, catalog groups and open-order total.
        /// </summary>
        private void RefreshMenu(object sender, EventArgs evt)
        {
            if (File.Exists(System.IO.Path.Combine(App.MyApplication.DirPhoto, "logo_azienda.100k.jpg")))
            {
                logoazienda.Source = System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg");
            }
            else
            {
                if (File.Exists(System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg")))
                {
                    logoazienda.Source = System.IO.Path.Combine(App.MyApplication.DirApplication, "logo_azienda.jpg");
                }
            }
            (PDFLayout.BindingContext as CarouselViewModel).Dispose_Carousel();
            PDFLayout.BindingContext = null;
            PDFLayout.BindingContext = new CarouselViewModel();
            // MacroEvents is reread from the database before the group model is rebuilt.
            App.MyApplication.MacroEvents = App.myDB.Leggi_Macroreparti();
            (GroupLayout.BindingContext as MenuListModel).Dispose_list();
            GroupLayout.BindingContext = null;
            GroupLayout.BindingContext = new MenuListModel();
            lbltotordini.Text = App.myDB.TotOrd_Open();
        }

        /// <summary>
        /// Greys out every drawer item except the tapped one, then matches the tapped item's
        /// MenuItem text exactly. An unmatched label does nothing, but the drawer still closes.
        /// </summary>
        private void Handle_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            for (int item = 0; item < (navigationList.ItemsSource as ObservableCollection<MenuCollectionModel>).Count; item++)
            {
                MenuCollectionModel currentitem = (navigationList.ItemsSource as ObservableCollection<MenuCollectionModel>)[item];
                if (e.ItemData as MenuCollectionModel != currentitem)
                {
                    currentitem.FontColor = Color.FromHex("#8e8e92");
                    
                }
            }


            MenuCollectionModel currentitemx = e.ItemData as MenuCollectionModel;

            if (currentitemx.MenuItem == "Sincronizza")
            {
                Trasmissione p = new Trasmissione(false);
                // Subscribing here lets the sync page trigger RefreshMenu on this page when it
                // reports back.
                p.RefreshMenu += RefreshMenu;
                ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(p,false);
            }
            else if(currentitemx.MenuItem == "Login")
            {
                ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new LoginPage(), false);
            }
            else if(currentitemx.MenuItem == "About")
            {
                ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new AboutPage(), false);
            }
            else if (currentitemx.MenuItem == "Offerte")
            {
                CodMacro = "";
                // Same filter value as the promo tile and btnpromo, so both routes open the same
                // order view.
                App.MyApplication.Filter_Detail_Order = 51;
                Start_Order();
            }
            else if (currentitemx.MenuItem == "Ordini")
            {
                ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new OrdersHistory(), false);
            }
            else if (currentitemx.MenuItem == "Storico")
            {
                CodMacro = "";
                App.MyApplication.Filter_Detail_Order = 50;
                Start_Order();
            }
            else if (currentitemx.MenuItem == "Categorie")
            {
                CodMacro = "";
                App.MyApplication.Filter_Detail_Order = 53;
                Start_Order();
            }
            else if (currentitemx.MenuItem == "Logout")
            {
                // Opens a confirmation popup, or a plain alert when nobody is logged in.
                Message_Popup_Logout();
            }
            else if (currentitemx.MenuItem == "Account")
            {
                ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new AccountProfile(), false);
            }
            
            // On iOS the drawer is closed explicitly. On other platforms it is toggled, which
            // closes it because it is open when an item is tapped.
            if (Device.RuntimePlatform == Device.iOS)
                this.navigationDrawer.IsOpen = false;
            else
                this.navigationDrawer.ToggleDrawer();


        }



        private void btncarrello_Clicked(object sender, EventArgs e)
        {
            CodMacro = "";
            App.MyApplication.Filter_Detail_Order = 50;
            Start_Order();
        }

        private void btnpromo_Clicked(object sender, EventArgs e)
        {
            CodMacro = "";
            App.MyApplication.Filter_Detail_Order = 51;
            Start_Order();
        }

        private void btnnovita_Clicked(object sender, EventArgs e)
        {
            CodMacro = "";
            App.MyApplication.Filter_Detail_Order = 52;
            Start_Order();
        }

        /// <summary>
        /// Stores the selected index, which OnImageListCarouselNameTapped later uses to pick the
        /// PDF, and stops the rotator's autoplay.
        /// </summary>
        private void Carousel_SelectionChanged(object sender, Syncfusion.SfCarousel.XForms.SelectionChangedEventArgs e)
        {
            CodMacro = "";
            (PDFLayout.BindingContext as CarouselViewModel).ItemSelected = (sender as SfCarousel).SelectedIndex;
            rotator_marchi.EnableAutoPlay = false;
        }

        private void OnImageCarouselNameTapped(object sender, EventArgs args)
        {
            try
            {
                CodMacro = "";
                (PDFLayout.BindingContext as CarouselViewModel).ViewPDF((PDFLayout.BindingContext as CarouselViewModel).GetPdfName(((sender as Image).Source as FileImageSource).File));
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void OnImageListCarouselNameTapped(object sender, EventArgs args)
        {
            try
            {
                CodMacro = "";
                (PDFLayout.BindingContext as CarouselViewModel).ViewPDF((PDFLayout.BindingContext as CarouselViewModel).CarouselCollection[(PDFLayout.BindingContext as CarouselViewModel).ItemSelected].Name);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private async void OnImageListmarchilNameTapped(object sender, EventArgs args)
        {
            CodMacro = "";
            SfListView lst = sender as SfListView;
            if (lst != null)
            {
                // The list's TabIndex serves as the index into MoviesList. If the sender is not an
                // SfListView, CodMacro stays empty and the order starts with no group.
                CodMacro = (GroupLayout.BindingContext as MenuListModel).MoviesList[lst.TabIndex].MovieYear;
            }
            App.MyApplication.Filter_Detail_Order = 53;
            Start_Order();


        }

        private async void TapGestureRecognizer_Tapped(object sender, EventArgs args)
        {
            CodMacro = "";
            // Looks for the first group whose ImageName equals the tapped card's PdfModel
            // ImageName. With no match nothing starts; with a match, that group's MovieYear
            // becomes CodMacro under filter 53.
            if ((GroupLayout.BindingContext as MenuListModel).MoviesList.Where(ee => ee.ImageName == ((sender as Image).Parent.BindingContext as PdfModel).ImageName).Count() > 0)
            {
                if ((GroupLayout.BindingContext as MenuListModel).MoviesList.Where(ee => ee.ImageName == ((sender as Image).Parent.BindingContext as PdfModel).ImageName).First() != null)
                {
                    CodMacro = (GroupLayout.BindingContext as MenuListModel).MoviesList.Where(ee => ee.ImageName == ((sender as Image).Parent.BindingContext as PdfModel).ImageName).First().MovieYear;
                    App.MyApplication.Filter_Detail_Order = 53;
                    Start_Order();

                }
            }
        }

        private void Close_Logout(object sender, EventArgs e)
        {
            // Set_Logout clears the stored login by writing an empty string. The popup closes
            // without waiting for that update to finish.
            Set_Logout();
            popupLayoutLogout.IsOpen = false;
        }

        private void NoClose_Logout(object sender, EventArgs e)
        {
            popupLayoutLogout.IsOpen = false;
        }

        private void Close_Popup(object sender, EventArgs e)
        {
            popupLayout.IsOpen = false;
        }

        private async void Set_Logout()
        {
            await App.myDB.Update_login_status("");

        }

        /// <summary>
        /// Shows or hides the progress bar on the main thread. This page only calls it with false.
        /// </summary>
        async Task Reset(bool enabled)
        {
            Device.InvokeOnMainThreadAsync(() => {
                if (!enabled)
                {
                    progressbar.IsVisible = false;
                }
                else
                {
                    progressbar.IsVisible = true;
                }
            });
        }

        /// <summary>
        /// With -1 it keeps the generic message. With an open-order number it stores the number in
        /// inumordapero and uses the open-order message.
        /// </summary>
        private void Message_Popup_Recupera(int inum)
        {
            Label popupContent;
            string smessage = "";

            smessage = "Vuoi recuperare l'ordine che si stava inserendo?";
            if (inum != -1)
            {
                inumordapero = inum;
                smessage = "Vuoi completare l'ordine che é rimasto aperto ?";
            }

            DataTemplate popupTemplate = new DataTemplate(() =>
            {
                popupContent = new Label();
                popupContent.HeightRequest = 260;
                popupContent.WidthRequest = 260;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.BackgroundColor = Color.White;
                popupContent.Padding = new Thickness(10, 10, 10, 10);
                popupContent.Text = smessage;
                return popupContent;
            });
            popupRecupera_Ordine.PopupView.HeightRequest = 230;
            popupRecupera_Ordine.PopupView.HeaderTitle = "Attenzione";
            popupRecupera_Ordine.PopupView.ContentTemplate = popupTemplate;
            popupRecupera_Ordine.PopupView.BackgroundColor = Color.White;
            // Opening is queued to the main thread so the popup can be requested from OnAppearing
            // or Start_Order.
            Xamarin.Forms.Device.BeginInvokeOnMainThread(async () => {
                popupRecupera_Ordine.IsOpen = true;
            });
        }

        /// <summary>
        /// Generic alert shown in popupLayout. Its footer is the close button created in the
        /// constructor.
        /// </summary>
        private void Message_Popup(string smessaggio)
        {
            Label popupContent;
            string smessage = smessaggio;

            DataTemplate popupTemplate = new DataTemplate(() =>
            {
                popupContent = new Label();
                popupContent.HeightRequest = 260;
                popupContent.WidthRequest = 260;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.BackgroundColor = Color.White;
                popupContent.TextColor = Color.FromHex("#484343");
                popupContent.Padding = new Thickness(10, 10, 10, 10);
                popupContent.Text = smessage;
                return popupContent;
            });

            popupLayout.PopupView.HeightRequest = 230;
            popupLayout.PopupView.HeaderTitle = "Attenzione";
            popupLayout.PopupView.ContentTemplate = popupTemplate;
            popupLayout.PopupView.BackgroundColor = Color.White;
            popupLayout.IsOpen = true;
        }

        private void Message_Popup_Logout()
        {
            Label popupContent;
            string smessage = "";

            // Without a login the user gets an alert instead of the confirmation.
            if (!App.myDB.Verifica_login())
            {
                Message_Popup("Non é stato effettuato il login");
                return;
            }
            smessage = "Confermi il logout?";


            DataTemplate popupTemplate = new DataTemplate(() =>
            {
                popupContent = new Label();
                popupContent.HeightRequest = 260;
                popupContent.WidthRequest = 260;
                popupContent.LineBreakMode = LineBreakMode.WordWrap;
                popupContent.BackgroundColor = Color.White;
                popupContent.Padding = new Thickness(10, 10, 10, 10);
                popupContent.Text = smessage;
                return popupContent;
            });


            popupLayoutLogout.PopupView.HeightRequest = 230;

            popupLayoutLogout.PopupView.HeaderTitle = "Attenzione";
            popupLayoutLogout.PopupView.ContentTemplate = popupTemplate;
            popupLayoutLogout.PopupView.BackgroundColor = Color.White;
            popupLayoutLogout.IsOpen = true;

        }


        /// <summary>
        /// Yes answer to the recovery popup: disposes the current order and shows the wait bar.
        /// </summary>
        private async void SiRecupera_Clicked(object sender, EventArgs args)
        {
            popupRecupera_Ordine.IsOpen = false;
            if (App.MyApplication.MyOrder != null)
            {
                App.MyApplication.MyOrder.Dispose();
            }
            System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Show_Wait));
            t.Start();
            if (inumordapero != -1)
            {
                // The order is built off the UI thread. An open-order number gives Cl_Order(32,
                // number, …); otherwise Cl_Order(31, 0, …) is used.
                App.MyApplication.MyOrder = await Task.Run(() => new Cl_Order(32, inumordapero, App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
            }
            else
            {
                App.MyApplication.MyOrder = await Task.Run(() => new Cl_Order(31, 0, App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
            }
            inumordapero = -1;
            // ItemsPage receives an empty group code here rather than CodMacro.
            Device.BeginInvokeOnMainThread(async () => await ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new ItemsPage(""), false));
        }

        /// <summary>
        /// No answer: Empty_Temp always runs. Only when an open order was offered is a new
        /// Cl_Order(33, 0, …) built and ItemsPage opened with filter 50. For the temp-order popup
        /// the page simply stays.
        /// </summary>
        private async void NoRecupera_Clicked(object sender, EventArgs args)
        {
            App.myDB.Empty_Temp();
            popupRecupera_Ordine.IsOpen = false;
            if (inumordapero != -1)
            {
                System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Show_Wait));
                t.Start();
                App.MyApplication.MyOrder = await Task.Run(() => new Cl_Order(33, 0, App.MyApplication.MyParametry.Cliente_Codice_Fittizio));
                inumordapero = -1;
                App.MyApplication.Filter_Detail_Order = 50;
                Device.BeginInvokeOnMainThread(async () => await ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new ItemsPage(""), false));
            }

            inumordapero = -1;
        }

        /// <summary>
        /// Runs on the thread the callers start and marshals the visibility change back to the main
        /// thread.
        /// </summary>
        private void Show_Wait()
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                progressbar.IsVisible = true;
            });
        }

        /// <summary>
        /// Started on its own thread by Start_Order's non-cart branch. It disposes the old order,
        /// builds Cl_Order(33, 0, …) on that thread, then pushes ItemsPage with CodMacro on the
        /// main thread.
        /// </summary>
        private void P_StartPage()
        {
            if(App.MyApplication.MyOrder != null)
            {
                App.MyApplication.MyOrder.Dispose();
            }
            App.MyApplication.MyOrder = new Cl_Order(33, 0, App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
            Device.BeginInvokeOnMainThread(async () => await ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new ItemsPage(CodMacro), false));

        }

        /// <summary>
        /// Returns at once while App.InTransaction is set. The login and freshness checks apply
        /// only when Cliente_Codice_Fittizio is non-empty.
        /// </summary>
        private async void Start_Order()
        {
            if (App.InTransaction) return;
            if (App.MyApplication.MyParametry.Cliente_Codice_Fittizio != "")
            {
                if (!App.myDB.Verifica_login())
                {
                    Message_Popup("Per ordinare é necessario inserire il login");
                    return;
                }

                // If the parameters were last updated before today and Verifica_Se_Da_Ricevere
                // reports data to receive, the user goes to Trasmissione(true) instead of
                // ordering.
                if (App.MyApplication.MyParametry.Data_Aggiornamento < DateTime.Today)
                {
                    if (Cl_Trasmission.Verifica_Se_Da_Ricevere())
                    {
                        ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new Trasmissione(true), false);
                        return;
                    }
                }
            }
            int iiiii = -1;
            // With Gestione_Carrello on, an open order is looked up only when no temp order
            // exists. For example, if Verifica_TmpOrder returns true, iiiii stays -1 and a new
            // Cl_Order(31, …) is built directly, with no popup.
            if (App.MyApplication.Gestione_Carrello)
            {
                if (!App.myDB.Verifica_TmpOrder())
                {
                    iiiii = App.myDB.Verifica_Order();
                }
                if (iiiii != -1)
                {

                    inumordapero = iiiii;
                    // Any value other than -1 means an open order exists, so the user is asked
                    // whether to complete it. The popup's answer handlers take over from here.
                    Message_Popup_Recupera(iiiii);
                }
                else
                {

                    if (App.MyApplication.MyOrder != null)
                    {
                        App.MyApplication.MyOrder.Dispose();
                    }
                    System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Show_Wait));
                    t.Start();
                    // In this branch the order is built synchronously on the calling thread, and
                    // only the navigation is queued to the main thread.
                    App.MyApplication.MyOrder = new Cl_Order(31, 0, App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
                    Device.BeginInvokeOnMainThread(async () => await ((NavigationPage)Xamarin.Forms.Application.Current.MainPage).Navigation.PushAsync(new ItemsPage(CodMacro), false));
                }
            }
            else
            {
                // Without cart management the open-order check always runs. If none is found,
                // P_StartPage builds the order on a background thread.
                iiiii = App.myDB.Verifica_Order();
                if (iiiii != -1)
                {
                    inumordapero = iiiii;
                    Message_Popup_Recupera(iiiii);
                }
                else
                {
                    System.Threading.Thread t = new System.Threading.Thread(new System.Threading.ThreadStart(Show_Wait));
                    t.Start();

                    System.Threading.Thread m = new System.Threading.Thread(new System.Threading.ThreadStart(P_StartPage));
                    m.Start();
                }
            }
        }

    }
}
