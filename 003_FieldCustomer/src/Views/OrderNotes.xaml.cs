/*
 * Lets the user edit the note on the order header held in
 * App.MyApplication.MyOrder.MyHeaderOrderTemp and shows that order's totals. OnAppearing loads the
 * stored note into the entry and fills the total labels, each formatted to two decimals with a
 * trailing space. Confirm writes the entry text back to the header and closes the page, while
 * cancel only empties the entry.
 */
using System;
using FieldCustomer.Models;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.ComboBox;

namespace FieldCustomer.Views
{
    public partial class OrderNotes : ContentPage
    {

        public OrderNotes()
        {
            InitializeComponent();
        }

      
        private async void btnannulla_Clicked(object sender, EventArgs args)
        {

            // Only the entry is cleared, so the header's Nota keeps its old value unless confirm
            // is tapped afterwards.
            NotesEntry.Text = "";
            
        }

        private async void btnconferma_Clicked(object sender, EventArgs args)
        {
            App.MyApplication.MyOrder.MyHeaderOrderTemp.Nota = NotesEntry.Text;
            // The note is saved before the page is popped, so the page beneath already sees the
            // new value.
            await Navigation.PopAsync(true);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            NotesEntry.Text = App.MyApplication.MyOrder.MyHeaderOrderTemp.Nota;
            lblTotaleImponibileiva.Text = String.Format("{0:f2}", App.MyApplication.MyOrder.MyHeaderOrderTemp.TOTALE + App.MyApplication.MyOrder.MyHeaderOrderTemp.IVA) + " ";
            lblTotaleCauzioni.Text = String.Format("{0:f2}", App.MyApplication.MyOrder.MyHeaderOrderTemp.TotCauzioni) + " ";
            // Abbuono is shown with 22% added, e.g. an Abbuono of 10 gives 10 + 2.2 = 12.2,
            // displayed as 12.20.
            lblTotaleSpeseFattura.Text = String.Format("{0:f2}", (App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono + App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono * 22 / 100)) + " ";
            if (App.MyApplication.MyOrder.MyHeaderOrderTemp.Differito == "S")
            {
                lblTotaleSpeseConsegna.Text = "Gratis " ;
            }
            else
            {
                lblTotaleSpeseConsegna.Text = String.Format("{0:f2}", (App.MyApplication.MyOrder.MyHeaderOrderTemp.IVAIMPOSTA5 + App.MyApplication.MyOrder.MyHeaderOrderTemp.IVAIMPOSTA5 * 22 / 100)) + " ";
            }
            
            // Adds the same amounts shown in the labels above, including the 22% increases on
            // Abbuono and IVAIMPOSTA5.
            var Totale = App.MyApplication.MyOrder.MyHeaderOrderTemp.TOTALE +
                App.MyApplication.MyOrder.MyHeaderOrderTemp.IVA +
                App.MyApplication.MyOrder.MyHeaderOrderTemp.TotCauzioni +
                App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono +
                (App.MyApplication.MyOrder.MyHeaderOrderTemp.Abbuono * 22 / 100) +
                (App.MyApplication.MyOrder.MyHeaderOrderTemp.IVAIMPOSTA5 +
                (App.MyApplication.MyOrder.MyHeaderOrderTemp.IVAIMPOSTA5 * 22 / 100));
            lblTotale.Text = String.Format("{0:f2}", Totale);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
