/*
 * Builds a footer template for this page: a centred horizontal row of two gradient-styled buttons,
 * "No" wired to NomsgAnnulla_Clicked and "Si" to Annulla_Clicked. Their font and style come from
 * LookupResource, which searches the page's resources first and then the application's.
 */
using FieldCustomer.Controls;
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

        private DataTemplate CreateFooterTemplate()
        {
            // The factory lambda runs each time the template is instantiated, so every instance
            // gets its own buttons and its own Clicked subscriptions.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Padding = new Thickness(0, 5, 0, 5)
                };

                var noButton = new SfButton();
                noButton.Clicked += NomsgAnnulla_Clicked;
                noButton.WidthRequest = 120;
                noButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
                noButton.CornerRadius = new Thickness(10);
                // If the key is found nowhere, LookupResource returns null; casting null does not
                // throw, so the property is simply set to null.
                noButton.FontFamily = (string)LookupResource("Montserrat-SemiBold");
                noButton.Style = (Style)LookupResource("SfGradientButtonStyle");
                noButton.Text = "No";
                layout.Children.Add(noButton);

                var yesButton = new SfButton();
                yesButton.Clicked += Annulla_Clicked;
                yesButton.WidthRequest = 120;
                yesButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
                yesButton.CornerRadius = new Thickness(10);
                yesButton.FontFamily = (string)LookupResource("Montserrat-SemiBold");
                yesButton.Style = (Style)LookupResource("SfGradientButtonStyle");
                yesButton.Text = "Si";
                layout.Children.Add(yesButton);

                return layout;
            });
        }

        private object LookupResource(string key)
        {
            object value;
            // Page resources are checked first, so a page-level key shadows an application key
            // with the same name.
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Reached when neither dictionary holds the key, or when both are unavailable.
            return null;
        }
    }
}
