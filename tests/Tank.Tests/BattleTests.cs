using System.Collections.Generic;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Job 58 from the start: a match's battle loaded and joined, driven through stubs/Player against
/// the server stand-in on free loopback ports.
/// </summary>
public class BattleTests : GameServerTestBase
{
    private const string Loading = "UIBattleLoading(Clone)/Camera/MatchMode/Window/";
    private const string Hub = "UIGameBattleHub(Clone)/";

    /// <summary>
    /// Job 58: two players on quick start are matched into one battle, on two sides filled with
    /// robots; each sees the loading screen with both sides, then joins: its own tank with the HP
    /// of its tank, its side's robots with theirs, and the battle's countdown running.
    /// </summary>
    [Fact]
    public void Job58_TwoPlayersLoadAndJoinOneBattleWithRobots()
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 4;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        // The join is answered a few seconds late, as over a slow network: the loading screen stays
        // until the own tank has joined, so it is still there when the test looks.
        _answerDelays[FID.CsEnterMap] = 4000;
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeFighter(ownPath, "甲车长", 201);
        makeFighter(otherPath, "乙车长", 101);
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            player.Click("MatchMenu/BtnQuickStart");
            otherPlayer.Click("MatchMenu/BtnQuickStart");
            List<string> loading = player.WaitFor(s => shows(s, Loading + "LableModeTitle", "遭遇战"), 60);
            Assert.Contains(loading, l => l.Contains("/VS/Benfang/List/Child0/LabelName = 甲车长"));
            Assert.Contains(loading, l => l.Contains("/VS/Difang/List/Child0/LabelName = 乙车长"));

            player.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 90);
            List<string> screen = player.WaitFor(s => s.Count(l => l.Contains("/LabelPlayerName = 机器人")) == 4);
            Assert.True(shows(screen, Hub + "OwnBloodBar/LabelPlayerName", "甲车长"));
            Assert.True(shows(screen, Hub + "OwnBloodBar/LabelExpValue", "1800 / 1800"));
            Assert.Contains(screen, l => l.EndsWith("/SpriteBlood/LabelBloodValue = 2600/2600"));
            Assert.Matches("0[34]:[0-5][0-9]$", player.WaitForLabel(Hub + "BattleStatsUI/ShaLu/LblCountdown"));
            Assert.True(shows(otherPlayer.WaitFor(s => shows(s, Hub + "OwnBloodBar/LabelPlayerName"), 60), Hub + "OwnBloodBar/LabelExpValue", "1200 / 1200"));
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l.Contains(": 2 players, 8 robots"));
                Assert.Contains(_serverLog, l => l.EndsWith(": all players joined"));
            }
        }
    }
}
