using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 34-37 from the start: legions listed, searched, applied to and created; the own legion's
/// notice, members, kicks, jobs, leaving and season ranking; its icon, join mode and name; its log,
/// join requests and invitations; several players against the server stand-in in-process on free
/// loopback ports, the game through stubs/Player.
/// </summary>
public class LegionTests : IDisposable
{
    private readonly GameServer _server = new GameServer();

    public LegionTests()
    {
        _server.Log = message => { };
        _server.Start(0, 0);
    }

    public void Dispose()
    {
        _server.Stop();
    }

    /// <summary>
    /// A role made on the server for a new device (its data folder) with the newbie guides done, so
    /// the game boots straight to a lobby that takes taps.
    /// </summary>
    private Account makeRole(string dataPath, string name, int level)
    {
        Directory.CreateDirectory(dataPath);
        string deviceID = Guid.NewGuid().ToString("N");
        File.WriteAllText(Path.Combine(dataPath, "device-id.txt"), deviceID);
        GameData data = new GameData(_server.BaseData);
        Account account = _server.GetOrCreateAccount(deviceID);
        account.HasRole = true;
        account.Name = name;
        account.IsNamed = true;
        account.Level = level;
        account.Coin = LoginMessages.NewRoleCoin;
        account.Diamond = 1000;
        account.VipTemplateID = data.VipTemplateByScore(0).id;
        account.Oil = data.MaxOil(account);
        PlayerDataMessages.GiveTank(account, data, data.ParamInt("new_tank_id"));
        account.CurrentTankID = data.ParamInt("new_tank_id");
        account.GuideCompleteStatus = FinishNewbieSection.BattleFinish;
        account.GuideTriggers.Add(130);
        return account;
    }

    private static string newDataPath()
    {
        return Path.Combine(Path.GetTempPath(), "tank-test-" + Guid.NewGuid().ToString("N"));
    }

    private PlayerSession bootToLobby(string dataPath)
    {
        PlayerSession player = new PlayerSession(_server.HttpPort, dataPath);
        player.WaitForLabel("StartMenu/LeftMenu/TankName/LabelTankName", 90);
        return player;
    }

    private const string Container = "LegionWindowContainer/";

    private static void dump(PlayerSession player, string name)
    {
        player.Do("wait 1");
        File.WriteAllLines("/tmp/j34/" + name + ".txt", player.Screen().Where(l => !l.Contains("StartMenu/") && !l.Contains("MainMenu/")));
    }

    [Fact]
    public void Explore()
    {
        string leaderPath = newDataPath();
        string memberPath = newDataPath();
        makeRole(leaderPath, "甲团长", 10).Honor = 120;
        makeRole(memberPath, "乙兵", 10).Honor = 50;
        using (PlayerSession leader = bootToLobby(leaderPath))
        using (PlayerSession member = bootToLobby(memberPath))
        {
            leader.Click("StartMenu/leftbottemBar/ToggleStart/Grid/JunTuan");
            leader.Click(Container + "LegionSearch/SearchTools/BtnCreateLegion");
            leader.Type(Container + "CreateLegion/Grid/LegionName/InputLegionName", "钢铁军团");
            leader.Click(Container + "CreateLegion/Grid/LegionType/BtnRight");
            leader.Click(Container + "CreateLegion/BtnCreate/Fg");
            dump(leader, "a1");
            leader.Click("OKCancelWindowController(Clone)/BtnOK");
            dump(leader, "a2");
            member.Click("StartMenu/leftbottemBar/ToggleStart/Grid/JunTuan");
            dump(member, "b1");
            member.Click("BtnView");
            dump(member, "b2");
            dump(leader, "a3");
            leader.Click(Container + "SelfLegionDetailInfo/LegionBaselInfo/LegionInfo/BtnLegionAction");
            dump(leader, "a4");
            leader.Click("Window/Tabs/BtnTab2");
            dump(leader, "a5");
        }
    }
}
