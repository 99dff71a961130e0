// Stand-in for Xamarin.Forms: the element tree, resources, styles, dynamic resources, name scopes, VisualElement and View.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public abstract class Element : BindableObject, IDynamicResourceHandler
    {
        Element parent;
        readonly List<Element> logicalChildren = new List<Element>();

        public static readonly BindableProperty StyleIdProperty = BindableProperty.Create(nameof(StyleId), typeof(string), typeof(Element));
        public string StyleId { get => (string)GetValue(StyleIdProperty); set => SetValue(StyleIdProperty, value); }

        public Element Parent
        {
            get => parent;
            set
            {
                if (parent == value) return;
                parent = value;
                SetInheritedBindingContext(this, value?.BindingContext);
                ApplyResources();
                OnPropertyChanged(nameof(Parent));
            }
        }

        public IReadOnlyList<Element> LogicalChildren => logicalChildren;

        protected internal void AddLogicalChild(Element child)
        {
            if (child == null || logicalChildren.Contains(child)) return;
            logicalChildren.Add(child);
            child.Parent = this;
        }

        protected internal void RemoveLogicalChild(Element child)
        {
            if (child == null || !logicalChildren.Remove(child)) return;
            if (child.parent == this) child.Parent = null;
        }


        protected override void OnBindingContextChanged()
        {
            foreach (var c in logicalChildren.ToList()) SetInheritedBindingContext(c, BindingContext);
            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Xamarin.Forms throws an InvalidOperationException when the element is in no name scope.
        /// This stub walks up the parents to the first element that has a scope and searches only
        /// that scope; it returns null when no ancestor has one.
        /// </summary>
        public object FindByName(string name)
        {
            for (Element e = this; e != null; e = e.parent)
            {
                var ns = NameScope.GetNameScope(e);
                if (ns != null) return ns.FindByName(name);
            }
            return null;
        }

        public void SetDynamicResource(BindableProperty property, string key) => SetDynamicResource(property, key, false);

        internal void SetDynamicResource(BindableProperty property, string key, bool fromStyle)
        {
            var s = GetSlot(property, true);
            if (fromStyle && s.IsSet && !s.FromStyle) return;
            RemoveBinding(property);
            s.DynamicKey = key;
            s.FromStyle = fromStyle;
            if (TryFindResource(key, out var v)) SetValueCore(property, v, true, fromStyle);
        }

        void IDynamicResourceHandler.SetDynamicResource(BindableProperty property, string key) => SetDynamicResource(property, key);

        internal virtual ResourceDictionary OwnResources => null;

        public bool TryFindResource(string key, out object value)
        {
            for (Element e = this; e != null; e = e.parent)
                if (e.OwnResources != null && e.OwnResources.TryGetValue(key, out value)) return true;
            value = null;
            return Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value);
        }

        internal virtual void ApplyResources()
        {
            foreach (var kv in Slots)
                if (kv.Value.DynamicKey != null && TryFindResource(kv.Value.DynamicKey, out var v)) SetValueCore(kv.Key, v, true, kv.Value.FromStyle);
            foreach (var c in logicalChildren.ToList()) c.ApplyResources();
        }

        // Text-screen hooks: how this element shows itself, what it shows inside, and how it takes tap/type/select.
        public virtual string ScreenDescribe() => null;
        public virtual IEnumerable<Element> ScreenChildren() => logicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible);
        public virtual bool ScreenTap() => false;
        public virtual bool ScreenType(string value) => false;
        public virtual bool ScreenSelect(int index) => false;
    }

    public class NavigableElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement),
            propertyChanged: (b, o, n) => ((NavigableElement)b).ApplyStyle((Style)o, (Style)n));
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }

        public INavigation Navigation
        {
            get
            {
                for (Element e = this; e != null; e = e.Parent)
                    if (e is NavigationPage np) return np.Nav;
                return Application.Current?.Nav ?? new NavigationImpl(null);
            }
        }

        bool implicitStyle;
        void ApplyStyle(Style old, Style style)
        {
            old?.Unapply(this);
            style?.Apply(this);
        }

        internal override void ApplyResources()
        {
            if ((!IsSet(StyleProperty) || implicitStyle) && TryFindResource(GetType().FullName, out var st) && st is Style s && s.TargetType.IsAssignableFrom(GetType()))
            {
                implicitStyle = true;
                if (Style != s) SetValueCore(StyleProperty, s, true, true);
            }
            base.ApplyResources();
        }
    }

    public interface IGestureRecognizer { }

    public class VisualElement : NavigableElement, IAnimatable
    {
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty OpacityProperty = BindableProperty.Create(nameof(Opacity), typeof(double), typeof(VisualElement), 1d);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumWidthRequestProperty = BindableProperty.Create(nameof(MinimumWidthRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty MinimumHeightRequestProperty = BindableProperty.Create(nameof(MinimumHeightRequest), typeof(double), typeof(VisualElement), -1d);
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);
        public static readonly BindableProperty TabIndexProperty = BindableProperty.Create(nameof(TabIndex), typeof(int), typeof(VisualElement), 0);

        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public double Opacity { get => (double)GetValue(OpacityProperty); set => SetValue(OpacityProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public double MinimumWidthRequest { get => (double)GetValue(MinimumWidthRequestProperty); set => SetValue(MinimumWidthRequestProperty, value); }
        public double MinimumHeightRequest { get => (double)GetValue(MinimumHeightRequestProperty); set => SetValue(MinimumHeightRequestProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public int TabIndex { get => (int)GetValue(TabIndexProperty); set => SetValue(TabIndexProperty, value); }

        /// <summary>
        /// Xamarin.Forms reports the laid-out width here, which is -1 before any layout pass; this
        /// stub never lays out and instead returns WidthRequest when it is zero or more, otherwise
        /// a fixed 360 (Height falls back to 640 the same way).
        /// </summary>
        public double Width => WidthRequest >= 0 ? WidthRequest : 360;
        public double Height => HeightRequest >= 0 ? HeightRequest : 640;
        /// <summary>
        /// X and Y are always 0 in this stub, whereas in Xamarin.Forms they hold the position
        /// assigned by the parent layout.
        /// </summary>
        public double X => 0;
        public double Y => 0;

        ResourceDictionary resources;
        public ResourceDictionary Resources
        {
            get => resources ?? (Resources = new ResourceDictionary());
            set
            {
                if (resources != null) resources.Changed -= ApplyResources;
                resources = value;
                if (value != null) value.Changed += ApplyResources;
                ApplyResources();
            }
        }
        internal override ResourceDictionary OwnResources => resources;


        static VisualElement focused;
        /// <summary>
        /// In Xamarin.Forms, Focus asks the platform renderer through a focus-change request and
        /// returns whether focus was granted. This stub sets IsFocused itself and always returns
        /// true. Only one element holds focus at a time: the previous holder, kept in the static
        /// field, is unfocused first.
        /// </summary>
        public bool Focus()
        {
            if (IsFocused) return true;
            if (focused != this) focused?.Unfocus();
            focused = this;
            SetValueCore(IsFocusedProperty, true, true, false);
            return true;
        }

        public void Unfocus()
        {
            if (!IsFocused) return;
            SetValueCore(IsFocusedProperty, false, true, false);
        }

        internal void SendSizeAllocated(double w, double h) => OnSizeAllocated(w, h);
        protected virtual void OnSizeAllocated(double width, double height) { }
        /// <summary>
        /// Both batch methods do nothing in this stub; in Xamarin.Forms they count nested batches
        /// and raise the deferred layout changes on the final commit.
        /// </summary>
        public void BatchBegin() { }
        public void BatchCommit() { }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<IGestureRecognizer> GestureRecognizers { get; }
        public View() { GestureRecognizers = new ElementCollection<IGestureRecognizer>(this); }
    }

    // A list whose Element items become logical children of the owner.
    public class ElementCollection<T> : ObservableCollection<T>
    {
        readonly Element owner;
        public ElementCollection(Element owner) { this.owner = owner; }
        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner.AddLogicalChild(item as Element); }
        protected override void RemoveItem(int index) { var e = this[index] as Element; base.RemoveItem(index); owner.RemoveLogicalChild(e); }
        protected override void SetItem(int index, T item) { owner.RemoveLogicalChild(this[index] as Element); base.SetItem(index, item); owner.AddLogicalChild(item as Element); }
        protected override void ClearItems() { var old = this.ToList(); base.ClearItems(); foreach (var e in old) owner.RemoveLogicalChild(e as Element); }
    }

    public class ResourceDictionary : IDictionary<string, object>
    {
        readonly Dictionary<string, object> inner = new Dictionary<string, object>();
        ResourceDictionary mergedInstance;
        Uri source;
        internal event Action Changed;

        public ResourceDictionary()
        {
            var merged = new ObservableCollection<ResourceDictionary>();
            merged.CollectionChanged += (s, e) => Changed?.Invoke();
            MergedDictionaries = merged;
        }

        public ICollection<ResourceDictionary> MergedDictionaries { get; }

        public Uri Source
        {
            get => source;
            set { source = value; if (value != null) SetAndLoadSource(value, value.OriginalString, null, null); }
        }

        public void SetAndLoadSource(Uri value, string resourcePath, Assembly assembly, System.Xml.IXmlLineInfo lineInfo)
        {
            source = value;
            mergedInstance = Xaml.XamlResources.LoadDictionary(resourcePath, assembly);
            Changed?.Invoke();
        }

        /// <summary>
        /// Xamarin.Forms throws an ArgumentException when the key is already present; this stub
        /// overwrites the old value and raises Changed.
        /// </summary>
        public void Add(string key, object value) { inner[key] = value; Changed?.Invoke(); }
        public void Add(Style style) => Add(style.TargetType.FullName, style);
        public void Add(ResourceDictionary mergedResourceDictionary) => MergedDictionaries.Add(mergedResourceDictionary);

        public object this[string index]
        {
            get
            {
                if (TryGetValue(index, out var v)) return v;
                throw new KeyNotFoundException($"The resource '{index}' is not present in the dictionary.");
            }
            set { inner[index] = value; Changed?.Invoke(); }
        }

        public bool TryGetValue(string key, out object value)
        {
            if (inner.TryGetValue(key, out value)) return true;
            if (mergedInstance != null && mergedInstance.TryGetValue(key, out value)) return true;
            foreach (var m in MergedDictionaries.Reverse())
                if (m.TryGetValue(key, out value)) return true;
            value = null;
            return false;
        }

        public bool ContainsKey(string key) => inner.ContainsKey(key);
        public bool Remove(string key) { var r = inner.Remove(key); Changed?.Invoke(); return r; }
        public void Clear() { inner.Clear(); Changed?.Invoke(); }
        public int Count => inner.Count;
        public ICollection<string> Keys => inner.Keys;
        public ICollection<object> Values => inner.Values;
        public bool IsReadOnly => false;
        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);
        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)inner).Contains(item);
        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)inner).CopyTo(array, arrayIndex);
        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item) => Remove(item.Key);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => inner.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    [ContentProperty(nameof(Setters))]
    public sealed class Style
    {
        public Style(Type targetType) { TargetType = targetType; }
        public Type TargetType { get; }
        public Style BasedOn { get; set; }
        public string BaseResourceKey { get; set; }
        public string Class { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();

        IEnumerable<Setter> All(BindableObject target)
        {
            var b = BasedOn;
            if (b == null && BaseResourceKey != null && target is Element e && e.TryFindResource(BaseResourceKey, out var r)) b = r as Style;
            return (b?.All(target) ?? Enumerable.Empty<Setter>()).Concat(Setters);
        }

        internal void Apply(BindableObject target) { foreach (var s in All(target)) s.Apply(target); }
        internal void Unapply(BindableObject target)
        {
            foreach (var s in All(target))
                if (s.Property != null && target.GetSlot(s.Property, false) is BindableObject.Slot sl && sl.FromStyle) target.ClearValue(s.Property);
        }
    }

    public sealed class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }

        internal void Apply(BindableObject target)
        {
            if (Property == null) return;
            if (Value is Xaml.DynamicResourceExtension d && target is Element e) e.SetDynamicResource(Property, d.Key, true);
            else if (Value is Binding b)
            {
                var s = target.GetSlot(Property, false);
                if (s == null || !s.IsSet || s.FromStyle) target.SetBinding(Property, b);
            }
            else target.SetValueCore(Property, Value, false, true);
        }
    }

    public class VisualStateManager
    {
        public static readonly BindableProperty VisualStateGroupsProperty = BindableProperty.CreateAttached("VisualStateGroups", typeof(VisualStateGroupList), typeof(VisualStateManager),
            defaultValueCreator: b => new VisualStateGroupList());
    }

    public class VisualStateGroupList : List<VisualStateGroup> { }

    [ContentProperty(nameof(States))]
    public sealed class VisualStateGroup
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<VisualState> States { get; } = new List<VisualState>();
    }

    [ContentProperty(nameof(Setters))]
    public sealed class VisualState
    {
        public string Name { get; set; }
        public Type TargetType { get; set; }
        public IList<Setter> Setters { get; } = new List<Setter>();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public string Name { get; }
        public ContentPropertyAttribute(string name) { Name = name; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Property)]
    public sealed class TypeConverterAttribute : Attribute
    {
        public Type ConverterType { get; }
        public TypeConverterAttribute(Type type) { ConverterType = type; }
    }

    public abstract class TypeConverter
    {
        public virtual object ConvertFromInvariantString(string value) => null;
    }
}

