// Stand-in for Syncfusion's Xamarin.Forms controls: SfTabView and SfTabItem (Syncfusion.XForms.TabView).
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    /// <summary>
    /// This TabDisplayMode has only ImageWithText. Syncfusion's also has Text, Image and NoHeader.
    /// </summary>
    public enum TabDisplayMode { ImageWithText }
    public enum TabHeaderPosition { Top, Bottom }

    public class SelectionChangedEventArgs : EventArgs
    {
        public int Index { get; internal set; }
    }

    public class SelectionIndicatorSettings : Element
    {
        public static readonly BindableProperty ColorProperty = Bp.Of<SelectionIndicatorSettings, Color>("Color");
        public static readonly BindableProperty StrokeThicknessProperty = Bp.Of<SelectionIndicatorSettings, double>("StrokeThickness");
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }
    }

    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty = Bp.Of<SfTabItem, string>("Title");
        /// <summary>
        /// A tab's ImageSource, selection colour and title font properties are only stored, and the
        /// screen shows just its Title. Syncfusion's tab header draws them all.
        /// </summary>
        public static readonly BindableProperty ImageSourceProperty = Bp.Of<SfTabItem, ImageSource>("ImageSource");
        public static readonly BindableProperty SelectionColorProperty = Bp.Of<SfTabItem, Color>("SelectionColor");
        public static readonly BindableProperty TitleFontColorProperty = Bp.Of<SfTabItem, Color>("TitleFontColor");
        public static readonly BindableProperty TitleFontFamilyProperty = Bp.Of<SfTabItem, string>("TitleFontFamily");
        public static readonly BindableProperty TitleFontSizeProperty = Bp.Of<SfTabItem, double>("TitleFontSize", 14d);

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public Color SelectionColor { get => (Color)GetValue(SelectionColorProperty); set => SetValue(SelectionColorProperty, value); }
        public Color TitleFontColor { get => (Color)GetValue(TitleFontColorProperty); set => SetValue(TitleFontColorProperty, value); }
        public string TitleFontFamily { get => (string)GetValue(TitleFontFamilyProperty); set => SetValue(TitleFontFamilyProperty, value); }
        public double TitleFontSize { get => (double)GetValue(TitleFontSizeProperty); set => SetValue(TitleFontSizeProperty, value); }
    }

    // All tabs are its children (one BindingContext), the screen shows the headers and the selected tab's content only.
    [ContentProperty("Items")]
    public class SfTabView : View
    {
        public static readonly BindableProperty SelectedIndexProperty = Bp.Of<SfTabView, int>("SelectedIndex", changed: (t, o, n) => t.SelectionChanged?.Invoke(t, new SelectionChangedEventArgs { Index = (int)n }), mode: BindingMode.TwoWay);
        /// <summary>
        /// DisplayMode, TabHeaderPosition, TabHeight, VisibleHeaderCount and
        /// SelectionIndicatorSettings are only stored, and the screen lists the headers as titles
        /// in one line. Syncfusion's SfTabView uses these properties to lay out and style its
        /// header bar.
        /// </summary>
        public static readonly BindableProperty DisplayModeProperty = Bp.Of<SfTabView, TabDisplayMode>("DisplayMode");
        public static readonly BindableProperty TabHeaderPositionProperty = Bp.Of<SfTabView, TabHeaderPosition>("TabHeaderPosition");
        public static readonly BindableProperty TabHeightProperty = Bp.Of<SfTabView, double>("TabHeight", 48d);
        public static readonly BindableProperty VisibleHeaderCountProperty = Bp.Of<SfTabView, int>("VisibleHeaderCount", -1);
        public static readonly BindableProperty SelectionIndicatorSettingsProperty = Bp.Of<SfTabView, SelectionIndicatorSettings>("SelectionIndicatorSettings", changed: (t, o, n) => t.AddLogicalChild((Element)n));

        public SfTabView() { Items = new ElementCollection<SfTabItem>(this); }

        public ElementCollection<SfTabItem> Items { get; }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public TabDisplayMode DisplayMode { get => (TabDisplayMode)GetValue(DisplayModeProperty); set => SetValue(DisplayModeProperty, value); }
        public TabHeaderPosition TabHeaderPosition { get => (TabHeaderPosition)GetValue(TabHeaderPositionProperty); set => SetValue(TabHeaderPositionProperty, value); }
        public double TabHeight { get => (double)GetValue(TabHeightProperty); set => SetValue(TabHeightProperty, value); }
        public int VisibleHeaderCount { get => (int)GetValue(VisibleHeaderCountProperty); set => SetValue(VisibleHeaderCountProperty, value); }
        public SelectionIndicatorSettings SelectionIndicatorSettings { get => (SelectionIndicatorSettings)GetValue(SelectionIndicatorSettingsProperty); set => SetValue(SelectionIndicatorSettingsProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public override string ScreenDescribe() => "tabs: " + string.Join(" | ", Items.Select((t, i) => i == SelectedIndex ? $"[{t.Title}]" : t.Title));

        public override IEnumerable<Element> ScreenChildren() => Items.Where((t, i) => i == SelectedIndex);

        public override bool ScreenSelect(int index) => Bp.Select(Items, index, i => SelectedIndex = i);
    }
}
