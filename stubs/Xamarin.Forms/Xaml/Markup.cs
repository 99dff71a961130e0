// Stand-in for Xamarin.Forms.Xaml: markup extensions, XAML attributes, OnPlatform/OnIdiom, the registry of compiled XAML, type conversion.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.Xaml
{
    /// <summary>
    /// Imitates the Xamarin.Forms XAML markup extensions for a loader that reads XAML strings
    /// registered at build time. XamlResources maps types and paths to those strings, and
    /// Extensions.LoadFromXaml feeds a type's XAML to a XamlLoader. The extensions resolve names,
    /// types and resources through the XamlServiceProvider the loader passes in. TypeConversion
    /// turns attribute strings and bound values into property types, trying enums, primitives,
    /// known Forms types, type converters, static members and implicit operators in that order.
    /// </summary>
    public interface IMarkupExtension { object ProvideValue(IServiceProvider serviceProvider); }
    public interface IMarkupExtension<out T> : IMarkupExtension { new T ProvideValue(IServiceProvider serviceProvider); }
    public interface IProvideValueTarget { object TargetObject { get; } object TargetProperty { get; } }

    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Module | AttributeTargets.Class, Inherited = false)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationOptions XamlCompilationOptions { get; set; }
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { XamlCompilationOptions = xamlCompilationOptions; }
    }

    public class XamlParseException : Exception
    {
        public XamlParseException(string message) : base(message) { }
        public XamlParseException(string message, Exception inner) : base(message, inner) { }
    }

    [ContentProperty(nameof(Path))]
    public sealed class BindingExtension : IMarkupExtension<BindingBase>
    {
        public string Path { get; set; } = Binding.SelfPath;
        public BindingMode Mode { get; set; }
        public IValueConverter Converter { get; set; }
        public object ConverterParameter { get; set; }
        public string StringFormat { get; set; }
        public object Source { get; set; }
        public object FallbackValue { get; set; }
        public object TargetNullValue { get; set; }
        public BindingBase ProvideValue(IServiceProvider serviceProvider)
            => new Binding(Path, Mode, Converter, ConverterParameter, StringFormat, Source) { FallbackValue = FallbackValue, TargetNullValue = TargetNullValue };
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    [ContentProperty(nameof(Key))]
    public sealed class StaticResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (serviceProvider is XamlServiceProvider sp) return sp.Loader.FindResource(Key, sp.Line);
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(Key, out var v)) return v;
            throw new XamlParseException($"StaticResource not found for key {Key}");
        }
    }

    [ContentProperty(nameof(Key))]
    public sealed class DynamicResourceExtension : IMarkupExtension
    {
        public string Key { get; set; }
        /// <summary>
        /// Returns the extension itself and leaves the resource link to whatever reads it;
        /// Xamarin.Forms returns a DynamicResource for the key and throws when Key is null.
        /// </summary>
        public object ProvideValue(IServiceProvider serviceProvider) => this;
    }

    [ContentProperty(nameof(Member))]
    public class StaticExtension : IMarkupExtension
    {
        public string Member { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var dot = Member.LastIndexOf('.');
            var type = ((XamlServiceProvider)serviceProvider).Loader.ResolveTypeName(Member.Substring(0, dot), ((XamlServiceProvider)serviceProvider).Node);
            var name = Member.Substring(dot + 1);
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Public | BindingFlags.Static);
                if (f != null) return f.GetValue(null);
                var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Static);
                if (p != null) return p.GetValue(null);
            }
            throw new XamlParseException($"x:Static: no static member {Member}");
        }
    }

    [ContentProperty(nameof(Name))]
    public class ReferenceExtension : IMarkupExtension
    {
        public string Name { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
            => ((XamlServiceProvider)serviceProvider).Loader.FindName(Name) ?? throw new XamlParseException($"Can not find the object referenced by `{Name}`");
    }

    [ContentProperty(nameof(TypeName))]
    public class TypeExtension : IMarkupExtension<Type>
    {
        public string TypeName { get; set; }
        public Type ProvideValue(IServiceProvider serviceProvider) => ((XamlServiceProvider)serviceProvider).Loader.ResolveTypeName(TypeName, ((XamlServiceProvider)serviceProvider).Node);
        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) => ProvideValue(serviceProvider);
    }

    public class NullExtension : IMarkupExtension
    {
        public object ProvideValue(IServiceProvider serviceProvider) => null;
    }

    public class OnPlatformExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Android { get; set; }
        public object iOS { get; set; }
        public object UWP { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var v = Device.RuntimePlatform == Device.Android ? Android : Device.RuntimePlatform == Device.iOS ? iOS : Device.RuntimePlatform == Device.UWP ? UWP : null;
            return v ?? Default;
        }
    }

    public class OnIdiomExtension : IMarkupExtension
    {
        public object Default { get; set; }
        public object Phone { get; set; }
        public object Tablet { get; set; }
        public object Desktop { get; set; }
        public object ProvideValue(IServiceProvider serviceProvider)
        {
            var v = Device.Idiom == TargetIdiom.Phone ? Phone : Device.Idiom == TargetIdiom.Tablet ? Tablet : Device.Idiom == TargetIdiom.Desktop ? Desktop : null;
            return v ?? Default;
        }
    }

    internal sealed class XamlServiceProvider : IServiceProvider, IProvideValueTarget
    {
        public XamlLoader Loader;
        public System.Xml.Linq.XElement Node;
        public object TargetObject { get; set; }
        public object TargetProperty { get; set; }
        public string Line;
        public object GetService(Type serviceType) => serviceType.IsInstanceOfType(this) ? this : null;
    }

    // The XAML of the compiled assemblies, registered by the generated code (see Xamarin.Forms.Build).
    public static class XamlResources
    {
        internal sealed class Entry { public Type Type; public string Path, Xaml; public Assembly Assembly; }
        static readonly List<Entry> entries = new List<Entry>();
        static readonly Dictionary<Type, ResourceDictionary> dictionaries = new Dictionary<Type, ResourceDictionary>();

        public static void Register(Assembly assembly, Type type, string path, string xaml)
        {
            lock (entries) entries.Add(new Entry { Assembly = assembly, Type = type, Path = path.Replace('\\', '/'), Xaml = xaml });
        }

        internal static Entry ForType(Type type) { lock (entries) return entries.FirstOrDefault(e => e.Type == type); }

        internal static Entry ForPath(string path, Assembly assembly)
        {
            path = (path ?? "").Replace('\\', '/').TrimStart('/');
            var file = System.IO.Path.GetFileName(path);
            lock (entries)
            {
                var named = entries.Where(e => string.Equals(System.IO.Path.GetFileName(e.Path), file, StringComparison.OrdinalIgnoreCase)).ToList();
                return named.FirstOrDefault(e => e.Path.EndsWith(path, StringComparison.OrdinalIgnoreCase) && (assembly == null || e.Assembly == assembly))
                    ?? named.FirstOrDefault(e => assembly == null || e.Assembly == assembly) ?? named.FirstOrDefault();
            }
        }

        internal static ResourceDictionary LoadDictionary(string resourcePath, Assembly assembly)
        {
            var e = ForPath(resourcePath, assembly) ?? throw new XamlParseException($"Resource '{resourcePath}' not found.");
            if (e.Type != null && typeof(ResourceDictionary).IsAssignableFrom(e.Type))
                lock (dictionaries)
                    return dictionaries.TryGetValue(e.Type, out var d) ? d : dictionaries[e.Type] = (ResourceDictionary)Activator.CreateInstance(e.Type);
            var rd = new ResourceDictionary();
            new XamlLoader(e.Path, e.Assembly).Load(rd, e.Xaml);
            return rd;
        }
    }

    public static class Extensions
    {
        public static TXaml LoadFromXaml<TXaml>(this TXaml view, Type callingType)
        {
            var e = XamlResources.ForType(callingType) ?? throw new XamlParseException($"No resource found for {callingType.FullName}");
            new XamlLoader(e.Path, e.Assembly).Load(view, e.Xaml);
            return view;
        }
    }
}

