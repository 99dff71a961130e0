// Stand-in for Xamarin.Forms.Xaml's runtime loader: builds an object tree from XAML text.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Xaml
{
    internal sealed class XamlLoader
    {
        const string XF = "http://xamarin.com/schemas/2014/forms";
        static readonly string[] XNs = { "http://schemas.microsoft.com/winfx/2009/xaml", "http://schemas.microsoft.com/winfx/2006/xaml" };
        /// <summary>
        /// The only x: names that resolve come from this table, and it has no entry for x:Array. An
        /// x:Array element therefore reaches the type lookup with no CLR namespace to search and
        /// fails with a type-not-found error. Xamarin.Forms supports x:Array through its array
        /// markup extension.
        /// </summary>
        static readonly Dictionary<string, Type> XTypes = new Dictionary<string, Type>
        {
            ["String"] = typeof(string), ["Double"] = typeof(double), ["Int32"] = typeof(int), ["Int64"] = typeof(long), ["Boolean"] = typeof(bool),
            ["Single"] = typeof(float), ["Decimal"] = typeof(decimal), ["Char"] = typeof(char), ["Byte"] = typeof(byte), ["Object"] = typeof(object),
            ["TimeSpan"] = typeof(TimeSpan), ["DateTime"] = typeof(DateTime), ["Uri"] = typeof(Uri),
            ["Static"] = typeof(StaticExtension), ["Reference"] = typeof(ReferenceExtension), ["Type"] = typeof(TypeExtension), ["Null"] = typeof(NullExtension),
        };
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static bool probedBaseDir;

        readonly string path;
        readonly Assembly assembly;
        object root;
        readonly NameScope scope = new NameScope();
        readonly XamlLoader outer;
        readonly Dictionary<XElement, object> created = new Dictionary<XElement, object>();
        List<object> stack = new List<object>();

        public XamlLoader(string path, Assembly assembly) { this.path = path; this.assembly = assembly; }
        XamlLoader(XamlLoader outer, List<object> stack) : this(outer.path, outer.assembly) { this.outer = outer; root = outer.root; this.stack = stack; }

        public void Load(object rootObject, string xaml)
        {
            var doc = XDocument.Parse(xaml, LoadOptions.SetLineInfo);
            root = rootObject;
            if (root is BindableObject b) NameScope.SetNameScope(b, scope);
            Name(doc.Root, root);
            Precreate(doc.Root);
            Populate(root, doc.Root);
        }

        static string Where(XObject x) => x is IXmlLineInfo li && li.HasLineInfo() ? $"Position {li.LineNumber}:{li.LinePosition}. " : "";
        static XamlParseException Error(XObject x, string msg) => new XamlParseException(Where(x) + msg);

        // --- types -------------------------------------------------------------------------------------------
        static IEnumerable<Assembly> Assemblies()
        {
            var all = AppDomain.CurrentDomain.GetAssemblies().ToList();
            if (!probedBaseDir)
            {
                probedBaseDir = true;
                // The first type lookup that reaches this probe loads every DLL in the base
                // directory that is not already loaded, swallowing any load failure. Later lookups
                // reuse the flag and skip the scan, even if new DLLs appear.
                foreach (var f in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                    try { if (!all.Any(a => !a.IsDynamic && string.Equals(a.Location, f, StringComparison.OrdinalIgnoreCase))) Assembly.LoadFrom(f); } catch { }
                all = AppDomain.CurrentDomain.GetAssemblies().ToList();
            }
            return all;
        }

        static IEnumerable<string> ClrNamespaces(XNamespace ns)
        {
            var n = ns.NamespaceName;
            if (n == XF) return new[] { "Xamarin.Forms", "Xamarin.Forms.Xaml" };
            // Only the CLR namespace before the first ';' is kept, so an assembly= part is
            // dropped. Types are then searched in every loaded assembly. Xamarin.Forms uses the
            // named assembly, or the calling assembly when none is named.
            if (n.StartsWith("clr-namespace:")) return new[] { n.Substring(14).Split(';')[0].Trim() };
            if (n.StartsWith("using:")) return new[] { n.Substring(6).Trim() };
            return new string[0];
        }

        public Type ResolveType(XNamespace ns, string name, Type[] typeArgs = null)
        {
            if (XNs.Contains(ns.NamespaceName) && XTypes.TryGetValue(name, out var xt)) return xt;
            var key = ns.NamespaceName + "|" + name + "|" + typeArgs?.Length;
            Type t;
            lock (typeCache)
                if (!typeCache.TryGetValue(key, out t))
                {
                    var suffix = typeArgs != null && typeArgs.Length > 0 ? "`" + typeArgs.Length : "";
                    // For each CLR namespace, both Name and NameExtension are tried, with a `N
                    // suffix for generic arity. For example,
                    // "clr-namespace:App.Views;assembly=App" with name Card gives "App.Views.Card"
                    // and "App.Views.CardExtension". A null result is also cached, so a type that
                    // could not be found is never looked up again.
                    var names = ClrNamespaces(ns).SelectMany(c => new[] { c + "." + name + suffix, c + "." + name + "Extension" + suffix }).ToList();
                    t = names.Select(n => Type.GetType(n)).FirstOrDefault(x => x != null)
                        ?? names.SelectMany(n => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(n))).FirstOrDefault(x => x != null)
                        ?? names.SelectMany(n => Assemblies().Select(a => a.GetType(n))).FirstOrDefault(x => x != null);
                    typeCache[key] = t;
                }
            if (t != null && t.IsGenericTypeDefinition) t = t.MakeGenericType(typeArgs);
            return t;
        }

        public Type ResolveTypeName(string prefixed, XElement node) => TryResolveTypeName(prefixed, node) ?? throw Error(node, $"Type {prefixed} not found");

        Type TryResolveTypeName(string prefixed, XElement node)
        {
            var i = prefixed.IndexOf(':');
            var ns = i < 0 ? node.GetDefaultNamespace() : node.GetNamespaceOfPrefix(prefixed.Substring(0, i));
            return ns == null ? null : ResolveType(ns, i < 0 ? prefixed : prefixed.Substring(i + 1));
        }

        Type TypeOf(XElement e)
        {
            Type[] args = null;
            var ta = XAttr(e, "TypeArguments");
            if (ta != null) args = ta.Split(',').Select(a => ResolveTypeName(a.Trim(), e)).ToArray();
            return ResolveType(e.Name.Namespace, e.Name.LocalName, args) ?? throw Error(e, $"Type {e.Name.LocalName} not found in xmlns {e.Name.NamespaceName}");
        }

        static string XAttr(XElement e, string name) => e.Attributes().FirstOrDefault(a => XNs.Contains(a.Name.NamespaceName) && a.Name.LocalName == name)?.Value;
        static bool IsPropertyElement(XElement e) => e.Name.LocalName.Contains('.');
        static bool IsX(XElement e) => XNs.Contains(e.Name.NamespaceName);

        // --- names, first pass ---------------------------------------------------------------------------
        void Name(XElement e, object o)
        {
            var n = XAttr(e, "Name");
            if (n == null) return;
            if (o is VisualStateGroup g) { g.Name = n; return; }
            if (o is VisualState vs) { vs.Name = n; return; }
            scope.RegisterName(n, o);
            if (o is Element el && el.StyleId == null) el.StyleId = n;
        }

        // Creates the objects of the tree (not inside templates) and registers their names, so x:Reference can look forward.
        void Precreate(XElement e)
        {
            foreach (var c in e.Elements())
                if (IsPropertyElement(c)) Precreate(c);
                else PrecreateObject(c);
        }

        void PrecreateObject(XElement c)
        {
            if (IsX(c) && XTypes.ContainsKey(c.Name.LocalName)) return;
            var t = TypeOf(c);
            if (t == typeof(DataTemplate) || t.IsValueType || t == typeof(string) || (t != typeof(Style) && t.GetConstructor(Type.EmptyTypes) == null)) return;
            var o = t == typeof(Style) ? new Style(ResolveTypeName(c.Attribute("TargetType")?.Value ?? throw Error(c, "Style needs TargetType"), c)) : Create(t, c);
            created[c] = o;
            Name(c, o);
            Precreate(c);
        }

        static object Create(Type t, XElement c)
        {
            try { return Activator.CreateInstance(t); }
            catch (TargetInvocationException e) { throw new XamlParseException(Where(c) + $"Creating {t.Name}: {e.InnerException?.Message}", e.InnerException); }
        }

        // --- objects ------------------------------------------------------------------------------------
        object Build(XElement e)
        {
            if (created.TryGetValue(e, out var o)) { Populate(o, e); return Finish(o, e); }
            var t = TypeOf(e);
            if (t == typeof(DataTemplate)) return Template(e);
            // A type with no public parameterless constructor that is not a markup extension is
            // built only from its element's text through a string conversion. x:Arguments and
            // x:FactoryMethod are skipped as x: attributes and never used. Xamarin.Forms passes
            // them to a constructor or factory method instead.
            if (t.IsValueType || t == typeof(string) || t == typeof(object) || t == typeof(Uri) || (t.GetConstructor(Type.EmptyTypes) == null && !typeof(IMarkupExtension).IsAssignableFrom(t)))
            {
                var text = string.Concat(e.Nodes().OfType<XText>().Select(x => x.Value));
                return t == typeof(object) ? new object() : TypeConversion.FromString(text, t, s => ResolveTypeName(s, e));
            }
            o = Create(t, e);
            Name(e, o);
            Populate(o, e);
            return Finish(o, e);
        }

        object Finish(object o, XElement e)
        {
            if (o is Setter s && s.Value is string v && s.Property != null) s.Value = TypeConversion.FromString(v, s.Property.ReturnType, x => ResolveTypeName(x, e));
            if (o is IMarkupExtension m && !(o is DynamicResourceExtension)) return m.ProvideValue(Provider(e, null, null));
            var t = o.GetType();
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(OnPlatform<>) || t.GetGenericTypeDefinition() == typeof(OnIdiom<>)))
                return t.GetProperty("Value", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
            return o;
        }

        DataTemplate Template(XElement e)
        {
            var content = e.Elements().FirstOrDefault(x => !IsPropertyElement(x));
            var snapshot = stack.ToList();
            var dt = new DataTemplate(() =>
            {
                if (content == null) return null;
                var sub = new XamlLoader(this, snapshot.ToList());
                sub.PrecreateObject(content);
                var o = sub.Build(content);
                if (o is BindableObject b) NameScope.SetNameScope(b, sub.scope);
                return o;
            });
            Name(e, dt);
            return dt;
        }

        void Populate(object target, XElement e)
        {
            stack.Add(target);
            try
            {
                var resources = e.Elements().Where(c => IsPropertyElement(c) && c.Name.LocalName.EndsWith(".Resources")).ToList();
                foreach (var c in resources) PropertyElement(target, c);
                foreach (var a in e.Attributes()) Attribute(target, a, e);
                foreach (var n in e.Nodes())
                {
                    if (n is XElement c)
                    {
                        if (resources.Contains(c)) continue;
                        if (IsPropertyElement(c)) PropertyElement(target, c);
                        else Content(target, Build(c), c);
                    }
                    else if (n is XText txt && !string.IsNullOrWhiteSpace(txt.Value) && !(target is ValueType))
                    {
                        var cp = ContentProperty(target.GetType());
                        if (cp != null) SetMember(target, cp, txt.Value.Trim(), e);
                    }
                }
            }
            finally { stack.RemoveAt(stack.Count - 1); }
        }

        static string ContentProperty(Type t) => t.GetCustomAttribute<ContentPropertyAttribute>(true)?.Name;

        void Content(object target, object value, XElement node)
        {
            if (target is ResourceDictionary rd) { AddToCollection(rd, value, node); return; }
            var cp = ContentProperty(target.GetType());
            if (cp != null) { SetMember(target, cp, value, node, true); return; }
            if (target is IEnumerable) { AddToCollection(target, value, node); return; }
            throw Error(node, $"{target.GetType().Name} has no content property");
        }

        void AddToCollection(object coll, object item, XElement node)
        {
            if (coll is ResourceDictionary rd)
            {
                var key = XAttr(node, "Key");
                if (key != null) rd.Add(key, item);
                else if (item is Style st) rd.Add(st);
                else if (item is ResourceDictionary m) rd.MergedDictionaries.Add(m);
                else throw Error(node, "Resources in ResourceDictionary require a x:Key attribute");
                return;
            }
            if (coll is IList list) { list.Add(item); return; }
            var add = coll.GetType().GetMethods().FirstOrDefault(m => m.Name == "Add" && m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(item));
            if (add == null) throw Error(node, $"Cannot add {item?.GetType().Name} to {coll.GetType().Name}");
            add.Invoke(coll, new[] { item });
        }

        void PropertyElement(object target, XElement pe)
        {
            var parts = pe.Name.LocalName.Split('.');
            var owner = ResolveType(pe.Name.Namespace, parts[0]) ?? throw Error(pe, $"Type {parts[0]} not found");
            var values = pe.Elements().Select(Build).ToList();
            if (values.Count == 0 && !string.IsNullOrWhiteSpace(pe.Value)) values.Add(pe.Value.Trim());
            if (owner.IsInstanceOfType(target) || BindingExpression.FindProperty(target.GetType(), parts[1]) != null)
            {
                if (values.Count == 1) { SetMember(target, parts[1], values[0], pe.Elements().FirstOrDefault() ?? pe, true); return; }
                var coll = BindingExpression.FindProperty(target.GetType(), parts[1])?.GetValue(target) ?? throw Error(pe, $"{parts[1]} is not a collection");
                for (int i = 0; i < values.Count; i++) AddToCollection(coll, values[i], pe.Elements().ElementAt(i));
                return;
            }
            var bp = Bindable(owner, parts[1]) ?? throw Error(pe, $"No property {pe.Name.LocalName}");
            var b = (BindableObject)target;
            if (values.Count == 1 && (values[0] == null || bp.ReturnType.IsInstanceOfType(values[0]))) { b.SetValue(bp, values[0]); return; }
            var cur = b.GetValue(bp);
            for (int i = 0; i < values.Count; i++) AddToCollection(cur, values[i], pe.Elements().ElementAt(i));
        }

        void Attribute(object target, XAttribute a, XElement e)
        {
            // Every attribute in the x: namespaces is skipped here. x:Name and x:Key are still
            // read directly through XAttr, but x:Arguments, x:FactoryMethod and the like have no
            // effect in this stub.
            if (a.IsNamespaceDeclaration || XNs.Contains(a.Name.NamespaceName)) return;
            if (a.Name.Namespace != XNamespace.None && !ClrNamespaces(a.Name.Namespace).Any() && a.Name.NamespaceName != XF) return;
            if (target is Style && a.Name.LocalName == "TargetType") return;
            var name = a.Name.LocalName;
            if (name.Contains('.'))
            {
                var parts = name.Split('.');
                var ns = a.Name.Namespace == XNamespace.None ? e.GetDefaultNamespace() : a.Name.Namespace;
                var owner = ResolveType(ns, parts[0]) ?? throw Error(a, $"Type {parts[0]} not found");
                if (!owner.IsInstanceOfType(target))
                {
                    var bp = Bindable(owner, parts[1]) ?? throw Error(a, $"No property, bindable property, or event found for '{name}'");
                    SetBindable((BindableObject)target, bp, a.Value, e);
                    return;
                }
                name = parts[1];
            }
            var ev = target.GetType().GetEvent(name);
            if (ev != null) { Wire(target, ev, a.Value, a); return; }
            SetMember(target, name, a.Value, e);
        }

        void Wire(object target, EventInfo ev, string handler, XObject where)
        {
            MethodInfo m = null;
            for (var t = root.GetType(); t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == handler && x.GetParameters().Length == 2);
            if (m == null) throw Error(where, $"No method {handler} with correct signature found on type {root.GetType()}");
            ev.AddEventHandler(target, m.IsStatic ? Delegate.CreateDelegate(ev.EventHandlerType, m) : Delegate.CreateDelegate(ev.EventHandlerType, root, m));
        }

        static BindableProperty Bindable(Type t, string name)
        {
            for (; t != null; t = t.BaseType)
            {
                var f = t.GetField(name + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly);
                if (f != null && f.GetValue(null) is BindableProperty bp) return bp;
            }
            return null;
        }

        XamlServiceProvider Provider(XElement node, object target, object property)
            => new XamlServiceProvider { Loader = this, Node = node, TargetObject = target, TargetProperty = property, Line = Where(node) };

        void SetBindable(BindableObject target, BindableProperty bp, object value, XElement node)
        {
            if (value is string s && IsMarkup(s)) value = Markup(s, node, target, bp);
            if (value is BindingBase binding) { target.SetBinding(bp, binding); return; }
            if (value is DynamicResourceExtension d) { ((Element)target).SetDynamicResource(bp, d.Key); return; }
            target.SetValue(bp, Convert(value, bp.ReturnType, bp.PropertyName, null, node));
        }

        object Convert(object value, Type type, string name, PropertyInfo pi, XElement node)
        {
            if (!(value is string s) || type == typeof(string) || type == typeof(object)) return value;
            var conv = pi?.GetCustomAttribute<TypeConverterAttribute>();
            if (conv != null) return ((TypeConverter)Activator.CreateInstance(conv.ConverterType)).ConvertFromInvariantString(s);
            try { return TypeConversion.FromString(s, type, x => ResolveTypeName(x, node)); }
            catch (Exception e) when (!(e is XamlParseException)) { throw Error(node, $"Cannot convert \"{s}\" into {type.Name} for {name}"); }
        }

        void SetMember(object target, string name, object value, XElement node, bool fromElement = false)
        {
            if (!fromElement && value is string s && IsMarkup(s)) value = Markup(s, node, target, name);
            else if (value is string s2 && s2.StartsWith("{}")) value = s2.Substring(2);
            if (target is Setter setter)
            {
                if (name == "Property") { setter.Property = SetterProperty((string)value, node); return; }
                if (name == "Value") { setter.Value = value is string sv && setter.Property != null ? Convert(sv, setter.Property.ReturnType, "Value", null, node) : value; return; }
            }
            if (target is ResourceDictionary rd && name == "Source")
            {
                var src = (string)value;
                var full = path == null || src.StartsWith("/") ? src.TrimStart('/') : System.IO.Path.Combine(System.IO.Path.GetDirectoryName(path) ?? "", src).Replace('\\', '/');
                rd.SetAndLoadSource(new Uri(src, UriKind.RelativeOrAbsolute), full, assembly, null);
                return;
            }
            var bp = target is BindableObject ? Bindable(target.GetType(), name) : null;
            var pi = BindingExpression.FindProperty(target.GetType(), name);
            if (bp == null && pi == null) throw Error(node, $"Cannot assign property \"{name}\": Property does not exist on {target.GetType().Name}");
            if (!(value is BindingBase || value is DynamicResourceExtension))
            {
                var ptype = bp?.ReturnType ?? pi.PropertyType;
                value = Convert(value, ptype, name, pi, node);
                if (value != null && !ptype.IsInstanceOfType(value) && !(value is string)
                    && (pi != null ? pi.GetValue(target) : ((BindableObject)target).GetValue(bp)) is IEnumerable coll && !(coll is string))
                { AddToCollection(coll, value, node); return; }
            }
            if (bp != null) { SetBindable((BindableObject)target, bp, value, node); return; }
            if (value is BindingBase) throw Error(node, $"Cannot bind \"{name}\": {target.GetType().Name}.{name}Property is not a BindableProperty");
            if (!pi.CanWrite || !pi.SetMethod.IsPublic) throw Error(node, $"Cannot assign property \"{name}\" on {target.GetType().Name}");
            pi.SetValue(target, TypeConversion.Convert(value, pi.PropertyType));
        }

        BindableProperty SetterProperty(string name, XElement node)
        {
            Type t = null;
            for (int i = stack.Count - 1; i >= 0 && t == null; i--)
                t = stack[i] is Style st ? st.TargetType : stack[i] is VisualStateGroup g ? g.TargetType : stack[i] is VisualState vs ? vs.TargetType
                    : stack[i] is VisualElement ? stack[i].GetType() : null;
            if (name.Contains('.')) { var i = name.LastIndexOf('.'); t = ResolveTypeName(name.Substring(0, i), node); name = name.Substring(i + 1); }
            var bp = t == null ? null : Bindable(t, name);
            if (bp == null && stack.OfType<Style>().Any()) throw Error(node, $"Property {name} not found on {t?.Name}");
            return bp;
        }

        // --- resources and names ------------------------------------------------------------------------
        public object FindResource(string key, string where)
        {
            for (int i = stack.Count - 1; i >= 0; i--)
            {
                var rd = stack[i] as ResourceDictionary ?? (stack[i] as Element)?.OwnResources ?? (stack[i] as Application)?.Resources;
                if (rd != null && rd.TryGetValue(key, out var v)) return v;
            }
            if (root is Element re && re.TryFindResource(key, out var r)) return r;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var av)) return av;
            throw new XamlParseException(where + $"StaticResource not found for key {key}");
        }

        public object FindName(string name)
        {
            for (var l = this; l != null; l = l.outer)
            {
                var o = l.scope.FindByName(name);
                if (o != null) return o;
            }
            return null;
        }

        // --- markup extensions ---------------------------------------------------------------------------
        static bool IsMarkup(string s) => s.StartsWith("{") && !s.StartsWith("{}");

        object Markup(string text, XElement node, object target, object property)
        {
            var s = text.Trim();
            if (!s.EndsWith("}")) throw Error(node, $"Markup extension not closed: {text}");
            s = s.Substring(1, s.Length - 2).Trim();
            var sp = s.IndexOfAny(new[] { ' ', ',' });
            var name = sp < 0 ? s : s.Substring(0, sp);
            var rest = sp < 0 ? "" : s.Substring(sp).Trim().TrimStart(',');
            var type = (name.EndsWith("Extension") ? null : TryResolveTypeName(name + "Extension", node)) ?? ResolveTypeName(name, node);
            if (!typeof(IMarkupExtension).IsAssignableFrom(type)) throw Error(node, $"{name} is not a markup extension");
            var ext = Create(type, node);
            foreach (var arg in SplitArgs(rest))
            {
                var eq = TopLevel(arg, '=');
                string pname = eq < 0 ? ContentProperty(type) : arg.Substring(0, eq).Trim();
                var raw = eq < 0 ? arg.Trim() : arg.Substring(eq + 1).Trim();
                var pi = BindingExpression.FindProperty(type, pname) ?? throw Error(node, $"{name} has no property {pname}");
                object v = raw.StartsWith("'") && raw.EndsWith("'") && raw.Length > 1 ? raw.Substring(1, raw.Length - 2) : IsMarkup(raw) ? Markup(raw, node, ext, pname) : raw;
                pi.SetValue(ext, Convert(v, pi.PropertyType, pname, pi, node));
            }
            return ((IMarkupExtension)ext).ProvideValue(Provider(node, target, property));
        }

        static int TopLevel(string s, char c)
        {
            int depth = 0; bool q = false;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\'' ) q = !q;
                else if (!q && s[i] == '{') depth++;
                else if (!q && s[i] == '}') depth--;
                else if (!q && depth == 0 && s[i] == c) return i;
            }
            return -1;
        }

        static IEnumerable<string> SplitArgs(string s)
        {
            while (s.Trim().Length > 0)
            {
                var i = TopLevel(s, ',');
                yield return (i < 0 ? s : s.Substring(0, i)).Trim();
                if (i < 0) yield break;
                s = s.Substring(i + 1);
            }
        }
    }
}
