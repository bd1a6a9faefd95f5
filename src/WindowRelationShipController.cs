/*
 * Sends a jump request to the matching lobby screen or game mode. RelateWindow takes either a row
 * id from the window-type table or a WindowType, and RelateWindowByType picks a mode id, play mode
 * and match mode for each mode case. PVE ZaoYu, XLC and Guard Glory go through
 * GotoTargetMode_Room, which sets a team callback that creates a room and then goes back. The PVP
 * cases go through GotoTartgetMode_Match, which starts team matching at once. Both paths first
 * check the player's level and whether the mode is open. GetWindowModeType maps a window id to a
 * ModeInfo without navigating.
 */
using Net.Model;
using UnityEngine;

/// <summary>
/// The mode id fields can be changed per instance. Only Guard Glory routing and GetWindowModeType
/// read them; RelateWindowByType uses literal ids for the other modes.
/// </summary>
public class WindowRelationShipController : MonoBehaviour
{
    // 模式ID，Ma_Playmodel_templet_表 Id
    /// <summary>
    /// PVP 砂六模式
    /// </summary>
    public int PVPShaLuModeID = 1;
    /// <summary>
    /// PVP  夺旗模式
    /// </summary>
    public int PVPGetFlagModeID = 2;
    /// <summary>
    /// PVP 鏖战模式ID
    /// </summary>
    public int PVPZaoYuModeID = 3;
    /// <summary>
    /// PVP 天梯ID
    /// </summary>
    public int PVPTianTiModeID = 4;
    /// <summary>
    /// PVE 群体模式ID
    /// </summary>
    public int PVEGuardGloryModeID = 5;
    /// <summary>
    /// PVE 鏖战模式ID
    /// </summary>
    public int PVEZaoYuModeID = 7;

    /// <summary>
    /// 根据WindowTypeID进行跳转
    /// </summary>
    /// <param name="targetWindowID">WindowTypeId</param>
    public void RelateWindow(int targetWindowID)
    {
        // Looks up the table row by id and casts its numeric window_type to the WindowType enum.
        var windowType =
            GameSystem.Instance.ResourseManager.BaseData.t_window_type_templete_List.Find(
                p => p.id == targetWindowID);
        RelateWindowByType((WindowType) windowType.window_type);
    }
    
    public void RelateWindow(WindowType windowType)
    {
        RelateWindowByType(windowType);
    }

    /// <summary>
    /// 根据界面类型进行跳转
    /// </summary>
    /// <param name="windowType"></param>
    private void RelateWindowByType(WindowType windowType)
    {
        //模式Id
        int modeTemp = -1;
        // These defaults are overwritten in each mode case. The screen cases never read them.
        PlayModeType playMode = PlayModeType.PVEPlayMode;
        MatchMode matchMode = MatchMode.None;
        switch (windowType)
        {
            // PVE ZaoYu and XLC both use mode 7 with ZaoYuMatch and both go through room creation.
            case WindowType.PVEZaoYu_Match:
                modeTemp = 7;
                playMode = PlayModeType.PVEPlayMode;
                matchMode = MatchMode.ZaoYuMatch;
                GotoPVEZaoYu_Match(modeTemp, playMode,matchMode);
                break;
            case WindowType.PVPGetFlag_Match:
                modeTemp = 2;
                playMode = PlayModeType.PVPPlayMode;
                matchMode = MatchMode.GetFlagMatch;
                GotoPVPGetFlag_Match(modeTemp, playMode,matchMode);
                break;
            // ShaLu uses mode 1 and maps to HunZhanMatch rather than a ShaLu-named match mode.
            case WindowType.PVPShaLu_Match:
                modeTemp = 1;
                playMode = PlayModeType.PVPPlayMode;
                matchMode = MatchMode.HunZhanMatch;
                GotoPVPShaLu_Match(modeTemp, playMode,matchMode);
                break;
            case WindowType.PVPTianTi_Match:
                modeTemp = 4;
                playMode = PlayModeType.PVPPlayMode;
                matchMode = MatchMode.TianTiMatch;
                GotoPVPTianTi_Match(modeTemp, playMode,matchMode);
                break;
            case WindowType.PVPZaoYu_Match:
                modeTemp = 3;
                playMode = PlayModeType.PVPPlayMode;
                matchMode = MatchMode.ZaoYuMatch;
                GotoPVPZaoYu_Match(modeTemp, playMode,matchMode);
                break;
            case WindowType.SelectModeWindow:
                GotoSelectModeWindow();
                break;
            case WindowType.SkillUpgradeWindow:
                GotoSkillUpgradeWindow();
                break;
            case WindowType.TankZuJianWindow:
                GotoTankZuJianWindow();
                break;
            case WindowType.XLC_Match:
                modeTemp = 7;
                playMode = PlayModeType.PVEPlayMode;
                matchMode = MatchMode.ZaoYuMatch;
                GotoXLC_Match(modeTemp, playMode,matchMode);
                break;
            case WindowType.DaliyOilWindow:
                GotoDaliyOilWindow();
                break;
            case WindowType.ExchangeCoinsWindow:
                GotoExchangeCoinsWindow();
                break;
            // Guard Glory takes its mode id from PVEGuardGloryModeID (5 by default) and checks
            // extra conditions before the room path.
            case WindowType.PVEGuardGlory_Room:
                modeTemp = PVEGuardGloryModeID;
                playMode = PlayModeType.PVEPlayMode;
                matchMode = MatchMode.GuardGlory;
                GotoGuardGloryWindow(modeTemp, playMode, matchMode);
                break;
        }

    }
    /// <summary>
    /// 跳转至模式房间
    /// </summary>
    /// <param name="modeTemp">模式Id</param>
    /// <param name="playModeType">游戏模式（如PVE、PVP）</param>
    private void GotoTargetMode_Room(int modeTemp,PlayModeType playModeType,MatchMode matchMode)
    {
        // Finds the play-mode template by id. If none matches, the method does nothing.
        var playModeTemplate =
            GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.id == modeTemp);

