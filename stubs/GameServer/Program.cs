// The game server stand-in's command line:
//   GameServer [--port N] [--http-port M] [--data DIR] [--refuse-logins] [--refuse ACCOUNT]...
// It runs until it is stopped (Ctrl+C). Lines typed on its input issue notices: "notice TEXT" the
// game notice, "system TEXT" a system notice, "message ID" a system message (an error code id).
using System;
using System.Threading;

namespace GameServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = GameServer.DefaultPort;
            int httpPort = GameServer.DefaultHttpPort;
            string dataFolder = null;
            bool refuseLogins = false;
            System.Collections.Generic.List<string> refused = new System.Collections.Generic.List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port": port = int.Parse(value); i++; break;
                    case "--http-port": httpPort = int.Parse(value); i++; break;
                    case "--data": dataFolder = value; i++; break;
                    case "--refuse-logins": refuseLogins = true; break;
                    case "--refuse": refused.Add(value); i++; break;
                    default:
                        Console.Error.WriteLine("usage: GameServer [--port N] [--http-port M] [--data DIR] [--refuse-logins] [--refuse ACCOUNT]...");
                        return 2;
                }
            }
            GameServer server = dataFolder == null ? new GameServer() : new GameServer(dataFolder);
            server.RefuseLogins = refuseLogins;
            foreach (string account in refused)
            {
                server.SetLoginRefused(account, true);
            }
            server.Start(port, httpPort);
            new Thread(() => readNotices(server)) { IsBackground = true }.Start();
            ManualResetEvent stopped = new ManualResetEvent(false);
            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                stopped.Set();
            };
            stopped.WaitOne();
            server.Stop();
            return 0;
        }

        /// <summary>Issues the notices typed on the input (RankNoticeMessages), until the input ends.</summary>
        private static void readNotices(GameServer server)
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                string[] words = line.Trim().Split(new[] { ' ' }, 2);
                string text = words.Length > 1 ? words[1] : string.Empty;
                int id;
                switch (words[0])
                {
                    case "notice": RankNoticeMessages.IssueGameNotice(server, text); break;
                    case "system": RankNoticeMessages.IssueSystemNotice(server, text); break;
                    case "message" when int.TryParse(text, out id): RankNoticeMessages.IssueSystemMessage(server, id); break;
                    default: Console.Error.WriteLine("notice TEXT | system TEXT | message ID"); break;
                }
            }
        }
    }
}
