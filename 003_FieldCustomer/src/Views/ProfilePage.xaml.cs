/*
 * Builds a read-only customer profile page entirely in code: an avatar inside a badge, a title,
 * and a bordered editor for each customer field, all inside a scroll view. Each editor gets a path
 * binding against the customer record that the constructor sets as BindingContext. Most editors
 * are wrapped with a caption label. Each border's color follows its editor's focus state through
 * the BooleanToColorConverter.
 */
using System;
using System.Reflection;
using FieldCustomer.Converters;
using Syncfusion.XForms.AvatarView;
using Syncfusion.XForms.BadgeView;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace FieldCustomer.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        private StackLayout ParLayout;
        private Editor edtragionesociale;
        private Editor edtindirizzo;
        private Editor edtpiva;
        private Editor edttelefono;
        private Editor edtemail;

        public ProfilePage()
        {
            InitializeComponent();
            // The path bindings made in InitializeComponent resolve once this record becomes the
            // context.
            BindingContext = App.myDB.Leggi_Cliente(App.MyApplication.MyParametry.Cliente_Codice_Fittizio);
        }

        /// <summary>
        /// Resources must be filled first, because every GetStaticResource call below checks the
        /// page dictionary before the application's.
        /// </summary>
        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/Styles.xaml", typeof(ProfilePage).GetTypeInfo().Assembly, null);

            var colorConverter = new BooleanToColorConverter();
            Resources = new ResourceDictionary();
            Resources.MergedDictionaries.Add(styles);
            Resources.Add("ColorConverter", colorConverter);

            Title = "Informazioni utente";
            SetDynamicResource(BackgroundColorProperty, "Gray-White");

            ParLayout = new StackLayout
            {
                Padding = new Thickness(16),
                Spacing = 16
            };

            var avatarIcon = new FontImageSource
            {
                FontFamily = (string)GetStaticResource("FontIcons"),
                Glyph = (string)GetStaticResource("AvatarIcon"),
                Size = 29
            };
            avatarIcon.SetDynamicResource(FontImageSource.ColorProperty, "Gray-600");

            var avatar = new SfAvatarView
            {
                Padding = new Thickness(13),
                BorderWidth = 0,
                ContentType = ContentType.Custom,
                CornerRadius = new Thickness(45),
                HeightRequest = 90,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90,
                ImageSource = avatarIcon
            };
            avatar.SetDynamicResource(SfAvatarView.BackgroundColorProperty, "Gray-200");

            var badge = new SfBadgeView
            {
                Padding = new Thickness(0),
                HeightRequest = 90,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 90,
                Content = avatar
            };
            ParLayout.Children.Add(badge);

            var titleLabel = new Label
            {
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center,
                Text = "Profilo utente"
            };
            titleLabel.SetDynamicResource(Label.FontFamilyProperty, "Montserrat-Medium");
            titleLabel.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            ParLayout.Children.Add(titleLabel);

            edtragionesociale = CreateEditor("RagioneSociale1");
            ParLayout.Children.Add(CreateBorder(edtragionesociale, edtragionesociale, colorConverter));

            edtindirizzo = CreateEditor("Indirizzo");
            var addressBorder = CreateBorder(edtindirizzo, CreateCaptionedEditor("Indirizzo", edtindirizzo), colorConverter);
            Grid.SetColumn(addressBorder, 2);
            ParLayout.Children.Add(addressBorder);

            var contactsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

            edtpiva = CreateEditor("Partiva");
            var vatBorder = CreateBorder(edtpiva, CreateCaptionedEditor("P.IVA", edtpiva), colorConverter);
            Grid.SetColumn(vatBorder, 2);
            contactsLayout.Children.Add(vatBorder);

            edttelefono = CreateEditor("Telefono");
            var phoneBorder = CreateBorder(edttelefono, CreateCaptionedEditor("Telefono", edttelefono), colorConverter);
            Grid.SetColumn(phoneBorder, 2);
            contactsLayout.Children.Add(phoneBorder);

            ParLayout.Children.Add(contactsLayout);

            edtemail = CreateEditor("Email");
            var emailBorder = CreateBorder(edtemail, CreateCaptionedEditor("Email", edtemail), colorConverter);
            Grid.SetColumn(emailBorder, 2);
            ParLayout.Children.Add(emailBorder);

            Content = new ScrollView { Content = ParLayout };
        }

        /// <summary>
        /// The editor is read-only, grows as its text changes, and reads its text from the given
        /// property path.
        /// </summary>
        private Editor CreateEditor(string path)
        {
            var editor = new Editor
            {
                BackgroundColor = Color.Transparent,
                AutoSize = EditorAutoSizeOption.TextChanges,
                IsReadOnly = true
            };
            editor.SetBinding(Editor.TextProperty, path);
            editor.SetDynamicResource(Editor.TextColorProperty, "Gray-900");
            return editor;
        }

        private SfBorder CreateBorder(Editor editor, View content, IValueConverter converter)
        {
            var border = new SfBorder();
            // The binding source is the editor itself, not the page's BindingContext, so the color
            // tracks that editor's IsFocused.
            border.SetBinding(SfBorder.BorderColorProperty, new Binding("IsFocused", converter: converter, converterParameter: "3", source: editor));
            border.Style = (Style)GetStaticResource("FormBorderStyle");
            border.Content = content;
            return border;
        }

        private StackLayout CreateCaptionedEditor(string caption, Editor editor)
        {
            var label = new Label
            {
                FontFamily = (string)GetStaticResource("Montserrat-SemiBold"),
                FontSize = 14,
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                Style = (Style)GetStaticResource("LabelStyleSf"),
                Text = caption
            };

            var layout = new StackLayout { Orientation = StackOrientation.Vertical };
            layout.Children.Add(label);
            layout.Children.Add(editor);
            return layout;
        }

        private object GetStaticResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // A key missing from both dictionaries makes this indexer throw rather than return
            // null.
            return Application.Current.Resources[key];
        }
    }
}
