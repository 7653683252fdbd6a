/*
 * A Prism module that, when initialized, registers the MainView type with the region named
 * MainRegion. The region manager and the Unity container are supplied through the constructor and
 * kept in fields.
 */
using Microsoft.Practices.Unity;
using Prism.Modularity;
using Prism.Regions;
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.UniversalModule.Views;

namespace NorvaDor.Dsmps.Desktop.UniversalModule
{
    [Module(ModuleName = "Universal Module")]
    public class UniversalModule : IModule
    {
        private readonly IRegionManager _regionManager;
        private readonly IUnityContainer _container;

        public UniversalModule(IRegionManager regionManager, IUnityContainer container)
        {
            this._regionManager = regionManager;
            this._container = container;
        }

        public void Initialize()
        {
            // Registration is by type, so Prism creates the view instance later rather than this
            // call.
            _regionManager.RegisterViewWithRegion("MainRegion", typeof(MainView));
        }
    }
}
