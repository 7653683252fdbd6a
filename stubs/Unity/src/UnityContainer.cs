// Stand-in for Unity 4 (Microsoft.Practices.Unity), not served by any registry. The served Unity 5 container
// (namespace Unity) does the registering and constructor injection; this layer gives it the Unity 4 names the
// DSMPS parts call, and the service-locator adapter the shell sets.
using System;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : IDisposable
    {
        IUnityContainer RegisterType(Type from, Type to, string name);

        IUnityContainer RegisterInstance(Type t, string name, object instance);

        object Resolve(Type t, string name);

        IEnumerable<object> ResolveAll(Type t);
    }

    public class UnityContainer : IUnityContainer
    {
        private readonly global::Unity.IUnityContainer _container = new global::Unity.UnityContainer();

        public UnityContainer()
        {
            // Classes that ask for the Unity 4 container get this one.
            global::Unity.UnityContainerExtensions.RegisterInstance<IUnityContainer>(_container, this);
        }

        public IUnityContainer RegisterType(Type from, Type to, string name)
        {
            global::Unity.UnityContainerExtensions.RegisterType(_container, from, to, name);
            return this;
        }

        public IUnityContainer RegisterInstance(Type t, string name, object instance)
        {
            global::Unity.UnityContainerExtensions.RegisterInstance(_container, t, name, instance);
            return this;
        }

        public object Resolve(Type t, string name)
        {
            return _container.Resolve(t, name);
        }

        public IEnumerable<object> ResolveAll(Type t)
        {
            return global::Unity.UnityContainerExtensions.ResolveAll(_container, t);
        }

        public void Dispose()
        {
            _container.Dispose();
        }
    }

    public static class UnityContainerExtensions
    {
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container) where TTo : TFrom
        {
            return container.RegisterType(typeof(TFrom), typeof(TTo), null);
        }

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, TInterface instance)
        {
            return container.RegisterInstance(typeof(TInterface), null, instance);
        }

        public static IUnityContainer RegisterInstance<TInterface>(this IUnityContainer container, string name, TInterface instance)
        {
            return container.RegisterInstance(typeof(TInterface), name, instance);
        }

        public static T Resolve<T>(this IUnityContainer container)
        {
            return (T)container.Resolve(typeof(T), null);
        }

        public static T Resolve<T>(this IUnityContainer container, string name)
        {
            return (T)container.Resolve(typeof(T), name);
        }
    }

    /// <summary>
    /// Serves ServiceLocator.Current from a Unity container.
    /// </summary>
    public class UnityServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocator(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType);
        }
    }
}