namespace Xamarin.Forms
{
    public static class NameScopeExtensions
    {
        /// <summary>
        /// Here an object of another type yields default, while Xamarin.Forms casts and throws
        /// InvalidCastException.
        /// </summary>
        public static T FindByName<T>(this Element element, string name) => element.FindByName(name) is T t ? t : default;
    }

    public class OnPlatform<T>
    {
        public T Default { get; set; }
        public T Android { get; set; }
        public T iOS { get; set; }
        public T UWP { get; set; }
        public static implicit operator T(OnPlatform<T> onPlatform) => onPlatform.Value;
        /// <summary>
        /// UWP is never read, and a platform value equal to default(T), such as 0, false or null,
        /// falls back to Default; Xamarin.Forms returns whichever value was set for the running
        /// platform, even a default one.
        /// </summary>
        internal T Value => Device.RuntimePlatform == Device.Android && !Equals(Android, default(T)) ? Android
            : Device.RuntimePlatform == Device.iOS && !Equals(iOS, default(T)) ? iOS : Default;
    }

    public class OnIdiom<T>
    {
        public T Default { get; set; }
        public T Phone { get; set; }
        public T Tablet { get; set; }
        public T Desktop { get; set; }
        public static implicit operator T(OnIdiom<T> onIdiom) => onIdiom.Value;
        /// <summary>
        /// Desktop is never read, and a Phone or Tablet value equal to default(T) falls back to
        /// Default; Xamarin.Forms uses any value set for the current idiom.
        /// </summary>
        internal T Value => Device.Idiom == TargetIdiom.Phone && !Equals(Phone, default(T)) ? Phone
            : Device.Idiom == TargetIdiom.Tablet && !Equals(Tablet, default(T)) ? Tablet : Default;
    }

