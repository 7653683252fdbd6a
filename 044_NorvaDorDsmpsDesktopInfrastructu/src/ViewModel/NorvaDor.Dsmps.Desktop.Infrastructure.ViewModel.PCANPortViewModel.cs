/*
 * Exposes the injected serial handler as Model for the PCAN port view and hands the remaining
 * services to BaseViewModel.
 */
namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel {
    using NorvaDor.Dsmps.SerialCommunication.Contract;
    using Prism.Regions;
    using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
    
    public class PCANPortViewModel : BaseViewModel {
        
        public ISerialHandler Model {
            get;
            set;
        }
        
        public PCANPortViewModel(ISerialHandler pcanHandler, IRegionManager regionManager, IUserSession userSession, IMessageService messageService) : 
                base(regionManager, userSession, messageService) {
            // Stored as given; no null check is made here.
            this.Model = pcanHandler;
        }
    }
}
