// Stand-in for a BJ pump controller on a serial line (a pseudo-terminal): it shows a 4-line
// display, sent every 500 ms as ESC + "100"/"200"/"300"/"400" + line text, and acts on keypad
// bytes (shift up/down, throttle steps, stop, instant neutral, the PGM/EXIT/ENT menu with the
// working-pressure limit and number keys). Imperial layout.
using System;
using System.Text;
using System.Threading;

namespace PumpControllerStandIns
{
    public class BJController : IDisposable
    {
        private const byte PRG = 0x30, EXT = 0x31, ENT = 0x33, STP = 0x34, INS_NEU = 0x35, DN_SFT = 0x37, UP_SFT = 0x3B, DOT = 0x43, THR_S_UP = 0x48, THR_S_DN = 0x49;
        private static readonly byte[] Digits = { 0x3F, 0x44, 0x45, 0x46, 0x40, 0x41, 0x42, 0x3C, 0x3D, 0x3E };

        private readonly PseudoTerminal terminal = new PseudoTerminal();
        private readonly Timer timer;
        private int menu;           // 0 main screen, 1 main menu, 2 manual set, 3 working-pressure limit
        private string newSetting = "";

        public string PortName => terminal.SlavePath;
        public int Rpm { get; private set; }
        public int Gear { get; private set; }
        public int WorkingPressureLimit { get; private set; } = 9500;

        public BJController()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "BJ keys" }.Start();
            timer = new Timer(_ => SendDisplay(), null, 0, 500);
        }

        public void Dispose()
        {
            timer.Dispose();
            terminal.Dispose();
        }

        private void ReadLoop()
        {
            var buffer = new byte[64];
            int count;
            while ((count = terminal.Read(buffer)) > 0)
            {
                for (int i = 0; i < count; i++)
                    lock (this) Key(buffer[i]);
                SendDisplay();
            }
        }

        private void Key(byte key)
        {
            var digit = Array.IndexOf(Digits, key);
            switch (key)
            {
                case UP_SFT: if (Rpm > 0 && Gear < 8) Gear++; break;
                case DN_SFT: if (Gear > 0) Gear--; break;
                case THR_S_UP: Rpm = Math.Min(2100, Math.Max(600, Rpm + 50)); break;
                case THR_S_DN: if (Rpm > 600) Rpm -= 50; break;
                case STP: Rpm = 0; Gear = 0; break;
                case INS_NEU: Gear = 0; break;
                case PRG: menu = 1; break;
                case EXT: menu = Math.Max(0, menu - 1); newSetting = ""; break;
                case ENT:
                    if (menu == 3 && int.TryParse(newSetting, out var limit)) WorkingPressureLimit = limit;
                    newSetting = "";
                    break;
                default:
                    if (digit == 1 && menu is 1 or 2) menu++;
                    else if (menu == 3 && (digit >= 0 || key == DOT)) newSetting += digit >= 0 ? digit.ToString() : ".";
                    break;
            }
        }

        private void SendDisplay()
        {
            string[] lines;
            lock (this)
            {
                switch (menu)
                {
                    case 1: lines = new[] { "MAIN MENU", "1> MANUAL SET", "2> DIAGNOSTICS", "PUSH PGM OR EXIT KEY TO RETURN TO MAIN" }; break;
                    case 2: lines = new[] { "MAIN MENU", "1> WORKING PRESSURE", "2> RATE CALIBRATION", "PUSH PGM OR EXIT KEY TO RETURN TO MAIN" }; break;
                    case 3: lines = new[] { "SET WORKING PRESSURE LIMIT", "Working Pressure " + WorkingPressureLimit, "New Setting - " + newSetting, "PUSH ENT TO SAVE" }; break;
                    default:
                        var rate = Gear * 1.2;
                        lines = new[]
                        {
                            "ENG RPM   GEAR      PRESS PSI RATE BPM",
                            $"{Rpm,-10}{(Gear == 0 ? "N" : Gear.ToString()),-10}{(Rpm > 0 ? 500 + Gear * 900 : 0),-10}{rate:0.0}",
                            "(M0) OK",
                            $"{(Gear > 0 && Rpm > 1000 ? "LOCKUP" : "NO-LOCK"),-10}{"SuperChrg Pres",-20}80"
                        };
                        break;
                }
            }
            var text = new StringBuilder();
            for (int i = 0; i < 4; i++)
                text.Append('\x1b').Append((i + 1) * 100).Append(lines[i]);
            terminal.Write(Encoding.ASCII.GetBytes(text.ToString()));
        }
    }
}
