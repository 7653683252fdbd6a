using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace BRANELOR.Cyrarex.Util.Tests
{
    public class CommunicatorTests
    {
        [Fact]
        public void CallsRunInOrderThenFinishedOrErrorIsRaised()
        {
            string address = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "Ping";
            ServiceHost host = new ServiceHost(typeof(PingService));
            host.AddServiceEndpoint(typeof(IPing), CyrarexGlobalConfig.Default.GetCommunicationBinding(), address);
            host.Open();
            ChannelFactory<IPing> factory = new ChannelFactory<IPing>(CyrarexGlobalConfig.Default.GetCommunicationBinding());

            List<string> answers = new List<string>();
            ManualResetEvent finished = new ManualResetEvent(false), error = new ManualResetEvent(false);
            using (Communicator<IPing> communicator = new Communicator<IPing>(address, e => factory.CreateChannel(e), null))
            {
                communicator.Finished += (s, e) => finished.Set();
                communicator.Error += (s, e) => error.Set();
                for (int i = 0; i < 5; i++)
                {
                    string text = i.ToString();
                    communicator.AddCommunicationTask(client => answers.Add(client.Ping(text)));
                }
                Assert.True(communicator.WaitForAllCommunicationsToFinish(15000));
                Assert.True(finished.WaitOne(5000));
                Assert.False(communicator.IsCommunicating);
                Assert.Equal(new[] { "pong 0", "pong 1", "pong 2", "pong 3", "pong 4" }, answers);

                host.Close();
                communicator.ServerAddress = address + "/gone";
                communicator.AddCommunicationTask(client => client.Ping("x"));
                Assert.True(error.WaitOne(15000), "a failed call raised no Error");
            }
        }

        [Fact]
        public void AClientBaseClientWhoseConnectionIsRefusedRaisesError()
        {
            // A port with nothing listening; a refused client throws again when aborted (Mono).
            string address = CyrarexGlobalConfig.Default.GetCommunicationsBaseAddress(null, null) + "Ping";
            ManualResetEvent error = new ManualResetEvent(false);
            using (Communicator<PingClient> communicator = new Communicator<PingClient>(address, e => new PingClient(e), null))
            {
                communicator.Error += (s, e) => error.Set();
                communicator.AddCommunicationTask(client => client.Ping("x"));
                Assert.True(error.WaitOne(15000), "a refused connection raised no Error");
            }
        }
    }
}
