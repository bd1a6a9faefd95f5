using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

public class BattleFireTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Skills = Hub + "AttackControlsUI/Bg/SkillContainer/";

    [Fact]
    public void Explore()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 3;
        BattleMessages.BattlesOf(_server).SideGap = 30;
        string ownPath = newDataPath(); File.WriteAllText("/tmp/b60/log.txt", ownPath + ".log");
        string otherPath = newDataPath(); File.WriteAllText("/tmp/b60/log2.txt", otherPath + ".log");
        Account own = makeFighter(ownPath, "甲车长", 201);
        Account other = makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            quickStartToBattle(player, otherPlayer);
            player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) >= 4);
            otherPlayer.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) >= 4);
            Battle battle = BattleMessages.BattleOf(_server, own.Uid);
            battle.Find(other.Uid).HP = 300;
            player.Do("wait 1");
            File.WriteAllLines("/tmp/b60/screen1.txt", player.Screen());
            player.Do("swipe " + Skills + "BtnCommonAttack 0 0");
            player.Do("wait 2");
            File.WriteAllLines("/tmp/b60/screen2.txt", player.Screen());
            File.WriteAllLines("/tmp/b60/oscreen2.txt", otherPlayer.Screen());
            player.Do("swipe " + Skills + "BtnCommonAttack 0 0");
            player.Do("wait 2");
            File.WriteAllLines("/tmp/b60/screen3.txt", player.Screen());
            File.WriteAllLines("/tmp/b60/oscreen3.txt", otherPlayer.Screen());
            otherPlayer.Do("wait 3");
            File.WriteAllLines("/tmp/b60/oscreen4.txt", otherPlayer.Screen());
            lock (_serverLog)
            {
                File.WriteAllLines("/tmp/b60/server.txt", _serverLog);
            }
        }
    }
}
