using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels
{
    /// <summary>
    /// View model of the ManageOutputElementsDialog; what the dialog edits belongs to the module's main view model (MainViewModel).
    /// </summary>
    public class ManageOutputElementsDialogViewModel : BaseViewModel
    {
        public ManageOutputElementsDialogViewModel(IRegionManager regionManager, IUserSession userSession, IMessageService messageService)
            : base(regionManager, userSession, messageService)
        {
        }
    }
}
