/*
 * Drives one recycle option card: it shows the option's cost and coin reward and handles its
 * button. InitUI must run first, because it caches the child widgets and wires the button.
 * InitRecycleInfo then stores the option, the Normal baseline and the tank ID, and writes the
 * labels for that mode. A click runs recycleTank. It rejects the equipped tank and the player's
 * last tank, builds a mode-specific confirmation and checks diamonds. On Yes it sends the recycle
 * request through the network proxy and logs analytics events via SendRecycleTanKLog.
 */
using System;
using Net.Model;
using UnityEngine;

public class TankRecycleItem: MonoBehaviour
{
    private UIButton _btnRecycle;
    private UILabel _lblRecycleCostDiamond;
    private UISprite _spriteCostDiamond;
    private UILabel _lblRecycleGetOrginCoin;
    private UILabel _lblRecycleGetAdd;
    private UILabel _lblRecycleGetAdvance;

    private UILabel _lblRecycleMode;
    private UILabel _lblRecycleScale;

    private RecycleTankInfo _recycleTankInfo;
    private RecycleTankInfo _normalRecycleTankInfo;
    private int _tankID;

    public void InitUI()
    {
        // The mode, price and diamond-sprite widgets are looked up under the button. The scale and
        // coin labels are looked up under the card root.
        _btnRecycle = transform.Find("BtnRecycle").GetComponent<UIButton>();
        _lblRecycleMode = _btnRecycle.transform.Find("LblRecycleMode").GetComponent<UILabel>();
        _lblRecycleCostDiamond = _btnRecycle.transform.Find("LblRecyclePrice").GetComponent<UILabel>();
        _spriteCostDiamond = _btnRecycle.transform.Find("Sprite").GetComponent<UISprite>();

        _lblRecycleScale = transform.Find("lblRecycleScale").GetComponent<UILabel>();
        _lblRecycleGetOrginCoin = transform.Find("CoinInfo/Coin/LblCoinOrgin").GetComponent<UILabel>();
        _lblRecycleGetAdd = transform.Find("CoinInfo/Coin/LblCoinAdd").GetComponent<UILabel>();
        _lblRecycleGetAdvance = transform.Find("CoinInfo/Coin/LblCoinAdvance").GetComponent<UILabel>();

        // EventDelegate.Set replaces any existing onClick delegates, so calling InitUI again does
        // not stack handlers.
        EventDelegate.Set(_btnRecycle.onClick, recycleTank);
    }

    private void recycleTank()
    {
        // This check returns early, so every later line in this method runs only for a tank that
        // is not equipped.
        if (GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId == _tankID)
        {
            //正在装备中的坦克无法被回收
            var tips = "TankRecycleTips3".Translate();
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK);
            return;
        }

