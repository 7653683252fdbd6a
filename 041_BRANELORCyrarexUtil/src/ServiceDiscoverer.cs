using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace BRANELOR.Cyrarex.Util
{
    /// <summary>
    /// Discovery categories a service is registered under.
    /// </summary>
    public enum DiscoverableContracts
    {
        UI_AND_APP,
    }

    /// <summary>
    /// A kind of service to look for: its contract and how to make a client for an address.
    /// </summary>
    public sealed class ServiceDescriptor
    {
        public ServiceDescriptor(Type contractType, Func<EndpointAddress, object> clientFactory)
        {
            ContractType = contractType;
            ClientFactory = clientFactory;
        }

        public Type ContractType { get; private set; }

        public Func<EndpointAddress, object> ClientFactory { get; private set; }
    }

    public sealed class ServiceDiscoveryEventArgs : EventArgs
    {
        public ServiceDiscoveryEventArgs(IList<string> serviceTypeNames, EndpointDiscoveryMetadata endpointMetadata)
        {
            ServiceTypeNames = serviceTypeNames;
            EndpointMetadata = endpointMetadata;
        }

        /// <summary>
        /// Names of the contracts (type names) the service was found for.
        /// </summary>
        public IList<string> ServiceTypeNames { get; private set; }

        /// <summary>
        /// The service's address and scopes.
        /// </summary>
        public EndpointDiscoveryMetadata EndpointMetadata { get; private set; }
    }

    /// <summary>
    /// Finds the services of the Cyrarex programs on this machine. A program registers each
    /// service it hosts (RegisterService) as a small file in the "Services" folder of the global
    /// data folder; a discoverer reads that folder every second and reports a registered service
    /// whose contract it looks for, once a client made for it connects, and reports it offline
    /// when it is unregistered or its program has ended. (WS-Discovery over UDP does not run
    /// under Mono.)
    /// </summary>
    public sealed class ServiceDiscoverer : IDisposable
    {
        private const int PollInterval = 1000;

        private readonly ServiceDescriptor[] _descriptors;
        private readonly bool _continuous;
        private readonly bool _stopOnFirst;
        private readonly Dictionary<string, ServiceDiscoveryEventArgs> _online = new Dictionary<string, ServiceDiscoveryEventArgs>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();
        private Timer _timer;

        public event EventHandler<ServiceDiscoveryEventArgs> ServiceDiscovered;

        public event EventHandler<ServiceDiscoveryEventArgs> ServiceOffline;

        /// <param name="applicationPath">The program looking; services of every program are found.</param>
        /// <param name="continuous">Keep looking after Start (else one look at Start).</param>
        /// <param name="stopOnFirst">Stop looking once a service was found.</param>
        /// <param name="descriptors">The kinds of service to look for.</param>
        public ServiceDiscoverer(string applicationPath, bool continuous, bool stopOnFirst, params ServiceDescriptor[] descriptors)
        {
            _continuous = continuous;
            _stopOnFirst = stopOnFirst;
            _descriptors = descriptors ?? new ServiceDescriptor[0];
        }

        public void Start()
        {
            lock (_lock)
            {
                if (_timer == null)
                    _timer = new Timer(Poll, null, 0, _continuous ? PollInterval : Timeout.Infinite);
            }
        }

        public void Stop()
        {
            lock (_lock)
            {
                if (_timer != null)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
        }

        public void Dispose()
        {
            Stop();
        }

        #region Registry

        /// <summary>
        /// Registers a service hosted at the address under a name and a group (a contract name,
        /// a program, a discovery category).
        /// </summary>
        public static void RegisterService(string name, string group, string address, IDebugReporter reporter)
        {
            RegisterService(name, group, address, null, reporter);
        }

        /// <summary>
        /// Registers a service with a scope (for an analysis, the path of its input file).
        /// </summary>
        public static void RegisterService(string name, string group, string address, string scope, IDebugReporter reporter)
        {
            string folder = RegistryFolder;
            Directory.CreateDirectory(folder);
            XElement entry = new XElement("Service",
                new XAttribute("Name", name ?? string.Empty),
                new XAttribute("Group", group ?? string.Empty),
                new XAttribute("Address", address),
                new XAttribute("Scope", scope ?? string.Empty),
                new XAttribute("ProcessId", Process.GetCurrentProcess().Id));
            string path = EntryPath(address);
            string temp = path + "." + Guid.NewGuid().ToString("N") + ".tmp";
            entry.Save(temp);
            if (File.Exists(path))
                File.Delete(path);
            File.Move(temp, path);
            if (reporter != null)
                reporter.DebugReport("Registered service {0} ({1}) at {2}", name, group, address);
        }

        public static void UnregisterService(string name, string group, string address, IDebugReporter reporter)
        {
            UnregisterService(name, group, address, null, reporter);
        }

        public static void UnregisterService(string name, string group, string address, string scope, IDebugReporter reporter)
        {
            string path = EntryPath(address);
            if (File.Exists(path))
                File.Delete(path);
            if (reporter != null)
                reporter.DebugReport("Unregistered service {0} ({1}) at {2}", name, group, address);
        }

        private static string RegistryFolder
        {
            get { return Path.Combine(CyrarexGlobalConfig.Default.DataDir, "Services"); }
        }

        private static string EntryPath(string address)
        {
            using (SHA1 sha = SHA1.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(address.ToLowerInvariant()));
                return Path.Combine(RegistryFolder, BitConverter.ToString(hash).Replace("-", string.Empty) + ".service");
            }
        }

        #endregion

        private void Poll(object unused)
        {
            if (!Monitor.TryEnter(_lock))
                return;
            List<KeyValuePair<bool, ServiceDiscoveryEventArgs>> events = new List<KeyValuePair<bool, ServiceDiscoveryEventArgs>>();
            try
            {
                if (_timer == null)
                    return;

                HashSet<string> present = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                string folder = RegistryFolder;
                string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.service") : new string[0];
                foreach (string file in files)
                {
                    XElement entry;
                    try
                    {
                        entry = XElement.Load(file);
                    }
                    catch (Exception)
                    {
                        continue;
                    }

                    string address = (string)entry.Attribute("Address");
                    if (!IsProcessAlive((int)entry.Attribute("ProcessId")))
                        continue;
                    string[] keys = { (string)entry.Attribute("Name"), (string)entry.Attribute("Group") };
                    ServiceDescriptor[] matches = _descriptors.Where(d => keys.Contains(d.ContractType.Name, StringComparer.OrdinalIgnoreCase)).ToArray();
                    if (matches.Length == 0)
                        continue;
                    present.Add(address);
                    if (_online.ContainsKey(address) || !CanConnect(matches[0], address))
                        continue;

                    EndpointDiscoveryMetadata metadata = new EndpointDiscoveryMetadata { Address = new EndpointAddress(address) };
                    string scope = (string)entry.Attribute("Scope");
                    if (!string.IsNullOrEmpty(scope))
                        metadata.Scopes.Add(new Uri(scope));
                    ServiceDiscoveryEventArgs args = new ServiceDiscoveryEventArgs(matches.Select(d => d.ContractType.Name).ToList(), metadata);
                    _online[address] = args;
                    events.Add(new KeyValuePair<bool, ServiceDiscoveryEventArgs>(true, args));
                }

                foreach (string gone in _online.Keys.Where(a => !present.Contains(a)).ToList())
                {
                    events.Add(new KeyValuePair<bool, ServiceDiscoveryEventArgs>(false, _online[gone]));
                    _online.Remove(gone);
                }

                if (_stopOnFirst && _online.Count > 0)
                {
                    _timer.Dispose();
                    _timer = null;
                }
            }
            catch (Exception)
            {
                // An unreadable registry folder is looked at again on the next tick.
            }
            finally
            {
                Monitor.Exit(_lock);
            }

            foreach (KeyValuePair<bool, ServiceDiscoveryEventArgs> e in events)
            {
                EventHandler<ServiceDiscoveryEventArgs> handler = e.Key ? ServiceDiscovered : ServiceOffline;
                if (handler != null)
                    handler(this, e.Value);
            }
        }

        private static bool IsProcessAlive(int processId)
        {
            try
            {
                return !Process.GetProcessById(processId).HasExited;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Opens a client for the address, which connects to the service, and closes it again.
        /// </summary>
        private static bool CanConnect(ServiceDescriptor descriptor, string address)
        {
            ICommunicationObject client = null;
            try
            {
                // Making the client may already connect (Mono); else Open does.
                client = descriptor.ClientFactory(new EndpointAddress(address)) as ICommunicationObject;
                if (client == null)
                    return true;
                if (client.State == CommunicationState.Created)
                    client.Open(TimeSpan.FromSeconds(5));
                client.Close(TimeSpan.FromSeconds(5));
                return true;
            }
            catch (Exception)
            {
                // Under Mono, aborting a client whose connection was refused throws that error again.
                if (client != null)
                    try { client.Abort(); } catch (Exception) { }
                return false;
            }
        }
    }
}
