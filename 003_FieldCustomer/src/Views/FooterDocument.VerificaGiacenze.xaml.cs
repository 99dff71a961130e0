/*
 * Checks stock for the order's rows and stores the outcome as the order header's blocked flag. If
 * the order is not blocked, it proceeds to the registration check. Otherwise it copies each row's
 * availability into the full product list, reports the block, reprocesses every row and refreshes
 * the list.
 */
using FieldCustomer.General;
using FieldCustomer.Models;
using Syncfusion.ListView.XForms;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FieldCustomer.ViewModels;

namespace FieldCustomer.Views
{
	public partial class FooterDocument : ContentPage
	{
        public async Task OnBtnAllOrder()
        {
            // The awaited task ends once the UI work is queued on the main thread, not when that
            // work finishes.
            await Task.Run(() =>
            Device.BeginInvokeOnMainThread(() => {
                App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato = Cl_Trasmission.Verifica_Giacenze(ListItems, true);
                // Only "X" means blocked; any other result leaves the product data untouched.
                if (App.MyApplication.MyOrder.MyHeaderOrderTemp.Bloccato != "X")
                {
                    P_ControllaRegistrazione();
                    return;
                }
                foreach (TableArticoli art in Model.OrdertItems)
                {
                    if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).Count() > 0)
                        if (App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First() != null)
                        {
                            // Availability is written into the shared product's ettolitri field
                            // before the grid totals are refilled from that product.
                            App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First().ettolitri = art.Disponibilita;
                            Cl_Setting_Item.fill_articolo_Griglia_Totale(art, App.MyApplication.List_Tuttiprodotti.Where(ee => ee.Codice == art.Codice).First());
                        }
                }
                Message_Popup_NoRighe("L'ordine é stato bloccato controllare la disponibilità dei prodotti");
                InTrasm = false;

                // Each row in turn becomes the current article, and OnAppearing reruns for it.
                for (int i = 0; i <= Model.OrdertItems.Count - 1; i++)
                {
                    SelectedItem = i;

                    new DetailProduct((Listordered.ItemsSource as List<TableArticoli>), SelectedItem, Model.OrdertItems[i].Codice);
                    App.MyApplication.MyOrder.Current_art = Model.OrdertItems[i];
                    OnAppearing();

                }
                // Runs only on the blocked path, after every row has been processed.
                progressbar.IsVisible = false;
                listcurrent.DataSource.Refresh();
            }));
        } 
    }
}
