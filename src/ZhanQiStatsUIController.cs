/*
 * Flag-capture battle HUD built on BattleStatsUIBase. InitUI must run first: it binds the side and
 * center progress bars and reads the win threshold. SetDuoQiProgress applies server occupy updates
 * per team, with the local player's team on green and any other team on red. Between updates,
 * UpdateGameRemainTime extrapolates each active capture toward full at its reported success time.
 * The two "occupying" flags link these methods and the looping capture sound.
 */
using UnityEngine;

public class ZhanQiStatsUIController : BattleStatsUIBase
{
    private UILabel _lblModelTitle;
    private UIProgressBar _pbGreen;
    private UILabel _pbGreenValue;
    private UIProgressBar _pbRed;
    private UILabel _pbRedValue;

    private UIProgressBar _pbGreenCenter;
    private UIProgressBar _pbRedCenter;
    private UILabel _lblGreenCenterValue;
    private UILabel _lblRedCenterValue;

    private bool _isOccZhongYangBenFang = false;
    private bool _isOccZhongYangDiFang = false;
    /// <summary>
    /// Last server occupy progress per side, the numerator over _battleFlagWinMills.
    /// </summary>
    private int _benFangOccupyMills = 0;
    private int _diFangOccupyMills = 0;
    /// <summary>
    /// Local server-time moment each BeginOccupy arrived and the reported success time; together
    /// they span the interpolation window.
    /// </summary>
    private System.DateTime _benFangReceiveOccupyTime;
    private System.DateTime _dtBenFangOccupyEndTime;
    private System.DateTime _diFangReceiveOccupyTime;
    private System.DateTime _dtDiFangOccupyEndTime;
    private float _battleFlagWinMills = 0;

    /// <summary>
    /// Last shown whole percent per side; -1 never matches a real value, so the first tick always
    /// redraws.
    /// </summary>
    private double _benfangLastOccPercentTextValue = -1;
    private double _difangLastOccPercentTextValue = -1;

    private bool _isOccAudioPlaying = false;
    private AudioSource _OccupationAudio;

    public override void InitUI()
    {
        base.InitUI();
        _lblModelTitle = transform.Find("LblModelTitle").GetComponent<UILabel>();
        LblCountdown = transform.Find("LblCountdown").GetComponent<UILabel>();
        _pbGreen = transform.Find("Green/Progress").GetComponent<UIProgressBar>();
        _pbGreenValue = _pbGreen.transform.Find("value").GetComponent<UILabel>();
        _pbRed = transform.Find("Red/Progress").GetComponent<UIProgressBar>();
        _pbRedValue = _pbRed.transform.Find("value").GetComponent<UILabel>();

        _pbGreenCenter = transform.Find("GreenCenter/Progress").GetComponent<UIProgressBar>();
        _lblGreenCenterValue = _pbGreenCenter.transform.Find("value").GetComponent<UILabel>(); ;
        _pbRedCenter = transform.Find("RedCenter/Progress").GetComponent<UIProgressBar>();
        _lblRedCenterValue = _pbRedCenter.transform.Find("value").GetComponent<UILabel>();

        _pbGreenCenter.gameObject.SetActive(false);
        _pbRedCenter.gameObject.SetActive(false);

        SpBattleEndTip = transform.Find("Bg/SpriteBattleEndWarning").GetComponent<UISprite>();
        SpBattleEndTip.gameObject.SetActive(false);

        // Progress needed to win the flag, used as the denominator for every ratio.
        _battleFlagWinMills = GameSystem.Instance.ResourseManager.GetGameParamIntValue("battle_flag_win");

        _lblModelTitle.text = "Mode_ZhanQi".Translate();
        _pbGreen.value = 0f;
        _pbRed.value = 0f;
        _pbGreenValue.text = "0%";
        _pbRedValue.text = "0%";

        _pbGreenCenter.value = 0f;
        _pbRedCenter.value = 0f;
    }

