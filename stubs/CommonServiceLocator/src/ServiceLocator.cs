// Stand-in for CommonServiceLocator 1.x (Microsoft.Practices.ServiceLocation), not served by any registry.
// Only the members the DSMPS parts call: the ambient locator set by the shell and GetInstance.
using System;

namespace Microsoft.Practices.ServiceLocation
{
    public interface IServiceLocator : IServiceProvider
    {
        object GetInstance(Type serviceType);

        TService GetInstance<TService>();
    }

    public delegate IServiceLocator ServiceLocatorProvider();

    public static class ServiceLocator
    {
        private static ServiceLocatorProvider _currentProvider;

        public static IServiceLocator Current
        {
            get
            {
                if (_currentProvider == null)
                {
                    throw new InvalidOperationException("ServiceLocationProvider must be set.");
                }
                return _currentProvider();
            }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            _currentProvider = newProvider;
        }
    }
}
