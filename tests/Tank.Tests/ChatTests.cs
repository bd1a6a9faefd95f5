using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// Job 33 from the start: chat on the world and private channels between two players, the send
/// checks, chat bans and the actions on a message, driven through stubs/Player against the server
/// stand-in on free loopback ports.
/// </summary>
public class ChatTests : IDisposable
{
    private const string Chat = "Camera/ChatWindow/";
    private const string Row = Chat + "ScrollViewClip/ChatContent/Table/Param(Clone)";
    private const string SendButton = Chat + "InputContainer/BtnSend";
    private const string ChatInput = Chat + "InputContainer/Input";
    private const string DialogText = "OKWindowController(Clone)/LblContent";
    private const string DialogOK = "OKWindowController(Clone)/BtnOK";

    private readonly GameServer _server = new GameServer();
    private readonly List<string> _serverLog = new List<string>();
    private readonly ITestOutputHelper _output;

    public ChatTests(ITestOutputHelper output)
    {
        _output = output;
        _server.Log = message =>
        {
            lock (_serverLog)
            {
                _serverLog.Add(message);
            }
        };
        _server.Start(0, 0);
    }

    public void Dispose()
    {
        _server.Stop();
    }

    /// <summary>
    /// A role made on the server for a new device (its data folder), as role creation makes it, with
    /// the newbie guide done, so the game boots straight to a lobby that takes taps.
    /// </summary>
    private Account makeRole(string dataPath, string name)
    {
        Directory.CreateDirectory(dataPath);
        string deviceID = Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        GameData data = new GameData(_server.BaseData);
        Account account = _server.GetOrCreateAccount(deviceID);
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
        account.GuideCompleteStatus = (int)GuideStatus.Guide_Team;
        account.GuideTriggers.Add(130);
        return account;
    }

    private static string newDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
    }

    /// <summary>Boots the game of a made role and waits for its lobby.</summary>
    private PlayerSession bootToLobby(string dataPath)
    {
        PlayerSession player = new PlayerSession(_server.HttpPort, dataPath);
        player.WaitForLabel("StartMenu/LeftMenu/TankName/LabelTankName", 90);
        return player;
    }

    private int requestsReceived(ushort requestID)
    {
        lock (_serverLog)
        {
            return _serverLog.Count(l => l.StartsWith("recv " + requestID + " "));
        }
    }

    [Fact]
    public void Explore()
    {
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeRole(ownPath, "甲车长");
        makeRole(otherPath, "乙车长");
        using (PlayerSession other = bootToLobby(otherPath))
        using (PlayerSession player = bootToLobby(ownPath))
        {
            player.Click("StartMenu/bottemCenterBar/Chat");
            player.Do("wait 1");
            _output.WriteLine(string.Join("\n", player.Screen()));
            player.Type("InputContainer/Input", "大家好");
            player.Click("InputContainer/BtnSend");
            player.Do("wait 1");
            _output.WriteLine("=====");
            _output.WriteLine(string.Join("\n", player.Screen()));
            other.Click("StartMenu/bottemCenterBar/Chat");
            other.Do("wait 1");
            _output.WriteLine("=====");
            _output.WriteLine(string.Join("\n", other.Screen()));
            lock (_serverLog)
            {
                _output.WriteLine(string.Join("\n", _serverLog.Where(l => l.StartsWith("recv"))));
            }
        }
    }
}
