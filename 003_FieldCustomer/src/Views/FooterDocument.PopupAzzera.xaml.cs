/*
 * Builds the footer of a confirmation popup as a data template with two buttons wired to this
 * page's click handlers, looking up fonts and styles in the page's resources first and then in the
 * application's.
 */
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
	public partial class FooterDocument : ContentPage
	{
		// Footer of the confirmation popup: "No" / "Confermo".
		private DataTemplate CreateNomsgFooterTemplate()
		{
			// The factory runs each time the template is instantiated, so each footer gets new
			// buttons and new handler subscriptions.
			return new DataTemplate(() =>
			{
				var footerLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					Padding = new Thickness(0, 5, 0, 5)
				};

				var noButton = new SfButton
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = new Thickness(10),
					FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
					Style = (Style)FindStaticResource("SfGradientButtonStyle"),
					Text = "No"
				};
				noButton.Clicked += NomsgNoAzzera_Clicked;
				footerLayout.Children.Add(noButton);

				var confirmButton = new SfButton
				{
					HorizontalOptions = LayoutOptions.FillAndExpand,
					CornerRadius = new Thickness(10),
					FontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
					Style = (Style)FindStaticResource("SfGradientButtonStyle"),
					Text = "Confermo"
				};
				confirmButton.Clicked += NomsgAzzera_Clicked;
				footerLayout.Children.Add(confirmButton);

				return footerLayout;
			});
		}

		private object FindStaticResource(string key)
		{
			// Page resources take precedence over application resources with the same key.
			if (Resources != null && Resources.TryGetValue(key, out object value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
				return value;
			// When neither dictionary has the key, the casts above yield null rather than
			// throwing.
			return null;
		}
	}
}