    /// <summary>
    /// Only BeginOccupy, PauseOccupy and OccupySuccess change anything; a later entry in the list
    /// for the same side overwrites earlier ones.
    /// </summary>
    public override void SetDuoQiProgress(System.Collections.Generic.List<OccupyInfo> list)
    {
        foreach( var info in list)
        {
            bool isBenFang = GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.TeamID == info.TeamID;
            if(isBenFang)
            {
                if(info.State == OccupyState.BeginOccupy)
                {
                    _pbGreenCenter.gameObject.SetActive(true);

                    _dtBenFangOccupyEndTime = info.OccupySucessTime;
                    _benFangOccupyMills = info.OccupyProgress;
                    // Raises anything below 1 to 1, so zero or negative progress shows a sliver:
                    // Clamp(0, 1, 0) gives 1.
                    _benFangOccupyMills = Mathf.Clamp(_benFangOccupyMills, 1, _benFangOccupyMills);
                    // For example, progress 3000 against a threshold of 10000 gives 0.3 and the
                    // text "30%".
                    float ratio = (float)_benFangOccupyMills / (float)_battleFlagWinMills;
                    _pbGreen.value = ratio;
                    _pbGreenValue.text = ((int)(ratio * 100)) + "%";

                    _pbGreenCenter.value = ratio;
                    _lblGreenCenterValue.text = "WoFangZhanLing".Translate() + ":" + (int)(ratio * 100) + "%";
                    _isOccZhongYangBenFang = true;
                    // Anchors extrapolation at the local estimate of server time when this update
                    // arrived.
                    _benFangReceiveOccupyTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                }
                else if(info.State == OccupyState.PauseOccupy)
                {
                    // A pause stops extrapolation and hides the center bar, but the side bar keeps
                    // its last value.
                    _isOccZhongYangBenFang = false;
                    _pbGreenCenter.gameObject.SetActive(false);
                }
                else if(info.State == OccupyState.OccupySuccess)
                {
                    _isOccZhongYangBenFang = false;
                    _pbGreen.value = 1f;
                    _pbGreenValue.text = "100%";

                    _pbGreenCenter.gameObject.SetActive(false);
                }
            }
            else
            {
                if (info.State == OccupyState.BeginOccupy)
                {
                    _pbRedCenter.gameObject.SetActive(true);

                    _dtDiFangOccupyEndTime = info.OccupySucessTime;
                    _diFangOccupyMills = info.OccupyProgress;
                    _diFangOccupyMills = Mathf.Clamp(_diFangOccupyMills, 1, _diFangOccupyMills);
                    float ratio = (float)_diFangOccupyMills / (float)_battleFlagWinMills;
                    _pbRed.value = ratio;
                    _pbRedValue.text = ((int)(ratio * 100)) + "%";

                    _pbRedCenter.value = ratio;
                    _lblRedCenterValue.text = "DiFangZhanLing".Translate() + ":" + (int)(ratio * 100) + "%";
                    _isOccZhongYangDiFang = true;
                    _diFangReceiveOccupyTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                }
                else if (info.State == OccupyState.PauseOccupy)
                {
                    _isOccZhongYangDiFang = false;
                    _pbRedCenter.gameObject.SetActive(false);
                }
                else if (info.State == OccupyState.OccupySuccess)
                {
                    _isOccZhongYangDiFang = false;
                    _pbRed.value = 1f;
                    _pbRedValue.text = "100%";

                    _pbRedCenter.gameObject.SetActive(false);
                }
            }
        }

        // Sound plays while either side is capturing and stops once neither is.
        if(_isOccZhongYangBenFang || _isOccZhongYangDiFang)
        {
            playOccupyAudio();
        }
        else
        {
            StopOccupyAudio();
        }
    }

    

