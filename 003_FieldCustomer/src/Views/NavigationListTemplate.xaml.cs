/*
 * A list row template for articles that shows or hides its controls from the Briravan flag and the
 * Nascondigiac parameter, then passes user actions up to the hosting ItemsPage. On a quantity
 * change it takes the article bound to its parent, marks it as the order's current article and
 * stores the quantity. It then recomputes the net price and asks the page to apply the new
 * quantity.
 */
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using Syncfusion.SfNumericUpDown.XForms;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Border;

namespace FieldCustomer.Views
{
    [Xamarin.Forms.Internals.Preserve(AllMembers = true)]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NavigationListTemplate : Grid
    {
        public NavigationListTemplate()
        {
            InitializeComponent();

            // With Briravan set, the bordered quantity control replaces the cart image, text
            // quantity and next arrow; without it the reverse holds.
            this.imgcarrello.IsVisible = !App.MyApplication.Briravan;
            this.borderqta.IsVisible = App.MyApplication.Briravan;
            this.txtqta.IsVisible = !App.MyApplication.Briravan;
            this.imgnext.IsVisible = !App.MyApplication.Briravan;
            // Both edtdispo controls show unless Nascondigiac is exactly "N", and Briravan forces
            // them on anyway.
            this.edtdispo.IsVisible = App.MyApplication.MyParametry.Nascondigiac != "N" || App.MyApplication.Briravan;
            this.edtdispo1.IsVisible = App.MyApplication.MyParametry.Nascondigiac != "N" || App.MyApplication.Briravan;


        }

        /// <summary>
        /// Bindable properties with null defaults; nothing in this file reads them.
        /// </summary>
        public static readonly BindableProperty ParentBindingContextProperty = BindableProperty.Create("ParentBindingContext", typeof(object), typeof(NavigationListTemplate), null);
        public static readonly BindableProperty ParentElementProperty = BindableProperty.Create("ParentElement", typeof(object), typeof(NavigationListTemplate), null);
        public static readonly BindableProperty ChildElementProperty = BindableProperty.Create("ChildElement", typeof(object), typeof(NavigationListTemplate), null);

        public object ParentBindingContext
        {
            get { return (object)GetValue(ParentBindingContextProperty); }
            set { base.SetValue(ParentBindingContextProperty, value); }
        }

        public object ParentElement
        {
            get { return (object)GetValue(ParentElementProperty); }
            set { base.SetValue(ParentElementProperty, value); }
        }

        public object ChildElement
        {
            get { return (object)GetValue(ChildElementProperty); }
            set { base.SetValue(ChildElementProperty, value); }
        }

        /// <summary>
        /// Climbs ten Parent levels to reach the ItemsPage and opens the canvass for the Codice of
        /// the article bound to the immediate parent.
        /// </summary>
        private async void AsyncOpenCanvass(object sender, EventArgs args)
        {
            (((this.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent) as ItemsPage)).Show_Canvass(((this.Parent.BindingContext) as TableArticoli).Codice);
        }

        private void Handle_ValueChanged(object sender, ValueEventArgs e)
        {
            // Out values filled by f_PrNetto through ref; they are not read afterwards here.
            Double Sconto = 0;
            Double DataSconto = 0;
            Double ScontoMerce = 0;

            try
            {
                App.MyApplication.MyOrder.Current_art = ((this.Parent.BindingContext) as TableArticoli);
                // An empty unit falls back to the article's default unit before the carton check
                // below.
                if (App.MyApplication.MyOrder.Current_art.UVOrdinata == "")
                {
                    App.MyApplication.MyOrder.Current_art.UVOrdinata = App.MyApplication.MyOrder.Current_art.UnitaDefault;
                }

                // The stored quantity stays in the ordered unit; only the value passed to pricing
                // is converted, so 3 with unit "C" and QxcC 12 is priced as 36.
                App.MyApplication.MyOrder.Current_art.QtaOrdinata = Convert.ToDouble(e.Value);
                var QtaOrd =Convert.ToDouble(e.Value);
                if(App.MyApplication.MyOrder.Current_art.UVOrdinata=="C")
                {
                    QtaOrd = QtaOrd * App.MyApplication.MyOrder.Current_art.QxcC;
                }

                App.MyApplication.MyOrder.Current_art.PrNetto = App.MyApplication.f_PrNetto(App.MyApplication.MyOrder.Current_art, ref Sconto, ref DataSconto, ref ScontoMerce, App.MyApplication.MyOrder.Current_art.FlagTiposco, false, QtaOrd);

                (((this.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent.Parent) as ItemsPage)).Setting_Qta((this.Parent.BindingContext as TableArticoli));

            }
            catch
            {

            }


        }

    }
}
