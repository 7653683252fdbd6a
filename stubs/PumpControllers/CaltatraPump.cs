// Stand-in for a Caltatra pump on the virtual CAN bus: a node connected to the bus relay
// (VirtualCanBus, frames as in stubs/PCANBasic) that broadcasts its 5-character identity with its control state (0 free, 1..3 handshake steps),
// follows the control handshake (frame 0xFF), sends its data frames 0x01..0x17 and acts on the
// control frame 0x80 (throttle, gear, brake, neutral, run, start, e-stop, total reset, stop,
// lockup inhibit) and on the overpressure frame 0x17. IDs: 0x18 | destination | CMI | source.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Peak.Can.Basic;

namespace PumpControllerStandIns
{
    public class CaltatraPump : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private readonly NetworkStream stream;
        private readonly byte address;
        private readonly byte[] pumpId;
        private readonly Timer timer;
        private readonly Thread reader;
        private volatile bool running = true;
        private DateTime lastTick = DateTime.Now;
        private float total;

        public byte State { get; private set; }
        public bool EngineRunning { get; private set; }
        public byte Throttle { get; private set; }
        public byte Gear { get; private set; }
        public bool EStop { get; private set; }
        public bool LockupInhibit { get; private set; }
        public int OverpressureSetpoint { get; private set; } = 9000;
        public int EngineSpn { get; set; } = 100;
        public byte EngineFmi { get; set; } = 1;

        public CaltatraPump(int busPort, string id, byte address)
        {
            this.address = address;
            pumpId = Encoding.ASCII.GetBytes(id.PadRight(5).Substring(0, 5));
            client.Connect(IPAddress.Loopback, busPort);
            client.NoDelay = true;
            stream = client.GetStream();
            reader = new Thread(ReadLoop) { IsBackground = true, Name = "Caltatra pump" };
            reader.Start();
            timer = new Timer(_ => Tick(), null, 0, 250);
        }

        public void Dispose()
        {
            running = false;
            timer.Dispose();
            client.Close();
        }

        private void Send(byte destination, byte cmi, byte[] data)
        {
            var id = 0x18000000u | (uint)destination << 16 | (uint)cmi << 8 | address;
            var frame = Api.Encode(new PcanMessage(id, MessageType.Extended, 8, data));
            lock (stream)
                stream.Write(frame, 0, frame.Length);
        }

        private void ReadLoop()
        {
            var frame = new byte[Api.FrameSize];
            while (running)
            {
                try
                {
                    var offset = 0;
                    while (offset < frame.Length)
                    {
                        var read = stream.Read(frame, offset, frame.Length - offset);
                        if (read == 0) throw new IOException("closed");
                        offset += read;
                    }
                }
                catch (Exception)
                {
                    return;
                }
                var message = Api.Decode(frame);

                var destination = (byte)(message.ID >> 16);
                var cmi = (byte)(message.ID >> 8);
                var data = (byte[])message.Data;
                if (destination != address) continue;
                lock (this)
                {
                    if (cmi == 0xFF)
                        State = data[7];
                    else if (cmi == 0x80 && State == 3)
                        Control(data);
                    else if (cmi == 0x17 && State == 3)
                        OverpressureSetpoint = data[6] | data[7] << 8;
                }
            }
        }

        private void Control(byte[] data)
        {
            Throttle = data[0];
            Gear = data[1];
            var start = (data[2] & 1 << 4) != 0;
            var stop = (data[3] & 1 << 6) != 0;
            EStop = (data[2] & 1 << 5) != 0;
            if (start && !EStop) EngineRunning = true;
            if (stop || EStop) EngineRunning = false;
            if ((data[2] & 1 << 6) != 0) total = 0;
            if ((data[2] & 1 << 1) != 0 || (data[3] & 1 << 7) != 0) Gear = 0;
            LockupInhibit = (data[6] & 1) != 0;
        }

        private void Tick()
        {
            lock (this)
            {
                var now = DateTime.Now;
                var seconds = (float)(now - lastTick).TotalSeconds;
                lastTick = now;

                var identity = new byte[8];
                Array.Copy(pumpId, identity, 5);
                identity[7] = State;
                Send(0xFF, 0xFF, identity);
                if (State != 3) return;

                var rpm = EngineRunning ? 700 + Throttle * 14 : 0;
                var gear = EngineRunning ? Gear : (byte)0;
                var rate = gear * 1.2f;
                total += rate / 60 * seconds;
                var pressure = EngineRunning ? 500 + gear * 900 : 0;
                Send(0x00, 0x01, Pack(rpm, 2, pressure + 5000, 2, (int)(rate * 10), 2, (int)total, 2));
                var frame2 = Pack(gear, 1, 175 + 100, 2, 2800 + 1250, 2);
                frame2[6] = (byte)((EStop ? 1 << 3 : 0) | (EngineRunning ? 1 << 7 : 0) | (gear > 0 && rpm > 1000 ? 1 << 6 : 0));
                frame2[7] = Throttle;
                Send(0x00, 0x02, frame2);
                Send(0x00, 0x03, Pack(EngineRunning ? 100 + gear * 40 : 100, 2, 180 + 100, 2, 620 + 750, 2));
                Send(0x00, 0x04, Pack(140 + 100, 2, 700 + 750, 2, 20, 1, 50, 1, 800 + 1000, 2));
                Send(0x00, 0x06, Pack(EngineSpn, 3, EngineFmi, 1));
                Send(0x00, 0x17, Pack(0, 6, OverpressureSetpoint, 2));
            }
        }

        /// <summary>
        /// Packs (value, byte count) pairs little-endian into an 8-byte frame.
        /// </summary>
        private static byte[] Pack(params int[] valuesAndLengths)
        {
            var data = new byte[8];
            var offset = 0;
            for (int i = 0; i < valuesAndLengths.Length; i += 2)
            {
                for (int b = 0; b < valuesAndLengths[i + 1]; b++)
                    data[offset++] = (byte)(valuesAndLengths[i] >> 8 * b);
            }
            return data;
        }
    }
}
