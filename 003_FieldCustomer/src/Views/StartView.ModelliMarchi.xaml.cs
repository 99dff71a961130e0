/*
 * Builds the two item templates that the StartView constructor assigns: an image-only template for
 * the brand rotator and a card template for the catalog list. Both bind the image source to the
 * item's ImageName, and each template hands taps to handlers in the other half of StartView. The
 * factory lambda runs once per generated item, so every item view gets its own tap recognizer.
 */
namespace FieldCustomer.Views
{
    using Syncfusion.XForms.Border;
    using Syncfusion.XForms.EffectsView;
    using Xamarin.Forms;

    public partial class StartView : ContentPage
    {
        public class MenuItems
        {
            public string menuItemLabel { get; set; }
            public string iconLabel { get; set; }
        }

        private DataTemplate CreateMarchiImageTemplate()
        {
            return new DataTemplate(() =>
            {
                var image = new Image
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(10, 10, 10, 10),
                    Aspect = Aspect.AspectFit,
                };
                // Binding by path name means the item type must expose ImageName; if it does not,
                // the image stays empty rather than failing.
                image.SetBinding(Image.SourceProperty, "ImageName");

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The handler opens the PDF at the carousel's stored ItemSelected index, not one
                // derived from the tapped image.
                tapGesture.Tapped += OnImageListCarouselNameTapped;
                image.GestureRecognizers.Add(tapGesture);

                return image;
            });
        }

        private DataTemplate CreateCatalogItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var stkpanelMovi = new StackLayout
                {
                    StyleId = "stkpanelMovi",
                    Spacing = 8,
                };

                var border = new SfBorder
                {
                    CornerRadius = new Thickness(8),
                    BorderWidth = 0,
                };

                // The effects view wraps the image so a tap shows the red selection highlight and
                // an 800 ms ripple.
                var effectslist = new SfEffectsView
                {
                    StyleId = "Effectslist",
                    TouchDownEffects = SfEffects.Selection,
                    HighlightColor = new Color(1, 0, 0, 1),
                    RippleAnimationDuration = 800,
                };
                Grid.SetColumn(effectslist, 2);
                Grid.SetRowSpan(effectslist, 2);

                var imglistamarchi = new Image
                {
                    StyleId = "imglistamarchi",
                    Aspect = Aspect.AspectFill,
                    BackgroundColor = Color.White,
                    HeightRequest = 100,
                    WidthRequest = 160,
                };
                imglistamarchi.SetBinding(Image.SourceProperty, "ImageName");

                var tapGesture = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
                // The handler reads this image's Parent.BindingContext as a PdfModel and matches
                // its ImageName against the group list to pick the group code.
                tapGesture.Tapped += TapGestureRecognizer_Tapped;
                imglistamarchi.GestureRecognizers.Add(tapGesture);

                // Nesting runs image, then effects view, then border, so the 8-unit rounded border
                // frames both the picture and its touch effect.
                effectslist.Content = imglistamarchi;
                border.Content = effectslist;
                stkpanelMovi.Children.Add(border);

                var txtnamefile = new Label
                {
                    StyleId = "txtnamefile",
                    FontFamily = Application.Current.Resources["Montserrat-SemiBold"] as string,
                    FontSize = 9,
                    TextColor = Color.White,
                };
                // The caption binds MovieName, so each card shows a name under its picture.
                txtnamefile.SetBinding(Label.TextProperty, "MovieName");
                stkpanelMovi.Children.Add(txtnamefile);

                return stkpanelMovi;
            });
        }
    }
}
