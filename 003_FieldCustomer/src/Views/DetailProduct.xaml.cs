/*
 * Modal page where the user picks a quantity and a unit for one article and sees the resulting
 * line price. The constructor finds the article with the given code, makes it the order's current
 * article and wraps it in the view model. OnAppearing then fills in the starting quantity and
 * unit. The unit and quantity handlers rewrite UVOrdinata from the combo text and recompute the
 * price through Set_prnetto. Confirm and cancel write a quantity back into the list entry and
 * close the page. Every method shares state through App.MyApplication.MyOrder.Current_art.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FieldCustomer.Models;

namespace FieldCustomer.Views
{
    public partial class DetailProduct : ContentPage
    {
        /// <summary>
        /// Entries in this list are changed in place when the user confirms or cancels.
        /// </summary>
        List<TableArticoli> ListProducts;
        string Codice;
        int sel;
        /// <summary>
        /// Quantity restored on cancel: 0 if the field started at 0, otherwise the article's
        /// QtaOrdinata as it was when the page appeared.
        /// </summary>
        double oldvalue;

        public DetailProduct(List<TableArticoli> listProducts, int isel, string _scodice)
        {
            InitializeComponent();
            Codice = _scodice;
            // If no article has this code, Current_art and BindingContext keep their earlier
            // values; if several match, only the first is used.
            if (listProducts.Count > 0 && isel >= 0 && listProducts.Where(ee => ee.Codice == _scodice).Count() > 0)
            {
                App.MyApplication.MyOrder.Current_art = listProducts.Where(ee => ee.Codice == _scodice).First();
                this.BindingContext = new ViewModels.ProductPageViewModel(listProducts.Where(ee => ee.Codice == _scodice).First());
            }
            this.ListProducts = listProducts;
            sel = isel;
            // The availability label is shown unless Nascondigiac is "N", or it is shown anyway
            // when Briravan is true.
            lbldispo.IsVisible = App.MyApplication.MyParametry.Nascondigiac != "N" || App.MyApplication.Briravan;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Confirming and editing the quantity are possible only when IDCanvass_ordine is empty
            // or null.
            btnconferma.IsVisible = App.MyApplication.MyOrder.Current_art.IDCanvass_ordine == "" || App.MyApplication.MyOrder.Current_art.IDCanvass_ordine == null;
            edtqta.IsEnabled = App.MyApplication.MyOrder.Current_art.IDCanvass_ordine == "" || App.MyApplication.MyOrder.Current_art.IDCanvass_ordine == null;
            cboUV.IsEnabled = App.MyApplication.MyParametry.ModificaUV;
            cboPZ.IsEnabled = App.MyApplication.MyParametry.ModificaUV;
            if (this.FindByName("edtqta") is Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown)
            {
                // A value of 0 means no quantity has been entered yet. The default is the stored
                // QtaOrdinata when Recupera_Storico is on and that quantity is above 0, otherwise
                // 1. The unit comes from UnitaDefault: "C" selects index 0, any other value
                // selects index 1.
                if ((this.FindByName("edtqta") as Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown).Value.ToString() == "0")
                {
                    oldvalue = 0;
                    if (App.MyApplication.MyParametry.Recupera_Storico && App.MyApplication.MyOrder.Current_art.QtaOrdinata > 0)
                    {
                        (this.FindByName("edtqta") as Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown).Value = App.MyApplication.MyOrder.Current_art.QtaOrdinata;
                    }
                    else
                    {
                        (this.FindByName("edtqta") as Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown).Value = 1;
                    }

                    if (App.MyApplication.MyOrder.Current_art.UnitaDefault == "C")
                        cboUV.SelectedIndex = 0;
                    else
                        cboUV.SelectedIndex = 1;

                }
                else
                {
                    // A quantity is already present, so it becomes the cancel value and the unit
                    // comes from UVOrdinata.
                    oldvalue = App.MyApplication.MyOrder.Current_art.QtaOrdinata;

                    if (App.MyApplication.MyOrder.Current_art.UVOrdinata == "C")
                        cboUV.SelectedIndex = 0;
                    else
                        cboUV.SelectedIndex = 1;
                }
            }

            // The combo text is taken from the collection at the selected index, but only when the
            // collection has items.
            if ((this.BindingContext as ViewModels.ProductPageViewModel).UVCollection.Count > 0)
                cboUV.Text = (this.BindingContext as ViewModels.ProductPageViewModel).UVCollection[cboUV.SelectedIndex].DisplayText;

            if ((this.BindingContext as ViewModels.ProductPageViewModel).NPZCollection.Count > 0)
                cboPZ.Text = (this.BindingContext as ViewModels.ProductPageViewModel).NPZCollection[cboPZ.SelectedIndex].DisplayText;

            // The price is computed last, once the quantity and unit are in place.
            Set_prnetto();

        }

        void Set_prnetto()
        {
            double pTSCO1 = 0;
            double wPrScorp = 0;
            double wQtaOmaggio = 0;
            // The quantity is converted to pieces for cartons, so 2 cartons with QxcC 6 pass 12 to
            // f_PrNetto.
            double qta = (double)(this.FindByName("edtqta") as Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown).Value;
            if (App.MyApplication.MyOrder.Current_art.UVOrdinata == "C")
                qta *= App.MyApplication.MyOrder.Current_art.QxcC;
            //calcolo prezzo netto
            App.MyApplication.MyOrder.Current_art.PrNetto = App.MyApplication.f_PrNetto(App.MyApplication.MyOrder.Current_art, ref pTSCO1, ref wPrScorp, ref wQtaOmaggio, App.MyApplication.MyOrder.Current_art.FlagTiposco, false,qta);

            // The line total uses the field's raw value, not the converted qta: PrNetto 2.5 with a
            // value of 3 shows "7.50".
            edtprriga.Text = $"{App.MyApplication.MyOrder.Current_art.PrNetto * (double)(this.FindByName("edtqta") as Syncfusion.SfNumericUpDown.XForms.SfNumericUpDown).Value:f2}";


        }


        private void SfcboUV_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            cboPZ.SelectedIndex = cboUV.SelectedIndex;
            // The unit starts from UnitaDefault and is then overridden by the first match of the
            // combo text: DesCart gives "C", DesPezzo gives "U", and a non-empty DesKlu gives "K".
            App.MyApplication.MyOrder.Current_art.UVOrdinata = App.MyApplication.MyOrder.Current_art.UnitaDefault;
            if (cboUV.Text == App.MyApplication.MyOrder.Current_art.DesCart)
                App.MyApplication.MyOrder.Current_art.UVOrdinata = "C";
            else if (cboUV.Text == App.MyApplication.MyOrder.Current_art.DesPezzo)
                App.MyApplication.MyOrder.Current_art.UVOrdinata = "U";
            else if (cboUV.Text == App.MyApplication.MyOrder.Current_art.DesKlu && App.MyApplication.MyOrder.Current_art.DesKlu != "")
                App.MyApplication.MyOrder.Current_art.UVOrdinata = "K";
            Set_prnetto();
        }

        private void Handle_ValueChanged(object sender, Syncfusion.SfNumericUpDown.XForms.ValueEventArgs e)
        {
            
            // Records the new quantity and repeats the unit mapping, so the price is recomputed
            // with both up to date.
            App.MyApplication.MyOrder.Current_art.QtaOrdinata = Convert.ToDouble(e.Value);
            App.MyApplication.MyOrder.Current_art.UVOrdinata = App.MyApplication.MyOrder.Current_art.UnitaDefault;
            if (cboUV.Text == App.MyApplication.MyOrder.Current_art.DesCart)
                App.MyApplication.MyOrder.Current_art.UVOrdinata = "C";
            else if (cboUV.Text == App.MyApplication.MyOrder.Current_art.DesPezzo)
                App.MyApplication.MyOrder.Current_art.UVOrdinata = "U";
            else if (cboUV.Text == App.MyApplication.MyOrder.Current_art.DesKlu && App.MyApplication.MyOrder.Current_art.DesKlu != "")
                App.MyApplication.MyOrder.Current_art.UVOrdinata = "K";

            Set_prnetto();
        }

        void book_Clicked(object sender, EventArgs args)
        {
            // Writes the quantity to the first list entry with a matching Codice; nothing is
            // written if no entry matches.
            double qta = Convert.ToDouble(edtqta.Value);
            if (ListProducts.Where(ee => ee.Codice == Codice).Count() > 0) ListProducts.Where(ee => ee.Codice == Codice).First().QtaOrdinata = qta;
            Navigation.PopModalAsync();

        }

        void book_AnnullaClicked(object sender, EventArgs args)
        {
            // Restores the earlier quantity and clears Current_art, so any code that reads
            // Current_art after a cancel receives null.
            if (ListProducts.Where(ee => ee.Codice == Codice).Count() > 0) ListProducts.Where(ee => ee.Codice == Codice).First().QtaOrdinata = oldvalue;
            App.MyApplication.MyOrder.Current_art = null;
            Navigation.PopModalAsync();
        }
    }
}