    /// <summary>
    /// Moves each active side linearly from its last server ratio to 1 over the window between
    /// receipt and success time. For a ratio of 0.3 and a 7000 ms window with 3500 ms elapsed: 0.3
    /// + 0.5 * 0.7 = 0.65, shown as 65%. Results past the end time clamp to 100%.
    /// </summary>
    public override void UpdateGameRemainTime()
    {
        base.UpdateGameRemainTime();
        if(_isOccZhongYangBenFang)
        {
            float curRatio = (float)_benFangOccupyMills / (float)_battleFlagWinMills;
            double elapsedTime = (GameSystem.Instance.SyncTimeManager.ServerTimeNow - _benFangReceiveOccupyTime).TotalMilliseconds;
            double totalTime = (_dtBenFangOccupyEndTime - _benFangReceiveOccupyTime).TotalMilliseconds;
            double curValue = curRatio + (elapsedTime / totalTime) * (1 - curRatio);
            curValue = clamp(curValue, 0.0, 1.0);
            float curValueFloat = (float)curValue;
            double showText = curValue * 100;
            showText = (int)clamp(showText, 0.0, 100.0);
            // Widgets are redrawn only when the whole percent changes, not on every tick.
            if (_benfangLastOccPercentTextValue != showText)
            {
                _pbGreenCenter.value = curValueFloat;
                _pbGreen.value = curValueFloat;
                _pbGreenValue.text = showText + "%";
                _lblGreenCenterValue.text = "WoFangZhanLing".Translate() + ":" + showText + "%";
                _benfangLastOccPercentTextValue = showText;
            }
        }

        if (_isOccZhongYangDiFang)
        {
            float curRatio = (float)_diFangOccupyMills / (float)_battleFlagWinMills;
            double elapsedTime = (GameSystem.Instance.SyncTimeManager.ServerTimeNow - _diFangReceiveOccupyTime).TotalMilliseconds;
            double totalTime = (_dtDiFangOccupyEndTime - _diFangReceiveOccupyTime).TotalMilliseconds;
            double curValue = curRatio + (elapsedTime / totalTime) * (1 - curRatio);
            curValue = clamp(curValue, 0.0, 1.0);
            float curValueFloat = (float)curValue;
            double showText = curValue * 100;
            showText = (int)clamp(showText, 0.0, 100.0);
            if (_difangLastOccPercentTextValue != showText)
            {
                _pbRed.value = curValueFloat;
                _pbRedCenter.value = curValueFloat;
                _pbRedValue.text = showText + "%";
                _lblRedCenterValue.text = "DiFangZhanLing".Translate() + ":" + showText + "%";
                _difangLastOccPercentTextValue = showText;
            }
        }
        
    }

    /// <summary>
    /// NaN fails both comparisons and is returned unchanged.
    /// </summary>
    private double clamp(double value, double min, double max)
    {
        double ret = value;
        if(value < min)
        {
            ret = min;
        }
        if (value > max)
        {
            ret = max;
        }
        return ret;
    }

    /// <summary>
    /// Does nothing unless SoundValue is exactly 1. The playing flag blocks repeat requests across
    /// updates, and the callback keeps the source only if a capture is still running when it
    /// arrives.
    /// </summary>
    private void playOccupyAudio()
    {
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.SoundValue != 1)
        {
            return;
        }
        if(!_isOccAudioPlaying)
        {
            if (_isOccZhongYangBenFang || _isOccZhongYangDiFang)
            {
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.OccupationFlag, null, Vector3.zero, true,(AudioSource audioSrc) =>
                {  
                    if (_isOccZhongYangBenFang || _isOccZhongYangDiFang)
                    {
                        _isOccAudioPlaying = true;
                        _OccupationAudio = audioSrc;
                    } 
                });
            }
        }
    }

    /// <summary>
    /// Mutes the stored source instead of stopping it and clears the flag so the next capture
    /// requests a new source. With SoundValue not 1 it returns early and the flag stays as it was.
    /// </summary>
    public void StopOccupyAudio()
    {
        if(GameSystem.Instance.UserSettingManager.UserSettingInfo.SoundValue != 1)
        {
            return;
        }
        _isOccAudioPlaying = false;
        if(_OccupationAudio && _OccupationAudio.gameObject)
        {
            _OccupationAudio.mute = true;
        }
    }
}
