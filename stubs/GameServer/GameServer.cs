// The game server stand-in: a TCP game server and its HTTP server-state/resource side on
// 127.0.0.1, with a small in-memory state of each account. Usable in-process (tests) and from
// the command line (Program.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace GameServerStandIn
{
    public class GameServer
    {
        public const int DefaultHttpPort = 18080;
        public const int DefaultPort = 18081;

        private readonly MessageTable _messages = new MessageTable();
        private readonly Dictionary<string, Account> _accountsByOpenID = new Dictionary<string, Account>();
        private readonly List<ClientSession> _sessions = new List<ClientSession>();
        private readonly HashSet<string> _refusedAccounts = new HashSet<string>();
        private ResourceSite _resourceSite;
        private TcpListener _tcpListener;
        private Thread _acceptThread;
        private long _nextUid = 10001;

        /// <summary>A server reading its data from the data folder beside the program (src/data).</summary>
        public GameServer()
            : this(Path.Combine(AppContext.BaseDirectory, "data"))
        {
        }

        public GameServer(string dataFolder)
        {
            DataFolder = dataFolder;
            BaseDataPath = Path.Combine(dataFolder, "GameBaseData.txt");
            Log = message => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + message);
            LoginMessages.Register(_messages);
            PlayerDataMessages.Register(_messages);
            PlayerInfoMessages.Register(_messages);
            SkillTechMessages.Register(_messages);
            PropMessages.Register(_messages);
            OilCoinMessages.Register(_messages);
            ShopMessages.Register(_messages);
            MailFriendMessages.Register(_messages);
            ChipMessages.Register(_messages);
            TankPartMessages.Register(_messages);
            TankLibraryMessages.Register(_messages);
            ChatMessages.Register(_messages);
            AccountMessages.Register(_messages);
            LegionMessages.Register(_messages);
            RewardMessages.Register(_messages);
            RankNoticeMessages.Register(_messages);
            ModeMessages.Register(_messages);
            RoomMessages.Register(_messages);
            BattleMessages.Register(_messages);
            BattleItemMessages.Register(_messages);
            BattleEndMessages.Register(_messages);
            BattleRobotMessages.Register(_messages);
            BattleSceneMessages.Register(_messages);
            BattleFireMessages.Register(_messages);
            BattleMoveMessages.Register(_messages);
            GmMessages.Register(_messages);
        }

        public string DataFolder { get; private set; }

        public string BaseDataPath { get; private set; }

        /// <summary>The game's base data, read at Start.</summary>
        public GameBaseData BaseData { get; private set; }

        /// <summary>The TCP game port chosen at Start.</summary>
        public int Port { get; private set; }

        /// <summary>The HTTP port chosen at Start.</summary>
        public int HttpPort { get; private set; }

        /// <summary>When set, every login is refused with LoginRefusedErrorCode.</summary>
        public bool RefuseLogins { get; set; }

        /// <summary>The error code of a refused login (a t_error_code_templete id).</summary>
        public int LoginRefusedErrorCode { get; set; } = 1;

        /// <summary>The server's local time of day, which the daily activities' claim windows go by.</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        /// <summary>The game notice shown at login (null: none) and its version (RankNoticeMessages.IssueGameNotice).</summary>
        public string GameNotice { get; set; }
        public int GameNoticeVersion { get; set; }
        /// <summary>The build's channel (OPPlatformType) as its server-state request names it; -1 none.</summary>
        public int Platform { get; set; } = -1;

        /// <summary>Writes one line of the server's log; the console by default.</summary>
        public Action<string> Log { get; set; }

        /// <summary>Starts both sides; a port of 0 takes a free port, see Port and HttpPort.</summary>
        public void Start(int port, int httpPort)
        {
            BaseData = BaseDataFile.Read(BaseDataPath);
            _resourceSite = new ResourceSite(this);
            HttpPort = _resourceSite.Start(httpPort);
            _tcpListener = new TcpListener(IPAddress.Loopback, port);
            _tcpListener.Start();
            Port = ((IPEndPoint)_tcpListener.LocalEndpoint).Port;
            _acceptThread = new Thread(acceptLoop) { IsBackground = true, Name = "accept" };
            _acceptThread.Start();
            Log("game server on 127.0.0.1:" + Port + ", http on 127.0.0.1:" + HttpPort + ", resource version " + _resourceSite.ResourceVersion);
        }

        public void Stop()
        {
            if (_tcpListener != null)
            {
                _tcpListener.Stop();
                _tcpListener = null;
            }
            if (_resourceSite != null)
            {
                _resourceSite.Stop();
                _resourceSite = null;
            }
            ClientSession[] sessions;
            lock (_sessions)
            {
                sessions = _sessions.ToArray();
            }
            foreach (ClientSession session in sessions)
            {
                session.Close();
            }
        }

        /// <summary>Refuses (or allows again) the logins of one account, by its login id (the opid).</summary>
        public void SetLoginRefused(string openID, bool refused)
        {
            lock (_refusedAccounts)
            {
                if (refused)
                {
                    _refusedAccounts.Add(openID);
                }
                else
                {
                    _refusedAccounts.Remove(openID);
                }
            }
        }

        public bool IsLoginRefused(string openID)
        {
            lock (_refusedAccounts)
            {
                return RefuseLogins || _refusedAccounts.Contains(openID);
            }
        }

        /// <summary>The account of a login id, made on its first login.</summary>
        public Account GetOrCreateAccount(string openID)
        {
            lock (_accountsByOpenID)
            {
                Account account;
                if (!_accountsByOpenID.TryGetValue(openID, out account))
                {
                    account = new Account(_nextUid++, openID);
                    _accountsByOpenID.Add(openID, account);
                }
                return account;
            }
        }

        /// <summary>The account of a role name, or null.</summary>
        public Account FindAccountByName(string name)
        {
            lock (_accountsByOpenID)
            {
                foreach (Account account in _accountsByOpenID.Values)
                {
                    if (account.HasRole && account.Name == name)
                    {
                        return account;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Gives the account the name if no other role has it, checked and set in one step so two
        /// players cannot take the same name at once.
        /// </summary>
        public bool ClaimName(Account account, string name)
        {
            lock (_accountsByOpenID)
            {
                Account owner = FindAccountByName(name);
                if (owner != null && owner != account)
                {
                    return false;
                }
                account.Name = name;
                return true;
            }
        }

        /// <summary>Every account, for lookups across players.</summary>
        public List<Account> Accounts
        {
            get
            {
                lock (_accountsByOpenID)
                {
                    return new List<Account>(_accountsByOpenID.Values);
                }
            }
        }

        /// <summary>True while a client is logged in to the account.</summary>
        public bool IsOnline(Account account)
        {
            lock (_sessions)
            {
                return _sessions.Any(s => s.Account == account);
            }
        }

        /// <summary>The sessions of the clients logged in to an account.</summary>
        public List<ClientSession> OnlineSessions
        {
            get
            {
                lock (_sessions)
                {
                    return _sessions.Where(s => s.Account != null).ToList();
                }
            }
        }

        internal MessageTable Messages
        {
            get { return _messages; }
        }

        internal void RemoveSession(ClientSession session)
        {
            lock (_sessions)
            {
                _sessions.Remove(session);
            }
        }

        private void acceptLoop()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _tcpListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }
                ClientSession session = new ClientSession(this, client);
                lock (_sessions)
                {
                    _sessions.Add(session);
                }
                session.Start();
            }
        }
    }

    /// <summary>Finds a free local port (HttpListener cannot take port 0 itself).</summary>
    public static class FreePort
    {
        public static int Find()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
