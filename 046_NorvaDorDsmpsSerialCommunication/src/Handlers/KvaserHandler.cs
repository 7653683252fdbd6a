using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using NorvaDor.Dsmps.Common.Logger;

namespace NorvaDor.Dsmps.SerialCommunication.Handlers
{
    /// <summary>
    /// A Kvaser CAN channel through Kvaser CANlib (canlib32.dll), at 500 kbit/s.
    /// </summary>
    public class KvaserHandler : CanHandler
    {
        private const int CanOk = 0;
        private const int CanBitrate500K = -2;

        private readonly int _channel;
        private int _handle = -1;

        public KvaserHandler(string portName, IApplicationLogger logger, int channel) : base(portName, logger)
        {
            _channel = channel;
        }

        /// <summary>
        /// The Kvaser channels by name; empty when CANlib is not installed, null when CANlib cannot be asked.
        /// </summary>
        public static Dictionary<string, int> GetKvaserPortInfos()
        {
            var ports = new Dictionary<string, int>();
            try
            {
                canInitializeLibrary();
                if (canGetNumberOfChannels(out var count) != CanOk)
                {
                    return null;
                }
                for (var i = 0; i < count; i++)
                {
                    ports.Add("Kvaser CAN " + (i + 1), i);
                }
            }
            catch (DllNotFoundException)
            {
                // No CANlib on this machine, so no Kvaser interface either.
            }
            return ports;
        }

        protected override void Open()
        {
            _handle = canOpenChannel(_channel, 0);
            if (_handle < 0 || canSetBusParams(_handle, CanBitrate500K, 0, 0, 0, 0, 0) != CanOk || canBusOn(_handle) != CanOk)
            {
                throw new Exception("Kvaser channel " + PortName + " cannot be opened");
            }
        }

        protected override void Close()
        {
            canBusOff(_handle);
            canClose(_handle);
            _handle = -1;
        }

        protected override bool TryRead(out int id, out byte[] data)
        {
            var buffer = new byte[8];
            data = null;
            if (canRead(_handle, out id, buffer, out var dlc, out _, out _) != CanOk)
            {
                return false;
            }
            data = new byte[Math.Min(dlc, 8)];
            Array.Copy(buffer, data, data.Length);
            return true;
        }

        protected override void Write(int id, byte[] data)
        {
            if (canWrite(_handle, id, data, data.Length, 0) != CanOk)
            {
                Logger.Warn("Kvaser write on {0} failed", PortName);
            }
        }

        [DllImport("canlib32.dll")]
        private static extern void canInitializeLibrary();

        [DllImport("canlib32.dll")]
        private static extern int canGetNumberOfChannels(out int channelCount);

        [DllImport("canlib32.dll")]
        private static extern int canOpenChannel(int channel, int flags);

        [DllImport("canlib32.dll")]
        private static extern int canSetBusParams(int handle, int freq, int tseg1, int tseg2, int sjw, int noSamp, int syncmode);

        [DllImport("canlib32.dll")]
        private static extern int canBusOn(int handle);

        [DllImport("canlib32.dll")]
        private static extern int canBusOff(int handle);

        [DllImport("canlib32.dll")]
        private static extern int canClose(int handle);

        [DllImport("canlib32.dll")]
        private static extern int canRead(int handle, out int id, byte[] msg, out int dlc, out int flag, out long time);

        [DllImport("canlib32.dll")]
        private static extern int canWrite(int handle, int id, byte[] msg, int dlc, int flag);
    }
}
