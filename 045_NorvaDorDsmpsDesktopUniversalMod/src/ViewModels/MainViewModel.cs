using System;
using System.IO;
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
using NorvaDor.Dsmps.Desktop.UniversalModule.Models;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop.UniversalModule.ViewModels
{
    /// <summary>
    /// The module's main screen: the device model fed by the serial controller through the base class, the
    /// monitoring chart's clear request and its screenshot. Start loads the module description file named by
    /// ModuleFilePath.
    /// </summary>
    public class MainViewModel : SerialCommunicationViewModel<UniversalModel>
    {
        public MainViewModel(IUserSession userSession,
                             IRegionManager regionManager,
                             IMessageService messageService,
                             IDialogService dialogService,
                             UniversalModel model)
            : base(userSession, regionManager, messageService, dialogService, model)
        {
            ClearMonitoringCommand = new RelayCommand(() => ClearMonitoringEvent?.Invoke(this, EventArgs.Empty));
        }

        public event EventHandler ClearMonitoringEvent;

        /// <summary>
        /// Set by the view: the monitoring chart as a base64 JPEG image (empty when it can't be taken).
        /// </summary>
        public Func<string> TakeScreenshotMonitoringCallback { get; set; }

        public RelayCommand ClearMonitoringCommand { get; set; }

        /// <summary>
        /// The module description file; a relative path is taken from the program's folder.
        /// </summary>
        public string ModuleFilePath { get; set; } = "Module.xml";

        /// <summary>
        /// Loads the module description, when the file is there, into the model.
        /// </summary>
        public void Start()
        {
            var path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ModuleFilePath);
            if (File.Exists(path))
                Model.Load(UniversalModel.ReadModule(path));
        }
    }
}
