/*
 * Exposes one serial handler as Model for binding and passes the region manager, user session and
 * message service straight to BaseViewModel.
 */
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
    public class SerialPortViewModel : BaseViewModel
    {        
        public ISerialHandler Model { get; set; }

        public SerialPortViewModel(ISerialHandler serialHandler, IRegionManager regionManager, IUserSession userSession, IMessageService messageService) : base(regionManager, userSession, messageService)
        {
            Model = serialHandler;
        }
    }
}
