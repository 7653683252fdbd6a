// Starts one pump-controller stand-in until Ctrl+C:
//   goes [port]                  GOES controller, Modbus TCP on 127.0.0.1 (default port 5020)
//   dragon [port]                Dragon controller, Modbus TCP on 127.0.0.1 (default port 5021)
//   bj                           BJ controller on a new pseudo-terminal (its path is printed)
//   sands                        S&S controller on a new pseudo-terminal (its path is printed)
//   caltatra [id] [busPort]      virtual CAN bus on 127.0.0.1 (default port 29536) with one Caltatra pump (default id P0001)
using System;
using System.Threading;
using Peak.Can.Basic;

namespace PumpControllerStandIns
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var kind = args.Length > 0 ? args[0] : "";
            int Arg(int index, int fallback) => args.Length > index && int.TryParse(args[index], out var v) ? v : fallback;
            IDisposable standIn;
            switch (kind)
            {
                case "goes":
                    var goes = new GoesPump(Arg(1, 5020));
                    Console.WriteLine($"GOES controller on 127.0.0.1:{goes.Port}");
                    standIn = goes;
                    break;
                case "dragon":
                    var dragon = new DragonPump(Arg(1, 5021));
                    Console.WriteLine($"Dragon controller on 127.0.0.1:{dragon.Port}");
                    standIn = dragon;
                    break;
                case "bj":
                    var bj = new BJController();
                    Console.WriteLine($"BJ controller on {bj.PortName}");
                    standIn = bj;
                    break;
                case "sands":
                    var sands = new SAndSController();
                    Console.WriteLine($"S&S controller on {sands.PortName}");
                    standIn = sands;
                    break;
                case "caltatra":
                    var busPort = Arg(2, Api.DefaultBusPort);
                    var bus = new VirtualCanBus(busPort);
                    var id = args.Length > 1 ? args[1] : "P0001";
                    var pump = new CaltatraPump(bus.Port, id, 0x05);
                    Console.WriteLine($"Virtual CAN bus on 127.0.0.1:{bus.Port} with Caltatra pump '{id}'");
                    standIn = new Both(pump, bus);
                    break;
                default:
                    Console.Error.WriteLine("usage: PumpControllerStandIns.exe goes|dragon [port] | bj | sands | caltatra [id] [busPort]");
                    return 2;
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            standIn.Dispose();
            return 0;
        }

        private class Both : IDisposable
        {
            private readonly IDisposable first, second;
            public Both(IDisposable first, IDisposable second) { this.first = first; this.second = second; }
            public void Dispose() { first.Dispose(); second.Dispose(); }
        }
    }
}
