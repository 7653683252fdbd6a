using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DsmpsSerialDevice;
using Microsoft.Practices.ServiceLocation;
using Microsoft.Practices.Unity;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.SerialCommunication;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using Prism.Events;
using Xunit;

namespace NorvaDor.Dsmps.SerialCommunication.Tests
{
    /// <summary>
    /// The controller as the shell runs it: event aggregator behind the service locator, ports listed from a temp
    /// folder (SERIAL_PORT_DIR) where the device stand-in links its pseudo-terminal.
    /// </summary>
    public class SerialCommunicationControllerTests : IDisposable
    {
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(5);

        /// <summary>
        /// Plays the shell's UI context: posted work runs on a pool thread with this context as the current one.
        /// </summary>
        private class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                base.Post(s =>
                {
                    SetSynchronizationContext(this);
                    try
                    {
                        d(s);
                    }
                    finally
                    {
                        SetSynchronizationContext(null);
                    }
                }, state);
            }
        }

        private readonly UiContext _uiContext = new UiContext();

        private readonly string _folder;
        private readonly SerialDeviceStandIn _device;
        private readonly SerialCommunicationController _controller;
        private readonly BlockingCollection<SerialConfigurationEventType> _events = new BlockingCollection<SerialConfigurationEventType>();
        private readonly BlockingCollection<Tuple<List<ISerialMessage>, List<ISerialMessage>>> _received =
            new BlockingCollection<Tuple<List<ISerialMessage>, List<ISerialMessage>>>();

        public SerialCommunicationControllerTests()
        {
            _folder = Path.Combine(Path.GetTempPath(), "dsmps-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_folder);
            Environment.SetEnvironmentVariable("SERIAL_PORT_DIR", _folder);

            var container = new UnityContainer();
            var eventAggregator = new EventAggregator();
            container.RegisterInstance<IEventAggregator>(eventAggregator);
            ServiceLocator.SetLocatorProvider(() => new UnityServiceLocator(container));
            eventAggregator.GetEvent<SerialConfigurationEvent>().Subscribe(_events.Add);

            _device = new SerialDeviceStandIn(Path.Combine(_folder, "ttyUSB0"));
            _device.Start();
            _controller = new SerialCommunicationController(_uiContext, new ApplicationLogger(TextWriter.Null));
            _controller.InitController();
        }

        public void Dispose()
        {
            _controller.CloseController();
            _device.Dispose();
            Directory.Delete(_folder, true);
        }

        private bool Handler(List<ISerialMessage> good, List<ISerialMessage> bad)
        {
            _received.Add(Tuple.Create(good, bad));
            return true;
        }

        private IClientHandler ConnectClient(CRCValidation crc)
        {
            var client = _controller.RegisterNewClientHandler("Test device", Handler, crc);
            _controller.AddHandlerMapping(_controller.SerialHandlers.Single(), client);
            _controller.EnableCommunicationForClient(client, true);
            return client;
        }

        private Tuple<List<ISerialMessage>, List<ISerialMessage>> NextReceived()
        {
            Assert.True(_received.TryTake(out var batch, Timeout), "no answer from the device");
            return batch;
        }

        [Fact]
        public void CommandGetsFramedAnswerWithGoodCrcAndEventsArePublished()
        {
            var client = ConnectClient(CRCValidation.Pid);

            client.SendMessage(0x81, new List<byte> { 0x01, 0x02, 0x03 });

            var batch = NextReceived();
            var answer = Assert.Single(batch.Item1);
            Assert.Empty(batch.Item2);
            Assert.Equal(0x81, answer.ProtocolId);
            Assert.Equal(new byte[] { 0x01, 0x02, 0x03 }, answer.Content);
            Assert.Equal(new byte[] { 0x81, 0x03, 0x01, 0x02, 0x03 }, answer.GetAsByteArray());
            Assert.Equal(1, _device.FramesReceived);
            Assert.True(client.IsMapped);
            Assert.True(_controller.IsCommunicationEnabledForClient(client));
            Assert.Equal(new[]
            {
                SerialConfigurationEventType.CommunicationHandlerChange,
                SerialConfigurationEventType.RegisterNewClientHandler,
                SerialConfigurationEventType.AddHandlerMapping,
                SerialConfigurationEventType.EnableCommunicationForClient,
            }, _events.ToArray());
        }

        [Fact]
        public void AnswerIsJudgedByTheClientsCrcCheck()
        {
            var client = ConnectClient(CRCValidation.Pid);

            _device.CorruptNextReply = true;
            client.SendMessage(0x82, new List<byte> { 0x10 });
            var corrupted = NextReceived();
            Assert.Empty(corrupted.Item1);
            Assert.Equal(0x82, Assert.Single(corrupted.Item2).ProtocolId);

            // A second client on the same port checks from the length byte; the device's CRC covers the protocol id.
            var byLength = new BlockingCollection<List<ISerialMessage>>();
            var lengthClient = _controller.RegisterNewClientHandler("Length client", (good, bad) => { byLength.Add(good); return true; },
                CRCValidation.Length);
            _controller.AddHandlerMapping(_controller.SerialHandlers.Single(), lengthClient);
            client.SendMessage(0x83, new List<byte> { 0x20 });
            Assert.Single(NextReceived().Item1);
            Assert.True(byLength.TryTake(out var lengthGood, Timeout));
            Assert.Empty(lengthGood);
        }

        [Fact]
        public void ReceivedMessagesAreHandedOnThroughTheUiContext()
        {
            var contexts = new BlockingCollection<SynchronizationContext>();
            var client = _controller.RegisterNewClientHandler("UI client", (good, bad) => { contexts.Add(SynchronizationContext.Current); return true; },
                CRCValidation.Pid);
            _controller.AddHandlerMapping(_controller.SerialHandlers.Single(), client);
            _controller.EnableCommunicationForClient(client, true);

            client.SendMessage(0x81, new List<byte> { 0x01 });

            Assert.True(contexts.TryTake(out var context, Timeout), "no answer from the device");
            Assert.Same(_uiContext, context);
        }

        [Fact]
        public void MappingRules()
        {
            var serialHandler = _controller.SerialHandlers.Single();
            var client = _controller.RegisterNewClientHandler("Test device", Handler, CRCValidation.Pid);
            _controller.AddHandlerMapping(serialHandler, client);

            Assert.True(_controller.CheckHandlerMapping(serialHandler, client));
            Assert.Throws<Exception>(() => _controller.AddHandlerMapping(serialHandler, client));
            Assert.Throws<Exception>(() => _controller.RegisterNewClientHandler("Test device", Handler, CRCValidation.Pid));
            Assert.Equal(new[] { serialHandler }, _controller.GetSerialHandlersForClient(client));

            _controller.RemoveHandlerMappingForClient(client);

            Assert.False(client.IsMapped);
            Assert.Empty(_controller.HandlerMappings);
            Assert.Throws<Exception>(() => _controller.RemoveHandlerMapping(serialHandler, client));
        }

        [Fact]
        public void UnpluggedPortIsDroppedWithItsMapping()
        {
            var client = _controller.RegisterNewClientHandler("Test device", Handler, CRCValidation.Pid);
            _controller.AddHandlerMapping(_controller.SerialHandlers.Single(), client);
            while (_events.TryTake(out _))
            {
            }

            _device.Dispose();

            Assert.True(_events.TryTake(out var first, Timeout), "no event after unplugging");
            Assert.Equal(SerialConfigurationEventType.CommunicationHandlerChange, first);
            Assert.Empty(_controller.SerialHandlers);
            Assert.Empty(_controller.HandlerMappings);
            Assert.False(client.IsMapped);
        }

        [Fact]
        public void APortPluggedInLeavesTheMappingOfAnInactivePort()
        {
            var serialHandler = _controller.SerialHandlers.Single();
            var client = _controller.RegisterNewClientHandler("Test device", Handler, CRCValidation.Pid);
            _controller.AddHandlerMapping(serialHandler, client);
            while (_events.TryTake(out _))
            {
            }

            using (var second = new SerialDeviceStandIn(Path.Combine(_folder, "ttyUSB1")))
            {
                second.Start();

                Assert.True(_events.TryTake(out _, Timeout), "no event after plugging in");
                Assert.Contains(serialHandler, _controller.SerialHandlers);
                Assert.Same(serialHandler, Assert.Single(_controller.HandlerMappings).SerialHandler);
                Assert.True(client.IsMapped);
            }
        }
    }
}
