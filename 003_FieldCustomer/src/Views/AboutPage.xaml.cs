/*
 * Builds the About page: a contact block is shown only for matching company settings, and on iOS
 * the page padding follows the device safe area when the page appears. The constructor decides the
 * block's content and visibility once, while OnAppearing resets the padding on every appearance.
 */
using FieldCustomer.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace FieldCustomer.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
            // The four labels are cleared and the block is hidden first, so nothing shows unless
            // the company test below matches.
            this.lblazie0.Text = "";
            this.lblazie1.Text = "";
            this.lblazie2.Text = "";
            this.lblazie3.Text = "";
            this.stackinfo.IsVisible = false;
            // The test is a case-insensitive substring match, so "Pesce Srl" or "ACQUAPESCE" both
            // show the block.
            if (App.MyApplication.MyParametry.Societa.ToUpper().IndexOf("PESCE")>=0)
            {
                this.lblazie0.Text = "Per informazioni rivolgersi a ";
                this.lblazie1.Text = "Distributore Demo s.r.l.";
                this.lblazie2.Text = "Via Esempio 1, 00100 Città XX";
                this.lblazie3.Text = "Tel.  000 0000000";
                this.stackinfo.IsVisible = true;
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            switch (Device.RuntimePlatform)
            {
                case Device.Android:
                    break;
                case Device.iOS:
                    // Only iOS gets padding; the top, left and right safe-area insets are kept,
                    // but the bottom is overridden to -50.
                    Thickness safeAreaInsetsCarousel = base.On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets();
                    safeAreaInsetsCarousel.Bottom = -50;
                    base.Padding = safeAreaInsetsCarousel;
                    break;
                case Device.UWP:
                default:
                    break;
            }
        }
    }
}
