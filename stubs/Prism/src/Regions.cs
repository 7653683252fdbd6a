// Stand-in for Prism 6 (not served by any registry): regions as named lists of views with an active subset,
// held by the region manager; navigation-aware view models. Only what the DSMPS parts and their shell call.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Practices.ServiceLocation;

namespace Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public interface IRegionCollection : IEnumerable<IRegion>
    {
        IRegion this[string regionName] { get; }

        void Add(IRegion region);
    }

    public interface IRegion
    {
        string Name { get; set; }

        IEnumerable<object> Views { get; }

        void Add(object view);

        void Activate(object view);

        void Deactivate(object view);
    }

    public interface INavigationAware
    {
        void OnNavigatedTo(NavigationContext navigationContext);

        bool IsNavigationTarget(NavigationContext navigationContext);

        void OnNavigatedFrom(NavigationContext navigationContext);
    }

    public class NavigationContext
    {
        public NavigationContext(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; private set; }
    }

    public class Region : IRegion
    {
        private readonly List<object> _views = new List<object>();
        private readonly List<object> _activeViews = new List<object>();

        public string Name { get; set; }

        public IEnumerable<object> Views => _views.ToArray();

        public void Add(object view)
        {
            _views.Add(view);
        }

        public void Activate(object view)
        {
            if (!_views.Contains(view))
            {
                throw new ArgumentException("The view is not in the region " + Name);
            }
            if (!_activeViews.Contains(view))
            {
                _activeViews.Add(view);
            }
        }

        public void Deactivate(object view)
        {
            _activeViews.Remove(view);
        }
    }

    public static class RegionManagerExtensions
    {
        /// <summary>
        /// Creates the view through the service locator and adds it to the region, which the shell has created
        /// before the modules are initialised.
        /// </summary>
        public static IRegionManager RegisterViewWithRegion(this IRegionManager regionManager, string regionName, Type viewType)
        {
            regionManager.Regions[regionName].Add(ServiceLocator.Current.GetInstance(viewType));
            return regionManager;
        }
    }

    public class RegionManager : IRegionManager
    {
        private readonly RegionCollection _regions = new RegionCollection();
        public IRegionCollection Regions => _regions;

        private class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> _byName = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    if (!_byName.TryGetValue(regionName, out var region))
                    {
                        throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");
                    }
                    return region;
                }
            }

            public void Add(IRegion region)
            {
                _byName.Add(region.Name, region);
            }

            public IEnumerator<IRegion> GetEnumerator()
            {
                return _byName.Values.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}
