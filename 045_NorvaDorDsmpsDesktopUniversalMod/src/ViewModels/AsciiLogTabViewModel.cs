using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels
{
    /// <summary>
    /// The ASCII log shown in one tab; the tab sets the log after it is created.
    /// </summary>
    public class AsciiLogTabViewModel : BaseViewModel
    {
        private AsciiLog _model;

        public AsciiLogTabViewModel(IRegionManager regionManager, IUserSession userSession, IMessageService messageService)
            : base(regionManager, userSession, messageService)
        {
        }

        public AsciiLog Model
        {
            get { return _model; }
            set { SetProperty(ref _model, value); }
        }
    }
}
