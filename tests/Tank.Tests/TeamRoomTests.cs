using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 51-53 from the start: choosing a mode and creating a room, the team room (invite, join,
/// kick, ready, difficulty, tank, recruit, leave) and matching (quick start, cancel, completion),
/// driven through stubs/Player against the server stand-in on free loopback ports.
/// </summary>
public class TeamRoomTests : IDisposable
{
    private readonly GameServer _server = new GameServer();
    private readonly List<string> _serverLog = new List<string>();

    public TeamRoomTests()
    {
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
    /// the newbie guide done and the wins that open mode selection, so the game boots straight to
    /// a lobby that takes taps.
    /// </summary>
    private Account makeRole(string dataPath, string name, int tankID)
    {
        Directory.CreateDirectory(dataPath);
        string deviceID = Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        GameData data = new GameData(_server.BaseData);
        Account account = _server.GetOrCreateAccount(deviceID);
        account.HasRole = true;
        account.Name = name;
        account.IsNamed = true;
        account.Level = 5;
        account.Coin = LoginMessages.NewRoleCoin;
        account.Diamond = LoginMessages.NewRoleDiamond;
        account.VipTemplateID = data.VipTemplateByScore(0).id;
        account.Oil = data.MaxOil(account);
        PlayerDataMessages.GiveTank(account, data, data.ParamInt("new_tank_id"));
        PlayerDataMessages.GiveTank(account, data, tankID);
        account.CurrentTankID = tankID;
        account.GuideCompleteStatus = (int)GuideStatus.Guide_Team;
        account.GuideTriggers.Add(130);
        account.Record.Wins = data.ParamInt("battle_protect_times");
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

    private static void dump(PlayerSession player, string name)
    {
        File.WriteAllLines("/tmp/j51/" + name + ".txt", player.Screen());
    }

    [Fact]
    public void Explore()
    {
        string dataPath = newDataPath();
        Account own = makeRole(dataPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            dump(player, "01lobby");
            player.Click("BtnSelectMode");
            player.Do("wait 1");
            dump(player, "02select");
            Account other = makeRole(newDataPath(), "乙车长", 101);
            string otherPath = newDataPath();
            Account b2 = makeRole(otherPath, "丙车长", 301);
            using (PlayerSession second = bootToLobby(otherPath))
            {
                player.Click("Param(Clone)[3]/BtnEnter");
                player.Do("wait 1");
                dump(player, "03room");
                player.Click("TeamUserList/TeamUser1/BG/InviteBG");
                player.Do("wait 1");
                dump(player, "04invite");
                player.Do("click UILobby(Clone)/Camera/TeamMatch2/Window/InviteFriendWindow/Window/TeamReferrerList/UIGrid/Param(Clone)/Select/Toggle");
                player.Do("wait 0.5");
                dump(player, "05checked");
                player.Click("Window/btnInviteOk");
                second.Do("wait 1");
                dump(second, "06invited");
                second.Click("YesNoWindowController(Clone)/BtnYes");
                second.Do("wait 2");
                dump(second, "07joined");
                player.Do("wait 0.5");
                dump(player, "08leader");
            }
        }
        File.WriteAllLines("/tmp/j51/server.txt", _serverLog);
    }
}
