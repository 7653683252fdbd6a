/*
 * Backs the configuration dialog that edits the serial controller's handlers and handler mappings.
 * Port commands act on SelectedPort: configuration first registers the port in the Unity container
 * so the resolved port view can receive it, then opens a view chosen from the port's runtime type
 * name. Activation and deactivation are forwarded directly to the port. Adding a mapping registers
 * a fresh mapping object, shows an editor, and commits only on "Ok". Removal uses the pair held by
 * SelectedMapping. Every dialog uses the "ConfigDialog" host.
 */
using MaterialDesignThemes.Wpf;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.View;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Microsoft.Practices.Unity;
using Prism.Commands;
using Prism.Regions;
using System;
using System.Windows.Input;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
	public class SerialConfigurationViewModel : BaseViewModel
	{
		private readonly IUnityContainer _unityContainer;
		private readonly ISerialCommunicationController _serialCommunicationController;
		public ISerialCommunicationController SerialCommunicationController { get { return _serialCommunicationController; } }

		private ISerialHandler _selectedPort;
		public ISerialHandler SelectedPort
		{
			get { return _selectedPort; }
			set { SetProperty(ref _selectedPort, value); }
		}

		private IHandlerMapping _selectedMapping;
		public IHandlerMapping SelectedMapping
		{
			get { return _selectedMapping; }
			set { SetProperty(ref _selectedMapping, value); }
		}


		public SerialConfigurationViewModel(IUnityContainer unityContainer,
												ISerialCommunicationController serialCommunicationController,
												IRegionManager regionManager,
												IUserSession userSession,
												IMessageService messageService)
			: base(regionManager, userSession, messageService)
		{
			_unityContainer = unityContainer;
			_serialCommunicationController = serialCommunicationController;
		}

		/// <summary>
		/// Each read of a command property builds a new DelegateCommand.
		/// </summary>
		public ICommand ConfigureSerialPortCommand { get { return new DelegateCommand(ConfigureSerialPort); } }
		public ICommand ActivateSerialPortCommand { get { return new DelegateCommand(ActivateSerialPort); } }
		public ICommand DeactivateSerialPortCommand { get { return new DelegateCommand(DeactivateSerialPort); } }

		public ICommand AddMappingCommand { get { return new DelegateCommand(AddMapping); } }
		public ICommand RemoveMappingCommand { get { return new DelegateCommand(RemoveMapping); } }

		/// <summary>
		/// The checks run in order, so a type name containing both "Serial" and "PCAN" opens
		/// SerialPortView. A name matching none of the three opens nothing, although the port has
		/// already been registered.
		/// </summary>
		private async void ConfigureSerialPort()
		{
			_unityContainer.RegisterInstance(SelectedPort);

			string serialHandlerType = SelectedPort.GetType().Name;

			if (serialHandlerType.Contains("Serial"))
			{
				await DialogHost.Show(_unityContainer.Resolve<SerialPortView>(), "ConfigDialog");
			}
			else if (serialHandlerType.Contains("PCAN"))
			{
				await DialogHost.Show(_unityContainer.Resolve<PCANPortView>(), "ConfigDialog");
			}
			else if (serialHandlerType.Contains("Kvaser"))
			{
				await DialogHost.Show(_unityContainer.Resolve<KvaserPortView>(), "ConfigDialog");
			}
		}

		private void ActivateSerialPort()
		{
			SelectedPort.ActivatePort();
		}

		private void DeactivateSerialPort()
		{
			SelectedPort.DeactivatePort();
		}

		private async void AddMapping()
		{
			var mapping = SerialCommunicationController.NewHandlerMapping();
			// Registered before the view is resolved, so the mapping editor works on this new
			// object.
			_unityContainer.RegisterInstance(mapping);

			await DialogHost.Show(_unityContainer.Resolve<SerialMappingView>(), "ConfigDialog", mappingDialog_Closing);
		}

		/// <summary>
		/// Commits only on an "Ok" close, and only when the editor has filled in both the serial
		/// handler and the client handler.
		/// </summary>
		private void mappingDialog_Closing(object sender, DialogClosingEventArgs eventArgs)
		{
			if (eventArgs.Parameter.ToString() != "Ok")
			{
				return;
			}

			var mappingView = eventArgs.Session.Content as SerialMappingView;
			var viewModel = mappingView?.DataContext as SerialMappingViewModel;

			if (viewModel.Model.SerialHandler == null || viewModel.Model.ClientHandler == null)
			{
				return;
			}
			SerialCommunicationController.AddHandlerMapping(viewModel.Model.SerialHandler, viewModel.Model.ClientHandler);
		}

		private void RemoveMapping()
		{
			// Removes by the selected mapping's handler pair rather than by the mapping object
			// itself.
			SerialCommunicationController.RemoveHandlerMapping(SelectedMapping.SerialHandler, SelectedMapping.ClientHandler);
		}

	}
}
