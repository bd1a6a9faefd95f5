/*
 * Turns raw server messages into command objects and queues them for another part of the program
 * to process. The constructor fills a table that maps each numeric message id to an action
 * building the matching command type. OnReceiveMessage looks the id up, wraps the body bytes in a
 * reader stored in the shared _reader field, and calls the action. That action hands a fresh
 * command to CreateCommand, which decodes it through _reader and enqueues it under a lock. Id 901
 * is decoded and executed on the spot instead of being queued, and because every call replaces the
 * one shared reader, calls to OnReceiveMessage must not overlap.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class NetMessagePool
{
    /// <summary>
    /// Maps a message id to an action that creates a new command instance each time it runs, so two
    /// queued messages never share one command object. The actions take no arguments and rely on
    /// _reader being set before they are invoked. An id missing from this table is logged and its
    /// body is never read.
    /// </summary>
    private Dictionary<UInt16, Action> scCommandDict = new Dictionary<ushort, Action>();

    private Queue<NetMessageCommand> _S2CMessageQueue;
    /// <summary>
    /// Non-null only while OnReceiveMessage is decoding a message and set back to null afterwards.
    /// CreateCommand reads through this field, so calling it outside OnReceiveMessage would pass
    /// null to ReadBaseData.
    /// </summary>
    private BinaryReader _reader;
    /// <summary>
    /// Hands out one queue instance for the object's lifetime, so the lock in CreateCommand and any
    /// consumer locking this property use the same object.
    /// </summary>
    public Queue<NetMessageCommand> S2CMessageQueue
    {
        get
        {
            // Created on first access, so the getter never returns null even before any message
            // has arrived.
            if (_S2CMessageQueue == null)
            {
                _S2CMessageQueue = new Queue<NetMessageCommand>();
            }
            return _S2CMessageQueue;
        }
    }

    /// <summary>
    /// The table is complete once construction finishes, so messages can be fed in straight away.
    /// </summary>
    public NetMessagePool()
    {   
        initSCCommands();
    }

    /// <summary>
    /// Entries are assigned with the indexer, not Add, so registering an id a second time silently
    /// replaces the earlier factory rather than throwing. The ids are not in numeric order, so
    /// search for an id before adding one.
    /// </summary>
    private void initSCCommands()
    {   
        scCommandDict[101] = () => CreateCommand(new ScLogin());
        scCommandDict[116] = () => CreateCommand(new ScLoginFaield());

        scCommandDict[120] = () => CreateCommand(new ScBindAccount());

        scCommandDict[103] = () => CreateCommand(new ScCreateRole());
        scCommandDict[3800] = () => CreateCommand(new ScReceiveNationalFlag());
        scCommandDict[3802] = () => CreateCommand(new ScCreateNationalFlag());
        scCommandDict[4000] = () => CreateCommand(new ScOnGetDelayDownloadRewardInfo());
        scCommandDict[4002] = () => CreateCommand(new ScDelayDownload());

        scCommandDict[105] = () => CreateCommand(new ScGetRandomName());

        scCommandDict[201] = () => CreateCommand(new ScSearchFriend());
        scCommandDict[203] = () => CreateCommand(new ScSendAddFriend());
        scCommandDict[205] = () => CreateCommand(new ScGetApplyList());
        scCommandDict[207] = () => CreateCommand(new ScDealApply());
        scCommandDict[209] = () => CreateCommand(new ScGetFriendsList());
        scCommandDict[211] = () => CreateCommand(new ScDeleteFriend());
        scCommandDict[213] = () => CreateCommand(new ScShieldFriend());
        scCommandDict[215] = () => CreateCommand(new ScGetShieldList());
        scCommandDict[217] = () => CreateCommand(new ScCancelShiled());
        scCommandDict[304] = () => CreateCommand(new ScGetInviteFriendList());

        scCommandDict[220] = () => CreateCommand(new ScNewApplyFriend());
        scCommandDict[221] = () => CreateCommand(new ScNewFriendJoin());
        scCommandDict[222] = () => CreateCommand(new ScFriendStateChanged());

        scCommandDict[302] = () => CreateCommand(new ScCreateRoom());
        scCommandDict[306] = () => CreateCommand(new ScInviteBattle());
        scCommandDict[318] = () => CreateCommand(new ScExitTeamLobby());
        scCommandDict[308] = () => CreateCommand(new ScJoinTeam());
        scCommandDict[324] = () => CreateCommand(new ScRefreshTeamInfo());
        scCommandDict[334] = () => CreateCommand(new ScGetPlyerReferrerList());
        scCommandDict[314] = () => CreateCommand(new ScKickTeamUser());
        scCommandDict[2002] = () => CreateCommand(new ScShowPlayerInfo());
        scCommandDict[3304] = () => CreateCommand(new ScShowLadderInfo());
        scCommandDict[3302] = () => CreateCommand(new ScActiveTiantiPromotion());
        scCommandDict[310] = () => CreateCommand(new ScChangeTeamUserState());
        scCommandDict[602] = () => CreateCommand(new ScBeginTeamMatch());
        scCommandDict[608] = () => CreateCommand(new ScTeamMatchComplete());
        scCommandDict[639] = () => CreateCommand(new ScUpdateUsersInfoOnMatching());
        scCommandDict[606] = () => CreateCommand(new ScUserJoinBattle());
        scCommandDict[610] = () => CreateCommand(new ScSyncTankAction());
        scCommandDict[320] = () => CreateCommand(new ScChangeEquippedTank());
        scCommandDict[1001] = () => CreateCommand(new ScUserFire());
        scCommandDict[1003] = () => CreateCommand(new ScUserHit());
        scCommandDict[1004] = () => CreateCommand(new ScUserDeath());
        scCommandDict[1007] = () => CreateCommand(new ScUserGetBuff());
        scCommandDict[1008] = () => CreateCommand(new ScUpdateFighterInfo());
        scCommandDict[1201] = () => CreateCommand(new ScOccupyStateChanged());
        scCommandDict[614] = () => CreateCommand(new ScCancelMatch());
        scCommandDict[616] = () => CreateCommand(new ScApplyExitGame());
        scCommandDict[1016] = () => CreateCommand(new ScUserKill());
        scCommandDict[316] = () => CreateCommand(new ScGotoLobbyTeamComplate());

        scCommandDict[1020] = () => CreateCommand(new ScBuyBattleSkillCountComplate());

        scCommandDict[1022] = () => CreateCommand(new ScKillCount());
        scCommandDict[1026] = () => CreateCommand(new ScOnTiantiUserLifeChange());
        scCommandDict[1025] = () => CreateCommand(new ScPlayUseEffect());
        scCommandDict[1021] = () => CreateCommand(new ScRemoveBuff());
        scCommandDict[2601] = () => CreateCommand(new ScPartnerCommand());

        scCommandDict[402] = () => CreateCommand(new ScGetTankPart());
        scCommandDict[404] = () => CreateCommand(new ScUpdateOrReceviecTankPart());
        scCommandDict[406] = () => CreateCommand(new ScQuicklyComplateTankPart());
        scCommandDict[408] = () => CreateCommand(new ScTankEvolution());

        scCommandDict[702] = () => CreateCommand(new ScGetMailList());
        scCommandDict[704] = () => CreateCommand(new ScSeeMail());
        scCommandDict[706] = () => CreateCommand(new ScNewMailRemaind());

        scCommandDict[501] = () => CreateCommand(new ScTankSkillsUpdate());
        scCommandDict[503] = () => CreateCommand(new ScApplySkillUpgrade());

        scCommandDict[1601] = () => CreateCommand(new ScGetUserDaoJvList());
        scCommandDict[1603] = () => CreateCommand(new ScDaoJvEquipmentInfo());
        scCommandDict[1605] = () => CreateCommand(new ScDaoJvBuyInfo());
        scCommandDict[1607] = () => CreateCommand(new ScDaoJvSaleInfo());
        scCommandDict[1609] = () => CreateCommand(new ScUseDaoJv());
        scCommandDict[1610] = () => CreateCommand(new ScDaoJvChange());
        scCommandDict[1615] = () => CreateCommand(new ScOpenProp());

        scCommandDict[509] = () => CreateCommand(new ScLoadSkillListAll());
        scCommandDict[513] = () => CreateCommand(new ScReceiveSkillUpgrade());

        // OnReceiveMessage decodes 901 itself and never invokes this action, but the entry must
        // stay because ContainsKey gates that path; without it heartbeats would be logged as
        // unknown ids and dropped.
        scCommandDict[901] = () => CreateCommand(new ScHeart());

        scCommandDict[802] = () => CreateCommand(new ScUnlockTechCell());
        scCommandDict[804] = () => CreateCommand(new ScChangeTechEquipState());
        scCommandDict[806] = () => CreateCommand(new ScUpgradeTech());
        scCommandDict[808] = () => CreateCommand(new ScGetTechInfoList());

        scCommandDict[106] = () => CreateCommand(new ScGetAttribute());

        scCommandDict[412] = () => CreateCommand(new ScBuyTank());
        scCommandDict[414] = () => CreateCommand(new ScPutOnTank());
        scCommandDict[416] = () => CreateCommand(new ScTankChange());

        scCommandDict[108] = () => CreateCommand(new ScUpdateAttribute());

        scCommandDict[1010] = () => CreateCommand(new ScBattleAwards());
        scCommandDict[1012] = () => CreateCommand(new ScGetBattleRank());
        scCommandDict[1014] = () => CreateCommand(new ScBattleEndRank());
        scCommandDict[1030] = () => CreateCommand(new ScTiantiBattleAwards());

        scCommandDict[420] = () => CreateCommand(new ScGetTankRecycleInfo());
        scCommandDict[422] = () => CreateCommand(new ScRecycleTank());

        scCommandDict[1400] = () => CreateCommand(new ScGetBattleSceneItems());
        scCommandDict[1404] = () => CreateCommand(new ScHitItem());

        scCommandDict[1304] = () => CreateCommand(new ScGMSetResult());
        scCommandDict[1319] = () => CreateCommand(new ScShowRobotPos());

        scCommandDict[109] = () => CreateCommand(new ScShowSystemMessage());
        scCommandDict[620] = () => CreateCommand(new ScLoadingComplate());
        scCommandDict[1500] = () => CreateCommand(new ScBuyOilCount());
        scCommandDict[1504] = () => CreateCommand(new ScBuyOil());
        scCommandDict[1502] = () => CreateCommand(new ScOilCountDown());
        scCommandDict[1701] = () => CreateCommand(new ScChatInfo());
        scCommandDict[1802] = () => CreateCommand(new ScVipInfo());
        scCommandDict[1703] = () => CreateCommand(new ScChatBan());
        scCommandDict[618] = () => CreateCommand(new ScRobotMove());
        scCommandDict[622] = () => CreateCommand(new ScRobotStopMove());
        scCommandDict[624] = () => CreateCommand(new ScRobotFollowAimTarget());
        scCommandDict[626] = () => CreateCommand(new ScRobotStopFollowAimTarget());
        scCommandDict[628] = () => CreateCommand(new ScInsertAIPlayer());

        scCommandDict[2100] = () => CreateCommand(new ScSystemDropProp());
        scCommandDict[2102] = () => CreateCommand(new ScPickUPPropReturn());
        scCommandDict[2104] = () => CreateCommand(new ScUseDropPropReturn());
        scCommandDict[2105] = () => CreateCommand(new ScDeleteDropProp());

        scCommandDict[1902] = () => CreateCommand(new ScDailyTasksInfo());
        scCommandDict[1906] = () => CreateCommand(new ScDailyTasksRewardReturn());
        scCommandDict[1904] = () => CreateCommand(new ScDailyTasksStateChange());

        scCommandDict[2201] = () => CreateCommand(new ScSeeChartsReturn());
        scCommandDict[2204] = () => CreateCommand(new ScCurrentHonorRankAndMilitaryID());

        scCommandDict[2205] = () => CreateCommand(new ScMilitryChange());
        scCommandDict[1309] = () => CreateCommand(new ScSeeTankScore());
        scCommandDict[1316] = () => CreateCommand(new ScGetCurPlayerTankScore());
        scCommandDict[2008] = () => CreateCommand(new ScSettingInfo());
        scCommandDict[2006] = () => CreateCommand(new ScSendFriendOrTeamState());
        scCommandDict[111] = () => CreateCommand(new ScLoginBanShuOrDuiWai());

        scCommandDict[1101] = () => CreateCommand(new ScCreateLegion());
        scCommandDict[1105] = () => CreateCommand(new ScSearchLegion());
        scCommandDict[1107] = () => CreateCommand(new ScApplyJoinLegion());
        scCommandDict[1103] = () => CreateCommand(new ScPagingLegion());
        scCommandDict[1109] = () => CreateCommand(new ScGetLegionAction());
        scCommandDict[1110] = () => CreateCommand(new ScLegionInfo());
        scCommandDict[1112] = () => CreateCommand(new ScGetLegionUserList());
        scCommandDict[1114] = () => CreateCommand(new ScModifyLegionName());
        scCommandDict[1115] = () => CreateCommand(new ScModifyLegionNameToOtherUsers());
        scCommandDict[1117] = () => CreateCommand(new ScModifyLegionIcon());
        scCommandDict[1118] = () => CreateCommand(new ScModifyLegionIconToOtherUsers());
        scCommandDict[1120] = () => CreateCommand(new ScModifyLegionNotice());
        scCommandDict[1121] = () => CreateCommand(new ScModifyLegionNoticeToOtherUsers());
        scCommandDict[1123] = () => CreateCommand(new ScModifyLegionUserJob());
        scCommandDict[1124] = () => CreateCommand(new ScModifyLegionUserJobTitleToOtherUsers());
        scCommandDict[1126] = () => CreateCommand(new ScKickLegionUser());
        scCommandDict[1127] = () => CreateCommand(new ScKickedLegionUser());
        scCommandDict[1128] = () => CreateCommand(new ScKickLegionUserToOtherUsers());
        scCommandDict[1130] = () => CreateCommand(new ScApplyExitLegion());
        scCommandDict[1131] = () => CreateCommand(new ScApplyExitLegionToOtherUsers());
        scCommandDict[1133] = () => CreateCommand(new ScResponseApplyLegion());
        scCommandDict[1134] = () => CreateCommand(new ScNewUserJoinLegion());
        scCommandDict[2010] = () => CreateCommand(new ScNewbieGuideNumber());
        scCommandDict[2012] = () => CreateCommand(new ScLoginNewbieGuideNumber());
        scCommandDict[2004] = () => CreateCommand(new ScModifayPlayerName());
        scCommandDict[1135] = () => CreateCommand(new ScNewLegionAcion());
        scCommandDict[1136] = () => CreateCommand(new ScDeleteLegionAction());
        scCommandDict[2501] = () => CreateCommand(new ScDailyAwardsList());
        scCommandDict[2503] = () => CreateCommand(new ScReceiveDailyAwards());
        scCommandDict[2504] = () => CreateCommand(new ScDailyAwardsNewMessage());
        scCommandDict[1137] = () => CreateCommand(new ScLegionUserItemInfoChange());
        scCommandDict[1139] = () => CreateCommand(new ScApplyLegionGameRanking());
        scCommandDict[1024] = () => CreateCommand(new ScFreedomBattleStatsUI());
        scCommandDict[1018] = () => CreateCommand(new ScDeathShowRecordWindow());
        scCommandDict[2700] = () => CreateCommand(new ScAchievementInfo());
        scCommandDict[2702] = () => CreateCommand(new ScAchievementState());
        scCommandDict[2704] = () => CreateCommand(new ScOnRecevieAchievementReward());
        scCommandDict[2014] = () => CreateCommand(new ScLevelUpgrade());
        scCommandDict[115] = () => CreateCommand(new ScSendAttributeEnd());

        scCommandDict[2801] = () => CreateCommand(new ScShowNotice());
        scCommandDict[2803] = () => CreateCommand(new ScNoticeContent());
        scCommandDict[2800] = () => CreateCommand(new ScSendNotice());

        scCommandDict[630] = () => CreateCommand(new ScChangeMatchMode());
        scCommandDict[632] = () => CreateCommand(new ScBattleLoadingTimeout());
        scCommandDict[634] = () => CreateCommand(new ScAllPlayerJoinBattleComplate());
        scCommandDict[636] = () => CreateCommand(new ScDefenseWaveWillComming());
        scCommandDict[638] = () => CreateCommand(new ScDefenseWaveTimeInfo());

        scCommandDict[2902] = () => CreateCommand(new ScGetShopBuyInfo());
        scCommandDict[2906] = () => CreateCommand(new ScCreateBill());
        scCommandDict[2917] = () => CreateCommand(new ScCreateBillSpecial());
        scCommandDict[2908] = () => CreateCommand(new ScGetShopTemplateList());
        scCommandDict[2912] = () => CreateCommand(new ScOnAppstoreGetReceiptInfo());
        scCommandDict[2914] = () => CreateCommand(new ScGetPaySignCode());
        scCommandDict[2915] = () => CreateCommand(new ScReturnGetBill());
        scCommandDict[2904] = () => CreateCommand(new ScGetModuleStateInfo());

        scCommandDict[3204] = () => CreateCommand(new ScSyncActivityState());
        scCommandDict[9001] = () => CreateCommand(new ScUpdateActivityData());
        scCommandDict[3202] = () => CreateCommand(new ScReceiveActivityReward());

        scCommandDict[3101] = () => CreateCommand(new ScSendFeedBackInfo());
        scCommandDict[2206] = () => CreateCommand(new ScCurrentLadder());
        scCommandDict[2207] = () => CreateCommand(new ScCurrentLegion());
        scCommandDict[2208] = () => CreateCommand(new ScCurrentQuanqu());
        scCommandDict[3306] = () => CreateCommand(new ScLadderTempIDAndUPgaradeState());
        scCommandDict[3308] = () => CreateCommand(new ScViewTankInfo());
        scCommandDict[2209] = () => CreateCommand(new ScSeasonHonor());
        scCommandDict[2804] = () => CreateCommand(new ScSystemNotice());

        scCommandDict[2018] = () => CreateCommand(new ScNewbieGuideTigger());

        scCommandDict[1141] = () => CreateCommand(new ScInvitationJoinLegion());

        scCommandDict[3501] = () => CreateCommand(new ScSendCDKEY());

        scCommandDict[3602] = () => CreateCommand(new ScSevenLoginInfo());
        scCommandDict[3604] = () => CreateCommand(new ScGetSevenLogionReward());

        scCommandDict[326] = () => CreateCommand(new ScGetGuardGloryTeamInfo());
        scCommandDict[328] = () => CreateCommand(new ScQuickJoinTeam());
        scCommandDict[332] = () => CreateCommand(new ScGetGuardGloryData());
        scCommandDict[1032] = () => CreateCommand(new ScBattleKillMonsterRank());
        scCommandDict[1034] = () => CreateCommand(new ScBattleGuardEndRank());
        scCommandDict[1036] = () => CreateCommand(new ScBeginLightningBattle());

        scCommandDict[4202] = () => CreateCommand(new ScGetAwardResultOnBuyChipCore());
        scCommandDict[4200] = () => CreateCommand(new ScChipCoreBuyInfo());

        scCommandDict[3700] = () => CreateCommand(new ScGetExchangeCoinInfo());
        scCommandDict[3702] = () => CreateCommand(new ScExchangeCoin());

        scCommandDict[3902] = () => CreateCommand(new ScReciveMonthCardReward());
        scCommandDict[3900] = () => CreateCommand(new ScPlayerMonthCardInfo());

        scCommandDict[4100] = () => CreateCommand(new ScReciveChipInfo());
        scCommandDict[4102] = () => CreateCommand(new ScReciveLoadChip());
        scCommandDict[4104] = () => CreateCommand(new ScReciveUnloadChip());
        scCommandDict[4106] = () => CreateCommand(new ScRecivelockChip());
        scCommandDict[4108] = () => CreateCommand(new ScReciveUnlockChip());
        scCommandDict[4110] = () => CreateCommand(new ScReciveReplaceChip());
        scCommandDict[4121] = () => CreateCommand(new ScReciveChipUpgrade());
        scCommandDict[4123] = () => CreateCommand(new ScReciveChipExpand());
        scCommandDict[4112] = () => CreateCommand(new ScReciveGetChips());     
        scCommandDict[1038] = () => CreateCommand(new ScReciveBattleWinNum());
        scCommandDict[2919] = () => CreateCommand(new ScReceiveYingYongBao());       
    }

    /// <summary>
    /// Runs inside a factory action, so it may only be called while OnReceiveMessage has set
    /// _reader. The base data is read before ReadData, so the common fields are consumed first and
    /// ReadData starts where they end. Both reads happen before the enqueue, so an exception from
    /// either skips the enqueue and reaches the catch in OnReceiveMessage. No half-decoded command
    /// ever reaches the queue.
    /// </summary>
    public void CreateCommand(NetMessageCommand netMessageCommand)
    {
        netMessageCommand.ReadBaseData(_reader);
        netMessageCommand.ReadData();
        // Queued from the socket thread while the main thread takes messages off (NetMessageController).
        lock (S2CMessageQueue)
        {
            // Only fully decoded commands are added, in the order their messages arrived through
            // OnReceiveMessage.
            S2CMessageQueue.Enqueue(netMessageCommand);
        }
    }

    /// <summary>
    /// Entry point for one framed message: messageId picks the decoder and contentBuffer holds only
    /// the body. Each call wraps the buffer in a new MemoryStream, so decoding always starts at
    /// byte 0 and nothing carries over from the previous message. The stream and reader are built
    /// before the try, so a null contentBuffer makes the MemoryStream constructor throw to the
    /// caller instead of being logged.
    /// </summary>
    public void OnReceiveMessage(UInt16 messageId, byte[] contentBuffer)
    {
        // Unknown ids are rejected before any stream is created, so their bodies are never read.
        if(scCommandDict.ContainsKey(messageId))
        {         
            var memoryStream = new MemoryStream(contentBuffer);
            // UTF8 is the encoding the reader uses for text, such as strings read with ReadString
            // by the command classes.
            _reader = new BinaryReader(memoryStream, Encoding.UTF8);

            try
            {
                // Heartbeats are handled on the calling thread right away: id 901 builds an
                // ScHeart, reads it from the same reader and calls Execut with no queueing. Any
                // other known id goes through its factory, so for example id 101 yields a decoded
                // ScLogin waiting in S2CMessageQueue.
                if(messageId == 901)
                {
                    var scHeart = new ScHeart();
                    scHeart.ReadBaseData(_reader);
                    scHeart.ReadData();
                    scHeart.Execut();
                }
                else
                {
                    // The action builds the command and passes it to CreateCommand, which does
                    // both reads and the enqueue.
                    scCommandDict[messageId]();
                }
                
            }
            catch(Exception e)
            {                
                // Catches every exception from decoding or from the heartbeat's Execut, including
                // a body shorter than the fields being read. The message id and stack trace are
                // logged and the message is dropped without reaching the queue. Execution then
                // falls through to the cleanup below, so one bad message does not stop later ones.
                Logger.LogError("解析消息失败：[" + messageId + "]\n" + UnityEngine.StackTraceUtility.ExtractStringFromException(e));
            }

            // Reached after success and after any caught failure, since the catch takes all
            // exceptions. The stream is therefore released for every known message once its reader
            // has been created.
            memoryStream.Dispose();
            // Clearing the field keeps a stale reader over an old buffer from being used by a
            // later, out-of-band call to CreateCommand.
            _reader = null;      
        }
        else
        {          
            // The message body is discarded; only the id is logged.
            Logger.LogError("接收到未知的服务器消息ID,messageID:" + messageId);
        }
    }
}
