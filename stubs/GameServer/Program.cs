// Stand-in for the game's server: the command line entry point.
// dotnet run --project stubs/GameServer -- [--port N] [--notices FILE]   serves on 127.0.0.1 (default port 5080) until
// killed; FILE holds the operator's announcements and bonus mails (see README).
using System;
using System.IO;
using System.Threading;

namespace Garvibex.Server
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 5080;
            string notices = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out int value) && value >= 0 && value <= 65535)
                {
                    port = value;
                    i++;
                }
                else if (args[i] == "--notices" && i + 1 < args.Length)
                {
                    notices = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("usage: GameServer [--port N] [--notices FILE]");
                    return 2;
                }
            }

            GameServer server = new GameServer();
            server.Log = Console.WriteLine;
            if (notices != null)
            {
                server.LoadNotices(File.ReadAllText(notices));
            }
            server.Start(port);
            Console.WriteLine("Game server stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
