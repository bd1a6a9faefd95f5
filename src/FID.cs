/*
 * Gives network messages fixed ushort IDs, grouped loosely by feature into numeric blocks such as
 * 200–222 for friends and 1100–1142 for Legion messages. Sc names match the NetMessageCommand
 * classes that parse incoming payloads, for example ScRobotMove at 618 and ScInsertAIPlayer at
 * 628. A request and its reply of the same name usually sit one apart, as CsJoinTeam 307 and
 * ScJoinTeam 308. An Sc id with no Cs constant of the same name is called Sc-only here.
 * Declaration order does not follow numeric order, so finding a free number means checking the
 * whole class.
 */
using UnityEngine;
using System.Net.Sockets;
using System.Xml.Serialization;
using System.Security.Cryptography;
using Net.Model;

/// <summary>
/// 消息ID
/// </summary>
public class FID
{
    /// <summary>
    /// Sits above all other blocks; 10001 and 10002 still fit a ushort, whose ceiling is 65535, and
    /// any id added later must fit it too.
    /// </summary>
    public const ushort CsHelloWorld = 10001;

    public const ushort ScHelloWorld = 10002;

    //----------------------游戏公告--------------
    /// <summary>
    /// 发送公告
    /// </summary>
    public const ushort ScSendNotice = 2800;
    /// <summary>
    /// 显示公告
    /// </summary>
    public const ushort ScShowNotice = 2801;
    /// <summary>
    /// 请求公告内容
    /// </summary>
    public const ushort CsNoticeContent = 2802;
    /// <summary>
    /// 公告内容返回
    /// </summary>
    public const ushort ScNoticeContent = 2803;
    /// <summary>
    /// 系统公告
    /// </summary>
    public const ushort ScSystemNotice = 2804;
    //连接服务器网关后，在登录之前发送的消息
    //------------------------------------------------
    /// <summary>
    /// 用户登录
    /// </summary>
    public const ushort CsLogin = 100;

    /// <summary>
    /// 登录成功
    /// </summary>
    public const ushort ScLogin = 101;

    /// <summary>
    /// 登录失败
    /// </summary>
    public const ushort ScLoginFaield = 116;

    /// <summary>
    /// 绑定账号
    /// </summary>
    public const ushort CsBindAccount = 119;

    /// <summary>
    /// 绑定账号返回
    /// </summary>
    public const ushort ScBindAccount = 120;

    /// <summary>
    /// Takes 110, with its reply at 111, inside the 100–120 login block and before
    /// ScSendAttributeEnd (115).
    /// </summary>
    public const ushort CsLoginBanShuOrDuiWai = 110;

    public const ushort ScLoginBanShuOrDuiWai = 111;

    /// <summary>
    /// Sc-only; 106 sits between ScGetRandomName (105) and CsGetPlayerInfo (107).
    /// </summary>
    public const ushort ScGetAttribute = 106;

    /// <summary>
    /// Has no same-named Sc reply; the neighbouring 108 is ScUpdateAttribute.
    /// </summary>
    public const ushort CsGetPlayerInfo = 107;

    public const ushort ScUpdateAttribute = 108;

    /// <summary>
    /// Declared before CsCreateRole (102) though numerically later, so nearby declarations do not
    /// show which numbers are taken.
    /// </summary>
    public const ushort ScSendAttributeEnd = 115;

    /// <summary>
    /// Role creation and random name take 102–105 as two request/reply pairs, filling the gap
    /// between ScLogin (101) and ScGetAttribute (106).
    /// </summary>
    public const ushort CsCreateRole = 102;

    public const ushort ScCreateRole = 103;

    public const ushort CsGetRandomName = 104;

    public const ushort ScGetRandomName = 105;

    /// <summary>
    /// The national flag ids form a block of their own at 3800–3802.
    /// </summary>
    public const ushort CsCreateNationalFlag = 3801;

    public const ushort ScCreateNationalFlag = 3802;

    /// <summary>
    /// Declared after the pair but takes the block's first number, 3800.
    /// </summary>
    public const ushort ScReceiveNationalFlag = 3800;
    /// <summary>
    /// 延迟下载奖励信息
    /// </summary>
    public const ushort ScOnGetDelayDownloadRewardInfo = 4000;
    /// <summary>
    /// 延迟下载请求
    /// </summary>
    public const ushort CsDelayDownload = 4001;
    /// <summary>
    /// 延迟下载请求返回
    /// </summary>
    public const ushort ScDelayDownload = 4002;
    //---------------------------------------好友相关--------

    public const ushort CsSearchFriend = 200;

    /// <summary>
    /// The friend block runs 200–217 with requests on even and replies on odd numbers, then three
    /// Sc-only ids at 220–222; 218 and 219 are unused.
    /// </summary>
    public const ushort ScSearchFriend = 201;

    public const ushort CsSendAddFriend = 202;

    public const ushort ScSendAddFriend = 203;

    public const ushort CsGetApplyList = 204;

    public const ushort ScGetApplyList = 205;

    public const ushort CsDealApply = 206;

    public const ushort ScDealApply = 207;

    public const ushort CsGetFriendsList = 208;

    public const ushort ScGetFriendsList = 209;

    public const ushort CsDeleteFriend = 210;

    public const ushort ScDeleteFriend = 211;

