/*
 * Builds a horizontal row of two equal-width gradient buttons, labelled Si and No, for a logout
 * prompt, and wires them to the Close_Logout and NoClose_Logout handlers of the owning StartView.
 * LoadDataTemplate reads both handlers and the shared font and style resources through root, so
 * root must be assigned first.
 */
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class StartView
    {
        private sealed class LogoutButtonsTemplate
        {
            /// <summary>
            /// Owning view that supplies the click handlers and static resources; it must be set
            /// before LoadDataTemplate runs.
            /// </summary>
            internal StartView root;

            /// <summary>
            /// Each call creates a fresh layout and buttons, so no controls are shared between
            /// uses.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var view = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Padding = new Thickness(0, 5, 0, 5)
                };

                var closeSessionButton = new SfButton
                {
                    WidthRequest = 120D,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                closeSessionButton.Clicked += root.Close_Logout;
                // Corner radius is set as an attached SfBorder property, not as a button property.
                closeSessionButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
                closeSessionButton.FontFamily = (string)root.FindStaticResource("Montserrat-SemiBold");
                // The casts throw if a resource holds another type.
                closeSessionButton.Style = (Style)root.FindStaticResource("SfGradientButtonStyle");
                closeSessionButton.Text = " Si ";
                view.Children.Add(closeSessionButton);

                var sfNoCloseSessionButton = new SfButton
                {
                    WidthRequest = 120D,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                sfNoCloseSessionButton.Clicked += root.NoClose_Logout;
                sfNoCloseSessionButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(10));
                sfNoCloseSessionButton.FontFamily = (string)root.FindStaticResource("Montserrat-SemiBold");
                sfNoCloseSessionButton.Style = (Style)root.FindStaticResource("SfGradientButtonStyle");
                sfNoCloseSessionButton.Text = "No";
                view.Children.Add(sfNoCloseSessionButton);

                return view;
            }
        }
    }
}