    // Conversions of XAML strings and bound values to property types.
    internal static class TypeConversion
    {
        /// <summary>
        /// These sizes are fixed for every platform and element, while in Xamarin.Forms the
        /// platform decides the size for each NamedSize.
        /// </summary>
        public static double NamedSize(NamedSize size)
        {
            switch (size)
            {
                case Forms.NamedSize.Micro: return 10;
                case Forms.NamedSize.Small: case Forms.NamedSize.Caption: return 12;
                case Forms.NamedSize.Medium: case Forms.NamedSize.Subtitle: return 16;
                case Forms.NamedSize.Large: case Forms.NamedSize.Title: return 20;
                case Forms.NamedSize.Header: return 22;
                default: return 14;
            }
        }

        public static object Convert(object value, Type to)
        {
            if (value == null) return to.IsValueType && Nullable.GetUnderlyingType(to) == null ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            var u = Nullable.GetUnderlyingType(to) ?? to;
            if (u.IsInstanceOfType(value)) return value;
            if (u == typeof(string)) return System.Convert.ToString(value, CultureInfo.CurrentCulture);
            if (value is string s) return FromString(s, u, null);
            if (u.IsEnum) return Enum.ToObject(u, value);
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(u)) return System.Convert.ChangeType(value, u, CultureInfo.InvariantCulture);
            var op = Implicit(value.GetType(), u, value.GetType());
            if (op != null) return op.Invoke(null, new[] { value });
            throw new InvalidCastException($"Cannot convert {value.GetType().Name} to {to.Name}");
        }

        static MethodInfo Implicit(Type from, Type to, Type arg)
            => from.GetMethods(BindingFlags.Public | BindingFlags.Static).Concat(to.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(arg));

        static object StaticMember(Type t, string name)
        {
            var f = t.GetField(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (f != null && to(f.FieldType)) return f.GetValue(null);
            var p = t.GetProperty(name, BindingFlags.Public | BindingFlags.Static | BindingFlags.IgnoreCase);
            if (p != null && to(p.PropertyType)) return p.GetValue(null);
            return null;
            bool to(Type x) => t.IsAssignableFrom(x);
        }

        public static object FromString(string s, Type t, Func<string, Type> resolveType)
        {
            var inv = CultureInfo.InvariantCulture;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(string) || t == typeof(object)) return s;
            s = s.Trim();
            if (t.IsEnum)
                return Enum.Parse(t, string.Join(",", s.Split(',', '|').Select(x => x.Trim().Replace(t.Name + ".", ""))), true);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t == typeof(double) && Enum.TryParse<NamedSize>(s, out var ns) && !double.TryParse(s, NumberStyles.Float, inv, out _)) return NamedSize(ns);
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, inv);
            if (t == typeof(Color))
            {
                if (s.StartsWith("#")) return Color.FromHex(s);
                return StaticMember(typeof(Color), s.Replace("Color.", "")) ?? throw new FormatException($"Cannot convert \"{s}\" into Color");
            }
            if (t == typeof(Thickness))
            {
                var p = s.Split(',').Select(x => double.Parse(x, inv)).ToArray();
                return p.Length == 1 ? new Thickness(p[0]) : p.Length == 2 ? new Thickness(p[0], p[1]) : new Thickness(p[0], p[1], p[2], p[3]);
            }
            if (t == typeof(GridLength)) return Length(s);
            if (t == typeof(RowDefinitionCollection))
            {
                var c = new RowDefinitionCollection();
                foreach (var x in s.Split(',')) c.Add(new RowDefinition { Height = Length(x) });
                return c;
            }
            if (t == typeof(ColumnDefinitionCollection))
            {
                var c = new ColumnDefinitionCollection();
                foreach (var x in s.Split(',')) c.Add(new ColumnDefinition { Width = Length(x) });
                return c;
            }
            if (t == typeof(Type)) return resolveType?.Invoke(s) ?? throw new FormatException($"Cannot resolve type {s}");
            if (t == typeof(TimeSpan)) return TimeSpan.Parse(s, inv);
            if (t == typeof(DateTime)) return DateTime.Parse(s, inv);
            if (t == typeof(Uri)) return new Uri(s, UriKind.RelativeOrAbsolute);
            var conv = t.GetCustomAttribute<TypeConverterAttribute>();
            if (conv != null) return ((TypeConverter)Activator.CreateInstance(conv.ConverterType)).ConvertFromInvariantString(s);
            var member = StaticMember(t, s.Contains('.') ? s.Substring(s.LastIndexOf('.') + 1) : s);
            if (member != null) return member;
            var op = Implicit(typeof(string), t, typeof(string));
            if (op != null) return op.Invoke(null, new object[] { s });
            throw new FormatException($"Cannot convert \"{s}\" into {t.FullName}");
        }

        static GridLength Length(string s)
        {
            s = s.Trim();
            if (s.Equals("Auto", StringComparison.OrdinalIgnoreCase)) return GridLength.Auto;
            if (s.EndsWith("*")) return new GridLength(s == "*" ? 1 : double.Parse(s.TrimEnd('*'), CultureInfo.InvariantCulture), GridUnitType.Star);
            return new GridLength(double.Parse(s, CultureInfo.InvariantCulture));
        }
    }
}