        if (playModeTemplate != null)
        {
            #region 判断是否满足游戏玩法所需条件
            // Level gate: a mode with level_need 10 and a player at level 9 only logs an error,
            // and the user sees no dialog.
            if (playModeTemplate.level_need <= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level)
            {
                if (GameSystem.Instance.PlayerInfo.PlayerModeInfo.CheckModeIsOpen(playModeTemplate))
                {
                    // The room is not created here. The callback is stored on the team info first
                    // and GoBack runs after it, so the callback is in place by the time the team
                    // info invokes it. The index it receives is not used.
                    GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.onExistTeamSuc = delegate(int index)
                    {
                        PVEDifficultyLevel playModeLevel = PVEDifficultyLevel.Simple;
                        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType = playModeType;
                        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = matchMode;
                        GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.InitTeamBaseController();
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                        // PVP rooms are created with difficulty None; PVE rooms keep Simple.
                        if (playModeType == PlayModeType.PVPPlayMode)
                            playModeLevel = PVEDifficultyLevel.None;

                        GameSystem.Instance.NetworkProxy.CreateRoom(matchMode, playModeType, playModeLevel);
                    };
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
                }
                else
                {
                    // When the mode is closed, a dialog with only a Yes button shows the mode's
                    // opening time, and its result handler does nothing.
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(GameSystem.Instance.PlayerInfo.PlayerModeInfo.GetModeOpenTime(playModeTemplate), "TiShi".Translate(), DialogButtons.Yes,
                                                                   (result) =>
                                                                   {
                                                                   }, true);
                }
            }
            else
            {
                Logger.LogError("未达到对应等级，无法进入当前模式");
            }
            #endregion
        }
    }

    /// <summary>
    /// Runs the same level and opening checks as the room path, but starts team matching at once
    /// instead of waiting for a callback.
    /// </summary>
    private void GotoTartgetMode_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        var playModeTemplate =
                GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.id == modeTemp);

        if (playModeTemplate != null)
        {
            #region 判断是否满足游戏玩法所需条件
            if (playModeTemplate.level_need <= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level)
            {
                if (GameSystem.Instance.PlayerInfo.PlayerModeInfo.CheckModeIsOpen(playModeTemplate))
                {
                    GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType = playModeType;
                    GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode = matchMode;
                    GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.InitTeamBaseController();
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                    // The matching call always passes -1, PVPPlayMode and difficulty None. The
                    // playModeType argument only reaches CurTeamPlayerModeType.
                    GameSystem.Instance.NetworkProxy.BeginTeamMatch(-1, matchMode, PlayModeType.PVPPlayMode,PVEDifficultyLevel.None);
                }
                else
                {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(GameSystem.Instance.PlayerInfo.PlayerModeInfo.GetModeOpenTime(playModeTemplate), "TiShi".Translate(), DialogButtons.Yes,
                                                                   (result) =>
                                                                   {
                                                                   }, true);
                }
            }
            else
            {
                Logger.LogError("未达到对应等级，无法进入当前模式");
            }
            #endregion
        }
    }

    /// <summary>
    /// 跳往 模式界面
    /// </summary>
    private void GotoSelectModeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SelectModeWindowController.NavigateTo();
    }

    /// <summary>
    /// 跳往 技能升级界面
    /// </summary>
    private void GotoSkillUpgradeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.NavigateTo();
    }

    /// <summary>
    /// 跳往 坦克组装界面
    /// </summary>
    private void GotoTankZuJianWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.NavigateTo();
    }

    /// <summary>
    /// 跳往 领取每日补给
    /// </summary>
    private void GotoDaliyOilWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DailyOilWindowController.NavigateTo();
    }

    /// <summary>
    /// 跳往 兑换金币界面
    /// </summary>
    private void GotoExchangeCoinsWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ExchangeCoinController.NavigateTo();
    }

    /// <summary>
    /// 跳往 守护荣耀
    /// </summary>
    /// <param name="modeTemp">模式模板ID</param>
    /// <param name="playModeType">玩法类型</param>
    /// <param name="matchMode">匹配模式</param>
    private void GotoGuardGloryWindow(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        // The condition check reports back through a callback. If it passes, the room path runs;
        // otherwise the Guard Glory reset screen opens.
        GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.checkIsGetConditionToPlayGuardGlory(isGetCondition =>
	    {
            if (isGetCondition)
            {
                GotoTargetMode_Room(modeTemp, playModeType, matchMode);
                return;
            }
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuardGloryResetController.NavigateTo();
	    });
    }

    /// <summary>
    /// 跳往 鏖战模式界面
    /// </summary>
    private void GotoPVEZaoYu_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        GotoTargetMode_Room(modeTemp,playModeType, matchMode);
    }

    /// <summary>
    /// 跳往 夺旗访问
    /// </summary>
    private void GotoPVPGetFlag_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        GotoTartgetMode_Match(modeTemp, playModeType, matchMode);
    }

    /// <summary>
    /// 跳往 砂六访问
    /// </summary>
    private void GotoPVPShaLu_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        GotoTartgetMode_Match(modeTemp,playModeType,matchMode);
    }

    /// <summary>
    /// 跳往 天梯访问
    /// </summary>
    private void GotoPVPTianTi_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        GotoTartgetMode_Match(modeTemp, playModeType, matchMode);
    }
        
    /// <summary>
    /// 跳往 鏖战访问
    /// </summary>
    private void GotoPVPZaoYu_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        GotoTartgetMode_Match(modeTemp, playModeType, matchMode);
    }

    /// <summary>
    /// 跳往 修罗场访问
    /// </summary>
    private void GotoXLC_Match(int modeTemp, PlayModeType playModeType, MatchMode matchMode)
    {
        GotoTargetMode_Room(modeTemp, playModeType,matchMode);
    }

    /// <summary>
    /// 获取界面对应的匹配模式，游戏模式类型
    /// </summary>
    /// <param name="targetWindowID">WindowTypeId</param>
    public ModeInfo GetWindowModeType(int targetWindowID)
    {
        // These defaults are returned unchanged for an unknown window id and for any window type
        // without a case below.
        ModeInfo modeInfo = new ModeInfo();
        modeInfo.matchMode = MatchMode.None;
        modeInfo.playMode = PlayModeType.None;
        modeInfo.modeTemp = null;

        var windowType =
                GameSystem.Instance.ResourseManager.BaseData.t_window_type_templete_List.Find(
                    p => p.id == targetWindowID);
        if (windowType == null) return modeInfo;

        switch ((WindowType)windowType.window_type)
        {
            // These cases read the mode id fields, so editing the fields changes this mapping. For
            // non-Guard-Glory modes it does not change what RelateWindowByType uses.
            case WindowType.PVEGuardGlory_Room:
                modeInfo.matchMode = MatchMode.GuardGlory;
                modeInfo.playMode = PlayModeType.PVEPlayMode;
                modeInfo.modeTemp =
                    GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(
                        p => p.id == PVEGuardGloryModeID);
                break;
            case WindowType.PVEZaoYu_Match:
                modeInfo.matchMode = MatchMode.ZaoYuMatch;
                modeInfo.playMode = PlayModeType.PVEPlayMode;
                modeInfo.modeTemp =
                    GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(
                        p => p.id == PVEZaoYuModeID);
                break;
            case WindowType.PVPGetFlag_Match:
                modeInfo.matchMode = MatchMode.GetFlagMatch;
                modeInfo.playMode = PlayModeType.PVPPlayMode;
                modeInfo.modeTemp =
                    GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(
                        p => p.id == PVPGetFlagModeID);
                break;
            case WindowType.PVPShaLu_Match:
                modeInfo.matchMode = MatchMode.HunZhanMatch;
                modeInfo.playMode = PlayModeType.PVPPlayMode;
                modeInfo.modeTemp =
                    GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(
                        p => p.id == PVPShaLuModeID);
                break;
            case WindowType.PVPTianTi_Match:
                modeInfo.matchMode = MatchMode.TianTiMatch;
                modeInfo.playMode = PlayModeType.PVPPlayMode;
                modeInfo.modeTemp =
                    GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(
                        p => p.id == PVPTianTiModeID);
                break;
            case WindowType.PVPZaoYu_Match:
                modeInfo.matchMode = MatchMode.ZaoYuMatch;
                modeInfo.playMode = PlayModeType.PVPPlayMode;
                modeInfo.modeTemp =
                    GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(
                        p => p.id == PVPZaoYuModeID);
                break;
            // XLC and all screen-only types end here and return None, None and a null template.
            default:
                break;
        }
        return modeInfo;
    }
}

/// <summary>
/// Holds the match mode, play mode and play-mode template returned by GetWindowModeType. modeTemp
/// stays null when the window has no mode or no template matches.
/// </summary>
public class ModeInfo
{
    /// <summary>
    /// 匹配模式
    /// </summary>
    public MatchMode matchMode;

    /// <summary>
    /// 游戏玩法类型
    /// </summary>
    public PlayModeType playMode;

    /// <summary>
    /// 模式Id
    /// </summary>
    public t_playmodel_templete modeTemp;

}
