// Entry of the server stand-in: dotnet run --project stubs/GameServer -- [port] (7788 by default, the port of Data/StreamingAssets/serverconfig.xml).
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 7788;
            var server = new Server();
            server.Start(port);
            var quit = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.Wait();
            server.Stop();
        }
    }
}
