using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

public class BattleSceneTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";

    [Fact]
    public void Explore2()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        string ownPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(ownPath))
        {
            File.WriteAllText("/tmp/b65/log.txt", Path.Combine(Path.GetTempPath(), Path.GetFileName(player.DataPath) + ".log"));
            player.Click("MatchMenu/BtnSelectMode");
            player.Click(modeCard(player, "夺旗战") + "/BtnEnter");
            player.Click("TeamMatch2/Window/CurUser/BtnReady");
            player.WaitForLabel("UIGameBattleHub(Clone)/OwnBloodBar/LabelPlayerName", 90);
            player.Do("wait 2");
            File.WriteAllLines("/tmp/b65/screen1.txt", player.Screen());
            string cmds = File.Exists("/tmp/b65/cmds2.txt") ? File.ReadAllText("/tmp/b65/cmds2.txt") : "";
            List<string> output = new List<string>();
            foreach (string c in cmds.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                output.Add("> " + c);
                output.AddRange(player.Do(c));
                Fighter f = BattleMessages.BattleOf(_server, onlyAccount().Uid).Find(onlyAccount().Uid);
                output.Add("POS " + f.PosX + "," + f.PosZ);
            }
            File.WriteAllLines("/tmp/b65/out.txt", output);
            lock (_serverLog)
            {
                File.WriteAllLines("/tmp/b65/server.txt", _serverLog);
            }
        }
    }

    [Fact]
    public void Explore()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        string ownPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(ownPath))
        {
            File.WriteAllText("/tmp/b65/log.txt", Path.Combine(Path.GetTempPath(), Path.GetFileName(player.DataPath) + ".log"));
            quickStartToBattle(player);
            player.Do("wait 2");
            File.WriteAllLines("/tmp/b65/screen1.txt", player.Screen());
            string cmds = File.Exists("/tmp/b65/cmds.txt") ? File.ReadAllText("/tmp/b65/cmds.txt") : "";
            List<string> output = new List<string>();
            foreach (string c in cmds.Split('\n', StringSplitOptions.RemoveEmptyEntries))
            {
                output.Add("> " + c);
                output.AddRange(player.Do(c));
            }
            File.WriteAllLines("/tmp/b65/out.txt", output);
            lock (_serverLog)
            {
                File.WriteAllLines("/tmp/b65/server.txt", _serverLog);
            }
        }
    }
}
