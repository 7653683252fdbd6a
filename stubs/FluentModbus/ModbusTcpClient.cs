// Stand-in for the FluentModbus library (not served by any registry): a Modbus TCP client with the
// members 050_PumpControl calls. It speaks real Modbus TCP (MBAP header, function codes 1, 2, 3, 4,
// 5, 6 and 16) over a socket; multi-byte values are converted between the host order and the
// endianness given to Connect.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace FluentModbus
{
    public enum ModbusEndianness
    {
        LittleEndian = 1,
        BigEndian = 2
    }

    public class ModbusException : Exception
    {
        public ModbusException(byte exceptionCode, string message) : base(message)
        {
            ExceptionCode = exceptionCode;
        }

        public byte ExceptionCode { get; }
    }

    public class ModbusTcpClient
    {
        private TcpClient tcpClient;
        private NetworkStream stream;
        private ModbusEndianness endianness = ModbusEndianness.LittleEndian;
        private ushort transactionId;
        private readonly SemaphoreSlim transactionLock = new SemaphoreSlim(1, 1);

        public int ConnectTimeout { get; set; } = 1000;
        public int ReadTimeout { get; set; } = 1000;
        public int WriteTimeout { get; set; } = 1000;

        public bool IsConnected => tcpClient != null && tcpClient.Connected;

        public void Connect(IPEndPoint remoteEndpoint, ModbusEndianness endianness)
        {
            Disconnect();
            this.endianness = endianness;
            var client = new TcpClient(remoteEndpoint.AddressFamily);
            if (!client.ConnectAsync(remoteEndpoint.Address, remoteEndpoint.Port).Wait(ConnectTimeout))
            {
                client.Close();
                throw new TimeoutException($"Connecting to {remoteEndpoint} timed out.");
            }
            client.NoDelay = true;
            tcpClient = client;
            stream = client.GetStream();
            stream.ReadTimeout = ReadTimeout;
            stream.WriteTimeout = WriteTimeout;
        }

        public void Disconnect()
        {
            tcpClient?.Close();
            tcpClient = null;
            stream = null;
        }

        public async Task<Memory<T>> ReadHoldingRegistersAsync<T>(int unitIdentifier, int startingAddress, int count, CancellationToken cancellationToken = default) where T : unmanaged
        {
            var bytes = await ReadRegistersAsync(0x03, unitIdentifier, startingAddress, count * Marshal.SizeOf<T>() / 2, cancellationToken);
            return ToHost<T>(bytes);
        }

        public async Task<Memory<T>> ReadInputRegistersAsync<T>(int unitIdentifier, int startingAddress, int count, CancellationToken cancellationToken = default) where T : unmanaged
        {
            var bytes = await ReadRegistersAsync(0x04, unitIdentifier, startingAddress, count * Marshal.SizeOf<T>() / 2, cancellationToken);
            return ToHost<T>(bytes);
        }

        public async Task<Memory<byte>> ReadCoilsAsync(int unitIdentifier, int startingAddress, int quantity, CancellationToken cancellationToken = default)
        {
            return await ReadRegistersAsync(0x01, unitIdentifier, startingAddress, quantity, cancellationToken);
        }

        public async Task<Memory<byte>> ReadDiscreteInputsAsync(int unitIdentifier, int startingAddress, int quantity, CancellationToken cancellationToken = default)
        {
            return await ReadRegistersAsync(0x02, unitIdentifier, startingAddress, quantity, cancellationToken);
        }

        public Task WriteSingleCoilAsync(int unitIdentifier, int registerAddress, bool value, CancellationToken cancellationToken = default)
        {
            return TransactAsync(unitIdentifier, new byte[] { 0x05, Hi(registerAddress), Lo(registerAddress), (byte)(value ? 0xFF : 0x00), 0x00 }, cancellationToken);
        }

        public Task WriteSingleRegisterAsync(int unitIdentifier, int registerAddress, ushort value, CancellationToken cancellationToken = default)
        {
            // A single register is always sent high byte first, as the protocol defines it.
            return TransactAsync(unitIdentifier, new byte[] { 0x06, Hi(registerAddress), Lo(registerAddress), Hi(value), Lo(value) }, cancellationToken);
        }

        public Task WriteSingleRegisterAsync(int unitIdentifier, int registerAddress, short value, CancellationToken cancellationToken = default)
        {
            return WriteSingleRegisterAsync(unitIdentifier, registerAddress, unchecked((ushort)value), cancellationToken);
        }

        public Task WriteMultipleRegistersAsync<T>(int unitIdentifier, int startingAddress, T[] dataset, CancellationToken cancellationToken = default) where T : unmanaged
        {
            var data = ToWire(dataset);
            var pdu = new byte[6 + data.Length];
            pdu[0] = 0x10;
            pdu[1] = Hi(startingAddress);
            pdu[2] = Lo(startingAddress);
            pdu[3] = Hi(data.Length / 2);
            pdu[4] = Lo(data.Length / 2);
            pdu[5] = (byte)data.Length;
            Buffer.BlockCopy(data, 0, pdu, 6, data.Length);
            return TransactAsync(unitIdentifier, pdu, cancellationToken);
        }

        private async Task<byte[]> ReadRegistersAsync(byte functionCode, int unitIdentifier, int startingAddress, int quantity, CancellationToken cancellationToken)
        {
            var response = await TransactAsync(unitIdentifier, new byte[] { functionCode, Hi(startingAddress), Lo(startingAddress), Hi(quantity), Lo(quantity) }, cancellationToken);
            var data = new byte[response[1]];
            Buffer.BlockCopy(response, 2, data, 0, data.Length);
            return data;
        }

        private async Task<byte[]> TransactAsync(int unitIdentifier, byte[] pdu, CancellationToken cancellationToken)
        {
            await transactionLock.WaitAsync(cancellationToken);
            try
            {
                var s = stream ?? throw new InvalidOperationException("The client is not connected.");
                var id = ++transactionId;
                var frame = new byte[7 + pdu.Length];
                frame[0] = Hi(id);
                frame[1] = Lo(id);
                frame[4] = Hi(pdu.Length + 1);
                frame[5] = Lo(pdu.Length + 1);
                frame[6] = (byte)unitIdentifier;
                Buffer.BlockCopy(pdu, 0, frame, 7, pdu.Length);
                await s.WriteAsync(frame, 0, frame.Length, cancellationToken);

                var header = await ReadExactlyAsync(s, 7, cancellationToken);
                var length = (header[4] << 8) | header[5];
                var response = await ReadExactlyAsync(s, length - 1, cancellationToken);
                if (((header[0] << 8) | header[1]) != id)
                    throw new IOException("The transaction identifier of the response does not match the request.");
                if ((response[0] & 0x80) != 0)
                    throw new ModbusException(response[1], $"The server answered function 0x{pdu[0]:X2} with exception code {response[1]}.");
                return response;
            }
            finally
            {
                transactionLock.Release();
            }
        }

        private static async Task<byte[]> ReadExactlyAsync(Stream s, int count, CancellationToken cancellationToken)
        {
            var buffer = new byte[count];
            var offset = 0;
            while (offset < count)
            {
                var read = await s.ReadAsync(buffer, offset, count - offset, cancellationToken);
                if (read == 0)
                    throw new IOException("The connection was closed by the server.");
                offset += read;
            }
            return buffer;
        }

        private Memory<T> ToHost<T>(byte[] wire) where T : unmanaged
        {
            SwapElements(wire, Marshal.SizeOf<T>());
            return MemoryMarshal.Cast<byte, T>(wire).ToArray();
        }

        private byte[] ToWire<T>(T[] dataset) where T : unmanaged
        {
            var bytes = MemoryMarshal.AsBytes(dataset.AsSpan()).ToArray();
            SwapElements(bytes, Marshal.SizeOf<T>());
            return bytes;
        }

        /// <summary>
        /// Reverses the bytes of every element when the wanted order differs from the host order.
        /// </summary>
        private void SwapElements(byte[] bytes, int elementSize)
        {
            if ((endianness == ModbusEndianness.BigEndian) != BitConverter.IsLittleEndian)
                return;
            for (int i = 0; i + elementSize <= bytes.Length; i += elementSize)
                Array.Reverse(bytes, i, elementSize);
        }

        private static byte Hi(int value) => (byte)((value >> 8) & 0xFF);

        private static byte Lo(int value) => (byte)(value & 0xFF);
    }
}
