/*
 * Builds the page layout in code: two toolbar buttons, a header, sale and gift tabs whose lists
 * bind to the binding context, and four footer popups.
 */
using FieldCustomer.Controls;
using FieldCustomer.General;
using Syncfusion.ListView.XForms;
using Syncfusion.XForms.PopupLayout;
using Syncfusion.XForms.TabView;
using System;
using System.Reflection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ItemsCanvass : CoolContentPage
    {
        /// <summary>
        /// Page resources are set first, before any control that looks up fonts or styles by key is
        /// created.
        /// </summary>
        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/Styles.xaml", typeof(ItemsCanvass).GetTypeInfo().Assembly, null);
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(styles);
            Resources = resources;

            SetValue(CoolContentPage.EnableBackButtonOverrideProperty, true);
            SetDynamicResource(BackgroundColorProperty, "Gray-White");

            btnDel = new ToolbarItem { IconImageSource = "cestino.png" };
            btnDel.Clicked += AsyncCancellaCanvass;
            ToolbarItems.Add(btnDel);

            btnReg = new ToolbarItem { IconImageSource = "addcarrello.png" };
            btnReg.Clicked += AsyncRegistraCanvass;
            ToolbarItems.Add(btnReg);

            var mainGrid = new Grid { RowSpacing = 0 };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Header
            TitleView = new StackLayout
            {
                Padding = new Thickness(4, 4),
                HeightRequest = 50,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal
            };
            TitleView.SetDynamicResource(BackgroundColorProperty, "Gray-White");

            Title = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromRgb(150, 209, 255),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0
            };

            var headerGrid = new Grid();
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.75, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.10, GridUnitType.Star) });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.15, GridUnitType.Star) });

            lbltitoloric = new Label
            {
                Padding = new Thickness(6, 6),
                FontFamily = (string)FindStaticResource("Montserrat-Medium"),
                FontSize = 14,
                TextColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.StartAndExpand,
                VerticalTextAlignment = TextAlignment.Start,
                Text = "Lista prodotti"
            };
            Grid.SetColumn(lbltitoloric, 0);
            headerGrid.Children.Add(lbltitoloric);

            img_raggiunto = new Image
            {
                Aspect = Aspect.AspectFit,
                WidthRequest = 40,
                Source = "ok.png",
                HeightRequest = 40
            };
            Grid.SetColumn(img_raggiunto, 1);
            headerGrid.Children.Add(img_raggiunto);

            lbltotVen = new Label
            {
                Padding = new Thickness(4, 4),
                FontFamily = (string)FindStaticResource("Montserrat-Medium"),
                FontSize = 30,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                Text = "6",
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(lbltotVen, 2);
            headerGrid.Children.Add(lbltotVen);

            Title.Children.Add(headerGrid);
            TitleView.Children.Add(Title);
            mainGrid.Children.Add(TitleView);

            var separator = new BoxView { Style = (Style)FindStaticResource("SeparatorStyle") };
            Grid.SetRow(separator, 1);
            mainGrid.Children.Add(separator);

            // Body
            var body = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            Grid.SetRow(body, 2);

            tabView = new SfTabView
            {
                DisplayMode = TabDisplayMode.ImageWithText,
                Margin = new Thickness(0, 0, 0, 5),
                VisibleHeaderCount = 2,
                TabHeaderPosition = TabHeaderPosition.Bottom,
                TabHeight = 60,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            tabView.SetBinding(SfTabView.SelectedIndexProperty, "SelectedIndex");
            tabView.SelectionChanged += tabView_SelectionChanged;

            var selectionIndicator = new SelectionIndicatorSettings { StrokeThickness = 2 };
            ((IDynamicResourceHandler)selectionIndicator).SetDynamicResource(SelectionIndicatorSettings.ColorProperty, "PrimaryColor");
            tabView.SelectionIndicatorSettings = selectionIndicator;

            Thickness tabPadding = Device.Idiom == TargetIdiom.Phone ? new Thickness(0) : new Thickness(8, 0);
            int spanCount = Device.Idiom == TargetIdiom.Phone && DeviceDisplay.MainDisplayInfo.Orientation == DisplayOrientation.Portrait ? 1 : 2;

            // Sale tab
            var saleTab = new SfTabItem
            {
                Title = "Vendita",
                ImageSource = "euro.png",
                TitleFontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                TitleFontSize = 14
            };
            ((IDynamicResourceHandler)saleTab).SetDynamicResource(SfTabItem.SelectionColorProperty, "PrimaryColor");
            ((IDynamicResourceHandler)saleTab).SetDynamicResource(SfTabItem.TitleFontColorProperty, "Gray-700");

            var saleContent = new StackLayout { Padding = tabPadding };
            ListcurrentV = new SearchableEventList
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                IsScrollBarVisible = false,
                ItemSpacing = new Thickness(8),
                SelectionBackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(CreateSaleItemView),
                LayoutManager = new GridLayout { SpanCount = spanCount }
            };
            ListcurrentV.SetBinding(SfListView.ItemsSourceProperty, "canvassVItems");
            ListcurrentV.SetBinding(SfListView.TapCommandProperty, "ItemTappedCommand");
            saleContent.Children.Add(ListcurrentV);
            saleTab.Content = saleContent;
            tabView.Items.Add(saleTab);

            // Gift tab
            var giftTab = new SfTabItem
            {
                Title = "Omaggio",
                ImageSource = "regalo.png",
                TitleFontFamily = (string)FindStaticResource("Montserrat-SemiBold"),
                TitleFontSize = 14
            };
            ((IDynamicResourceHandler)giftTab).SetDynamicResource(SfTabItem.SelectionColorProperty, "PrimaryColor");
            ((IDynamicResourceHandler)giftTab).SetDynamicResource(SfTabItem.TitleFontColorProperty, "Gray-700");

            var giftContent = new StackLayout { Padding = tabPadding };
            ListcurrentO = new SearchableEventList
            {
                AutoFitMode = AutoFitMode.DynamicHeight,
                IsScrollBarVisible = false,
                ItemSpacing = new Thickness(8),
                SelectionBackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                ItemTemplate = new DataTemplate(CreateGiftItemView),
                LayoutManager = new GridLayout { SpanCount = spanCount }
            };
            ListcurrentO.SetBinding(SfListView.ItemsSourceProperty, "canvassOItems");
            ListcurrentO.SetBinding(SfListView.TapCommandProperty, "ItemTappedCommand");
            giftContent.Children.Add(ListcurrentO);
            giftTab.Content = giftContent;
            tabView.Items.Add(giftTab);

            body.Children.Add(tabView);

            // Popups
            popupLayoutClose = new SfPopupLayout
            {
                PopupView = new PopupView
                {
                    AppearanceMode = AppearanceMode.OneButton,
                    AnimationMode = AnimationMode.SlideOnBottom,
                    FooterTemplate = new DataTemplate(CreateCloseFooterView)
                }
            };
            body.Children.Add(popupLayoutClose);

            popupLayoutBlocco = new SfPopupLayout
            {
                PopupView = new PopupView
                {
                    AppearanceMode = AppearanceMode.OneButton,
                    AnimationMode = AnimationMode.SlideOnBottom,
                    FooterTemplate = new DataTemplate(CreateBlockFooterView)
                }
            };
            body.Children.Add(popupLayoutBlocco);

            popupLayoutRegistra = new SfPopupLayout
            {
                PopupView = new PopupView
                {
                    AppearanceMode = AppearanceMode.OneButton,
                    AnimationMode = AnimationMode.SlideOnBottom,
                    FooterTemplate = new DataTemplate(CreateRegisterFooterView)
                }
            };
            body.Children.Add(popupLayoutRegistra);

            popupLayoutDelete = new SfPopupLayout
            {
                PopupView = new PopupView
                {
                    AppearanceMode = AppearanceMode.OneButton,
                    AnimationMode = AnimationMode.SlideOnBottom,
                    FooterTemplate = new DataTemplate(CreateDeleteFooterView)
                }
            };
            body.Children.Add(popupLayoutDelete);

            mainGrid.Children.Add(body);

            Content = mainGrid;
        }
    }
}