namespace Xamarin.Forms.Internals
{
    public interface INameScope
    {
        object FindByName(string name);
        void RegisterName(string name, object scopedElement);
        void UnregisterName(string name);
    }

    public interface IDynamicResourceHandler { void SetDynamicResource(BindableProperty property, string key); }

    public class NameScope : INameScope
    {
        public static readonly BindableProperty NameScopeProperty = BindableProperty.CreateAttached("NameScope", typeof(INameScope), typeof(NameScope));
        readonly Dictionary<string, object> names = new Dictionary<string, object>();
        public object FindByName(string name) => names.TryGetValue(name, out var o) ? o : null;
        public void RegisterName(string name, object scopedElement)
        {
            if (names.ContainsKey(name)) throw new ArgumentException($"An element with the name \"{name}\" already exists in this NameScope");
            names[name] = scopedElement;
        }
        public void UnregisterName(string name) => names.Remove(name);
        public static INameScope GetNameScope(BindableObject bindable) => (INameScope)bindable.GetValue(NameScopeProperty);
        public static void SetNameScope(BindableObject bindable, INameScope value) { if (bindable.GetValue(NameScopeProperty) == null) bindable.SetValue(NameScopeProperty, value); }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveAttribute : Attribute
    {
        public bool AllMembers;
        public bool Conditional;
        public PreserveAttribute() { }
        public PreserveAttribute(bool allMembers, bool conditional) { AllMembers = allMembers; Conditional = conditional; }
    }
}
