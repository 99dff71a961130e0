// Stand-in for Syncfusion's Xamarin.Forms controls: SfCarousel, SfRotator, SfNavigationDrawer, SfPdfViewer, progress bars.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.SfCarousel.XForms
{
    public class SelectionChangedEventArgs : EventArgs { }

    public class SfCarousel : View
    {
        readonly ScreenRows rows;

        public static readonly BindableProperty ItemsSourceProperty = Bp.Of<SfCarousel, IEnumerable>("ItemsSource");
        public static readonly BindableProperty ItemTemplateProperty = Bp.Of<SfCarousel, DataTemplate>("ItemTemplate");
        public static readonly BindableProperty SelectedIndexProperty = Bp.Of<SfCarousel, int>("SelectedIndex", 0, (c, o, n) =>
            c.SelectionChanged?.Invoke(c, new SelectionChangedEventArgs()), BindingMode.TwoWay);

        public SfCarousel() { rows = new ScreenRows(this, () => ItemTemplate, i => SelectedIndex = i); }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public override string ScreenDescribe() => $"carousel, item {SelectedIndex} selected";
        public override IEnumerable<Element> ScreenChildren() => rows.Rows(ItemsSource);
        public override bool ScreenSelect(int index) => Bp.Select(ItemsSource, index, i => SelectedIndex = i);
    }
}

namespace Syncfusion.SfRotator.XForms
{
    // Shows one item at a time; with EnableAutoPlay it moves to the next one every few seconds.
    public class SfRotator : View
    {
        readonly ScreenRows rows;
        bool playing;

        public static readonly BindableProperty ItemsSourceProperty = Bp.Of<SfRotator, IEnumerable>("ItemsSource");
        public static readonly BindableProperty ItemTemplateProperty = Bp.Of<SfRotator, DataTemplate>("ItemTemplate");
        public static readonly BindableProperty SelectedIndexProperty = Bp.Of<SfRotator, int>("SelectedIndex", mode: BindingMode.TwoWay);
        public static readonly BindableProperty EnableAutoPlayProperty = Bp.Of<SfRotator, bool>("EnableAutoPlay", changed: (r, o, n) => r.Play());

        public SfRotator() { rows = new ScreenRows(this, () => ItemTemplate, i => SelectedIndex = i); }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public bool EnableAutoPlay { get => (bool)GetValue(EnableAutoPlayProperty); set => SetValue(EnableAutoPlayProperty, value); }

        public override string ScreenDescribe() => $"rotator, item {SelectedIndex} shown";
        public override IEnumerable<Element> ScreenChildren() => rows.Rows(ItemsSource);
        public override bool ScreenSelect(int index) => Bp.Select(ItemsSource, index, i => SelectedIndex = i);

        void Play()
        {
            if (playing || !EnableAutoPlay) return;
            playing = true;
            // Auto play advances on a fixed three-second timer. Syncfusion's SfRotator takes this
            // interval from its NavigationDelay property.
            Device.StartTimer(TimeSpan.FromSeconds(3), () =>
            {
                var count = ItemsSource?.Cast<object>().Count() ?? 0;
                if (EnableAutoPlay && count > 0) SelectedIndex = (SelectedIndex + 1) % count;
                return playing = EnableAutoPlay;
            });
        }
    }
}

namespace Syncfusion.SfNavigationDrawer.XForms
{
    // Shows ContentView; while open, the drawer (DrawerContentView) is on the screen over it.
    [ContentProperty("ContentView")]
    public class SfNavigationDrawer : View
    {
        public static readonly BindableProperty IsOpenProperty = Bp.Of<SfNavigationDrawer, bool>("IsOpen", changed: (d, o, n) =>
        {
            if ((bool)n) Screen.OpenOverlay(d.panel); else Screen.CloseOverlay(d.panel);
        }, mode: BindingMode.TwoWay);
        public static readonly BindableProperty ContentViewProperty = Bp.Of<SfNavigationDrawer, View>("ContentView", changed: (d, o, n) => d.Adopt((View)o, (View)n));
        public static readonly BindableProperty DrawerContentViewProperty = Bp.Of<SfNavigationDrawer, View>("DrawerContentView", changed: (d, o, n) => d.Adopt((View)o, (View)n));

        readonly DrawerPanel panel;

        public SfNavigationDrawer() { panel = new DrawerPanel(this); }

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public View ContentView { get => (View)GetValue(ContentViewProperty); set => SetValue(ContentViewProperty, value); }
        public View DrawerContentView { get => (View)GetValue(DrawerContentViewProperty); set => SetValue(DrawerContentViewProperty, value); }

