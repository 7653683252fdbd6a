using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace BRANELOR.Cyrarex.Util.Tests
{
    [ServiceContract]
    public interface IPing
    {
        [OperationContract]
        string Ping(string text);
    }

    public class PingService : IPing
    {
        public string Ping(string text)
        {
            return "pong " + text;
        }
    }

    /// <summary>
    /// A client of the ping service that connects when opened.
    /// </summary>
    public class PingClient : ClientBase<IPing>
    {
        public PingClient(EndpointAddress address) : base(CyrarexGlobalConfig.Default.GetCommunicationBinding(), address) { }
        public string Ping(string text) { return Channel.Ping(text); }
    }

    public class ServiceDiscovererTests
    {
        [Fact]
        public void ARegisteredServiceIsFoundAndGoesOfflineWhenUnregistered()
        {
            string address = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "Ping/" + Guid.NewGuid();
            string scope = Path.Combine(Path.GetTempPath(), "model.dat");
            ChannelFactory<IPing> factory = new ChannelFactory<IPing>(CyrarexGlobalConfig.Default.GetCommunicationBinding());
            ServiceHost host = new ServiceHost(typeof(PingService));
            host.AddServiceEndpoint(typeof(IPing), CyrarexGlobalConfig.Default.GetCommunicationBinding(), address);
            host.Open();

            ServiceDiscoveryEventArgs found = null, offline = null;
            ManualResetEvent foundEvent = new ManualResetEvent(false), offlineEvent = new ManualResetEvent(false);
            using (ServiceDiscoverer discoverer = new ServiceDiscoverer(null, true, false,
                new ServiceDescriptor(typeof(IPing), e => factory.CreateChannel(e))))
            {
                discoverer.ServiceDiscovered += (s, e) => { if (e.EndpointMetadata.Address.Uri.AbsoluteUri == address) { found = e; foundEvent.Set(); } };
                discoverer.ServiceOffline += (s, e) => { offline = e; offlineEvent.Set(); };
                discoverer.Start();

                // Another program's service of another contract is not reported.
                ServiceDiscoverer.RegisterService("Engine", "IOther", address + "x", null);
                ServiceDiscoverer.RegisterService("Analysis", "IPing", address, scope, null);
                Assert.True(foundEvent.WaitOne(15000), "the service was not found");
                Assert.Contains("IPing", found.ServiceTypeNames);
                Assert.Equal(scope, found.EndpointMetadata.Scopes[0].LocalPath);

                ServiceDiscoverer.UnregisterService("Analysis", "IPing", address, scope, null);
                Assert.True(offlineEvent.WaitOne(15000), "the service did not go offline");
                Assert.Equal(address, offline.EndpointMetadata.Address.Uri.AbsoluteUri);
                ServiceDiscoverer.UnregisterService("Engine", "IOther", address + "x", null);
            }
            host.Close();
        }

        [Fact]
        public void AServiceThatDoesNotAnswerIsNotReported()
        {
            string address = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "Ping/" + Guid.NewGuid();
            ChannelFactory<IPing> factory = new ChannelFactory<IPing>(CyrarexGlobalConfig.Default.GetCommunicationBinding());
            ManualResetEvent foundEvent = new ManualResetEvent(false);
            using (ServiceDiscoverer discoverer = new ServiceDiscoverer(null, true, false,
                new ServiceDescriptor(typeof(IPing), e => factory.CreateChannel(e))))
            {
                discoverer.ServiceDiscovered += (s, e) => { if (e.EndpointMetadata.Address.Uri.AbsoluteUri == address) foundEvent.Set(); };
                ServiceDiscoverer.RegisterService("Analysis", "IPing", address, null);
                discoverer.Start();
                Assert.False(foundEvent.WaitOne(3000));
                ServiceDiscoverer.UnregisterService("Analysis", "IPing", address, null);
            }
        }

        [Fact]
        public void AServiceThatDoesNotAnswerHidesNoServiceAfterIt()
        {
            string tag = Guid.NewGuid().ToString(), address = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "Ping/" + tag, refused = tag;
            string folder = Path.Combine(CyrarexGlobalConfig.Default.DataDir, "Services");
            ServiceHost host = new ServiceHost(typeof(PingService));
            host.AddServiceEndpoint(typeof(IPing), CyrarexGlobalConfig.Default.GetCommunicationBinding(), address);
            host.Open();
            ServiceDiscoverer.RegisterService("Analysis", "IPing", address, null);
            // A registration of this live process at a closed port, which the registry lists before the service.
            while (Directory.GetFiles(folder, "*.service").Select(File.ReadAllText).First(t => t.Contains(tag)).Contains(address))
            {
                ServiceDiscoverer.UnregisterService("Analysis", "IPing", refused, null);
                ServiceDiscoverer.RegisterService("Analysis", "IPing", refused = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "Ping/" + tag, null);
            }

            ManualResetEvent foundEvent = new ManualResetEvent(false);
            using (ServiceDiscoverer discoverer = new ServiceDiscoverer(null, true, false,
                new ServiceDescriptor(typeof(IPing), e => new PingClient(e))))
            {
                discoverer.ServiceDiscovered += (s, e) => { if (e.EndpointMetadata.Address.Uri.AbsoluteUri == address) foundEvent.Set(); };
                discoverer.Start();
                Assert.True(foundEvent.WaitOne(15000), "the service was not found");
            }
            ServiceDiscoverer.UnregisterService("Analysis", "IPing", refused, null);
            ServiceDiscoverer.UnregisterService("Analysis", "IPing", address, null);
            host.Close();
        }
    }
}
