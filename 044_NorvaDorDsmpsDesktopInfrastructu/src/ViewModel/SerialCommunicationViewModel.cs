/*
 * Generic device-screen view model that registers a client handler with the serial controller,
 * feeds received messages into the model and a receive log, and sends what the model prepares.
 * Incoming batches reach MessageHandler, which sets the blinking signal, calls the firmware hook,
 * refreshes the model and appends to the log, limited with ClearAllButLast(100). Outgoing data
 * arrives two ways: MessageReadyForSending stages a protocol id and content until
 * SendMessageCommand runs, while SendMessage goes to the handler at once. Configuration events
 * refresh the enable state and port label. On load, the configuration dialog opens if the client
 * has no mapping.
 */
using MaterialDesignThemes.Wpf;
using NorvaDor.Dsmps.Desktop.Infrastructure.EventAggregator;
using NorvaDor.Dsmps.Desktop.Infrastructure.Model;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.UserControlComponent;
using NorvaDor.Dsmps.Desktop.Infrastructure.View;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
	public class SerialCommunicationViewModel<TModel> : BaseViewModel where TModel : ISerialCommunicationModel, INotifyPropertyChanged
	{
		protected IClientHandler ClientHandler { get; private set; }
		private readonly IDialogService _dialogService;
		private readonly IUnityContainer _unityContainer;
		/// <summary>
		/// Passed to ClearAllButLast after every batch of good messages.
		/// </summary>
		private const int MaxNumberOfMessagesInReceiverLog = 100;
		private readonly ISerialCommunicationController _serialCommunicationController;
		public ISerialCommunicationController SerialCommunicationController { get { return _serialCommunicationController; } }

		private TModel _model;
		private BlinkingSignal.StatusEnum _communicationSignal;
		private bool _enableSerialButtonState;
		private string _chooseSerialButtonName;
		private int? _protocolId;
		private int? _firmwareProtocolId;
		private List<Byte> _content;
		private SerialCommunicationReceiverLog _serialCommunicationReceiverLog;
		private string _firmwareVersion;

		public TModel Model
		{
			get { return _model; }
			set { SetProperty(ref _model, value); }
		}

		public BlinkingSignal.StatusEnum CommunicationSignal
		{
			get { return _communicationSignal; }
			set { SetProperty(ref _communicationSignal, value); }
		}

		public bool EnableSerialButtonState
		{
			get { return _enableSerialButtonState; }
			set { SetProperty(ref _enableSerialButtonState, value); }
		}


		public string ChooseSerialButtonName
		{
			get { return _chooseSerialButtonName; }
			set { SetProperty(ref _chooseSerialButtonName, value); }
		}

		public int? ProtocolId
		{
			get { return _protocolId; }
			set { SetProperty(ref _protocolId, value); }
		}

		public int? FirmwareProtocolId
		{
			get { return _firmwareProtocolId; }
			set { SetProperty(ref _firmwareProtocolId, value); }
		}

		public List<Byte> Content
		{
			get { return _content; }
			set { SetProperty(ref _content, value); }
		}


		public SerialCommunicationReceiverLog SerialCommunicationReceiverLog
		{
			get { return _serialCommunicationReceiverLog; }
			set { SetProperty(ref _serialCommunicationReceiverLog, value); }
		}

		public string FirmwareVersion
		{
			get { return _firmwareVersion; }
			set { SetProperty(ref _firmwareVersion, value); }
		}



		public SerialCommunicationViewModel(IUserSession userSession,
												IRegionManager regionManager,
												IMessageService messageService,
												IDialogService dialogService,
												TModel model)
			: base(regionManager, userSession, messageService)
		{
			_dialogService = dialogService;
			// These come from the service locator rather than the constructor parameters, so that
			// locator must be set up before this view model is built.
			_unityContainer = ServiceLocator.Current.GetInstance<IUnityContainer>();
			_serialCommunicationController = ServiceLocator.Current.GetInstance<ISerialCommunicationController>();

			// Each screen owns its own log; it is shared with the log dialog only through the
			// container registration in ShowSerialCommunicationLog.
			SerialCommunicationReceiverLog = new SerialCommunicationReceiverLog();
			Model = model;
			// Must come after Model is set, because GetClientHandler reads
			// Model.GetModelDescription(). Since it is virtual, a subclass override runs here,
			// before the subclass constructor body has run.
			ClientHandler = GetClientHandler();
			// Subscribes to the constructor argument, which is the same object as Model at this
			// point; a later Model assignment does not move these subscriptions.
			Model.MessageReadyForSending += model_MessageReadyForSending;
			Model.SendMessage += Model_SendMessage;
			InitCommands();

			SetDefaultSerialButtonName();
			EnableSerialButtonState = false;

			ProtocolId = null;
			Content = null;

			Loaded += viewmodel_Loaded;
			EventAggregator.GetEvent<SerialConfigurationEvent>().Subscribe(OnSerialConfigurationEvent);
		}


		protected virtual IClientHandler GetClientHandler()
		{
			return SerialCommunicationController.RegisterNewClientHandler(Model.GetModelDescription(), MessageHandler, CRCValidation.Pid);
		}

		protected virtual void SetDefaultSerialButtonName()
		{
			ChooseSerialButtonName = "COM ?";
		}

		/// <summary>
		/// The event type is ignored: any configuration change re-reads the enable flag and labels
		/// the button with the first handler mapped to this client. With no mapping, the label
		/// falls back to the default "COM ?".
		/// </summary>
		private void OnSerialConfigurationEvent(SerialConfigurationEventType type)
		{
			EnableSerialButtonState = SerialCommunicationController.IsCommunicationEnabledForClient(ClientHandler);
			var s = SerialCommunicationController.GetSerialHandlersForClient(ClientHandler).FirstOrDefault();

			if (s != null)
			{
				ChooseSerialButtonName = s.PortName;
			}
			else
			{
				SetDefaultSerialButtonName();
			}
		}

		/// <summary>
		/// Publishes the title suffix on every load, e.g. " - " plus the model description, but
		/// opens the configuration dialog in "RootDialog" only while the client is unmapped.
		/// </summary>
		protected virtual async void viewmodel_Loaded(object s, EventArgs e)
		{
			EventAggregator.GetEvent<SetTitleEvent>().Publish(" - " + Model.GetModelDescription());
			if (ClientHandler.IsMapped)
			{
				return;
			}

			await DialogHost.Show(ServiceLocator.Current.GetInstance<ISerialConfigurationView>(), "RootDialog");
		}

		protected static string deploymentKey()
		{
			return "YOUR_DEPLOYMENT_KEY";
		}

		/// <summary>
		/// Returns true on every path. With no good messages the signal shows Error if any bad-CRC
		/// message arrived, otherwise Off. If any good message arrived the signal is On and bad-CRC
		/// messages are ignored.
		/// </summary>
		public bool MessageHandler(List<ISerialMessage> goodCrcMessages, List<ISerialMessage> badCrcMessages = null)
		{
			if (goodCrcMessages == null || !goodCrcMessages.Any())
			{
				if (badCrcMessages != null && badCrcMessages.Any())
				{
					CommunicationSignal = BlinkingSignal.StatusEnum.Error;
				}
				else
				{
					CommunicationSignal = BlinkingSignal.StatusEnum.Off;
				}
				return true;
			}

			CommunicationSignal = BlinkingSignal.StatusEnum.On;

			// The firmware hook runs before Model.Refresh, so an override sees the batch before
			// the model does.
			ExtractFirmaware(goodCrcMessages);
			Model.Refresh(goodCrcMessages);
			// Appends each good message's content in arrival order, then applies the 100-message
			// cap.
			goodCrcMessages.ForEach(m => SerialCommunicationReceiverLog.ReceivingLog.Add(m.Content));
			SerialCommunicationReceiverLog.ClearAllButLast(MaxNumberOfMessagesInReceiverLog);
			return true;
		}

		/// <summary>
		/// Empty by default; subclasses override it to read firmware data from each good batch.
		/// </summary>
		public virtual void ExtractFirmaware(List<ISerialMessage> messages)
		{
		}

		/// <summary>
		/// Only stages the values; nothing is transmitted until SendMessageCommand runs.
		/// </summary>
		private void model_MessageReadyForSending(object sender, MessageSendingArgs e)
		{
			ProtocolId = e.ProtocolId;
			Content = e.Content;
		}

		/// <summary>
		/// Sends immediately and bypasses the staged ProtocolId and Content.
		/// </summary>
		private void Model_SendMessage(object sender, ContentSendingArgs e)
		{
			ClientHandler.SendMessage(e.Content);
		}

		#region commands
		public RelayCommand SendMessageCommand { get; set; }
		public RelayCommand<MessageInputElementBase> EditRatioOnInputElementCommand { get; set; }
		public RelayCommand<MessageInputElementBase> EditOffsetOnInputElementCommand { get; set; }
		public RelayCommand<MessageOutputElementBase> EditRatioOnOutputElementCommand { get; set; }
		public RelayCommand ShowSerialCommunicationLogCommand { get; set; }
		public RelayCommand ChooseSerialHandlerCommand { get; set; }
		public RelayCommand<string> EnableCommunicationCommand { get; set; }

		#endregion commands
		#region command implemention

		private void InitCommands()
		{
			SendMessageCommand = new RelayCommand(SendMessage);
			EditRatioOnInputElementCommand = new RelayCommand<MessageInputElementBase>(param => EditRatioOnInputElement(param));
			EditOffsetOnInputElementCommand = new RelayCommand<MessageInputElementBase>(param => EditOffsetOnInputElement(param));
			EditRatioOnOutputElementCommand = new RelayCommand<MessageOutputElementBase>(param => EditRatioOnOutputElement(param));
			ShowSerialCommunicationLogCommand = new RelayCommand(ShowSerialCommunicationLog);
			ChooseSerialHandlerCommand = new RelayCommand(ChooseSerialHandler);
			EnableCommunicationCommand = new RelayCommand<string>(EnableCommunication);
		}

		private void SendMessage()
		{
			// Both staged values are required, and an empty content list counts as nothing to
			// send.
			if (ProtocolId == null || Content == null || !Content.Any())
			{
				return;
			}
			ClientHandler.SendMessage((int)ProtocolId, Content);
			// Clearing after the send means a second press does nothing until the model stages a
			// new message.
			ProtocolId = null;
			Content = null;
		}

		private async void EditRatioOnInputElement(MessageInputElementBase element)
		{
			// The dialog is prefilled with the current ratio. Cancelled or non-numeric input fails
			// TryParse and leaves the element unchanged.
			string input = await _dialogService.ShowInputValueDialog("Enter new ratio", element.Ratio.ToString(), "Ok", "Cancel");
			if (!double.TryParse(input, out double newRatio))
			{
				return;
			}
			element.Ratio = newRatio;
		}

		private async void EditOffsetOnInputElement(MessageInputElementBase element)
		{
			string input = await _dialogService.ShowInputValueDialog("Enter new offset", element.Offset.ToString(), "Ok", "Cancel");
			if (!double.TryParse(input, out double newOffset))
			{
				return;
			}
			element.Offset = newOffset;
		}

		private async void EditRatioOnOutputElement(MessageOutputElementBase element)
		{
			string input = await _dialogService.ShowInputValueDialog("Enter new scaling factor", element.Ratio.ToString(), "Ok", "Cancel");
			if (!double.TryParse(input, out double newFactor))
			{
				return;
			}
			element.Ratio = newFactor;
		}

		private async void ShowSerialCommunicationLog()
		{
			// Registers this screen's log under the name the log view model resolves, right before
			// resolving the view that needs it.
			_unityContainer.RegisterInstance("SerialCommunicationReceiverLog", SerialCommunicationReceiverLog);
			await DialogHost.Show(_unityContainer.Resolve<SerialCommunicationLogView>(), "RootDialog");
		}

		private async void ChooseSerialHandler()
		{
			await DialogHost.Show(_unityContainer.Resolve<SerialHandlerSelectorView>(), "RootDialog", SelectorDialog_Opening, SelectorDialog_Closing);
		}

		protected virtual void SelectorDialog_Opening(object sender, DialogOpenedEventArgs eventArgs)
		{
		}

		/// <summary>
		/// Runs on every close but acts only when the close parameter is "Ok" and a handler was
		/// chosen. The client's existing mapping is removed before the new one is added, so the
		/// client ends up mapped to only the selected handler.
		/// </summary>
		protected virtual void SelectorDialog_Closing(object sender, DialogClosingEventArgs eventArgs)
		{
			if (eventArgs.Parameter.ToString() != "Ok")
			{
				return;
			}
			var view = eventArgs.Session.Content as SerialHandlerSelectorView;
			var viewModel = view?.DataContext as SerialHandlerSelectorViewModel;
			if (viewModel.SelectedSerialHandler == null)
			{
				return;
			}

			SerialCommunicationController.RemoveHandlerMappingForClient(ClientHandler);
			SerialCommunicationController.AddHandlerMapping(viewModel.SelectedSerialHandler, ClientHandler);
			ChooseSerialButtonName = viewModel.SelectedSerialHandler.PortName;
		}

		/// <summary>
		/// Only the string "e" enables communication; any other value, including null, disables it.
		/// </summary>
		private void EnableCommunication(string enabled)
		{
			SerialCommunicationController.EnableCommunicationForClient(ClientHandler, enabled == "e");
		}
		#endregion command implemention
	}
}
