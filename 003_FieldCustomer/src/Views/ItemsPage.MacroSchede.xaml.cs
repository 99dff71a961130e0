/*
 * Swaps the items page between its tabbed product lists and a macro list, and reloads the list
 * behind a tab when the selected tab changes. The first toolbar slot holds a single toggle button
 * that is unsubscribed, removed and replaced on every swap, while App.MyApplication.View_Macrolist
 * records which view is showing. The footer action refreshes the footer items before opening the
 * footer document page. Tab changes read and reset the shared App.MyApplication.BackFooter flag,
 * so one selection event can be skipped.
 */
using Xamarin.Forms;
using FieldCustomer.Models;
using FieldCustomer.ViewModels;
using System;
using Syncfusion.XForms.Buttons;


namespace FieldCustomer.Views
{
    public partial class ItemsPage : General.CoolContentPage
    {
        /// <summary>
        /// Handler of the "macro" toolbar item, which is attached while the tabs are visible; it
        /// switches to the macro list.
        /// </summary>
        private async void AsyncOpenMacro(object sender, EventArgs args)
        {
            VisMacrobtn(false);
        }

        private async void AsyncRedomacro(object sender, EventArgs args)
        {
            VisMacrobtn(true);
        }

        /// <summary>
        /// True brings back the tabs and false shows the macro list. ToolbarItems[0] must be the
        /// toggle item inserted by the previous swap, because the handler detached here must match
        /// the one that swap attached before the item is removed and a new one is put in the same
        /// slot.
        /// </summary>
        private void VisMacrobtn(bool IsVisible_Macro)
        {
            if (IsVisible_Macro == true)
            {
                ((MenuItem)ToolbarItems[0]).Clicked -= AsyncRedomacro;
                ToolbarItems.RemoveAt(0);
                App.MyApplication.View_Macrolist= false;
                var list_macro = new ToolbarItem { Text = "macro", IconImageSource = "macro.png" };
                list_macro.Clicked += AsyncOpenMacro;
                ToolbarItems.Insert(0, list_macro);

                this.MyMacroList.IsVisible = false;
                this.tabView.IsVisible = true;


            }
            else
            {

                ((MenuItem)ToolbarItems[0]).Clicked -= AsyncOpenMacro;
                ToolbarItems.RemoveAt(0);
                App.MyApplication.View_Macrolist = true;
                var list_macro = new ToolbarItem { Text = "redo", IconImageSource = "tab_feed.png" };
                list_macro.Clicked += AsyncRedomacro;
                ToolbarItems.Insert(0, list_macro);

                this.MyMacroList.IsVisible = true;
                this.tabView.IsVisible = false;
                // When the search button is hidden, the back-to-title handler runs so the macro
                // list opens with the title bar showing.
                if (SearchButton.IsVisible == false)
                {
                    BackToTitle_Clicked(BackToTitle, null);
                }

            }
        }

        private async void AsyncFootOrder(object sender, EventArgs args)
        {

            SelectedItem = -1;

            (this.ProductsListAll.BindingContext as EventListViewModel).RefreshFooterItems();
            // Footer items are refreshed first so the pushed page gets the current set, and the
            // push runs without animation.
            await Application.Current.MainPage.Navigation.PushAsync(new Views.FooterDocument((this.ProductsListAll.BindingContext as EventListViewModel).FooterItems), false);
        }



        private void tabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {

            // A false flag swallows exactly this one event and sets the flag back to true, so only
            // the next selection change reloads a list.
            if (App.MyApplication.BackFooter == false)
            {
                App.MyApplication.BackFooter = true;
                return;
            }

            lbltitoloric.Text = "Lista articoli";
            // Each tab reloads its own list from the start with skip 0 and top 200, and clears its
            // macro search text first; the canvass list keeps no such text.
            if (e.Index == 0)
            {
                ProductsListAll.SearchTextMacro = "";
                this.ProductsListAll.RefreshListViewItem(
                skip: 0,
                top: 200
                , forceResetOrigin: true
                );
            }
            else if (e.Index == 1)
            {
                ProductsListSto.SearchTextMacro = "";
                this.ProductsListSto.RefreshListViewItem(
                    skip: 0,
                    top: 200
                    , forceResetOrigin: true
                );
            }
            else if (e.Index == 2)
            {
                // On tab 2, a Type_Canvass of 100 shows the canvass list and its title, and any
                // other value shows the promo list.
                if (App.MyApplication.Type_Canvass == 100)
                {
                    this.Listcanvass.RefreshListViewItem(
                    skip: 0,
                    top: 200
                    , forceResetOrigin: true
                    );

                    lbltitoloric.Text = "Lista canvass";
                }
                else
                {
                    this.ProductsListPromo.SearchTextMacro = "";
                    this.ProductsListPromo.RefreshListViewItem(
                    skip: 0,
                    top: 200
                    , forceResetOrigin: true
                    );
                }
            }
            else if (e.Index == 3)
            {
                this.ProductsListNew.SearchTextMacro = "";
                this.ProductsListNew.RefreshListViewItem(
                skip: 0,
                top: 200
                , forceResetOrigin: true
                );
                lbltitoloric.Text = "Lista articoli";
            }


            // Runs for every handled index, including values outside 0–3, which reach here with
            // only the title reset.
            BackToTitle_Clicked(this, null);

        }
    }




}
