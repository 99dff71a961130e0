/*
 * Builds, in code, the footer layouts for the page's confirmation popups: a No/Si pair for
 * cancelling, a single Ok button after transmission, and a three-button order confirmation. Every
 * button is an SfButton whose font and style come from resources, looked up first on the page and
 * then on the application. Each button's Clicked event is wired to a handler on the page, so the
 * templates only shape the layout and route the taps.
 */
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FieldCustomer.Views
{
	public partial class FooterDocument : ContentPage
	{
		/// <summary>
		/// A new DataTemplate is created on every read of this property, each one bound to
		/// CreateCancelFooter.
		/// </summary>
		private DataTemplate CancelFooterTemplate => new DataTemplate(CreateCancelFooter);

		private object CreateCancelFooter()
		{
			var layout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				Padding = new Thickness(0.0, 5.0, 0.0, 5.0)
			};

			// Children are added in order, so No ends up on the left and Si on the right of the
			// horizontal row.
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

		/// <summary>
		/// Returns null when neither dictionary has the key, so the casts in CreateFooterButton
		/// then set a null font or style rather than throwing.
		/// </summary>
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

		private DataTemplate CreateTrasmissioneOkTemplate()
		{
			return new DataTemplate(() =>
			{
				var okLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(0, 5, 0, 5)
				};

				var okButton = new SfButton
				{
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					CornerRadius = new Thickness(10),
					FontFamily = (string)FindResource("Montserrat-SemiBold"),
					Style = (Style)FindResource("SfGradientButtonStyle"),
					Text = " Ok "
				};
				okButton.Clicked += Trasmissione_Ok_Clicked;

				okLayout.Children.Add(okButton);
				return okLayout;
			});
		}

		private sealed partial class PiedeConferma
		{
			internal FooterDocument root;

			/// <summary>
			/// The root field must be assigned before this runs, because the handlers are
			/// subscribed through it.
			/// </summary>
			internal object LoadDataTemplate()
			{
				var footerLayout = new StackLayout
				{
					Orientation = StackOrientation.Horizontal,
					Padding = new Thickness(0, 5, 0, 5)
				};

				var noButton = new SfButton();
				noButton.Clicked += root.NomsgOrd_Clicked;
				noButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
				noButton.CornerRadius = new Thickness(10);
				noButton.FontFamily = (string)GetResource("Montserrat-SemiBold");
				noButton.Style = (Style)GetResource("SfGradientButtonStyle");
				noButton.Text = " No ";
				footerLayout.Children.Add(noButton);

				var keepButton = new SfButton();
				keepButton.Clicked += root.Registra_Ord;
				keepButton.HorizontalOptions = LayoutOptions.CenterAndExpand;
				keepButton.CornerRadius = new Thickness(10);
				keepButton.FontFamily = (string)GetResource("Montserrat-SemiBold");
				keepButton.Style = (Style)GetResource("SfGradientButtonStyle");
				keepButton.Text = "Si e lo conservo";
				footerLayout.Children.Add(keepButton);

				// The name scope is attached to this footer's own layout, so a lookup of
				// "btntrssmet" done from within it finds this button.
				var btntrssmet = new SfButton { StyleId = "btntrssmet" };
				var nameScope = new NameScope();
				NameScope.SetNameScope(footerLayout, nameScope);
				((INameScope)nameScope).RegisterName("btntrssmet", btntrssmet);
				btntrssmet.Clicked += root.Registra_Ord_Trasmetti;
				btntrssmet.HorizontalOptions = LayoutOptions.CenterAndExpand;
				btntrssmet.CornerRadius = new Thickness(10);
				btntrssmet.FontFamily = (string)GetResource("Montserrat-SemiBold");
				btntrssmet.Style = (Style)GetResource("SfGradientButtonStyle");
				btntrssmet.Text = "Si e lo trasmetto ";
				footerLayout.Children.Add(btntrssmet);

				return footerLayout;
			}

			/// <summary>
			/// Unlike FindResource, the application fallback uses the dictionary indexer, which
			/// throws KeyNotFoundException when the key is absent instead of returning null.
			/// </summary>
			private object GetResource(string key)
			{
				object value;
				if (root.Resources != null && root.Resources.TryGetValue(key, out value))
				{
					return value;
				}
				return Application.Current.Resources[key];
			}
		}
	}
}
