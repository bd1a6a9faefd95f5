using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's connection to the game server: owns the socket (ClientNet) and the table of server
/// messages (NetMessagePool), and turns every request of the game into one frame. A frame is one
/// tag byte (0), a big-endian ushort total length that counts the 5-byte header, a big-endian
/// ushort message id (the FID Cs* constant of the request) and the body written by
/// NetMessageWriter. Request bodies carry only the call's arguments, in call order; unlike server
/// bodies they do not start with the UserID.
/// </summary>
public class NetworkProxy
{
    private const int HeaderLength = 5;

    /// <summary>
    /// FID has no constant for the position/heading sync. 611 is the free id after the action
    /// sync pair (609 request, 610 relay); no reply is expected.
    /// </summary>
    private const ushort CsSyncTankPosEuler = 611;

    private ClientNet _clientNet = new ClientNet();

    private NetMessagePool _netMessagePool = new NetMessagePool();

    /// <summary>
    /// Turns received frames into queued Sc* messages; NetMessageController runs them.
    /// </summary>
    public NetMessagePool NetMessagePool
    {
        get { return _netMessagePool; }
    }

    public bool IsConnected
    {
        get { return _clientNet.IsConnected(); }
    }

    #region Connection

    /// <summary>
    /// onComplete runs once the connect attempt has finished, on the socket thread; callers read
    /// IsConnected to learn the result. When the attempt cannot even start (for example an address
    /// that does not parse), ClientNet returns false without calling back, so onComplete is run
    /// here instead.
    /// </summary>
    public void ConnectServer(string ip, int port, Action onComplete)
    {
        if (!_clientNet.ConnectServer(ip, port, onComplete))
        {
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    /// <summary>
    /// Closes the socket without the relogin prompt; the caller shows its own dialog.
    /// </summary>
    public void CloseServer()
    {
        _clientNet.CloseSocket("CloseServer", false);
    }

    /// <summary>
    /// Called from the heartbeat thread as well; ClientNet.C2S takes a lock.
    /// </summary>
    public void SendHeartBeat(byte heartID)
    {
        send(FID.CsHeart, w => w.Write(heartID));
    }

    #endregion

    #region Login and role

    /// <summary>
    /// The platform listener writes the login body itself: an int login type, then its strings.
    /// </summary>
    public void Login(Action<NetMessageWriter> write)
    {
        send(FID.CsLogin, write);
    }

    public void CreateRole(string name, int roleType)
    {
        send(FID.CsCreateRole, w =>
        {
            w.Write(name);
            w.Write(roleType);
        });
    }

    public void GetRandomNames()
    {
        send(FID.CsGetRandomName);
    }

    /// <summary>
    /// Answered by the attribute stream 106/108 that ends with 115.
    /// </summary>
    public void GetPlayerInfo()
    {
        send(FID.CsGetPlayerInfo);
    }

    public void CsModifyPlayerName(string name)
    {
        send(FID.CsModifyPlayerName, w => w.Write(name));
    }

    public void SendShowPlayerInfo(long userID)
    {
        send(FID.CsShowPlayerInfo, w => w.Write(userID));
    }

    public void SendShowLadderInfo(long userID)
    {
        send(FID.CsShowLadderInfo, w => w.Write(userID));
    }

    public void ActiveTiantiPromotion()
    {
        send(FID.CsActiveTiantiPromotion);
    }

    public void CsViewTankInfo(long userID)
    {
        send(FID.CsViewTankInfo, w => w.Write(userID));
    }

    public void SendCDKEY(string cdKey)
    {
        send(FID.CsSendCDKEY, w => w.Write(cdKey));
    }

    public void CsSendFriendOrTeamState(byte operateType, byte operateState)
    {
        send(FID.CsSendFriendOrTeamState, w =>
        {
            w.Write(operateType);
            w.Write(operateState);
        });
    }

    public void GetNoticeContent(byte languageID)
    {
        send(FID.CsNoticeContent, w => w.Write(languageID));
    }

    /// <summary>
    /// Body: TestIndex, TrenchTag, title, player name, player level, QQ, email, content.
    /// </summary>
    public void CsSendFeedBack(FeedBackInfo feedBackInfo)
    {
        send(FID.CsSendFeedBackInfo, w =>
        {
            w.Write(feedBackInfo.TestIndex);
            w.Write(feedBackInfo.TrenchTag);
            w.Write(feedBackInfo.FeedBackTitle);
            w.Write(feedBackInfo.PlayerName);
            w.Write(feedBackInfo.PlayerLevel);
            w.Write(feedBackInfo.FeedBackQQ);
            w.Write(feedBackInfo.FeedBackEmail);
            w.Write(feedBackInfo.FeedBackContent);
        });
    }

    #endregion

    #region Newbie guide

    public void CsNewbieGuideNumber(int guideIndex, int completeStatus)
    {
        send(FID.CsNewbieGuideNumber, w =>
        {
            w.Write(guideIndex);
            w.Write(completeStatus);
        });
    }

    public void CsNewbieGuideTigger(int tiggerIndex)
    {
        CsNewbieGuideTigger(new int[] { tiggerIndex });
    }

    /// <summary>
    /// Body: int count, then each trigger index as an int.
    /// </summary>
    public void CsNewbieGuideTigger(int[] tiggerIndexes)
    {
        send(FID.CsNewbieGuideTigger, w =>
        {
            w.Write(tiggerIndexes.Length);
            for (int i = 0; i < tiggerIndexes.Length; i++)
            {
                w.Write(tiggerIndexes[i]);
            }
        });
    }

    /// <summary>
    /// Fire and forget: the server sends nothing back.
    /// </summary>
    public void CsNewbieGuideLog(ushort logStep)
    {
        send(FID.CsNewbieGuideLog, w => w.Write(logStep));
    }

    #endregion

    #region Friends

    public void SreachFriend(string keyword)
    {
        send(FID.CsSearchFriend, w => w.Write(keyword));
    }

    public void SendAddFriend(long userID)
    {
        send(FID.CsSendAddFriend, w => w.Write(userID));
    }

    public void DealApplyFriend(long userID, int applyFriendType)
    {
        send(FID.CsDealApply, w =>
        {
            w.Write(userID);
            w.Write(applyFriendType);
        });
    }

    public void GetFriendsList()
    {
        send(FID.CsGetFriendsList);
    }

    public void DeleteFriend(long userID)
    {
        send(FID.CsDeleteFriend, w => w.Write(userID));
    }

    public void ShieldFriend(long userID)
    {
        send(FID.CsShieldFriend, w => w.Write(userID));
    }

    public void CancelShieldFriend(long userID)
    {
        send(FID.CsCancelShield, w => w.Write(userID));
    }

    #endregion

    #region Chat

    /// <summary>
    /// No direct reply: the message comes back through 1701 (ScChatInfo). Channel and hyperlink
    /// type go as one byte each, the width ScChatInfo reads them with.
    /// </summary>
    public void SendChat(ChatChannelType channel, string content, ChatHyperlinkType hyperlinkType, long hyperlinkParam, int chatID)
    {
        send(FID.CsSendChat, w =>
        {
            w.Write((byte)channel);
            w.Write(content);
            w.Write((byte)hyperlinkType);
            w.Write(hyperlinkParam);
            w.Write(chatID);
        });
    }

    #endregion

    #region Team room and match

    /// <summary>
    /// Match mode as an int, play mode and difficulty as one byte each, as ScCreateRoom reads them.
    /// </summary>
    public void CreateRoom(MatchMode matchMode, PlayModeType playModeType, PVEDifficultyLevel difficultyLevel)
    {
        send(FID.CsCreateRoom, w =>
        {
            w.Write((int)matchMode);
            w.Write((byte)playModeType);
            w.Write((byte)difficultyLevel);
        });
    }

    /// <summary>
    /// Body: room id, the user ids (int count, then longs), the inviter's name, match mode and play
    /// mode as ints (as ScInviteBattle reads them), VIP level, equipped tank id.
    /// </summary>
    public void InviteBattle(int roomID, List<long> userIDList, string invitorName, MatchMode matchMode, PlayModeType playModeType, int vipLevel, int tankTemplateID)
    {
        send(FID.CsInviteBattle, w =>
        {
            w.Write(roomID);
            w.Write(userIDList.Count);
            for (int i = 0; i < userIDList.Count; i++)
            {
                w.Write(userIDList[i]);
            }
            w.Write(invitorName);
            w.Write((int)matchMode);
            w.Write((int)playModeType);
            w.Write(vipLevel);
            w.Write(tankTemplateID);
        });
    }

    public void JoinTeam(int roomID)
    {
        send(FID.CsJoinTeam, w => w.Write(roomID));
    }

    public void ChangeTeamUserState(int roomID, bool isReady)
    {
        send(FID.CsChangeTeamUserState, w =>
        {
            w.Write(roomID);
            w.Write(isReady);
        });
    }

    public void KickTeamUser(long userID, int roomID)
    {
        send(FID.CsKickUser, w =>
        {
            w.Write(userID);
            w.Write(roomID);
        });
    }

    public void GotoLobbyTeamComplate(int roomID)
    {
        send(FID.CsGotoLobbyTeamComplate, w => w.Write(roomID));
    }

    public void ExitTeamLobby(int roomID)
    {
        send(FID.CsExitTeamLobby, w => w.Write(roomID));
    }

    public void ChangeEquippedTank(int roomID, int tankTemplateID)
    {
        send(FID.CsChangeEquippedTank, w =>
        {
            w.Write(roomID);
            w.Write(tankTemplateID);
        });
    }

    public void GetGuardGloryTeam()
    {
        send(FID.CsGetGuardGloryTeamInfo);
    }

    public void QuickJoinTeam()
    {
        send(FID.CsQuickJoinTeam);
    }

    /// <summary>
    /// No reply.
    /// </summary>
    public void ResetCountsForGuardGlory()
    {
        send(FID.CsResetCountsForGuardGlory);
    }

    /// <summary>
    /// Body: room id, play mode (byte), match mode (int), difficulty (byte).
    /// </summary>
    public void GetPlayerReferrerInfo(int roomID, PlayModeType playModeType, MatchMode matchMode, PVEDifficultyLevel difficultyLevel)
    {
        send(FID.CsGetPlyerReferrerList, w =>
        {
            w.Write(roomID);
            w.Write((byte)playModeType);
            w.Write((int)matchMode);
            w.Write((byte)difficultyLevel);
        });
    }

    /// <summary>
    /// Room id -1 starts a quick match without a room. Match mode int, play mode and difficulty one
    /// byte each.
    /// </summary>
    public void BeginTeamMatch(int roomID, MatchMode matchMode, PlayModeType playModeType, PVEDifficultyLevel difficultyLevel)
    {
        send(FID.CsBeginMatch, w =>
        {
            w.Write(roomID);
            w.Write((int)matchMode);
            w.Write((byte)playModeType);
            w.Write((byte)difficultyLevel);
        });
    }

    public void ChangeMatchMode(int roomID, MatchMode matchMode, PVEDifficultyLevel difficultyLevel)
    {
        send(FID.CsChangeMatchMode, w =>
        {
            w.Write(roomID);
            w.Write((int)matchMode);
            w.Write((byte)difficultyLevel);
        });
    }

    public void CancelMatch(int roomID)
    {
        send(FID.CsCancelMatch, w => w.Write(roomID));
    }

    /// <summary>
    /// Both values as ints, as ScDelayDownload reads them.
    /// </summary>
    public void DelayDownloadComplate(MatchMode matchMode, PlayModeType playModeType)
    {
        send(FID.CsDelayDownload, w =>
        {
            w.Write((int)matchMode);
            w.Write((int)playModeType);
        });
    }

    public void BeginLightningBattle(byte battleCount, byte difficultyLevel)
    {
        send(FID.CsBeginLightningBattle, w =>
        {
            w.Write(battleCount);
            w.Write(difficultyLevel);
        });
    }

    #endregion

    #region Battle

    public void CsLodingSpeed(byte loadingProgress, int battleID)
    {
        send(FID.CsLodingSpeed, w =>
        {
            w.Write(loadingProgress);
            w.Write(battleID);
        });
    }

    /// <summary>
    /// CsEnterMap 603; answered by ScUserJoinBattle 606.
    /// </summary>
    public void CompleteLoadBattle(int mapID, int roomID, int battleID, byte userTeam)
    {
        send(FID.CsEnterMap, w =>
        {
            w.Write(mapID);
            w.Write(roomID);
            w.Write(battleID);
            w.Write(userTeam);
        });
    }

    public void ApplyExitBattle()
    {
        send(FID.CsApplyExitGame);
    }

    /// <summary>
    /// Body: action mode (byte), move speed, hull rotate speed, position, hull forward point ×1000,
    /// turret rotate speed, turret forward point ×1000 (floats, vectors as x, y, z).
    /// </summary>
    public void SyncTankAction(TankActionMode tankActionMode, float moveSpeed, float rotateSpeed, Vector3 fromPos, Vector3 fromBottomForward1000, float turretRotateSpeed, Vector3 fromTurretForward1000)
    {
        send(FID.CsSyncTankAction, w =>
        {
            w.Write((byte)tankActionMode);
            w.Write(moveSpeed);
            w.Write(rotateSpeed);
            w.Write(fromPos);
            w.Write(fromBottomForward1000);
            w.Write(turretRotateSpeed);
            w.Write(fromTurretForward1000);
        });
    }

    /// <summary>
    /// Position, hull forward point ×1000 and turret forward point ×1000; sent as 611, no reply.
    /// </summary>
    public void SyncTankPosEuler(Vector3 pos, Vector3 bottomForward1000, Vector3 turretForward1000)
    {
        send(CsSyncTankPosEuler, w =>
        {
            w.Write(pos);
            w.Write(bottomForward1000);
            w.Write(turretForward1000);
        });
    }

    /// <summary>
    /// Same field order as the ScUserFire relay: fire position, target position, barrel index,
    /// skill id, shot id, firing user id, missile count (byte) and per missile: aimed flag (byte
    /// 1/0), then the tracked user id (long) when aimed or the aimed position when not, param 1,
    /// param 2, barrel index, rotate random number (bytes).
    /// </summary>
    public void Fire(FireParamInfo fireParamInfo)
    {
        send(FID.CsUserFire, w =>
        {
            w.Write(fireParamInfo.FirePos);
            w.Write(fireParamInfo.FireTargetPos);
            w.Write(fireParamInfo.FireBarrelIndex);
            w.Write(fireParamInfo.FireSkill);
            w.Write(fireParamInfo.ShotID);
            w.Write(fireParamInfo.FireUserID);
            w.Write((byte)fireParamInfo.MissileFireParamInfoList.Count);
            for (int i = 0; i < fireParamInfo.MissileFireParamInfoList.Count; i++)
            {
                MissileFireParamInfo missile = fireParamInfo.MissileFireParamInfoList[i];
                w.Write(missile.IsAimedUser ? (byte)1 : (byte)0);
                if (missile.IsAimedUser)
                {
                    w.Write(missile.TrackedUserID);
                }
                else
                {
                    w.Write(missile.AimedPos);
                }
                w.Write(missile.MissileParam1);
                w.Write(missile.MissileParam2);
                w.Write(missile.FireBarrelIndex);
                w.Write(missile.RotateRandomNum);
            }
        });
    }

    /// <summary>
    /// Body: shot id, bullet index, explosion position, shooter id, int count and per hit target:
    /// actor id (long), attack part (int), distance (float).
    /// </summary>
    public void CurrentUserHit(string shotID, int bulletIndex, Vector3 explotePos, long shotUserID, List<PlayerAttackResultItemInfo> attackList)
    {
        send(FID.CsUserHit, w =>
        {
            w.Write(shotID);
            w.Write(bulletIndex);
            w.Write(explotePos);
            w.Write(shotUserID);
            w.Write(attackList.Count);
            for (int i = 0; i < attackList.Count; i++)
            {
                w.Write(attackList[i].ActorID);
                w.Write((int)attackList[i].AttackPartMode);
                w.Write(attackList[i].AttackDistance);
            }
        });
    }

    /// <summary>
    /// No reply.
    /// </summary>
    public void RequestRelive(bool isImmediately)
    {
        send(FID.CsRequestRelive, w => w.Write(isImmediately));
    }

    public void GetBattleRank(int battleID)
    {
        send(FID.CsGetBattleRank, w => w.Write(battleID));
    }

    public void BuySkillCount(int skillTemplateID)
    {
        send(FID.CsBuyBattleSkillCount, w => w.Write(skillTemplateID));
    }

    public void ChangeOccupyState(bool isOccupying)
    {
        send(FID.CsOccupyStateChanged, w => w.Write(isOccupying));
    }

    /// <summary>
    /// Fire and forget: control mode, nickname, platform type.
    /// </summary>
    public void SendTankControlMode(byte controlMode, string nickname, int opPlatformType)
    {
        send(FID.CsSendTankControlMode, w =>
        {
            w.Write(controlMode);
            w.Write(nickname);
            w.Write(opPlatformType);
        });
    }

    public void SendPartnerCommandMsg(int messageType)
    {
        send(FID.CsPartnerCommand, w => w.Write(messageType));
    }

    public void SendHitItem(string shotID, int itemID)
    {
        send(FID.CsHitItem, w =>
        {
            w.Write(shotID);
            w.Write(itemID);
        });
    }

    /// <summary>
    /// No reply. Body: item id, int count and per target: user id (long), part (int), distance
    /// (float).
    /// </summary>
    public void SendExplodeInfo(int itemID, List<ExplodeItems> itemList)
    {
        send(FID.CsItemExplode, w =>
        {
            w.Write(itemID);
            w.Write(itemList.Count);
            for (int i = 0; i < itemList.Count; i++)
            {
                w.Write(itemList[i].UID);
                w.Write((int)itemList[i].PartMode);
                w.Write(itemList[i].Redius);
            }
        });
    }

    public void PickUPProp(long dropID)
    {
        send(FID.CsPickUpProp, w => w.Write(dropID));
    }

    /// <summary>
    /// The target count is an argument of its own, so the ids follow it without another count
    /// (none when the count is 0).
    /// </summary>
    public void UseDropProp(int dropPropTemplateID, byte targetCount, long[] userIDs)
    {
        send(FID.CsUseDropProp, w =>
        {
            w.Write(dropPropTemplateID);
            w.Write(targetCount);
            for (int i = 0; i < targetCount; i++)
            {
                w.Write(userIDs[i]);
            }
        });
    }

    /// <summary>
    /// Body: prop template id, int count, then the target user ids (none for a null list).
    /// </summary>
    public void UseDaoJv(int propID, List<long> userIDList)
    {
        send(FID.CsUseDaoJv, w =>
        {
            w.Write(propID);
            w.Write(userIDList == null ? 0 : userIDList.Count);
            for (int i = 0; userIDList != null && i < userIDList.Count; i++)
            {
                w.Write(userIDList[i]);
            }
        });
    }

    #endregion

    #region Tanks, parts and skills

    public void BuyTank(int tankTemplateID, int buyType)
    {
        send(FID.CsBuyTank, w =>
        {
            w.Write(tankTemplateID);
            w.Write(buyType);
        });
    }

    public void PutOnTank(int tankTemplateID)
    {
        send(FID.CsPutOnTank, w => w.Write(tankTemplateID));
    }

    public void GetTankRecycleInfo(int tankTemplateID)
    {
        send(FID.CsGetTankRecycleInfo, w => w.Write(tankTemplateID));
    }

    public void RecycleTank(int tankTemplateID, RecycleMode recycleMode)
    {
        send(FID.CsRecycleTank, w =>
        {
            w.Write(tankTemplateID);
            w.Write((byte)recycleMode);
        });
    }

    /// <summary>
    /// CsTankEvolution 407.
    /// </summary>
    public void TankUpgrade(int tankTemplateID)
    {
        send(FID.CsTankEvolution, w => w.Write(tankTemplateID));
    }

    public void OptionTankPart(int tankPartID, OptionTankPartType optionType)
    {
        send(FID.CsUpdateOrReceviceTankPart, w =>
        {
            w.Write(tankPartID);
            w.Write((int)optionType);
        });
    }

    public void QuicklyComplateTankPart(int tankPartID)
    {
        send(FID.CsQuicklyComplateTankPart, w => w.Write(tankPartID));
    }

    public void ApplySkillUpgrade(int tankTemplateID, int skillID)
    {
        send(FID.CsApplySkillUpgrade, w =>
        {
            w.Write(tankTemplateID);
            w.Write(skillID);
        });
    }

    public void ReceiveSkillUpgrade(int tankTemplateID, int skillID, bool isQuickly)
    {
        send(FID.CsReceiveSkillUpgrade, w =>
        {
            w.Write(tankTemplateID);
            w.Write(skillID);
            w.Write(isQuickly);
        });
    }

    #endregion

    #region Tech

    /// <summary>
    /// Body: int count, then each tech type as an int.
    /// </summary>
    public void UnlockTechCell(List<TechItemType> techItemTypeList)
    {
        send(FID.CsUnlockTechCell, w =>
        {
            w.Write(techItemTypeList.Count);
            for (int i = 0; i < techItemTypeList.Count; i++)
            {
                w.Write((int)techItemTypeList[i]);
            }
        });
    }

    public void UpdateTechItemEquipState(int techID, TechEquipState techEquipState)
    {
        send(FID.CsChangeTechEquipState, w =>
        {
            w.Write(techID);
            w.Write((byte)techEquipState);
        });
    }

    public void UpgradeTechItem(int techID)
    {
        send(FID.CsUpgradeTech, w => w.Write(techID));
    }

    #endregion

    #region Chips

    public void LoadChip(int chipID, int trenchIndex, int serverID)
    {
        send(FID.CsReciveLoadChip, w =>
        {
            w.Write(chipID);
            w.Write(trenchIndex);
            w.Write(serverID);
        });
    }

    public void UnloadChip(int chipID, int trenchIndex, int serverID)
    {
        send(FID.CsReciveUnloadChip, w =>
        {
            w.Write(chipID);
            w.Write(trenchIndex);
            w.Write(serverID);
        });
    }

    public void LockChip(int chipID, int serverID)
    {
        send(FID.CsRecivelockChip, w =>
        {
            w.Write(chipID);
            w.Write(serverID);
        });
    }

    public void UnLockChip(int chipID, int serverID)
    {
        send(FID.CsReciveUnlockChip, w =>
        {
            w.Write(chipID);
            w.Write(serverID);
        });
    }

    public void ReplaceChip(int replacedChipID, int replacedServerID, int trenchIndex, int chipID, int serverID)
    {
        send(FID.CsReciveReplaceChip, w =>
        {
            w.Write(replacedChipID);
            w.Write(replacedServerID);
            w.Write(trenchIndex);
            w.Write(chipID);
            w.Write(serverID);
        });
    }

    /// <summary>
    /// The material count is an argument of its own, so the material server ids follow it without
    /// another count.
    /// </summary>
    public void ChipUpgrade(int mainChipServerID, int materialCount, int[] materialServerIDs)
    {
        send(FID.CsReciveChipUpgrade, w =>
        {
            w.Write(mainChipServerID);
            w.Write(materialCount);
            for (int i = 0; i < materialCount; i++)
            {
                w.Write(materialServerIDs[i]);
            }
        });
    }

    public void ChipLibraryExpand(int expandCount)
    {
        send(FID.CsReciveChipExpand, w => w.Write(expandCount));
    }

    public void GetAwardResultOnBuyChipCore(enumChipBuyType chipBuyType)
    {
        send(FID.CsGetAwardResultOnBuyChipCore, w => w.Write((int)chipBuyType));
    }

    #endregion

    #region Props

    public void SendPropEquipment(int propID, byte equipIndex)
    {
        send(FID.CsDaoJvEquipment, w =>
        {
            w.Write(propID);
            w.Write(equipIndex);
        });
    }

    /// <summary>
    /// Answered through ScDaoJvEquipmentInfo 1603 with IsEquipment false.
    /// </summary>
    public void SendPropUnLoad(int propID, byte equipIndex)
    {
        send(FID.CsPropUnLoad, w =>
        {
            w.Write(propID);
            w.Write(equipIndex);
        });
    }

    public void SendDaoJvBuy(int propTemplateID, int propCount)
    {
        send(FID.CsDaoJvBuy, w =>
        {
            w.Write(propTemplateID);
            w.Write(propCount);
        });
    }

    public void SendDaoJvSale(int propTemplateID, int propCount)
    {
        send(FID.CsDaoJvSale, w =>
        {
            w.Write(propTemplateID);
            w.Write(propCount);
        });
    }

    /// <summary>
    /// CsOpenProp 1614: opens one owned box; answered by ScDaoJvChange and ScOpenProp 1615.
    /// </summary>
    public void SendOpenProp(int propTemplateID)
    {
        send(FID.CsOpenProp, w => w.Write(propTemplateID));
    }

    #endregion

    #region Oil

    /// <summary>
    /// CsBuyOil 1501; answered by ScBuyOil 1504.
    /// </summary>
    public void BuyOil()
    {
        send(FID.CsBuyOil);
    }

    /// <summary>
    /// CsOilReco 1503; no reply of its own, the oil arrives with the attribute and oil pushes.
    /// </summary>
    public void OilRecovery()
    {
        send(FID.CsOilReco);
    }

    #endregion

    #region Mail

    public void GetMailList()
    {
        send(FID.CsGetMailList);
    }

    public void ViewMail(long mailID)
    {
        send(FID.CsSeeMail, w => w.Write(mailID));
    }

    #endregion

    #region Tasks, rewards and rankings

    public void CsDailyTasksReward(int dailyTaskID)
    {
        send(FID.CsDailyTasksReward, w => w.Write(dailyTaskID));
    }

    public void CsReceiveAchievementReward(int achievementTemplateID)
    {
        send(FID.CsReceiveAchievementReward, w => w.Write(achievementTemplateID));
    }

    public void CsReceiveActiveReward(int activityTemplateID)
    {
        send(FID.CsReceiveActivityReward, w => w.Write(activityTemplateID));
    }

    public void UpdateActivityMarqueueData()
    {
        send(FID.CsUpdateActivityData);
    }

    public void RequestDailyAwardsList()
    {
        send(FID.CsDailyAwardsList);
    }

    public void RequestReceiveDailyAwards()
    {
        send(FID.CsReceiveDailyAwards);
    }

    public void GetSevenLoginAward(int sevenLoginTemplateID)
    {
        send(FID.CsGetSevenLogionReward, w => w.Write(sevenLoginTemplateID));
    }

    public void GetMonthCardReward()
    {
        send(FID.CsReciveMonthCardReward);
    }

    public void CsSeeCharts(int rankMode)
    {
        send(FID.CsSeeCharts, w => w.Write(rankMode));
    }

    public void GetExchangeCoin(short exchangeNum, ExchangeCoinType exchangeType)
    {
        send(FID.CsExchangeCoin, w =>
        {
            w.Write(exchangeNum);
            w.Write((int)exchangeType);
        });
    }

    #endregion

    #region Shop and payment

    public void GetShopTemplateList()
    {
        send(FID.CsGetShopTemplateList);
    }

    /// <summary>
    /// Body: shop template id, price. Answered by ScCreateBill.
    /// </summary>
    public void CreateBill(int shopTemplateID, int price)
    {
        send(FID.CsCreateBill, w =>
        {
            w.Write(shopTemplateID);
            w.Write(price);
        });
    }

    /// <summary>
    /// Body: shop template id, price, int count of the extra strings given (0 to 3), the strings.
    /// ScCreateBillSpecial hands extra strings back the same way.
    /// </summary>
    public void CreateBillSpecial(int shopTemplateID, int price)
    {
        createBillSpecial(shopTemplateID, price, new string[0]);
    }

    public void CreateBillSpecial(int shopTemplateID, int price, string extraParam1)
    {
        createBillSpecial(shopTemplateID, price, new string[] { extraParam1 });
    }

    public void CreateBillSpecial(int shopTemplateID, int price, string extraParam1, string extraParam2)
    {
        createBillSpecial(shopTemplateID, price, new string[] { extraParam1, extraParam2 });
    }

    public void CreateBillSpecial(int shopTemplateID, int price, string extraParam1, string extraParam2, string extraParam3)
    {
        createBillSpecial(shopTemplateID, price, new string[] { extraParam1, extraParam2, extraParam3 });
    }

    private void createBillSpecial(int shopTemplateID, int price, string[] extraParams)
    {
        send(FID.CsCreateBillSpecial, w =>
        {
            w.Write(shopTemplateID);
            w.Write(price);
            w.Write(extraParams.Length);
            for (int i = 0; i < extraParams.Length; i++)
            {
                w.Write(extraParams[i]);
            }
        });
    }

    /// <summary>
    /// Reports a store payment for server verification: ten strings, shop item id, pay channel.
    /// </summary>
    public void YingYongBaoPaySuccessed(string billID, string platformType, string sessionID, string sessionType, string openID, string openKey, string payToken, string pf, string pfKey, string zoneID, int shopItemID, int payChannel)
    {
        send(FID.CsReciveYingYongBaoPaySucced, w =>
        {
            w.Write(billID);
            w.Write(platformType);
            w.Write(sessionID);
            w.Write(sessionType);
            w.Write(openID);
            w.Write(openKey);
            w.Write(payToken);
            w.Write(pf);
            w.Write(pfKey);
            w.Write(zoneID);
            w.Write(shopItemID);
            w.Write(payChannel);
        });
    }

    #endregion

    #region Legion

    /// <summary>
    /// Body: name, join mode (byte), icon sprite name.
    /// </summary>
    public void CreateLegion(string legionName, LegionJoinMode legionJoinMode, string legionIcon)
    {
        send(FID.CsCreateLegion, w =>
        {
            w.Write(legionName);
            w.Write((byte)legionJoinMode);
            w.Write(legionIcon);
        });
    }

    /// <summary>
    /// The id is the largest legion id of the previous page (0 for the first page).
    /// </summary>
    public void PageLegion(long legionID)
    {
        send(FID.CsPagingLegion, w => w.Write(legionID));
    }

    public void SearchLegion(string keywords)
    {
        send(FID.CsSearchLegion, w => w.Write(keywords));
    }

    public void ApplyJoinLegion(long legionID)
    {
        send(FID.CsApplyJoinLegion, w => w.Write(legionID));
    }

    public void GetLegionUserList()
    {
        send(FID.CsGetLegionUserList);
    }

    public void ModifyLegionName(string legionName)
    {
        send(FID.CsModifyLegionName, w => w.Write(legionName));
    }

    public void ModifyLegionIcon(string legionIcon, LegionJoinMode legionJoinMode)
    {
        send(FID.CsModifyLegionIcon, w =>
        {
            w.Write(legionIcon);
            w.Write((byte)legionJoinMode);
        });
    }

    public void ModifyLegionNotice(string legionNotice)
    {
        send(FID.CsModifyLegionNotice, w => w.Write(legionNotice));
    }

    public void ModifyLegionUserJobTitle(long userID, LegionJobType legionJobType)
    {
        send(FID.CsModifyLegionUserJob, w =>
        {
            w.Write(userID);
            w.Write((byte)legionJobType);
        });
    }

    public void KickLegionUser(long userID)
    {
        send(FID.CsKickLegionUser, w => w.Write(userID));
    }

    public void ApplyExitLegion()
    {
        send(FID.CsApplyExitLegion);
    }

    /// <summary>
    /// Approves or refuses an application: action mode (byte), legion action id.
    /// </summary>
    public void ResponseApplyLegion(LegionActionMode legionActionMode, long legionActionID)
    {
        send(FID.CsResponseApplyLegion, w =>
        {
            w.Write((byte)legionActionMode);
            w.Write(legionActionID);
        });
    }

    public void ApplyLegionGameRanking()
    {
        send(FID.CsApplyLegionGameRanking);
    }

    public void CsInvitationJoinLegion(long userID)
    {
        send(FID.CsInvitationJoinLegion, w => w.Write(userID));
    }

    /// <summary>
    /// No reply: agree flag, legion id, inviter id.
    /// </summary>
    public void CsIsAgreeJoinLegion(bool isAgree, long legionID, long operatorID)
    {
        send(FID.CsIsAgreeJoinLegion, w =>
        {
            w.Write(isAgree);
            w.Write(legionID);
            w.Write(operatorID);
        });
    }

    #endregion

    #region GM

    /// <summary>
    /// A GM request (FID ids 1300 to 1329) with its number arguments, as typed in the chat.
    /// </summary>
    public void SendGMCommand(ushort requestID, int[] args)
    {
        send(requestID, w =>
        {
            foreach (int arg in args)
            {
                w.Write(arg);
            }
        });
    }

    #endregion

    /// <summary>
    /// Builds one frame around the body the callback writes (an empty body when there is none)
    /// and queues it on the socket.
    /// </summary>
    private void send(ushort messageID, Action<NetMessageWriter> writeBody = null)
    {
        NetMessageWriter writer = new NetMessageWriter();
        if (writeBody != null)
        {
            writeBody(writer);
        }
        byte[] body = writer.ToArray();
        int totalLength = HeaderLength + body.Length;
        byte[] frame = new byte[totalLength];
        frame[0] = 0;
        frame[1] = (byte)(totalLength >> 8);
        frame[2] = (byte)totalLength;
        frame[3] = (byte)(messageID >> 8);
        frame[4] = (byte)messageID;
        Buffer.BlockCopy(body, 0, frame, HeaderLength, body.Length);
        _clientNet.C2S(frame);
    }
}
