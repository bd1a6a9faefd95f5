/*
 * Shows or hides lobby menu entries according to the player's progress. InitUI must run first,
 * since it finds and caches the entries by path under the parent transform, and
 * CheckModuleIsUnLockAndUpdateUI then uses those cached fields. Most unlock checks compare the
 * player's joined-battle count against a named game parameter. Tech and match mode ask player info
 * objects instead, and match mode is disabled with a tip rather than hidden.
 */
using UnityEngine;

public class ModuleUnLockController : MonoBehaviour
{
    private Transform _transTankPart;
    private Transform _transTankSkill;
    private Transform _transTankChipSystem;
    private Transform _transTankTech;
    private Transform _transTankProp;

    //matchmode controll
    private UIButton _BtnMatchMode;
    private UILabel _lblMatchModeTips;


    //chipStore showcontrol
    private Transform _transChipStore;

    /// <summary>
    /// Every path must exist under the parent; Transform.Find returns null for a missing path, and
    /// the chained GetComponent on the match button would then throw.
    /// </summary>
    public void InitUI()
    {
        _transTankPart = transform.parent.Find("LeftMenu/Grid/BtnPartUpgrade");
        _transTankSkill = transform.parent.Find("LeftMenu/Grid/BtnSkillUpgrade");
        _transTankChipSystem = transform.parent.Find("LeftMenu/Grid/BtnChipSystem");
        _transTankTech = transform.parent.Find("kejiToolBar");
        _transTankProp = transform.parent.Find("PropContainerBTN");

        //matchmake
        _BtnMatchMode = transform.parent.Find("bottemRightBar/MatchMenu/BtnSelectMode").GetComponent<UIButton>();
        // The label sits under TipBG, and the update toggles that parent so the background and
        // text show or hide together.
        _lblMatchModeTips = _BtnMatchMode.transform.Find("TipBG/Label").GetComponent<UILabel>();

        //chipstore
        _transChipStore = transform.parent.Find("HuoDongMenu/GridUp/BtnChipBuy");
    }

    public bool IsUnLockTankPart()
    {
        // With >=, a parameter of 3 unlocks once JoinBattleCount reaches 3, and a parameter of 0
        // unlocks from the start.
        return GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.JoinBattleCount >= GameSystem.Instance.ResourseManager.GetGameParamIntValue("detail_open_battle_times");
    }

    public bool IsUnLockTankSkill()
    {
        return GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.JoinBattleCount >= GameSystem.Instance.ResourseManager.GetGameParamIntValue("skill_open_battle_times");
    }

    public bool IsUnLockTankChipSystem()
    {
        return GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.JoinBattleCount >= GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_lottery_open_battle_times");
    }

    public bool IsUnLockTankTech()
    {
        return GameSystem.Instance.PlayerInfo.TechDataInfo.isUnlockTech();
    }

    public bool IsUnLockTankProp()
    {
        return GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.JoinBattleCount >= GameSystem.Instance.ResourseManager.GetGameParamIntValue("item_open_battle_times");
    }

    public bool IsUnLockMatchMode()
    {
        return GameSystem.Instance.PlayerInfo.PlayerModeInfo.IsSelectModeOpen();
    }

    public bool IsUnLockChipStore()
    {
        return GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.JoinBattleCount >= GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_open_battle_times");
    }

    /// <summary>
    /// Safe to call repeatedly, because each entry's visibility is set from a fresh check every
    /// time.
    /// </summary>
    public void CheckModuleIsUnLockAndUpdateUI()
    {
        _transTankPart.gameObject.SetActive(IsUnLockTankPart());
        _transTankSkill.gameObject.SetActive(IsUnLockTankSkill());
        _transTankChipSystem.gameObject.SetActive(IsUnLockTankChipSystem());
        bool tankTech = IsUnLockTankTech();
        _transTankTech.gameObject.SetActive(tankTech);
        //update techinfo
        if (tankTech)
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.updateTechCellsInfo();

        _transTankProp.gameObject.SetActive(IsUnLockTankProp());

        _transChipStore.gameObject.SetActive(IsUnLockChipStore());

        bool matchModeUnLocked = IsUnLockMatchMode();
        // The button stays visible but disabled, so the tip next to it can explain the lock.
        if (!matchModeUnLocked)
        {
            _BtnMatchMode.isEnabled = false;
            _lblMatchModeTips.transform.parent.gameObject.SetActive(true);
            // The shown count is battle_protect_times minus WinCount; for example, 5 and 2 give 3.
            _lblMatchModeTips.text = string.Format("胜利{0}场后开启", GameSystem.Instance.ResourseManager.GetGameParamIntValue("battle_protect_times") - GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.WinCount);
        }
        else
        {
            _BtnMatchMode.isEnabled = true;
            _lblMatchModeTips.transform.parent.gameObject.SetActive(false);
        }
    }
}