    public const ushort CsShieldFriend = 212;

    public const ushort ScShieldFriend = 213;

    public const ushort CsGetShieldList = 214;

    public const ushort ScGetShieldList = 215;

    public const ushort CsCancelShield = 216;

    public const ushort ScCancelShield = 217;

    /// <summary>
    /// 通知在线的人有好友申请
    /// </summary>
    public const ushort ScNewApplyFriend = 220;

    /// <summary>
    /// 通知在线的人有好友加入
    /// </summary>
    public const ushort ScNewFriendJoin = 221;

    /// <summary>
    /// 上线通知在线好友
    /// </summary>
    public const ushort ScFriendStateChanged = 222;

    //--------------------------------------------------------
    public const ushort CsCreateRoom = 301;

    /// <summary>
    /// Team and room ids fill 301–334 with gaps at 311–312, 321–323 and 330–331; several members
    /// (309/310, 313–320, 325–329, 332) are declared further down.
    /// </summary>
    public const ushort ScCreateRoom = 302;

    public const ushort CsGetInviteFriendList = 303;

    public const ushort ScGetInviteFriendList = 304;

    public const ushort CsInviteBattle = 305;

    public const ushort ScInviteBattle = 306;

    public const ushort CsJoinTeam = 307;

    public const ushort ScJoinTeam = 308;

    /// <summary>
    /// Has no same-named request; 325–329 right after it belong to the guard glory ids declared
    /// near the end of the class.
    /// </summary>
    public const ushort ScRefreshTeamInfo = 324;

    /// <summary>
    /// 参花花名册
    /// </summary>
    public const ushort CsGetPlyerReferrerList = 333;

    /// <summary>
    /// 获取花名册列表返回
    /// </summary>
    public const ushort ScGetPlyerReferrerList = 334;

    /// <summary>
    /// Belongs numerically to the 2001–2018 block, whose other members (name change, settings,
    /// newbie guide, ScLevelUpgrade) are declared further down.
    /// </summary>
    public const ushort CsShowPlayerInfo = 2001;

    public const ushort ScShowPlayerInfo = 2002;

    /// <summary>
    /// Tianti ids occupy 3301–3308; 3305 is unused, and 3306–3308 are declared with the chart and
    /// ladder ids below.
    /// </summary>
    public const ushort CsActiveTiantiPromotion = 3301;

    public const ushort ScActiveTiantiPromotion = 3302;

    public const ushort CsShowLadderInfo = 3303;

    public const ushort ScShowLadderInfo = 3304;
    //----------------------------踢出房间成员-------------------------------

    public const ushort CsKickUser = 313;

    /// <summary>
    /// Reply one above CsKickUser; both fall inside the team block after 309/310, which are
    /// declared after them.
    /// </summary>
    public const ushort ScKickUser = 314;

    public const ushort CsChangeTeamUserState = 309;

    public const ushort ScChangeTeamUserState = 310;


    //--------------------------排位协议----------------------------------
    public const ushort CsBeginMatch = 601;

    /// <summary>
    /// The match block spans 601–639; besides pairs one apart (601/602, 613/614, 629/630), most
    /// even numbers from 618 to 638 are Sc-only.
    /// </summary>
    public const ushort ScBeginMatch = 602;

    /// <summary>
    /// 匹配进度通知
    /// </summary>
    public const ushort ScUpdateUsersInfoOnMatching = 639;

    /// <summary>
    /// Sc-only at 608; 607 is unused, and 609/610 are the tank action pair declared with the tank
    /// part ids.
    /// </summary>
    public const ushort ScTeamMatchComplete = 608;

    public const ushort CsChangeMatchMode = 629;

    public const ushort ScChangeMatchMode = 630;

    /// <summary>
    /// 加载超时
    /// </summary>
    public const ushort ScBattleLoadingTimeout = 632;

    public const ushort ScAllPlayerJoinBattleComplate = 634;

    /// <summary>
    /// 632, 634, 636 and 638 are all Sc-only, stepping by two.
    /// </summary>
    public const ushort ScDefenseWaveWillComming = 636;

    public const ushort ScDefenseWaveTimeInfo = 638;
    //-------------------------撤销排位协议------------------------------
    public const ushort CsCancelMatch = 613;

    public const ushort ScCancelMatch = 614;
    //玩家进入地图===================================================================
    public const ushort CsEnterMap = 603;

    /// <summary>
    /// Declared with CsEnterMap (603) under the same heading but numbered 606; 604 and 605 are
    /// unused.
    /// </summary>
    public const ushort ScUserJoinBattle = 606;
    //--------------------------在房间战斗完毕回到房间-----------------------------
    public const ushort CsGotoLobbyTeamComplate = 315;

    public const ushort ScGotoLobbyTeamComplate = 316;

    /// <summary>
    /// 退出游戏
    /// </summary>
    public const ushort CsApplyExitGame = 615;

    /// <summary>
    /// 退出游戏返回
    /// </summary>
    public const ushort ScApplyExitGame = 616;

    /// <summary>
    /// ScLoadingComplate (620) is declared before CsLodingSpeed (619); their names differ, but the
    /// two numbers are adjacent.
    /// </summary>
    public const ushort ScLoadingComplate = 620;

