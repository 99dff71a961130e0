// Stand-in for Xamarin.Forms: the application object, DependencyService, Device (on the text platform's main loop).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms.Platform.Text;

namespace Xamarin.Forms
{
    public class Application : Element
    {
        static Application current;
        Page mainPage;
        ResourceDictionary resources;
        internal readonly List<Page> Modals = new List<Page>();
        internal readonly NavigationImpl Nav = new NavigationImpl(null);
        internal bool Started;

        public Application()
        {
            MainLoop.Attach(true);
            current = this;
        }

        public static Application Current { get => current; set => current = value; }

        public Page MainPage
        {
            get => mainPage;
            set
            {
                if (mainPage == value) return;
                var old = mainPage;
                if (old != null) { if (Started) old.SendDisappearing(); RemoveLogicalChild(old); }
                mainPage = value;
                AddLogicalChild(value);
                if (Started && Modals.Count == 0) value?.SendAppearing();
                OnPropertyChanged(nameof(MainPage));
            }
        }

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

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        public INavigation Navigation => Nav;

        internal Page VisiblePage => Modals.Count > 0 ? Modals[Modals.Count - 1] : mainPage;

        internal void SendStart()
        {
            if (Started) return;
            Started = true;
            OnStart();
            VisiblePage?.SendAppearing();
        }

        protected virtual void OnStart() { }
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public Type Implementor { get; }
        public DependencyAttribute(Type implementor) { Implementor = implementor; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> types = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();
        static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

        public static void Register<TImpl>() where TImpl : class => Register(typeof(TImpl));
        public static void Register<T, TImpl>() where T : class where TImpl : class, T { lock (types) { types[typeof(T)] = typeof(TImpl); instances.Remove(typeof(T)); } }

        static void Register(Type impl)
        {
            lock (types)
                foreach (var i in impl.GetInterfaces().Append(impl))
                    if (!types.ContainsKey(i)) types[i] = impl;
        }

        static void Scan()
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
                if (scanned.Add(a))
                    foreach (var d in a.GetCustomAttributes<DependencyAttribute>()) Register(d.Implementor);
        }

        public static T Get<T>(DependencyFetchTarget fetchTarget = DependencyFetchTarget.GlobalInstance) where T : class
        {
            lock (types)
            {
                Scan();
                if (!types.TryGetValue(typeof(T), out var impl)) return null;
                if (fetchTarget == DependencyFetchTarget.NewInstance) return (T)Activator.CreateInstance(impl);
                if (!instances.TryGetValue(typeof(T), out var inst)) instances[typeof(T)] = inst = Activator.CreateInstance(impl);
                return (T)inst;
            }
        }
    }

    public static class Device
    {
        public const string iOS = "iOS", Android = "Android", UWP = "UWP";
        /// <summary>
        /// Settable, with Android as a fixed default in this stub. In Xamarin.Forms it is read-only
        /// and reports the platform actually running.
        /// </summary>
        public static string RuntimePlatform { get; set; } = Android;
        public static TargetIdiom Idiom { get; set; } = TargetIdiom.Phone;
        /// <summary>
        /// Always LeftToRight here, whatever the device is set to. Xamarin.Forms reports the
        /// direction the platform supplies.
        /// </summary>
        public static FlowDirection FlowDirection => FlowDirection.LeftToRight;

        public static void BeginInvokeOnMainThread(Action action) => MainLoop.Post(action);

        public static Task InvokeOnMainThreadAsync(Action action) => InvokeOnMainThreadAsync(() => { action(); return true; });

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>();
            MainLoop.Post(() => { try { tcs.SetResult(func()); } catch (Exception e) { tcs.SetException(e); } });
            return tcs.Task;
        }

        public static void StartTimer(TimeSpan interval, Func<bool> callback) => MainLoop.StartTimer(interval, callback);

        /// <summary>
        /// Only writes "open " followed by the URI to the main loop's log. Xamarin.Forms
        /// Device.OpenUri hands the URI to the platform to open.
        /// </summary>
        public static void OpenUri(Uri uri) => MainLoop.Log("open " + uri);
    }

    public enum FlowDirection { MatchParent, LeftToRight, RightToLeft }
}
