/*
 * Builds the close-footer templates for a document: each template creates a centred horizontal row
 * holding one rounded "Chiudi" button, and the two differ only in the click handler they attach.
 */
using System;
using FieldCustomer.General;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
	public partial class FooterDocument : ContentPage
    {
        private DataTemplate CreateNoRigheFooterTemplate()
        {
            // The lambda runs each time the template is instantiated, so every footer gets its own
            // layout and button.
            return new DataTemplate(() => CreateCloseFooter(SfButton_NoRighe_Clicked));
        }

        private DataTemplate CreateCloseNoTrasmFooterTemplate()
        {
            return new DataTemplate(() => CreateCloseFooter(SfButton_CloseNoTrasm_Clicked));
        }

        /// <summary>
        /// Takes the handler as a parameter so both templates share this one layout builder.
        /// </summary>
        private StackLayout CreateCloseFooter(EventHandler<EventArgs> clicked)
        {
            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0, 5, 0, 5)
            };

            var button = new SfButton
            {
                WidthRequest = 120,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Sets a 10-unit radius on all four corners.
            button.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
            button.Clicked += clicked;
            button.FontFamily = (string)FindResource("Montserrat-SemiBold");
            button.Style = (Style)FindResource("SfGradientButtonStyle");
            button.Text = "Chiudi";

            layout.Children.Add(button);
            return layout;
        }
    }
}