    public const ushort CsLodingSpeed = 619;
    //--------------------------在房间战斗完毕回到房间-----------------------------

    public const ushort CsExitTeamLobby = 317;

    public const ushort ScExitTeamLobby = 318;

    //更换坦克
    public const ushort CsChangeEquippedTank = 319;

    /// <summary>
    /// The tank swap pair 319/320 sits in the team block, right after the exit lobby pair 317/318.
    /// </summary>
    public const ushort ScChangeEquippedTank = 320;
    //---------------------------------改装协议----------------------------
    public const ushort ScGetPartLevelUpInfo = 402;

    public const ushort CsUpdateOrReceviceTankPart = 403;

    public const ushort ScUpdateOrReceviecTankPart = 404;

    public const ushort CsQuicklyComplateTankPart = 405;

    public const ushort ScQuicklyComplateTankPart = 406;

    public const ushort CsTankEvolution = 407;

    public const ushort ScTankEvolution = 408;

    /// <summary>
    /// Declared with the tank part ids but numbered 609 in the match block, paired with
    /// ScSyncTankAction 610.
    /// </summary>
    public const ushort CsSyncTankAction = 609;

    public const ushort ScSyncTankAction = 610;
    //----------------------------开火伤害------------------------------------

    public const ushort CsUserFire = 1000;

    /// <summary>
    /// The combat block starts with an even request and an odd reply at 1000/1001 and 1002/1003;
    /// its later ids up to 1038 are spread over several groups below.
    /// </summary>
    public const ushort ScUserFire = 1001;

    public const ushort CsUserHit = 1002;

    public const ushort ScUserHit = 1003;

    public const ushort ScUserDeath = 1004;

    /// <summary>
    /// No ScRequestRelive is defined, and 1006 is unused.
    /// </summary>
    public const ushort CsRequestRelive = 1005;

    public const ushort ScUserGetBuff = 1007;

    public const ushort ScUpdateFighterInfo = 1008;

    //----------------------------战区占领-------------------------------------
    public const ushort CsOccupyStateChanged = 1200;

    public const ushort ScOccupyStateChanged = 1201;

    /// <summary>
    /// Numbered 1016 in the combat block, though declared under the occupy heading beside
    /// 1200/1201.
    /// </summary>
    public const ushort ScUserKill = 1016;

    /// <summary>
    /// Here the request is odd and the reply even (1019/1020), the reverse of 1000–1003.
    /// </summary>
    public const ushort CsBuyBattleSkillCount = 1019;

    public const ushort ScBuyBattleSkillCount = 1020;

    public const ushort ScRemoveBuff = 1021;

    public const ushort ScKillCount = 1022;

    public const ushort ScPlayUseEffect = 1025;

    public const ushort ScOnTiantiUserLifeChange = 1026;

    /// <summary>
    /// Jumps from 1026 to 1030; 1027–1029 are unused.
    /// </summary>
    public const ushort ScTiantiBattleAwards = 1030;

    //----------------------------副官------------------------------

    public const ushort CsPartnerCommand = 2600;


    /// <summary>
    /// The partner pair 2600/2601 makes up the whole 2600 block.
    /// </summary>
    public const ushort ScPartnerCommand = 2601;

    //-------------------------------邮箱----------------------------
    public const ushort ScNewMailRemaind = 706;

    /// <summary>
    /// Mail ids: this pair takes 703/704 though declared before CsGetMailList/ScGetMailList at
    /// 701/702; 705 is unused and 706 is the Sc-only ScNewMailRemaind.
    /// </summary>
    public const ushort CsSeeMail = 703;

    public const ushort ScSeeMail = 704;

    public const ushort CsGetMailList = 701;

    public const ushort ScGetMailList = 702;

    //------------------------------技能升级-------------------------

    public const ushort ScTankSkillsUpdate = 501;

    /// <summary>
    /// After the Sc-only ScTankSkillsUpdate (501), skill pairs sit at 502/503, 508/509 and 512/513;
    /// 504–507 and 510–511 are unused.
    /// </summary>
    public const ushort CsApplySkillUpgrade = 502;

    public const ushort ScApplySkillUpgrade = 503;

    public const ushort CsLoadSkillListAll = 508;

    public const ushort ScLoadSkillListAll = 509;

    public const ushort CsReceiveSkillUpgrade = 512;

    public const ushort ScReceiveSkillUpgrade = 513;
    //-------------------------------道具相关------------------
    /// <summary>
    /// 获取玩家做历史装配道具
    /// </summary>
    public const ushort ScGetUserDaoJvList = 1601;

    /// <summary>
    /// 装备道具
    /// </summary>
    public const ushort CsDaoJvEquipment = 1602;

    /// <summary>
    /// 装备道具返回
    /// </summary>
    public const ushort ScDaoJvEquipmentInfo = 1603;

    /// <summary>
    /// 购买道具
    /// </summary>
    public const ushort CsDaoJvBuy = 1604;

    /// <summary>
    /// 购买道具返回
    /// </summary>
    public const ushort ScDaoJvBuyInfo = 1605;

    /// <summary>
    /// 出售道具
    /// </summary>
    public const ushort CsDaoJvSale = 1606;

    /// <summary>
    /// 出售道具返回
    /// </summary>
    public const ushort ScDaoJvSaleInfo = 1607;

