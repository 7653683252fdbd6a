/*
 * Wraps the injected serial handler as Model for the Kvaser port view, passing the shared services
 * to BaseViewModel.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel {
    using NorvaDor.Dsmps.SerialCommunication.Contract;
    using Prism.Regions;
    using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
    
    public class KvaserPortViewModel : BaseViewModel {
        
        public ISerialHandler Model {
            get;
            set;
        }
        
        public KvaserPortViewModel(ISerialHandler kvaserHandler, IRegionManager regionManager, IUserSession userSession, IMessageService messageService) : 
                base(regionManager, userSession, messageService) {
            // Model has a public setter, so the handler can be replaced later.
            this.Model = kvaserHandler;
        }
    }
}
