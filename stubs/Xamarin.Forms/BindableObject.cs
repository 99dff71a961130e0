// Stand-in for Xamarin.Forms: BindableProperty, BindableObject, Binding (paths, modes, converters, StringFormat), Command.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Xamarin.Forms.Platform.Text;

namespace Xamarin.Forms
{
    public sealed class BindableProperty
    {
        public delegate bool ValidateValueDelegate(BindableObject bindable, object value);
        public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate void BindingPropertyChangingDelegate(BindableObject bindable, object oldValue, object newValue);
        public delegate object CoerceValueDelegate(BindableObject bindable, object value);
        public delegate object CreateDefaultValueDelegate(BindableObject bindable);

        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        public BindingMode DefaultBindingMode { get; private set; }
        public bool IsReadOnly { get; private set; }
        internal bool IsAttached;
        internal ValidateValueDelegate Validate;
        internal BindingPropertyChangedDelegate Changed;
        internal BindingPropertyChangingDelegate Changing;
        internal CoerceValueDelegate Coerce;
        internal CreateDefaultValueDelegate DefaultCreator;

        /// <summary>
        /// No argument is checked in this stub. Xamarin.Forms throws ArgumentNullException when
        /// propertyName, returnType or declaringType is null.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            if (defaultValue == null && returnType.IsValueType && Nullable.GetUnderlyingType(returnType) == null) defaultValue = Activator.CreateInstance(returnType);
            else if (defaultValue != null && !returnType.IsInstanceOfType(defaultValue)) defaultValue = TypeConversion.Convert(defaultValue, returnType);
            return new BindableProperty
            {
                PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue,
                DefaultBindingMode = defaultBindingMode == BindingMode.Default ? BindingMode.OneWay : defaultBindingMode,
                Validate = validateValue, Changed = propertyChanged, Changing = propertyChanging, Coerce = coerceValue, DefaultCreator = defaultValueCreator
            };
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, ValidateValueDelegate validateValue = null,
            BindingPropertyChangedDelegate propertyChanged = null, BindingPropertyChangingDelegate propertyChanging = null,
            CoerceValueDelegate coerceValue = null, CreateDefaultValueDelegate defaultValueCreator = null)
        {
            var p = Create(propertyName, returnType, declaringType, defaultValue, defaultBindingMode, validateValue, propertyChanged, propertyChanging, coerceValue, defaultValueCreator);
            p.IsAttached = true;
            return p;
        }

        public static BindableProperty Create<TDeclarer, TPropertyType>(string propertyName, TPropertyType defaultValue = default)
            => Create(propertyName, typeof(TPropertyType), typeof(TDeclarer), defaultValue);

        public override string ToString() => PropertyName;
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        internal sealed class Slot
        {
            public object Value;
            public bool IsSet, FromStyle;
            public BindingExpression Binding;
            public string DynamicKey;
        }

