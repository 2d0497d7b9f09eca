// Stand-in for Prism.Core's Prism.Ioc and Prism.Unity.Forms' container extension (not served here): the registry and
// provider the app sees, carried out by the real Unity container.
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Ioc
{
    public interface IContainerRegistry
    {
        /// <summary>A new TTo each time TFrom is asked for.</summary>
        IContainerRegistry Register(Type from, Type to);

        /// <summary>As Register, under a name (a page registered for navigation is an object under its name).</summary>
        IContainerRegistry Register(Type from, Type to, string name);

        /// <summary>One TTo, made on the first ask, for every ask of TFrom.</summary>
        IContainerRegistry RegisterSingleton(Type from, Type to);

        IContainerRegistry RegisterInstance(Type type, object instance);
    }

    public interface IContainerProvider
    {
        object Resolve(Type type);
    }

    /// <summary>Both sides of one container, with what navigation needs besides.</summary>
    internal interface IContainerExtension : IContainerRegistry, IContainerProvider
    {
        /// <summary>The view model type of each navigation name that has one.</summary>
        IDictionary<string, Type> ViewModelTypes { get; }

        bool IsRegistered(Type type, string name = null);

        object Resolve(Type type, string name);

        /// <summary>Resolves type, handing the given instances to every dependency of their types.</summary>
        object Resolve(Type type, params (Type Type, object Instance)[] parameters);
    }

    public static class ContainerExtensions
    {
        public static IContainerRegistry Register<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.Register(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterSingleton<TFrom, TTo>(this IContainerRegistry containerRegistry) where TTo : TFrom
        {
            return containerRegistry.RegisterSingleton(typeof(TFrom), typeof(TTo));
        }

        public static IContainerRegistry RegisterInstance<T>(this IContainerRegistry containerRegistry, T instance)
        {
            return containerRegistry.RegisterInstance(typeof(T), instance);
        }

        /// <summary>Makes the page navigable under name (default: the page class's name) with no view model.</summary>
        public static void RegisterForNavigation<TView>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
        {
            RegisterForNavigation(containerRegistry, typeof(TView), null, name);
        }

        /// <summary>Makes the page navigable under name (default: the page class's name); navigating to it makes a
        /// TViewModel its binding context.</summary>
        public static void RegisterForNavigation<TView, TViewModel>(this IContainerRegistry containerRegistry, string name = null)
            where TView : Page
        {
            RegisterForNavigation(containerRegistry, typeof(TView), typeof(TViewModel), name);
        }

        private static void RegisterForNavigation(IContainerRegistry containerRegistry, Type viewType, Type viewModelType, string name)
        {
            name = string.IsNullOrEmpty(name) ? viewType.Name : name;
            containerRegistry.Register(typeof(object), viewType, name);
            if (containerRegistry is IContainerExtension extension)
            {
                extension.ViewModelTypes.Remove(name);
                if (viewModelType != null)
                {
                    extension.ViewModelTypes.Add(name, viewModelType);
                }
            }
        }

        public static T Resolve<T>(this IContainerProvider containerProvider)
        {
            return (T)containerProvider.Resolve(typeof(T));
        }
    }
}

namespace Prism.Unity
{
    using Prism.Ioc;

    internal sealed class UnityContainerExtension : IContainerExtension
    {
        public UnityContainerExtension(IUnityContainer container)
        {
            Instance = container;
        }

        public IUnityContainer Instance { get; }

        public IDictionary<string, Type> ViewModelTypes { get; } = new Dictionary<string, Type>();

        public IContainerRegistry Register(Type from, Type to)
        {
            Instance.RegisterType(from, to);
            return this;
        }

        public IContainerRegistry Register(Type from, Type to, string name)
        {
            Instance.RegisterType(from, to, name);
            return this;
        }

        public IContainerRegistry RegisterSingleton(Type from, Type to)
        {
            Instance.RegisterSingleton(from, to);
            return this;
        }

        public IContainerRegistry RegisterInstance(Type type, object instance)
        {
            Instance.RegisterInstance(type, instance, new ContainerControlledLifetimeManager());
            return this;
        }

        public bool IsRegistered(Type type, string name = null)
        {
            return Instance.IsRegistered(type, name);
        }

        public object Resolve(Type type)
        {
            return Instance.Resolve(type);
        }

        public object Resolve(Type type, string name)
        {
            return Instance.Resolve(type, name);
        }

        public object Resolve(Type type, params (Type Type, object Instance)[] parameters)
        {
            var overrides = parameters.Select(p => (ResolverOverride)new DependencyOverride(p.Type, p.Instance)).ToArray();
            return Instance.Resolve(type, overrides);
        }
    }
}
