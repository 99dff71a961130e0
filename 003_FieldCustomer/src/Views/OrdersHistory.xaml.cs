/*
 * Code-behind for a page that shows orders in two lists: one bound to the view model's pending
 * orders and one to its transmitted orders. Deleting takes two steps. DeleteItem stores the order
 * number and opens a confirmation popup. The popup's yes handler then deletes that order from the
 * database, reloads the model and rebinds the pending list, while the no handler only closes the
 * popup.
 */
using System;

using Xamarin.Forms;
using FieldCustomer.Controls;
using FieldCustomer.ViewModels;
using FieldCustomer.Views.Templates;
using Syncfusion.XForms.PopupLayout;
using FieldCustomer.General;

using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Border;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TabView;
using Syncfusion.XForms.Core;

namespace FieldCustomer.Views
{
    public partial class OrdersHistory : ContentPage
    {
        OrdersHistoryViewModel Model;

        public OrdersHistory()
        {
     
            InitializeComponent();
           
            Model = new OrdersHistoryViewModel();

        
            OrdiniDaTrasmettereList.ItemsSource = Model.Orderlist;
            OrdiniTrasmessiList.ItemsSource = Model.OrderlistTrasmessi;

        }

        /// <summary>
        /// Holds the order number between DeleteItem and Si_delete; calling DeleteItem again before
        /// confirming replaces it.
        /// </summary>
        int NumOrd;
        public void DeleteItem(int numeroordine)
        {

            NumOrd = numeroordine;
            string smessage = "";


            smessage = "Confermi la cancellazione dell'ordine?";

            // The popup content is a template that builds a word-wrapped label showing the
            // confirmation message.
            var optionsTemplate = new DataTemplate(() =>
            {
                var popupContent = new Label
                {
                    HeightRequest = 260,
                    WidthRequest = 260,
                    LineBreakMode = LineBreakMode.WordWrap,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(10, 10, 10, 10),
                    Text = smessage
                };

                return popupContent;
            });


            // Assign Poup content and styles.
            this.popupLayoutLogout.PopupView.HeightRequest = 230;
            this.popupLayoutLogout.PopupView.HeaderTitle = "Attenzione";
            this.popupLayoutLogout.PopupView.ContentTemplate = optionsTemplate;


            this.popupLayoutLogout.PopupView.BackgroundColor = Color.White;
            // Opening the popup is dispatched to the main thread, where UI changes must run.
            Device.BeginInvokeOnMainThread(async () =>
            {
                this.popupLayoutLogout.IsOpen = true;
            });


        }

        private void No_Delete(object sender, EventArgs e)
        {
            this.popupLayoutLogout.IsOpen = false;
        }

        private void Si_delete(object sender, EventArgs e)
        {

            App.myDB.DeleteOrder(NumOrd);

        
        
            // Clearing ItemsSource and assigning it again makes the list bind to Model.Orderlist
            // after RefreshList has reloaded it.
            OrdiniDaTrasmettereList.ItemsSource = null;
            Model.RefreshList();
            OrdiniDaTrasmettereList.ItemsSource = Model.Orderlist;
            OrdiniDaTrasmettereList.RefreshListViewItem(0, 200, true);

            this.popupLayoutLogout.IsOpen = false;


        }
    }
}
