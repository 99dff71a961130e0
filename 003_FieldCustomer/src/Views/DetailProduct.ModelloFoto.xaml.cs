/*
 * Builds a data template whose generated items each show a fixed-height, aspect-fit image of the
 * bound item's ImagePath property.
 */
namespace FieldCustomer.Views
{
    using FieldCustomer;
    using FieldCustomer.Controls;
    using FieldCustomer.ViewModels;
    using Syncfusion.ListView.XForms;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public partial class DetailProduct : ContentPage
    {
        private DataTemplate CreateRotatorItemTemplate()
        {
            // The factory runs for each item created from the template, so every item gets its own
            // Image instance.
            return new DataTemplate(() =>
            {
                Image image = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 360d
                };
                // A dynamic resource follows the "Gray-White" color if it changes at runtime.
                image.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                // The path is resolved against each item's BindingContext.
                image.SetBinding(Image.SourceProperty, "ImagePath");
                return image;
            });
        }
    }
}