        public void ToggleDrawer() => IsOpen = !IsOpen;

        void Adopt(View old, View view) { RemoveLogicalChild(old); AddLogicalChild(view); }

        public override IEnumerable<Element> ScreenChildren() => base.ScreenChildren().Where(c => c == ContentView);

        // The open drawer on the screen: its content; tapping it closes the drawer.
        sealed class DrawerPanel : Element
        {
            readonly SfNavigationDrawer drawer;
            public DrawerPanel(SfNavigationDrawer drawer) { this.drawer = drawer; }
            public override string ScreenDescribe() => "drawer (tap to close)";
            public override IEnumerable<Element> ScreenChildren() => new[] { drawer.DrawerContentView }.Where(v => v != null);
            public override bool ScreenTap() { drawer.IsOpen = false; return true; }
        }
    }
}

namespace Syncfusion.SfPdfViewer.XForms
{
    /// <summary>
    /// Syncfusion's AnnotationMode has more values than None, for its annotation tools.
    /// </summary>
    public enum AnnotationMode { None }

    // Holds the document stream it is given; the screen shows its size and page count.
    public class SfPdfViewer : View
    {
        /// <summary>
        /// This viewer draws no pages, and IsToolbarVisible, BookmarkPaneVisible and AnnotationMode
        /// are only stored. Syncfusion's SfPdfViewer renders the document and shows or hides its
        /// toolbar and bookmark pane by these properties.
        /// </summary>
        public static readonly BindableProperty InputFileStreamProperty = Bp.Of<SfPdfViewer, Stream>("InputFileStream");
        public static readonly BindableProperty IsToolbarVisibleProperty = Bp.Of<SfPdfViewer, bool>("IsToolbarVisible", true);
        public static readonly BindableProperty BookmarkPaneVisibleProperty = Bp.Of<SfPdfViewer, bool>("BookmarkPaneVisible");
        public static readonly BindableProperty AnnotationModeProperty = Bp.Of<SfPdfViewer, AnnotationMode>("AnnotationMode");

        public Stream InputFileStream { get => (Stream)GetValue(InputFileStreamProperty); set => SetValue(InputFileStreamProperty, value); }
        public bool IsToolbarVisible { get => (bool)GetValue(IsToolbarVisibleProperty); set => SetValue(IsToolbarVisibleProperty, value); }
        public bool BookmarkPaneVisible { get => (bool)GetValue(BookmarkPaneVisibleProperty); set => SetValue(BookmarkPaneVisibleProperty, value); }
        public AnnotationMode AnnotationMode { get => (AnnotationMode)GetValue(AnnotationModeProperty); set => SetValue(AnnotationModeProperty, value); }

        public override string ScreenDescribe()
        {
            var stream = InputFileStream;
            if (stream == null || !stream.CanRead || !stream.CanSeek) return "no document";
            var at = stream.Position;
            var bytes = new byte[stream.Length];
            stream.Position = 0;
            stream.ReadExactly(bytes);
            stream.Position = at;
            var text = Encoding.Latin1.GetString(bytes);
            return text.StartsWith("%PDF") ? $"PDF document, {Regex.Matches(text, @"/Type\s*/Page(?!s)").Count} pages, {bytes.Length} bytes" : $"not a PDF document ({bytes.Length} bytes)";
        }
    }
}

namespace Syncfusion.XForms.ProgressBar
{
    /// <summary>
    /// Syncfusion's progress bar Orientation also has Horizontal.
    /// </summary>
    public enum Orientation { Vertical }
    public enum StepStatus { NotStarted, InProgress, Completed }
    public enum MarkerShapeType { Circle }
    public enum MarkerContentType { Icon }

    public class SfCircularProgressBar : View
    {
        public static readonly BindableProperty IsIndeterminateProperty = Bp.Of<SfCircularProgressBar, bool>("IsIndeterminate");
        public static readonly BindableProperty ProgressProperty = Bp.Of<SfCircularProgressBar, double>("Progress");

