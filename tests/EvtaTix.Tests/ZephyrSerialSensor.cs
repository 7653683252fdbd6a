// Stand-in for a Zephyr heart-rate/ECG sensor on a serial line. The real serial class (SerialComm)
// needs a Windows COM port, so the sensor sits on the far end of the program's own in-memory serial
// line (MemorySerialComm) and is handed to the bootstrap as its DeviceSimulator. It plays a fixed
// script of Zephyr packets, framed here independently of the program's packet code, over and over,
// and ignores what the program sends it.
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using EvtaTix.Ascent.Device.Comm.Serial;
using EvtaTix.Ascent.Device.DeviceSimulation;

namespace EvtaTix.Tests
{
    public class ZephyrSerialSensor : BaseDeviceSimulator
    {
        private readonly List<byte[]> _script;

        public ZephyrSerialSensor(params byte[][] script)
        {
            _script = script.ToList();
        }

        protected override void SetupComm(int protocol)
        {
            SerialComm.Setup = new SerialSetup(0, 115200, 8, Parity.None, StopBits.One, Handshake.None);
        }

        protected override void SimulateDevice(CancellationToken cancelToken)
        {
            var buffer = new byte[256];
            for (int i = 0; !cancelToken.WaitHandle.WaitOne(20); i = (i + 1) % _script.Count)
            {
                while (SerialComm.RxCount > 0)
                {
                    SerialComm.ReadData(buffer, System.Math.Min(SerialComm.RxCount, buffer.Length), 10, cancelToken, out _);
                }
                SerialComm.WriteData(_script[i], _script[i].Length);
            }
        }

        /// <summary>
        /// General data packet (id 0x20): heart rate in payload bytes 9-10, battery percent in byte 51.
        /// </summary>
        public static byte[] GeneralPacket(short heartRate, byte battery)
        {
            var payload = new byte[53];
            payload[9] = (byte)heartRate;
            payload[10] = (byte)(heartRate >> 8);
            payload[51] = battery;
            return Frame(0x20, payload);
        }

        /// <summary>
        /// ECG waveform packet (id 0x22): 63 ten-bit samples packed least significant bit first from payload byte 9.
        /// </summary>
        public static byte[] EcgPacket(IList<short> samples)
        {
            var payload = new byte[88];
            for (int i = 0; i < samples.Count; i++)
            {
                for (int bit = 0; bit < 10; bit++)
                {
                    if ((samples[i] >> bit & 1) != 0)
                    {
                        int position = i * 10 + bit;
                        payload[9 + position / 8] |= (byte)(1 << (position % 8));
                    }
                }
            }
            return Frame(0x22, payload);
        }

        /// <summary>
        /// STX, message id, payload length, payload, CRC-8 of the payload (polynomial 0x8C, LSB first), ETX.
        /// </summary>
        public static byte[] Frame(byte messageId, byte[] payload)
        {
            byte crc = 0;
            foreach (byte b in payload)
            {
                crc ^= b;
                for (int i = 0; i < 8; i++)
                {
                    crc = (crc & 1) != 0 ? (byte)((crc >> 1) ^ 0x8C) : (byte)(crc >> 1);
                }
            }
            return new byte[] { 0x02, messageId, (byte)payload.Length }.Concat(payload).Concat(new byte[] { crc, 0x03 }).ToArray();
        }
    }
}
