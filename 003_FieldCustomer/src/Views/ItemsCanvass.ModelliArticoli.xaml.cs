/*
 * Builds the list-cell templates for the items canvass page: the footer and Oma templates each
 * wrap their content view in one shared card frame that has rounded corners, a shadow and
 * theme-driven colors.
 */
using System.Numerics;
using Xamarin.Forms;
using Syncfusion.XForms.PopupLayout;
using Xamarin.Forms.Xaml;
using FieldCustomer.ViewModels;
using FieldCustomer.Models;
using FieldCustomer.Controls;

namespace FieldCustomer.Views
{
    public partial class ItemsCanvass : General.CoolContentPage
    {
        private DataTemplate CreateFooterTemplate()
        {
            // The lambda runs once for each cell created, so every row gets its own template view
            // and frame.
            return new DataTemplate(() => new ViewCell { View = CreateCardFrame(new FooterListTemplate()) });
        }

        private DataTemplate CreateOmaTemplate()
        {
            return new DataTemplate(() => new ViewCell { View = CreateCardFrame(new CanvassOmaTemplate()) });
        }

        private static CustomShadowFrame CreateCardFrame(View content)
        {
            var frame = new CustomShadowFrame
            {
                Margin = new Thickness(0, 2, 5, 5),
                Padding = new Thickness(0),
                CornerRadius = 4f,
                HasShadow = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = content
            };
            // Dynamic resources keep both colors bound to the "Gray-White" key, so replacing that
            // resource at runtime recolors existing cards.
            frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
            frame.SetValue(CustomShadowFrame.BorderWidthProperty, 1);
            return frame;
        }
    }
}
