// Entry of the server stand-in: dotnet run --project stubs/GameServer -- [port [updatePort [httpPort]]] (7788, 7789 and 7790 by default: the ports of Data/StreamingAssets/serverconfig.xml and Data/Update/update.json).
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
            server.StartUpdate(args.Length > 1 ? int.Parse(args[1]) : 7789, args.Length > 2 ? int.Parse(args[2]) : 7790);
            var quit = new ManualResetEventSlim();
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; quit.Set(); };
            quit.Wait();
            server.Stop();
        }
    }
}
