// Stand-in for Xamarin.Forms: pages, navigation (a real stack, modal stack), alerts, platform-specific no-ops, Shell.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;

namespace Xamarin.Forms
{
    /// <summary>
    /// Imitates Xamarin.Forms pages and navigation for a text screen. NavigationImpl keeps each
    /// NavigationPage's stack in that page's Stack list and keeps the modal stack in
    /// Application.Modals. It raises appearing and disappearing only while the owner is shown or
    /// the application has started. Page, NavigationPage and MultiPage pass SendAppearing and
    /// SendDisappearing down to their current page, and the Screen overrides choose what the text
    /// screen draws.
    /// </summary>
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task<Page> PopAsync();
        Task<Page> PopAsync(bool animated);
        Task<Page> PopModalAsync();
        Task<Page> PopModalAsync(bool animated);
        Task PopToRootAsync();
        Task PopToRootAsync(bool animated);
        Task PushAsync(Page page);
        Task PushAsync(Page page, bool animated);
        Task PushModalAsync(Page page);
        Task PushModalAsync(Page page, bool animated);
        void RemovePage(Page page);
    }

    // The navigation of one NavigationPage (owner) or, with no owner, the application's modal-only navigation.
    internal sealed class NavigationImpl : INavigation
    {
        readonly NavigationPage owner;
        public NavigationImpl(NavigationPage owner) { this.owner = owner; }
        List<Page> Stack => owner?.Stack ?? new List<Page>();
        static Application App => Application.Current ?? throw new InvalidOperationException("No Application");
        public IReadOnlyList<Page> NavigationStack => Stack.ToList();

        NavigationPage Owner => owner ?? throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        public Task PushAsync(Page page) => PushAsync(page, true);
        /// <summary>
        /// The animated flag is ignored and the returned task is already complete, while in
        /// Xamarin.Forms the task completes only after the platform has shown the page.
        /// </summary>
        public Task PushAsync(Page page, bool animated)
        {
            var o = Owner;
            if (o.Stack.Contains(page)) throw new InvalidOperationException("Page must not already be in the navigation stack");
            var old = o.CurrentPage;
            o.Stack.Add(page);
            o.AddLogicalChild(page);
            o.Changed();
            if (o.IsShown) { old?.SendDisappearing(); page.SendAppearing(); }
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated)
        {
            var o = Owner;
            if (o.Stack.Count < 2) return Task.FromResult<Page>(null);
            var page = o.Stack[o.Stack.Count - 1];
            o.Stack.RemoveAt(o.Stack.Count - 1);
            o.Changed();
            if (o.IsShown) { page.SendDisappearing(); o.CurrentPage.SendAppearing(); }
            // an animated pop lets go of the page after the animation: until then its Navigation still reaches this NavigationPage
            if (animated) MainLoop.Post(() => { if (!o.Stack.Contains(page)) o.RemoveLogicalChild(page); });
            else o.RemoveLogicalChild(page);
            return Task.FromResult(page);
        }

        public Task PopToRootAsync() => PopToRootAsync(true);
        public async Task PopToRootAsync(bool animated)
        {
            var o = Owner;
            while (o.Stack.Count > 2) RemovePage(o.Stack[o.Stack.Count - 2]);
            await PopAsync(animated);
        }

        public void RemovePage(Page page)
        {
            var o = Owner;
            if (page == o.CurrentPage) { PopAsync(false); return; }
            if (!o.Stack.Remove(page)) throw new ArgumentException("Page to remove must be contained on this Navigation Page");
            o.RemoveLogicalChild(page);
            o.Changed();
        }

        public Task PushModalAsync(Page page) => PushModalAsync(page, true);
        /// <summary>
        /// The animated flag is ignored and the task completes at once, while Xamarin.Forms waits
        /// for the platform to present the modal page.
        /// </summary>
        public Task PushModalAsync(Page page, bool animated)
        {
            var app = App;
            var old = app.VisiblePage;
            app.Modals.Add(page);
            page.Parent = app;
            if (app.Started) { old?.SendDisappearing(); page.SendAppearing(); }
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            var app = App;
            if (app.Modals.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
            var page = app.Modals[app.Modals.Count - 1];
            app.Modals.RemoveAt(app.Modals.Count - 1);
            if (app.Started) { page.SendDisappearing(); app.VisiblePage?.SendAppearing(); }
            page.Parent = null;
            return Task.FromResult(page);
        }
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IconImageSourceProperty = BindableProperty.Create(nameof(IconImageSource), typeof(ImageSource), typeof(Page));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Page), default(Thickness));
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public ImageSource IconImageSource { get => (ImageSource)GetValue(IconImageSourceProperty); set => SetValue(IconImageSourceProperty, value); }
        [Obsolete("Icon is obsolete as of 4.0.0. Please use IconImageSource instead.")]
        public FileImageSource Icon { get => IconImageSource as FileImageSource; set => IconImageSource = value; }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public IList<ToolbarItem> ToolbarItems { get; }
        public event EventHandler Appearing, Disappearing;

        public Page() { ToolbarItems = new ElementCollection<ToolbarItem>(this); }

        internal bool HasAppeared;
        internal virtual void SendAppearing()
        {
            if (HasAppeared) return;
            HasAppeared = true;
            SendSizeAllocated(Width, Height);
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        internal virtual void SendDisappearing()
        {
            if (!HasAppeared) return;
            HasAppeared = false;
            OnDisappearing();
            Disappearing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnAppearing() { }
        protected virtual void OnDisappearing() { }
        protected virtual bool OnBackButtonPressed() => false;
        public bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) => Alert.Show(title, message, null, cancel);
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
            => Alert.Show(title, message, accept, cancel).ContinueWith(t => t.Result == accept, TaskContinuationOptions.ExecuteSynchronously);

        public IPlatformElementConfiguration<T, Page> On<T>() where T : IConfigPlatform => new PlatformConfig<T, Page>(this);

        public override string ScreenDescribe() => $"== {Title} ==";
        public override IEnumerable<Element> ScreenChildren() => ToolbarItems.Cast<Element>().Concat(base.ScreenChildren().Where(c => !(c is ToolbarItem)));
    }

    [ContentProperty(nameof(Content))]
    public class ContentPage : Page
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) => { ((Element)b).RemoveLogicalChild((Element)o); ((Element)b).AddLogicalChild((Element)n); });
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
    }

    public class NavigationPage : Page
    {
        public static readonly BindableProperty HasNavigationBarProperty = BindableProperty.CreateAttached("HasNavigationBar", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty HasBackButtonProperty = BindableProperty.CreateAttached("HasBackButton", typeof(bool), typeof(NavigationPage), true);
        public static readonly BindableProperty BackButtonTitleProperty = BindableProperty.CreateAttached("BackButtonTitle", typeof(string), typeof(NavigationPage));
        public static readonly BindableProperty TitleViewProperty = BindableProperty.CreateAttached("TitleView", typeof(View), typeof(NavigationPage));
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(NavigationPage), Color.Default);
        public static void SetHasBackButton(Page page, bool value) => page.SetValue(HasBackButtonProperty, value);
        public static void SetBackButtonTitle(BindableObject page, string value) => page.SetValue(BackButtonTitleProperty, value);
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }

        internal readonly List<Page> Stack = new List<Page>();
        internal readonly NavigationImpl Nav;

        public NavigationPage() { Nav = new NavigationImpl(this); }
        public NavigationPage(Page root) : this() { Nav.PushAsync(root); }

        public Page CurrentPage => Stack.LastOrDefault();
        internal bool IsShown => HasAppeared;
        internal void Changed() { OnPropertyChanged(nameof(CurrentPage)); }

        public Task PushAsync(Page page) => Nav.PushAsync(page);
        public Task<Page> PopAsync() => Nav.PopAsync();
        public Task PopToRootAsync() => Nav.PopToRootAsync();

        internal override void SendAppearing() { base.SendAppearing(); CurrentPage?.SendAppearing(); }
        internal override void SendDisappearing() { CurrentPage?.SendDisappearing(); base.SendDisappearing(); }

        protected override bool OnBackButtonPressed()
        {
            if (CurrentPage?.SendBackButtonPressed() == true) return true;
            if (Stack.Count > 1) { Nav.PopAsync(); return true; }
            return false;
        }

        public override string ScreenDescribe() => null;
        public override IEnumerable<Element> ScreenChildren() => CurrentPage != null ? new Element[] { CurrentPage } : new Element[0];
    }

    public abstract class MultiPage<T> : Page where T : Page
    {
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(MultiPage<T>), null, BindingMode.TwoWay);
        T current;
        public IList<T> Children { get; }
        protected MultiPage() { var c = new ElementCollection<T>(this); c.CollectionChanged += (s, e) => { if (CurrentPage == null || !Children.Contains(CurrentPage)) CurrentPage = Children.FirstOrDefault(); }; Children = c; }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public T CurrentPage
        {
            get => current;
            set
            {
                if (current == value) return;
                var old = current;
                current = value;
                if (HasAppeared) { old?.SendDisappearing(); value?.SendAppearing(); }
                OnPropertyChanged(nameof(CurrentPage));
            }
        }
        internal override void SendAppearing() { base.SendAppearing(); CurrentPage?.SendAppearing(); }
        internal override void SendDisappearing() { CurrentPage?.SendDisappearing(); base.SendDisappearing(); }
        public override string ScreenDescribe() => "tabs: " + string.Join(" ", Children.Select((p, i) => (p == CurrentPage ? "*" : "") + $"[{i}:{p.Title}]"));
        public override IEnumerable<Element> ScreenChildren() => ToolbarItems.Cast<Element>().Concat(CurrentPage != null ? new Element[] { CurrentPage } : new Element[0]);
        public override bool ScreenSelect(int index) { if (index < 0 || index >= Children.Count) return false; CurrentPage = Children[index]; return true; }
    }

    [ContentProperty(nameof(Children))]
    public class TabbedPage : MultiPage<Page>
    {
        public static readonly BindableProperty BarTextColorProperty = BindableProperty.Create(nameof(BarTextColor), typeof(Color), typeof(TabbedPage), Color.Default);
        public Color BarTextColor { get => (Color)GetValue(BarTextColorProperty); set => SetValue(BarTextColorProperty, value); }
    }

    public class Shell : Page
    {
        public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.CreateAttached("NavBarIsVisible", typeof(bool), typeof(Shell), true);
        public static Shell Current => Application.Current?.MainPage as Shell;
        public Task GoToAsync(ShellNavigationState state) => GoToAsync(state, true);
        /// <summary>
        /// Only the route ".." does anything here, and it pops the navigation stack; any other
        /// route completes without navigating, unlike Xamarin.Forms Shell, which navigates to it.
        /// </summary>
        public Task GoToAsync(ShellNavigationState state, bool animate) => state?.Location?.OriginalString == ".." ? Navigation.PopAsync(animate) : Task.CompletedTask;
    }

    public class ShellNavigationState
    {
        public Uri Location { get; }
        public ShellNavigationState(string location) { Location = new Uri(location, UriKind.RelativeOrAbsolute); }
        public static implicit operator ShellNavigationState(string location) => new ShellNavigationState(location);
    }

    public interface IConfigPlatform { }
    public interface IPlatformElementConfiguration<out TPlatform, out TElement> where TPlatform : IConfigPlatform where TElement : Element { TElement Element { get; } }
    internal sealed class PlatformConfig<TP, TE> : IPlatformElementConfiguration<TP, TE> where TP : IConfigPlatform where TE : Element
    {
        public TE Element { get; }
        public PlatformConfig(TE e) { Element = e; }
    }
}

