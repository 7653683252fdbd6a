using System.Threading;
using System.Windows;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using NorvaDor.Dsmps.Common.Assembly;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.Services;
using NorvaDor.Dsmps.Desktop.Infrastructure.View;
using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
using NorvaDor.Dsmps.SerialCommunication;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Prism.Events;
using Prism.Regions;

namespace NorvaDor.Dsmps.Desktop
{
    /// <summary>
    /// Start of the DSMPS desktop: the container with the infrastructure services, dialogs and the serial
    /// communication controller behind the service locator, the regions the view models use, and the shell window.
    /// </summary>
    public partial class App : Application
    {
        private SerialCommunicationController _serialCommunicationController;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new UnityContainer();
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));

            var logger = new ApplicationLogger();
            container.RegisterInstance<IApplicationLogger>(logger);
            container.RegisterInstance<IEventAggregator>(new EventAggregator());
            var regionManager = new RegionManager();
            regionManager.Regions.Add(new Region { Name = "MainRegion" });
            regionManager.Regions.Add(new Region { Name = "StatusRegion" });
            container.RegisterInstance<IRegionManager>(regionManager);
            container.RegisterInstance<IUserSession>(new UserSession());
            container.RegisterInstance<IAssemblyInfoReader>(new AssemblyInfoReader());

            container.RegisterType<IMessageService, MessageService>();
            container.RegisterType<IDialogService, DialogService>();
            container.RegisterType<ISystemInfoService, SystemInfoService>();
            container.RegisterType<IConfirmationDialogView, ConfirmationDialogView>();
            container.RegisterType<IConfirmationDialogViewModel, ConfirmationDialogViewModel>();
            container.RegisterType<IExceptionDialogView, ExceptionDialogView>();
            container.RegisterType<IExceptionDialogViewModel, ExceptionDialogViewModel>();
            container.RegisterType<IInputValueDialogView, InputValueDialogView>();
            container.RegisterType<IInputValueDialogViewModel, InputValueDialogViewModel>();
            container.RegisterType<ISerialConfigurationView, SerialConfigurationView>();

            _serialCommunicationController = new SerialCommunicationController(SynchronizationContext.Current, logger);
            container.RegisterInstance<ISerialCommunicationController>(_serialCommunicationController);
            _serialCommunicationController.InitController();

            // The module registers its main view in "MainRegion"; the shell shows it.
            container.Resolve<UniversalModule.UniversalModule>().Initialize();

            MainWindow = container.Resolve<ShellWindow>();
            MainWindow.Show();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            _serialCommunicationController?.CloseController();
            base.OnExit(e);
        }
    }
}