        public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }
        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }

        /// <summary>
        /// Progress is shown as its plain number followed by a percent sign. Syncfusion's circular
        /// bar draws a ring and places Progress between its Minimum and Maximum, which default to 0
        /// and 100.
        /// </summary>
        public override string ScreenDescribe() => IsIndeterminate ? "working..." : $"progress {Progress:0}%";
    }

    public class StepStyle : BindableObject
    {
        public static readonly BindableProperty FontColorProperty = Bp.Of<StepStyle, Color>("FontColor");
        public static readonly BindableProperty MarkerContentFillColorProperty = Bp.Of<StepStyle, Color>("MarkerContentFillColor");
        public static readonly BindableProperty MarkerContentSizeProperty = Bp.Of<StepStyle, double>("MarkerContentSize");
        public static readonly BindableProperty MarkerContentTypeProperty = Bp.Of<StepStyle, MarkerContentType>("MarkerContentType");
        public static readonly BindableProperty MarkerFillColorProperty = Bp.Of<StepStyle, Color>("MarkerFillColor");
        public static readonly BindableProperty MarkerShapeTypeProperty = Bp.Of<StepStyle, MarkerShapeType>("MarkerShapeType");
        public static readonly BindableProperty MarkerStrokeColorProperty = Bp.Of<StepStyle, Color>("MarkerStrokeColor");
        public static readonly BindableProperty ProgressLineColorProperty = Bp.Of<StepStyle, Color>("ProgressLineColor");

        public Color FontColor { get => (Color)GetValue(FontColorProperty); set => SetValue(FontColorProperty, value); }
        public Color MarkerContentFillColor { get => (Color)GetValue(MarkerContentFillColorProperty); set => SetValue(MarkerContentFillColorProperty, value); }
        public double MarkerContentSize { get => (double)GetValue(MarkerContentSizeProperty); set => SetValue(MarkerContentSizeProperty, value); }
        public MarkerContentType MarkerContentType { get => (MarkerContentType)GetValue(MarkerContentTypeProperty); set => SetValue(MarkerContentTypeProperty, value); }
        public Color MarkerFillColor { get => (Color)GetValue(MarkerFillColorProperty); set => SetValue(MarkerFillColorProperty, value); }
        public MarkerShapeType MarkerShapeType { get => (MarkerShapeType)GetValue(MarkerShapeTypeProperty); set => SetValue(MarkerShapeTypeProperty, value); }
        public Color MarkerStrokeColor { get => (Color)GetValue(MarkerStrokeColorProperty); set => SetValue(MarkerStrokeColorProperty, value); }
        public Color ProgressLineColor { get => (Color)GetValue(ProgressLineColorProperty); set => SetValue(ProgressLineColorProperty, value); }
    }

    public class StepView : View
    {
        public static readonly BindableProperty PrimaryTextProperty = Bp.Of<StepView, string>("PrimaryText");
        public static readonly BindableProperty StatusProperty = Bp.Of<StepView, StepStatus>("Status");

        public string PrimaryText { get => (string)GetValue(PrimaryTextProperty); set => SetValue(PrimaryTextProperty, value); }
        public StepStatus Status { get => (StepStatus)GetValue(StatusProperty); set => SetValue(StatusProperty, value); }

        public override string ScreenDescribe() => $"{PrimaryText}: {Status}";
    }

    public class SfStepProgressBar : Layout<StepView>
    {
        public static readonly BindableProperty OrientationProperty = Bp.Of<SfStepProgressBar, Orientation>("Orientation");
        /// <summary>
        /// The three step styles and Orientation are only stored, and the screen shows each
        /// StepView as its text and status. Syncfusion's SfStepProgressBar draws markers and
        /// progress lines with these styles.
        /// </summary>
        public static readonly BindableProperty NotStartedStepStyleProperty = Bp.Of<SfStepProgressBar, StepStyle>("NotStartedStepStyle");
        public static readonly BindableProperty InProgressStepStyleProperty = Bp.Of<SfStepProgressBar, StepStyle>("InProgressStepStyle");
        public static readonly BindableProperty CompletedStepStyleProperty = Bp.Of<SfStepProgressBar, StepStyle>("CompletedStepStyle");

        public Orientation Orientation { get => (Orientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public StepStyle NotStartedStepStyle { get => (StepStyle)GetValue(NotStartedStepStyleProperty); set => SetValue(NotStartedStepStyleProperty, value); }
        public StepStyle InProgressStepStyle { get => (StepStyle)GetValue(InProgressStepStyleProperty); set => SetValue(InProgressStepStyleProperty, value); }
        public StepStyle CompletedStepStyle { get => (StepStyle)GetValue(CompletedStepStyleProperty); set => SetValue(CompletedStepStyleProperty, value); }
    }
}