namespace Xamarin.Forms.PlatformConfiguration
{
    public sealed class iOS : IConfigPlatform { }
    public sealed class Android : IConfigPlatform { }
}

namespace Xamarin.Forms.PlatformConfiguration.iOSSpecific
{
    using FormsElement = Xamarin.Forms.Page;
    public static class Page
    {
        /// <summary>
        /// This stub gives zero insets, unlike Xamarin.Forms, which returns the safe-area insets
        /// the iOS platform has stored on the page.
        /// </summary>
        public static Thickness SafeAreaInsets(this IPlatformElementConfiguration<iOS, FormsElement> config) => default;
    }
}

namespace Xamarin.Forms.PlatformConfiguration.AndroidSpecific
{
    public enum ToolbarPlacement { Default, Top, Bottom }
    public static class TabbedPage
    {
        public static readonly BindableProperty ToolbarPlacementProperty = BindableProperty.CreateAttached("ToolbarPlacement", typeof(ToolbarPlacement), typeof(TabbedPage), ToolbarPlacement.Top);
        public static readonly BindableProperty BarItemColorProperty = BindableProperty.CreateAttached("BarItemColor", typeof(Color), typeof(TabbedPage), Color.Default);
        public static readonly BindableProperty BarSelectedItemColorProperty = BindableProperty.CreateAttached("BarSelectedItemColor", typeof(Color), typeof(TabbedPage), Color.Default);
    }
}
