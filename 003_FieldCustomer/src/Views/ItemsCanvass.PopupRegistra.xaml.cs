/*
 * Builds the footer for a yes/no confirmation popup: a horizontal row of two equally styled
 * buttons, where "Si" raises Conferma_Registra and "No" raises Close_Popup. Fonts and styles come
 * from FindStaticResource, which checks the page's resources before the application's.
 */
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Buttons;
using Color = Xamarin.Forms.Color;
using Xamarin.Essentials;
using FieldCustomer.General;
using iTextSharp.text.pdf;
using iTextSharp.text;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.ComboBox;

namespace FieldCustomer.Views
{

    public partial class ItemsCanvass : CoolContentPage
    {
        private DataTemplate CreateConfirmFooterTemplate()
        {
            // The factory lambda runs each time the template is instantiated, so every footer gets
            // new buttons with their own handler subscriptions.
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 5, 0, 5)
                };

                // Both buttons use CenterAndExpand, so the row's spare width is split evenly
                // between them.
                var confirmButton = new SfButton
                {
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                    Style = (Xamarin.Forms.Style)FindStaticResource("SfGradientButtonStyle"),
                    Text = " Si "
                };
                confirmButton.Clicked += Conferma_Registra;
                layout.Children.Add(confirmButton);

                var cancelButton = new SfButton
                {
                    WidthRequest = 120,
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    CornerRadius = new Thickness(10),
                    FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                    Style = (Xamarin.Forms.Style)FindStaticResource("SfGradientButtonStyle"),
                    Text = "No"
                };
                cancelButton.Clicked += Close_Popup;
                layout.Children.Add(cancelButton);

                return layout;
            });
        }

        /// <summary>
        /// A missing key returns null, so the casts leave the font or style unset rather than
        /// throwing; a value of the wrong type makes the cast throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            // Page resources are checked first, so a page-level key shadows an application-level
            // key with the same name.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