    /// <summary>
    /// 使用道具
    /// </summary>
    public const ushort CsUseDaoJv = 1608;

    /// <summary>
    /// 使用道具返回
    /// </summary>
    public const ushort ScUseDaoJv = 1609;

    /// <summary>
    /// 道具过期
    /// </summary>
    public const ushort ScDaoJvChange = 1610;
    /// <summary>
    /// 卸下道具
    /// </summary>
    public const ushort CsPropUnLoad = 1613;

    /// <summary>
    /// 打开宝盒
    /// </summary>
    public const ushort CsOpenProp = 1614;
    /// <summary>
    /// 打开宝盒返回
    /// </summary>
    public const ushort ScOpenProp = 1615;
    //-------------------------科技树------------------------
    /// <summary>
    /// 解锁科技格子
    /// </summary>
    public const ushort CsUnlockTechCell = 801;

    /// <summary>
    /// 解锁科技格字返回
    /// </summary>
    public const ushort ScUnlockTechCell = 802;

    /// <summary>
    /// 改变科技格子状态
    /// </summary>
    public const ushort CsChangeTechEquipState = 803;

    /// <summary>
    /// 改变科技格子状态返回
    /// </summary>
    public const ushort ScChangeTechEquipState = 804;

    /// <summary>
    /// 科技升级
    /// </summary>
    public const ushort CsUpgradeTech = 805;

    /// <summary>
    /// 科技升级返回
    /// </summary>
    public const ushort ScUpgradeTech = 806;

    /// <summary>
    /// 获取科技信息列表
    /// </summary>
    public const ushort ScGetTechInfoList = 808;
    //--------------------------------------------------------------

    public const ushort CsHeart = 900;

    /// <summary>
    /// CsHeart 900 and ScHeart 901 are the only ids in the 900s.
    /// </summary>
    public const ushort ScHeart = 901;

    //-------------------------------店铺协议-----------------------------
    /// <summary>
    /// 购买坦克 
    /// </summary>
    public const ushort CsBuyTank = 411;

    /// <summary>
    /// 购买坦克 返回
    /// </summary>
    public const ushort ScBuyTank = 412;

    /// <summary>
    /// 坦克上架
    /// </summary>
    public const ushort CsPutOnTank = 413;
    /// <summary>
    /// 坦克上架返回
    /// </summary>
    public const ushort ScPutOnTank = 414;

    /// <summary>
    /// 坦克状态改变
    /// </summary>
    public const ushort ScTankChange = 416;
    /// <summary>
    /// 获取回收坦克的信息
    /// </summary>
    public const ushort CsGetTankRecycleInfo = 419;
    /// <summary>
    /// 获取回收坦克的信息返回
    /// </summary>
    public const ushort ScGetTankRecycleInfo = 420;

    /// <summary> /// 回收坦克 /// </summary>
    public const ushort CsRecycleTank = 421;
    /// <summary> /// 回收坦克返回 /// </summary>
    public const ushort ScRecycleTank = 422;

    /// <summary>
    /// Shares the 3500 block with the CDKEY pair 3500/3501, which is declared later.
    /// </summary>
    public const ushort CsTestNianBao = 3502;

    public const ushort ScTestNianBao = 3503;

    /// <summary>
    /// 1024 sits in the combat block between ScKillCount (1022) and ScPlayUseEffect (1025); 1023 is
    /// unused.
    /// </summary>
    public const ushort ScFreedomKillNumberOrRanking = 1024;

    /// <summary>
    /// The rank request and reply use 1011/1012, with the request odd and the reply even.
    /// </summary>
    public const ushort CsGetBattleRank = 1011;

    public const ushort ScGetBattleRank = 1012;

    public const ushort ScDeathShowRecordWindow = 1018;

    /// <summary>
    /// ScBattleAwards takes 1010; 1009 is unused.
    /// </summary>
    public const ushort ScBattleAwards = 1010;

    /// <summary>
    /// 1013 is unused; 1014 follows the rank pair.
    /// </summary>
    public const ushort ScBattleEndRank = 1014;
    /// <summary>
    /// 1032
    /// </summary>
    public const ushort ScBattleKillMonsterRank = 1032;
    /// <summary>
    /// 1034
    /// </summary>
    public const ushort ScBattleGuardEndRank = 1034;
    /// <summary>
    /// 获取场景物件
    /// </summary>
    public const ushort ScGetBattleSceneItems = 1400;

    /// <summary>
    /// 撞碎物件
    /// </summary>
    public const ushort CsCrackUp = 1401;

    /// <summary>
    /// 撞碎物件返回
    /// </summary>
    public const ushort ScCrackUp = 1402;

    /// <summary>
    /// 击中物件
    /// </summary>
    public const ushort CsHitItem = 1403;

    /// <summary>
    /// 击中物件返回
    /// </summary>
    public const ushort ScHitItem = 1404;

    /// <summary>
    /// 物件爆炸
    /// </summary>
    public const ushort CsItemExplode = 1405;
    // 监听油量购买数量变化
    public const ushort ScBuyOilCount = 1500;
    // 油量自然下降减少
    public const ushort ScOilCountDown = 1502;
    // 购买油量
    public const ushort CsBuyOil = 1501;
    // 购买油量返回
    public const ushort ScBuyOil = 1504;
    // 油量回收
    public const ushort CsOilReco = 1503;
    //----------------------------------------------------------   

