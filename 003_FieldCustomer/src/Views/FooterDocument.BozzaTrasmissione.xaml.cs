/*
 * Builds a data template for the page's footer: each row is a horizontal layout holding one
 * centred, rounded "Ok" button. The button's font and style come from resources found through the
 * page-then-application lookup, and its click goes to the page's handler.
 */
using System;
using Syncfusion.ListView.XForms;
using Syncfusion.ListView.XForms.Control.Helpers;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    public partial class FooterDocument : ContentPage
    {
        public FooterDocument()
        {
            InitializeComponent();
         
        }

        private DataTemplate CreateTrasmissioneOkTemplate()
        {
            // The factory runs each time the template is instantiated, so every row gets its own
            // layout, button and Clicked subscription.
            return new DataTemplate(() =>
            {
                var okLayout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 5, 0, 5)
                };

                var okButton = new SfButton
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = (string)FindResource("Montserrat-SemiBold"),
                    Style = (Style)FindResource("SfGradientButtonStyle"),
                    Text = " Ok "
                };
                okButton.Clicked += Trasmissione_Ok_Clicked;

                okLayout.Children.Add(okButton);
                return okLayout;
            });
        }

        /// <summary>
        /// Page resources take precedence; a key missing from them falls back to the application
        /// dictionary, and a key absent from both is not caught here.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out object value))
                return value;
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Shared by every Ok button the template creates; sender is the clicked button.
        /// </summary>
        private void Trasmissione_Ok_Clicked(object sender, EventArgs e)
        {
        }

       
    }
}
