/*
 * Backs the dialog for a SignalChannel status group, reusing the base dialog view model and adding
 * only a title chosen from the model's name.
 */
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using Microsoft.Practices.Unity;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels
{
    public class InputStatusGroupDialogViewModel : BaseDialogViewModel<SignalChannel>
    {
        public InputStatusGroupDialogViewModel(IUnityContainer unityContainer,
                                                IRegionManager regionManager,
                                                IUserSession userSession,
                                                IMessageService messageService)
            : base(unityContainer, regionManager, userSession, messageService)
        {
            // Set once at construction, so renaming Model afterwards leaves the title unchanged:
            // an empty name shows "Add status group", otherwise "Edit status group".
            Title = $"{(string.IsNullOrWhiteSpace(Model.Name) ? "Add" : "Edit")} status group";
        }
    }
}
