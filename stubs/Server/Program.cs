// Tours server stand-in: command line entry point.
// Usage: dotnet run --project stubs/Server -- <port> [--data <dir>]
// Stops on Ctrl+C or at the end of standard input.
using System;
using System.IO;
using System.Net;
using System.Threading;

namespace Stubs.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string dataDir = TourServer.DefaultDataDir;
            int port = -1;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) dataDir = args[++i];
                else if (port < 0 && int.TryParse(args[i], out var p) && p > 0 && p < 65536) port = p;
                else { port = -1; break; }
            }
            if (port < 0)
            {
                Console.Error.WriteLine("usage: Server <port> [--data <dir>]");
                return 2;
            }

            if (!Directory.Exists(dataDir))
            {
                Console.Error.WriteLine($"No data folder {Path.GetFullPath(dataDir)}");
                return 1;
            }
            using var server = new TourServer(port, dataDir);
            try { server.Start(); }
            catch (HttpListenerException e)
            {
                Console.Error.WriteLine($"Cannot listen on {server.BaseUrl}: {e.Message}");
                return 1;
            }
            Console.WriteLine($"Tours server stand-in on {server.ApiUrl}");

            using var stop = new ManualResetEventSlim();
            Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.Set(); };
            new Thread(() => { while (Console.In.ReadLine() != null) { } stop.Set(); }) { IsBackground = true }.Start();
            stop.Wait();
            return 0;
        }
    }
}
