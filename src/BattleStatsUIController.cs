/*
 * Picks the stats panel for the current match mode. InitUI hides all six mode child objects, adds
 * the matching BattleStatsUIBase subclass to one of them, initialises it and shows it.
 * SetKillNumber later forwards kill numbers to that panel for the two modes that display them.
 * StatsUIController exposes the chosen panel, or null when the mode has none.
 */
using UnityEngine;

public class BattleStatsUIController : MonoBehaviour
{
    private Transform _tfShaLu;
    private Transform _tfHunZhan;
    private Transform _tfTianTi;
    private Transform _tfGuide;
    private Transform _tfZhanQi;
    private Transform _tfDefendGlory;//守护荣耀模式UI

    private BattleStatsUIBase _statsUIController;//当前状态面板控制组件

    public BattleStatsUIBase StatsUIController
    {
        get { return _statsUIController; }
    }


    //初始化不同背景墙UI
    public void InitUI()
    {
        // Each of the six named children must exist, because Find returns null for a missing child
        // and the SetActive call would then throw.
        _tfShaLu = transform.Find("ShaLu");
        _tfShaLu.gameObject.SetActive(false);

        _tfHunZhan = transform.Find("HunZhan");
        _tfHunZhan.gameObject.SetActive(false);

        _tfTianTi = transform.Find("TianTi");
        _tfTianTi.gameObject.SetActive(false);

        _tfGuide = transform.Find("Guide");
        _tfGuide.gameObject.SetActive(false);

        _tfZhanQi = transform.Find("ZhanQi");
        _tfZhanQi.gameObject.SetActive(false);

        _tfDefendGlory = transform.Find("DefendGlory");
        _tfDefendGlory.gameObject.SetActive(false);

        // A mode with no case leaves _statsUIController null and shows no panel. Each call adds a
        // new component rather than reusing an earlier one.
        switch (GameSystem.Instance.CurGameLevelInfo.MatchMode)
        {
            case MatchMode.GetFlagMatch:
                _statsUIController = _tfZhanQi.gameObject.AddComponent<ZhanQiStatsUIController>();
                break;

            case MatchMode.ZaoYuMatch:
                _statsUIController = _tfShaLu.gameObject.AddComponent<ShaLuStatsUIController>();
                break;

            case MatchMode.HunZhanMatch:
                _statsUIController = _tfHunZhan.gameObject.AddComponent<HunZhanStatsUIController>();
                break;

            case MatchMode.TianTiMatch:
                _statsUIController = _tfTianTi.gameObject.AddComponent<TiantiStatsUIController>();
                break;

            case MatchMode.VirtualNewMatch:
                _statsUIController = _tfGuide.gameObject.AddComponent<GuidestatsUIController>();
                break;
            case MatchMode.GuardGlory:
                _statsUIController = _tfDefendGlory.gameObject.AddComponent<DefendGloryStatsUIController>();
                break;
            default:
                break;
        }

        if(_statsUIController)
        {
            // InitUI runs before activation, so the panel's labels are bound before its Update
            // starts reading LblCountdown.
            _statsUIController.InitUI();
            _statsUIController.gameObject.SetActive(true);
        }
    }

    public void SetKillNumber(int ownKillCount, int otherKillCount)
    {
        // For HunZhan the first value goes to the rank label and the second to the kill label, and
        // other modes ignore the call. InitUI must have created the panel first.
        switch (GameSystem.Instance.CurGameLevelInfo.MatchMode)
        {
            case MatchMode.HunZhanMatch:
                _statsUIController.SetRankOrKillNum(ownKillCount, otherKillCount);
                break;

            case MatchMode.ZaoYuMatch:
                _statsUIController.SetKillCount(ownKillCount, otherKillCount);
                break;
            default:
                break;
        }
    }
}
