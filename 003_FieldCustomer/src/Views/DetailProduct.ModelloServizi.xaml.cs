/*
 * Builds, in code, the visual tree for a data template: a vertical stack with a 25×25 icon on top
 * and four centred text labels below it. LoadDataTemplate creates the stack and the icon, then
 * calls CreateFacilityLabel once for each of the paths Facility through Facility4.
 */
using Xamarin.Forms;

namespace FieldCustomer.Views
{
    public partial class DetailProduct : ContentPage
    {
        private sealed partial class ModelloServizi
        {
            /// <summary>
            /// Returns the finished stack as object; every binding in it resolves against the
            /// BindingContext of the item the template is applied to.
            /// </summary>
            internal object LoadDataTemplate()
            {
                var stackLayout = new StackLayout
                {
                    Spacing = 4,
                    Orientation = StackOrientation.Vertical,
                    Margin = new Thickness(0)
                };

                var icon = new Image
                {
                    Aspect = Aspect.AspectFit
                };
                // The fixed 25×25 size gives AspectFit a square to scale the bound image into
                // without distorting it.
                icon.SetBinding(Image.SourceProperty, "Icon");
                icon.HeightRequest = 25;
                icon.WidthRequest = 25;
                stackLayout.Children.Add(icon);

                // The labels are added after the icon, so the stack reads top to bottom as icon,
                // then Facility through Facility4.
                stackLayout.Children.Add(CreateFacilityLabel("Facility"));
                stackLayout.Children.Add(CreateFacilityLabel("Facility2"));
                stackLayout.Children.Add(CreateFacilityLabel("Facility3"));
                stackLayout.Children.Add(CreateFacilityLabel("Facility4"));

                return stackLayout;
            }

            private static Label CreateFacilityLabel(string path)
            {
                var label = new Label();
                // Dynamic resources make the colour and font follow the "Gray-900" and
                // "Montserrat-Medium" keys, and they update if those resources are replaced at
                // runtime.
                label.SetDynamicResource(Label.TextColorProperty, "Gray-900");
                label.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
                label.FontSize = 12;
                label.SetBinding(Label.TextProperty, path);
                label.HorizontalOptions = LayoutOptions.Center;
                return label;
            }
        }
    }
}