    /// <summary>
    /// 请求新手引导编号
    /// </summary>
    public const ushort CsNewbieGuideNumber = 2009;
    /// <summary>
    /// 返回新手引导编号
    /// </summary>
    public const ushort ScNewbieGuideNumber = 2010;
    /// <summary>
    /// 登录返回新手引导编号
    /// </summary>
    public const ushort ScLoginNewbieGuideNumber = 2012;
    /// <summary>
    /// 发送新手引导进度错误
    /// </summary>
    public const ushort CsNewbieGuideLog = 2015;
    /// <summary>
    /// 发送新手引导触发点
    /// </summary>
    public const ushort CsNewbieGuideTigger = 2017;
    /// <summary>
    /// Reply one above CsNewbieGuideTigger (2017); of the other guide ids only 2009/2010 form a
    /// pair, while 2012 and 2015 stand alone.
    /// </summary>
    public const ushort ScNewbieGuideTigger = 2018;


    /// <summary>
    /// Sits at 2003/2004 in the 2001–2018 block, between ShowPlayerInfo (2001/2002) and
    /// SendFriendOrTeamState (2005/2006).
    /// </summary>
    public const ushort CsModifyPlayerName = 2003;

    public const ushort ScModifyPlayerName = 2004;

    //VIP相关
    public const ushort ScVipInfo = 1802;
    //------------------------领取积分日常-----------------------
    public const ushort CsDailyAwardsList = 2500;

    /// <summary>
    /// The daily award block 2500–2504 has no gaps: two pairs plus the Sc-only id at 2504.
    /// </summary>
    public const ushort ScDailyAwardsList = 2501;

    public const ushort CsReceiveDailyAwards = 2502;

    public const ushort ScReceiveDailyAwards = 2503;

    public const ushort ScDailyAwardsNewMessage = 2504;
    //-----------------------通知任务相关---------------
    public const ushort ScDailyTasksInfo = 1902;

    /// <summary>
    /// Daily task ids are 1902, 1904, 1905 and 1906; 1903 is unused, and the reward reply carries a
    /// Return suffix.
    /// </summary>
    public const ushort ScDailyTasksStateChange = 1904;

    public const ushort CsDailyTasksReward = 1905;

    public const ushort ScDailyTasksRewardReturn = 1906;

    //-----------------------任务(成就)相关-----------------------
    public const ushort ScAchievementInfo = 2700;

    /// <summary>
    /// 2701 is unused; ScAchievementInfo (2700), this id (2702) and ScOnRecevieAchievementReward
    /// (2704) share their names with the classes that read those messages.
    /// </summary>
    public const ushort ScAchievementState = 2702;

    /// <summary>
    /// Its reply is ScOnRecevieAchievementReward, one above at 2704.
    /// </summary>
    public const ushort CsReceiveAchievementReward = 2703;

    public const ushort ScOnRecevieAchievementReward = 2704;

    //---------------------------排行榜相关-----------------------
    public const ushort CsSeeCharts = 2200;

    /// <summary>
    /// Named with a Return suffix, unlike its request CsSeeCharts; 2204–2209 below are all Sc-only.
    /// </summary>
    public const ushort ScSeeChartsReturn = 2201;

    public const ushort CsSeePreviousSeason = 2202;

    public const ushort ScSeePreviousSeason = 2203;

    public const ushort ScCurrentHonorRankAndMilitaryID = 2204;

    public const ushort ScMilitryChange = 2205;

    public const ushort ScCurrentLadder = 2206;

    public const ushort ScCurrentLegion = 2207;

    public const ushort ScCurrentQuanqu = 2208;

    /// <summary>
    /// Declared with the chart ids but numbered 3307 in the Tianti block, paired with
    /// ScViewTankInfo 3308.
    /// </summary>
    public const ushort CsViewTankInfo = 3307;

    public const ushort ScViewTankInfo = 3308;

    public const ushort ScSeasonHonor = 2209;

    //-------------------------系统掉落协议-------------
    public const ushort ScSystemDropProp = 2100;

    /// <summary>
    /// The drop block 2100–2105 has no gaps; the replies to CsPickUpProp and CsUseDropProp carry a
    /// Return suffix.
    /// </summary>
    public const ushort CsPickUpProp = 2101;

    public const ushort ScPickUPPropReturn = 2102;

    public const ushort CsUseDropProp = 2103;

    public const ushort ScUseDropPropReturn = 2104;

    /// <summary>
    /// Sc-only, closing the drop block at 2105.
    /// </summary>
    public const ushort ScDeleteDropProp = 2105;

    //-----------------------设置资源------------------------
    public const ushort ScSettingInfo = 2008;

    /// <summary>
    /// Falls in the 2001–2018 block, after the name change pair 2003/2004.
    /// </summary>
    public const ushort CsSendFriendOrTeamState = 2005;

    public const ushort ScSendFriendOrTeamState = 2006;


    //------------------聊天系统
    public const ushort ScChatInfo = 1701;

    /// <summary>
    /// The request sits between two Sc-only ids in the 1701–1703 chat block.
    /// </summary>
    public const ushort CsSendChat = 1702;

