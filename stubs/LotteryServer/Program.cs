// Starts the stand-in lottery service (see StubServer.cs): dotnet run --project stubs/LotteryServer [port] [--no-login] [--version X]
using System;
using System.Linq;

namespace LotteryServer
{
    public static class Program
    {
        // The port and the trial account are the ones that Config.xml of Dortatia.Lottery.App and Dortatia.Lottery.App.Main name.
        public const int DefaultPort = 17321;

        public static void Main(string[] args)
        {
            int port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : DefaultPort;
            var server = new StubServer(port, !args.Contains("--no-login"), "trial", "trial");
            // --version names a newer version, so the update check offers it.
            int version = Array.IndexOf(args, "--version");
            if (version >= 0 && version + 1 < args.Length) server.NewestVersion = args[version + 1];
            server.Start();
            Console.WriteLine("Stand-in lottery service on " + server.BaseUrl + " (Ctrl+C to stop)");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
