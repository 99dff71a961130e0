namespace FieldCustomer.Views
{
    using Xamarin.Forms;

    public partial class FooterDocument : ContentPage
    {
        /// <summary>
        /// Creates the view cell used as the data template of the footer list
        /// </summary>
        /// <returns>A view cell holding a shadowed frame with the footer list template</returns>
        internal object LoadDataTemplate()
        {
            // Every call builds a new frame and template, so cells never share one view.
            Controls.CustomShadowFrame footerShadowFrame = new Controls.CustomShadowFrame()
            {
                Margin = new Thickness(5, 5, 5, 5),
                Padding = new Thickness(0, 0, 0, 0),
                BorderWidth = 1,
                CornerRadius = 4f,
                HasShadow = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Content = new FooterListTemplate()
            };
            // Dynamic resources make both colors follow later changes to "Gray-White". Border and
            // background share that color, so only the shadow marks the card's edge.
            footerShadowFrame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            footerShadowFrame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");

            var viewCell = new ViewCell
            {
                View = footerShadowFrame
            };

            return viewCell;
        }
    }
}
