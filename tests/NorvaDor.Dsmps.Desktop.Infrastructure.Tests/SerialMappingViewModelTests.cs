using System;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.Desktop.Infrastructure;
using NorvaDor.Dsmps.Desktop.Infrastructure.ViewModel;
using NorvaDor.Dsmps.SerialCommunication;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using Prism.Events;
using Prism.Regions;
using Xunit;

namespace NorvaDor.Dsmps.Desktop.Infrastructure.Tests
{
    /// <summary>
    /// The mapping dialog's check against the controller, with a port listed from a temp folder.
    /// </summary>
    public class SerialMappingViewModelTests : IDisposable
    {
        private readonly string _folder;
        private readonly SerialCommunicationController _controller;

        public SerialMappingViewModelTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "dsmps-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            File.WriteAllText(Path.Combine(_folder, "ttyUSB0"), string.Empty);
            Environment.SetEnvironmentVariable("SERIAL_PORT_DIR", _folder);

            var container = new UnityContainer();
            var logger = new ApplicationLogger(TextWriter.Null);
            container.RegisterInstance<IEventAggregator>(new Prism.Events.EventAggregator());
            container.RegisterInstance<IApplicationLogger>(logger);
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));

            _controller = new SerialCommunicationController(new SynchronizationContext(), logger);
            _controller.InitController();
        }

        public void Dispose()
        {
            _controller.CloseController();
            Directory.Delete(_folder, true);
        }

        private SerialMappingViewModel NewMappingDialog()
        {
            return new SerialMappingViewModel(_controller.NewHandlerMapping(), _controller, new RegionManager(), new UserSession(), null);
        }

        [Fact]
        public void MappingIsAcceptedOnlyWhenCompleteAndNew()
        {
            var port = _controller.SerialHandlers.Single();
            var client = _controller.RegisterNewClientHandler("Device", (good, bad) => true, CRCValidation.Pid);

            var dialog = NewMappingDialog();
            dialog.Model.SerialHandler = port;
            Assert.False(dialog.Validation);
            dialog.Model.ClientHandler = client;
            Assert.True(dialog.Validation);
            Assert.Equal(string.Empty, dialog.ValidationError);

            _controller.AddHandlerMapping(dialog.Model.SerialHandler, dialog.Model.ClientHandler);

            var second = NewMappingDialog();
            second.Model.ClientHandler = client;
            second.Model.SerialHandler = port;
            Assert.False(second.Validation);
            Assert.Equal("Mapping serial port '" + port.Name + "' to client 'Device' already exists", second.ValidationError);
        }
    }
}
