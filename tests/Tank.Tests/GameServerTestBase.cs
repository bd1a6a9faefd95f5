using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using Xunit;

// Each job test runs the game in one or two processes of its own; two test classes at a time
// keep them from crowding the machine's cores, where their waits would time out.
[assembly: CollectionBehavior(MaxParallelThreads = 2)]

/// <summary>
/// The base of the test classes that drive the game (stubs/Player) against the server stand-in.
/// Each test gets its own GameServer on free loopback ports, started by the constructor (or by
/// startServer, for a server on a changed copy of the data: see dataCopy) with its log kept in
/// _serverLog, and stopped on Dispose. The helpers the test classes share: roles with the newbie
/// guides finished (veteran, makeRole) and their device folders, booting to the lobby, naming a
/// new role, the requests the server received, and requests and replies over a raw connection.
/// </summary>
public abstract class GameServerTestBase : IDisposable
{
    /// <summary>Guides a player who has been through them all has passed (NewbieGuideManager indexes).</summary>
    protected static readonly int[] _passedGuides = { 60, 70, 80, 100, 110, 120, 130, 150 };

    /// <summary>The skip of a newbie guide's tip (the teaching battle's offer, a lobby guide's).</summary>
    protected const string GuideSkip = "TipsWindow/Window/TransTipsWindow/Btn/BtnGoto/Image Button";

    protected GameServer _server;
    /// <summary>What the server logged: requests received, HTTP gets, ...</summary>
    protected readonly List<string> _serverLog = new List<string>();
    /// <summary>
    /// Requests whose answer the server gives late, as over a network, in milliseconds. The room's
    /// reply: stubs/Player taps before a frame's fixed step, so a reply at once could be handled
    /// before the end of the tap's frame destroys the team window's old TeamBase, which would then
    /// get the room.
    /// </summary>
    protected readonly Dictionary<ushort, int> _answerDelays = new Dictionary<ushort, int> { { FID.CsCreateRoom, 200 } };
    private string _dataCopy;

    /// <summary>Starts the server on the game's data.</summary>
    protected GameServerTestBase()
        : this(true)
    {
    }

    /// <summary>With isStarted false the test starts the server itself (startServer).</summary>
    protected GameServerTestBase(bool isStarted)
    {
        if (isStarted)
        {
            startServer(null);
        }
    }

    public virtual void Dispose()
    {
        if (_server != null)
        {
            _server.Stop();
        }
        if (_dataCopy != null)
        {
            Directory.Delete(_dataCopy, true);
        }
    }

    /// <summary>Starts the server on the data folder (null: the game's data) and keeps its log.</summary>
    protected void startServer(string dataFolder)
    {
        _server = dataFolder == null ? new GameServer() : new GameServer(dataFolder);
        _server.Log = message =>
        {
            lock (_serverLog)
            {
                _serverLog.Add(message);
            }
            foreach (KeyValuePair<ushort, int> delay in _answerDelays)
            {
                if (message.StartsWith("recv " + delay.Key + " "))
                {
                    Thread.Sleep(delay.Value);
                }
            }
        };
        _server.Start(0, 0);
    }

    /// <summary>
    /// A copy of the game's data folder (deleted on Dispose) whose GameBaseData.txt has each text
    /// given replaced by the one after it, e.g. a game param that opens a module after 0 battles.
    /// </summary>
    protected string dataCopy(params string[] oldAndNewTexts)
    {
        _dataCopy = copyOfFolder("data", "tank-data-");
        string baseData = Path.Combine(_dataCopy, "GameBaseData.txt");
        string text = File.ReadAllText(baseData);
        for (int i = 0; i < oldAndNewTexts.Length; i += 2)
        {
            Assert.Contains(oldAndNewTexts[i], text);
            text = text.Replace(oldAndNewTexts[i], oldAndNewTexts[i + 1]);
        }
        File.WriteAllText(baseData, text);
        return _dataCopy;
    }

