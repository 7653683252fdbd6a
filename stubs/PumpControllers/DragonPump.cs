// Stand-in for a Dragon pump controller: a Modbus TCP server on 127.0.0.1 with the input registers
// (0..119, scaled integers), holding registers (speed 0, overpressure 5, gear 6), coils (commands
// 35..46) and discrete inputs (states) that 050_PumpControl reads and writes. Gears are coded
// 125 + gear, speed set points 10..850 for 0..100 %.
using System;
using System.Threading;

namespace PumpControllerStandIns
{
    public class DragonPump : IDisposable
    {
        public const int CONNECT_COIL = 35, START_COIL = 36, STOP_COIL = 37, CALIBRATE_COIL = 38, RESET_TOTAL_COIL = 39,
            INSTANT_NEUTRAL_COIL = 40, E_STOP_COIL = 41, HEARTBEAT_COIL = 45, LOCKUP_INHIBIT_COIL = 46;

        private readonly ModbusServer server;
        private readonly Timer timer;
        private readonly bool[] previousCoils = new bool[64];
        private DateTime lastTick = DateTime.Now;
        private float total;

        public int Port => server.Port;
        public bool EngineRunning { get; private set; }
        public bool Connected => server.DiscreteInputs[16];
        public bool EStop => server.Coils[E_STOP_COIL];
        public bool LockupInhibit => server.DiscreteInputs[16 + 13];
        public int GearRaw => server.HoldingRegisters[6];
        public int SpeedRaw => server.HoldingRegisters[0];
        public int OverpressureSetpoint => server.InputRegisters[34];
        public int HeartbeatChanges { get; private set; }

        public DragonPump(int port = 0)
        {
            server = new ModbusServer(port, 120, 64);
            lock (server.Lock)
            {
                server.InputRegisters[0] = 17500;        // coolant temperature * 100, °F
                server.InputRegisters[1] = 19000;        // oil temperature * 100
                server.InputRegisters[4] = 2750;         // battery voltage * 100
                server.InputRegisters[7] = 6000;         // oil pressure * 100
                server.InputRegisters[9] = 1200;         // engine hours
                server.InputRegisters[94] = 134;         // gear control max (9)
                server.InputRegisters[34] = 9000;        // overpressure set point
                server.HoldingRegisters[0] = 10;
                server.HoldingRegisters[5] = 9000;
                server.HoldingRegisters[6] = 125;
                // One active engine fault: SPN 110 (coolant temperature), FMI 0.
                server.InputRegisters[50] = 110;
                server.InputRegisters[60] = 0;
            }
            server.Written += Server_Written;
            timer = new Timer(_ => Tick(), null, 200, 200);
        }

        public void Dispose()
        {
            timer.Dispose();
            server.Dispose();
        }

        private bool Raised(int coil) => server.Coils[coil] && !previousCoils[coil];

        private void Server_Written(byte function, int address)
        {
            server.DiscreteInputs[16] = server.Coils[CONNECT_COIL];
            if (server.Coils[CONNECT_COIL])
            {
                if (Raised(START_COIL)) EngineRunning = true;
                if (Raised(STOP_COIL) || Raised(E_STOP_COIL)) EngineRunning = false;
                if (Raised(RESET_TOTAL_COIL)) total = 0;
                if (Raised(INSTANT_NEUTRAL_COIL)) server.HoldingRegisters[6] = 125;
                server.DiscreteInputs[16 + 13] = server.Coils[LOCKUP_INHIBIT_COIL];
            }
            if (server.Coils[HEARTBEAT_COIL] != previousCoils[HEARTBEAT_COIL]) HeartbeatChanges++;
            Array.Copy(server.Coils, previousCoils, previousCoils.Length);

            var gear = server.HoldingRegisters[6];
            server.InputRegisters[18] = gear;
            server.InputRegisters[43] = gear;
            server.InputRegisters[44] = gear;
            server.InputRegisters[90] = gear;
            server.InputRegisters[34] = server.HoldingRegisters[5];
        }

        private void Tick()
        {
            lock (server.Lock)
            {
                var now = DateTime.Now;
                var seconds = (float)(now - lastTick).TotalSeconds;
                lastTick = now;

                var speed = EngineRunning ? 700 + (server.HoldingRegisters[0] - 10) / 840f * 1400 : 0;
                server.InputRegisters[8] = (ushort)speed;
                server.InputRegisters[46] = (ushort)speed;
                var gear = Math.Max(0, server.HoldingRegisters[6] - 125);
                var rate = EngineRunning ? gear * 1.2f : 0;
                total += rate / 60 * seconds;
                server.InputRegisters[31] = (ushort)(rate * 1000);
                server.InputRegisters[32] = (ushort)(total * 10);
                server.InputRegisters[28] = (ushort)(EngineRunning ? 500 + gear * 900 : 0);
                server.InputRegisters[25] = (ushort)(gear > 0 && speed > 1000 ? 2 : 0);
                server.InputRegisters[16] = (ushort)(EngineRunning ? 2000 + gear * 800 : 0);
            }
        }
    }
}
