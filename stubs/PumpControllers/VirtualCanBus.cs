// Stand-in for a CAN bus: a relay on 127.0.0.1 that passes every 14-byte frame written by one node
// (a channel opened through the PCAN-Basic stand-in, stubs/PCANBasic) to all other nodes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Peak.Can.Basic;

namespace PumpControllerStandIns
{
    public class VirtualCanBus : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<NetworkStream> nodes = new List<NetworkStream>();
        private volatile bool running = true;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public VirtualCanBus(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "CAN bus" }.Start();
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
            lock (nodes)
            {
                foreach (var node in nodes) node.Close();
                nodes.Clear();
            }
        }

        private void AcceptLoop()
        {
            while (running)
            {
                try
                {
                    var client = listener.AcceptTcpClient();
                    client.NoDelay = true;
                    var stream = client.GetStream();
                    lock (nodes) nodes.Add(stream);
                    new Thread(() => Relay(stream)) { IsBackground = true, Name = "CAN node" }.Start();
                }
                catch (Exception)
                {
                    if (!running) return;
                }
            }
        }

        private void Relay(NetworkStream from)
        {
            var frame = new byte[Api.FrameSize];
            try
            {
                while (running)
                {
                    var offset = 0;
                    while (offset < frame.Length)
                    {
                        var read = from.Read(frame, offset, frame.Length - offset);
                        if (read == 0) throw new IOException("closed");
                        offset += read;
                    }
                    lock (nodes)
                    {
                        foreach (var node in nodes)
                        {
                            if (node == from) continue;
                            try { node.Write(frame, 0, frame.Length); } catch (Exception) { }
                        }
                    }
                }
            }
            catch (Exception)
            {
                lock (nodes) nodes.Remove(from);
            }
        }
    }
}