        // A count of one or less means recycling would leave the player with no tanks, so it is
        // refused with an OK dialog.
        if (GameSystem.Instance.PlayerInfo.TankList.Count <= 1)
        {
            //最后一辆坦克不允许回收
            var tips = "TankRecycleTips4".Translate();
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK);
            return;
        }

        if (GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId != _tankID)
        {
            // Advanced and Perfect use TankRecycleTips1 with the diamond cost and the coins.
            // Normal uses TankRecycleTips2 with the coins only. For RecycleMode.None the text
            // stays empty.
            string tips = string.Empty;
            if (_recycleTankInfo.RecycleMode == RecycleMode.Advance)
            {
                #region 高级回收
                tips = string.Format("TankRecycleTips1".Translate(), "AdvancedRecycle".Translate(), _recycleTankInfo.RecycleCostDiamond, _recycleTankInfo.RecycleGetCoin);
                #endregion
            }
            else if (_recycleTankInfo.RecycleMode == RecycleMode.Perfect)
            {
                #region 完美回收
                tips = string.Format("TankRecycleTips1".Translate(), "PerfectRecycle".Translate(), _recycleTankInfo.RecycleCostDiamond, _recycleTankInfo.RecycleGetCoin);

                #endregion
            }
            else if (_recycleTankInfo.RecycleMode == RecycleMode.Normal)
            {
                #region 普通回收
                tips = string.Format("TankRecycleTips2".Translate(), "CommonRecycle".Translate(), _recycleTankInfo.RecycleGetCoin);
                #endregion
            }


            // The diamond check covers every mode, Normal included, using this option's
            // RecycleCostDiamond. The confirmation dialog opens only when the check passes.
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond,_recycleTankInfo.RecycleCostDiamond))
            {
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.YesNo, dlgResult =>
                {
                    if (dlgResult == DialogResult.Yes)
                    {
                        // The request and the analytics log are both sent as soon as Yes is
                        // chosen, without waiting for the server's reply.
                        GameSystem.Instance.NetworkProxy.RecycleTank(_tankID, _recycleTankInfo.RecycleMode);
                        SendRecycleTanKLog(_tankID, _recycleTankInfo.RecycleMode);
                    }
                });
            }
            else
            {
                // When diamonds fall short, the shop prompt replaces the confirmation and nothing
                // is sent.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond,null);
            }

        }
        else
        {
            //正在装备中的坦克无法被回收
            var tips = "TankRecycleTips3".Translate();
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK);
        }
    }

    private void SendRecycleTanKLog(int TankID, RecycleMode recycleTankType)
    {
        TalkingDataEvent eventName = TalkingDataEvent.RecycleTank;

        TalkDataEventOperation operation;
        // Each recycle mode maps to its own analytics operation. Any other value, such as None,
        // maps to RecycleTank_None.
        switch (recycleTankType)
        {
            case RecycleMode.Normal:
                operation = TalkDataEventOperation.RecycleTank_Nomals;
                break;
            case RecycleMode.Advance:
                operation = TalkDataEventOperation.RecycleTank_Advances;
                break;
            case RecycleMode.Perfect:
                operation = TalkDataEventOperation.RecycleTank_Prefact;
                break;
            default:
                operation = TalkDataEventOperation.RecycleTank_None;
                break;
        }

        // The tank template is the entry whose id equals the tank ID. Two events are then sent
        // under RecycleTank: one pairs the operation with the template id as text, the other pairs
        // the generic RecycleTank operation with the operation's name.
        t_player_tank_templete TankTemplet = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == TankID);
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(eventName, new object[] { operation, TankTemplet.id.ToString() });
        GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(eventName, new object[] { TalkDataEventOperation.RecycleTank, operation.ToString() });


    }


    /// <summary>
    /// All three values are stored before the switch, so the click handler has data even when the
    /// mode writes no labels.
    /// </summary>
    public void InitRecycleInfo(RecycleTankInfo recycleTankInfo, RecycleTankInfo normalRecycleTankInfo,int tankID)
    {
        _recycleTankInfo = recycleTankInfo;
        _normalRecycleTankInfo = normalRecycleTankInfo;
        _tankID = tankID;
        switch (_recycleTankInfo.RecycleMode)
        {
            // None leaves every label as it was before.
            case RecycleMode.None:
                break;
            case RecycleMode.Normal:
                // Normal hides the diamond sprite and sets the coin, mode and scale labels. It
                // leaves the price label and the extra-coin label untouched.
                _spriteCostDiamond.gameObject.SetActive(false);
                _lblRecycleGetOrginCoin.text = recycleTankInfo.RecycleGetCoin.ToString();
                _lblRecycleMode.text = "CommonRecycle".Translate();
                _lblRecycleScale.text = "Label_NormalRecycleScal".Translate();
                break;
            case RecycleMode.Advance:
                _spriteCostDiamond.gameObject.SetActive(true);
                _lblRecycleMode.text = "AdvancedRecycle1".Translate();
                _lblRecycleCostDiamond.text = _recycleTankInfo.RecycleCostDiamond.ToString();
                _lblRecycleGetAdd.text = "TankRecycleTips5".Translate();
                // The two Normal terms cancel, so the label shows this option's own
                // RecycleGetCoin. For example, with Normal 100 and Advanced 150: 100 + 150 - 100 =
                // 150.
                _lblRecycleGetOrginCoin.text = (normalRecycleTankInfo.RecycleGetCoin + recycleTankInfo.RecycleGetCoin - normalRecycleTankInfo.RecycleGetCoin).ToString();
                _lblRecycleScale.text = "Label_AdvanceRecycleScal".Translate();
                break;
            case RecycleMode.Perfect:
                _spriteCostDiamond.gameObject.SetActive(true);
                _lblRecycleMode.text = "PerfectRecycle1".Translate();
                _lblRecycleCostDiamond.text = _recycleTankInfo.RecycleCostDiamond.ToString();
                _lblRecycleGetAdd.text = "TankRecycleTips5".Translate();
                // The same cancellation applies here. With Normal 100 and Perfect 200, the label
                // shows 100 + 200 - 100 = 200.
                _lblRecycleGetOrginCoin.text = (normalRecycleTankInfo.RecycleGetCoin + recycleTankInfo.RecycleGetCoin - normalRecycleTankInfo.RecycleGetCoin).ToString();
                _lblRecycleScale.text = "Label_PerfectRecycleScal".Translate();
                break;
            default:
                break;
        }
    }
}
