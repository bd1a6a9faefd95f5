/*
 * Drives the game client through its UI for the player's info card, the ladder card and the tank
 * info window, checking what each shows against roles set up directly on the server. Each test
 * builds its roles with makeRole on separate data paths, edits their Account fields before
 * booting, then boots a session to the lobby and reads screen lines of the form "path = value".
 * Account changes made before bootToLobby are what the screens read back. The last test counts
 * CsSendChat requests on the server to prove that the show-tank dialog and its one-minute wait
 * gate the chat message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 9 and 11 from the start: a player's info card and ladder card (own and another's), the tank
/// info window (own and another's) and showing the tank to world chat, driven through stubs/Player
/// against the server stand-in on free loopback ports.
/// </summary>
public class PlayerInfoTests : GameServerTestBase
{
    private const string Card = "Camera/PlayerInfo/Window/";
    private const string TankWindow = "Camera/TankInfoWindow/Window/";
    private const string ShowTankButton = TankWindow + "TankInfo/InfoButtomBar/BtnShowTank";
    private const string DialogOK = "OKCancelWindowController(Clone)/BtnOK";
    private const string DialogCancel = "OKCancelWindowController(Clone)/BtnCancel";
    private const string DialogText = "OKCancelWindowController(Clone)/LblContent";
    /// <summary>
    /// A path without an index such as "[2]" names the first matching clone, so this is the first
    /// chat entry.
    /// </summary>
    private const string ChatItem = "ChatWindow/ScrollViewClip/ChatContent/Table/Param(Clone)/Layout/";

    [Fact]
    public void Job9_TheCardShowsOwnAndAnotherPlayersRecordAndLadderRank()
    {
        string dataPath = newDataPath();
        // The third argument picks the current tank: 101 shows as 猎豹 and 201 as 雷霆 on the cards
        // below.
        Account own = makeRole(dataPath, "甲车长", 101);
        Account other = makeRole(newDataPath(), "乙车长", 201);
        other.Level = 5;
        other.Exp = 1234;
        other.Honor = 350;
        other.LadderJunGong = 120;
        // Worked rates: 6 wins of 8 battles and 150 hits of 200 shots both give the 75% the card
        // is expected to show.
        other.Record = new BattleRecord { Battles = 8, Wins = 6, Mvps = 2, Kills = 17, Deaths = 5, Shots = 200, Hits = 150, Damage = 45678 };
        other.LadderRecord = new BattleRecord { Battles = 4, Wins = 1 };
        // This third role exists only for its Honor of 500, which beats the other's 350; that is
        // why the other's Top value is expected to be 2.
        makeRole(newDataPath(), "丙车长", 101).Honor = 500;
        // Being in own.Friends is what turns the other card's add-friend label into 已是好友.
        own.Friends.Add(other.Uid);
        LegionMessages.MakeLegion(_server, other, "钢铁军团", "legion_icon_1", LegionJoinMode.All);

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("MainMenu/leftTolls/PlayerInfo");
            waitForText(player, Card + "BasicInfo/Name/LblNameTitle/LblNameValue", "甲车长");
            waitForText(player, Card + "PlayerInfo/Grid/Exp/Value", "0/[00FA9A]100[-]");
            waitForText(player, Card + "PlayerInfo/Grid/CurrTank/Value", "猎豹");
            player.Click("PlayerInfo/Close");

            // Another player's card, from the friend list's menu (its first entry: the player's info).
            player.Click("StartMenu/leftbottemBar/ToggleStart/Grid/BtnFriend");
            player.Click("FriendList/ScrollView/Grid/Param(Clone)/Operation/Poplist");
            player.Click("PopuplistMenu/Window/Grid/Param(Clone)");
            waitForText(player, Card + "BasicInfo/Name/LblNameTitle/LblNameValue", "乙车长");
            List<string> card = player.Screen();
            Assert.Contains(card, l => l.EndsWith(Card + "PlayerInfo/Grid/Level/Value = 5"));
            Assert.Contains(card, l => l.EndsWith(Card + "PlayerInfo/Grid/Top/Value = 2"));
            Assert.Contains(card, l => l.EndsWith(Card + "PlayerInfo/Grid/CurrTank/Value = 雷霆"));
            Assert.Contains(card, l => l.EndsWith(Card + "PlayerInfo/Grid/JunTuan/Value = 钢铁军团"));
            Assert.Contains(card, l => l.EndsWith(Card + "RightGrid/Gird/WinRate/Value = 75%"));
            Assert.Contains(card, l => l.EndsWith(Card + "RightGrid/Gird/HitRate/Value = 75%"));
            Assert.Contains(card, l => l.EndsWith(Card + "BasicInfo/Name/BtnAddFriend/Label = 已是好友"));
            // The CD-key button belongs only on one's own card.
            Assert.DoesNotContain(card, l => l.EndsWith(Card + "BtnCDKEY"));

            player.Click(Card + "BtnTab/BtnTab2");
            // The ladder tab reads LadderRecord instead of Record: 1 win of 4 battles gives 25%,
            // and LadderJunGong 120 gives a higher tier (青铜II) than the own role's 青铜III.
            waitForText(player, Card + "TianTiInfo/Tianti/Lbl/lblJiBie", "青铜II");
            card = player.Screen();
            Assert.Contains(card, l => l.EndsWith(Card + "TianTiInfo/Grid/Jungong/Value = 120/100"));
            Assert.Contains(card, l => l.EndsWith(Card + "RightGrid/Gird/BattleNum/Value = 4"));
            Assert.Contains(card, l => l.EndsWith(Card + "RightGrid/Gird/WinRate/Value = 25%"));
            player.Click("PlayerInfo/Close");
            player.Click("FriendWindow/Close");

            // The own ladder card, from the lobby's ladder badge.
            player.Click("StartMenu/SpLadder");
            waitForText(player, Card + "BasicInfo/Name/LblNameTitle/LblNameValue", "甲车长");
            waitForText(player, Card + "TianTiInfo/Tianti/Lbl/lblJiBie", "青铜III");
        }
    }

    [Fact]
    public void Job9_TheCardOfAPlayerWhoseRoleIsGoneIsRefused()
    {
        string dataPath = newDataPath();
        Account own = makeRole(dataPath, "甲车长", 101);
        Account other = makeRole(newDataPath(), "乙车长", 201);
        own.Friends.Add(other.Uid);

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("StartMenu/leftbottemBar/ToggleStart/Grid/BtnFriend");
            player.Click("FriendList/ScrollView/Grid/Param(Clone)/Operation/Poplist");
            // The role is removed after the friend menu is open but before its entry is tapped, so
            // the list still shows the friend while the info request finds no role.
            other.HasRole = false;
            player.Click("PopuplistMenu/Window/Grid/Param(Clone)");
            List<string> dialog = player.WaitFor(screen => screen.Any(l => l.Contains("OKWindowController(Clone)/LblContent")));
            Assert.Contains(dialog, l => l.Contains("找不到这个玩家"));
            // The refusal dialog appears in place of the card, so the card's name label must not
            // be on screen.
            Assert.DoesNotContain(dialog, l => l.Contains(Card + "BasicInfo/Name/LblNameTitle/LblNameValue"));
        }
    }

    [Fact]
    public void Job11_TheTankWindowShowsOwnTankAndAnotherPlayersTankShownToWorldChat()
    {
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        makeRole(ownPath, "甲车长", 101);
        Account other = makeRole(otherPath, "乙车长", 201);
        other.Level = 5;

        // Both sessions stay open at once, because the other's chat message has to reach this
        // player's world chat while they are both online.
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        using (PlayerSession player = bootToLobby(ownPath))
        {
            player.Click("StartMenu/LeftMenu/TankName/BtnTankInfo");
            waitForText(player, TankWindow + "TankInfo/Table/LabelTankName", "猎豹");
            // Attack 120 belongs to tank 101; the other player's tank 201 is expected at 150
            // below.
            waitForText(player, TankWindow + "TankAttribute/Grid/Attack/LabelAttack", "120");
            player.Click(TankWindow + "BtnClose");

            otherPlayer.Click("StartMenu/LeftMenu/TankName/BtnTankInfo");
            otherPlayer.Click(ShowTankButton);
            // Confirming the dialog is what sends the chat message; without DialogOK nothing
            // reaches world chat.
            otherPlayer.Click(DialogOK);

            // The other player's message reaches this player's world chat; its link opens that tank.
            player.Click("StartMenu/bottemCenterBar/Chat");
            waitForText(player, ChatItem + "LableContent", "我的一星雷霆，快来看看！");
            waitForText(player, ChatItem + "InTable/LabelName", "乙车长：");
            // The chat entry's BtnJoinTeam button is the message's link, and it opens the shown
            // tank in this player's window.
            player.Click(ChatItem + "BtnJoinTeam");
            waitForText(player, TankWindow + "TankInfo/InfoTopBar/lblPlayerName", "名字：乙车长");
            List<string> tank = player.Screen();
            Assert.Contains(tank, l => l.EndsWith(TankWindow + "TankInfo/Table/LabelTankName = 雷霆"));
            Assert.Contains(tank, l => l.EndsWith(TankWindow + "TankInfo/InfoTopBar/lblPlayerLevel = 等级：5"));
            Assert.Contains(tank, l => l.EndsWith(TankWindow + "TankAttribute/Grid/Attack/LabelAttack = 150"));
            // The show-tank button appears only for one's own tank.
            Assert.DoesNotContain(tank, l => l.EndsWith(ShowTankButton));
        }
    }

    [Fact]
    public void Job11_ShowingTheTankAsksFirstAndThenWaitsAMinute()
    {
        string dataPath = newDataPath();
        makeRole(dataPath, "甲车长", 101);

        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click("StartMenu/LeftMenu/TankName/BtnTankInfo");
            player.Click(ShowTankButton);
            Assert.Equal("[33CCFF]把坦克展示到世界频道吗？[-]", player.WaitForLabel(DialogText));
            player.Click(DialogCancel);
            // After one second with the dialog cancelled, the server must still have received no
            // chat request.
            player.Do("wait 1");
            Assert.Equal(0, requestsReceived(FID.CsSendChat));

            player.Click(ShowTankButton);
            player.Click(DialogOK);
            // Blocks until the server has counted exactly one chat request.
            player.WaitFor(screen => requestsReceived(FID.CsSendChat) == 1);

            // A second tap within the minute asks nothing and sends nothing.
            player.Do("click " + player.PathOf(player.Screen(), "button", ShowTankButton));
            player.Do("wait 1");
            Assert.DoesNotContain(player.Screen(), l => l.Contains(DialogText));
            Assert.Equal(1, requestsReceived(FID.CsSendChat));
        }
    }
}
