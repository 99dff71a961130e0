/*
 * Row template for an order list: each button reads the order number from lblmyorder and acts on
 * it. Edit sets shared application state on a background thread (P_StartPage) and then pushes a
 * page on the UI thread, choosing the page by whether lblstorico reads "S". PDF builds a file and
 * opens it in PdfViewer. Delete passes the number to the OrdersHistory page at stack index 1.
 */
using FieldCustomer.General;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views.Templates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OrderListTemplate : Grid
    {
        /// <summary>
        /// Set from the label by every handler before use; P_StartPage reads it from its own
        /// thread.
        /// </summary>
        public int NumeroOrdine;
        /// <summary>
        /// True only when lblstorico is exactly "S"; selects the branch taken in P_StartPage.
        /// </summary>
        bool Storico;
        public OrderListTemplate()
        {
            InitializeComponent();
        }

        //Pulsante di Editing dell'ordine
        void EditButton_Clicked(object sender, System.EventArgs e)
        {
            if (lblmyorder.Text != null)
            {
                // Convert.ToInt32 throws if the label text is not numeric.
                NumeroOrdine = System.Convert.ToInt32(lblmyorder.Text);
                App.MyApplication.BackFooter = true;
                if (lblstorico.Text == "S") { Storico = true; } else { Storico = false; }
                // NumeroOrdine and Storico are assigned before the thread starts, so P_StartPage
                // sees the values for this row.
                System.Threading.Thread StartThread = new System.Threading.Thread(P_StartPage);
                StartThread.Start();
            }
        }
        async void PDFButton_Clicked(object sender, System.EventArgs e)
        {
            if (lblmyorder.Text != null)
            {
                NumeroOrdine = System.Convert.ToInt32(lblmyorder.Text);
                var DataOggi = lbldataordine.Text;
                if (lblstorico.Text == "S") { Storico = true; } else { Storico = false; }
                CL_CreaPdfOrdine_Standard MyPDF = new CL_CreaPdfOrdine_Standard();
                // The date label is parsed with Convert.ToDateTime, which follows the current
                // culture.
                var NomeFile = MyPDF.CreaPdfOrdine(System.Convert.ToDateTime(DataOggi), NumeroOrdine.ToString(), App.MyApplication.MyParametry.TERMINALE, App.MyApplication.DirPDF, App.MyApplication.DirPhoto, "", Storico);
                // Navigates only when the returned path exists; otherwise nothing is shown.
                if (File.Exists(NomeFile))
                {
                    await App.Current.MainPage.Navigation.PushAsync(new PdfViewer(NomeFile, false, NumeroOrdine), false);
                }
            }
        }

        void DeleteButton_Clicked(object sender, System.EventArgs e)
        {
            if (lblmyorder.Text != null)
            {
                NumeroOrdine = System.Convert.ToInt32(lblmyorder.Text);
                ((App.Current.MainPage.Navigation.NavigationStack[1] as OrdersHistory) as OrdersHistory).DeleteItem(NumeroOrdine);
            }
        }
        void P_StartPage()
        {
            if (App.MyApplication.MyOrder != null)
            {
                // The previous order is disposed before a new one replaces it.
                App.MyApplication.MyOrder.Dispose();
            }
            if (Storico == true)
            {
                App.MyApplication.MyOrder = new Cl_Order(30, NumeroOrdine, App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
                App.MyApplication.Filter_Detail_Order = 50;
                // Runs on the worker thread, so the page push is marshalled to the main thread.
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    ViewModels.EventListViewModel vm = new ViewModels.EventListViewModel();
                    await App.Current.MainPage.Navigation.PushAsync(new Views.FooterDocument(vm.FooterItems), false);
                });
            }
            else
            {
                // Non-history orders open ItemsPage instead of the footer view.
                App.MyApplication.MyOrder = new Cl_Order(32, NumeroOrdine, App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
                App.MyApplication.Filter_Detail_Order = 50;
                Xamarin.Forms.Device.BeginInvokeOnMainThread(async () =>
                {
                    await App.Current.MainPage.Navigation.PushAsync(new ItemsPage(""), false);
                });
            }
        }
    }
}
