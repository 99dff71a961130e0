/*
 * Builds the yes/no button row for the start page's recovery popup, wiring each button to its
 * click handler and styling both from resources looked up on the page, then on the application.
 */
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
	public partial class StartView : ContentPage
	{
		/// <summary>
		/// Both buttons share width, corner radius, font and style and differ only in text and
		/// handler.
		/// </summary>
		private object LoadRecoveryButtonsTemplate()
		{
			var buttonsLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0, 5, 0, 5)
			};

			var yesButton = new SfButton
			{
				WidthRequest = 120D,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			yesButton.Clicked += SiRecupera_Clicked;
			yesButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
			// An unknown key yields null, which these casts pass through, leaving the value unset.
			yesButton.FontFamily = (string)FindStaticResource("Montserrat-SemiBold");
			yesButton.Style = (Style)FindStaticResource("SfGradientButtonStyle");
			yesButton.Text = " Si ";
			buttonsLayout.Children.Add(yesButton);

			var noButton = new SfButton
			{
				WidthRequest = 120D,
				HorizontalOptions = LayoutOptions.CenterAndExpand
			};
			noButton.Clicked += NoRecupera_Clicked;
			noButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
			noButton.FontFamily = (string)FindStaticResource("Montserrat-SemiBold");
			noButton.Style = (Style)FindStaticResource("SfGradientButtonStyle");
			noButton.Text = "No";
			buttonsLayout.Children.Add(noButton);

			return buttonsLayout;
		}

		private object FindStaticResource(string key)
		{
			// A page-level entry overrides an application-level entry with the same key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// Null means neither dictionary holds the key.
			return null;
		}
	}
}
