using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
	public partial class FooterDocument : ContentPage
	{
		private DataTemplate CancelFooterTemplate => new DataTemplate(CreateCancelFooter);

		private object CreateCancelFooter()
		{
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0.0, 5.0, 0.0, 5.0)
			};

			var noButton = CreateFooterButton(" No ");
			noButton.Clicked += NoCancella_Clicked;
			layout.Children.Add(noButton);

			var yesButton = CreateFooterButton("Si");
			yesButton.Clicked += Cancella_Clicked;
			layout.Children.Add(yesButton);

			return layout;
		}

		private SfButton CreateFooterButton(string text)
		{
			return new SfButton
			{
				WidthRequest = 120.0,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				CornerRadius = new Thickness(10.0),
				FontFamily = (string)FindResource("Montserrat-SemiBold"),
				Style = (Style)FindResource("SfGradientButtonStyle"),
				Text = text
			};
		}

		private object FindResource(string key)
		{
			if (Resources != null && Resources.TryGetValue(key, out var value))
			{
				return value;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}
	}
}
