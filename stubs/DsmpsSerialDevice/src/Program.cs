// Runs the DSMPS device stand-in until standard input closes or Enter is pressed.
// Usage: DsmpsSerialDevice.exe <port link path, e.g. /tmp/dsmps/ttyUSB0> [--corrupt-every N]
using System;

namespace DsmpsSerialDevice
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: DsmpsSerialDevice.exe <port link path> [--corrupt-every N]");
                return 2;
            }

            using (var device = new SerialDeviceStandIn(args[0]))
            {
                if (args.Length >= 3 && args[1] == "--corrupt-every")
                {
                    device.CorruptEvery = int.Parse(args[2]);
                }
                device.Log += line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
                device.Start();
                Console.WriteLine("DSMPS device stand-in on " + device.TerminalName + ", port " + device.LinkPath);
                Console.In.ReadLine();
            }
            return 0;
        }
    }
}
