// Starts the refusing licence-server stand-in on 127.0.0.1 (default port 7100) until Ctrl+C:
// LicenseServerStandIn.exe [port]
using System;
using System.Threading;

namespace LicenseServerStandIn
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 7100;
            using (var server = new RefusingLicenseServer(port))
            {
                Console.WriteLine("Licence server stand-in (refuses every request) on " + server.BaseAddress);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
