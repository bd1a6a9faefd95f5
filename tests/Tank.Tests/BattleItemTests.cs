using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

public class BattleItemTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";

    [Fact]
    public void Scratch()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        BattleItemMessages.SettingsOf(_server).DropSeconds = 2;
        BattleItemMessages.SettingsOf(_server).DropDistance = 0;
        string ownPath = newDataPath();
        Account account = makeFighter(ownPath, "甲车长", 201);
        account.Props[1001] = 5;
        account.Props[6200] = 2;
        account.EquippedProps[0] = 1001;
        account.EquippedProps[1] = 6200;
        using (PlayerSession player = bootToLobby(ownPath))
        {
            quickStartToBattle(player);
            player.Do("wait 1");
            File.WriteAllLines("/tmp/b62screen.txt", player.Screen());
            File.WriteAllLines("/tmp/b62click.txt", player.Do("click " + Hub + "AttackControlsUI/Bg/DaojvContainer/BtnDaoJv2"));
            player.Do("wait 1");
            File.WriteAllLines("/tmp/b62screen2.txt", player.Screen());
            player.Do("wait 10");
            File.WriteAllLines("/tmp/b62screen3.txt", player.Screen());
            File.Copy(Path.Combine(Path.GetTempPath(), Path.GetFileName(player.DataPath) + ".log"), "/tmp/b62game.log", true);
        }
        lock (_serverLog)
        {
            File.WriteAllLines("/tmp/b62log.txt", _serverLog);
        }
    }
}
