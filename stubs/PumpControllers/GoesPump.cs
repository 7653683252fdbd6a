// Stand-in for a GOES pump controller: a Modbus TCP server on 127.0.0.1 with the holding-register
// map 050_PumpControl reads (control 0.., engine 100.., transmission 200.., pump 300.., hydraulic
// 400.., units 500.., diagnostics 600.., DM1 700.., info texts 800..). Floats and 32-bit values
// take two registers, high word first. It acts on what is written: take control (a pulse of the activate bit), the function
// bits (start, stop, instant neutral, lockup inhibit, calibration, totalizer reset, ITR, e-stop),
// gear, engine and C-pump speed and the overpressure set point.
using System;
using System.Threading;

namespace PumpControllerStandIns
{
    public class GoesPump : IDisposable
    {
        private readonly ModbusServer server;
        private readonly Timer timer;
        private ushort previousFunctions;
        private ushort previousMode;
        private DateTime lastTick = DateTime.Now;
        private float total;

        public int Port => server.Port;
        public bool EngineRunning { get; private set; }
        public float EngineSpeed => GetFloat(101);
        public short Gear => (short)Get(216);
        public bool ControlTaken => Get(1) == 4;
        public bool ActivateBit => (Get(2) & 1) != 0;
        public ushort Functions => Get(3);
        public float OverpressureSetpoint => GetFloat(327);
        public float CPumpSpeed => GetFloat(415);
        public float PumpTotal => GetFloat(317);

        public GoesPump(int port = 0, string name = "GOES-1")
        {
            server = new ModbusServer(port, 1300, 0);
            lock (server.Lock)
            {
                Set(0, 1);                      // protocol
                Set(4, 1 << 1 | 1 << 2);        // C-pump available, ITR installed
                Set(6, 9);                      // gear control max
                SetFloat(11, 9000);             // overpressure set point
                SetFloat(15, 26.8f);            // ITR battery voltages
                SetFloat(17, 25.9f);
                SetInt(50, 1520);               // work hours
                SetInt(52, 1210);
                SetFloat(113, 62);              // engine oil pressure, psi
                SetFloat(115, 190);             // engine oil temperature, °F
                SetFloat(123, 180);             // engine coolant temperature, °F
                SetFloat(143, 27.5f);           // battery voltage
                SetFloat(145, 1520);            // engine hours
                SetFloat(201, 280);             // transmission oil pressure
                SetFloat(203, 175);             // transmission oil temperature
                SetFloat(301, 70);              // power end lube oil pressure
                SetFloat(303, 140);             // power end lube oil temperature
                SetFloat(311, 80);              // suction pressure
                SetFloat(327, 9000);            // pump overpressure set point
                SetFloat(427, 120);             // hydraulic oil temperature
                // Units block: the unit code of each channel group (see Units/Units.txt).
                var units = new ushort[32];
                units[0] = 1; units[1] = 2; units[2] = 3; units[3] = 6; units[5] = 9; units[6] = 11; units[7] = 12;
                units[9] = 14; units[10] = 16; units[24] = 22; units[25] = 18; units[27] = 20; units[30] = 21;
                for (int i = 0; i < 32; i++) Set(500 + i, units[i]);
                SetText(800, name);
                SetText(850, "PN-0001");
                SetText(900, "Engine 16V");
                SetText(1000, "Transmission 9800");
                SetText(1100, "Pump Q10");
                SetText(1200, "Hydraulics H1");
            }
            server.Written += Server_Written;
            timer = new Timer(_ => Tick(), null, 200, 200);
        }

        public void Dispose()
        {
            timer.Dispose();
            server.Dispose();
        }

        /// <summary>
        /// The controller drops control (status register 0), as when its own panel takes it.
        /// </summary>
        public void DropControl()
        {
            lock (server.Lock)
                Set(1, 0);
        }

        /// <summary>
        /// Sets or clears a diagnostic bit (register 600..659).
        /// </summary>
        public void SetDiagnosticBit(int register, int bit, bool value)
        {
            lock (server.Lock)
                Set(register, (ushort)(value ? Get(register) | (1 << bit) : Get(register) & ~(1 << bit)));
        }

        /// <summary>
        /// Puts a J1939 fault into DM1 slot 0..7 of a source block (700 engine, 724 transmission,
        /// 748 pump, 772 hydraulic); SPN 0 empties the slot.
        /// </summary>
        public void SetDm1(int block, int slot, uint spn, byte fmi, byte oc)
        {
            lock (server.Lock)
            {
                SetInt(block + slot * 3, (int)spn);
                Set(block + slot * 3 + 2, (ushort)(fmi << 8 | oc));
            }
        }

        public void SetChannel(int register, float value)
        {
            lock (server.Lock)
                SetFloat(register, value);
        }

        private void Server_Written(byte function, int address)
        {
            // Control is taken on a rising edge of the activate bit (the program sends a pulse)
            // and kept.
            if ((Get(2) & ~previousMode & 1) != 0) Set(1, 4);
            previousMode = Get(2);

            var functions = Get(3);
            var raised = (ushort)(functions & ~previousFunctions);
            previousFunctions = functions;
            if ((raised & 1 << 0) != 0) EngineRunning = true;
            if ((raised & 1 << 1) != 0 || (raised & 1 << 7) != 0) EngineRunning = false;
            if ((raised & 1 << 2) != 0) Set(5, 0);
            if ((raised & 1 << 5) != 0) total = 0;
            if ((raised & 1 << 6) != 0) Set(4, (ushort)(Get(4) ^ 1 << 3));

            Set(215, Get(5));
            Set(216, Get(5));
            Set(218, Get(5));
            SetFloat(103, GetFloat(7));
            SetFloat(421, GetFloat(9));
            SetFloat(415, GetFloat(9) * 30);
            SetFloat(327, GetFloat(11));
        }

        private void Tick()
        {
            lock (server.Lock)
            {
                var now = DateTime.Now;
                var seconds = (float)(now - lastTick).TotalSeconds;
                lastTick = now;

                var speed = EngineRunning ? 700 + 14 * Math.Max(0, Math.Min(100, GetFloat(7))) : 0;
                SetFloat(101, speed);
                SetFloat(209, speed);
                var gear = (short)Get(216);
                var rate = EngineRunning && gear > 0 ? gear * 1.2f : 0;
                total += rate / 60 * seconds;
                SetFloat(315, rate);
                SetFloat(317, total);
                SetFloat(313, rate * 20);
                SetFloat(319, EngineRunning ? 500 + gear * 900 : 0);
                SetFloat(321, GetFloat(319));
                SetFloat(325, GetFloat(319) * rate / 40.8f);
                SetFloat(111, EngineRunning ? 20 + gear * 8 : 0);
                Set(220, (ushort)(gear > 0 && speed > 1000 ? 4 : 2));
            }
        }

        private ushort Get(int register) => server.HoldingRegisters[register];

        private void Set(int register, ushort value) => server.HoldingRegisters[register] = value;

        private void SetInt(int register, int value)
        {
            Set(register, (ushort)(value >> 16));
            Set(register + 1, (ushort)value);
        }

        private float GetFloat(int register)
        {
            var bits = Get(register) << 16 | Get(register + 1);
            return BitConverter.ToSingle(BitConverter.GetBytes(bits), 0);
        }

        private void SetFloat(int register, float value)
        {
            SetInt(register, BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
        }

        private void SetText(int register, string text)
        {
            Set(register + 1, (ushort)text.Length);
            for (int i = 0; i < text.Length; i++)
                Set(register + 2 + i, text[i]);
        }
    }
}
