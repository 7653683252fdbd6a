using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NorvaDor.Dsmps.Common.Logger;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    /// <summary>
    /// A PEAK PCAN-USB channel through the PCAN-Basic driver (PCANBasic.dll), at 500 kbit/s.
    /// </summary>
    public class PCANHandler : CanHandler
    {
        private const ushort PcanUsbBus1 = 0x51;
        private const int PcanUsbBusCount = 8;
        private const ushort PcanBaud500K = 0x001C;
        private const byte PcanChannelCondition = 0x0D;
        private const uint PcanChannelAvailable = 1;
        private const uint PcanErrorOk = 0;
        private const byte PcanMessageStandard = 0;

        private readonly ushort _channel;

        public PCANHandler(string portName, IApplicationLogger logger, ushort channel) : base(portName, logger)
        {
            _channel = channel;
        }

        /// <summary>
        /// The attached PCAN-USB channels by name; empty when the driver is not installed, null when the driver
        /// cannot be asked.
        /// </summary>
        public static Dictionary<string, ushort> GetPCANPortInfos()
        {
            var ports = new Dictionary<string, ushort>();
            try
            {
                for (var i = 0; i < PcanUsbBusCount; i++)
                {
                    var channel = (ushort)(PcanUsbBus1 + i);
                    if (CAN_GetValue(channel, PcanChannelCondition, out var condition, sizeof(uint)) != PcanErrorOk)
                    {
                        return null;
                    }
                    if ((condition & PcanChannelAvailable) != 0)
                    {
                        ports.Add("PCAN_USBBUS" + (i + 1), channel);
                    }
                }
            }
            catch (DllNotFoundException)
            {
                // No PCAN driver on this machine, so no PCAN adapter either.
            }
            return ports;
        }

        protected override void Open()
        {
            var status = CAN_Initialize(_channel, PcanBaud500K, 0, 0, 0);
            if (status != PcanErrorOk)
            {
                throw new Exception("PCAN channel " + PortName + " cannot be opened, status 0x" + status.ToString("X"));
            }
        }

        protected override void Close()
        {
            CAN_Uninitialize(_channel);
        }

        protected override bool TryRead(out int id, out byte[] data)
        {
            id = 0;
            data = null;
            if (CAN_Read(_channel, out var message, out _) != PcanErrorOk)
            {
                return false;
            }
            id = (int)message.ID;
            data = new byte[message.LEN];
            Array.Copy(message.DATA, data, message.LEN);
            return true;
        }

        protected override void Write(int id, byte[] data)
        {
            var message = new PcanMessage { ID = (uint)id, MSGTYPE = PcanMessageStandard, LEN = (byte)data.Length, DATA = new byte[8] };
            Array.Copy(data, message.DATA, data.Length);
            var status = CAN_Write(_channel, ref message);
            if (status != PcanErrorOk)
            {
                Logger.Warn("PCAN write on {0} failed, status 0x{1:X}", PortName, status);
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PcanMessage
        {
            public uint ID;
            public byte MSGTYPE;
            public byte LEN;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] DATA;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PcanTimestamp
        {
            public uint millis;
            public ushort millis_overflow;
            public ushort micros;
        }

        [DllImport("PCANBasic.dll")]
        private static extern uint CAN_Initialize(ushort channel, ushort btr0Btr1, byte hwType, uint ioPort, ushort interrupt);

        [DllImport("PCANBasic.dll")]
        private static extern uint CAN_Uninitialize(ushort channel);

        [DllImport("PCANBasic.dll")]
        private static extern uint CAN_Read(ushort channel, out PcanMessage message, out PcanTimestamp timestamp);

        [DllImport("PCANBasic.dll")]
        private static extern uint CAN_Write(ushort channel, ref PcanMessage message);

        [DllImport("PCANBasic.dll")]
        private static extern uint CAN_GetValue(ushort channel, byte parameter, out uint buffer, uint bufferLength);
    }
}
