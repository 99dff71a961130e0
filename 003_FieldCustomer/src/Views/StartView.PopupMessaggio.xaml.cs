/*
 * Builds a data template for an "Ok" button that calls Close_Popup when clicked, with its font and
 * style taken from named resources. The resource lookup checks the page's own dictionary first and
 * then the application's, so a page-level entry overrides an application-wide one with the same
 * key.
 */
using FieldCustomer.ViewModels;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class StartView : ContentPage
    {
        private DataTemplate CreateCloseButtonTemplate()
        {
            // The factory runs once per instantiation, so each instance gets its own button and
            // its own Clicked subscription.
            return new DataTemplate(() =>
            {
                var okButton = new SfButton();
                okButton.Clicked += Close_Popup;
                okButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10d));
                okButton.SetValue(SfButton.PaddingProperty, new Thickness(5d, 5d, 5d, 5d));
                // A missing key yields null, which casts without error; a resource of another type
                // throws InvalidCastException.
                okButton.FontFamily = (string)LookupStaticResource("Montserrat-SemiBold");
                okButton.Style = (Style)LookupStaticResource("SfGradientButtonStyle");
                okButton.SetValue(SfButton.TextProperty, "Ok");
                return okButton;
            });
        }

        private object LookupStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
            {
                return value;
            }

            // Reached when the page has no entry for the key; returns null if Application.Current
            // is unset.
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            return null;
        }
    }
}
