/*
 * Lists macros from a MacroListViewModel in a Syncfusion list and swaps the page's title for an
 * animated search box. The search button widens and fades in the search area over 250 ms, then
 * focuses the entry. The back button runs the same animation in reverse and clears the entry,
 * hiding the search area only once the shrink finishes. A nested selection controller gives each
 * selected row a slow fade-in.
 */
using System;
using FieldCustomer.Controls;
using FieldCustomer.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;
using Syncfusion.ListView.XForms;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListMacro : ContentPage
    {
        public ListMacro()
        {
            InitializeComponent();

            BindingContext = new MacroListViewModel();

            MyMacroList.SelectionChanging += ListView_SelectionChanging;
            this.MyMacroList.SelectionController = new SelectionControllerExt(MyMacroList);
        }

        private async void ListView_SelectionChanging(object sender, ItemSelectionChangingEventArgs e)
        {
            MyMacroList.DataSource.DisplayItems.IndexOf((MyMacroList.SelectedItem));
            // Empties the selection whenever it starts to change.
            MyMacroList.SelectedItems.Clear();
            MyMacroList.IsVisible = true;
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // In landscape with search open, the search area is stretched to the new page width so
            // it follows the rotation.
            if (width > height && Search.IsVisible)
                Search.WidthRequest = width;
        }

        private void SearchButton_Clicked(object sender, EventArgs e)
        {
            Search.IsVisible = true;
            Title.IsVisible = false;

            // Both animations use TitleView's width as their end point, so with no TitleView
            // nothing animates and the completion callbacks never run.
            if (TitleView != null)
            {
                double opacity;
                new Animation(d =>
                {
                    Search.WidthRequest = d;
                    // Opacity grows with width; if TitleView is 400 wide, d = 200 gives opacity
                    // 0.5.
                    opacity = d / TitleView.Width;
                    Search.Opacity = opacity;
                }, 0, TitleView.Width).Commit(Search, "Expand", 16, 250, Easing.Linear, (d, b) => SearchExpandAnimationCompleted());
            }
        }

        private void BackToTitle_Clicked(object sender, EventArgs e)
        {
            SearchButton.IsVisible = true;

            if (TitleView != null)
            {
                double opacity;
                new Animation(d =>
                {
                    Search.WidthRequest = d;
                    opacity = d / TitleView.Width;
                    Search.Opacity = opacity;
                }, TitleView.Width, 0).Commit(Search, "Shrink", 16, 250, Easing.Linear, (d, b) => SearchBoxAnimationCompleted());
            }

            // The text is cleared at once, without waiting for the shrink animation.
            SearchEntry.Text = string.Empty;
        }

        private void SearchBoxAnimationCompleted()
        {
            Search.IsVisible = false;
            Title.IsVisible = true;
        }

        private void SearchExpandAnimationCompleted()
        {
            SearchEntry.Focus();
        }

        public class SelectionControllerExt : SelectionController
        {
            public SelectionControllerExt(SfListView listView) : base(listView)
            {
            }

            protected override void AnimateSelectedItem(ListViewItem selectedListViewItem)
            {
                base.AnimateSelectedItem(selectedListViewItem);
                // The row is made invisible after the base animation and then faded back in over
                // 3000 ms.
                selectedListViewItem.Opacity = 0;
                selectedListViewItem.FadeTo(1, 3000, Easing.SinInOut);
            }
        }
    }
}
