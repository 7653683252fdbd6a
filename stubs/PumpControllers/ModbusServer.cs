// Stand-in device support: a small Modbus TCP server on 127.0.0.1 (function codes 1, 2, 3, 4, 5, 6
// and 16) holding coils, discrete inputs, holding and input registers. The pump stand-ins build
// on it and act on what is written.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace PumpControllerStandIns
{
    public class ModbusServer : IDisposable
    {
        private readonly TcpListener listener;
        private volatile bool running = true;

        public readonly object Lock = new object();
        public readonly ushort[] HoldingRegisters;
        public readonly ushort[] InputRegisters;
        public readonly bool[] Coils;
        public readonly bool[] DiscreteInputs;

        /// <summary>
        /// Called under Lock after every write request, with the function code and start address.
        /// </summary>
        public event Action<byte, int> Written;

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public ModbusServer(int port, int registers, int bits)
        {
            HoldingRegisters = new ushort[registers];
            InputRegisters = new ushort[registers];
            Coils = new bool[bits];
            DiscreteInputs = new bool[bits];
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "Modbus server" }.Start();
        }

        public void Dispose()
        {
            running = false;
            listener.Stop();
        }

        private void AcceptLoop()
        {
            while (running)
            {
                try
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "Modbus client" }.Start();
                }
                catch (Exception)
                {
                    if (!running) return;
                }
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                var stream = client.GetStream();
                try
                {
                    while (running)
                    {
                        var header = ReadExactly(stream, 7);
                        var pdu = ReadExactly(stream, ((header[4] << 8) | header[5]) - 1);
                        var response = Handle(pdu);
                        var frame = new byte[7 + response.Length];
                        Buffer.BlockCopy(header, 0, frame, 0, 4);
                        frame[4] = (byte)((response.Length + 1) >> 8);
                        frame[5] = (byte)(response.Length + 1);
                        frame[6] = header[6];
                        Buffer.BlockCopy(response, 0, frame, 7, response.Length);
                        stream.Write(frame, 0, frame.Length);
                    }
                }
                catch (Exception)
                {
                    // The client went away.
                }
            }
        }

        private byte[] Handle(byte[] pdu)
        {
            var function = pdu[0];
            var address = (pdu[1] << 8) | pdu[2];
            var value = (pdu[3] << 8) | pdu[4];
            lock (Lock)
            {
                try
                {
                    switch (function)
                    {
                        case 0x01:
                        case 0x02:
                            {
                                var bits = function == 0x01 ? Coils : DiscreteInputs;
                                var data = new byte[(value + 7) / 8];
                                for (int i = 0; i < value; i++)
                                    if (bits[address + i]) data[i / 8] |= (byte)(1 << (i % 8));
                                return Concat(new byte[] { function, (byte)data.Length }, data);
                            }
                        case 0x03:
                        case 0x04:
                            {
                                var registers = function == 0x03 ? HoldingRegisters : InputRegisters;
                                var data = new byte[value * 2];
                                for (int i = 0; i < value; i++)
                                {
                                    data[2 * i] = (byte)(registers[address + i] >> 8);
                                    data[2 * i + 1] = (byte)registers[address + i];
                                }
                                return Concat(new byte[] { function, (byte)data.Length }, data);
                            }
                        case 0x05:
                            Coils[address] = value == 0xFF00;
                            Written?.Invoke(function, address);
                            return pdu;
                        case 0x06:
                            HoldingRegisters[address] = (ushort)value;
                            Written?.Invoke(function, address);
                            return pdu;
                        case 0x10:
                            for (int i = 0; i < value; i++)
                                HoldingRegisters[address + i] = (ushort)((pdu[6 + 2 * i] << 8) | pdu[7 + 2 * i]);
                            Written?.Invoke(function, address);
                            return new byte[] { function, pdu[1], pdu[2], pdu[3], pdu[4] };
                        default:
                            return new byte[] { (byte)(function | 0x80), 0x01 };
                    }
                }
                catch (IndexOutOfRangeException)
                {
                    return new byte[] { (byte)(function | 0x80), 0x02 };
                }
            }
        }

        private static byte[] Concat(byte[] a, byte[] b)
        {
            var result = new byte[a.Length + b.Length];
            Buffer.BlockCopy(a, 0, result, 0, a.Length);
            Buffer.BlockCopy(b, 0, result, a.Length, b.Length);
            return result;
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            var buffer = new byte[count];
            var offset = 0;
            while (offset < count)
            {
                var read = stream.Read(buffer, offset, count - offset);
                if (read == 0) throw new IOException("closed");
                offset += read;
            }
            return buffer;
        }
    }
}
