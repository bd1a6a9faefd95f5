/*
 * Shows the guard-glory panel: base health bar, current over total health, the inherited countdown
 * and the attack wave progress. When the base is hit, PushMessageBasementAttacked lights the
 * base's minimap marker for a window that each further hit extends. It also shows a warning
 * message at most once per 20 seconds. Two coroutines keep that timing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// 守护荣耀面板控制器
/// </summary>
public class DefendGloryStatsUIController : BattleStatsUIBase
{
    private UILabel _lblBasementName;//基地名字
    private UIProgressBar _prgBaseHealthBar;//基地血量进度条 
    private UILabel _lblEndRemainTime;//基地倒计时 
    private UILabel _lblBasementCurHealth;//基地剩余血量
    private UILabel _lblBasementTotalHealth;//基地总血量
    private UILabel _lblDefendGloryLevelProgress;//等级描述（进度）

    private float _curLevelTime;//当前协程等待时间

    private bool _isShowDefenseBaseHitCommand;//提示防御建筑被打是否已经提示玩家
    /// <summary>
    /// The minimap highlight ends once the polling coroutine sees DateTime.Now pass this value.
    /// </summary>
    private DateTime _defenseHitCommandEndTime = DateTime.Now;//防御建筑被打的提示结束时间

    /// <summary>
    /// Cleared when the warning is shown and set again 20 seconds later by
    /// ChangeAttackedMessageState.
    /// </summary>
    private bool showBasementAttackMessage = true;

    public override void InitUI()
    {
        _lblBasementName = transform.Find("BaseHealthBar/LblBaseName").GetComponent<UILabel>();
        _prgBaseHealthBar = transform.Find("BaseHealthBar/Progress").GetComponent<UIProgressBar>();
        _lblEndRemainTime = transform.Find("BaseHealthBar/LblTime").GetComponent<UILabel>();
        _lblBasementCurHealth = transform.Find("BaseHealthBar/Progress/LblCurHealth").GetComponent<UILabel>();
        _lblBasementTotalHealth = transform.Find("BaseHealthBar/Progress/LblTotalHealth").GetComponent<UILabel>();
        // The base class writes its countdown to the health bar's time label. SpBattleEndTip is
        // left unset here, so the last-ten-seconds check plays the sound but shows no tip.
        LblCountdown = _lblEndRemainTime;

        _lblDefendGloryLevelProgress = transform.Find("LblLevelProgress").GetComponent<UILabel>();
        _lblDefendGloryLevelProgress.gameObject.SetActive(true);

        _lblBasementName.text = "BasementName".Translate();
        _lblDefendGloryLevelProgress.text = "CurrentMonsterAttackIndex".Translate();

        base.InitUI();
    }

    /// <param name="basementHealth">基地当前血量</param>
    /// <param name="basementOrginHealth">基地初始血量 包活怪物尸体</param>
    public void SetBasementHealthProgress(float basementHealth, float basementOrginHealth)
    {
        // Values are truncated to whole numbers: 750.9 of 1000 shows "750" and "/1000" with the
        // bar at 0.7509. A total of zero or less still updates the labels but leaves the bar as it
        // was.
        _lblBasementCurHealth.text = ((int)(basementHealth)).ToString();
        _lblBasementTotalHealth.text = string.Format("/{0}", ((int)(basementOrginHealth)).ToString());

        if (basementOrginHealth > 0)
        {
            _prgBaseHealthBar.value = basementHealth / basementOrginHealth;
        }
        
    }

    public void PushMessageBasementAttacked()
    {
        // Each hit moves the end two seconds ahead, so steady hits keep the running highlight
        // alive rather than starting another.
        _defenseHitCommandEndTime = System.DateTime.Now.AddSeconds(2);//防御建筑被打 着重提示，2秒后取消提示
        if (!_isShowDefenseBaseHitCommand)//如果已经开启小地图指示协程，则延长该协程执行时间
        {
            StartCoroutine(showDefenseBaseHitCommand());
        }

        if (showBasementAttackMessage)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage1("Label_BasementAttackedTips".Translate(), 2f);//家园即将沦陷，请立刻保护核心塔
            showBasementAttackMessage = false;

            StartCoroutine(ChangeAttackedMessageState());
        }
    }

    private IEnumerator showDefenseBaseHitCommand()
    {
        // After the frame ends, the marker is switched on and the flag is set. The loop then
        // checks every 0.2 s, so the highlight goes off up to 0.2 s after the end time.
        yield return new WaitForEndOfFrame();
        //加入提示核心塔被打的提示
        long defenseBaseUID = GameSystem.Instance.CurGameLevelInfo.BattleController.DefenseBaseBattleController.UserID;
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.ShowPartnerCommandMsg(defenseBaseUID, true);
        _isShowDefenseBaseHitCommand = true;
        
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (System.DateTime.Now > _defenseHitCommandEndTime)
            {
                _isShowDefenseBaseHitCommand = false;
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.ShowPartnerCommandMsg(defenseBaseUID, false);
                break;
            }
        }
    }

    private IEnumerator ChangeAttackedMessageState()
    {
        yield return new WaitForSeconds(20f);
        showBasementAttackMessage = true;
    }

    public void SetMonsterCurIndex(int monsterCurIndex, int monsterCount)
    {
        // The translated text is used as a format string, with the current wave index and the wave
        // count as its two arguments.
        _lblDefendGloryLevelProgress.text = string.Format("CurrentMonsterAttackIndex".Translate(), monsterCurIndex, monsterCount);//当前怪物进攻波数
    }
}
