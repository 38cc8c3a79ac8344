// Program form of the licence-server stand-in (see RefusingLicenseServer): serves on 127.0.0.1 until
// stopped. Usage: mono LicenseServer.exe [port]   (default port 8471)
using System;
using System.Threading;

namespace LicenseServer
{
    public static class Program
    {
        public const int DefaultPort = 8471;

        public static int Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : DefaultPort;
            var stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };

            using (var server = new RefusingLicenseServer(port))
            {
                server.Start();
                Console.WriteLine($"License server stand-in refusing every request at {server.Url}");
                stopped.WaitOne();
            }
            return 0;
        }
    }
}
