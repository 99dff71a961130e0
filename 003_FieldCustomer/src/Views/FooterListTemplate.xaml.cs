/*
 * Builds, in code, a list row that shows a product's description, code, prices, badges and
 * quantities, plus a quantity editor bound to the item's properties. Local styles are loaded
 * first, so that FindResource can resolve fonts and styles. Named controls are registered in a
 * name scope at the end.
 */
using System;
using System.Reflection;
using Syncfusion.SfNumericUpDown.XForms;
using Syncfusion.XForms.Border;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FieldCustomer.Views
{
    public partial class FooterListTemplate : Grid
    {
        public FooterListTemplate()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            var styles = new ResourceDictionary();
            styles.SetAndLoadSource(new Uri("Styles.xaml", UriKind.RelativeOrAbsolute), "Views/Styles.xaml", typeof(FooterListTemplate).GetTypeInfo().Assembly, null);
            var resources = new ResourceDictionary();
            resources.MergedDictionaries.Add(styles);
            Resources = resources;

            var outerGrid = new Grid
            {
                ColumnSpacing = 0,
                RowSpacing = 0
            };
            outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            outerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var outerStack = new StackLayout
            {
                Padding = new Thickness(2),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumnSpan(outerStack, 2);

            var contentGrid = new Grid();
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.RowDefinitions.Add(new RowDefinition());
            contentGrid.RowDefinitions.Add(new RowDefinition());

            // Product description
            var descrizioneLabel = new Label
            {
                FontFamily = (string)FindResource("Montserrat-Medium"),
                FontSize = 16
            };
            Grid.SetRow(descrizioneLabel, 0);
            Grid.SetColumnSpan(descrizioneLabel, 2);
            descrizioneLabel.SetBinding(Label.TextProperty, new Binding("Descrizione"));
            descrizioneLabel.SetDynamicResource(Label.TextColorProperty, "Gray-900");
            contentGrid.Children.Add(descrizioneLabel);

            var detailStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                VerticalOptions = LayoutOptions.StartAndExpand
            };
            Grid.SetRow(detailStack, 1);
            Grid.SetColumnSpan(detailStack, 2);

            // Product code
            var codiceLabel = new Label
            {
                Margin = new Thickness(0, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 14
            };
            codiceLabel.SetBinding(Label.TextProperty, new Binding("Codice"));
            codiceLabel.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            detailStack.Children.Add(codiceLabel);

            var euroImage = new Image
            {
                Source = ImageSource.FromFile("euro.png"),
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = new Thickness(5, 0, 0, 8),
                Aspect = Aspect.AspectFit
            };
            detailStack.Children.Add(euroImage);

            // Prices
            pnlprezzopagato = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };
            Grid.SetRow(pnlprezzopagato, 1);

            txtimplistino = new Label
            {
                FontFamily = (string)FindResource("Montserrat-Regular"),
                TextDecorations = TextDecorations.Strikethrough,
                FontSize = 14,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(2, 0, 0, 0)
            };
            txtimplistino.SetBinding(Label.TextProperty, new Binding("ImponibileAListino"));
            txtimplistino.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            pnlprezzopagato.Children.Add(txtimplistino);

            txtimpscontato = new Label
            {
                FontFamily = (string)FindResource("Montserrat-Regular"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(2, 0, 0, 0)
            };
            txtimpscontato.SetBinding(Label.TextProperty, new Binding("ImponibileScontato"));
            txtimpscontato.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            pnlprezzopagato.Children.Add(txtimpscontato);

            txtimpvisualizza = new Label
            {
                FontFamily = (string)FindResource("Montserrat-Regular"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(2, 0, 0, 0)
            };
            txtimpvisualizza.SetBinding(Label.TextProperty, new Binding("ImponibileVisualizza"));
            txtimpvisualizza.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            pnlprezzopagato.Children.Add(txtimpvisualizza);

            detailStack.Children.Add(pnlprezzopagato);

            // Free-gift quantity
            txtoma = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(10, 0, 4, 0),
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Start
            };
            txtoma.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisOma"));
            txtoma.SetDynamicResource(Label.TextColorProperty, "Gray-700");

            var omaggioText = new FormattedString();
            var spacerSpan = new Span
            {
                FontSize = 16,
                FontFamily = (string)FindResource("Montserrat-Medium"),
                Text = "  "
            };
            spacerSpan.SetDynamicResource(Span.TextColorProperty, "Gray-700");
            omaggioText.Spans.Add(spacerSpan);

            var qtaOmaggioSpan = new Span
            {
                FontSize = 16,
                FontFamily = (string)FindResource("Montserrat-Medium")
            };
            qtaOmaggioSpan.SetBinding(Span.TextProperty, new Binding("QtaOmaggio", stringFormat: "{0:f0}"));
            qtaOmaggioSpan.SetDynamicResource(Span.TextColorProperty, "Gray-700");
            omaggioText.Spans.Add(qtaOmaggioSpan);

            txtoma.FormattedText = omaggioText;
            detailStack.Children.Add(txtoma);

            // Badges
            imgoff = new Image
            {
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(8, 0, 0, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Start
            };
            imgoff.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            imgoff.SetBinding(Image.SourceProperty, new Binding("Fotoofferta"));
            detailStack.Children.Add(imgoff);

            imgomaggio = new Image
            {
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(5, 0, 0, 0),
                HeightRequest = 20,
                WidthRequest = 20,
                Source = ImageSource.FromFile("regalo.png"),
                VerticalOptions = LayoutOptions.Start
            };
            imgomaggio.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            imgomaggio.SetBinding(VisualElement.IsVisibleProperty, new Binding("VisOma"));
            detailStack.Children.Add(imgomaggio);

            imgbloccato = new Image
            {
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 20,
                WidthRequest = 20,
                VerticalOptions = LayoutOptions.Center
            };
            imgbloccato.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            imgbloccato.SetBinding(Image.SourceProperty, new Binding("FotoAlert"));
            detailStack.Children.Add(imgbloccato);

            imgnew = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(8, 0, 0, 0),
                VerticalOptions = LayoutOptions.Start
            };
            imgnew.SetDynamicResource(VisualElement.BackgroundColorProperty, "Gray-White");
            imgnew.SetBinding(Image.SourceProperty, new Binding("Fotonew"));
            detailStack.Children.Add(imgnew);

            // Ordered quantity and unit
            txtqta = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(15, 0, 4, 0),
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 16,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalOptions = LayoutOptions.Start
            };
            txtqta.SetBinding(Label.TextProperty, new Binding("QtaOrdinata"));
            txtqta.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            detailStack.Children.Add(txtqta);

            txtUV = new Label
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 16
            };
            txtUV.SetBinding(Label.TextProperty, new Binding("DesUVOrdinata"));
            txtUV.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            detailStack.Children.Add(txtUV);

            // Minimum quantity
            pnlminimo = new StackLayout
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            var minLabel = new Label
            {
                HorizontalOptions = LayoutOptions.End,
                Text = "Min",
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 16
            };
            minLabel.SetDynamicResource(Label.TextColorProperty, "PrimaryColor");
            pnlminimo.Children.Add(minLabel);

            var qtaMinLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontFamily = (string)FindResource("Montserrat-SemiBold"),
                FontSize = 16
            };
            qtaMinLabel.SetBinding(Label.TextProperty, new Binding("QtaMinCanvass"));
            qtaMinLabel.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            pnlminimo.Children.Add(qtaMinLabel);

            detailStack.Children.Add(pnlminimo);

            // Quantity input
            var qtaStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Spacing = 0
            };

            borderqta = new SfBorder
            {
                Margin = new Thickness(20, 0, 0, 0),
                Style = (Style)FindResource("ComboBoxBorderStyle"),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            borderqta.SetBinding(VisualElement.IsVisibleProperty, new Binding("VenditaVis"));

            edtqta = new SfNumericUpDown();
            Grid.SetRow(edtqta, 2);
            edtqta.SetValue(SfNumericUpDown.MinimumProperty, 0d);
            edtqta.SetValue(SfNumericUpDown.AllowNullProperty, false);
            edtqta.SetValue(SfNumericUpDown.FontSizeProperty, 14d);
            edtqta.SetValue(SfNumericUpDown.FormatStringProperty, "n");
            edtqta.HeightRequest = 45;
            edtqta.WidthRequest = 120;
            edtqta.HorizontalOptions = LayoutOptions.EndAndExpand;
            edtqta.SetValue(SfNumericUpDown.MaximumDecimalDigitsProperty, 0);
            edtqta.MinimumHeightRequest = 50;
            edtqta.MinimumWidthRequest = 60;
            edtqta.SetValue(SfNumericUpDown.SpinButtonAlignmentProperty, SpinButtonAlignment.Both);
            edtqta.SetValue(SfNumericUpDown.TextAlignmentProperty, TextAlignment.Center);
            edtqta.SetValue(SfNumericUpDown.TextColorProperty, Color.Black);
            edtqta.SetValue(SfNumericUpDown.SelectAllOnFocusProperty, true);
            edtqta.ValueChanged += Handle_ValueChanged;
            edtqta.VerticalOptions = LayoutOptions.Start;
            edtqta.SetValue(SfNumericUpDown.WatermarkProperty, "Units");
            edtqta.SetBinding(SfNumericUpDown.ValueProperty, new Binding("QtaOrdinata"));

            borderqta.Content = edtqta;
            qtaStack.Children.Add(borderqta);
            detailStack.Children.Add(qtaStack);

            // Cart image
            imgcarrello = new Image
            {
                VerticalOptions = LayoutOptions.Start,
                IsVisible = false,
                WidthRequest = 30,
                HeightRequest = 30,
                Margin = new Thickness(5, -4, 0, 0),
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            imgcarrello.SetBinding(Image.SourceProperty, new Binding("Imagecarrello"));
            detailStack.Children.Add(imgcarrello);

            contentGrid.Children.Add(detailStack);

            // Discount
            var scontoLabel = new Label
            {
                FontFamily = (string)FindResource("Montserrat-Regular"),
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Start,
                IsVisible = false,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(8, 0, 0, 0)
            };
            scontoLabel.SetBinding(Label.TextProperty, new Binding("ScontoVisualizza"));
            scontoLabel.SetDynamicResource(Label.TextColorProperty, "Gray-700");
            contentGrid.Children.Add(scontoLabel);

            outerStack.Children.Add(contentGrid);
            outerGrid.Children.Add(outerStack);
            Children.Add(outerGrid);

            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            RegisterElement(nameScope, "pnlprezzopagato", pnlprezzopagato);
            RegisterElement(nameScope, "txtimplistino", txtimplistino);
            RegisterElement(nameScope, "txtimpscontato", txtimpscontato);
            RegisterElement(nameScope, "txtimpvisualizza", txtimpvisualizza);
            RegisterElement(nameScope, "txtoma", txtoma);
            RegisterElement(nameScope, "imgoff", imgoff);
            RegisterElement(nameScope, "imgomaggio", imgomaggio);
            RegisterElement(nameScope, "imgbloccato", imgbloccato);
            RegisterElement(nameScope, "imgnew", imgnew);
            RegisterElement(nameScope, "txtqta", txtqta);
            RegisterElement(nameScope, "txtUV", txtUV);
            RegisterElement(nameScope, "pnlminimo", pnlminimo);
            RegisterElement(nameScope, "borderqta", borderqta);
            RegisterElement(nameScope, "edtqta", edtqta);
            RegisterElement(nameScope, "imgcarrello", imgcarrello);
        }

        private static void RegisterElement(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            // Sets the name as the StyleId only when none is set, so an existing StyleId is kept.
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            // Falls back to application-wide resources. A missing key yields null.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }
            return null;
        }
    }
}
