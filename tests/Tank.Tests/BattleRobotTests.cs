using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

public class BattleRobotTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";

    [Fact]
    public void Explore71()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleMessages.BattlesOf(_server).SideGap = 300;
        string ownPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(ownPath))
        {
            quickStartToBattle(player);
            for (int i = 0; i < 12; i++)
            {
                File.WriteAllLines("/tmp/b71/s" + i + ".txt", player.Screen());
                player.Do("wait 2");
            }
            lock (_serverLog)
            {
                File.WriteAllLines("/tmp/b71/server.txt", _serverLog);
            }
        }
    }

    [Fact]
    public void Explore72()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 2;
        BattleRobotMessages.SettingsOf(_server).WaveSeconds = new[] { 6, 12 };
        string ownPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201).DelayDownloadRewardsTaken.Add((int)MatchMode.GuardGlory);
        using (PlayerSession player = bootToLobby(ownPath))
        {
            player.Click("MatchMenu/BtnSelectMode");
            player.Click(modeCard(player, "守卫荣耀") + "/BottomBar/NoDownLoadTips/BtnDownLoad");
            player.Click("YesNoWindowController(Clone)/BtnNo");
            player.WaitFor(screen => !screen.Any(l => l.Contains("NoDownLoadTips/BtnDownLoad")));
            player.Do("key Escape");
            player.Click("HuoDongMenu/GridUp/BtnGuardGlory");
            player.Click("Camera/GuardGloryTeamWindow/BtnCreateRoom");
            File.WriteAllLines("/tmp/b71/g0.txt", player.Screen());
            player.Do("wait 3");
            File.WriteAllLines("/tmp/b71/g1.txt", player.Screen());
            try
            {
                player.Click("TeamMatch2/Window/CurUser/BtnReady");
                player.WaitFor(sc => sc.Count(l => l.Contains("LabelPlayerName = 怪物")) == 3, 60);
                Battle battle = BattleMessages.BattleOf(_server, _server.Accounts.Single().Uid);
                Account own = _server.Accounts.Single();
                foreach (long uid in BattleRobotMessages.RobotsOf(battle).Monsters.Keys.ToList())
                {
                    BattleRobotMessages.KillMonster(_server, battle, own.Uid, uid);
                    player.Do("wait 0.3");
                    File.WriteAllLines("/tmp/b71/k" + uid % 100 + ".txt", player.Screen());
                }
                for (int i = 2; i < 8; i++)
                {
                    player.Do("wait 1");
                    File.WriteAllLines("/tmp/b71/g" + i + ".txt", player.Screen());
                }
            }
            finally
            {
                lock (_serverLog)
                {
                    File.WriteAllLines("/tmp/b71/gserver.txt", _serverLog);
                }
            }
        }
    }
}
