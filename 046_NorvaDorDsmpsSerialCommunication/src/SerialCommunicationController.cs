/*
 * Keeps a live set of port handlers in step with the serial and PCAN ports the machine reports,
 * and links them to named client handlers through mappings. InitController runs a first refresh
 * and starts a WMI watcher for device arrival and removal. Each such event runs a refresh on the
 * given SynchronizationContext, which drops handlers whose port vanished (with their mappings) and
 * adds handlers for new ports. Clients register under unique names and are mapped to serial
 * handlers; each mapping is wired on both sides and kept in _handlerMappings, which drives the
 * per-client enable, disable and query calls. Changes are announced as SerialConfigurationEvent
 * through the Prism event aggregator, and CloseController stops the watcher, removes every mapping
 * and deactivates the ports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Threading;
using NorvaDor.Dsmps.Common.Logger;
using NorvaDor.Dsmps.SerialCommunication.Contract;
using NorvaDor.Dsmps.SerialCommunication.Contract.Events;
using NorvaDor.Dsmps.SerialCommunication.Handlers;
using Microsoft.Practices.ServiceLocation;
using Prism.Mvvm;

namespace NorvaDor.Dsmps.SerialCommunication
{
    /// <summary>
    /// Owns three observable collections (port handlers, client handlers, mappings) that are only
    /// changed through this class and exposed to callers as read-only views.
    /// </summary>
    public class SerialCommunicationController : BindableBase, ISerialCommunicationController
    {
        #region Members

        /// <summary>
        /// Every step is logged here, so the constructor argument must not be null.
        /// </summary>
        private readonly IApplicationLogger _logger;

        /// <summary>
        /// Created and started in InitController; until then it is null, which CloseController
        /// relies on having been set.
        /// </summary>
        private ManagementEventWatcher _serialEventWatcher;

        /// <summary>
        /// Context on which device-change refreshes are run, and which every ClientHandler created
        /// here also receives.
        /// </summary>
        private readonly SynchronizationContext _uiContext;

        /// <summary>
        /// Holds both SerialHandler and PCANHandler instances, keyed in practice by PortName: the
        /// refresh methods add a handler only when no existing one has the same PortName.
        /// </summary>
        private ObservableCollection<ISerialHandler> _serialHandlers;

        private ReadOnlyObservableCollection<ISerialHandler> _serialHandlersReadOnly;

        private ObservableCollection<IClientHandler> _clientHandlers;

        private ReadOnlyObservableCollection<IClientHandler> _clientHandlersReadOnly;

        /// <summary>
        /// Each entry pairs one serial handler with one client handler; AddHandlerMapping rejects a
        /// second entry with the same pair of names.
        /// </summary>
        private ObservableCollection<IHandlerMapping> _handlerMappings;

        private ReadOnlyObservableCollection<IHandlerMapping> _handlerMappingsReadOnly; 
        #endregion


        #region Properties

        /// <summary>
        /// The wrapper is built on first read and then reused; it is a view over the live
        /// collection, so later adds and removals show through without rebuilding it.
        /// </summary>
        public ReadOnlyObservableCollection<ISerialHandler> SerialHandlers =>
            _serialHandlersReadOnly ??
            (_serialHandlersReadOnly = new ReadOnlyObservableCollection<ISerialHandler>(_serialHandlers));

        public ReadOnlyObservableCollection<IClientHandler> ClientHandlers =>
            _clientHandlersReadOnly ??
            (_clientHandlersReadOnly = new ReadOnlyObservableCollection<IClientHandler>(_clientHandlers));

        public ReadOnlyObservableCollection<IHandlerMapping> HandlerMappings =>
            _handlerMappingsReadOnly ??
            (_handlerMappingsReadOnly = new ReadOnlyObservableCollection<IHandlerMapping>(_handlerMappings));
        #endregion

        #region Constructors

        /// <summary>
        /// The three Init calls must run before any property is read, because each read-only view
        /// wraps its backing collection and would fail on a null one.
        /// </summary>
        public SerialCommunicationController(SynchronizationContext uiContext, IApplicationLogger logger)
        {
            _logger = logger;

            _uiContext = uiContext;

            InitMappingsHandlers();

            InitSerialHandlers();

            InitClientHandlers();
        }
        #endregion

        #region Communication handlers management

        // Initialize serial handler
        private void InitSerialHandlers()
        {
            _logger.Info("Initialize serial handlers");

            _serialHandlers = new ObservableCollection<ISerialHandler>();
        }

        /// <summary>
        /// Called from InitController for the initial scan and from serial_EventArrived on each
        /// device change.
        /// </summary>
        private void RefreshCommunicationHandlers()
        {
            _logger.Info("Refresh communication handlers");

            // Removal runs before the two refreshes so that handlers of unplugged ports are gone
            // before new ports are added in the same pass.
            var eventPublish = RemoveUnpluggedCommunicationHandlers();

            // The non-short-circuit |= makes sure each refresh runs even when an earlier step
            // already reported a change.
            eventPublish |= RefreshSerialHandlers();

            eventPublish |= RefreshPcanHandlers();

            // CommunicationHandlerChange is published at most once per refresh, and only when a handler was
            // actually added or removed.
            if (eventPublish)
            {
                // Example: ports COM3 and COM4 are reported while handlers exist for COM3 and
                // COM5; COM5 and its mappings are removed, COM4 is added, and one event is
                // published for the whole pass.
                ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>()
                    .GetEvent<SerialConfigurationEvent>().Publish(SerialConfigurationEventType.CommunicationHandlerChange);
            }
        }

        /// <summary>
        /// Returns true when at least one handler was removed, so the caller knows to publish a
        /// change.
        /// </summary>
        private bool RemoveUnpluggedCommunicationHandlers()
        {
            _logger.Info("Remove unplugged communication handlers");

            var eventPublish = false;

            // Get list of ports
            var ports = new List<string>(SerialHandler.GetSerialPortNames());
            // A null result from the PCAN query stops the whole removal pass, so serial handlers
            // are not pruned either until a later refresh gets PCAN data.
            var pcanPorts = PCANHandler.GetPCANPortInfos();
            if (pcanPorts == null)
            {
                _logger.Warn("Cannot get PCAN port infos");
                return false;
            }

            // Serial names and PCAN keys share one list because both kinds of handler live in
            // _serialHandlers and are matched by PortName alone.
            ports.AddRange(pcanPorts.Keys);

            _logger.Trace("All ports: " + string.Join("; ", ports));

            // Iterates backwards because handlers are removed from the collection inside the loop.
            for (var i = _serialHandlers.Count - 1; i >= 0; i--)
            {
                // A handler is dropped when its port name is no longer reported; a deactivated
                // port keeps its handler and mappings.
                if (!ports.Contains(_serialHandlers[i].PortName))
                {
                    var serialHandler = _serialHandlers[i];
                    // Mappings go first, each unwired from both handlers, before the handler
                    // itself is removed and closed; the loop runs backwards since
                    // RemoveHandlerMapping shrinks the collection behind HandlerMappings.
                    for (var j = HandlerMappings.Count - 1; j >= 0; j--)
                    {
                        if (HandlerMappings[j].SerialHandler.PortName == serialHandler.PortName)
                        {
                            RemoveHandlerMapping(HandlerMappings[j]);
                        }
                    }

                    // Removes the serial handler and closes it
                    _logger.Debug("Communication handler removed: " + serialHandler.Name);
                    // The handler leaves the collection first, then its port is deactivated and
                    // the handler disposed.
                    _serialHandlers.Remove(serialHandler);
                    serialHandler.DeactivatePort();
                    serialHandler.Dispose();
                    eventPublish = true;
                }
            }

            return eventPublish;
        }

        /// <summary>
        /// Adds a SerialHandler for each reported port name that has no handler yet; existing
        /// handlers are left untouched.
        /// </summary>
        private bool RefreshSerialHandlers()
        {
            _logger.Info("Refresh serial handlers");

            var eventPublish = false;

            var serialPorts = SerialHandler.GetSerialPortNames();

            _logger.Trace("Serial ports: " + string.Join("; ", serialPorts));

            foreach (var serialPort in serialPorts)
            {
                // Check if the port already exists
                var exist = _serialHandlers.Any(s => s.PortName == serialPort);

                if (!exist)
                {
                    // Add new port
                    var newSerialHandler = new SerialHandler(serialPort, _logger);
                    _serialHandlers.Add(newSerialHandler);

                    // The subscription forwards every received message as MessageTransmitted from
                    // this controller.
                    newSerialHandler.MessageReceived += serialHandler_MessageReceived;

                    _logger.Debug("New serial handler added: " + newSerialHandler.Name);
                    eventPublish = true;
                }
            }

            return eventPublish;
        }

        /// <summary>
        /// Same add-only pass as RefreshSerialHandlers, over the PCAN dictionary: the key is the
        /// port name and the value is passed to the PCANHandler constructor.
        /// </summary>
        private bool RefreshPcanHandlers()
        {
            _logger.Info("Refresh PCAN handlers");

            var eventPublish = false;

            // Null here means no PCAN data; it returns false without adding anything.
            var pcanPorts = PCANHandler.GetPCANPortInfos();
            if (pcanPorts == null)
            {
                return false;
            }

            // Logs the dictionary values rather than the keys used as port names.
            _logger.Trace("Serial ports: " + string.Join("; ", pcanPorts.Values));

            foreach (var info in pcanPorts)
            {
                // Check if the port already exists
                var exist = _serialHandlers.Any(s => s.PortName == info.Key);

                if (!exist)
                {
                    // Add new port
                    var newSerialHandler = new PCANHandler(info.Key, _logger, info.Value);
                    _serialHandlers.Add(newSerialHandler);

                    newSerialHandler.MessageReceived += serialHandler_MessageReceived;

                    _logger.Debug("New PCAN handler added: " + newSerialHandler.Name);
                    eventPublish = true;
                }
            }

            return eventPublish;
        }
        private bool RefreshKvaserCANHandlers()
        {
            _logger.Info("Refresh Kvaser CAN handlers");

            var eventPublish = false;

            var kvaserPorts = KvaserHandler.GetKvaserPortInfos();
            if (kvaserPorts == null)
            {
                return false;
            }

            _logger.Trace("Serial ports: " + string.Join("; ", kvaserPorts.Values));

            foreach (var info in kvaserPorts)
            {
                // Check if the port already exists
                var exist = _serialHandlers.Any(s => s.PortName == info.Key);

                if (!exist)
                {
                    // Add new port
                    var newSerialHandler = new KvaserHandler(info.Key, _logger, info.Value);
                    _serialHandlers.Add(newSerialHandler);

                    newSerialHandler.MessageReceived += serialHandler_MessageReceived;

                    _logger.Debug("New Kvaser CAN Handler added: " + newSerialHandler.Name);
                    eventPublish = true;
                }
            }

            return eventPublish;
        }

        // Initialize client handler
        private void InitClientHandlers()
        {
            _logger.Info("Initialize client handlers");

            _clientHandlers = new ObservableCollection<IClientHandler>();
        }

        // Initialize handler mappings
        private void InitMappingsHandlers()
        {
            _logger.Info("Initialize mapping handlers");

            _handlerMappings = new ObservableCollection<IHandlerMapping>();
        }

        /// <summary>
        /// Linear search by Name; returns the first match, or null when none matches.
        /// </summary>
        private ISerialHandler GetSerialHandlerByName(string serialHandlerName)
        {
            _logger.Info("Get serial handler by name: " + serialHandlerName);

            foreach (var handler in _serialHandlers)
            {
                if (handler.Name == serialHandlerName)
                {
                    return handler;
                }
            }

            return null;
        }

        /// <summary>
        /// Linear search by Name returning the first match or null; RegisterNewClientHandler uses a
        /// non-null result to refuse duplicate names.
        /// </summary>
        private IClientHandler GetClientHandlerByName(string clientHandlerName)
        {
            _logger.Info("Get client handler by name: " + clientHandlerName);

            foreach (var handler in _clientHandlers)
            {
                if (handler.Name == clientHandlerName)
                {
                    return handler;
                }
            }

            return null;
        }

        /// <summary>
        /// Internal removal used by both the unplug pass and the public overloads; a null mapping
        /// or one not in the collection is ignored without error.
        /// </summary>
        private void RemoveHandlerMapping(IHandlerMapping handlerMapping)
        {
            if ((handlerMapping != null) && HandlerMappings.Contains(handlerMapping))
            {
                _logger.Info("Remove handler mapping between the client handler " + handlerMapping.ClientHandler.Name +
                                 " and the serial handler " + handlerMapping.SerialHandler.Name);

                // Both sides are unwired before the mapping leaves the collection, undoing the two
                // Add calls made in AddHandlerMapping.
                handlerMapping.SerialHandler.RemoveHandlerForClient(handlerMapping.ClientHandler);
                handlerMapping.ClientHandler.RemoveHandlerForSerialPort(handlerMapping.SerialHandler);

                handlerMapping.SerialHandler.MessageReceived -= serialHandler_MessageReceived;

                _handlerMappings.Remove(handlerMapping);
            }
        }
        #endregion

        #region Events

        #endregion

        #region Public events

        public event EventHandler MessageTransmitted;

        #endregion

        #region Private events

        /// <summary>
        /// Both handlers raise the same argument-less MessageTransmitted, so subscribers learn only
        /// that traffic happened, not its content or direction.
        /// </summary>
        private void serialHandler_MessageReceived(object sender, MessagesReceivedArgs e)
        {
            MessageTransmitted?.Invoke(this, EventArgs.Empty);
        }

        private void clientHandler_MessageSent(object sender, MessageReceivedArgs e)
        {
            MessageTransmitted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Runs on the WMI watcher's thread for each matching device event.
        /// </summary>
        private void serial_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // Reading the event type is only for logging; a failure there is logged and the
                // refresh below still runs.
                var type = (ushort)e.NewEvent.Properties["EventType"].Value;

                if (type == 2)
                {
                    // Device arrival
                    _logger.Info("Device arrival");
                }
                else if (type == 3)
                {
                    // Device removal
                    _logger.Info("Device removal");
                }
            }
            catch (Exception ex)
            {
                _logger.Exception(ex);
            }

            // Send blocks this watcher thread until the refresh has finished on the UI context, so
            // the observable collections are changed on that context rather than on the watcher
            // thread.
            _uiContext.Send(s => { RefreshCommunicationHandlers(); }, null);
        }

        /// <summary>
        /// Resolves the aggregator from the service locator on every call, so a container must be
        /// set up before any public method that publishes is used.
        /// </summary>
        private void PublishEvent(SerialConfigurationEventType type)
        {
            ServiceLocator.Current.GetInstance<Prism.Events.IEventAggregator>()
                    .GetEvent<SerialConfigurationEvent>().Publish(type);
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Must be called once before CloseController; the initial refresh fills the handler list
        /// before the watcher can trigger further refreshes.
        /// </summary>
        public void InitController()
        {
            RefreshCommunicationHandlers();

            // Watch for device arrival and removal
            var query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2 or EventType = 3");
            _serialEventWatcher = new ManagementEventWatcher(query);
            _serialEventWatcher.EventArrived += serial_EventArrived;
            _serialEventWatcher.Start();
        }

        /// <summary>
        /// Names are unique among clients: a second registration with an existing name throws
        /// before anything is added or published.
        /// </summary>
        public IClientHandler RegisterNewClientHandler(string clientHandlerName,
            Func<List<ISerialMessage>, List<ISerialMessage>, bool> messageHandler, CRCValidation crc)
        {
            _logger.Info("Register client handler {0}", clientHandlerName);

            var exist = GetClientHandlerByName(clientHandlerName) != null;

            if (exist)
            {
                throw new Exception("Client handler for '" + clientHandlerName + "' already exists");
            }

            // The new client starts without mappings; AddHandlerMapping links it to serial
            // handlers.
            var clientHandler = new ClientHandler(clientHandlerName, messageHandler, crc, _uiContext);
            _clientHandlers.Add(clientHandler);

            PublishEvent(SerialConfigurationEventType.RegisterNewClientHandler);

            return clientHandler;
        }

        /// <summary>
        /// Single throws when no client has this name (or more than one does), so unregistering an
        /// unknown name fails before any change.
        /// </summary>
        public void UnregisterClientHandler(string clientHandlerName)
        {
            _logger.Info("Unregister client handler {0}", clientHandlerName);

            var clientHandler = _clientHandlers.Single(handler => handler.Name == clientHandlerName);

            // Mappings are dropped first so no serial handler keeps a reference to the removed
            // client; this also publishes RemoveHandlerMappingForClient before
            // UnregisterClientHandler.
            RemoveHandlerMappingForClient(clientHandler);
            _clientHandlers.Remove(clientHandler);

            PublishEvent(SerialConfigurationEventType.UnregisterClientHandler);
        }

        /// <summary>
        /// Returns a blank mapping object that is not added to _handlerMappings and not wired to
        /// any handler.
        /// </summary>
        public IHandlerMapping NewHandlerMapping()
        {
            return new HandlerMapping();
        }

        /// <summary>
        /// Compares by Name rather than by reference, the same rule AddHandlerMapping uses to
        /// detect duplicates.
        /// </summary>
        public bool CheckHandlerMapping(ISerialHandler serialHandler, IClientHandler clientHandler)
        {
            if (serialHandler == null)
            {
                return true;
            }

            if (clientHandler == null)
            {
                return true;
            }

            foreach (var mapping in _handlerMappings)
            {
                if ((mapping.SerialHandler.Name == serialHandler.Name) &&
                    (mapping.ClientHandler.Name == clientHandler.Name))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every failure, including a duplicate or null argument, surfaces as a new Exception whose
        /// message holds the inner message; the original exception object is not attached.
        /// </summary>
        public void AddHandlerMapping(ISerialHandler serialHandler, IClientHandler clientHandler)
        {
            _logger.Info("Add handler mapping {0} - {1}", serialHandler?.Name, clientHandler?.Name);

            try
            {
                if (serialHandler == null)
                {
                    throw new Exception("Serial handler doesn't exist");
                }

                if (clientHandler == null)
                {
                    throw new Exception("Client handler doesn't exist");
                }

                // Duplicate check by name pair; example: with COM3-ClientA stored, adding
                // COM3-ClientA throws, while COM3-ClientB is accepted.
                foreach (var mapping in _handlerMappings)
                {
                    if ((mapping.SerialHandler.Name == serialHandler.Name) &&
                        (mapping.ClientHandler.Name == clientHandler.Name))
                    {
                        throw new Exception("Mapping serial port '" + serialHandler.Name + "' to client '" +
                                            clientHandler.Name + "' already exists");
                    }
                }

                // Both handlers are linked before the mapping is stored, so if either call throws,
                // nothing is added to _handlerMappings and no event is published.
                serialHandler.AddHandlerForClient(clientHandler);
                clientHandler.AddHandlerForSerialPort(serialHandler);

                var handlerMapping = new HandlerMapping { SerialHandler = serialHandler, ClientHandler = clientHandler };
                _handlerMappings.Add(handlerMapping);

                PublishEvent(SerialConfigurationEventType.AddHandlerMapping);
            }
            catch (Exception ex)
            {
                throw new Exception("Error on adding mapping serial port '" + serialHandler?.Name + "' to client '" +
                                    clientHandler?.Name + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Unlike AddHandlerMapping, the mapping is found by reference equality on both handlers,
        /// so the exact instances must be passed.
        /// </summary>
        public void RemoveHandlerMapping(ISerialHandler serialHandler, IClientHandler clientHandler)
        {
            try
            {
                if (serialHandler == null)
                {
                    throw new Exception("Serial handler doesn't exist");
                }

                if (clientHandler == null)
                {
                    throw new Exception("Client handler doesn't exist");
                }

                _logger.Info("Remove handler mapping {0} - {1}", serialHandler.Name, clientHandler.Name);

                IHandlerMapping handlerMapping = null;

                // Scans all entries and keeps the last match; with duplicates blocked on add there
                // is at most one.
                foreach (var mapping in _handlerMappings)
                {
                    if ((mapping.SerialHandler == serialHandler) && (mapping.ClientHandler == clientHandler))
                    {
                        handlerMapping = mapping;
                    }
                }

                if (handlerMapping == null)
                {
                    throw new Exception("Mapping serial port '" + serialHandler.Name + "' to client '" +
                                        clientHandler.Name + "' doesn't exist");
                }
                else
                {
                    // The event is published only after a mapping was actually removed.
                    RemoveHandlerMapping(handlerMapping);
                    PublishEvent(SerialConfigurationEventType.RemoveHandlerMapping);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Error on removing mapping serial port '" + serialHandler?.Name +
                                    "' to client '" + clientHandler?.Name + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Removes every mapping of the client in one pass and publishes one event even when the
        /// client had none.
        /// </summary>
        public void RemoveHandlerMappingForClient(IClientHandler clientHandler)
        {
            try
            {
                if (clientHandler == null)
                {
                    throw new Exception("Client handler doesn't exist");
                }

                _logger.Info("Remove handler mapping for client {0}", clientHandler.Name);

                // ToList takes a snapshot first, because RemoveHandlerMapping removes from the
                // collection being filtered.
                _handlerMappings.Where(mapping => mapping.ClientHandler == clientHandler).ToList()
                    .ForEach(RemoveHandlerMapping);

                PublishEvent(SerialConfigurationEventType.RemoveHandlerMappingForClient);
            }
            catch (Exception ex)
            {
                throw new Exception("Error on removing mapping to client '" + clientHandler?.Name + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Every failure is logged with its details and rethrown as a generic message, which
        /// includes being called before InitController set the watcher.
        /// </summary>
        public void CloseController()
        {
            try
            {
                // Stopping the watcher first keeps device events from starting a refresh while
                // mappings are being torn down.
                _serialEventWatcher.Stop();

                // Goes backwards because each removal shrinks the collection; each call also
                // publishes its own RemoveHandlerMapping event.
                for (var i = _handlerMappings.Count - 1; i >= 0; i--)
                {
                    RemoveHandlerMapping(_handlerMappings[i].SerialHandler, _handlerMappings[i].ClientHandler);
                }

                // Ports are deactivated but the handlers stay in the collection and are not
                // disposed here.
                foreach (var handler in _serialHandlers)
                {
                    handler.DeactivatePort();
                }
            }
            catch (Exception ex)
            {
                _logger.Exception(ex);
                throw new Exception("Error on closing controller");
            }
        }

        /// <summary>
        /// Acts on the serial handlers mapped to this client, so a handler shared with another
        /// client is switched for that client as well.
        /// </summary>
        public void EnableCommunicationForClient(IClientHandler clientHandler, bool enabled)
        {
            try
            {
                if (clientHandler == null)
                {
                    throw new Exception("Client handler doesn't exist");
                }

                _logger.Info("{0} the communication for the client {1}", enabled ? "Enable" : "Disable",
                    clientHandler.Name);

                // A client with no mappings changes nothing, yet the event is still published.
                _handlerMappings.Where(mapping => mapping.ClientHandler == clientHandler).ToList()
                    .ForEach(mapping =>
                    {
                        if (enabled)
                        {
                            mapping.SerialHandler.ActivatePort();
                        }
                        else
                        {
                            mapping.SerialHandler.DeactivatePort();
                        }
                    });

                PublishEvent(SerialConfigurationEventType.EnableCommunicationForClient);
            }
            catch (Exception ex)
            {
                throw new Exception("Error on enabling the communication to the client '" + clientHandler?.Name +
                                    "': " + ex.Message);
            }
        }

        /// <summary>
        /// True when any mapped serial handler is active; false when none is, including a client
        /// with no mappings.
        /// </summary>
        public bool IsCommunicationEnabledForClient(IClientHandler clientHandler)
        {
            try
            {
                if (clientHandler == null)
                {
                    throw new Exception("Client handler doesn't exist");
                }

                _logger.Info("Check if the communication is enabled for the client {0}", clientHandler.Name);

                var enabled = false;
                _handlerMappings.Where(mapping => mapping.ClientHandler == clientHandler).ToList()
                    .ForEach(mapping =>
                    {
                        if (mapping.SerialHandler.Active)
                        {
                            enabled = true;
                        }
                    });

                return enabled;
            }
            catch (Exception ex)
            {
                throw new Exception("Error on checking if the communication is enabled for the client '" +
                                    clientHandler?.Name + "': " + ex.Message);
            }
        }

        /// <summary>
        /// Returns a new list in mapping order; changing it does not affect the controller's
        /// mappings.
        /// </summary>
        public List<ISerialHandler> GetSerialHandlersForClient(IClientHandler clientHandler)
        {
            try
            {
                if (clientHandler == null)
                {
                    throw new Exception("Client handler doesn't exist");
                }

                _logger.Info("Get serial handlers for the client {0}", clientHandler.Name);

                return _handlerMappings.Where(mapping => mapping.ClientHandler == clientHandler)
                    .Select(mapping => mapping.SerialHandler).ToList();
            }
            catch (Exception ex)
            {
                throw new Exception("Error on getting serial handlers for the client '" + clientHandler?.Name +
                                    "': " + ex.Message);
            }
        }
        #endregion
    }
}
