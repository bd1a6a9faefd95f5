/*
 * Checks the client's settings window, language switching, paid rename, feedback, CD-key
 * redemption and the exit dialog, both through the UI and by raw protocol requests over TCP. The
 * UI tests boot a veteran's device to the lobby and compare screen lines with Account fields the
 * server keeps, sometimes after closing the session and booting again on the same data path. The
 * protocol tests log in over a TcpClient and pair each request FID with its reply FID through the
 * helpers at the bottom, so requests on one stream are answered in order. Amounts chain across
 * steps: the veteran's diamonds and coins are the base that rename costs and CD-key gifts add to
 * or take from.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using GameServerStandIn;
using Xunit;

/// <summary>
/// Jobs 44-48 and 50 from the start: the settings window (quality, music, sound, invite switches,
/// switch account) kept across a restart, the game language, the paid rename, feedback, CD-keys and
/// quitting from the first menu; the server stand-in in-process on free loopback ports, the game
/// through stubs/Player.
/// </summary>
public class SettingsAccountTests : GameServerTestBase
{
    /// <summary>
    /// Paths in this class are full from the lobby's root, and Dialogs is the global window holder,
    /// not the lobby.
    /// </summary>
    private const string Lobby = "UILobby(Clone)/Camera/";
    private const string BtnSetting = Lobby + "StartMenu/leftbottemBar/ToggleStart/Grid/Setting";
    private const string Settings = Lobby + "SettingWindow/Window/";
    private const string Feedback = Lobby + "FeedbackWindow/Window/";
    private const string FeedbackGrid = Feedback + "FeedbackInfo/Grid/";
    private const string Card = Lobby + "PlayerInfo/";
    private const string Dialogs = "GameBaseManager/GlobalUIWindow/Camera/AnchorCenter/Panel/WindowController/";

    /// <summary>
    /// Matches a whole screen line exactly, so the path must be complete and the state must read
    /// "on" or "off".
    /// </summary>
    private static void waitForToggle(PlayerSession player, string path, bool isOn)
    {
        player.WaitFor(screen => screen.Contains("toggle " + path + " = " + (isOn ? "on" : "off")));
    }

    /// <summary>Chooses English in the settings' language window and waits for the window to close.</summary>
    private static void switchToEnglish(PlayerSession player)
    {
        player.Click(BtnSetting);
        player.Click(Settings + "Btn/BtnLanguage");
        // Param(Clone)[2] is the second entry of the language list, and waiting for its label to
        // read English makes sure the list has been filled before it is tapped.
        waitForText(player, Settings + "LanguageWindow/ScrollView/Grid/Param(Clone)[2]/LblLanguage", "English");
        player.Do("click " + Settings + "LanguageWindow/ScrollView/Grid/Param(Clone)[2]");
        player.Click(Settings + "LanguageWindow/BtnOK");
        // The window counts as closed once no screen line holds its OK button.
        player.WaitFor(s => !s.Any(l => l.Contains("LanguageWindow/BtnOK")));
    }

    [Fact]
    public void Job44_SettingsAreKeptAcrossARestart()
    {
        Account account = veteran("老兵");
        string dataPath = deviceOf(account);
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(BtnSetting);
            // Before any change the quality is on Mid and the add-friend switch is on.
            waitForToggle(player, Settings + "SetContainer/Quality/ToggleMid", true);
            waitForToggle(player, Settings + "SetContainer/Friend/Swith/SwithOpen", true);
            player.Click(Settings + "SetContainer/Quality/ToggleHigh");
            player.Click(Settings + "SetContainer/SoundMusic/Swith/SwithOpen");
            player.Click(Settings + "SetContainer/Friend/Swith/SwithOpen");
            player.Click(Settings + "SetContainer/Team/Swith/SwithOpen");
            waitForToggle(player, Settings + "SetContainer/Quality/ToggleMid", false);
            // The friend and team switches are also sent to the server, so this waits until the
            // Account holds both as SwitchOff before the session is closed.
            player.WaitFor(s => account.AddFriendState == AccountMessages.SwitchOff && account.TeamInvitedState == AccountMessages.SwitchOff);

            // Switching the account asks first (this build has no channel account to switch to).
            player.Click(Settings + "Btn/BtnSwithAccount");
            waitForText(player, Dialogs + "OKCancelWindowController(Clone)/LblContent", "[33CCFF]确定要切换账号吗？[-]");
            player.Click(Dialogs + "OKCancelWindowController(Clone)/BtnCancel");
        }

        // A second boot on the same data path has to show every choice made in the first session.
        using (PlayerSession player = bootToLobby(dataPath))
        {
            player.Click(BtnSetting);
            waitForToggle(player, Settings + "SetContainer/Quality/ToggleHigh", true);
            List<string> screen = player.Screen();
            Assert.Contains("toggle " + Settings + "SetContainer/Quality/ToggleMid = off", screen);
            Assert.Contains("toggle " + Settings + "SetContainer/SoundMusic/Swith/SwithOpen = on", screen);
            // The sound-effect switch was never touched in the first session; it is checked so
            // that a kept setting cannot be mistaken for one carried over from a neighbour.
            Assert.Contains("toggle " + Settings + "SetContainer/SoundEffect/Swith/SwithOpen = off", screen);
            Assert.Contains("toggle " + Settings + "SetContainer/Friend/Swith/SwithOpen = off", screen);
            Assert.Contains("toggle " + Settings + "SetContainer/Team/Swith/SwithOpen = off", screen);
        }
    }

    [Fact]
    public void Job45_TheChosenLanguagesWordsAreShown()
    {
        Account account = veteran("老兵");
        using (PlayerSession player = bootToLobby(deviceOf(account)))
        {
            player.Click(BtnSetting);
            player.Click(Settings + "Btn/BtnAbout");
            // Before switching, the feedback window shows the Chinese word for "required".
            waitForText(player, FeedbackGrid + "TitleItem/InputArea/LabelDes", "必填");
            player.Click(Feedback + "BtnClose");

            player.Click(Settings + "Btn/BtnLanguage");
            string list = Settings + "LanguageWindow/ScrollView/Grid/Param(Clone)";
            waitForText(player, list + "/LblLanguage", "简体中文");
            waitForText(player, list + "[2]/LblLanguage", "English");
            player.Do("click " + list + "[2]");
            player.Click(Settings + "LanguageWindow/BtnOK");
            player.WaitFor(s => !s.Any(l => l.Contains("LanguageWindow/BtnOK")));
            // LanguageID 10 is what the server keeps for English; SpinUntil gives the answer up to
            // 5 seconds to arrive.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => account.LanguageID == 10, 5000));

            player.Click(Settings + "Btn/BtnAbout");
            waitForText(player, FeedbackGrid + "TitleItem/InputArea/LabelDes", "Required");
            List<string> screen = player.Screen();
            Assert.Contains(screen, l => l.EndsWith(FeedbackGrid + "QQItem/InputArea/LabelDes = Optional"));
            Assert.Contains(screen, l => l.EndsWith(FeedbackGrid + "DesItem/InputArea/LabelDes = Tell us your advice"));
        }
    }

    /// <summary>
    /// Job 45: every Chinese word has its English one; the honor season bar shows
    /// its health and attack words in Chinese, and in English once the language is switched.
    /// </summary>
    [Fact]
    public void Job45_EveryWordHasItsEnglishOneAsTheHonorBarShows()
    {
        // Each line of a language file is "key = word", and only the part before " = " is taken as
        // the key.
        Func<string, IEnumerable<string>> keys = file => File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "data", "Language", file)).Select(l => l.Split(" = ")[0]);
        // Only keys missing from English fail; English may have keys of its own.
        Assert.Empty(keys("Lan_Chinese.txt").Except(keys("Lan_English.txt")));
        string buff = Lobby + "RankListWindow/Window/OtherRank/SeasonBar/Level/LabelBuffDes";
        using (PlayerSession player = bootToLobby(deviceOf(veteran("老兵"))))
        {
            // The honor tab, after the tab row's double-tap guard (0.5 s) has passed.
            player.Click(Lobby + "StartMenu/leftbottemBar/ToggleStart/Grid/Top");
            // The tab row ignores a second tap within 0.5 s, so the 0.6 s wait lets the Person tab
            // tap count.
            player.Do("wait 0.6");
            player.Click(Lobby + "RankListWindow/Window/Menu/Tab/Person");
            waitForText(player, buff, "生命+0% 攻击+0%");
            player.Click(Lobby + "RankListWindow/BtnClose");

            switchToEnglish(player);
            player.Do("key Escape");
            player.Click(Lobby + "StartMenu/leftbottemBar/ToggleStart/Grid/Top");
            player.Do("wait 0.6");
            player.Click(Lobby + "RankListWindow/Window/Menu/Tab/Person");
            // The same label, with health and attack still at +0%, now uses the English words.
            waitForText(player, buff, "Health+0% Attack+0%");
        }
    }

    /// <summary>
    /// Jobs 45 and 58: a device set to English starts in English (the start-up
    /// words, before the data's), and the battle loading screen tells the mode's goal in each
    /// device's language instead of its key.
    /// </summary>
    [Fact]
    public void Job45_AnEnglishDeviceStartsInEnglishAndTheBattleLoadingTellsTheModeInEachLanguage()
    {
        const string goal = "UIBattleLoading(Clone)/Camera/MatchMode/Window/TaskDes/LableTaskDes";
        // The two quick starts below are matched within four seconds, and the robot start is
        // pushed far beyond the 60-second waits so the loading screen is still up when it is read.
        RoomMessages.RoomsOf(_server).MatchSeconds = 4;
        BattleRobotMessages.SettingsOf(_server).StartSeconds = 600;
        // The login and the join are answered late, as over a slow network, so their screens stay.
        _answerDelays[FID.CsLogin] = 2000;
        _answerDelays[FID.CsEnterMap] = 4000;
        string englishPath = newDataPath();
        string chinesePath = newDataPath();
        // Each device has its own data path, so the language chosen on one never reaches the
        // other.
        makeFighter(englishPath, "甲车长");
        makeFighter(chinesePath, "乙车长");
        // English is chosen in a first session that is then closed; the new session below starts
        // from the kept choice.
        using (PlayerSession player = bootToLobby(englishPath))
        {
            switchToEnglish(player);
        }

        // The session is opened directly instead of through bootToLobby, so the login screen, held
        // up by the 2000 ms delay, can be read before the lobby appears.
        using (PlayerSession english = new PlayerSession(_server.HttpPort, englishPath))
        {
            waitForText(english, "UILoading/Camera/Progress/LabelProgress", "Logging in");
            using (PlayerSession chinese = bootToLobby(chinesePath))
            {
                waitForLobby(english).Click("MatchMenu/BtnQuickStart");
                chinese.Click("MatchMenu/BtnQuickStart");
                // The last argument lets this wait up to 60 seconds, long enough for matching and
                // the delayed join.
                waitForText(english, goal, "The first team to destroy 20 enemy tanks wins", 60);
                waitForText(chinese, goal, "先击毁20辆敌方坦克的队伍获胜", 60);
            }
        }
    }

    [Fact]
    public void Job46_ThePlayerIsRenamedForDiamonds()
    {
        Account account = veteran("老兵");
        using (PlayerSession player = bootToLobby(deviceOf(account)))
        {
            player.Click(Lobby + "MainMenu/leftTolls/PlayerInfo");
            player.Click(Card + "Window/BasicInfo/Name/BtnChangeName");
            // The rename price, 100 diamonds, is shown on the OK button before anything is typed.
            waitForText(player, Card + "ChangNameWindow/BtnOK/Fg/LabelMoney", "100");

            // Too short for the window; the same name is refused by the server.
            player.Type(Card + "ChangNameWindow/InputField", "兵");
            // One character is below the window's 2-to-6 rule, so the warning shows and nothing
            // goes to the server.
            player.Click(Card + "ChangNameWindow/BtnOK/Fg");
            waitForText(player, Card + "ChangNameWindow/LabelWarning", "请输入2到6个字的名字");
            player.Type(Card + "ChangNameWindow/InputField", "老兵");
            player.Click(Card + "ChangNameWindow/BtnOK/Fg");
            player.Click(Dialogs + "OKCancelWindowController(Clone)/BtnOK");
            // The unchanged name passes the window's checks and the confirmation, and is refused
            // only in the server's answer.
            waitForText(player, Dialogs + "OKWindowController(Clone)/LblContent", "[33CCFF]新名字与原名字相同[-]");
            player.Click(Dialogs + "OKWindowController(Clone)/BtnOK");

            player.Type(Card + "ChangNameWindow/InputField", "钢铁老兵");
            player.Click(Card + "ChangNameWindow/BtnOK/Fg");
            waitForText(player, Dialogs + "OKCancelWindowController(Clone)/LblContent", "[33CCFF]改名需要花费100钻石，确定吗？[-]");
            player.Click(Dialogs + "OKCancelWindowController(Clone)/BtnOK");
            waitForText(player, Card + "Window/BasicInfo/Name/LblNameTitle/LblNameValue", "钢铁老兵");
            waitForText(player, Lobby + "MainMenu/leftTolls/PlayerInfo/LabelPlayerName", "钢铁老兵");
            // Worked cost: the veteran's 200 diamonds less the 100 for the rename leave the 100
            // shown here.
            waitForText(player, Lobby + "MainMenu/leftTolls/DiamondInfo/LabelDiamondValue", "100");
        }
        // Read after the session is closed, so the new name must already be kept on the server's
        // Account.
        Assert.Equal("钢铁老兵", account.Name);
    }

    [Fact]
    public void Job47_FeedbackIsCheckedAndSent()
    {
        Account account = veteran("老兵");
        using (PlayerSession player = bootToLobby(deviceOf(account)))
        {
            player.Click(BtnSetting);
            player.Click(Settings + "Btn/BtnAbout");
            waitForText(player, FeedbackGrid + "RoleItem/LabelName", "老兵");
            player.Click(Feedback + "BtnSend");
            // Sending with empty fields turns the title and content placeholders into prompts and
            // sends nothing.
            waitForText(player, FeedbackGrid + "TitleItem/InputArea/LabelDes", "请输入反馈标题");
            waitForText(player, FeedbackGrid + "DesItem/InputArea/LabelDes", "请输入反馈内容");

            player.Type(FeedbackGrid + "TitleItem/InputArea", "大厅卡顿");
            player.Type(FeedbackGrid + "MailItem/InputArea", "laobing@example.com");
            player.Type(FeedbackGrid + "DesItem/InputArea", "打开设置时有点慢");
            player.Click(Feedback + "BtnSend");
            waitForText(player, Dialogs + "YesWindowController(Clone)/LblContent", "[33CCFF]发送成功，感谢您的反馈[-]");
            player.Click(Dialogs + "YesWindowController(Clone)/BtnYes");
            player.WaitFor(s => !s.Any(l => l.Contains("FeedbackWindow/")) && s.Any(l => l.Contains("SettingWindow/Window/Btn/BtnAbout")));
        }
        // Single fails if the first, empty send had also been kept.
        GameServerStandIn.Feedback sent = account.Feedbacks.Single();
        Assert.Equal("大厅卡顿", sent.Title);
        Assert.Equal("laobing@example.com", sent.Email);
        Assert.Equal("打开设置时有点慢", sent.Content);
    }

    [Fact]
    public void Job48_ACDKeyIsRedeemedOnce()
    {
        Account account = veteran("老兵");
        using (PlayerSession player = bootToLobby(deviceOf(account)))
        {
            player.Click(Lobby + "MainMenu/leftTolls/PlayerInfo");
            player.Click(Card + "Window/BtnCDKEY");
            player.Type(Card + "TransCDKEY/InputCDKEY", "TANKGIFT2026");
            player.Click(Card + "TransCDKEY/BtnExchange");
            // The gift is 50 diamonds and 5000 coins, in that order of award slots; 200 + 50 gives
            // 250 diamonds and 20000 + 5000 gives 25000 coins.
            waitForText(player, Lobby + "AwardsWindow/Grid/Param(Clone)/Animation/LabelValue", "50");
            waitForText(player, Lobby + "AwardsWindow/Grid/Param(Clone)[2]/Animation/LabelValue", "5000");
            waitForText(player, Lobby + "MainMenu/leftTolls/DiamondInfo/LabelDiamondValue", "250");
            waitForText(player, Lobby + "MainMenu/leftTolls/MoneyInfo/LabelMoneyValue", "25000");
            player.Click(Lobby + "AwardsWindow/BtnOK");

            player.Click(Card + "Window/BtnCDKEY");
            player.Type(Card + "TransCDKEY/InputCDKEY", "TANKGIFT2026");
            player.Click(Card + "TransCDKEY/BtnExchange");
            // A second redemption of the same key by the same account is refused in the tips
            // window and adds nothing.
            waitForText(player, Card + "TransCDKEYTips/LblContent", "您已经兑换过这个礼包");

            player.Click(Card + "TransCDKEYTips/BtnReInput");
            player.Type(Card + "TransCDKEY/InputCDKEY", "NOSUCHKEY");
            player.Click(Card + "TransCDKEY/BtnExchange");
            waitForText(player, Card + "TransCDKEYTips/LblContent", "兑换码错误，请重新输入");
        }
        // Only the first redemption added diamonds: 200 + 50 = 250.
        Assert.Equal(250, account.Diamond);
    }

    [Fact]
    public void Job50_BackFromTheFirstMenuAsksAndQuits()
    {
        Account account = veteran("老兵");
        using (PlayerSession player = bootToLobby(deviceOf(account)))
        {
            player.Do("key Escape");
            // The reasons to stay, one a line; the first is the oil left.
            player.WaitFor(s => s.Any(l => l.Contains(Lobby + "ExitWindow/LabelTipsDes = 油量已满，记得回来使用")));
            player.Click(Lobby + "ExitWindow/Window/BtnTryAgain");
            player.WaitFor(s => !s.Any(l => l.Contains("ExitWindow/")));
            // Choosing to stay closes the dialog, and the game must still be running half a second
            // later.
            Assert.False(player.HasExited(0.5));

            player.Do("key Escape");
            player.Click(Lobby + "ExitWindow/Window/BtnExit");
            // Exit must end the game process within 10 seconds.
            Assert.True(player.HasExited(10));
        }
    }

    [Fact]
    public void CDKeysTheServerRefuses()
    {
        Account first = veteran("甲车长");
        Account second = veteran("乙车长");
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, first);
            // An empty key and an unknown key both give CDKEYError.
            Assert.Equal(CDKEYState.CDKEYError, redeem(stream, ""));
            Assert.Equal(CDKEYState.CDKEYError, redeem(stream, "NOSUCHKEY"));
            Assert.Equal(CDKEYState.OverdueCDKEY, redeem(stream, "TANKSPRING2020"));
            // The key is matched regardless of case: lowercase redeems it, and the uppercase form
            // then counts as already used by this account.
            Assert.Equal(CDKEYState.ExchangeSucceed, redeem(stream, "tankhero888"));
            Assert.Equal(CDKEYState.OwnAlreadyExchange, redeem(stream, "TANKHERO888"));
        }
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, second);
            // One account's key is gone for the others; a key per account is not.
            Assert.Equal(CDKEYState.OtherAlreadyExChange, redeem(stream, "TANKHERO888"));
            Assert.Equal(CDKEYState.ExchangeSucceed, redeem(stream, "TANKGIFT2026"));
        }
        // tankhero888 gave 300 diamonds and no coins, while TANKGIFT2026 gave the second account
        // 50 diamonds.
        Assert.Equal(LoginMessages.NewRoleDiamond + 300, first.Diamond);
        Assert.Equal(LoginMessages.NewRoleDiamond + 50, second.Diamond);
        Assert.Equal(LoginMessages.NewRoleCoin, first.Coin);
    }

    [Fact]
    public void SettingsFeedbackAndRenamesTheServerRefuses()
    {
        Account account = veteran("老兵");
        // 150 diamonds cover one 100-diamond rename but not a second.
        account.Diamond = 150;
        // This role only exists so that its name, 新兵, is already taken.
        veteran("新兵");
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);
            // A state other than on/off and a language the table lacks keep what was kept.
            Assert.Equal(AccountMessages.SwitchOff, setState(stream, AccountMessages.OperateFriend, AccountMessages.SwitchOff));
            Assert.Equal(AccountMessages.SwitchOff, setState(stream, AccountMessages.OperateFriend, 7));
            // The team switch was never changed, so the 9 it is sent leaves it SwitchOn.
            Assert.Equal(AccountMessages.SwitchOn, setState(stream, AccountMessages.OperateTeam, 9));
            Assert.Equal(10, setState(stream, AccountMessages.OperateLanguage, 10));
            // Language 99 is not in the table, so the kept 10 is answered again.
            Assert.Equal(10, setState(stream, AccountMessages.OperateLanguage, 99));

            // Feedback without a title or a content is not kept.
            Assert.False(sendFeedback(stream, "", "内容"));
            // A content of only spaces counts as empty, the same as an empty title.
            Assert.False(sendFeedback(stream, "标题", " "));
            Assert.True(sendFeedback(stream, "标题", "内容"));

            // Empty, unchanged and taken names, then a rename the diamonds no longer cover.
            Assert.Equal(LoginMessages.ErrorNameEmpty, rename(stream, " "));
            Assert.Equal(LoginMessages.ErrorNameUnchanged, rename(stream, "老兵"));
            Assert.Equal(LoginMessages.ErrorNameTaken, rename(stream, "新兵"));
            Assert.Equal(LoginMessages.RenameSucceeded, rename(stream, "老兵二号"));
            // After the rename 150 − 100 leaves 50 diamonds, below the 100 needed, so the next
            // rename is refused and costs nothing.
            Assert.Equal(LoginMessages.ErrorNotEnoughDiamond, rename(stream, "老兵三号"));
        }
        Assert.Equal(AccountMessages.SwitchOff, account.AddFriendState);
        Assert.Equal(AccountMessages.SwitchOn, account.TeamInvitedState);
        Assert.Single(account.Feedbacks);
        Assert.Equal("老兵二号", account.Name);
        Assert.Equal(50, account.Diamond);
    }

    private static CDKEYState redeem(NetworkStream stream, string key)
    {
        send(stream, FID.CsSendCDKEY, w => w.Write(key));
        // The reply carries a single int, cast to CDKEYState.
        return (CDKEYState)reply(stream, FID.ScSendCDKEY).ReadInt();
    }

    /// <summary>Sends a settings change and returns the state the answer says is kept.</summary>
    private static byte setState(NetworkStream stream, byte operateType, byte state)
    {
        send(stream, FID.CsSendFriendOrTeamState, w => { w.Write(operateType); w.Write(state); });
        RequestReader answer = reply(stream, FID.ScSendFriendOrTeamState);
        // The answer first echoes the operation type; checking it makes sure the reply belongs to
        // this request before the kept state is read.
        Assert.Equal(operateType, answer.ReadByte());
        return answer.ReadByte();
    }

    private static bool sendFeedback(NetworkStream stream, string title, string content)
    {
        send(stream, FID.CsSendFeedBackInfo, w =>
        {
            // The fields around the title, role name and content are fixed so that only title and
            // content vary between calls; the role name matches the veteran logged in.
            w.Write(1);
            w.Write(-1);
            w.Write(title);
            w.Write("老兵");
            w.Write(1);
            w.Write(string.Empty);
            w.Write(string.Empty);
            w.Write(content);
        });
        // The reply's bool tells whether the server kept the feedback.
        return reply(stream, FID.ScSendFeedBackInfo).ReadBool();
    }

    private static int rename(NetworkStream stream, string name)
    {
        send(stream, FID.CsModifyPlayerName, w => w.Write(name));
        // The int reply is one of the LoginMessages codes, such as RenameSucceeded or
        // ErrorNameTaken.
        return reply(stream, FID.ScModifyPlayerName).ReadInt();
    }
}
