using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using GameServerStandIn;
using Net.Model;
using Xunit;

/// <summary>
/// Jobs 62-64 from the start: props used in battle, buffs and fighter updates, dropped items and
/// the N2O boost, driven through stubs/Player against the server stand-in on free loopback ports;
/// then the server's refusals over a raw connection.
/// </summary>
public class BattleItemTests : GameServerTestBase
{
    private const string Hub = "UIGameBattleHub(Clone)/";
    private const string Props = Hub + "AttackControlsUI/Bg/DaojvContainer/";
    private const string OwnHP = Hub + "OwnBloodBar/LabelExpValue";
    private const string BuffItem = Hub + "WindowMessage/BuffList/Grid/BattleBuffListItem(Clone)";

    /// <summary>The medical box (heals its skill's 300) and the attack prop (a 10 s buff of attack +20%).</summary>
    private const int MedicalBox = 1001;
    private const int AttackProp = 6200;
    private const int N2OItem = 6203;

    /// <summary>
    /// Job 62: a player whose tank was hit taps the medical box equipped in the lobby: the server
    /// takes one from the account and heals the tank; the button's count falls from the battle's
    /// limit of 3 to 2 and the HP rises by 300; the other player gets the use's effect.
    /// </summary>
    [Fact]
    public void Job62_MedicalBoxUsedInBattleHealsAndCounts()
    {
        string ownPath = newDataPath();
        string otherPath = newDataPath();
        Account account = fighterWithProps(ownPath, "甲车长");
        Account other = makeFighter(otherPath, "乙车长", 101);
        RoomMessages.RoomsOf(_server).MatchSeconds = 4;
        using (PlayerSession player = bootToLobby(ownPath))
        using (PlayerSession otherPlayer = bootToLobby(otherPath))
        {
            otherPlayer.Click("MatchMenu/BtnQuickStart");
            startWithHP(player, account, 1000);
            otherPlayer.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 90);
            waitForText(player, OwnHP, "1000 / 1800");
            Assert.True(shows(player.Screen(), Props + "BtnDaoJv1/LableCount", "3"));

            player.Do("click " + Props + "BtnDaoJv1");
            List<string> screen = player.WaitFor(s => shows(s, OwnHP, "1300 / 1800"));
            Assert.True(shows(screen, Props + "BtnDaoJv1/LableCount", "2"));
            Assert.Equal(4, account.Props[MedicalBox]);
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l.StartsWith("send " + FID.ScPlayUseEffect + " ") && l.EndsWith(" to " + other.Uid));
                Assert.DoesNotContain(_serverLog, l => l.StartsWith("send " + FID.ScPlayUseEffect + " ") && l.EndsWith(" to " + account.Uid));
            }
        }
    }

    /// <summary>
    /// Job 63: the attack prop gives a buff: the hub's buff list shows it with its seconds left, the
    /// server pushes the buff and the tank's raised attack, and once its 10 s are up the buff is
    /// removed (the list empties) and the attack goes back.
    /// </summary>
    [Fact]
    public void Job63_AttackPropBuffShownThenRemoved()
    {
        string ownPath = newDataPath();
        Account account = fighterWithProps(ownPath, "甲车长");
        using (PlayerSession player = bootToLobby(ownPath))
        {
            quickStartToBattle(player);
            player.Do("click " + Props + "BtnDaoJv2");
            string buff = player.WaitForLabel(BuffItem);
            Assert.Matches(@"^攻击\+20%（\[FF0000\](9|10|11)\[-\]秒）$", buff);
            Assert.Equal("1", player.WaitForLabel(Props + "BtnDaoJv2/LableCount"));
            Fighter fighter = BattleMessages.BattleOf(_server, account.Uid).Find(account.Uid);
            Assert.True(fighter.Items.Buffs.ContainsKey(AttackProp));

            player.WaitFor(s => !s.Any(l => l.Contains(BuffItem)), 20);
            // The list empties by the game's clock; the server's timer ends the buff and then sends the stats.
            Assert.True(SpinWait.SpinUntil(() => { lock (_serverLog) { return _serverLog.Count(l => l.StartsWith("send " + FID.ScUpdateFighterInfo + " ")) == 2; } }, 10000));
            Assert.Empty(fighter.Items.Buffs);
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l.EndsWith(": buff " + AttackProp + " ended on " + account.Uid));
                Assert.Equal(2, _serverLog.Count(l => l.StartsWith("send " + FID.ScUpdateFighterInfo + " ")));
                Assert.Single(_serverLog, l => l.StartsWith("send " + FID.ScRemoveBuff + " "));
            }
        }
    }

    /// <summary>
    /// Job 64: the server drops items by parachute at the tank every 3 s; the tank picks them up as
    /// they land: the blood item heals 500 ("拾取血包"), the N2O item adds a boost (4 left); the N2O
    /// button boosts (3 left, its buff shown), and a second tap in its cooldown is refused.
    /// </summary>
    [Fact]
    public void Job64_DropsPickedUpAndN2OUsed()
    {
        BattleItemMessages.SettingsOf(_server).DropSeconds = 3;
        BattleItemMessages.SettingsOf(_server).DropDistance = 0;
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        string ownPath = newDataPath();
        Account account = makeFighter(ownPath, "甲车长", 201);
        using (PlayerSession player = bootToLobby(ownPath))
        {
            startWithHP(player, account, 1000);
            Assert.Equal("3", player.WaitForLabel(Hub + "BtnAccelerationBuff/LblAccelerationCount"));
            List<string> screen = player.WaitFor(s => shows(s, Hub + "WindowMessage/LblMessage2", "拾取血包，生命恢复"), 30);
            Assert.True(shows(player.WaitFor(s => shows(s, OwnHP, "1500 / 1800")), OwnHP, "1500 / 1800"));
            player.WaitFor(s => shows(s, Hub + "WindowMessage/LblMessage2", "获得一次氮气加速"));
            waitForText(player, Hub + "BtnAccelerationBuff/LblAccelerationCount", "4");

            player.Do("click " + Hub + "BtnAccelerationBuff");
            waitForText(player, Hub + "BtnAccelerationBuff/LblAccelerationCount", "3");
            player.WaitFor(s => s.Any(l => l.Contains(BuffItem) && l.Contains(" = 氮气加速（")));
            player.Do("click " + Hub + "BtnAccelerationBuff");
            player.Do("wait 1");
            Assert.True(shows(player.Screen(), Hub + "BtnAccelerationBuff/LblAccelerationCount", "3"));
            lock (_serverLog)
            {
                Assert.Contains(_serverLog, l => l.StartsWith("drop 1 of 6202 picked up by " + account.Uid));
                Assert.Contains(_serverLog, l => l.StartsWith("send " + FID.ScDeleteDropProp + " "));
                Assert.Contains(_serverLog, l => l == "N2O of " + account.Uid + " not used: in cooldown");
            }
        }
    }

    /// <summary>
    /// The client's own checks: the medical box at full HP only says so (no request), and a prop
    /// in its cooldown ignores a second tap.
    /// </summary>
    [Fact]
    public void Props_FullHPAndCooldownIgnoredByClient()
    {
        string ownPath = newDataPath();
        fighterWithProps(ownPath, "甲车长");
        using (PlayerSession player = bootToLobby(ownPath))
        {
            quickStartToBattle(player);
            player.Do("click " + Props + "BtnDaoJv1");
            waitForText(player, Hub + "WindowMessage/LblMessage1", "生命值已满，无需使用医疗箱");
            Assert.False(received(FID.CsUseDaoJv));

            player.Do("click " + Props + "BtnDaoJv2");
            waitForText(player, Props + "BtnDaoJv2/LableCount", "1");
            player.Do("click " + Props + "BtnDaoJv2");
            player.Do("wait 1");
            Assert.Equal(1, requestsReceived(FID.CsUseDaoJv));
            Assert.True(shows(player.Screen(), Props + "BtnDaoJv2/LableCount", "1"));
        }
    }

    /// <summary>
    /// The server's refusals: a prop not equipped, one in its cooldown, past the battle's limit, or
    /// used by a dead tank; the N2O boost in its cooldown or used up; a drop that is not there.
    /// </summary>
    [Fact]
    public void Server_RefusesPropsN2OAndPickUpsAgainstItsRules()
    {
        DateTime now = DateTime.Now;
        _server.Clock = () => now;
        Account account = veteran("甲车长");
        account.Props[MedicalBox] = 5;
        account.Props[AttackProp] = 2;
        account.EquippedProps[0] = MedicalBox;
        Fighter fighter = new Fighter { Uid = account.Uid, Account = account, Name = account.Name, TankID = 201, Team = 1 };
        GameData data = new GameData(_server.BaseData);
        BattleMessages.StartBattle(_server, 77, data.Base.t_map_templete_List.First(), MatchMode.ZaoYuMatch, default(PlayModeType), default(PVEDifficultyLevel), new List<Fighter> { fighter });
        using (TcpClient client = new TcpClient("127.0.0.1", _server.Port))
        {
            NetworkStream stream = login(client, account);
            Assert.Equal(new object[] { false, BattleItemMessages.ErrorNotEquipped, AttackProp, 2 }, useProp(stream, AttackProp));
            Assert.Equal(new object[] { true, 0, MedicalBox, 2 }, useProp(stream, MedicalBox));
            Assert.Equal(new object[] { false, BattleItemMessages.ErrorInCD, MedicalBox, 2 }, useProp(stream, MedicalBox));
            now = now.AddSeconds(9);
            Assert.Equal(new object[] { true, 0, MedicalBox, 1 }, useProp(stream, MedicalBox));
            now = now.AddSeconds(9);
            Assert.Equal(new object[] { true, 0, MedicalBox, 0 }, useProp(stream, MedicalBox));
            now = now.AddSeconds(9);
            Assert.Equal(new object[] { false, BattleItemMessages.ErrorNoneLeft, MedicalBox, 0 }, useProp(stream, MedicalBox));
            Assert.Equal(2, account.Props[MedicalBox]);

            Assert.Equal(new[] { 1, N2OItem }, useN2O(stream));
            Assert.Equal(new[] { 0 }, useN2O(stream));
            now = now.AddSeconds(6);
            Assert.Equal(new[] { 1, N2OItem }, useN2O(stream));
            now = now.AddSeconds(6);
            Assert.Equal(new[] { 1, N2OItem }, useN2O(stream));
            now = now.AddSeconds(6);
            Assert.Equal(new[] { 0 }, useN2O(stream));

            send(stream, FID.CsPickUpProp, w => w.Write(99L));
            Assert.Equal(0, reply(stream, FID.ScPickUPPropReturn).ReadInt());

            fighter.HP = 0;
            account.EquippedProps[1] = AttackProp;
            Assert.Equal(new object[] { false, BattleItemMessages.ErrorDead, AttackProp, 2 }, useProp(stream, AttackProp));
        }
    }

    /// <summary>A fighter (tank 201, 1800 HP) with 5 medical boxes and 2 attack props, in the first two prop slots.</summary>
    private Account fighterWithProps(string dataPath, string name)
    {
        RoomMessages.RoomsOf(_server).MatchSeconds = 1;
        Account account = makeFighter(dataPath, name, 201);
        account.Props[MedicalBox] = 5;
        account.Props[AttackProp] = 2;
        account.EquippedProps[0] = MedicalBox;
        account.EquippedProps[1] = AttackProp;
        return account;
    }

    /// <summary>Quick start; the tank starts the battle the server made with the HP given (as if hit before), then joins.</summary>
    private void startWithHP(PlayerSession player, Account account, int hp)
    {
        player.Click("MatchMenu/BtnQuickStart");
        Stopwatch clock = Stopwatch.StartNew();
        Battle battle;
        while ((battle = BattleMessages.BattleOf(_server, account.Uid)) == null)
        {
            Assert.True(clock.Elapsed.TotalSeconds < 60, "no battle");
            Thread.Sleep(20);
        }
        battle.Find(account.Uid).HP = hp;
        player.WaitForLabel(Hub + "OwnBloodBar/LabelPlayerName", 90);
    }

    /// <summary>UseDaoJv with no targets; ScUseDaoJv's success, code, prop and uses left.</summary>
    private static object[] useProp(NetworkStream stream, int propID)
    {
        send(stream, FID.CsUseDaoJv, w => { w.Write(propID); w.Write(0); });
        RequestReader reader = reply(stream, FID.ScUseDaoJv);
        return new object[] { reader.ReadBool(), reader.ReadInt(), reader.ReadInt(), reader.ReadInt() };
    }

    /// <summary>UseDropProp of the N2O item; ScUseDropPropReturn's success and (on success) the item.</summary>
    private static int[] useN2O(NetworkStream stream)
    {
        send(stream, FID.CsUseDropProp, w => { w.Write(N2OItem); w.Write((byte)0); });
        RequestReader reader = reply(stream, FID.ScUseDropPropReturn);
        int success = reader.ReadInt();
        return success == 1 ? new[] { success, reader.ReadInt() } : new[] { success };
    }
}