    public const ushort ScChatBan = 1703;
    //--------------------军团-------------------------

    public const ushort ScLevelUpgrade = 2014;

    /// <summary>
    /// ScLevelUpgrade just above is 2014 in the 2000s; the Legion block proper starts here at 1100
    /// and runs to 1142 without gaps.
    /// </summary>
    public const ushort CsCreateLegion = 1100;

    public const ushort ScCreateLegion = 1101;

    public const ushort CsPagingLegion = 1102;

    public const ushort ScPagingLegion = 1103;

    public const ushort CsSearchLegion = 1104;

    public const ushort ScSearchLegion = 1105;

    public const ushort CsApplyJoinLegion = 1106;

    public const ushort ScApplyJoinLegion = 1107;

    public const ushort CsGetLegionAction = 1108;

    public const ushort ScGetLegionAction = 1109;

    /// <summary>
    /// Sc-only Legion id at 1110, between the action pair and the user list pair.
    /// </summary>
    public const ushort ScLegionInfo = 1110;

    public const ushort CsGetLegionUserList = 1111;

    public const ushort ScGetLegionUserList = 1112;

    /// <summary>
    /// Each modify operation uses three consecutive ids: request, reply and a ToOtherUsers id, as
    /// 1113, 1114 and 1115 here; icon, notice and user job repeat the pattern.
    /// </summary>
    public const ushort CsModifyLegionName = 1113;

    public const ushort ScModifyLegionName = 1114;

    public const ushort ScModifyLegionNameToOtherUsers = 1115;

    public const ushort CsModifyLegionIcon = 1116;

    public const ushort ScModifyLegionIcon = 1117;

    public const ushort ScModifyLegionIconToOtherUsers = 1118;

    public const ushort CsModifyLegionNotice = 1119;

    public const ushort ScModifyLegionNotice = 1120;

    public const ushort ScModifyLegionNoticeToOtherUsers = 1121;

    public const ushort CsModifyLegionUserJob = 1122;

    public const ushort ScModifyLegionUserJob = 1123;

    public const ushort ScModifyLegionUserJobToOtherUsers = 1124;

    public const ushort CsKickLegionUser = 1125;

    public const ushort ScKickLegionUser = 1126;

    /// <summary>
    /// Kicking uses four consecutive ids, 1125–1128, with this one between the reply and the
    /// ToOtherUsers id.
    /// </summary>
    public const ushort ScKickedLegionUser = 1127;

    public const ushort ScKickLegionUserToOtherUsers = 1128;

    /// <summary>
    /// Exit follows the three-id pattern at 1129–1131.
    /// </summary>
    public const ushort CsApplyExitLegion = 1129;

    public const ushort ScApplyExitLegion = 1130;

    public const ushort ScApplyExitLegionToOtherUsers = 1131;

    public const ushort CsResponseApplyLegion = 1132;

    public const ushort ScResponseApplyLegion = 1133;

    /// <summary>
    /// 1134–1137 are all Sc-only.
    /// </summary>
    public const ushort ScNewUserJoinLegion = 1134;

    public const ushort ScNewLegionAcion = 1135;

    public const ushort ScDeleteLegionAction = 1136;

    public const ushort ScLegionUserItemInfoChange = 1137;

    /// <summary>
    /// The ranking pair takes 1138/1139; the invitation ids 1140–1142 close the block, and
    /// CsIsAgreeJoinLegion has no reply of its own name.
    /// </summary>
    public const ushort CsApplyLegionGameRanking = 1138;

    public const ushort ScApplyLegionGameRanking = 1139;

    /// <summary>
    /// 邀请加入军团
    /// </summary>
    public const ushort CsInvitationJoinLegion = 1140;
    /// <summary>
    /// 邀请加入军团返回
    /// </summary>
    public const ushort ScInvitationJoinLegion = 1141;
    /// <summary>
    /// 是否同意加入军团
    /// </summary>
    public const ushort CsIsAgreeJoinLegion = 1142;

    //-----------------------GM----------------------

    public const ushort CsAddCoin = 1300;
    /// <summary>
    /// GM ids fill 1300–1323 without gaps, then use 1327 and 1329; 1324–1326 and 1328 are unused.
    /// </summary>
    public const ushort CsAddDiamond = 1301;
    public const ushort CsAddOil = 1302;
    public const ushort CsAddExp = 1303;
    /// <summary>
    /// Numbered 1317, away from the other Add requests at 1300–1303.
    /// </summary>
    public const ushort CsAddVipScore = 1317;
    /// <summary>
    /// The only Sc id next to the Add requests; 1305–1307 after it are all Cs.
    /// </summary>
    public const ushort ScGMSetResult = 1304;
    public const ushort CsServerReloadGameBaseData = 1305;

    public const ushort CsDeleteCurrentAccount = 1306;

    public const ushort CsUpgradeCurrentEquipTank = 1307;

    /// <summary>
    /// 设置AI能否移动
    /// </summary>
    public const ushort CsSetAIMoveAble = 1311;
    /// <summary>
    /// 设置AI能否攻击
    /// </summary>
    public const ushort CsSetAIAttackAble = 1312;
    /// <summary>
    /// 设置AI数量
    /// </summary>
    public const ushort CsSetAICount = 1313;


