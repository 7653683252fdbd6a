/*
 * Holds the handler picked in the selector dialog; the serial communication view model reads
 * SelectedSerialHandler when that dialog closes with "Ok". Every selection change also raises a
 * "PortSpeedList" change notification, so bindings to that name re-read.
 */
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
	public class SerialHandlerSelectorViewModel : BaseViewModel
	{
		private readonly ISerialCommunicationController _serialCommunicationController;
		public ISerialCommunicationController SerialCommunicationController { get { return _serialCommunicationController; } }
		private ISerialHandler _selectedSerialHandler;
		public ISerialHandler SelectedSerialHandler
		{
			get { return _selectedSerialHandler; }
			set
			{
				SetProperty(ref _selectedSerialHandler, value);
				RaisePropertyChanged("PortSpeedList");
			}
		}


		public SerialHandlerSelectorViewModel(ISerialCommunicationController serialCommunicationController,
												IRegionManager regionManager,
												IUserSession userSession,
												IMessageService messageService)
			: base(regionManager, userSession, messageService)
		{
			_serialCommunicationController = serialCommunicationController;
		}

	}
}
