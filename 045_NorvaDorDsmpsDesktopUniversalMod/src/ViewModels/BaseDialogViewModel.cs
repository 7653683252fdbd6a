using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
using Microsoft.Practices.Unity;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels
{
    /// <summary>
    /// Base of the module's edit dialogs: the model is the instance the opener registered in the container (a new
    /// one when it registered none) and Title is the dialog's heading.
    /// </summary>
    public class BaseDialogViewModel<T> : BaseViewModel
    {
        private T _model;
        private string _title;

        public BaseDialogViewModel(IUnityContainer unityContainer,
                                        IRegionManager regionManager,
                                        IUserSession userSession,
                                        IMessageService messageService)
            : base(regionManager, userSession, messageService)
        {
            Model = unityContainer.Resolve<T>();
        }

        public T Model
        {
            get { return _model; }
            set { SetProperty(ref _model, value); }
        }

        public string Title
        {
            get { return _title; }
            set { SetProperty(ref _title, value); }
        }
    }
}
