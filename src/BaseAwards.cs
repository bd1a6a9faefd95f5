/*
 * Shared base for the end-of-battle awards windows. It finds the per-mode sub-windows and the top
 * and bottom bars under its own transform, fills single reward items, and loads the result
 * artwork. A subclass calls InitUI first, which caches the transforms the other methods use. It
 * then sets _battleResult before LoadBattleResultRes, so the two resource-name getters pick the
 * matching title and background. The reward-item fillers read one entry of an ScBattleAwards list
 * by index, and each texture load finishes later in a callback that assigns the texture and then
 * releases the bundle.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Net.Model;

public class BaseAwards : MonoBehaviour
{

    /// <summary>
    /// 天梯。
    /// </summary>
    protected Transform _windowTianti;

    /// <summary>
    /// 自由混战
    /// </summary>
    protected Transform _windowZiYouHunZhan;
    /// <summary>
    /// 夺旗
    /// </summary>
    protected Transform _windowDuoQi;
    /// <summary>
    /// 杀戮
    /// </summary>
    protected Transform _windowShaLu;

    /// <summary>
    /// 保卫荣耀或者 火力全开
    /// </summary>
    protected Transform _windowDefendGlory;

    /// <summary>
    /// Both bars are found by child name in InitUI. The top bar also holds the result title texture
    /// and its background texture.
    /// </summary>
    protected Transform _transTopBar;
    protected Transform _transButtomBar;

    /// <summary>
    /// Not looked up in InitUI; the subclass assigns it before ShowMultifoldProfitIcon uses it.
    /// </summary>
    public UISprite _multifoldProfitIcon;

    //胜利或您输了
    protected UITexture _rankingOrVictory;
    /// <summary>
    /// Receives the background chosen by GetBattleAwardBgResultName once its load succeeds.
    /// </summary>
    protected UITexture _rankingOrVictoryBg;

    /// <summary>
    /// 奖励box 提示模型
    /// </summary>
    protected Transform _tranAwardBoxTips;

    /// <summary>
    /// Chooses the title and background resource names. It must be set before LoadBattleResultRes,
    /// because both getters read it as soon as that method starts.
    /// </summary>
    protected BattleAwardsResultType _battleResult;
    public List<TechnologyBaseInfo> TechInfoList = new List<TechnologyBaseInfo>();
    /// <summary>
    /// A callback slot that a subclass fills. The ShaLu window stores its detailed-results step
    /// here before it opens the record window.
    /// </summary>
    public Action CloseWindowBack { get; set; }

    public UITexture TankPrevTexture;

    public void DestroyBattleAndGotoLobby()
    {
        GameSystem.Instance.CurGameLevelInfo.DestroyBattleAndGotoLobby();
    }

    public void clearBuySkillCountWindow()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleBuyWindowController.Close();
    }

    /// <summary>
    /// Shows one queued level-up and, while entries remain, schedules itself again through Invoke
    /// by method name, so renaming the method would silently stop the chain. With three queued
    /// entries, they appear at 0 s, 1 s and 2 s; the call at 3 s finds the queue empty and ends.
    /// </summary>
    public void showLevelUpgrate()
    {
        if (GameSystem.Instance.PlayerInfo.LevelUpgragde.Count > 0)
        {
            GameSystem.Instance.PlayerInfo.ShowLevelUpgrate(GameSystem.Instance.PlayerInfo.LevelUpgragde.Dequeue());
            Invoke("showLevelUpgrate", 1f);
        }
    }

    /// <summary>
    /// Caches every mode window and bar by exact child name and hides them all, so a subclass can
    /// then show only its own. A missing child makes the SetActive calls that follow throw.
    /// Subclasses call this before touching any cached field.
    /// </summary>
    public virtual void InitUI()
    {
        _windowZiYouHunZhan = transform.Find("WindowZiYouHunZhan");
        _windowDuoQi = transform.Find("WindowDuoQi");
        _windowShaLu = transform.Find("WindowShaLU");
        _windowTianti = transform.Find("WindowLadder");
        _windowDefendGlory = transform.Find("WindowDefendGlory");
        _windowZiYouHunZhan.gameObject.SetActive(false);
        _windowDuoQi.gameObject.SetActive(false);
        _windowShaLu.gameObject.SetActive(false);
        _windowTianti.gameObject.SetActive(false);
        _windowDefendGlory.gameObject.SetActive(false);

        _transTopBar = transform.Find("TopBar");
        _transButtomBar = transform.Find("Buttom");
        _transButtomBar.gameObject.SetActive(false);
        // The title image stays hidden until LoadBattleResultRes receives its texture, so a failed
        // load leaves it hidden.
        _rankingOrVictory = _transTopBar.Find("spLabelBattleAward").GetComponent<UITexture>();
        _rankingOrVictoryBg = _transTopBar.Find("TopBg").GetComponent<UITexture>();
        _rankingOrVictory.gameObject.SetActive(false);
    }

    public virtual void OpenWindow()
    {
        gameObject.SetActive(true);
    }

    public void UpdateWinCount()
    {
        GameSystem.Instance.PlayerInfo.PlayerBattleDataInfo.UpdateWinCount();
    }

    /// <summary>
    /// The icon is visible only in PVP play, and only when the activity check reports at least one
    /// matching activity. The check answers through a callback, so the icon may change after this
    /// method returns.
    /// </summary>
    public virtual void ShowMultifoldProfitIcon(MatchMode matchMode)
    {
        if (GameSystem.Instance.CurGameLevelInfo.PlayModeType == PlayModeType.PVPPlayMode)
        {
            GameSystem.Instance.PlayerInfo.PlayerActivityInfo.CheckIsExistMultifoldProfitActivity(matchMode, (activityInfo) =>
            {
                if (activityInfo.Count > 0)
                {
                    _multifoldProfitIcon.gameObject.SetActive(true);
                }
                else
                {
                    _multifoldProfitIcon.gameObject.SetActive(false);
                }
            });
        }
        else
        {
            _multifoldProfitIcon.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills one prefab item from AwardsList[index]: the label shows the value, and the icon sprite
    /// depends on the award type. For each currency, a multiplier above 10000 on the awards object
    /// turns the label green. Unknown types still get the label text but leave the icon sprite
    /// unchanged. The caller must pass a valid index.
    /// </summary>
    public virtual void SetBattleAwardItem(GameObject bootyItem, ScBattleAwards _awards, int index)
    {

        UILabel _lblAddNum = bootyItem.transform.Find("LabelCount").GetComponent<UILabel>();
        UISprite _tfAddIcon = bootyItem.transform.Find("Icon").GetComponent<UISprite>();
        _lblAddNum.gameObject.SetActive(true);
        _lblAddNum.text = _awards.AwardsList[index].AwardValue.ToString();
        switch ((FighterPropsType)_awards.AwardsList[index].BattleAwardType)
        {
            case FighterPropsType.OilCount:
                _tfAddIcon.spriteName = "IconYouIcon";
                if (_awards.OilMultifoldNum > 10000)
                {
                    _lblAddNum.color = Color.green;
                }
                break;
            case FighterPropsType.Coin:
                _tfAddIcon.spriteName = "IconGoldBig";
                if (_awards.CoinMultifoldNum > 10000)
                {
                    _lblAddNum.color = Color.green;
                }
                break;
            case FighterPropsType.Diamond:
                _tfAddIcon.spriteName = "IconDrillBig";
                if (_awards.DiamondMultifoldNum > 10000)
                {
                    _lblAddNum.color = Color.green;
                }
                break;
            case FighterPropsType.Honor:
                _tfAddIcon.spriteName = "IconRongyuBig";
                if (_awards.HonourMultifoldNum > 10000)
                {
                    _lblAddNum.color = Color.green;
                }
                break;
            case FighterPropsType.Experience:
                _tfAddIcon.spriteName = "IconExp";
                // Only the experience case logs its value; the other cases only set the sprite and
                // color.
                Debug.Log(string.Format("掉落经验奖励 :{0}", _awards.AwardsList[index].AwardValue.ToString()));
                if (_awards.ExpMultifoldNum > 10000)
                {
                    _lblAddNum.color = Color.green;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Fills one item from AwardBoxList[index], using the template whose id matches the box's
    /// template id as the icon sprite. The tips object is hidden first and shown again only after
    /// the item is filled, so an empty box list returns with the tips hidden.
    /// </summary>
    public virtual void SetBattleAwardDaoJvItem(GameObject bootyItem, ScBattleAwards _awards, int index)
    {
        if (_tranAwardBoxTips != null)
        {
            _tranAwardBoxTips.gameObject.SetActive(false);

        }
        List<BattleAwardBox> _bootyBox = _awards.AwardBoxList;
        if (_bootyBox.Count <= 0)
            return;
        UILabel _lblAddNum = bootyItem.transform.Find("LabelCount").GetComponent<UILabel>();
        UISprite _tfAddIcon = bootyItem.transform.Find("Icon").GetComponent<UISprite>();
        _lblAddNum.gameObject.SetActive(true);
        _lblAddNum.text = _bootyBox[index].AwardBoxNum.ToString();
        // List.Find returns null when nothing matches, so each box template id must exist in the
        // template table before res_id is read.
        var itemTemplete=GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == _bootyBox[index].AwardBoxTemplateID);
        _tfAddIcon.spriteName = itemTemplete.res_id;
        if (_tranAwardBoxTips != null)
        {
            _tranAwardBoxTips.gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// 绑定坦克类型图片。
    /// </summary>
    /// <param name="_playerTankTexture"></param>
    protected void LoadTankTypeTexture(UITexture _playerTankTexture)
    {
        // Looks up the current tank template by the player status's template id, then loads its
        // features resource asynchronously into the given texture.
        var playerTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.TankTemplateID);
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(playerTank.features, null, (isSuccess, _battleTitleRes) =>
        {
            if (isSuccess)
            {
                _playerTankTexture.mainTexture = _battleTitleRes as Texture2D;
                ResourseItemInfo ResoursePrevTexInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResName(playerTank.features);
                // The bundle is released only after the texture has been assigned, and it is
                // located by the same resource name that was loaded.
                GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadAssetbundleAsFalse(ResoursePrevTexInfo.ResoursePath);
            }
            else
            {
                Logger.LogError("load BattleTankType faild:" + playerTank.features);
            }


        }, true);
    }

    /// <summary>
    /// 加载结果问题。
    /// </summary>
    protected void LoadBattleResultRes()
    {
        //加载战斗结果 title
        string battleTitleRes = GetBattleTitleResultName();
        // Both loads start here and finish independently, so the title and the background may
        // appear in either order. The names come from _battleResult as it is at this moment; a
        // result outside the three known cases gives empty names.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(battleTitleRes,
            null, (isSuccess, _battleTitleRes) =>
            {
                if (isSuccess)
                {
                    // Shown only on success, because InitUI hid it; a failed load keeps the title
                    // invisible.
                    _rankingOrVictory.gameObject.SetActive(true);
                    _rankingOrVictory.mainTexture = _battleTitleRes as Texture2D;
                    ResourseItemInfo ResoursePrevTexInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResName(battleTitleRes);
                    GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadAssetbundleAsFalse(ResoursePrevTexInfo.ResoursePath);
                }
                else
                {
                    Logger.LogError("load BattleTitleRes faild:" + battleTitleRes);
                }
            }, true);

        //加载战斗结果 背景
        string battleAwardBgRes = GetBattleAwardBgResultName();
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(battleAwardBgRes, null, (isSuccess, _battleTitleRes) =>
        {
            if (isSuccess)
            {
                _rankingOrVictoryBg.mainTexture = _battleTitleRes as Texture2D;
                ResourseItemInfo ResoursePrevTexInfo = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResName(battleAwardBgRes);
                GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadAssetbundleAsFalse(ResoursePrevTexInfo.ResoursePath);
            }
            else
            {
                Logger.LogError("load BattleAwardBgRes faild:" + battleAwardBgRes);
            }
        }, true);
    }

    /// <summary>
    /// 获得战斗结果 资源名
    /// </summary>
    /// <returns></returns>
    private string GetBattleTitleResultName()
    {
        // Victory, Failure and PingJu each map to one title asset; any other value returns
        // string.Empty.
        string battleTitleRes = string.Empty;
        switch (_battleResult)
        {
            case BattleAwardsResultType.Victory:
                battleTitleRes = "battleWin_zh";
                break;
            case BattleAwardsResultType.Failure:
                battleTitleRes = "battleLose_zh";
                break;
            case BattleAwardsResultType.PingJu:
                battleTitleRes = "battleBalance_zh";
                break;
            default:
                break;
        }
        return battleTitleRes;
    }

    /// <summary>
    /// 获得奖励背景结果 资源名
    /// </summary>
    /// <returns></returns>
    private string GetBattleAwardBgResultName()
    {
        // Mirrors GetBattleTitleResultName case by case, so a new result type needs an entry in
        // both getters.
        string battleAwardBgRes = string.Empty;
        switch (_battleResult)
        {
            case BattleAwardsResultType.Victory:
                battleAwardBgRes = "AwardWindow_BG_Top_Win";
                break;
            case BattleAwardsResultType.Failure:
                battleAwardBgRes = "AwardWindow_BG_Top_Lose";
                break;
            case BattleAwardsResultType.PingJu:
                battleAwardBgRes = "AwardWindow_BG_Top_Balance";
                break;
            default:
                break;
        }
        return battleAwardBgRes;
    }
}