    /// <summary>
    /// A data copy (see dataCopy) whose desert map's two oil drums, standing on the line between
    /// the two sides' first places, are moved aside, so that the aim and the shots meet the tanks.
    /// </summary>
    protected string dataWithDrumsAside(params string[] oldAndNewTexts)
    {
        string[] drums = { "6511\t6501\t0\t0\t73", "6511\t6501\t60\t0\t73", "6514\t6504\t0\t0\t-73", "6514\t6504\t60\t0\t-73" };
        return dataCopy(drums.Concat(oldAndNewTexts).ToArray());
    }

    /// <summary>A copy of the game's Resources whose GameConfig names the channel (of a channel SDK).</summary>
    protected static string resourcesOfChannel(string channel)
    {
        string resources = copyOfFolder("Resources", "tank-res-");
        string config = Path.Combine(resources, "Config", "GameConfig.txt");
        File.WriteAllText(config, File.ReadAllText(config).Replace("Channel=None", "Channel=" + channel));
        return resources;
    }

    /// <summary>A copy of a folder of the test build's output (data, Resources) in a new temporary folder.</summary>
    private static string copyOfFolder(string name, string prefix)
    {
        string source = Path.Combine(AppContext.BaseDirectory, name);
        string copy = Path.Combine(Path.GetTempPath(), prefix + Guid.NewGuid().ToString("N"));
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(copy, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        return copy;
    }

    /// <summary>
    /// An account (on the login id given, or a new one) with a role as role creation makes it, the
    /// newbie guides finished and today's daily login award taken, so its game boots straight to a
    /// lobby that takes taps.
    /// </summary>
    protected Account veteran(string name, string openID = null)
    {
        GameData data = new GameData(_server.BaseData);
        Account account = _server.GetOrCreateAccount(openID ?? Guid.NewGuid().ToString("N"));
        account.HasRole = true;
        account.Name = name;
        account.IsNamed = true;
        account.Level = LoginMessages.NewRoleLevel;
        account.Coin = LoginMessages.NewRoleCoin;
        account.Diamond = LoginMessages.NewRoleDiamond;
        account.VipTemplateID = data.VipTemplateByScore(0).id;
        account.Oil = data.MaxOil(account);
        PlayerDataMessages.GiveTank(account, data, data.ParamInt("new_tank_id"));
        account.CurrentTankID = data.ParamInt("new_tank_id");
        account.GuideCompleteStatus = FinishNewbieSection.BattleFinish;
        account.GuideTriggers.AddRange(new[] { (int)LobbyNewbieGuideIndex.EquipPropAReadyComplete, 130 });
        account.CountLoginDay(DateTime.Today);
        account.DailyAwardTakenToday = true;
        return account;
    }

    /// <summary>
    /// A veteran role for a new device (its data folder); its login id is the device id, or the
    /// one given (e.g. the channel SDK's test account). With a tank id, the tank is given and equipped.
    /// </summary>
    protected Account makeRole(string dataPath, string name, int tankID = 0, string openID = null)
    {
        string deviceID = Guid.NewGuid().ToString("N");
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        Account account = veteran(name, openID ?? deviceID);
        if (tankID != 0)
        {
            PlayerDataMessages.GiveTank(account, new GameData(_server.BaseData), tankID);
            account.CurrentTankID = tankID;
        }
        return account;
    }

    protected static string newDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>A new data folder of a device that logs in to the account.</summary>
    protected static string deviceOf(Account account)
    {
        string dataPath = newDataPath();
        Directory.CreateDirectory(dataPath);
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), account.OpenID);
        return dataPath;
    }

    /// <summary>Boots the game of the device and waits for its lobby.</summary>
    protected PlayerSession bootToLobby(string dataPath, string resourcesPath = null)
    {
        return waitForLobby(new PlayerSession(_server.HttpPort, dataPath, resourcesPath: resourcesPath));
    }

    /// <summary>
    /// Makes a veteran role whose first day's login is today's, lets the test set it up, boots its
    /// game and waits for the lobby.
    /// </summary>
    protected PlayerSession bootToLobby(out Account account, string name, Action<Account> setUp)
    {
        string dataPath = newDataPath();
        account = makeRole(dataPath, name);
        account.LoginDays = 1;
        account.LastLoginDate = DateTime.Today;
        setUp(account);
        return bootToLobby(dataPath);
    }

    /// <summary>
    /// A veteran role for a new device at level 5 with its tank and the wins that open the match
    /// modes, so its lobby's quick start may take it into a battle.
    /// </summary>
    protected Account makeFighter(string dataPath, string name, int tankID = 201)
    {
        Account account = makeRole(dataPath, name, tankID);
        account.Level = 5;
        account.Record.Wins = new GameData(_server.BaseData).ParamInt("battle_protect_times");
        return account;
    }

    /// <summary>The players tap quick start together and wait until each one's tank is in the battle the server made.</summary>
    protected static void quickStartToBattle(params PlayerSession[] players)
    {
        foreach (PlayerSession player in players)
        {
            player.Click("MatchMenu/BtnQuickStart");
        }
        foreach (PlayerSession player in players)
        {
            player.WaitForLabel("UIGameBattleHub(Clone)/OwnBloodBar/LabelPlayerName", 90);
        }
    }

    protected static PlayerSession waitForLobby(PlayerSession player)
    {
        player.WaitForLabel("StartMenu/LeftMenu/TankName/LabelTankName", 90);
        return player;
    }

    /// <summary>
    /// A new player names the role in the guide's window and takes the welcome award; the name is
    /// typed once the server's random name has filled the input, so it does not overwrite it (a null
    /// name keeps the server's).
    /// </summary>
    protected void nameRole(PlayerSession player, string name)
    {
        waitForRandomName(player);
        if (name != null)
        {
            player.Type("RegisterWindow/Window/Input", name);
        }
        player.Click("RegisterWindow/Window/BtnCreate");
        closeWelcomeAward(player);
    }

    /// <summary>
    /// Waits until the naming window's input holds the server's random name: a tap on create before
    /// it comes would send nothing, as the input is still empty.
    /// </summary>
    protected static void waitForRandomName(PlayerSession player)
    {
        player.WaitFor(s => s.Any(l => l.StartsWith("input  ") && l.Contains("RegisterWindow/Window/Input = ") && !l.EndsWith(" = ")), 90);
    }

    /// <summary>
    /// Closes the naming step's award window once the step's answer is in (the account's coins after
    /// the award are shown), as a person would: closed before it, the guide of the name would start again.
    /// </summary>
    protected void closeWelcomeAward(PlayerSession player)
    {
        Account account = onlyAccountOf(File.ReadAllText(Path.Combine(player.DataPath, "device-id.txt")));
        Assert.True(SpinWait.SpinUntil(() => account.GuideCompleteStatus >= (int)GuideStatus.Guide_EnterNickName, 60000));
        waitForText(player, "MainMenu/leftTolls/MoneyInfo/LabelMoneyValue", account.Coin.ToString(), 60);
        player.Click("AwardsWindow/BtnOK");
    }

    /// <summary>
    /// Takes the day's login award in its window, which opens by itself while the award is not taken
    /// (a new role's once the teaching battle's offer is answered) and has no close button until
    /// then, and closes the awards shown, back to the lobby.
    /// </summary>
    protected static void takeDailyAward(PlayerSession player)
    {
        player.Click("DailyAwards/Window/BtnReceive", 60);
        player.Click("AwardsWindow/BtnOK");
    }

    /// <summary>Skips the lobby guides' tips that come up one after the other (the parts', the props').</summary>
    protected static void skipGuideTips(PlayerSession player)
    {
        player.Do("wait 1");
        while (player.Screen().Any(l => l.EndsWith(GuideSkip)))
        {
            player.Click(GuideSkip);
            player.Do("wait 1");
        }
    }

    /// <summary>The list row (e.g. a task list's taskItemN/) whose label at the part has the text.</summary>
    protected static string rowOf(PlayerSession player, string list, string part, string text)
    {
        string line = player.WaitFor(screen => screen.Any(l => l.Contains(list) && l.EndsWith(part + " = " + text)))
            .First(l => l.Contains(list) && l.EndsWith(part + " = " + text));
        string path = line.Substring(7, line.IndexOf(" = ") - 7);
        return path.Substring(path.IndexOf(list), path.Length - path.IndexOf(list) - part.Length);
    }

    /// <summary>The path of the mode selection's card whose title is the text, once it is on screen.</summary>
    protected static string modeCard(PlayerSession player, string title)
    {
        string titleEnd = "/LabelModeTitle = " + title;
        string line = player.WaitFor(s => s.Any(l => l.StartsWith("label  ") && l.EndsWith(titleEnd))).First(l => l.StartsWith("label  ") && l.EndsWith(titleEnd));
        return line.Substring(7, line.Length - 7 - titleEnd.Length);
    }

    protected Account onlyAccount()
    {
        return _server.Accounts.Single();
    }

    protected Account onlyAccountOf(string deviceID)
    {
        return _server.Accounts.Single(a => a.OpenID == deviceID);
    }

    protected ClientSession sessionOf(Account account)
    {
        return _server.OnlineSessions.Single(s => s.Account == account);
    }

    /// <summary>True when the screen has the label at the path's end, showing the text (any text for null).</summary>
    protected static bool shows(List<string> screen, string pathEnd, string text = null)
    {
        return screen.Any(l => l.StartsWith("label  ") && (text == null ? l.Contains(pathEnd + " = ") : l.EndsWith(pathEnd + " = " + text)));
    }

    protected static void waitForText(PlayerSession player, string pathEnd, string text, double seconds = 30)
    {
        player.WaitFor(screen => shows(screen, pathEnd, text), seconds);
    }

    /// <summary>What the game logged (stubs/Player's --log file of the session).</summary>
    protected static string gameLog(PlayerSession player)
    {
        string path = Path.Combine(Path.GetTempPath(), Path.GetFileName(player.DataPath) + ".log");
        using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
        using (StreamReader reader = new StreamReader(stream))
        {
            return reader.ReadToEnd();
        }
    }

    /// <summary>The server's log lines of the requests with that id received.</summary>
    protected List<string> requests(ushort requestID)
    {
        lock (_serverLog)
        {
            return _serverLog.Where(l => l.StartsWith("recv " + requestID + " ")).ToList();
        }
    }

    protected int requestsReceived(ushort requestID)
    {
        return requests(requestID).Count;
    }

    protected bool received(ushort requestID)
    {
        return requestsReceived(requestID) > 0;
    }

    /// <summary>Logs in to the account over a raw connection (as a second device) and returns its stream.</summary>
    protected static NetworkStream login(TcpClient client, Account account)
    {
        NetworkStream stream = client.GetStream();
        send(stream, FID.CsLogin, w => { w.Write(1); w.Write(account.OpenID); });
        reply(stream, FID.ScLogin);
        return stream;
    }

    protected static void send(NetworkStream stream, ushort requestID, Action<NetMessageWriter> write)
    {
        NetMessageWriter writer = new NetMessageWriter();
        write(writer);
        byte[] frame = Frames.Build(requestID, writer.ToArray());
        stream.Write(frame, 0, frame.Length);
    }

    /// <summary>The body of the next reply with that id (pushes before it are skipped), after its UserID.</summary>
    protected static RequestReader reply(NetworkStream stream, ushort replyID)
    {
        stream.ReadTimeout = 10000;
        ushort messageID;
        byte[] body;
        do
        {
            Assert.True(Frames.Read(stream, out messageID, out body), "no reply " + replyID);
        }
        while (messageID != replyID);
        RequestReader reader = new RequestReader(body);
        reader.ReadLong();
        return reader;
    }

    protected static int[] ints(RequestReader reader, int count)
    {
        return Enumerable.Range(0, count).Select(i => reader.ReadInt()).ToArray();
    }
}