    /// <summary>
    /// The tank score ids 1314–1316 are declared here, while 1308/1309 are declared further down.
    /// </summary>
    public const ushort CsAddTankScore = 1314;
    public const ushort CsGetTankScore = 1315;
    public const ushort ScGetCurPlayerTankScore = 1316;

    public const ushort CsSeeTankScore = 1308;

    public const ushort ScSeeTankScore = 1309;

    /// <summary>
    /// 1310 sits between the tank score reply (1309) and the AI settings at 1311–1313.
    /// </summary>
    public const ushort CsChangeMap = 1310;

    /// <summary>
    /// 增加天梯荣誉
    /// </summary>
    public const ushort CsAddChartsHonor = 1318;
    /// <summary>
    /// 显示机器人位置
    /// </summary>
    public const ushort ScShowRobotPos = 1319;
    /// <summary>
    /// 设置机器人是否可见
    /// </summary>
    public const ushort CsSetShowRobotPosEnable = 1320;
    /// <summary>
    /// 跳过新手引导
    /// </summary>
    public const ushort CsSkipNewbieGuide = 1321;

    public const ushort CsSetMatchNPC = 1322;

    public const ushort CsJoinAIForPVP = 1323;

    public const ushort CsSetCurTankPartManji = 1327;

    public const ushort CsSkipBattleCountLimit = 1329;

    /// <summary>
    /// Declared after the GM ids but numbered 109 in the login block, between ScUpdateAttribute
    /// (108) and CsLoginBanShuOrDuiWai (110).
    /// </summary>
    public const ushort ScShowSystemMessage = 109;
    //---------------------------机器人移动相关----------------------------
    /// <summary>
    /// 机器人移动
    /// </summary>
    public const ushort ScRobotMove = 618;
    /// <summary>
    /// 终止机器人移动
    /// </summary>
    public const ushort ScRobotStopMove = 622;
    /// <summary>
    /// 机器人瞄准玩家
    /// </summary>
    public const ushort ScRobotFollowAimTarget = 624;
    /// <summary>
    /// 机器人瞄准其它
    /// </summary>
    public const ushort ScRobotStopFollowAimTarget = 626;
    /// <summary>
    /// Read by the ScInsertAIPlayer class; the robot ids 618, 622, 624, 626 and 628 are all even
    /// and all Sc.
    /// </summary>
    public const ushort ScInsertAIPlayer = 628;


    //----------------------------充值--------------------------------

    /// <summary>
    /// 请求游戏购买商品信息
    /// </summary>
    public const ushort CsShopBuyInfo = 2901;
    /// <summary>
    /// 返回游戏购买商品信息
    /// </summary>
    public const ushort ScGetShopBuyInfo = 2902;

    /// <summary>
    /// 请求订单
    /// </summary>
    public const ushort CsCreateBill = 2905;
    /// <summary>
    /// 发送订单
    /// </summary>
    public const ushort ScCreateBill = 2906;
    /// <summary>
    /// 请求渠道商品列表
    /// </summary>
    public const ushort CsGetShopTemplateList = 2907;
    /// <summary>
    /// 发送渠道商品列表
    /// </summary>
    public const ushort ScGetShopTemplateList = 2908;

    /// <summary>
    /// 2909 and 2910 are unused; the payment ids resume here at 2911.
    /// </summary>
    public const ushort CsOnAppstoreGetReceiptInfo = 2911;

    public const ushort ScOnAppstoreGetReceiptInfo = 2912;

    /// <summary>
    /// An odd request and an even reply at 2913/2914.
    /// </summary>
    public const ushort CsGetPaySignCode = 2913;

    public const ushort ScGetPaySignCode = 2914;

    /// <summary>
    /// Sc-only at 2915, with no request of its own name.
    /// </summary>
    public const ushort ScReturnGetBill = 2915;

    /// <summary>
    /// Here the request is even and the reply odd, at 2916/2917.
    /// </summary>
    public const ushort CsCreateBillSpecial = 2916;

    public const ushort ScCreateBillSpecial = 2917;

    /// <summary>
    /// 发送坦克操控模式
    /// </summary>
    public const ushort CsSendTankControlMode = 3000;


    /// <summary>
    /// 请求游戏购买模块信息
    /// </summary>
    public const ushort CsGetModuleStateInfo = 2903;
    /// <summary>
    /// 返回游戏购买模块信息
    /// </summary>
    public const ushort ScGetModuleStateInfo = 2904;

    /// <summary>
    /// 请求应用宝支付成功
    /// </summary>
    public const ushort CsReciveYingYongBaoPaySucced = 2918;

    /// <summary>
    /// 应用宝支付成功返回
    /// </summary>
    public const ushort SCReciveYingYongBaoPaySucced = 2919;

    //-------------------------------活动协议-----------------
    /// <summary>
    /// 请求领取活动奖励
    /// </summary>
    public const ushort CsReceiveActivityReward = 3201;
    /// <summary>
    /// 请求领取活动奖励 返回
    /// </summary>
    public const ushort ScReceiveActivityReward = 3202;
    /// <summary>
    /// 同步活动状态
    /// </summary>
    public const ushort ScSyncActivityState = 3204;
    /// <summary>
    /// 更新活动时间模板
    /// </summary>
    public const ushort CsUpdateActivityData = 9000;
    /// <summary>
    /// 发送更新活动时间模板
    /// </summary>
    public const ushort ScUpdateActivityData = 9001;
    //------------------------------意见反馈--------------------
    /// <summary>
    /// 请求发送 意见反馈 信息
    /// </summary>
    public const ushort CsSendFeedBackInfo = 3100;
    /// <summary>
    /// 返回 发送 意见反馈
    /// </summary>
    public const ushort ScSendFeedBackInfo = 3101;

