/*
 * Builds a popup footer holding one rounded "Ok" button, styled from page resources, that closes
 * the popup when clicked.
 */
using FieldCustomer.Models;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Device = Xamarin.Forms.Device;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Parametri : ContentPage
    {
        private DataTemplate CreatePopupFooterTemplate()
        {
            // The lambda runs each time the template is instantiated, so each footer gets a new
            // button with its own Clicked handler.
            return new DataTemplate(() =>
            {
                var button = new SfButton();
                button.Clicked += Close_Popup;
                button.SetValue(SfBorder.CornerRadiusProperty, new Thickness(20d));
                // These casts throw if a resource holds a different type.
                button.FontFamily = (string)FindResource("Montserrat-SemiBold");
                button.Style = (Style)FindResource("SfGradientButtonStyle");
                button.Text = "Ok";
                return button;
            });
        }
    }
}
