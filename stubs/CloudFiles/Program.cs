// Stand-in for Rackspace Cloud Files, for local runs only.
using System;
using System.Linq;

namespace QuaneFen.StandIn
{
    internal static class Program
    {
        // CloudFilesServer.exe <port> user:key [user:key ...]
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: CloudFilesServer.exe <port> user:key [user:key ...]");
                return 2;
            }
            using (CloudFilesServer server = new CloudFilesServer(port, args.Skip(1).ToArray()))
            {
                server.Serve("Cloud Files stand-in listening on " + server.BaseAddress + " (RackAuthUrl " + server.AuthUrl + ")");
            }
            return 0;
        }
    }
}
