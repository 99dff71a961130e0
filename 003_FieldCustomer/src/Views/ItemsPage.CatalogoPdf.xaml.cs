/*
 * Drives a product list page that has five selectable lists, a search box and three toolbar
 * buttons, and keeps most of its state in static fields on MainPage. The constructor picks the
 * current catalog, fills the all-products list and wires the same tap and selection handlers to
 * every list, so those handlers work from the sender. A tap either pushes a detail page or opens a
 * modal PDF viewer, depending on a flag in the tapped item's category. Selecting a row disables
 * its list, and ActivateProducts is the step that clears the selection and enables the list again.
 * Every time a list's ItemsSource is replaced, UpdateLoadedItems must run afterwards so that each
 * HeadersTable row points back to this page.
 */
using FieldCustomer.Controls;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using System;
using System.Collections.Generic;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;
using Button = Xamarin.Forms.Button;
using Color = Xamarin.Forms.Color;
using Picker = Xamarin.Forms.Picker;
using SfButton = Syncfusion.XForms.Buttons.SfButton;
using ItemTappedEventArgs = Syncfusion.ListView.XForms.ItemTappedEventArgs;
using SelectionMode = Syncfusion.ListView.XForms.SelectionMode;

namespace FieldCustomer.Views
{
    public partial class ItemsPage : General.CoolContentPage
    {

        /// <summary>
        /// This is Category after select in bottom tabs.
        /// </summary>
        public HeadersTable categorySelected;

        /// <summary>
        /// This is parent page.
        /// </summary>
        ItemsCategoriesPage parentPage;

        /// <summary>
        /// This is a flag for change from no category
        /// </summary>
        public bool fromItemsCategoriesPage;

        private List<string> filterOptions = new List<string>();
        public ItemsPage()
        {
            // On the first build after a no-category state, the first catalog becomes the current
            // one and the flag is cleared, so this happens once per time the flag is set.
            // FindCatalogs must return at least one entry here, or the index throws.
            if (MainPage.fromNoCategory)
            {
                MainPage.currentConfigItemsCategory = MainPage.configStore.FindCatalogs()[0];
                MainPage.fromNoCategory = false;
            }

            // The named XAML lists and buttons exist only after this call, and ChangeContentPage
            // below uses ProductsListAll.
            InitializeComponent();
            fromItemsCategoriesPage = false;
            var itemsHeaderTable = MainPage.GenerateVisibleCatalogs(MainPage.currentConfigItemsCategory);

            ChangeContentPage(itemsHeaderTable);
            MyMacroList.categoryPage = this;
            // The cast requires the application's MainPage to be an AppShell.
            parentPage = ((AppShell)(Application.Current.MainPage)).MainPageRef;

            ProductsListAll.SelectionController = new SelectionControllerExt(ProductsListAll);
            ProductsListSto.SelectionController = new SelectionControllerExt(ProductsListSto);
            ProductsListPromo.SelectionController = new SelectionControllerExt(ProductsListPromo);
            ProductsListNew.SelectionController = new SelectionControllerExt(ProductsListNew);
            Listcanvass.SelectionController = new SelectionControllerExt(Listcanvass);

            ProductsListAll.SelectionController = new SingleApplyEmptySelectionController(ProductsListAll);
            ProductsListSto.SelectionController = new SingleApplyEmptySelectionController(ProductsListSto);
            ProductsListPromo.SelectionController = new SingleApplyEmptySelectionController(ProductsListPromo);
            ProductsListNew.SelectionController = new SingleApplyEmptySelectionController(ProductsListNew);
            Listcanvass.SelectionController = new SingleApplyEmptySelectionController(Listcanvass);

            // All five lists share one selection handler and one tap handler, so both handlers act
            // on the sender rather than on a fixed list.
            ProductsListAll.ItemSelectionChanged += Items_ItemSelectionChanged;
            ProductsListSto.ItemSelectionChanged += Items_ItemSelectionChanged;
            ProductsListPromo.ItemSelectionChanged += Items_ItemSelectionChanged;
            ProductsListNew.ItemSelectionChanged += Items_ItemSelectionChanged;
            Listcanvass.ItemSelectionChanged += Items_ItemSelectionChanged;

            ProductsListAll.ItemTapped += Items_ItemTapped;
            ProductsListSto.ItemTapped += Items_ItemTapped;
            ProductsListPromo.ItemTapped += Items_ItemTapped;
            ProductsListNew.ItemTapped += Items_ItemTapped;
            Listcanvass.ItemTapped += Items_ItemTapped;

            // The back button starts hidden, and only changeContentPageToCategory with
            // showbackButton true makes it visible again.
            updateMacroVisibility();
            backButton.IsVisible = false;
        }

