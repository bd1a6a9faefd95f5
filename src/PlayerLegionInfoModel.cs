/*
 * Holds the current player's legion state (base details, the member roster and two capped lists of
 * legion events) and applies server updates to it. Network handlers call the On… methods, which
 * change the fields and then raise the public Action delegates so UI code can redraw. The roster
 * and event lists are created lazily on first access. Join, attribute and job updates are ignored
 * until IsLoadedLegionUserList is true. Live event batches and the full event list load share the
 * same de-duplication by ID and newest-first ordering, and LimitList keeps each event list
 * bounded.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerLegionInfoModel
{
    /// <summary>
    /// Set when a batch of live events contains a notice change; nothing in this class resets it.
    /// </summary>
    private bool isNewLegionAcion = false;

    public bool IsNewLegionAcion
    {
        get { return isNewLegionAcion; }
        set { isNewLegionAcion = value; }
    }

    /// <summary>
    /// -1 means no legion; it is the initial value of the ID field and what OnBeKickedLegion sets.
    /// Any other value, including 0, counts as being in a legion.
    /// </summary>
    public bool IsHasLegion()
    {
        if (this.LegionID == -1L)
            return false;
        return true;
    }

    /// <summary>
    /// 军团ID
    /// </summary>
    private long _legionID = -1L;

    public long LegionID
    {
        get { return _legionID; }
        set { _legionID = value; }
    }

    /// <summary>
    /// 军团图标
    /// </summary>
    private string _legionIcon;

    public string LegionIcon
    {
        get { return _legionIcon; }
        set { _legionIcon = value; }
    }

    /// <summary>
    /// 军团名称
    /// </summary>
    private string _legionName;

    public string LegionName
    {
        get { return _legionName; }
        set { _legionName = value; }
    }

    /// <summary>
    /// 军团加入方式
    /// </summary>
    private LegionJoinMode _legionJoinMode;

    public LegionJoinMode LegionJoinMode
    {
        get { return _legionJoinMode; }
        set { _legionJoinMode = value; }
    }

    /// <summary>
    /// 是否手动加入
    /// </summary>
    /// <returns></returns>
    public bool isManualJoinLegion()
    {
        // Only the NeedVerify mode counts as manual joining; every other join mode returns false.
        if (LegionJoinMode == LegionJoinMode.NeedVerify)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// 军团宣言（军团公告）
    /// </summary>
    private string _legionNotice;

    public string LegionNotice
    {
        get { return _legionNotice; }
        set { _legionNotice = value; }
    }

    /// <summary>
    /// 军团总荣誉
    /// </summary>
    private long _legionTotalHonor;

    public long LegionTotalHonor
    {
        get { return _legionTotalHonor; }
        set { _legionTotalHonor = value; }
    }

    /// <summary>
    /// 军团赛季排行
    /// </summary>
    private int _legionSeasonRank;

    public int LegionSeasonRank
    {
        get { return _legionSeasonRank; }
        set { _legionSeasonRank = value; }
    }

    /// <summary>
    /// 军团玩家最大数量
    /// </summary>
    private ushort _legionUserMaxCount;

    public ushort LegionUserMaxCount
    {
        get { return _legionUserMaxCount; }
        set { _legionUserMaxCount = value; }
    }

    /// <summary>
    /// 玩家数量
    /// </summary>
    private ushort _legionUserCount;

    public ushort LegionUserCount
    {
        get { return _legionUserCount; }
        set { _legionUserCount = value; }
    }

    /// <summary>
    /// 团长名称
    /// </summary>
    private string _legionGeneralName;

    public string LegionGeneralName
    {
        get { return _legionGeneralName; }
        set { _legionGeneralName = value; }
    }

    /// <summary>
    /// 当前玩家军团职务
    /// </summary>
    private LegionJobType _legionJobType;

    public LegionJobType LegionJobType
    {
        get { return _legionJobType; }
        set { _legionJobType = value; }
    }

    /// <summary>
    /// 是否已经收到军団成员列表
    /// </summary>
    private bool _isLoadedLegionUserList = false;

    /// <summary>
    /// The join, attribute and job handlers read this flag and drop their updates while it is
    /// false; this class never sets it.
    /// </summary>
    public bool IsLoadedLegionUserList
    {
        get { return _isLoadedLegionUserList; }
        set { _isLoadedLegionUserList = value; }
    }

    /// <summary>
    /// 是否已经收到军団动态列表
    /// </summary>
    private bool _iIsLoadedLegionActionList = false;

    /// <summary>
    /// Set to true by a successful OnReceiveLegionActionList; nothing here resets it.
    /// </summary>
    public bool IsLoadedLegionActionList
    {
        get { return _iIsLoadedLegionActionList; }
        set { _iIsLoadedLegionActionList = value; }
    }

    /// <summary>
    /// Backing list of member rows, re-sorted by honor, highest first, each time
    /// OnNewUserJoinLegion adds a member.
    /// </summary>
    private List<LegionUserItemInfoModel> _legionUserItemList;

    public List<LegionUserItemInfoModel> LegionUserItemList
    {
        get
        {
            // Created on demand so readers never get null; assigning null through the setter just
            // makes the next read create a fresh empty list.
            if (_legionUserItemList == null)
            {
                _legionUserItemList = new List<LegionUserItemInfoModel>();
            }
            return _legionUserItemList;
        }
        set { _legionUserItemList = value; }
    }

    /// <summary>
    /// 军团动态列表
    /// </summary>
    private LimitList<LegionActionInfo> _legionAcionList;

    /// <summary>
    /// 军团动态列表（成员和军长）
    /// </summary>
    public LimitList<LegionActionInfo> LegionAcionList
    {
        // Created with a limit of 50 on first read; there is no setter, so every caller shares
        // this one instance.
        get
        {
            if (_legionAcionList == null)
            {
                _legionAcionList = new LimitList<LegionActionInfo>(50);
            }
            return _legionAcionList;
        }
    }

    /// <summary>
    /// 军团日志列表（军长可见）
    /// </summary>
    private LimitList<LegionActionInfo> _legionRequestList;

    /// <summary>
    /// Holds only join-request events and has the same lazy creation and limit of 50 as the action
    /// list.
    /// </summary>
    public LimitList<LegionActionInfo> LegionRequestList
    {
        get
        {
            if (_legionRequestList == null)
            {
                _legionRequestList = new LimitList<LegionActionInfo>(50);
            }
            return _legionRequestList;
        }
    }

    /// <summary>
    /// 是否显示各平台账户名(军团成员使用)
    /// </summary>
    private bool _isShowPlatformName;

    public bool IsShowPlatformName
    {
        get { return _isShowPlatformName; }
        set { _isShowPlatformName = value; }
    }

    /// <summary>
    /// Raised after legion-wide fields change (name, icon, notice, honor, rank, member count or
    /// general). OnReceiveLegionInfo copies the same fields but raises nothing, so a full load
    /// alone does not notify listeners.
    /// </summary>
    public Action OnLegionBaseInfoChanged;
    /// <summary>
    /// Raised after the roster changes: a join, an exit or kick, a job change, or an attribute
    /// update for a member who is in the roster.
    /// </summary>
    public Action OnLegionUserItemChanged;
    /// <summary>
    /// Raised only by OnBeKickedLegion, and only on the instance that received the kick.
    /// </summary>
    public Action OnKickedLegion;
    /// <summary>
    /// The two tip delegates are invoked directly after the event lists change.
    /// OnUpdateLegionAcionList goes through Execute, and for live events it runs after a delay in a
    /// coroutine.
    /// </summary>
    public Action OnUpdateLegionAcionTips;
    public Action OnUpdateLegionRequestTips;
    public Action OnUpdateLegionAcionList;

    /// <summary>
    /// Copies a full server snapshot into this model field by field. Two source fields have
    /// different names: LegionGameRanking feeds LegionSeasonRank and LegionUsersCount feeds
    /// LegionUserCount. The roster, the event lists and the loaded flags are left untouched.
    /// </summary>
    public void OnReceiveLegionInfo(LegionInfoModel legionInfoModel)
    {
        LegionID = legionInfoModel.LegionID;
        LegionIcon = legionInfoModel.LegionIcon;
        LegionName = legionInfoModel.LegionName;
        LegionJoinMode = legionInfoModel.LegionJoinMode;
        LegionGeneralName = legionInfoModel.LegionGeneralName;
        LegionNotice = legionInfoModel.LegionNotice;
        LegionTotalHonor = legionInfoModel.LegionTotalHonor;
        LegionSeasonRank = legionInfoModel.LegionGameRanking;
        LegionUserMaxCount = legionInfoModel.LegionUserMaxCount;
        LegionUserCount = legionInfoModel.LegionUsersCount;
        LegionJobType = legionInfoModel.LegionJobType;
    }

    public void OnNewUserJoinLegion(LegionUserItemInfoModel legionUserItemInfoModel, short legionUsersCount)
    {
        // A join that arrives before the roster is loaded is dropped entirely: neither the count
        // nor any delegate is touched.
        if (IsLoadedLegionUserList)
        {
            // De-duplicates by UserID, so a repeated join notification adds nothing and leaves the
            // member count as it was.
            LegionUserItemInfoModel checkLegionUserItemModel = LegionUserItemList.Find(p => p.UserID == legionUserItemInfoModel.UserID);

            if (checkLegionUserItemModel == null)
            {
                LegionUserItemList.Add(legionUserItemInfoModel);
                // The short count is cast to ushort, so a negative value wraps; for example, -1
                // becomes 65535.
                LegionUserCount = (ushort)legionUsersCount;
                // Sorts by honor, highest first, so the new member ends up at its honor position
                // rather than at the end.
                LegionUserItemList.SortByCustom(
                    (x, y) => y.UserHonor.CompareTo(x.UserHonor));
            }

            // Both events fire even for a duplicate join, so listeners may redraw with unchanged
            // data.
            if (OnLegionBaseInfoChanged != null)
            {
                OnLegionBaseInfoChanged.Execute();
            }
            if (OnLegionUserItemChanged != null)
            {
                OnLegionUserItemChanged.Execute();
            }
        }
    }

    /// <summary>
    /// An event ID may belong to either list, so each given ID is removed from both the action list
    /// and the request list.
    /// </summary>
    public void OnRemoveLegionAction(List<long> legionActionIDList)
    {
        for (int i = 0; i < legionActionIDList.Count; i++)
        {
            if (LegionAcionList.Exists(p => p.LegionAcitonID == legionActionIDList[i]))
            {
                // RemoveAll deletes every entry with a matching ID, not just the first one.
                LegionAcionList.RemoveAll(p => p.LegionAcitonID == legionActionIDList[i]);
            }
            if (LegionRequestList.Exists(p => p.LegionAcitonID == legionActionIDList[i]))
            {
                LegionRequestList.RemoveAll(p => p.LegionAcitonID == legionActionIDList[i]);
            }
        }
        // All three notifications fire even when nothing matched, including for an empty ID list.
        if (OnUpdateLegionAcionTips != null)
        {
            OnUpdateLegionAcionTips();
        }
        if (OnUpdateLegionRequestTips != null)
        {
            OnUpdateLegionRequestTips();
        }
        if (OnUpdateLegionAcionList != null)
        {
            OnUpdateLegionAcionList.Execute();
        }
    }

    /// <summary>
    /// Applies a live batch of legion events. Each event is routed by its mode, duplicates by
    /// LegionAcitonID are skipped, and the target list is re-sorted newest first before each
    /// append.
    /// </summary>
    public void OnReceiveNewLegionAcion(List<LegionActionInfo> legionActionInfoList)
    {
        for (int i = 0; i < legionActionInfoList.Count; i++)
        {
            LegionActionInfo legionAcionItem = legionActionInfoList[i];
            switch (legionAcionItem.LegionActionMode)
            {
                // None, and any mode not listed below, is ignored.
                case LegionActionMode.None:
                    {
                        break;
                    }
                // Join requests go only to LegionRequestList; every other listed mode goes to
                // LegionAcionList.
                case LegionActionMode.军团申请:
                    {
                        if (!LegionRequestList.Exists(p => p.LegionAcitonID == legionAcionItem.LegionAcitonID))
                        {
                            // Sorting before the Add matters for the cap. LimitList.Add drops the
                            // last element when the list is over its limit, and after this
                            // newest-first sort that element is the oldest event, not the one just
                            // appended.
                            LegionRequestList.SortByCustom(
                                (x, y) => (y.LegionActionTime.CompareTo(x.LegionActionTime)));

                            LegionRequestList.Add(legionAcionItem);
                        }
                        break;
                    }
                case LegionActionMode.加入军团:
                case LegionActionMode.退出军团:
                case LegionActionMode.踢出军团:
                case LegionActionMode.升职:
                case LegionActionMode.降职:
                case LegionActionMode.修改公告:
                case LegionActionMode.修改军团标志:
                case LegionActionMode.修改军团加入模式:
                case LegionActionMode.修改军团名:
                case LegionActionMode.批准申请:
                case LegionActionMode.拒绝申请:
                    {
                        if (!LegionAcionList.Exists(p => p.LegionAcitonID == legionAcionItem.LegionAcitonID))
                        {
                            LegionAcionList.SortByCustom(
                                (x, y) => (y.LegionActionTime.CompareTo(x.LegionActionTime)));

                            LegionAcionList.Add(legionAcionItem);
                        }
                        break;
                    }
            }
        }
        // Checked once, after routing: a notice change anywhere in the batch sets the flag. The
        // log tip is shown straight away only if the action panel's GameObject is active;
        // otherwise only the flag records it.
        if (legionActionInfoList.Exists(p => p.LegionActionMode == LegionActionMode.修改公告))
        {
            IsNewLegionAcion = true;

            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionActionController.gameObject.IsActive())
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionActionController.ShowLegionLogTips();
            }
        }
        if (OnUpdateLegionAcionTips != null)
        {
            OnUpdateLegionAcionTips();
        }
        if (OnUpdateLegionRequestTips != null)
        {
            OnUpdateLegionRequestTips();
        }
        if (OnUpdateLegionAcionList != null)
        {
            // Stopping all coroutines on the detail controller cancels any pending refresh, so
            // bursts collapse into one: batches at 0 s and 1 s give a single list refresh at about
            // 3 s. This also stops any other coroutine that controller is running.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.StopAllCoroutines();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.StartCoroutine(updateLegionAcionList());
        }
    }

    /// <summary>
    /// Waits two seconds of Unity scaled time, then raises OnUpdateLegionAcionList. The delegate is
    /// read when the wait ends, not when the coroutine was scheduled.
    /// </summary>
    IEnumerator updateLegionAcionList()
    {
        yield return new UnityEngine.WaitForSeconds(2f);
        OnUpdateLegionAcionList.Execute();
    }

    /// <summary>
    /// Applies a change to one field of one roster member. The change type arrives as a raw byte
    /// and is compared against LegionMemberAttributeChangeType values.
    /// </summary>
    public void OnLegionUserAttributeChanged(byte legionUserItemAttributeChangeType, LegionUserItemInfoModel legionUserItemInfoModel, LegionInfoModel legionInfoModel)
    {
        if (IsLoadedLegionUserList)
        {
            // Nothing happens if the roster is not loaded or the member is not in it; not even the
            // roster event fires.
            LegionUserItemInfoModel checkLegionUserItemModel = LegionUserItemList.Find(p => p.UserID == legionUserItemInfoModel.UserID);
            if (checkLegionUserItemModel != null)
            {
                // Each case copies only its own field from the incoming model and ignores the
                // model's other fields.
                switch (legionUserItemAttributeChangeType)
                {
                    case (byte)LegionMemberAttributeChangeType.None:
                        {
                            break;
                        }
                    case (byte)LegionMemberAttributeChangeType.Status:
                        {
                            checkLegionUserItemModel.OnlineState = legionUserItemInfoModel.OnlineState;
                            break;
                        }
                    case (byte)LegionMemberAttributeChangeType.Level:
                        {
                            checkLegionUserItemModel.UserLevel = legionUserItemInfoModel.UserLevel;
                            break;
                        }
                    case (byte)LegionMemberAttributeChangeType.NickName:
                        {
                            checkLegionUserItemModel.UserNickName = legionUserItemInfoModel.UserNickName;

                            // If the renamed member is the general, the cached general name in the
                            // base info follows the new nickname.
                            if (checkLegionUserItemModel.LegionJobType == LegionJobType.军团长)
                            {
                                LegionGeneralName = checkLegionUserItemModel.UserNickName;
                                if (OnLegionBaseInfoChanged != null)
                                {
                                    OnLegionBaseInfoChanged.Execute();
                                }
                            }
                            break;
                        }
                    case (byte)LegionMemberAttributeChangeType.Honer:
                        {
                            checkLegionUserItemModel.UserHonor = legionUserItemInfoModel.UserHonor;

                            // The legion total comes from the separate legionInfoModel argument,
                            // and this is the only case that reads it. The base info event fires
                            // only when the total actually changed.
                            if (LegionTotalHonor != legionInfoModel.LegionTotalHonor)
                            {
                                LegionTotalHonor = legionInfoModel.LegionTotalHonor;
                                if (OnLegionBaseInfoChanged != null)
                                {
                                    OnLegionBaseInfoChanged.Execute();
                                }
                            }
                            break;
                        }
                    case (byte)LegionMemberAttributeChangeType.TankID:
                        {
                            checkLegionUserItemModel.CurTankID = legionUserItemInfoModel.CurTankID;
                            break;
                        }
                }
                // Fires for every member found in the roster, including for type None or an
                // unrecognised byte.
                if (OnLegionUserItemChanged != null)
                {
                    OnLegionUserItemChanged.Execute();
                }
            }
        }
    }

    /// <summary>
    /// Stores the given rank as the season rank and notifies base info listeners.
    /// </summary>
    public void OnApplyLegionGameRankingComplate(int legionGameRanking)
    {
        LegionSeasonRank = legionGameRanking;

        if (OnLegionBaseInfoChanged != null)
        {
            OnLegionBaseInfoChanged.Execute();
        }
    }

    /// <summary>
    /// Unlike the join path, this does not check IsLoadedLegionUserList. The int ID is compared
    /// against the long UserID. If the user is not in the roster, the count is not updated, but
    /// both events still fire.
    /// </summary>
    public void OnUserExitLegion(int exitUserID, int legionUserNum)
    {
        LegionUserItemInfoModel legionUserItemInfoModel = LegionUserItemList.Find(p => p.UserID == exitUserID);
        if (legionUserItemInfoModel != null)
        {
            LegionUserItemList.Remove(legionUserItemInfoModel);
            // The count comes from the server argument rather than the list length, and it is cast
            // to ushort.
            LegionUserCount = (ushort)legionUserNum;
        }
        if (OnLegionBaseInfoChanged != null)
        {
            OnLegionBaseInfoChanged.Execute();
        }
        if (OnLegionUserItemChanged != null)
        {
            OnLegionUserItemChanged.Execute();
        }
    }

    /// <summary>
    /// Mirrors OnUserExitLegion but takes a long ID and a short count. The cast to ushort means a
    /// count of -1 would become 65535.
    /// </summary>
    public void OnUserKicked(long kickedUserID, short legionUserNum)
    {
        LegionUserItemInfoModel legionUserItemInfoModel = LegionUserItemList.Find(p => p.UserID == kickedUserID);
        if (legionUserItemInfoModel != null)
        {
            LegionUserItemList.Remove(legionUserItemInfoModel);
            LegionUserCount = (ushort)legionUserNum;
        }
        if (OnLegionBaseInfoChanged != null)
        {
            OnLegionBaseInfoChanged.Execute();
        }
        if (OnLegionUserItemChanged != null)
        {
            OnLegionUserItemChanged.Execute();
        }
    }

    /// <summary>
    /// Replaces the global legion model with a fresh one, whose LegionID defaults to -1. It also
    /// sets this instance's ID to -1, so any code still holding this instance sees no legion.
    /// </summary>
    public void OnBeKickedLegion()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel = new PlayerLegionInfoModel();
        LegionID = -1;

        // OnKickedLegion is raised on this old instance, so handlers registered here still run;
        // the new global instance starts with every delegate null.
        if (OnKickedLegion != null)
        {
            OnKickedLegion.Execute();
        }
    }

    /// <summary>
    /// Applies a job change to one member. When that member is the local player (matched against
    /// PlayerBaseInfo.UID), the change is also copied into LegionJobType, and when the new job is
    /// general, the general name is updated.
    /// </summary>
    public void onModifyLegionUserJobComplateToAll(long legionUserID, LegionJobType newLegionJobType)
    {
        if (IsLoadedLegionUserList)
        {
            LegionUserItemInfoModel checkLegionUserItemModel = LegionUserItemList.Find(p => p.UserID == legionUserID);
            checkLegionUserItemModel.LegionJobType = newLegionJobType;

            if (legionUserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
            {
                LegionJobType = newLegionJobType;
            }

            // Only the promoted member's row changes here; the previous general's row keeps its
            // old job.
            if (newLegionJobType == LegionJobType.军团长)
            {
                LegionGeneralName = checkLegionUserItemModel.UserNickName;
                if (OnLegionBaseInfoChanged != null)
                {
                    OnLegionBaseInfoChanged.Execute();
                }
            }

            if (OnLegionUserItemChanged != null)
            {
                OnLegionUserItemChanged.Execute();
            }
            // Called on every job change, whether or not the local player was affected.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.CheckHideOperationPower();
        }
    }
    /// <summary>
    /// The notice is written on the model held by GameSystem.Instance.PlayerInfo, while the event
    /// is raised on this instance's delegate.
    /// </summary>
    public void OnModifyLegionNotice(string legionNewNotice)
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionNotice = legionNewNotice;
        if (OnLegionBaseInfoChanged != null)
        {
            OnLegionBaseInfoChanged();
        }
    }

    /// <summary>
    /// Icon and join mode are updated together and announced with a single event.
    /// </summary>
    public void OnModifyLegionIcon(string legionIcon, LegionJoinMode legionJoinMode)
    {
        LegionIcon = legionIcon;
        LegionJoinMode = legionJoinMode;
        if (OnLegionBaseInfoChanged != null)
        {
            OnLegionBaseInfoChanged();
        }
    }

    /// <summary>
    /// As with the notice, the name is written on the global model and the event is raised on this
    /// instance.
    /// </summary>
    public void OnModifyLegionName(string legionName)
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionName = legionName;
        if (OnLegionBaseInfoChanged != null)
        {
            OnLegionBaseInfoChanged();
        }
    }

    /// <summary>
    /// As with live updates, the list is re-sorted newest first before each add, so the item being
    /// added goes to the end of an already sorted list.
    /// </summary>
    public void OnReceiveLegionActionList(bool isSuccess, List<LegionActionInfo> legionActionList)
    {
        // On failure nothing changes, and IsLoadedLegionActionList keeps its previous value.
        if (isSuccess)
        {
            // The flag is set before the items are added, and this load raises no delegate.
            IsLoadedLegionActionList = true;
            for (int i = 0; i < legionActionList.Count; i++)
            {
                LegionActionInfo legionAcionItem = legionActionList[i];
                switch (legionAcionItem.LegionActionMode)
                {
                    // Same routing as live events: None and unlisted modes are skipped, requests
                    // go to the request list, and all other listed modes go to the action list.
                    case LegionActionMode.None:
                        {
                            break;
                        }
                    case LegionActionMode.军团申请:
                        {
                            if (!LegionRequestList.Exists(p => p.LegionAcitonID == legionAcionItem.LegionAcitonID))
                            {
                                LegionRequestList.SortByCustom(
                                    (x, y) => (y.LegionActionTime.CompareTo(x.LegionActionTime)));

                                LegionRequestList.Add(legionAcionItem);
                            }
                            break;
                        }
                    case LegionActionMode.加入军团:
                    case LegionActionMode.退出军团:
                    case LegionActionMode.踢出军团:
                    case LegionActionMode.升职:
                    case LegionActionMode.降职:
                    case LegionActionMode.修改公告:
                    case LegionActionMode.修改军团标志:
                    case LegionActionMode.修改军团加入模式:
                    case LegionActionMode.修改军团名:
                    case LegionActionMode.批准申请:
                    case LegionActionMode.拒绝申请:
                        {
                            // Entries already delivered live are skipped by ID, so loading the
                            // list after live events does not duplicate them.
                            if (!LegionAcionList.Exists(p => p.LegionAcitonID == legionAcionItem.LegionAcitonID))
                            {
                                LegionAcionList.SortByCustom(
                                (x, y) => (y.LegionActionTime.CompareTo(x.LegionActionTime)));

                                LegionAcionList.Add(legionAcionItem);
                            }
                            break;
                        }
                }
            }
        }
    }

    /// <summary>
    /// Reads the global model rather than this instance and calls the callback synchronously
    /// exactly once. It passes true only when that model has a legion and its job is general.
    /// </summary>
    public void checkCurUserIsLegionGeneral(Action<bool> onCheckComplete)
    {
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())
        {
            onCheckComplete(GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionJobType == LegionJobType.军团长);
        }
        else
        {
            onCheckComplete(false);
        }
    }

    public void OnInvitationJoinLegion(InvitationLegionInfo info)
    {
        // The translated template receives the operator name as format argument 0 and the legion
        // name as argument 1.
        String str = String.Format(("InviteToLegion").Translate(), info.OperatorName, info.LegionName);

        // OK sends acceptance and Cancel sends refusal, each with the legion and operator IDs; any
        // other dialog result sends nothing.
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(str, DialogButtons.OKCancel, (dlgResult) =>
        {
            switch (dlgResult)
            {
                case DialogResult.OK:
                    {
                        GameSystem.Instance.NetworkProxy.CsIsAgreeJoinLegion(true, info.LegionID, info.OperatorID);
                        break;
                    }
                case DialogResult.Cancel:
                    {
                        GameSystem.Instance.NetworkProxy.CsIsAgreeJoinLegion(false, info.LegionID, info.OperatorID);
                        break;
                    }
            }
        }, true);
    }
}

#region 军团成员列表Model
/// <summary>
/// One roster row. Rows are matched by UserID, and PlayerLegionInfoModel's attribute handler
/// updates them one field at a time.
/// </summary>
public class LegionUserItemInfoModel
{
    private OnlineState _onlineState;

    public OnlineState OnlineState
    {
        get { return _onlineState; }
        set { _onlineState = value; }
    }

    private long _userID;

    public long UserID
    {
        get { return _userID; }
        set { _userID = value; }
    }

    private int _userLevel;

    public int UserLevel
    {
        get { return _userLevel; }
        set { _userLevel = value; }
    }

    private string _userNickName;

    public string UserNickName
    {
        get { return _userNickName; }
        set { _userNickName = value; }
    }

    private LegionJobType _legionJobType;

    public LegionJobType LegionJobType
    {
        get { return _legionJobType; }
        set { _legionJobType = value; }
    }

    private long _userHonor;

    public long UserHonor
    {
        get { return _userHonor; }
        set { _userHonor = value; }
    }

    private int _curTankID;

    public int CurTankID
    {
        get { return _curTankID; }
        set { _curTankID = value; }
    }

    private string _platformName;

    public string PlatformName
    {
        get { return _platformName; }
        set { _platformName = value; }
    }

}
#endregion

#region 军团信息Model
/// <summary>
/// Full legion snapshot from the server. OnReceiveLegionInfo copies it into the player model, and
/// the attribute handler reads only its total honor.
/// </summary>
public class LegionInfoModel
{
    /// <summary>
    /// 军团ID
    /// </summary>
    public long LegionID
    {
        set;
        get;
    }

    /// <summary>
    /// 军团图标
    /// </summary>
    public string LegionIcon
    {
        get;
        set;
    }

    /// <summary>
    /// 军团名称
    /// </summary>
    public string LegionName
    {
        get;
        set;
    }

    /// <summary>
    /// 军团加入方式
    /// </summary>
    public LegionJoinMode LegionJoinMode
    {
        get;
        set;
    }

    /// <summary>
    /// 军团公告
    /// </summary>
    public string LegionNotice
    {
        get;
        set;
    }

    /// <summary>
    /// 军团排名
    /// </summary>
    public int LegionGameRanking
    {
        get;
        set;
    }

    /// <summary>
    /// 军团总荣誉
    /// </summary>
    public long LegionTotalHonor
    {
        get;
        set;
    }

    /// <summary>
    /// 军团玩家最大数量
    /// </summary>
    public ushort LegionUserMaxCount
    {
        get;
        set;
    }

    /// <summary>
    /// 玩家数量
    /// </summary>
    public ushort LegionUsersCount
    {
        get;
        set;
    }

    /// <summary>
    /// 当前玩家军团职务
    /// </summary>
    public LegionJobType LegionJobType
    {
        get;
        set;
    }

    /// <summary>
    /// 团长名称
    /// </summary>
    public string LegionGeneralName
    {
        get;
        set;
    }

}
#endregion

#region 军团动态类型
/// <summary>
/// One legion event. LegionAcitonID is the key for de-duplication and removal, LegionActionTime is
/// the sort key, and LegionActionMode decides which list holds the event.
/// </summary>
public class LegionActionInfo
{
    /// <summary>
    /// 军团动态ID
    /// </summary>
    public long LegionAcitonID
    {
        get;
        set;
    }

    /// <summary>
    /// 军团动态发生时间
    /// </summary>
    public long LegionActionTime
    {
        get;
        set;
    }

    /// <summary>
    /// 军团动态类型
    /// </summary>
    public LegionActionMode LegionActionMode
    {
        get;
        set;
    }

    /// <summary>
    /// 操作人ID
    /// </summary>
    public long OperateUserID
    {
        get;
        set;
    }

    /// <summary>
    /// 操作人昵称
    /// </summary>
    public string OperateUserName
    {
        get;
        set;
    }

    /// <summary>
    /// 被操作人ID
    /// </summary>
    public long OperatedUserID
    {
        get;
        set;
    }

    /// <summary>
    /// 被操作人昵称
    /// </summary>
    public string OperatedUserName
    {
        get;
        set;
    }

    /// <summary>
    /// 原职务
    /// </summary>
    public LegionJobType OldJobType
    {
        get;
        set;
    }

    /// <summary>
    /// 新职务
    /// </summary>
    public LegionJobType NewJobType
    {
        get;
        set;
    }

    /// <summary>
    /// 原军团加入方式
    /// </summary>
    public LegionJoinMode OldJoinMode
    {
        get;
        set;
    }

    /// <summary>
    /// 新军团加入方式
    /// </summary>
    public LegionJoinMode NewJoinMode
    {
        get;
        set;
    }

    /// <summary>
    /// 原军团名
    /// </summary>
    public string OldLegionName
    {
        get;
        set;
    }

    /// <summary>
    /// 新军团名
    /// </summary>
    public string NewLegionName
    {
        get;
        set;
    }
}
#endregion

#region 限制元素个数的列表
/// <summary>
/// Add checks Count &gt; Limit before appending. With a limit of 50, the 51st item is added freely;
/// from then on each Add first removes the last element, so the list stays at 51 items.
/// </summary>
public class LimitList<T> : List<T>
{
    private int limit;//定义限定最大元素个数

    /// <summary>
    /// Hidden so that every instance is built with an explicit limit.
    /// </summary>
    private LimitList()
    {
    }

    public LimitList(int limit)
    {
        this.limit = limit;
    }

    public int Limit
    {
        get { return limit; }
    }

    /// <summary>
    /// 超出元素个数，删除最后一个
    /// </summary>
    /// <param name="item"></param>
    public new void Add(T item)
    {
        // Add hides List<T>.Add rather than overriding it, so calls through a List<T> reference,
        // as well as AddRange and Insert, skip this trim.
        if (this.Count > this.Limit)
        {
            this.RemoveAt(this.Count - 1);//删除最后一个元素
        }
        base.Add(item);
    }
}
#endregion

#region 邀请加入军团信息

/// <summary>
/// Invitation details shown in the join dialog; both IDs are sent back with the player's answer.
/// </summary>
public class InvitationLegionInfo
{
    public long OperatorID
    {
        get;
        set;
    }

    public string OperatorName
    {
        get;
        set;
    }

    public long LegionID
    {
        get;
        set;
    }

    public string LegionName
    {
        get;
        set;
    }
}

#endregion
