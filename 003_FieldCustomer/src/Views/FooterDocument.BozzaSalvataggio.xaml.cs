/*
 * Records which answer the user gave in the order-confirmation popup and builds that popup's
 * footer in code. Each of the three click handlers only stores a status string in whatIsdone:
 * "OrrerOnEvade", "OrderOnHold" or "OrderSend". The nested PiedeConferma class creates the row of
 * three buttons and wires each one to a handler on its root page. It takes fonts and styles
 * through GetResource, so root must be set before LoadDataTemplate runs.
 */
using SQLite;
using Syncfusion.XForms.Buttons;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FooterDocument : ContentPage
    {
		/// <summary>
		/// Parameterless constructor: it builds no view model and leaves the back-button title
		/// empty, unlike the constructor that takes the article list.
		/// </summary>
		public FooterDocument ()
		{
            InitializeComponent();

            NavigationPage.SetBackButtonTitle(this, "");
		}

        private void NomsgOrd_Clicked(object sender, EventArgs e)
        {
            whatIsdone = "OrrerOnEvade";
        }

        private void Registra_Ord(object sender, EventArgs e)
        {
            whatIsdone = "OrderOnHold";
        }

        private void Registra_Ord_Trasmetti(object sender, EventArgs e)
        {
            whatIsdone = "OrderSend";
        }

        private sealed partial class PiedeConferma
        {
            /// <summary>
            /// Returns object so it can serve as the factory of a DataTemplate; every call builds a
            /// new layout with new buttons, so no button is shared between popup instances.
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

                // Only the transmit button gets its own name scope on the footer layout, so a
                // lookup of "btntrssmet" through that layout finds this button.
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
            /// Looks in the page's own Resources first and falls back to the application
            /// dictionary, whose indexer throws if the key is missing there too.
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
