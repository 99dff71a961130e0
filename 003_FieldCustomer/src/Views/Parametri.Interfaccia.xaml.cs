/*
 * Builds the Parametri page entirely in code. It loads shared styles into the page resources and
 * lays a gradient behind a scrolling column of bordered entries bound to binding-context
 * properties. A checkbox, a confirm button and a popup follow the entries. Every styled lookup
 * goes through FindResource, so Resources must be assigned before any control is created.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Syncfusion.XForms.Border;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.Core;
using Syncfusion.XForms.Graphics;
using Syncfusion.XForms.PopupLayout;
using FieldCustomer.Controls;
using FieldCustomer.Converters;

namespace FieldCustomer.Views
{
    public partial class Parametri : ContentPage
    {
        StackLayout ParLayout;
        BorderlessEntry CodiceEntry, CodiceClienteEntry, HostEntry, UserEntry, PasswordEntry, SottodirecotoryEntry;
        SfCheckBox RxTx;
        SfPopupLayout popupLayout;

        private object LoadFooterTemplate()
        {
            // Runs whenever the popup footer's DataTemplate creates its content.
            return CreatePopupFooterTemplate().CreateContent();
        }

        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/Styles.xaml", typeof(Parametri).GetTypeInfo().Assembly, null);

            var pageResources = new ResourceDictionary();
            pageResources.MergedDictionaries.Add(styles);
            pageResources.Add("ColorConverter", new BooleanToColorConverter());
            Resources = pageResources;

            SetBinding(TitleProperty, new Binding("Title"));
            Style = (Style)FindResource("ContentPageStyleNav");

            var gradientBrush = new SfLinearGradientBrush();
            gradientBrush.GradientStops.Add(new SfGradientStop { Color = (Color)FindResource("Dull-Red"), Offset = 0 });
            gradientBrush.GradientStops.Add(new SfGradientStop { Color = (Color)FindResource("Deep-Purple"), Offset = 1 });
            var gradientView = new SfGradientView { BackgroundBrush = gradientBrush };

            var grid = new Grid();
            grid.Children.Add(gradientView);

            var scrollView = new ScrollView
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = Device.Idiom == TargetIdiom.Phone ? LayoutOptions.FillAndExpand : LayoutOptions.CenterAndExpand
            };

            var margin = new OnPlatformOrientationThickness
            {
                PhonePortrait = new Thickness(20, 32),
                PhoneLandscape = new Thickness(150, 32),
                TabletPortrait = new Thickness(200, 50),
                TabletLandscape = new Thickness(300, 50),
                Desktop = new Thickness(30)
            };

            ParLayout = new StackLayout
            {
                Margin = (Thickness)((IMarkupExtension)margin).ProvideValue(null),
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                WidthRequest = Device.RuntimePlatform == Device.UWP ? 350 : -1
            };

            var fieldsLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 24,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            fieldsLayout.Children.Add(CreateTitleLabel("Parametri utente"));

            CodiceEntry = new BorderlessEntry();
            fieldsLayout.Children.Add(CreateEntryBorder(CodiceEntry, "Codice applicazione", "Codice"));

            CodiceClienteEntry = new BorderlessEntry();
            fieldsLayout.Children.Add(CreateEntryBorder(CodiceClienteEntry, "Codice cliente", "Cliente_Codice_Fittizio"));

            fieldsLayout.Children.Add(CreateTitleLabel("Parametri di connessione"));

            HostEntry = new BorderlessEntry();
            fieldsLayout.Children.Add(CreateEntryBorder(HostEntry, "Host", "Host_FTP"));

            UserEntry = new BorderlessEntry();
            fieldsLayout.Children.Add(CreateEntryBorder(UserEntry, "User", "User_FTP"));

            PasswordEntry = new BorderlessEntry();
            fieldsLayout.Children.Add(CreateEntryBorder(PasswordEntry, "Password", "Password_FTP"));

            SottodirecotoryEntry = new BorderlessEntry();
            fieldsLayout.Children.Add(CreateEntryBorder(SottodirecotoryEntry, "Sottodirectory", "Sottodirecotory_FTP"));

            RxTx = new SfCheckBox
            {
                Text = "RxTx",
                TextColor = Color.White,
                CheckedColor = (Color)FindResource("Deep-Purple"),
                IsChecked = true,
                Style = (Style)FindResource("SfBorderStyle")
            };
            fieldsLayout.Children.Add(RxTx);

            var confirmButton = new SfButton
            {
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                Style = (Style)FindResource("SfGradientButtonStyle"),
                Text = "CONFERMA"
            };
            confirmButton.SetValue(SfBorder.CornerRadiusProperty, new Thickness(20));
            confirmButton.Clicked += Confirm_Clicked;
            fieldsLayout.Children.Add(confirmButton);

            var popupView = new PopupView
            {
                AppearanceMode = AppearanceMode.OneButton,
                AnimationMode = AnimationMode.SlideOnBottom,
                FooterTemplate = new DataTemplate(LoadFooterTemplate)
            };
            popupLayout = new SfPopupLayout { PopupView = popupView };
            fieldsLayout.Children.Add(popupLayout);

            ParLayout.Children.Add(fieldsLayout);
            scrollView.Content = ParLayout;
            grid.Children.Add(scrollView);
            Content = grid;
        }

        private Label CreateTitleLabel(string text)
        {
            return new Label
            {
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)FindResource("LabelStyleSf"),
                Text = text
            };
        }

        private SfBorder CreateEntryBorder(BorderlessEntry entry, string placeholder, string path)
        {
            entry.Placeholder = placeholder;
            entry.Style = (Style)FindResource("EntryStyleSf");
            // The binding path is resolved against the page's binding context, so the entry reads
            // and writes that property.
            entry.SetBinding(Entry.TextProperty, new Binding(path));

            var border = new SfBorder
            {
                Style = (Style)FindResource("SfBorderStyle"),
                Content = entry
            };
            // The border color follows this entry's own IsFocused, passed through ColorConverter
            // with parameter "0".
            border.SetBinding(SfBorder.BorderColorProperty, new Binding("IsFocused", converter: (IValueConverter)FindResource("ColorConverter"), converterParameter: "0", source: entry));
            return border;
        }

        /// <summary>
        /// Page resources are searched before application resources. A key missing from both throws
        /// instead of returning null.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
