// Stand-in for Syncfusion's Xamarin.Forms controls: SfPopupLayout and PopupView (Syncfusion.XForms.PopupLayout).
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Text;

namespace Syncfusion.XForms.PopupLayout
{
    public enum AppearanceMode { OneButton }
    public enum AnimationMode { Zoom, SlideOnBottom }

    // The popup's box: while open its Content is the header, the content and the footer made from the templates.
    public class PopupView : ContentView
    {
        public static readonly BindableProperty HeaderTitleProperty = Bp.Of<PopupView, string>("HeaderTitle", "Title", (v, o, n) => v.Rebuild());
        public static readonly BindableProperty ContentTemplateProperty = Bp.Of<PopupView, DataTemplate>("ContentTemplate", changed: (v, o, n) => v.Rebuild());
        public static readonly BindableProperty FooterTemplateProperty = Bp.Of<PopupView, DataTemplate>("FooterTemplate", changed: (v, o, n) => v.Rebuild());
        /// <summary>
        /// AppearanceMode and AnimationMode are only stored: Build always adds a single footer and
        /// the popup opens without animation. Syncfusion's PopupView shows two footer buttons in
        /// TwoButton mode and animates the opening by AnimationMode.
        /// </summary>
        public static readonly BindableProperty AppearanceModeProperty = Bp.Of<PopupView, AppearanceMode>("AppearanceMode");
        public static readonly BindableProperty AnimationModeProperty = Bp.Of<PopupView, AnimationMode>("AnimationMode");

        public string HeaderTitle { get => (string)GetValue(HeaderTitleProperty); set => SetValue(HeaderTitleProperty, value); }
        public DataTemplate ContentTemplate { get => (DataTemplate)GetValue(ContentTemplateProperty); set => SetValue(ContentTemplateProperty, value); }
        public DataTemplate FooterTemplate { get => (DataTemplate)GetValue(FooterTemplateProperty); set => SetValue(FooterTemplateProperty, value); }
        public AppearanceMode AppearanceMode { get => (AppearanceMode)GetValue(AppearanceModeProperty); set => SetValue(AppearanceModeProperty, value); }
        public AnimationMode AnimationMode { get => (AnimationMode)GetValue(AnimationModeProperty); set => SetValue(AnimationModeProperty, value); }

        internal SfPopupLayout Owner { get; set; }

        bool building;

        void Rebuild() { if (Owner?.IsOpen == true && !building) Build(); }

        // The templates first: the app's content template may set the header title while it is made.
        internal void Build()
        {
            building = true;
            var content = Bp.AsView(ContentTemplate?.CreateContent());
            var footer = Bp.AsView(FooterTemplate?.CreateContent()) ?? AcceptButton();
            building = false;
            var box = new StackLayout();
            box.Children.Add(new Label { Text = HeaderTitle, FontAttributes = FontAttributes.Bold });
            if (content != null) box.Children.Add(content);
            box.Children.Add(footer);
            Content = box;
        }

        // The footer of a popup without FooterTemplate: one button that closes it.
        Button AcceptButton()
        {
            var button = new Button { Text = "ACCEPT" };
            button.Clicked += (s, e) => Owner.IsOpen = false;
            return button;
        }
    }

    public class SfPopupLayout : ContentView
    {
        public static readonly BindableProperty IsOpenProperty = Bp.Of<SfPopupLayout, bool>("IsOpen", changed: (p, o, n) => p.OnIsOpen((bool)n), mode: BindingMode.TwoWay);
        public static readonly BindableProperty PopupViewProperty = Bp.Of<SfPopupLayout, PopupView>("PopupView", changed: (p, o, n) => p.Adopt((PopupView)o, (PopupView)n));

        public SfPopupLayout() { PopupView = new PopupView(); }

        public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }
        public PopupView PopupView { get => (PopupView)GetValue(PopupViewProperty); set => SetValue(PopupViewProperty, value); }

        void Adopt(PopupView old, PopupView view)
        {
            RemoveLogicalChild(old);
            if (view != null) view.Owner = this;
            AddLogicalChild(view);
        }

        public override IEnumerable<Element> ScreenChildren() => base.ScreenChildren().Where(c => c != PopupView);

        // While open (and its page is shown), the popup (header, content, footer) is on the screen over the page.
        void OnIsOpen(bool open)
        {
            if (open) { PopupView.Build(); WatchPage(); }
            else PopupView.Content = null;
            Show(open);
        }

        void Show(bool on)
        {
            if (on) Screen.OpenOverlay(PopupView);
            else Screen.CloseOverlay(PopupView);
        }

        Page page;

        void WatchPage()
        {
            Element e = this;
            while (e != null && !(e is Page)) e = e.Parent;
            if (e == null || e == page) return;
            page = (Page)e;
            page.Appearing += (s, a) => Show(IsOpen);
            page.Disappearing += (s, a) => Show(false);
        }
    }
}