    //------------------------------天梯-------------------------
    public const ushort ScLadderTempIDAndUpgradeState = 3306; //获取天梯id和升级状态

    /// <summary>
    /// 发送手机设备信息
    /// </summary>
    public const ushort CsUserDeviceInfo = 3400;
    /// <summary>
    /// 发送cdkey
    /// </summary>
    public const ushort CsSendCDKEY = 3500;
    /// <summary>
    /// 返回cdkey
    /// </summary>
    public const ushort ScSendCDKEY = 3501;

    /// <summary>
    /// ScSevenLoginInfo and its reward pair use 3602–3604; 3600 and 3601 are unused.
    /// </summary>
    public const ushort ScSevenLoginInfo = 3602;

    public const ushort CsGetSevenLogionReward = 3603;

    public const ushort ScGetSevenLogionReward = 3604;

    /// <summary>
    /// The chip core pair 4201/4202 is declared before its Sc-only id 4200.
    /// </summary>
    public const ushort CsGetAwardResultOnBuyChipCore = 4201;

    public const ushort ScGetAwardResultOnBuyChipCore = 4202;

    public const ushort ScChipCoreBuyInfo = 4200;

    /// <summary>
    /// The guard glory ids 325–329 and 332 fill gaps in the team block declared at the top; 330 and
    /// 331 are unused.
    /// </summary>
    public const ushort CsGetGuardGloryTeamInfo = 325;   //获取保卫荣耀房间信息

    public const ushort ScGetGuardGloryTeamInfo = 326;

    public const ushort ScGetGuardGloryData = 332;   //获取同步保卫荣耀数据

    public const ushort CsQuickJoinTeam = 327;  //加入队伍

    public const ushort ScQuickJoinTeam = 328;  //加入队伍返回

    /// <summary>
    /// No reply of the same name exists for 329.
    /// </summary>
    public const ushort CsResetCountsForGuardGlory = 329;  //重置周次数

    /// <summary>
    /// 1035/1036 sit in the combat block; 1037 is unused and ScBattleWinNum takes 1038.
    /// </summary>
    public const ushort CsBeginLightningBattle = 1035;  //开始闪电战
    public const ushort ScBeginLightningBattle = 1036;  //开始闪电战返回


    /// <summary>
    /// The exchange pair 3701/3702 comes before the Sc-only 3700, which is declared after it.
    /// </summary>
    public const ushort CsExchangeCoin = 3701;  //兑换金币

    public const ushort ScExchangeCoin = 3702;  //兑换金币返回

    public const ushort ScGetExchangeCoinInfo = 3700;  //获取积分信息

    /// <summary /> 领取月卡奖励
    public const ushort CsReciveMonthCardReward = 3901;
    /// <summary /> 领取月卡奖励返回
    public const ushort ScReciveMonthCardReward = 3902;

    /// <summary /> 月卡信息
    public const ushort ScPlayerMonthCardInfo = 3900;

    /// <summary>
    /// Chip ids: after the Sc-only 4100, requests are odd and replies even from 4101/4102 to
    /// 4109/4110; 4111 and 4113–4119 are unused.
    /// </summary>
    public const ushort ScReciveChipInfo = 4100;    //获取芯片信息
    public const ushort CsReciveLoadChip = 4101;    //装载芯片
    public const ushort ScReciveLoadChip = 4102;    //装载芯片返回
    public const ushort CsReciveUnloadChip = 4103;    //卸载芯片
    public const ushort ScReciveUnloadChip = 4104;    //卸载芯片返回

    public const ushort CsRecivelockChip = 4105;    //解锁芯片
    public const ushort ScRecivelockChip = 4106;    //解锁芯片返回

    public const ushort CsReciveUnlockChip = 4107;    //开启芯片
    public const ushort ScReciveUnlockChip = 4108;    //开启芯片返回

    public const ushort CsReciveReplaceChip = 4109;    //替换芯片
    public const ushort ScReciveReplaceChip = 4110;    //替换芯片返回
    //---------------------芯片升级----------------------------
    public const ushort CsReciveChipUpgrade = 4120;    //芯片升级
    /// <summary>
    /// The upgrade and expand pairs at 4120–4123 put the request on the even number.
    /// </summary>
    public const ushort ScReciveChipUpgrade = 4121;    //芯片升级返回

    public const ushort CsReciveChipExpand = 4122;    //芯片扩容
    public const ushort ScReciveChipExpand = 4123;    //芯片扩容返回

    /// <summary>
    /// Sc-only at 4112, declared after the upgrade and expand pairs.
    /// </summary>
    public const ushort ScReciveGetChips = 4112;  //新增战场获得芯片

    /// <summary>
    /// Combat block id 1038, right after the lightning battle pair.
    /// </summary>
    public const ushort ScBattleWinNum = 1038;

}
