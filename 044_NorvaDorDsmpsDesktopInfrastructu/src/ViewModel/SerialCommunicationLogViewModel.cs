/*
 * Backs the receive-log dialog by resolving, under the name "SerialCommunicationReceiverLog", the
 * same log object that the serial communication view model registers before it opens this dialog.
 * As a result, clearing or freezing here acts on the live log that the message handler keeps
 * filling. Commands clear the log, copy its flattened text to the clipboard, and toggle whether
 * the flattened text keeps refreshing. The freeze button's label doubles as the toggle state.
 */
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Model;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using Microsoft.Practices.Unity;
using Prism.Regions;
using System.Windows;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel
{
	public class SerialCommunicationLogViewModel : BaseViewModel
	{
		private readonly IUnityContainer _unityContainer;
		private SerialCommunicationReceiverLog _model;
		private string _freezeButtonContent;

		public SerialCommunicationReceiverLog Model
		{
			get { return _model; }
			private set { SetProperty(ref _model, value); }
		}

		public string FreezeButtonContent
		{
			get { return _freezeButtonContent; }
			private set { SetProperty(ref _freezeButtonContent, value); }
		}


		public SerialCommunicationLogViewModel(IUnityContainer unityContainer, IRegionManager regionManager, IUserSession userSession, IMessageService messageService)
			: base(regionManager, userSession, messageService)
		{
			_unityContainer = unityContainer;
			FreezeButtonContent = "Freeze";
			// The named registration has to exist before this view model is resolved;
			// ShowSerialCommunicationLog registers it just before resolving the log view.
			Model = _unityContainer.Resolve<SerialCommunicationReceiverLog>("SerialCommunicationReceiverLog");
			InitCommands();
		}
		#region commands

		public RelayCommand ClearReceivingLogCommand { get; set; }
		public RelayCommand CopyToClipboardReceivingLogCommand { get; set; }
		public RelayCommand FreezeReceivingLogCommand { get; set; }

		#endregion commands
		#region command implemention

		private void InitCommands()
		{
			ClearReceivingLogCommand = new RelayCommand(ClearReceivingLog);
			CopyToClipboardReceivingLogCommand = new RelayCommand(CopyToClipboardReceivingLog);
			FreezeReceivingLogCommand = new RelayCommand(FreezeReceivingLog);
		}

		private void ClearReceivingLog()
		{
			Model.ReceivingLog.Clear();
		}

		private void CopyToClipboardReceivingLog()
		{
			// Copies ReceivingLogFlatten, so while the log is frozen the clipboard gets the text
			// as it stood at the moment of freezing.
			Clipboard.SetText(Model.ReceivingLogFlatten);
		}

		/// <summary>
		/// The label is the only state: "Freeze" means refresh is on, so a press shows "Unfreeze"
		/// and turns refresh off, and the next press restores both. Renaming either string breaks
		/// this comparison.
		/// </summary>
		private void FreezeReceivingLog()
		{
			if (FreezeButtonContent == "Freeze")
			{
				FreezeButtonContent = "Unfreeze";
				Model.FlattenLogRefreshEnabled = false;
			}
			else
			{
				FreezeButtonContent = "Freeze";
				Model.FlattenLogRefreshEnabled = true;
			}
		}
		#endregion command implemention
	}
}