        /// <summary>
        /// Navigates from a tapped row, but only for lists whose SelectionMode is None. Selectable
        /// lists are left to the selection handler.
        /// </summary>
        private void Items_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.DataItem == null)
                return;

            if (((SearchableEventList)sender).SelectionMode != SelectionMode.None)
                return;

            HeadersTable item = (HeadersTable)e.DataItem;

            ((SearchableEventList)sender).SelectedItem = null;
            ((SearchableEventList)sender).Focus();
            
            // All five lists are cleared, not just the sender, so no list keeps a highlighted row
            // after navigation.
            ProductsListAll.SelectedItem = null;
            ProductsListSto.SelectedItem = null;
            ProductsListPromo.SelectedItem = null;
            ProductsListNew.SelectedItem = null;
            Listcanvass.SelectedItem = null;

            ItemDetailPage itemDetailPage;
            string noImageString = "Default";

            // The detail page is built before the branch but is only pushed when the category does
            // not ask for a PDF.
            itemDetailPage = new ItemDetailPage(item, MainPage.configStore.FindHeaderColors(item.IdGruppo), noImageString, MainPage.configStore.FindInfoProdotto(item.Id));
            var nav = this.Navigation;
            // Item3 of the category lookup equal to "1" sends the tap to the PDF viewer instead of
            // the detail page.
            if (MainPage.FindCategoryByItemTappedCode(MainPage.categories.IdCategoria, item.IdGruppo).Item3
             == "1")
            {
				// The PDF file name depends on whether any .db file in the config folder contains
				// "HEADERS_" plus the item's IdGruppo. The check is a substring match, so IdGruppo
				// 1 also matches a file named with "HEADERS_12".
				var sqliteFilenames = Directory.GetFiles(MainPage.ConfigFolder, "*.db");
				bool hasHeadersFile = false;
				foreach (String aSqliteFilename in sqliteFilenames)
				{
					if (aSqliteFilename.Contains("HEADERS_" + item.IdGruppo))
						hasHeadersFile = true;
				}
				// For example, with Id 42 a matching HEADERS file loads "TchichePDF_42.pdf", and
				// otherwise "42.pdf" is loaded from the global file store.
				if (hasHeadersFile)
					nav.PushModalAsync(new PdfViewerControl(new MemoryStream(MainPage.systemConfigStore.FindGlobalFile(("TchichePDF_" + item.Id + ".pdf"))), "Tchiche", MainPage.identityToken, MainPage.configLoader.rsaDec, item, MainPage.configStore.FindHeaderColors(item.IdGruppo), noImageString));
				else
					nav.PushModalAsync(new PdfViewerControl(new MemoryStream(MainPage.systemConfigStore.FindGlobalFile((item.Id + ".pdf"))), "Tchiche", MainPage.identityToken, MainPage.configLoader.rsaDec, item, MainPage.configStore.FindHeaderColors(item.IdGruppo), noImageString));
			}
			else
            {
                nav.PushAsync(itemDetailPage);
            }
        }

        /// <summary>
        /// A list is disabled right after its selection changes. ActivateProducts is the only step
        /// shown that enables it again.
        /// </summary>
        private void Items_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e)
        {
            ((SearchableEventList)sender).IsEnabled = false;
        }

        /// <summary>
        /// A selection controller that replays the selection animation as a fade-in.
        /// </summary>
        public class SelectionControllerExt : SelectionController
        {
            public SelectionControllerExt(SfListView listView) : base(listView)
            {
            }

            protected override void AnimateSelectedItem(ListViewItem selectedListViewItem)
            {
                // After the base animation the row is made fully transparent and then faded back
                // to opaque over 3000 ms with a sine ease.
                base.AnimateSelectedItem(selectedListViewItem);
                selectedListViewItem.Opacity = 0;
                selectedListViewItem.FadeTo(1, 3000, Easing.SinInOut);
            }
        }

        /// <summary>
        /// Builds the card used to show a product row in the lists.
        /// </summary>
        private DataTemplate CreateProductItemTemplate()
        {
            // The factory runs once per row, so each row gets its own frame and its own
            // NavigationListTemplate.
            return new DataTemplate(() =>
            {
                var frame = new CustomShadowFrame
                {
                    Margin = new Thickness(0, 2, 5, 5),
                    Padding = new Thickness(0),
                    CornerRadius = 4f,
                    HasShadow = true,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Content = new NavigationListTemplate()
                };
                // Dynamic resources let the background and border follow the "Gray-White" resource
                // when it changes at runtime. The border width is fixed at 1.
                frame.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
                frame.SetDynamicResource(Frame.BorderColorProperty, "Gray-White");
                frame.SetValue(CustomShadowFrame.BorderWidthProperty, 1);

                return new ViewCell { View = frame };
            });
        }

        /// <summary>
        /// Replaces the all-products list with the visible products of the given table, enables the
        /// list and tags it with the table's IdGruppo. ParentPage links are then refreshed for the
        /// new items.
        /// </summary>
        private void ChangeContentPage(HeadersTable table)
        {
            ProductsListAll.ItemsSource = MainPage.GenerateVisibleProducts(table);
            ActivateProducts(ProductsListAll);
            ProductsListAll.TabItem = table.IdGruppo;
            UpdateLoadedItems();
        }

        /// <summary>
        /// Sets ParentPage to this page on every row of all five lists, so rows can call back into
        /// the page. Every item must be a HeadersTable, or the cast throws.
        /// </summary>
        public void UpdateLoadedItems()
        {

            foreach (var item in ProductsListAll.Items())
            {
                ((HeadersTable)item).ParentPage = this;
            }
            foreach (var item in ProductsListSto.Items())
            {
                ((HeadersTable)item).ParentPage = this;
            }

            foreach (var item in ProductsListPromo.Items())
            {
                ((HeadersTable)item).ParentPage = this;
            }

            foreach (var item in ProductsListNew.Items())
            {
                ((HeadersTable)item).ParentPage = this;
            }

            foreach (var item in Listcanvass.Items())
            { 
                ((HeadersTable)item).ParentPage = this;
            }

        }

        /// <summary>
        /// Switches the page to a category. A null parentPage falls back to the shell's main page
        /// reference.
        /// </summary>
        public void changeContentPageToCategory(HeadersTable headerTable, ItemsCategoriesPage parentPage, bool showbackButton)
        {
            if (parentPage == null)
            {
                parentPage = ((AppShell)(Application.Current.MainPage)).MainPageRef;
            }
            this.parentPage = parentPage;
            ChangeContentPage(headerTable);
            // categorySelected is assigned only here, and Search_Filter reads its IdGruppo, so
            // this method must run before any search.
            this.categorySelected = headerTable;
            Title.BackgroundColor = MainPage.HexStringToColor("#ffffff");
            lbltitoloric.Text = headerTable.Descrizione;
            lbltitoloric.TextColor = MainPage.HexStringToColor(MainPage.colorCategorySelected);
            // Both calls below hide the back button as a side effect, so the assignment after them
            // is what decides its visibility.
            OpenCloseToolBarButton(true);
            OpenCloseSearchBox(false);
            backButton.IsVisible = showbackButton;
            updateMacroVisibility();
        }

        /// <summary>
        /// Toggles one toolbar button's look through reflection and rebinds its Command so that the
        /// next press calls ChangeContentPageButton with the opposite mode. It returns false only
        /// when editMode is true and the Title element's Name is "TitleView", and that stops the
        /// chain in ChangeContentPageButton.
        /// </summary>
        private bool AnimateButton(object sender, bool editMode)
        {
            SfButton senderbutton = ((SfButton)sender);
            String imgGreyNameNormal, imgColoredName, nameBtn;
            if (editMode)
            {
                if ((String)Title.GetType().GetProperty("Name").GetValue(Title) == "TitleView")
                    return false;
                // In edit mode the name comes from CommandParameter. For example, "TOT" gives the
                // grey image "sfButtonTOT2TOT.png" for both the normal and touch-up states.
                nameBtn = (String)senderbutton.GetType().GetProperty("CommandParameter").GetValue(senderbutton);
                imgGreyNameNormal = "sfButton" + nameBtn + "2" + nameBtn + ".png";
                imgColoredName = "sfButton" + nameBtn + "2.png";
                senderbutton.BorderColor = Color.Transparent;
                senderbutton.BackgroundColor = Color.Transparent;
                senderbutton.Opacity = 1;
                senderbutton.GetType().GetProperty("Command").SetValue(senderbutton, new Command(() => ChangeContentPageButton(sender, !editMode)));
                senderbutton.GetType().GetProperty("ImageSource").SetValue(senderbutton, imgGreyNameNormal);
                senderbutton.GetType().GetProperty("TouchUpImageSource").SetValue(senderbutton, imgGreyNameNormal);
                senderbutton.GetType().GetProperty("ImageHeight").SetValue(senderbutton, 30);
                senderbutton.GetType().GetProperty("ImageWidth").SetValue(senderbutton, 30);
                ((SystemColor)senderbutton.GetType().GetProperty("SysColor").GetValue(senderbutton)).ActualColor = Color.Transparent;
            }
            else
            {
                // Renaming Title to "TitleMacro" lets the next edit-mode pass go past the
                // "TitleView" check above.
                this.Title.GetType().GetProperty("Name").SetValue(Title, "TitleMacro");
                nameBtn = (String)senderbutton.GetType().GetProperty("Text").GetValue(senderbutton);
                Label lb = null;
                // The first Label child of TitleView receives the button text. TitleView must
                // contain a Label, or lb stays null and the next line throws.
                foreach (var child in (System.Collections.IEnumerable)TitleView.GetType().GetProperty("Children").GetValue(TitleView))
                    if (lb == null && child is Label)
                        lb = (Label)child;
                lb.GetType().GetProperty("Text").SetValue(lb, nameBtn);
                // Here the name is the button's Text. For example, "TOT" gives the coloured image
                // "sfButtonTOT2.png".
                imgGreyNameNormal = "sfButton" + nameBtn + ".png";
                imgColoredName = "sfButton" + nameBtn + "2.png";
                senderbutton.GetType().GetProperty("BorderColor").SetValue(senderbutton, Color.White);
                senderbutton.GetType().GetProperty("BackgroundColor").SetValue(senderbutton, Color.White);
                senderbutton.Opacity = 0.8f;
                senderbutton.GetType().GetProperty("Command").SetValue(senderbutton, new Command(() => ChangeContentPageButton(sender, !editMode)));
                senderbutton.GetType().GetProperty("ImageSource").SetValue(senderbutton, imgColoredName);
                senderbutton.GetType().GetProperty("TouchUpImageSource").SetValue(senderbutton, imgColoredName);
                senderbutton.GetType().GetProperty("ImageHeight").SetValue(senderbutton, 30);
                senderbutton.GetType().GetProperty("ImageWidth").SetValue(senderbutton, 30);
                ((SystemColor)senderbutton.GetType().GetProperty("SysColor").GetValue(senderbutton)).ActualColor = Color.White;
            }
            return true;
        }
        /// <summary>
        /// The sender is ignored: all three toolbar buttons are toggled together in a fixed order.
        /// Each toggle runs only if the one before it returned true, and the toolbar changes state
        /// only when all three succeed.
        /// </summary>
        private void ChangeContentPageButton(object sender, bool editMode)
        {
            if (AnimateButton(btnmacro, editMode))
                if (AnimateButton(btnriep, editMode))
                    if (AnimateButton(btntot, editMode))
                        OpenCloseToolBarButton(editMode);
        }

        /// <summary>
        /// Closing disables the three buttons, shows their "Touch" icons and hides the back button.
        /// Opening enables the buttons again but leaves the back button as it is.
        /// </summary>
        private void OpenCloseToolBarButton(bool toClose)
        {
            if (toClose)
            {
                btnmacro.IsEnabled = false;
                btnmacro.IconImageSource = "sfButtonMaCROTouch.png";
                btnriep.IsEnabled = false;
                btnriep.IconImageSource = "sfButtonRiepTouch.png";
                btntot.IsEnabled = false;
                btntot.IconImageSource = "sfButtonTOTTouch.png";
                backButton.IsVisible = false;
            }
            else
            {
                btnmacro.IsEnabled = true;
                btnmacro.IconImageSource = "sfButtonMaCRO.png";
                btnriep.IsEnabled = true;
                btnriep.IconImageSource = "sfButtonRiep.png";
                btntot.IsEnabled = true;
                btntot.IconImageSource = "sfButtonTOT.png";
            }
        }

        /// <summary>
        /// Opening swaps the title for an empty search entry and focuses it. Closing shows the
        /// title again, refreshes the selected tab only if it has an ItemsSource, and then
        /// re-enables that tab's list.
        /// </summary>
        private void OpenCloseSearchBox(bool toOpen)
        {
            if (toOpen)
            {
                Title.IsVisible = false;
                Search.IsVisible = true;
                SearchEntry.Text = "";
                SearchEntry.Focus();
                backButton.IsVisible = false;
            }
            else
            {
                Title.IsVisible = true;
                Search.IsVisible = false;

                if (((SearchableEventList)tabView.SelectedView).ItemsSource != null)
                    ((SearchableEventList)tabView.SelectedView).RefreshContent();

                ActivateProducts((SearchableEventList)tabView.SelectedView);
            }
        }

        /// <summary>
        /// While a search text is present and there is a connection, the filter is applied again to
        /// the newly selected tab. Otherwise the new tab's list only has its selection cleared and
        /// is enabled.
        /// </summary>
        private void TabView_SelectionChanged(object sender, Syncfusion.XForms.TabView.SelectionChangedEventArgs e)
        {
            if (SearchEntry.Text != null && SearchEntry.Text != "" && MainPage.internetConnection)
                Search_Filter();
            else
                ActivateProducts((SearchableEventList)e.Item.View);
        }

        /// <summary>
        /// Clears both the SelectedItem and the controller's selection, then enables the list,
        /// which undoes the disable done by Items_ItemSelectionChanged.
        /// </summary>
        void ActivateProducts(SearchableEventList listView)
        {
            if (listView.SelectedItem != null)
            {
                listView.SelectedItem = null;
                listView.SelectionController.ClearSelection();
            }

            listView.IsEnabled = true;
        }

        /// <summary>
        /// Returns to MainPage.assignedCategory with the back button shown, and resets the filter
        /// state only after the page has switched.
        /// </summary>
        public void backPressed()
        {
            OpenCloseToolBarButton(true);
            OpenCloseSearchBox(false);
            changeContentPageToCategory(MainPage.assignedCategory, parentPage, true);
            clearFilter();
        }

        /// <summary>
        /// This function clear filter.
        /// </summary>
        private void clearFilter()
        {
            // These are static fields on MainPage, so the reset reaches everything else that reads
            // them. countError goes back to 1, not 0.
            MainPage.filteredFamily = null;
            MainPage.countError = 1;
            filterOptions = new List<string>();
        }

        /// <summary>
        /// This function is visible macro button in function to user enabling
        /// </summary>
        public void updateMacroVisibility()
        {
            // ProductsListAll is reloaded without lazy loading once for each active catalog whose
            // IdGruppo matches the assigned category. Duplicate matches refresh it more than once,
            // and assignedCategory must be non-null.
            foreach (var item in MainPage.configStore.FindCatalogs())
            {
                if (item.Attivo && item.IdGruppo.Equals(MainPage.assignedCategory.IdGruppo))
                {
                    this.ProductsListAll.DisableLazyLoading();
                    this.ProductsListAll.RefreshContent();
                }
            }

            // The first-init block runs at most once, because both of its exits clear
            // macroFirstInit.
            if (MainPage.macroFirstInit)
            {

                // With more catalogs than colour entries plus one, the macro setup is skipped. For
                // example, 5 catalogs and 3 colours give 4 > 3, so the method returns early.
                if (MainPage.configStore.FindCatalogs().Count - 1 > MainPage.colorConfig.Length)
                {
                    MainPage.macroFirstInit = false;
                    return;
                }

                // Catalog tabs are numbered from 1. Each non-empty tab is loaded into MyMacroList
                // in turn only so that its rows get ParentPage set to this page.
                for (var i = 0; i < MainPage.configStore.FindCatalogs().Count; i++)
                {
                    if (MainPage.currentConfigStore.FindVisibleCatalogs(i + 1).Count == 0)
                        continue;

                    MyMacroList.ItemsSource = MainPage.currentConfigStore.FindVisibleCatalogs(i + 1);
                    MyMacroList.TabItem = i + 1;

                    for (var j = 0; j < MyMacroList.Items().Count; j++)
                    {
                        ((HeadersTable)MyMacroList.Items()[j]).ParentPage = this;
                    }
                }

                // The list is emptied after the loop, so only the ParentPage links on the rows
                // remain.
                MyMacroList.ItemsSource = null;
                MainPage.currentUserIsMacUtente = true;
                MainPage.macroFirstInit = false;
            }
        }

        /// <summary>
        /// Text changes filter only while there is a connection. The entry is refocused so typing
        /// can continue.
        /// </summary>
        void Search_TextChanged(System.Object sender, System.EventArgs e)
        {
            if (MainPage.internetConnection)
            {
                Search_Filter();
                SearchEntry.Focus();
            }
        }

        /// <summary>
        /// Performs the same connection-gated filtering as typing.
        /// </summary>
        void Search_Clicked(System.Object sender, System.EventArgs e)
        {
            if (MainPage.internetConnection)
            {
                Search_Filter();
                SearchEntry.Focus();
            }
        }

        /// <summary>
        /// Replaces the selected tab's ItemsSource with products matching the search text within
        /// categorySelected's IdGruppo.
        /// </summary>
        void Search_Filter()
        {
            MainPage.userIsTyping = true;
            IEnumerable<HeadersTable> source;
            bool resultsAvailable = false;
            var filter = SearchEntry.Text;

            // An empty text with no filter options clears the selected tab and re-enables it. An
            // empty text while filter options exist still runs the query below with the empty
            // text.
            if (String.IsNullOrEmpty(filter))
            {
                if (filterOptions.Count == 0)
                {
                    ((SearchableEventList)tabView.SelectedView).ItemsSource = null;
                    ActivateProducts((SearchableEventList)tabView.SelectedView);
                    return;
                }
            }

            source = MainPage.configStore.FindFilteredProducts(filter, categorySelected.IdGruppo, out resultsAvailable);

            ((SearchableEventList)tabView.SelectedView).ItemsSource = source;

            // The new rows need their ParentPage set, just as after any other source change.
            UpdateLoadedItems();
        }

		private async void backButton_Clicked(object sender, EventArgs e)
		{
            // The "//" prefix makes this an absolute Shell route to homePage rather than a push
            // onto the current stack.
            await Shell.Current.GoToAsync("//homePage");
        }

		private void SearchButton_Clicked(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Passing true means the first press switches the buttons to their transparent edit look.
		/// The rebound Command then handles the presses that follow.
		/// </summary>
		private void btnmacro_Clicked(object sender, EventArgs e)
		{
            ChangeContentPageButton(sender, true);
        }

		/// <summary>
		/// Same toggle as btnmacro: all three toolbar buttons change together.
		/// </summary>
		private void btnriep_Clicked(object sender, EventArgs e)
		{
            ChangeContentPageButton(sender, true);
        }

		/// <summary>
		/// Same toggle as the other two toolbar buttons.
		/// </summary>
		private void btntot_Clicked(object sender, EventArgs e)
		{
            ChangeContentPageButton(sender, true);
        }
	}
}
