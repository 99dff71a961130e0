/*
 * Builds the button rows that the page uses as templates: one row with a single button raising
 * ChiudiBlocco, and one with two buttons raising Conferma and Close. Each call creates fresh
 * controls, so every returned view carries its own handler subscriptions.
 */
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class ItemsCanvass : General.CoolContentPage
    {
        private View LoadCloseTemplate()
        {
            StackLayout stack = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(0, 5, 0, 5) };
            // The font and style are read from application resources by key, so a missing key or a
            // value of another type fails here when the template is built.
            Syncfusion.XForms.Buttons.SfButton closeButton = new Syncfusion.XForms.Buttons.SfButton { WidthRequest = 120, HorizontalOptions = LayoutOptions.CenterAndExpand, CornerRadius = 10,FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],Style = (Style)Application.Current.Resources["SfGradientButtonStyle"],Text = " Chiudi "};
            closeButton.Clicked += ChiudiBlocco;
            stack.Children.Add(closeButton);
            return stack;
        }

        private View LoadConfirmTemplate()
        {
            StackLayout stack = new StackLayout { Orientation = StackOrientation.Horizontal, Padding = new Thickness(0, 5, 0, 5) };
            Syncfusion.XForms.Buttons.SfButton yesButton = new Syncfusion.XForms.Buttons.SfButton { WidthRequest = 120, HorizontalOptions = LayoutOptions.CenterAndExpand, CornerRadius = 10,FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],Style = (Style)Application.Current.Resources["SfGradientButtonStyle"],Text = " Si "};
            yesButton.Clicked += Conferma;
            stack.Children.Add(yesButton);
            // Both buttons use CenterAndExpand, so the row's spare width is split between them and
            // the two 120-wide buttons sit evenly spaced.
            Syncfusion.XForms.Buttons.SfButton noButton = new Syncfusion.XForms.Buttons.SfButton { WidthRequest = 120, HorizontalOptions = LayoutOptions.CenterAndExpand, CornerRadius = 10,FontFamily = (string)Application.Current.Resources["Montserrat-SemiBold"],Style = (Style)Application.Current.Resources["SfGradientButtonStyle"],Text = "No"};
            noButton.Clicked += Close;
            stack.Children.Add(noButton);
            return stack;
        }
    }
}
