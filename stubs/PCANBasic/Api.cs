// Stand-in for the PCAN-Basic .NET API (namespace Peak.Can.Basic; the package and its native
// PCANBasic.dll are not available here). Instead of a USB adapter, each PCAN channel is a TCP
// connection to a virtual CAN bus on this machine: a relay that passes every frame written by one
// node to all other nodes (stubs/CaltatraPump hosts one). The bus of channel Usb01 is found at
// 127.0.0.1 on the port given by the environment variable PCAN_VIRTUAL_BUS_PORT (default 29536);
// channel UsbNN uses that port + NN - 1. A frame on the wire is 14 bytes: ID (4, little-endian),
// message type (1), DLC (1), 8 data bytes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Peak.Can.Basic
{
    public static class Api
    {
        public const int DefaultBusPort = 29536;
        public const int FrameSize = 14;

        private class ChannelState
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public readonly ConcurrentQueue<PcanMessage> Received = new ConcurrentQueue<PcanMessage>();
            public readonly List<Tuple<uint, uint, FilterMode>> Filters = new List<Tuple<uint, uint, FilterMode>>();
            public bool FilterClosed;
            public volatile bool Lost;
        }

        private static readonly ConcurrentDictionary<PcanChannel, ChannelState> channels = new ConcurrentDictionary<PcanChannel, ChannelState>();

        /// <summary>
        /// The port of the virtual bus behind a channel.
        /// </summary>
        public static int GetBusPort(PcanChannel channel)
        {
            var basePort = DefaultBusPort;
            if (int.TryParse(Environment.GetEnvironmentVariable("PCAN_VIRTUAL_BUS_PORT"), out var port))
                basePort = port;
            return basePort + ((int)channel - (int)PcanChannel.Usb01);
        }

        public static PcanStatus Initialize(PcanChannel channel, Bitrate bitrate)
        {
            if (channels.ContainsKey(channel))
                return PcanStatus.HardwareInUse;
            var client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(IPAddress.Loopback, GetBusPort(channel)).Wait(1000))
                {
                    client.Close();
                    return PcanStatus.IllegalHardware;
                }
            }
            catch (Exception)
            {
                client.Close();
                return PcanStatus.IllegalHardware;
            }
            client.NoDelay = true;
            var state = new ChannelState { Client = client, Stream = client.GetStream() };
            channels[channel] = state;
            var reader = new Thread(() => ReceiveLoop(state)) { IsBackground = true, Name = "PCAN " + channel };
            reader.Start();
            return PcanStatus.OK;
        }

        public static PcanStatus Uninitialize(PcanChannel channel)
        {
            if (!channels.TryRemove(channel, out var state))
                return PcanStatus.Initialize;
            state.Client.Close();
            return PcanStatus.OK;
        }

        public static PcanStatus SetValue(PcanChannel channel, PcanParameter parameter, uint value)
        {
            if (!channels.TryGetValue(channel, out var state))
                return PcanStatus.Initialize;
            if (parameter != PcanParameter.MessageFilter)
                return PcanStatus.IllegalParameterType;
            lock (state.Filters)
            {
                // 0 closes the filter (nothing passes until FilterMessages opens ranges), 1 opens it
                // for every frame.
                state.Filters.Clear();
                state.FilterClosed = value == 0;
            }
            return PcanStatus.OK;
        }

        public static PcanStatus FilterMessages(PcanChannel channel, uint fromId, uint toId, FilterMode mode)
        {
            if (!channels.TryGetValue(channel, out var state))
                return PcanStatus.Initialize;
            lock (state.Filters)
                state.Filters.Add(Tuple.Create(fromId, toId, mode));
            return PcanStatus.OK;
        }

        public static PcanStatus GetAttachedChannels(out PcanChannelInformation[] channelsInformation)
        {
            var list = new List<PcanChannelInformation>();
            foreach (PcanChannel channel in Enum.GetValues(typeof(PcanChannel)))
            {
                ChannelCondition condition;
                if (channels.ContainsKey(channel))
                    condition = ChannelCondition.Occupied;
                else if (BusReachable(channel))
                    condition = ChannelCondition.Available;
                else
                    continue;
                list.Add(new PcanChannelInformation { ChannelHandle = channel, DeviceName = "VirtualBus", ChannelCondition = condition });
            }
            channelsInformation = list.ToArray();
            return PcanStatus.OK;
        }

        public static PcanStatus Read(PcanChannel channel, ref PcanMessage message)
        {
            if (!channels.TryGetValue(channel, out var state))
                return PcanStatus.Initialize;
            if (state.Received.TryDequeue(out var received))
            {
                message = received;
                return PcanStatus.OK;
            }
            return state.Lost ? PcanStatus.BusOff : PcanStatus.ReceiveQueueEmpty;
        }

        public static PcanStatus Write(PcanChannel channel, PcanMessage message)
        {
            if (!channels.TryGetValue(channel, out var state))
                return PcanStatus.Initialize;
            try
            {
                var frame = Encode(message);
                lock (state.Stream)
                    state.Stream.Write(frame, 0, frame.Length);
                return PcanStatus.OK;
            }
            catch (Exception)
            {
                state.Lost = true;
                return PcanStatus.BusOff;
            }
        }

        public static byte[] Encode(PcanMessage message)
        {
            var frame = new byte[FrameSize];
            BitConverter.GetBytes(message.ID).CopyTo(frame, 0);
            frame[4] = (byte)message.MsgType;
            frame[5] = message.DLC;
            var data = (byte[])message.Data;
            Buffer.BlockCopy(data, 0, frame, 6, Math.Min(8, data.Length));
            return frame;
        }

        public static PcanMessage Decode(byte[] frame)
        {
            var data = new byte[8];
            Buffer.BlockCopy(frame, 6, data, 0, 8);
            return new PcanMessage(BitConverter.ToUInt32(frame, 0), (MessageType)frame[4], frame[5], data, false);
        }

        private static bool BusReachable(PcanChannel channel)
        {
            try
            {
                using (var client = new TcpClient())
                    return client.ConnectAsync(IPAddress.Loopback, GetBusPort(channel)).Wait(200) && client.Connected;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static void ReceiveLoop(ChannelState state)
        {
            var frame = new byte[FrameSize];
            try
            {
                while (true)
                {
                    var offset = 0;
                    while (offset < FrameSize)
                    {
                        var read = state.Stream.Read(frame, offset, FrameSize - offset);
                        if (read == 0)
                            throw new IOException("Bus closed.");
                        offset += read;
                    }
                    var message = Decode(frame);
                    if (Accepts(state, message))
                        state.Received.Enqueue(message);
                }
            }
            catch (Exception)
            {
                state.Lost = true;
            }
        }

        private static bool Accepts(ChannelState state, PcanMessage message)
        {
            lock (state.Filters)
            {
                if (!state.FilterClosed && state.Filters.Count == 0)
                    return true;
                var mode = message.MsgType == MessageType.Extended ? FilterMode.Extended : FilterMode.Standard;
                foreach (var filter in state.Filters)
                {
                    if (filter.Item3 == mode && message.ID >= filter.Item1 && message.ID <= filter.Item2)
                        return true;
                }
                return false;
            }
        }
    }
}