        readonly Dictionary<BindableProperty, Slot> slots = new Dictionary<BindableProperty, Slot>();
        object inheritedContext;

        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => slots.TryGetValue(BindingContextProperty, out var s) && s.IsSet ? s.Value : inheritedContext;
            set => SetValue(BindingContextProperty, value);
        }

        internal Slot GetSlot(BindableProperty p, bool create)
        {
            if (slots.TryGetValue(p, out var s) || !create) return s;
            s = new Slot { Value = p.DefaultCreator != null ? p.DefaultCreator(this) : p.DefaultValue };
            slots[p] = s;
            return s;
        }

        internal IEnumerable<KeyValuePair<BindableProperty, Slot>> Slots => slots.ToList();

        public object GetValue(BindableProperty property)
        {
            if (property == BindingContextProperty) return BindingContext;
            if (slots.TryGetValue(property, out var s)) return s.Value;
            if (property.DefaultCreator != null) return GetSlot(property, true).Value;
            return property.DefaultValue;
        }

        public bool IsSet(BindableProperty property) => slots.TryGetValue(property, out var s) && s.IsSet;

        public void SetValue(BindableProperty property, object value)
        {
            if (slots.TryGetValue(property, out var s))
            {
                if (s.Binding != null && (s.Binding.Mode == BindingMode.OneWay || s.Binding.Mode == BindingMode.OneTime)) RemoveBinding(property);
                s.DynamicKey = null;
            }
            SetValueCore(property, value, false, false);
        }

        public void SetValue(BindablePropertyKey propertyKey, object value) => SetValueCore(propertyKey.BindableProperty, value, false, false);

        public void ClearValue(BindableProperty property)
        {
            if (!slots.TryGetValue(property, out var s)) return;
            var old = s.Value;
            slots.Remove(property);
            var now = GetValue(property);
            if (!Equals(old, now)) Notify(property, old, now);
        }

        internal void SetValueCore(BindableProperty property, object value, bool fromBinding, bool fromStyle)
        {
            if (property.ReturnType != typeof(object)) value = TypeConversion.Convert(value, property.ReturnType);
            if (property.Coerce != null) value = property.Coerce(this, value);
            if (property.Validate != null && !property.Validate(this, value)) throw new ArgumentException($"Value is an invalid value for {property.PropertyName}", nameof(value));
            var s = GetSlot(property, true);
            if (fromStyle && s.IsSet && !s.FromStyle) return;
            var old = property == BindingContextProperty ? BindingContext : s.Value;
            bool same = (s.IsSet || fromBinding) && Equals(old, value);
            s.IsSet = true;
            s.FromStyle = fromStyle;
            if (same) return;
            property.Changing?.Invoke(this, old, value);
            s.Value = value;
            if (!fromBinding && s.Binding != null) s.Binding.PushBack(value);
            Notify(property, old, value);
        }

        void Notify(BindableProperty property, object old, object value)
        {
            if (property == BindingContextProperty) { ContextChanged(); return; }
            OnPropertyChanged(property.PropertyName);
            property.Changed?.Invoke(this, old, value);
        }

        void ContextChanged()
        {
            var ctx = BindingContext;
            foreach (var kv in Slots)
                if (kv.Value.Binding != null && kv.Key != BindingContextProperty) kv.Value.Binding.Apply(ctx);
            OnPropertyChanged(nameof(BindingContext));
            OnBindingContextChanged();
        }

        public static void SetInheritedBindingContext(BindableObject bindable, object value)
        {
            if (bindable == null) return;
            var s = bindable.GetSlot(BindingContextProperty, false);
            if (Equals(bindable.inheritedContext, value) && (s == null || s.Binding == null)) return;
            bindable.inheritedContext = value;
            if (s?.Binding != null) { s.Binding.Apply(value); return; }
            if (s != null && s.IsSet) return;
            bindable.ContextChanged();
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            if (binding == null) throw new ArgumentNullException(nameof(binding));
            RemoveBinding(targetProperty);
            var s = GetSlot(targetProperty, true);
            s.DynamicKey = null;
            s.Binding = new BindingExpression((Binding)binding, this, targetProperty);
            s.Binding.Apply(targetProperty == BindingContextProperty ? inheritedContext : BindingContext);
        }

        public void RemoveBinding(BindableProperty property)
        {
            if (slots.TryGetValue(property, out var s) && s.Binding != null) { s.Binding.Detach(); s.Binding = null; }
        }

        protected virtual void OnBindingContextChanged() { }
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public sealed class BindablePropertyKey
    {
        public BindableProperty BindableProperty { get; }
        internal BindablePropertyKey(BindableProperty p) { BindableProperty = p; }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path)
            => self.SetBinding(targetProperty, new Binding(path));
    }

    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    public abstract class BindingBase
    {
        public BindingMode Mode { get; set; }
        public string StringFormat { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
    }

    public sealed class Binding : BindingBase
    {
        public const string SelfPath = ".";
        public string Path { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public object Source { get; set; }
        public Binding() { Path = SelfPath; }
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null,
            string stringFormat = null, object source = null)
        {
            Path = path; Mode = mode; Converter = converter; ConverterParameter = converterParameter; StringFormat = stringFormat; Source = source;
        }
    }

    // One applied binding: watches each step of the path (INotifyPropertyChanged) and, two-way, writes back.
    internal sealed class BindingExpression
    {
        public readonly Binding Binding;
        readonly BindableObject target;
        readonly BindableProperty property;
        readonly List<(INotifyPropertyChanged obj, PropertyChangedEventHandler h)> hooks = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
        object context, leafObject;
        string leafPart;
        bool busy;

        public BindingExpression(Binding binding, BindableObject target, BindableProperty property) { Binding = binding; this.target = target; this.property = property; }

        public BindingMode Mode => Binding.Mode == BindingMode.Default ? property.DefaultBindingMode : Binding.Mode;

        static readonly string[] Self = new string[0];
        string[] Parts()
        {
            var p = (Binding.Path ?? "").Trim();
            if (p == "" || p == ".") return Self;
            return p.Replace("[", ".[").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        }

        public void Apply(object ctx)
        {
            context = ctx;
            Unhook();
            if (Mode == BindingMode.OneWayToSource) { PushBack(target.GetValue(property)); return; }
            Refresh();
        }

        void Refresh()
        {
            var src = Binding.Source ?? context;
            bool ok = Resolve(src, true, out var value);
            if (Mode == BindingMode.OneWayToSource) return;
            if (!ok) value = Binding.FallbackValue ?? property.DefaultValue;
            else
            {
                if (Binding.Converter != null) value = Binding.Converter.Convert(value, property.ReturnType, Binding.ConverterParameter, CultureInfo.CurrentUICulture);
                if (value == null && Binding.TargetNullValue != null) value = Binding.TargetNullValue;
                if (Binding.StringFormat != null && value != null && (property.ReturnType == typeof(string) || property.ReturnType == typeof(object)))
                    value = string.Format(CultureInfo.CurrentUICulture, Binding.StringFormat, value);
            }
            busy = true;
            try { target.SetValueCore(property, value, true, false); }
            catch (Exception) when (ok) { target.SetValueCore(property, property.DefaultValue, true, false); }
            finally { busy = false; }
        }

        bool Resolve(object src, bool hook, out object value)
        {
            value = src;
            leafObject = null; leafPart = null;
            var parts = Parts();
            if (src == null) return false;
            for (int i = 0; i < parts.Length; i++)
            {
                if (value == null) return false;
                if (hook && value is INotifyPropertyChanged npc && Mode != BindingMode.OneTime)
                {
                    var name = parts[i].StartsWith("[") ? "Item" : parts[i];
                    PropertyChangedEventHandler h = (s, e) =>
                    {
                        if (busy || !(string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name || e.PropertyName == "Item[]" && name == "Item")) return;
                        MainLoop.Invoke(() => { Unhook(); Refresh(); });
                    };
                    npc.PropertyChanged += h;
                    hooks.Add((npc, h));
                }
                if (i == parts.Length - 1) { leafObject = value; leafPart = parts[i]; }
                if (!Step(value, parts[i], out value)) return false;
            }
            return true;
        }

        static bool Step(object obj, string part, out object value)
        {
            value = null;
            if (part.StartsWith("["))
            {
                var idx = part.Trim('[', ']');
                if (obj is IList list && int.TryParse(idx, out var n)) { if (n < 0 || n >= list.Count) return false; value = list[n]; return true; }
                if (obj is IDictionary dict) { value = dict.Contains(idx) ? dict[idx] : null; return true; }
                var ip = obj.GetType().GetProperties().FirstOrDefault(p => p.GetIndexParameters().Length == 1);
                if (ip == null) return false;
                var pt = ip.GetIndexParameters()[0].ParameterType;
                try { value = ip.GetValue(obj, new[] { TypeConversion.Convert(idx, pt) }); return true; } catch { return false; }
            }
            var pi = FindProperty(obj.GetType(), part);
            if (pi != null) { value = pi.GetValue(obj); return true; }
            var fi = obj.GetType().GetField(part, BindingFlags.Public | BindingFlags.Instance);
            if (fi != null) { value = fi.GetValue(obj); return true; }
            return false;
        }

        internal static PropertyInfo FindProperty(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        public void PushBack(object value)
        {
            if (busy || (Mode != BindingMode.TwoWay && Mode != BindingMode.OneWayToSource)) return;
            var src = Binding.Source ?? context;
            if (src == null) return;
            Resolve(src, false, out _);
            if (leafObject == null || leafPart == null) return;
            if (Binding.Converter != null) value = Binding.Converter.ConvertBack(value, typeof(object), Binding.ConverterParameter, CultureInfo.CurrentUICulture);
            busy = true;
            try
            {
                if (leafPart.StartsWith("["))
                {
                    var idx = leafPart.Trim('[', ']');
                    if (leafObject is IList list && int.TryParse(idx, out var n)) list[n] = value;
                    else if (leafObject is IDictionary d) d[idx] = value;
                    return;
                }
                var pi = FindProperty(leafObject.GetType(), leafPart);
                if (pi != null && pi.CanWrite) pi.SetValue(leafObject, TypeConversion.Convert(value, pi.PropertyType));
            }
            finally { busy = false; }
        }

        void Unhook()
        {
            foreach (var (o, h) in hooks) o.PropertyChanged -= h;
            hooks.Clear();
        }

        public void Detach() => Unhook();
    }

    public class Command : ICommand
    {
        readonly Action<object> execute;
        readonly Func<object, bool> canExecute;
        /// <summary>
        /// Nothing in this stub raises CanExecuteChanged, and there is no ChangeCanExecute method,
        /// so listeners never hear of a change. In Xamarin.Forms, ChangeCanExecute raises this
        /// event.
        /// </summary>
        public event EventHandler CanExecuteChanged;
        public Command(Action execute) : this(o => execute()) { }
        /// <summary>
        /// A null execute is accepted here. Xamarin.Forms throws ArgumentNullException for it.
        /// </summary>
        public Command(Action<object> execute) { this.execute = execute; }
        public Command(Action execute, Func<bool> canExecute) : this(o => execute(), o => canExecute()) { }
        public Command(Action<object> execute, Func<object, bool> canExecute) { this.execute = execute; this.canExecute = canExecute; }
        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter);
        public void Execute(object parameter) => execute(parameter);
    }

    public class Command<T> : Command
    {
        /// <summary>
        /// The parameter is cast straight to T, so a parameter of another type throws
        /// InvalidCastException in Execute or CanExecute. Xamarin.Forms checks the type first: for
        /// such a parameter it skips the action and CanExecute returns false.
        /// </summary>
        public Command(Action<T> execute) : base(o => execute((T)o)) { }
        public Command(Action<T> execute, Func<T, bool> canExecute) : base(o => execute((T)o), o => canExecute((T)o)) { }
    }
}
