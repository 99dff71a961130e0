/*
 * Builds the template for the "Ok" button in the page's popup footer. Each button it creates
 * closes the popup through Close_Popup and takes its font and style from resources, looked up
 * first in the page and then in the application.
 */
using FieldCustomer.Controls;
using FieldCustomer.ViewModels;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.ComboBox;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.ProgressBar;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    public partial class AddCardPage : ContentPage
    {
        #region Popup Footer

        /// <summary>
        /// Template of the popup's "Ok" button, which closes the popup.
        /// </summary>
        DataTemplate PopupOkButtonTemplate
        {
            get
            {
                // Each CreateContent call on this template runs the lambda again, so each popup
                // gets its own new button with its own Clicked subscription.
                return new DataTemplate(() =>
                {
                    var okButton = new SfButton();
                    okButton.Clicked += Close_Popup;
                    okButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(20d));
                    okButton.FontFamily = (string)FindStaticResource("Montserrat-SemiBold");
                    okButton.Style = (Style)FindStaticResource("SfGradientButtonStyle");
                    okButton.Text = "Ok";
                    return okButton;
                });
            }
        }

        /// <summary>
        /// Page resources win over application resources with the same key. A key found in neither
        /// gives null, so the casts above then set a null font family or style.
        /// </summary>
        object FindStaticResource(string key)
        {
            object value;
            if (Resources != null && Resources.TryGetValue(key, out value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null
                && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }

        #endregion
    }
}
