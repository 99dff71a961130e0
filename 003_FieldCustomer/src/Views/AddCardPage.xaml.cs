/*
 * Collects card details, validates them and charges the order's fees, then registers and transmits
 * the order. The flow is SfButton_Clicked, then Start_Pay on a worker thread, then Pay on a second
 * thread, which calls Cl_Pagamento.Call_Payment. Prosegui then saves the order through App.myDB
 * and sends it with Cl_Trasmission. Navigatetoback finally replaces this page with the success
 * page. Failures either push PaymentTransactionFailed or show a popup. The item list and the
 * shared App.MyApplication order header feed both the payment and the registration.
 */
using FieldCustomer.Controls;
using FieldCustomer.General;
using FieldCustomer.Models;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.ProgressBar;
using System;
using System.Collections.Generic;
using System.Threading;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddCardPage : ContentPage
    {
        /// <summary>
        /// The same list is passed to Cl_Pagamento and to Registra_Ordine.
        /// </summary>
        List<TableArticoli> ListItems;
        public AddCardPage(List<TableArticoli> listItems)
        {
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "Carrello");

            ListItems = listItems;
        }

        /// <summary>
        /// Checks card number, CVV, surname and name in that order. The first empty or null field
        /// stops the check with a popup. Whitespace-only text passes.
        /// </summary>
        bool F_VerificaCampi()
        {
            if (cardNumberEntry.Text == "" || cardNumberEntry.Text == null)
            {
                Message_Popup("Digitare il numero della carta");
                return false;
            }

            if (cvvEntry.Text == "" || cvvEntry.Text == null)
            {
                Message_Popup("Digitare il cvv");
                return false;
            }


            if (surnameEntry.Text == "" || surnameEntry.Text == null)
            {
                Message_Popup("Digitare il cognome intestatario");
                return false;
            }

            if (nameEntry.Text == "" || nameEntry.Text == null)
            {
                Message_Popup("Digitare il nome dell'intestatario");
                return false;
            }

            return true;
        }



        void Close_Popup(object sender, EventArgs e)
        {
            popupLayout.IsOpen = false;
        }

        /// <summary>
        /// Rebuilds the label template on every call, so the popup always shows the latest message
        /// under the fixed "Attenzione" header.
        /// </summary>
        void Message_Popup(string smessage)
        {
            Label popupContent;
            DataTemplate ItemTemplate2 = new DataTemplate(() =>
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
            popupLayout.PopupView.ContentTemplate = ItemTemplate2;
            popupLayout.PopupView.FooterTemplate = PopupOkButtonTemplate;
            popupLayout.PopupView.BackgroundColor = Color.White;
            popupLayout.IsOpen = true;

        }

        void sfComboBox_DropDownOpen(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Marshals to the main thread because both Pay and Prosegui run on worker threads. The pay
        /// button is disabled exactly while the progress bar shows.
        /// </summary>
        void Show_Wait(bool visible)
        {
            Device.InvokeOnMainThreadAsync(() =>
            {
                progressbar.IsVisible = visible;
                btnpay.IsEnabled = !visible;
            });
        }

        void Pay()
        {

            string sOrdine = App.MyApplication.MyOrder.MyHeaderOrder.NumeroOrdine.ToString();

            // An order number of 0 means none is assigned yet, so the next number is taken from
            // the database.
            if (sOrdine == "0")
            {
                sOrdine = App.myDB.Prossimo_Ordine().ToString();
            }

            decimal totSpese = 0, totSpIva = 0;
            // Fees apply if there is a fixed fee or the order is not deferred. Shipping is added
            // only for non-deferred orders. For example, a fixed fee of 5 and shipping of 10 give
            // totSpese 15. A deferred order with a fixed fee of 0 leaves both totals at 0.
            if (App.MyApplication.MyParametryCustomer.SPESEFISSE > 0 || App.MyApplication.MyOrder.MyHeaderOrder.Differito != "S")
            {
                totSpese = Convert.ToDecimal(App.MyApplication.MyParametryCustomer.SPESEFISSE);

                if (App.MyApplication.MyOrder.MyHeaderOrder.Differito != "S" && App.MyApplication.SpeseSpedizione > 0)
                {
                    totSpese += Convert.ToDecimal(App.MyApplication.SpeseSpedizione);
                }

                // Adds 22% VAT, so 15 gives 3.3 and the amount charged is 18.3.
                totSpIva = totSpese * 22 / 100;
            }

           
            var wp = new Cl_Pagamento(ListItems, "Mastercard",
                cardNumberEntry.Text, cvvEntry.Text, CustomDatePicker.Date,
                surnameEntry.Text, nameEntry.Text, App.MyApplication.MyParametryCustomer.EMAIL,
                totSpese + totSpIva,
                sOrdine);

            var r = wp.Call_Payment();

            // Any response containing "ERROR" counts as a failed payment. The wait state is
            // cleared and the failure page is pushed on the main thread.
            if (r.IndexOf("ERROR") >= 0)
            {
                Show_Wait(false);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PushAsync(new PaymentTransactionFailed());
                });
                return;
            }

            Prosegui();

            
        }

        void Navigatetoback()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // Keeps only the root page and this one. For example, [root, cart, this] becomes
                // [root, this]. Popping this page and pushing the success page then leaves [root,
                // success].
                while (Navigation.NavigationStack.Count > 2)
                {
                    Navigation.RemovePage(Navigation.NavigationStack[1]);
                }
                //Remove current page from stack
                Navigation.PopAsync(true);

                Navigation.PushAsync(new PaymentSuccessPage());
            });
        }

        void Prosegui()
        {
            App.MyApplication.MyOrder.MyHeaderOrderTemp.Trasmetti = "S";

            try
            {
                string sCode="";
                // Result blocks the worker thread until the order is saved. The returned key then
                // selects what Trasmetti sends.
                var w = App.myDB.Registra_Ordine(ListItems, false);
                string schiave = w.Result;
                FieldCustomer.General.Cl_Trasmission.Trasmetti(ref sCode, false, true, 
                    false, false, true, schiave);
            }
            catch
            {
                Show_Wait(false);
                Device.BeginInvokeOnMainThread(() =>
                {
                    Message_Popup("Pagamento eseguito, ma l'ordine non è stato registrato o trasmesso. Riprovare la trasmissione.");
                });
                return;
            }

           

            Navigatetoback();
        }

        void Start_Pay()
        {
            // Demo mode skips the progress bar and the card charge and goes straight to
            // registering the order.
            if(App.MyApplication.Demo == false)
            {
                Show_Wait(true);
                Thread t;
                t = new Thread(Pay);
                t.Start();
            }
            else
            {
                Prosegui();
            }
           
        }
        void SfButton_Clicked(object sender, EventArgs e)
        {
            if (F_VerificaCampi() == false) return;
            // Card numbers shorter than 10 characters go to the failure page without any payment
            // call.
            if(cardNumberEntry.Text.Length<10)
            {
                Navigation.PushAsync(new PaymentTransactionFailed());
                return;
            }
            
            // Start_Pay runs on its own thread, so even demo-mode registration stays off the UI
            // thread.
            Thread t;
            t = new Thread(Start_Pay);
            t.Start();
        }
    }
}
