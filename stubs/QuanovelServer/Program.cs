// Stand-in for the game's multiplayer servers, run on their own:
//   dotnet run --project stubs/QuanovelServer [--host 127.0.0.1] [--port 19090]
// The port is the resolver's (the one the client's ServerSettings point at); the proxy and the room
// relay take free ports, which the resolver and the master hand out.
using System;
using System.Threading;

namespace QuanovelServer
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string host = "127.0.0.1";
            int port = 19090;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--host") host = args[i + 1];
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            }
            using (Server server = new Server(host, port))
            {
                Console.WriteLine("quanovel servers on {0}: resolver {1}, proxy {2}, room {3}. Ctrl-C stops.", host, server.ResolverPort, server.ProxyPort, server.RoomPort);
                ManualResetEvent stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stop.Set(); };
                stop.WaitOne();
            }
        }
    }
}
