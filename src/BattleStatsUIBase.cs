/*
 * Drives a battle countdown from Unity's per-frame Update. Each frame it compares the synced
 * server time with the level's end time. When the whole-second count changes, it rewrites the
 * countdown label and checks for the last ten seconds. Subclasses bind LblCountdown and
 * SpBattleEndTip in InitUI and override whichever empty per-mode hooks they need.
 */
using System;
using UnityEngine;

public class BattleStatsUIBase : MonoBehaviour
{
    protected UISprite SpBattleEndTip;
    protected UILabel LblCountdown;
    private bool _isPlayingGameEndSound;
    /// <summary>
    /// Remaining time seen at the last label refresh. Only the whole-second part is compared, so
    /// the label and the end check run about once per second rather than every frame.
    /// </summary>
    protected TimeSpan _lastRemainTime = TimeSpan.MaxValue;

    /// <summary>
    /// 设置倒计时文本
    /// </summary>
    public virtual void SetCountdown(string time)
    {
        LblCountdown.text = time;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public virtual void InitUI()
    {
    }

    /// <summary>
    /// 设置双方击杀数量数字（杀戮战场用）
    /// </summary>
    public virtual void SetKillCount(int ourKillCount, int otherKillcount)
    {
    }

    /// <summary>
    /// 设置排名或击杀数（混战模式用）
    /// </summary>
    public virtual void SetRankOrKillNum(int rank, int killNum)
    {
    }

    /// <summary>
    /// 更新天梯赛玩家生命状态（终极PK用）
    /// </summary>
    public virtual void UpdateTiantiUserLifeInfo(System.Collections.Generic.List<DataItem<byte, byte, int>> tiantiUserLifeInfoList)
    {
    }

    /// <summary>
    /// 设置占领队长（争旗模式用）
    /// </summary>
    public virtual void SetDuoQiProgress(System.Collections.Generic.List<OccupyInfo> list)
    {
    }

    public virtual void UpdateGameRemainTime()
    {
        // Once server time passes the end time nothing more is updated, so the label keeps its
        // last value.
        if (GameSystem.Instance.CurGameLevelInfo.TimeTimeUp >= GameSystem.Instance.SyncTimeManager.ServerTimeNow) //verify负数
        {
            TimeSpan remainTime = GameSystem.Instance.CurGameLevelInfo.TimeTimeUp - GameSystem.Instance.SyncTimeManager.ServerTimeNow;
            if ((int)_lastRemainTime.TotalSeconds != (int)remainTime.TotalSeconds)
            {
                updateGameRemianTimeText(remainTime);
                checkGameEnd(remainTime.TotalSeconds);

                _lastRemainTime = remainTime;
            }
        }
    }

    private void updateGameRemianTimeText(TimeSpan remainTime)
    {
        // Uses only the Minutes and Seconds components, so 125.7 s shows "02:05" and any hours
        // part is dropped.
        string strTime = remainTime.Minutes.ToString("D2") + ":" + remainTime.Seconds.ToString("D2");

        SetCountdown(strTime);
    }

    private void checkGameEnd(double remainSecconds)
    {
        // Fires once per instance when 10 s or less remain, unless the level ends by
        // BattleFinishedQuit. For example, 9.6 s remaining plays the sound and shows the tip if
        // one is bound.
        if (GameSystem.Instance.CurGameLevelInfo.BattleOverMode != ScApplyExitGame.GameExitMode.BattleFinishedQuit && remainSecconds <= 10 && !_isPlayingGameEndSound)
        {
            _isPlayingGameEndSound = true;

            GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.EndBattle, null, Vector3.zero, null);

            if (SpBattleEndTip != null)
            {
                SpBattleEndTip.gameObject.SetActive(true);
            }
        }
    }

    void Update()
    {
        UpdateGameRemainTime();
    }
}
