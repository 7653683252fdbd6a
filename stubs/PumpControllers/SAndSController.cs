// Stand-in for an S&S pump controller on a serial line (a pseudo-terminal). It answers the line
// protocol of 050's SAndSSerial: "Rxx" -> "Dxx" + block as hex (block 00 live data, 01..0D the
// configuration blocks), "Wxx<hex>" stores a block -> "Axx", "Kxx" presses a panel key (start,
// stop, throttle, gears, neutral, e-stop, total reset, trip reset). Values are imperial.
using System;
using System.Text;
using System.Threading;

namespace PumpControllerStandIns
{
    public class SAndSController : IDisposable
    {
        private readonly PseudoTerminal terminal = new PseudoTerminal();
        private readonly byte[][] blocks = new byte[14][];
        private DateTime lastTotal = DateTime.Now;
        private float total;

        public string PortName => terminal.SlavePath;
        public bool EngineRunning { get; private set; }
        public float Throttle { get; private set; }
        public short Gear { get; private set; }
        public bool EStop { get; private set; }

        public byte[] Block(int id) => blocks[id];

        public SAndSController()
        {
            var sizes = new[] { 60, 57, 44, 44, 44, 44, 44, 44, 44, 44, 39, 44, 128, 64 };
            for (int i = 0; i < blocks.Length; i++) blocks[i] = new byte[sizes[i]];
            blocks[1][0] = 1;                                   // engine model
            blocks[1][1] = 2;                                   // transmission model (8 gears)
            blocks[1][2] = 5;                                   // plungers
            BitConverter.GetBytes((ushort)9500).CopyTo(blocks[1], 7);
            BitConverter.GetBytes(200f).CopyTo(blocks[13], 40); // trans oil overtemperature trip, °F
            BitConverter.GetBytes(100f).CopyTo(blocks[13], 44); // trans oil underpressure trip, psi
            BitConverter.GetBytes(20f).CopyTo(blocks[13], 52);  // lube oil underpressure trip
            BitConverter.GetBytes(15f).CopyTo(blocks[13], 24);  // suction underpressure trip
            new Thread(ReadLoop) { IsBackground = true, Name = "S&S line" }.Start();
        }

        public void Dispose()
        {
            terminal.Dispose();
        }

        private void ReadLoop()
        {
            var buffer = new byte[256];
            var line = new StringBuilder();
            int count;
            while ((count = terminal.Read(buffer)) > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    var c = (char)buffer[i];
                    if (c == '\n')
                    {
                        var answer = Handle(line.ToString().Trim());
                        line.Clear();
                        if (answer != null)
                            terminal.Write(Encoding.ASCII.GetBytes(answer + "\r\n"));
                    }
                    else
                        line.Append(c);
                }
            }
        }

        private string Handle(string frame)
        {
            if (frame.Length < 3) return null;
            var id = Convert.ToInt32(frame.Substring(1, 2), 16);
            lock (this)
            {
                switch (frame[0])
                {
                    case 'R':
                        if (id == 0) UpdateLiveData();
                        return id < blocks.Length ? "D" + frame.Substring(1, 2) + BitConverter.ToString(blocks[id]).Replace("-", "") : null;
                    case 'W':
                        if (id < blocks.Length)
                        {
                            var hex = frame.Substring(3);
                            for (int i = 0; i < blocks[id].Length && 2 * i + 1 < hex.Length; i++)
                                blocks[id][i] = Convert.ToByte(hex.Substring(2 * i, 2), 16);
                        }
                        return "A" + frame.Substring(1, 2);
                    case 'K':
                        Key(id);
                        return null;
                }
            }
            return null;
        }

        private void Key(int key)
        {
            switch (key)
            {
                case 0x01: if (!EStop) { EngineRunning = true; Throttle = 0; } break;
                case 0x02: EngineRunning = false; Gear = 0; break;
                case 0x03: Throttle = Math.Min(100, Throttle + 5); break;
                case 0x04: Throttle = Math.Max(0, Throttle - 5); break;
                case 0x05: if (EngineRunning && Gear < 8) Gear++; break;
                case 0x06: if (Gear > 0) Gear--; break;
                case 0x07: Gear = 0; break;
                case 0x08: EStop = !EStop; if (EStop) { EngineRunning = false; Gear = 0; } break;
                case 0x09: total = 0; break;
                case 0x0A: EStop = false; break;
            }
        }

        private void UpdateLiveData()
        {
            var now = DateTime.Now;
            var rate = EngineRunning ? Gear * 1.2f : 0;
            total += rate / 60 * (float)(now - lastTotal).TotalSeconds;
            lastTotal = now;
            var pressure = EngineRunning ? 500 + Gear * 900 : 0;
            var values = new[] { EngineRunning ? 700 + Throttle * 14 : 0, 62, 180, 280, 175, 70, 140, 80, pressure, rate, total, pressure * rate / 40.8f, 27.5f, Throttle };
            for (int i = 0; i < values.Length; i++)
                BitConverter.GetBytes(values[i]).CopyTo(blocks[0], 4 * i);
            BitConverter.GetBytes(Gear).CopyTo(blocks[0], 56);
            blocks[0][58] = (byte)(Gear > 0 && EngineRunning ? 4 : 2);
            blocks[0][59] = (byte)(EStop ? 1 : 0);
        }
    }
}
