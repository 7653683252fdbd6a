// Starts the cloud export service replacement on 127.0.0.1 (default port 7001, the program's
// default CloudApiBaseAddress) until Ctrl+C: CloudExportService.exe [port]
using System;
using System.Threading;

namespace CloudExportService
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 7001;
            using (var server = new CloudExportServer(port))
            {
                Console.WriteLine("Cloud export service on " + server.BaseAddress);
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
