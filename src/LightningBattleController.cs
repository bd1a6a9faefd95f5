/*
 * Drives a popup for the lightning battle mode with three panels: a start panel, a buy panel for
 * the item that unlocks the mode, and a reward results panel. InitUI must run first, because it
 * finds the child widgets and wires the buttons. ShowTipsForBeginLightningBattle then opens the
 * start panel, with prices and item counts read from game params and the play-model table.
 * Starting a battle checks oil first and then the item count: a shortfall leads to the fuel menu
 * or the buy panel, otherwise a request goes to the network proxy. The server reply arrives
 * through OnReceiceLightningBattleReward, which fills the reward list row by row in a coroutine.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net.Model;
using System.Linq;
using System;

public class LightningBattleController : MonoBehaviour
{
    // Begin lightning battle tips
    // discribe all state for tips ui
    // the left up window ui
    private Transform _transBeginLightningBattleTipsWindow;
    /// <summary>
    /// Text of the start panel, set from the localized BeginLightningBattleTips key each time the
    /// panel opens.
    /// </summary>
    private UILabel _lblBeginLightningBattleTipsContent;

    /// <summary>
    /// Icon and owned count of the item that gates the mode, shown on the start panel.
    /// </summary>
    private UISprite _spritePropForLightning;
    private UILabel _lblPropNumForLightning;

    /// <summary>
    /// Close button of the start panel; it hides this whole object.
    /// </summary>
    private UIButton _btnCloseTransLightningBattle;

    /// <summary>
    /// These reference the "Fg" child of each start button, while the labels and cost labels sit
    /// beside it under the same parent.
    /// </summary>
    private UIButton _btnBeginOnce;
    private UIButton _btnBeginMore;
    private UILabel _lblBeginOnce;
    private UILabel _lblBeginMore;

    // the lightning reward ui
    private UITable _tableLightningReward;
    /// <summary>
    /// Reassigned for each reward row in updateLightningRewardList to that row's inner item table,
    /// so after the loop it holds the last row's table.
    /// </summary>
    private UITable _tableReward;
    /// <summary>
    /// OK button of the result window; it stops the row coroutine and goes back to the start panel.
    /// </summary>
    private UIButton _btnOkLinghtningRewardWindow;
    // The scroll view
    private UIScrollViewEx _scrollViewEx;
    /// <summary>
    /// Active only while updateLightningRewardList is still adding rows; switched off after the
    /// last row.
    /// </summary>
    private Transform _transBoxCollider;
    private Transform _transLightningRewardWindow;
    // End lightning battle tips

    // Begin buy timejump porp 
    // define the buy time jump ui
    private Transform _transBuyTimeJumpWindow;
    // discribe buytimejump poup component ui

    private UISprite _spriteTimeJump;
    /// <summary>
    /// Buy panel widgets, filled from the lock item's template when the player owns too few of it.
    /// </summary>
    private UILabel _lblPorpTitle;
    private UILabel _lblPropDes;
    private UILabel _lblPropNumPerPack;
    private UILabel _lblPropPrice;
    /// <summary>
    /// Buys one pack of the lock item through onBtnBuyTimeJumpProp.
    /// </summary>
    private UIButton _btnBuyTimeJump;
    private UIButton _btnBuyWindowClose;
    /// <summary>
    /// Cost labels beside the once and more buttons, each showing the per-battle value times that
    /// button's battle count.
    /// </summary>
    private UILabel _lblCoatNumOnce;
    private UILabel _lblCosetNumMore;

    /// <summary>
    /// Looks up every widget by a fixed child path and registers the button handlers. The Show and
    /// click methods use these fields, so this must run before them. A renamed child makes Find
    /// return null, and the GetComponent after it then throws.
    /// </summary>
    public void InitUI()
    {
        // init the begin lightning battle tips ui
        _transBeginLightningBattleTipsWindow = this.transform.Find("BattleBeginWindow");

        _spritePropForLightning = _transBeginLightningBattleTipsWindow.Find("TimeJumpProp/PropIcon").GetComponent<UISprite>();
        _lblBeginLightningBattleTipsContent = _transBeginLightningBattleTipsWindow.Find("LightningBattleContent").GetComponent<UILabel>();
        _lblPropNumForLightning = _transBeginLightningBattleTipsWindow.Find("TimeJumpProp/PropCounts").GetComponent<UILabel>();
        _lblBeginOnce = _transBeginLightningBattleTipsWindow.Find("BtnBattleOnce/LabelZhuangbei").GetComponent<UILabel>();
        _lblBeginMore = _transBeginLightningBattleTipsWindow.Find("BtnBattleMore/LabelZhuangbei").GetComponent<UILabel>();

        _btnCloseTransLightningBattle = _transBeginLightningBattleTipsWindow.Find("BtnClose").GetComponent<UIButton>();
        _btnBeginOnce = _transBeginLightningBattleTipsWindow.Find("BtnBattleOnce/Fg").GetComponent<UIButton>();
        _btnBeginMore = _transBeginLightningBattleTipsWindow.Find("BtnBattleMore/Fg").GetComponent<UIButton>();

        // The cost labels are siblings of the "Fg" buttons, so they are reached through the
        // button's parent instead of the window.
        _lblCoatNumOnce = _btnBeginOnce.transform.parent.Find("CostNum").GetComponent<UILabel>();
        _lblCosetNumMore = _btnBeginMore.transform.parent.Find("CostNum").GetComponent<UILabel>();
        // init the lightning reward ui
        _transLightningRewardWindow = this.transform.Find("BattleResultWindow");
        _scrollViewEx = _transLightningRewardWindow.Find("Scrollview").GetComponent<UIScrollViewEx>();

        _transBoxCollider = _transLightningRewardWindow.Find("TransBoxCollider");
        _tableLightningReward = _transLightningRewardWindow.Find("Scrollview/RewardTable").GetComponent<UITable>();
        _btnOkLinghtningRewardWindow = _transLightningRewardWindow.Find("BtnBattleOnce").GetComponent<UIButton>();

        // init the buy window
        _transBuyTimeJumpWindow = this.transform.Find("BuyPropWindow");

        _btnBuyWindowClose = _transBuyTimeJumpWindow.Find("BtnClose").GetComponent<UIButton>();

        _lblPropNumPerPack = _transBuyTimeJumpWindow.Find("TimeJumpProp/NumPerBag").GetComponent<UILabel>();
        _lblPorpTitle = _transBuyTimeJumpWindow.Find("TimeJumpProp/PropName").GetComponent<UILabel>();
        _lblPropDes = _transBuyTimeJumpWindow.Find("TimeJumpProp/PropContent").GetComponent<UILabel>();
        _spriteTimeJump = _transBuyTimeJumpWindow.Find("TimeJumpProp/PropIcon").GetComponent<UISprite>();
        _lblPropNumPerPack = _transBuyTimeJumpWindow.Find("TimeJumpProp/NumPerBag").GetComponent<UILabel>();
        _lblPropPrice = _transBuyTimeJumpWindow.Find("BtnBuy/Label").GetComponent<UILabel>();
        _btnBuyTimeJump = _transBuyTimeJumpWindow.Find("BtnBuy").GetComponent<UIButton>();
        EventDelegate.Add(_btnBuyTimeJump.onClick, onBtnBuyTimeJumpProp );

        // Stopping the coroutine by name works because it was started with the string overload of
        // StartCoroutine. The handler then returns to the start panel.
        EventDelegate.Add(_btnOkLinghtningRewardWindow.onClick, () =>
        {
            this.StopCoroutine("updateLightningRewardList");
            _transLightningRewardWindow.gameObject.SetActive(false);
            ShowTipsForBeginLightningBattle();
        });

        EventDelegate.Add(_btnBeginOnce.onClick, onBtnBeginLightningBattleOnce );
        EventDelegate.Add(_btnBeginMore.onClick, onBtnBeginLightningBattleMore );

        // This close button and the one on the buy panel hide this whole object, not just their
        // panel; ShowTipsForBeginLightningBattle turns it back on and resets which panel is
        // visible.
        EventDelegate.Add(_btnCloseTransLightningBattle.onClick, () =>
        {
            this.gameObject.SetActive(false);
        });

        EventDelegate.Add(_btnBuyWindowClose.onClick, () =>
        {
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Opens the popup on the start panel and hides the other two panels. All start panel content
    /// is refreshed on each call, so counts and prices follow the current item stock and
    /// difficulty.
    /// </summary>
    public void ShowTipsForBeginLightningBattle()
    {
        this.gameObject.SetActive(true);
        _transBeginLightningBattleTipsWindow.gameObject.SetActive(true);
        _transBuyTimeJumpWindow.gameObject.SetActive(false);
        _transLightningRewardWindow.gameObject.SetActive(false);

        _lblBeginLightningBattleTipsContent.text = "BeginLightningBattleTips".Translate();

        int propID = GetLockPropIDToBeginLightning();
        // FirstOrDefault yields null when no item template has this id, and reading res_id then
        // throws.
        _spritePropForLightning.spriteName = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.FirstOrDefault( p => p.id == propID ).res_id;

        IProp prop = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.GetPropTemplete().id == propID);
        // The owned count is 0 when the player has no entry for the item.
        int propNum = (prop == null) ? 0 : prop.PropCount;
        _lblPropNumForLightning.text = string.Format("{0}", propNum);

        int leftBattleNum = GameSystem.Instance.ResourseManager.GetGameParamIntValue("LeftLightningBattleNum");
        int rightBattleNum = GameSystem.Instance.ResourseManager.GetGameParamIntValue("RightLightningBattleNum");
        // Both buttons use the same localized format, and the battle count from game params fills
        // the placeholder.
        _lblBeginOnce.text = string.Format("BeginLightningNum".Translate(), leftBattleNum);
        _lblBeginMore.text = string.Format("BeginLightningNum".Translate(), rightBattleNum);

        // Shows the per-battle value times the battle count; e.g. a per-battle value of 6 with a
        // left count of 1 shows 6, and with a right count of 10 shows 60.
        _lblCoatNumOnce.text = (getLightningBattleCostDiamondNumByDifficulty() * leftBattleNum).ToString();
        _lblCosetNumMore.text = (getLightningBattleCostDiamondNumByDifficulty() * rightBattleNum).ToString();
    }

    /// <summary>
    /// The "once" button uses LeftLightningBattleNum with no VIP check; the value is cast to byte,
    /// so only 0 to 255 passes through unchanged.
    /// </summary>
    private void onBtnBeginLightningBattleOnce()
    {
        onBtnBeginLightningBattle((byte)GameSystem.Instance.ResourseManager.GetGameParamIntValue("LeftLightningBattleNum"));
    }

    /// <summary>
    /// Multiplies a rate for the team's current difficulty by the needed count from need_item. The
    /// rate comes from a comma-separated game param: first entry for Simple, second for Middle,
    /// third for Advanced. E.g. param "1,2,3" with Middle and need_item "501,3" gives 2 * 3 = 6.
    /// None or any other level gives 0.
    /// </summary>
    private int getLightningBattleCostDiamondNumByDifficulty()
    {
        int costDiamond = 0;
        PVEDifficultyLevel level = (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel;
        string[] costDiamondRate = GameSystem.Instance.ResourseManager.GetGameParamStringValue("lighting_difflevel_consume_rate").Split(',');
        switch (level)
        {
            case PVEDifficultyLevel.None:
                break;
            case PVEDifficultyLevel.Simple:
                costDiamond = int.Parse(costDiamondRate[0]);
                break;
            case PVEDifficultyLevel.Middle:
                costDiamond =  int.Parse(costDiamondRate[1]);
                break;
            case PVEDifficultyLevel.Advanced:
                costDiamond = int.Parse(costDiamondRate[2]);
                break;
            default:
                break;
        }
        return costDiamond * GetLockPropNumToBeginLightning();
    }

    /// <summary>
    /// The "more" button needs a VIP level of at least BeginLightningVIPLevel; below that only an
    /// OK dialog naming the required level appears and nothing is sent.
    /// </summary>
    private void onBtnBeginLightningBattleMore()
    {
        int needVIPLevel = GameSystem.Instance.ResourseManager.GetGameParamIntValue("BeginLightningVIPLevel");
        int vipLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel;
        if (vipLevel >= needVIPLevel)
        {
            onBtnBeginLightningBattle((byte)GameSystem.Instance.ResourseManager.GetGameParamIntValue("RightLightningBattleNum"));
        }
        else
        {
            string tips = string.Format("BeginLightningVIPTips".Translate(), needVIPLevel);
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK, null, true);
        }
        
    }

    /// <summary>
    /// Checks run in order, oil first and then the item count, and only when both pass is the
    /// loading overlay shown and the request sent. Needed oil is the mode's oil_need per battle
    /// times battleCount; e.g. oil_need 5 and 10 battles need at least 50 oil.
    /// </summary>
    private void onBtnBeginLightningBattle(byte battleCount)
    {

        // The first check the enough oil
        t_playmodel_templete playModelTemplete = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find( p=> p.modelType == (sbyte)PlayModel.PVE_LightningMatch );
        int costOil = playModelTemplete.oil_need;
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil < costOil * battleCount)
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("OIL_NOT_ENOUGH".Translate(), DialogButtons.YesNo, 
                (DialogResult digResult) => {
                // Only a Yes answer opens the fuel menu; No just closes the dialog, and the start
                // panel stays open.
                if (digResult == DialogResult.Yes)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.FeulOilMenuController.NavigateTo();
                }
            }, true
            );
            return;
        }
        // The per-battle value from getLightningBattleCostDiamondNumByDifficulty, compared below
        // with how many of the lock item the player owns.
        int costDiamond = getLightningBattleCostDiamondNumByDifficulty();
        int LockItemID = GetLockPropIDToBeginLightning();
        IProp prop = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.GetPropTemplete().id == LockItemID);
        int propNum = (prop == null) ? 0 : prop.PropCount;
        t_item_templete propTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.FirstOrDefault( p => p.id == LockItemID );
        // When the owned count is below the per-battle value times battleCount, the start panel is
        // swapped for the buy panel and the method stops. The panel is filled from the item
        // template, and the price shown is for a whole pack: diamond per unit times sell_num.
        if (propNum < costDiamond * battleCount)
        {
            _transBuyTimeJumpWindow.gameObject.SetActive(true);
            _transBeginLightningBattleTipsWindow.gameObject.SetActive(false);

            _spriteTimeJump.spriteName = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.FirstOrDefault(p => p.id == LockItemID).res_id;
            _lblPorpTitle.text = propTemplete.name.Translate();
            _lblPropDes.text = propTemplete.description.Translate();
            _lblPropNumPerPack.text = propTemplete.sell_num.ToString();
            _lblPropPrice.text = (propTemplete.diamond * propTemplete.sell_num).ToString();
            
            return;
        }

        // The loading overlay stays up until OnReceiceLightningBattleReward ends it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.BeginLightningBattle(battleCount, GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel);
        // The analytics event passes the item id cast into the operation enum, with the per-battle
        // value times the count as its amount.
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Use_Daojv_Count, (TalkDataEventOperation)LockItemID, costDiamond * battleCount, TalkDataEventOperation.IsSucceed, "True");
    }

    /// <summary>
    /// Sets onBuyTimeJumpSucceed on the item window controller before any purchase, so a successful
    /// buy returns to the start panel. One pack of sell_num units is bought if diamonds cover
    /// diamond * sell_num; otherwise the diamond shop dialog opens.
    /// </summary>
    private void onBtnBuyTimeJumpProp()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.onTimeJumpBuySucceed = onBuyTimeJumpSucceed;
        t_item_templete propTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.FirstOrDefault( p => p.id == GetLockPropIDToBeginLightning() );
        if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, propTemplete.diamond * propTemplete.sell_num))
        {
            GameSystem.Instance.NetworkProxy.SendDaoJvBuy(propTemplete.id, propTemplete.sell_num);
        }
        else
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond, null);
        }
    }

    private void onBuyTimeJumpSucceed()
    {
        _transBuyTimeJumpWindow.gameObject.SetActive(false);
        ShowTipsForBeginLightningBattle();
    }

    /// <summary>
    /// Always ends the loading overlay, but only a result of 1 opens the reward panel; any other
    /// result leaves the panels as they were.
    /// </summary>
    public void OnReceiceLightningBattleReward(int result, List<LightningBattleRewardInfo> lightningRewardList)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();

        if (result == 1)
        {
            _transLightningRewardWindow.gameObject.SetActive(true);
            _transBeginLightningBattleTipsWindow.gameObject.SetActive(false);
            _transBoxCollider.gameObject.SetActive(true);
            // Old rows are cleared first, so a second reward replaces the first instead of adding
            // to it.
            _tableLightningReward.ClearChilddren();
            this.StartCoroutine("updateLightningRewardList", lightningRewardList);
        }
    }

    /// <summary>
    /// Adds one row per battle, each with its own item sub-table, and pauses after each row so rows
    /// appear one at a time with a short effect. The scroll view is kept at the bottom so the
    /// newest row stays visible. Each battle takes about 1.51 s, so 10 battles take roughly 15 s.
    /// </summary>
    private IEnumerator updateLightningRewardList(List<LightningBattleRewardInfo> lightningRewardList)
    {
        UnityEngine.Object lightningRewardItemPref = _tableLightningReward.GetGameParam("LightningBattleReward");

        for (int i = 0; i < lightningRewardList.Count; i++)
        {
            LightningBattleRewardInfo lightningReawrdItem = lightningRewardList[i];
            // The prefab is stored as a param on the table; if that object is not a GameObject,
            // the "as" cast gives null.
            GameObject lightningReward = Instantiate( lightningRewardItemPref ) as GameObject;

            // The local transform is reset after parenting so the row takes the table's space and
            // scale; the table positions it later.
            lightningReward.transform.parent = _tableLightningReward.transform;
            lightningReward.transform.localPosition = Vector3.zero;
            lightningReward.transform.localRotation = Quaternion.identity;
            lightningReward.transform.localScale = Vector3.one;

            lightningReward.transform.Find("RewardList/LblBattleIndex").GetComponent<UILabel>().text = string.Format("LightningBattleIndex".Translate(), lightningReawrdItem.BattleIndex);

            _tableReward = lightningReward.transform.Find("RewardList/RewardTable").GetComponent<UITable>();
            _tableReward.ClearChilddren();

            // Fetched again for each row, though it is the same param each time.
            UnityEngine.Object rewardItemPref = _tableLightningReward.GetGameParam("RewardItem");
            for (int j = 0; j < lightningReawrdItem.RewardList.Count; j++)
            {
                RewardInfo rewardItem = lightningReawrdItem.RewardList[j];
                GameObject rewardGo = Instantiate( rewardItemPref ) as GameObject;
                rewardGo.transform.parent = _tableReward.transform;
                rewardGo.transform.localPosition = Vector3.zero;
                rewardGo.transform.localRotation = Quaternion.identity;
                rewardGo.transform.localScale = Vector3.one;

                rewardGo.transform.Find("Sprite").GetComponent<UISprite>().spriteName = rewardItem.RewardSpriteName;
                rewardGo.transform.Find("LblNum").GetComponent<UILabel>().text = string.Format("{0}", rewardItem.RewardNum);
            }
            // Lays out this row's items before the outer table measures the row.
            _tableReward.Reposition();


            Transform levelUpgradeItem = lightningReward.transform.Find("LevelUpgradeTip");
            Transform levelUpgradeBG = levelUpgradeItem.transform.Find("LineBG").transform;
            Transform bg = lightningReward.transform.Find("RewardList/LineBG").transform;
            if (lightningReawrdItem.IsLevelUpgrade)
            {
                levelUpgradeItem.gameObject.SetActive(true);
            }
            else
            {
                levelUpgradeItem.gameObject.SetActive(false);
            }

            // On the last row, the bottom divider is hidden: the upgrade tip's line when the tip
            // is shown, otherwise the reward list's line.
            if (i == lightningRewardList.Count - 1)
            {
                if (lightningReawrdItem.IsLevelUpgrade)
                {
                    levelUpgradeBG.gameObject.SetActive(false);
                }
                else
                {
                    bg.gameObject.SetActive(false);
                }
            }

            EffectController effectController = lightningReward.transform.Find("jianglitexiao").GetComponent<EffectController>();
            RenderQueueManager renderQueueMar = effectController.transform.Find("jianglitexiao").GetComponent<RenderQueueManager>();
            // The effect plays only once the render queue manager reports that the queue has been
            // set.
            renderQueueMar.OnSetRenderQueueComplete = new Action(() => { effectController.Play(); });

            // A short wait lets the new row enter layout before the outer table and scroll view
            // are repositioned.
            yield return new WaitForSeconds(0.01f);
            _tableLightningReward.BeginReposition();
            _scrollViewEx.ResetPosition();
            _scrollViewEx.SetScrollViewToBottom();
            // Each row's effect shows for 1.5 s and is hidden before the next row is added.
            yield return new WaitForSeconds(1.5f);
            effectController.gameObject.SetActive(false);
        }
        this._transBoxCollider.gameObject.SetActive(false);
    }

    /// <summary>
    /// need_item is read as a comma-separated pair, and its first field is the id of the item that
    /// gates the mode. This throws if the lightning play-model row is missing or the field is not a
    /// number.
    /// </summary>
    private int GetLockPropIDToBeginLightning()
    {
        t_playmodel_templete playModelTemplete = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.modelType == (sbyte)PlayModel.PVE_LightningMatch);
        int prop1ID = int.Parse(playModelTemplete.need_item.Split(',')[0]);
        return prop1ID;
    }

    /// <summary>
    /// Reads the second field of need_item, the count needed per battle, even though the local
    /// variable is named like an id.
    /// </summary>
    private int GetLockPropNumToBeginLightning()
    {
        t_playmodel_templete playModelTemplete = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Find(p => p.modelType == (sbyte)PlayModel.PVE_LightningMatch);
        int prop1ID = int.Parse(playModelTemplete.need_item.Split(',')[1]);
        return prop1ID;
    }

}
