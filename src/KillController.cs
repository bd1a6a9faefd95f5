/*
 * Shows in-battle kill notices one at a time from a FIFO list. ShowKillInfo appends a
 * killer/victim pair and calls beginShowKill, which starts the showKill coroutine for the list
 * head only in battle and only when no entry is flagged IsShowing. showKill fills either the
 * player-versus-player panel or, in GuardGlory mode when the victim is the defense base, the
 * base-destroyed panel. It then waits 3 seconds, removes the entry, hides the widget, and after
 * 0.3 more seconds calls beginShowKill again to chain the next notice. Init must run first because
 * it resolves every child label and the effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中玩家击杀提示
/// </summary>
public class KillController : MonoBehaviour
{
    //显示玩家击杀玩家类型
    private Transform _transPlayerKillPlayer;
    private Transform _transPlayerBeKilled;

    private UILabel _lblLeftName;
    private UILabel _lblLeftPlatformName;
    private UILabel _lblRightName;
    private UILabel _lblRightPlatformName;

    private UILabel _lblPlayerBeKilled;

    /// <summary>
    /// FIFO queue of pending notices. The head is shown first, and a notice stays in the list
    /// while it is displaying and is removed once its display time ends.
    /// </summary>
    private List<KillItemInfo> _listKillModel;
    /// <summary>
    /// Created lazily on first access, so ShowKillInfo works even before anything else has touched
    /// the list.
    /// </summary>
    public List<KillItemInfo> ListKillModel
    {
        get
        {
            if (_listKillModel == null)
            {
                _listKillModel = new List<KillItemInfo>();
            }

            return _listKillModel;
        }
    }

    /// <summary>
    /// Hides the whole widget and both sub-panels and clears the name labels, so nothing is visible
    /// until the first notice starts; the child paths are fixed and the components found here are
    /// cached for every later call.
    /// </summary>
    public void Init()
    {
        gameObject.SetActive(false);
        _effc = transform.Find("Icon/jianglitexiao").GetComponent<EffectController>();
        _transPlayerKillPlayer = transform.Find("PlayerKillPlayerTips");
        _transPlayerBeKilled = transform.Find("PlayerBeKilled");

        _transPlayerKillPlayer.gameObject.SetActive(false);
        _transPlayerBeKilled.gameObject.SetActive(false);

        _lblRightName = _transPlayerKillPlayer.Find("Right/LabelNameRight").GetComponent<UILabel>();
        _lblRightPlatformName = _transPlayerKillPlayer.Find("Right/LabelPlatform").GetComponent<UILabel>();
        _lblLeftName = _transPlayerKillPlayer.Find("Left/LabelNameLeft").GetComponent<UILabel>();
        _lblLeftPlatformName = _transPlayerKillPlayer.Find("Left/LabelPlatform").GetComponent<UILabel>();

        _lblPlayerBeKilled = _transPlayerBeKilled.Find("SpriteJiHui").GetComponent<UILabel>();

        _lblLeftName.text = string.Empty;
        _lblLeftPlatformName.text = string.Empty;
        _lblRightName.text = string.Empty;
        _lblRightPlatformName.text = string.Empty;
    }

    //控制界面显示，3秒后关闭连续显示动作
    public void ShowKillInfo(long killerUID, long deathUserID)
    {
        // The notice is only queued here; whether it shows now depends on beginShowKill finding no
        // entry already displaying.
        ListKillModel.Add(new KillItemInfo() { KillerUID = killerUID, DeathUId = deathUserID });
        beginShowKill();
    }

    private void beginShowKill()
    {
        // Outside battle nothing starts, and queued entries stay in the list until a later
        // ShowKillInfo or chained beginShowKill call runs during battle.
        if(GameSystem.Instance.CurrentGameState != GameState.Battle)
        {
            return;
        }
        //判断当前是否有动画正在播放
        KillItemInfo curKillModel = ListKillModel.Find(p => p.IsShowing);

        //如果没有动画播放则继续开始播放
        if (curKillModel == null && ListKillModel.Count > 0)
        {
            //拿到击杀model
            curKillModel = ListKillModel[0];

            if (curKillModel != null)
            {
                gameObject.SetActive(true);
                // The coroutine runs on GameBaseController rather than on this component, because
                // Unity stops a MonoBehaviour's coroutines when its GameObject is deactivated, and
                // this object hides itself between notices.
                GameSystem.Instance.GameBaseController.StartCoroutine(showKill(curKillModel));
            }
        }
    }

    /// <summary>
    /// 显示界面协程
    /// </summary>
    private IEnumerator showKill(KillItemInfo model)
    {
        // Set before any wait so a beginShowKill call arriving during the display sees this entry
        // as busy and does not start a second coroutine.
        model.IsShowing = true;
        //拿到击杀者的模型
        FighterStatus fighterKiller = GameSystem.Instance.CurGameLevelInfo.GetFighter(model.KillerUID);
        //拿到死亡者的模型
        FighterStatus fighterDeath = GameSystem.Instance.CurGameLevelInfo.GetFighter(model.DeathUId);

        if (fighterKiller != null && fighterDeath != null)
        {
            //是否是防守基地被摧毁
            bool isDefenseBaseBeKilled = false;

            // The victim counts as the defense base only in GuardGlory mode, when a defense base
            // controller exists and its UserID equals the victim's.
            if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory && GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController && GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController.UserID == fighterDeath.UserID)
            {
                isDefenseBaseBeKilled = true;
            }

            if (isDefenseBaseBeKilled)
            {
                _transPlayerBeKilled.gameObject.SetActive(true);
                _transPlayerKillPlayer.gameObject.SetActive(false);

                _lblPlayerBeKilled.text = Extensions.Translate("BaseDestroyed");
            }
            else
            {
                _transPlayerBeKilled.gameObject.SetActive(false);
                _transPlayerKillPlayer.gameObject.SetActive(true);

                //初始化名字
                _lblLeftName.text = fighterKiller.GetUserNickName();
                _lblRightName.text = fighterDeath.GetUserNickName();
                // Both sides default to red; the checks below switch a side to green when it is
                // the local player or on the local player's team.
                _lblLeftName.color = Color.red;
                _lblRightName.color = Color.red;

                // 平台名称
                _lblRightPlatformName.text = fighterDeath.PlatformName;
                _lblRightPlatformName.color = Color.red;
                SetPlatformVisualble(_lblRightPlatformName.gameObject, fighterDeath);
                _lblLeftPlatformName.text = fighterKiller.PlatformName;
                _lblLeftPlatformName.color = Color.red;
                SetPlatformVisualble(_lblLeftPlatformName.gameObject, fighterKiller);

                //取得我所在的玩家队伍   
                byte myUserTeam = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID).UserTeam;
                //取得击杀者队伍
                byte killUserTeam = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == model.KillerUID).UserTeam;
                //取得死亡者队伍
                byte deathUserTeam = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == model.DeathUId).UserTeam;
                //判断是否是自己杀的人
                if (model.KillerUID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID || myUserTeam == killUserTeam)
                {
                    _lblLeftName.color = Color.green;
                    _lblLeftPlatformName.color = Color.green;
                    // The reward effect plays only when the local player is the killer, not for a
                    // teammate's kill.
                    if (model.KillerUID == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID)
                    {
                        _effc.Play();
                    }

                }
                //判断是否是自己被杀了
                if (model.DeathUId == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID || myUserTeam == deathUserTeam)
                {
                    // Example: the local player is on team 1 and an enemy on team 2 kills a team-1
                    // teammate. The left name stays red and the right name turns green.
                    _lblRightName.color = Color.green;
                    _lblRightPlatformName.color = Color.green;
                }
            }
            //等待一定时间
            yield return new WaitForSeconds(3);
            //结束当前击杀model
            ListKillModel.Remove(model);
        }
        else
        {
            // When either fighter is missing, the entry is removed at once. The yield break then
            // skips the hide step and the chained beginShowKill, so further queued notices wait
            // for the next ShowKillInfo.
            ListKillModel.Remove(model);

            if (fighterKiller == null)
            {
                Logger.LogError("没找到击杀者：" + model.KillerUID);
                yield break;
            }

            if (fighterDeath == null)
            {
                Logger.LogError("没找到死亡者：" + model.DeathUId);
                yield break;
            }
        }
        // Cleanup only happens if still in battle; otherwise the labels and widget are left as
        // they are.
        if (GameSystem.Instance.CurrentGameState == GameState.Battle)
        {
            //清除界面上的名字信息
            _lblLeftName.text = string.Empty;
            _lblRightName.text = string.Empty;
            _lblLeftPlatformName.text = string.Empty;
            _lblRightPlatformName.text = string.Empty;

            _lblPlayerBeKilled.text = string.Empty;

            //关闭控件
            gameObject.SetActive(false);
        }
        //强制延时0.3秒方便星星特效播放
        yield return new WaitForSeconds(0.3f);

        //继续检测是否还有动画显示，如果有则继续播放
        beginShowKill();
    }

    /// <summary>
    /// A platform label is shown only when the local player's own match entry has
    /// IsShowPlatformName equal to 1 and the fighter being labelled is PlayerType.Actor. The
    /// setting is read from the current player's entry, not from the fighter's.
    /// </summary>
    private void SetPlatformVisualble(GameObject platformName, FighterStatus playerStatus)
    {
        TeamMatchedUserItem player = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserID);
        if (player.IsShowPlatformName == 1 && playerStatus.PlayerType == PlayerType.Actor)
        {
            platformName.SetActive(true);
        }
        else
        {            
            platformName.SetActive(false);
        }
    }

    /// <summary>
    /// Hides the widget only; queued entries and a coroutine already running on GameBaseController
    /// are not touched.
    /// </summary>
    public void CloseWindow()
    {
        this.transform.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reward effect under "Icon", resolved in Init and played only for the local player's own
    /// kills.
    /// </summary>
    private EffectController _effc;
}

//击杀信息model
public class KillItemInfo
{
    //击杀者
    public long KillerUID;
    //死亡者
    public long DeathUId;
    //当前是否在显示
    public bool IsShowing;
}
