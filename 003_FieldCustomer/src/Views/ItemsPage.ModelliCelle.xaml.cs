/*
 * Builds the card-style cells for the items page's list. Each of the two template factories wraps
 * its own navigation view in the same shadowed, rounded frame layout, which the static helper
 * assembles. Because each template holds a delegate, a new frame and content view are made for
 * every cell the list creates.
 */
using Xamarin.Forms;
using Syncfusion.DataSource;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.TabView;
using FieldCustomer.General;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using SQLite;
using FieldCustomer.Controls;
using Syncfusion.XForms.PopupLayout;

namespace FieldCustomer.Views
{
    public partial class ItemsPage : CoolContentPage
    {
        #region CanvassItemTemplate
        /// <summary>
        /// Card cell holding a canvassing navigation entry.
        /// </summary>
        DataTemplate CreateCanvassItemTemplate()
        {
            // The lambda runs once per realized cell, so each cell gets its own canvass view
            // instead of sharing one.
            return new DataTemplate(() => CreateItemCell(new NavigationListCanvassTemplate()));
        }
        #endregion

        #region NavigationItemTemplate
        /// <summary>
        /// Card cell holding a plain navigation entry.
        /// </summary>
        DataTemplate CreateNavigationItemTemplate()
        {
            return new DataTemplate(() => CreateItemCell(new NavigationListTemplate()));
        }
        #endregion

        #region Shared card layout
        static ViewCell CreateItemCell(View content)
        {
            CustomShadowFrame _shadowframe = new CustomShadowFrame
            {
                Margin = new Thickness(4),
                Padding = new Thickness(0)
            };
            // Dynamic resources keep background and border bound to the "Gray-White" entry, so
            // they follow later changes to that resource.
            _shadowframe.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            _shadowframe.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
            _shadowframe.SetValue(CustomShadowFrame.BorderWidthProperty, 1);
            _shadowframe.CornerRadius = 4f;
            _shadowframe.HasShadow = true;
            _shadowframe.HorizontalOptions = LayoutOptions.FillAndExpand;
            _shadowframe.VerticalOptions = LayoutOptions.FillAndExpand;
            _shadowframe.Content = content;

            StackLayout _stackLayoutItem = new StackLayout();
            _stackLayoutItem.Children.Add(_shadowframe);

            // The cell's root view is the stack layout, with the frame as its only child.
            return new ViewCell { View = _stackLayoutItem };
        }
        #endregion
    }
}
