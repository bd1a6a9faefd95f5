/*
 * Caches the player's Guard Glory state as the server pushes it: remaining team joins, resets
 * used, highest difficulty and the joinable team list. Each receive method ends a controller's
 * loading wait, stores the values and invokes the matching Action fields.
 * OnResetGuardGloryCountsComplete is one-shot and is cleared after the next data message fires it.
 * Remaining resets are recomputed on every read from the VIP template.
 */
using System.Collections.Generic;
using System;
using Net.Model;

public class PlayerGuardGloryInfo
{
    private int _curPlayerRemainJoinTeamForGurardGlory;
    /// <summary>
    /// 玩家剩余可加入攻略章节的队伍数
    /// </summary>
    public int CurPlayerRemainJoinTeamForGurardGlory
    {
        get { return _curPlayerRemainJoinTeamForGurardGlory; }
    }

    private int _curPlayerResetCountsForGuardGlory;
    public int CurPlayerResetCountsForGuardGlory
    {
        get { return _curPlayerResetCountsForGuardGlory; }
    }

    private int _curPlayerRemainResetCounts;
    public int CurPlayerRemainResetCounts
    {
        get 
        {
            // Looks up the template whose type equals the player's VIP level. Example:
            // buy_glory_times 5 and 2 resets used gives 3. With no matching template, the last
            // computed value is returned, which is 0 before any match.
            t_vip_templete vipInfo = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel);
            if (vipInfo != null)
            {
                _curPlayerRemainResetCounts = vipInfo.buy_glory_times - CurPlayerResetCountsForGuardGlory;
            }
            return _curPlayerRemainResetCounts;    
        }
    }

    private List<GuardGloryTeamInfo> _guardGloryTeamList;
    /// <summary>
    /// 玩家可加入攻略章节的队伍List列表
    /// </summary>
    public List<GuardGloryTeamInfo> GuardGloryTeamList
    {
        // Null until the first OnReceiveGuardGloryTeamInfo call.
        get {return _guardGloryTeamList; }
    }

    private PVEDifficultyLevel _maxDifficultyLevel;
    /// <summary>
    /// 玩家当前最高攻打难度
    /// </summary>
    public PVEDifficultyLevel MaxDifficultyLevel
    {
        get {  return _maxDifficultyLevel; }
    }

    public Action OnReceiveGuardGloryTeamList;

    public void OnReceiveGuardGloryTeamInfo(List<GuardGloryTeamInfo> guardGloryTeam)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryController.WaitLoadingTask.EndLoading();

        _guardGloryTeamList = guardGloryTeam;
        if (OnReceiveGuardGloryTeamList != null) { OnReceiveGuardGloryTeamList.Execute();}
    }

    public Action OnReceiveGuardGloryData;
    public Action OnExistBattleTips;

    public void OnReceiveGuardGloryDataInfo(int difficultyLevl, int remainJoinTeamNum ,int resetCounts)
    {
        _curPlayerRemainJoinTeamForGurardGlory = remainJoinTeamNum;
        _curPlayerResetCountsForGuardGlory = resetCounts;
        // The int from the server is cast directly to the enum without a range check.
        _maxDifficultyLevel = (PVEDifficultyLevel)difficultyLevl;
        if (OnReceiveGuardGloryData != null) { OnReceiveGuardGloryData.Execute(); }
        // Only a pending reset request ends the reset controller's wait. Clearing the field
        // afterwards means a later data message will not fire it again.
        if (OnResetGuardGloryCountsComplete != null)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryResetController.WaitLoadingTask.EndLoading();
            OnResetGuardGloryCountsComplete.Execute();
            OnResetGuardGloryCountsComplete = null;
        }
    }

    public void checkIsGetConditionToPlayGuardGlory(Action<bool> onCheckComplete)
    {
        int remainNum = CurPlayerRemainJoinTeamForGurardGlory;

        // Invokes the callback synchronously with true only when at least one join remains; 0 or
        // negative gives false.
        onCheckComplete((remainNum > 0) ? true : false);
    }

    public Action OnResetGuardGloryCountsComplete;
}
