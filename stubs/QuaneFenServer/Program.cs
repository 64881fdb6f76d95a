// Stand-in for the QuaneFen web service, for local runs and tests only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace QuaneFen.StandIn
{
    internal static class Program
    {
        // QuaneFenServer.exe <port> [--installer PATH] [--latest VERSION] [accounts-file | email:password:name:paid ...]
        // An argument naming an existing file is read as one email:password:name:paid per line.
        // --installer names the file served at /app/windows/setup.msi; --latest the version that
        // app/version offers (1.0.0.0 without it).
        public static int Main(string[] args)
        {
            int port;
            if (args.Length == 0 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("Usage: QuaneFenServer.exe <port> [--installer PATH] [--latest VERSION] [accounts-file | email:password:name:paid ...]");
                return 2;
            }
            List<string> accounts = new List<string>();
            string installer = null;
            string latest = "1.0.0.0";
            for (int i = 1; i < args.Length; i++)
            {
                string arg = args[i];
                if (arg == "--installer" && i + 1 < args.Length)
                {
                    installer = Path.GetFullPath(args[++i]);
                    continue;
                }
                if (arg == "--latest" && i + 1 < args.Length)
                {
                    latest = args[++i];
                    continue;
                }
                accounts.AddRange(File.Exists(arg) ? File.ReadAllLines(arg).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")) : new[] { arg });
            }
            using (StandInServer server = new StandInServer(port, accounts.ToArray()) { Installer = installer, LatestVersion = latest })
            {
                server.Serve("QuaneFen stand-in listening on " + server.BaseAddress + " (API " + server.ApiUrl + ")");
            }
            return 0;
        }
    }
}
