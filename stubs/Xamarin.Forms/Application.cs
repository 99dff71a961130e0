// Stand-in for Xamarin.Forms: the application object, DependencyService (see README).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms
{
    public class Page { }

    public class Application
    {
        public static Application Current { get; set; }
        public Page MainPage { get; set; }
        public Application() { Current = this; }
    }

    public enum DependencyFetchTarget { GlobalInstance, NewInstance }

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
        public static void RegisterSingleton<T>(T instance) where T : class { lock (types) { types[typeof(T)] = instance.GetType(); instances[typeof(T)] = instance; } }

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
}
