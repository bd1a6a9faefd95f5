/*
 * Drives the chip-shop draw window and two popups: a tips popup for a full chip store, and a popup
 * for buying extra store cells in steps of 20. InitUI must run first, because it looks up every
 * label and button by path under this transform and binds their clicks. Those clicks call into the
 * chip buy controller reached through GameSystem, raise OnBtnBeginBuy so the owner can start a
 * draw, or toggle the popups. UpdateUI refreshes the single-draw and ten-draw panels. For the
 * single draw it starts a one-second countdown and registers it in the controller's shared
 * TimerListenerList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// 芯片商店抽卡界面
/// </summary>
public class UIChipCoreBuy : MonoBehaviour
{
    /// <summary>
    /// Raised with the chosen draw type once isEnableToBuyChip accepts it. It is invoked without a
    /// null check, so the owner must assign it before the buy buttons can be clicked.
    /// </summary>
    public Action<enumChipBuyType> OnBtnBeginBuy;

    UILabel _lblRemainFreeTime;
    UILabel _lblDiamondOnce;
    UILabel _lblTipsOnce;
    UIButton _btnBuyOnce;
    UIButton _btnBuyMore;
    UIButton _btnClose;
    UILabel _lblDiamondMore;
    UILabel _lblDiscountMore;
    UILabel _lblDiscountOnce;

    public TimeListenerEvent TimeEventListener;

    Transform _transWindow;
    Transform _transHelpOnBuyOnce;
    UILabel _lblHelpChipDesOnBuyOnce;
    Transform _transHelpOnBuyMore;
    UILabel _lblHelpChipDesOnBuyMore;
    UIButton _btnHelpOnBuyOnce;
    UIButton _btnHelpOnBuyMore;
    Transform _transConliderOnBuyOnce;
    Transform _transConliderOnBuyMore;

    Transform _transTipsWindow;
    UILabel _lblTipsDes;
    UIButton _btnChipCangku;
    UIButton _btnAddLimit;
    UIButton _btnCloseTipWindow;
    UIButton _btnChipCangku2;

    Transform _transAddLimitWindow;
    UIButton _btnReduce;
    UIButton _btnAdd;
    UIButton _btnCancel;
    UIButton _btnOKAdd;
    UILabel _lblDiamondNum;
    UILabel _lblCellNum;

    /// <summary>
    /// Number of cells to add. The add and reduce buttons move it in steps of 20, and
    /// ShowTipsOnAddChipLimit resets it to 20.
    /// </summary>
    int _curAddCellNum;
    public int CurAddCellNum
    {
        get
        {
            return _curAddCellNum;
        }
        set
        {
            _curAddCellNum = value;
            // Before InitUI the labels are null, so the value is only stored; after InitUI both
            // labels are rewritten on each set.
            if (_lblCellNum != null)
            {
                // The diamond count uses integer division to count whole units of 20 before
                // multiplying by chip_store_add_diamond. With 60 cells and a price of 50 it shows
                // 60 / 20 * 50 = 150, and 50 cells would also count as 2 units.
                _lblCellNum.text = _curAddCellNum.ToString();
                //获取增加单位为20所需钻石数
                _lblDiamondNum.text = (CurAddCellNum / 20 * GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_store_add_diamond")).ToString();
            }
        }
    }

    /// <summary>
    /// Price shown when the single draw is free; this class sets it to 0 and never reassigns it.
    /// </summary>
    int freePrice = 0;

    /// <summary>
    /// Every path below must exist in the prefab hierarchy; otherwise Find returns null and the
    /// following GetComponent call throws.
    /// </summary>
    public void InitUI()
    {
        _transWindow = transform.Find("Window");
        _lblRemainFreeTime = transform.Find("Window/TransChipBuy/ChipBUyOnce/LblReaminFreeTime").GetComponent<UILabel>();
        _lblDiamondOnce = transform.Find("Window/TransChipBuy/ChipBUyOnce/DiamondBG/Label").GetComponent<UILabel>();
        _lblTipsOnce = transform.Find("Window/TransChipBuy/LineBG/LblBiDe").GetComponent<UILabel>();
        _btnBuyOnce = transform.Find("Window/TransChipBuy/ChipBUyOnce/BtnBuy").GetComponent<UIButton>();
        _lblDiscountOnce = _btnBuyOnce.transform.Find("Discount/Label").GetComponent<UILabel>();
        _lblDiamondMore = transform.Find("Window/TransChipBuy/ChipBUyMore/DiamondBG/Label").GetComponent<UILabel>();
        _btnBuyMore = transform.Find("Window/TransChipBuy/ChipBUyMore/BtnBuy").GetComponent<UIButton>();
        _lblDiscountMore = _btnBuyMore.transform.Find("Discount/Label").GetComponent<UILabel>();
        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _btnHelpOnBuyOnce = transform.Find("Window/TransChipBuy/ChipBUyOnce/Help").GetComponent<UIButton>();
        _btnHelpOnBuyMore = transform.Find("Window/TransChipBuy/ChipBUyMore/Help").GetComponent<UIButton>();

        _transHelpOnBuyOnce = transform.Find("Window/TransChipBuy/ChipBUyOnce/HelpTips");
        _transHelpOnBuyOnce.gameObject.SetActive(false);
        _transHelpOnBuyMore = transform.Find("Window/TransChipBuy/ChipBUyMore/HelpTips");
        _transHelpOnBuyMore.gameObject.SetActive(false);
        _transConliderOnBuyOnce = _transHelpOnBuyOnce.Find("Collider");
        _transConliderOnBuyMore = _transHelpOnBuyMore.Find("Collider");
        _lblHelpChipDesOnBuyOnce = _transHelpOnBuyOnce.Find("LblDes").GetComponent<UILabel>();
        _lblHelpChipDesOnBuyMore = _transHelpOnBuyMore.Find("LblDes").GetComponent<UILabel>();


        // The tips and add-limit popups are siblings of Window rather than its children, so hiding
        // Window through SetWindowActive leaves them visible.
        _transTipsWindow = transform.FindChild("TipsWindow");
        _transAddLimitWindow = transform.FindChild("AddLimitWindow");

        _lblTipsDes = _transTipsWindow.Find("Window/LabelDescription").GetComponent<UILabel>();
        _btnChipCangku = _transTipsWindow.Find("Window/BtnChipStore").GetComponent<UIButton>();
        _btnChipCangku2 = _transTipsWindow.Find("Window/BtnChipStore2").GetComponent<UIButton>();
        _btnAddLimit = _transTipsWindow.Find("Window/BtnAddLimit").GetComponent<UIButton>();
        _btnCloseTipWindow = _transTipsWindow.Find("Window/BtnClose").GetComponent<UIButton>();

        _btnAdd = _transAddLimitWindow.Find("Window/transInfo/BtnAdd").GetComponent<UIButton>();
        _btnReduce = _transAddLimitWindow.Find("Window/transInfo/BtnReduce").GetComponent<UIButton>();
        _btnCancel = _transAddLimitWindow.Find("Window/BtnCancel").GetComponent<UIButton>();
        _btnOKAdd = _transAddLimitWindow.Find("Window/BtnOK").GetComponent<UIButton>();
        _lblCellNum = _transAddLimitWindow.Find("Window/transInfo/Bg/Label").GetComponent<UILabel>();
        _lblDiamondNum = _transAddLimitWindow.Find("Window/GameObject/DiamondNum").GetComponent<UILabel>();

        _btnChipCangku.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChipCangku2.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnAddLimit.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCloseTipWindow.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnReduce.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCancel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnOKAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // EventDelegate.Set replaces any delegates already on the button, so running InitUI again
        // rebinds the handlers instead of stacking them.
        EventDelegate.Set(_btnAdd.onClick, () =>
        {
            // Leftover is how many cells the store can still grow by. The check runs before the
            // step, so the count can pass it: with a limit of 200 and 150 cells now, leftover is
            // 50 and the count goes 20, 40, 60, then stops.
            int leftover = GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipMaxLimit - GameSystem.Instance.PlayerInfo.PlayerchipInfo.ChipStoreMax;
            if (CurAddCellNum < leftover)
            {
                CurAddCellNum += 20;
            }
        });

        EventDelegate.Set(_btnReduce.onClick, () =>
        {
            // Keeps the count at 20 or more, so the popup never offers zero cells; from 40, one
            // click gives 20 and further clicks do nothing.
            if (CurAddCellNum > 20)
            {
                CurAddCellNum -= 20;
            }
        });

        EventDelegate.Set(_btnCancel.onClick, () =>
        {
            _transAddLimitWindow.gameObject.SetActive(false);

        });

        // Sends the count as units of 20, matching the price formula in CurAddCellNum, so 60 cells
        // sends 3. The popup closes right after sending, without waiting for a reply.
        EventDelegate.Set(_btnOKAdd.onClick, () =>
        {
            //发送扩展请求
            GameSystem.Instance.NetworkProxy.ChipLibraryExpand(CurAddCellNum / 20);

            //隐藏窗口
            _transAddLimitWindow.gameObject.SetActive(false);
        });

        //去芯片仓库
        EventDelegate.Set(_btnChipCangku.onClick, () =>
        {
            // Hides the tips popup, restores the draw window and hides any open result panel, so
            // the draw screen is reset before navigating away.
            _transTipsWindow.gameObject.SetActive(false);

            //重置芯片抽卡界面
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIchipCoreBuy.SetWindowActive(true);
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIChipBuyResult != null)
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIChipBuyResult.gameObject.SetActive(false);

            //去芯片仓库
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.ChipLibrary;
            // The operation type is assigned before NavigateTo is called, so the store controller
            // already holds ChipLibrary when navigation runs.
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
        });
        // Same steps as the store button above; this second button is the one
        // ShowTipsOnGetMaxLimit shows when no more cells can be added.
        EventDelegate.Set(_btnChipCangku2.onClick, () =>
        {
            _transTipsWindow.gameObject.SetActive(false);

            //重置芯片抽卡界面
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIchipCoreBuy.SetWindowActive(true);
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIChipBuyResult != null)
                GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.UIChipBuyResult.gameObject.SetActive(false);

            //去芯片仓库
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.ChipLibrary;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
        });

        //扩充上限
        EventDelegate.Set(_btnAddLimit.onClick, () =>
        {
            // The tips popup closes before the add-limit popup opens. The count there was already
            // reset to 20 by ShowTipsOnAddChipLimit, the only method that shows this button.
            _transTipsWindow.gameObject.SetActive(false);
            ShowAddLimitWindow();
        });

        //隐藏提示窗口
        EventDelegate.Set(_btnCloseTipWindow.onClick, () =>
        {
            _transTipsWindow.gameObject.SetActive(false);
        });

        //隐藏单击购买一次时的帮助窗口
        UIEventListener.Get(_transConliderOnBuyOnce.gameObject).onClick = delegate(GameObject go)
        {
            // The collider's parent is the HelpTips transform, so one click on it hides the whole
            // tip.
            _transConliderOnBuyOnce.transform.parent.gameObject.SetActive(false);
        };
        //隐藏单击批量购买时的帮助窗口
        UIEventListener.Get(_transConliderOnBuyMore.gameObject).onClick = delegate(GameObject go)
        {
            _transConliderOnBuyMore.transform.parent.gameObject.SetActive(false);
        };
        //单击单次购买帮助按钮事件
        EventDelegate.Set(_btnHelpOnBuyOnce.onClick, () =>
        {
            _transHelpOnBuyOnce.gameObject.SetActive(true);
            _lblHelpChipDesOnBuyOnce.text = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.getChipCoreDes();
        });
        //单击批量购买帮助按钮时间
        EventDelegate.Set(_btnHelpOnBuyMore.onClick, () =>
        {
            _transHelpOnBuyMore.gameObject.SetActive(true);
            _lblHelpChipDesOnBuyMore.text = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.getChipCoreDes();
        });

        //单击购买一次的时间
        EventDelegate.Set(_btnBuyOnce.onClick, () =>
        {
            enumChipBuyType buyType;
            // A true result from isCDToFreeBuyChipCore selects a paid BuyOnce, and false selects
            // BuyFree. If isEnableToBuyChip rejects that type, the click does nothing.
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isCDToFreeBuyChipCore() == true)
            {
                buyType = enumChipBuyType.BuyOnce;
            }
            else
            {
                buyType = enumChipBuyType.BuyFree;
            }

            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isEnableToBuyChip(buyType))
            {
                OnBtnBeginBuy(buyType);
            }
        });

        //批量购买事件
        EventDelegate.Set(_btnBuyMore.onClick, () =>
        {
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isEnableToBuyChip(enumChipBuyType.BuyMore))
            {
                OnBtnBeginBuy(enumChipBuyType.BuyMore);
            }
        });

        //关闭抽卡界面的事件
        EventDelegate.Set(_btnClose.onClick, () =>
        {
            OnBtnCloseBuyChipWindow();
        });

        _btnBuyOnce.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnAddLimit.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnBuyMore.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCancel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChipCangku.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChipCangku2.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCloseTipWindow.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnHelpOnBuyMore.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnHelpOnBuyOnce.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnOKAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnReduce.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);


    }

    /// <summary>
    /// Prepares the tips popup for a store that is over capacity. It resets the add count to 20,
    /// which also refreshes the cell and diamond labels, and shows the store and add-limit buttons
    /// while hiding the second store button.
    /// </summary>
    public void ShowTipsOnAddChipLimit()
    {

        CurAddCellNum = 20;

        _transTipsWindow.gameObject.SetActive(true);
        _btnChipCangku2.gameObject.SetActive(false);
        _btnChipCangku.gameObject.SetActive(true);
        _btnAddLimit.gameObject.SetActive(true);

        _lblTipsDes.text = "当前芯片仓库容量已超上限，是否清理芯片仓库，或扩充芯片仓库上限";
    }

    /// <summary>
    /// Only the cell label is rewritten here; the diamond label keeps the value the CurAddCellNum
    /// setter last wrote.
    /// </summary>
    public void ShowAddLimitWindow()
    {
        _transAddLimitWindow.gameObject.SetActive(true);
        _lblCellNum.text = _curAddCellNum.ToString();
    }

    /// <summary>
    /// Variant for a store that cannot grow any more: only the second store button stays visible,
    /// and the add count is left unchanged.
    /// </summary>
    public void ShowTipsOnGetMaxLimit()
    {
        _transTipsWindow.gameObject.SetActive(true);
        _lblTipsDes.text = "当前芯片背包已达到最大上限，不可扩充，是否清理芯片仓库。";
        _btnChipCangku2.gameObject.SetActive(true);

        _btnChipCangku.gameObject.SetActive(false);
        _btnAddLimit.gameObject.SetActive(false);
    }

    public void SetWindowActive(bool isActive)
    {
        _transWindow.gameObject.SetActive(isActive);
    }


    public void UpdateUI()
    {
        updateOnceBuyUI();
        updateMoreBuyUI();
    }

    /// <summary>
    /// 更新单次抽芯片的显示信息
    /// </summary>
    void updateOnceBuyUI()
    {
        //判断拥有的免费购买机会，若无免费机会，则显示购买价格，否则，显示倒计时
        bool isCanFreeBuy = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isCDToFreeBuyChipCore();

        // With a true result, the label counts down to NextFreeBuyTime; otherwise the free text is
        // shown at once.
        if (isCanFreeBuy)
        {
            var listeners = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.TimerListenerList;
            long endTimeCD = GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.NextFreeBuyTime;
            // Stops the previous countdown if it is still in the controller's list, before the
            // reference is replaced below.
            if (TimeEventListener != null && listeners.Contains(TimeEventListener))
            {
                GameSystem.Instance.SyncTimeManager.RemoveTimeListener(TimeEventListener);
                listeners.Remove(TimeEventListener);
            }

            // NextFreeBuyTime is in milliseconds and the timer takes seconds, so integer division
            // turns 90,500 ms into 90. The label is refreshed once per second.
            TimeEventListener = GameSystem.Instance.SyncTimeManager.AddTimeListener(endTimeCD / 1000, true)
                      .SetIntervalTime(1f)
                      .OnUpdate(() =>
                      {
                          // Ticks leave the label alone while the buy controller's object is
                          // inactive. The remaining time is the end instant minus the server's
                          // current time, formatted by CommonService.
                          if (GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.gameObject.IsActive())
                          {
                              TimeSpan ts = endTimeCD.MillisecondsToDateTime() - GameSystem.Instance.SyncTimeManager.ServerTimeNow;
                              _lblRemainFreeTime.text = string.Format("[F1C832]{0}[-][00D0D5] 后免费[-]", GameSystem.Instance.CommonService.GetRemainTimeString(ts));
                          }
                      })
                      .OnComplete(() =>
                      {
                          _lblRemainFreeTime.text = "本次购买免费";
                          _lblDiamondOnce.text = freePrice.ToString();

                      })
                      .Start();

            // Registered in the controller's list so the check above can find and stop it on the
            // next call.
            listeners.Add(TimeEventListener);
        }
        else
        {
            _lblRemainFreeTime.text = "本次购买免费";
        }
        // Runs after the timer is set up, so it sets the starting price: the chip_lottery_diamond
        // parameter while waiting for the free draw, or freePrice when the draw is free.
        _lblDiamondOnce.text = isCanFreeBuy ? GameSystem.Instance.ResourseManager.GetGameParamStringValue("chip_lottery_diamond") : freePrice.ToString();

        //折扣处理
        var discountOnceFlagValue = GameSystem.Instance.ResourseManager.GetGameParamIntValue("discout_lottery_single");
        // A value under 10000 shows the discount badge. The text is the value divided by 1000 and
        // rounded to two places, so 8500 shows 8.5折, while 10000 hides the badge.
        _lblDiscountOnce.parent.gameObject.SetActive(discountOnceFlagValue < 10000);
        _lblDiscountOnce.text = string.Format("{0}折", Math.Round(discountOnceFlagValue * 1.0f / 1000f, 2));
        // The need_times_purple_chip translation is used as a format string, with the remaining
        // draw count as its {0}.
        _lblTipsOnce.text = string.Format(Extensions.Translate("need_times_purple_chip"), GameSystem.Instance.PlayerInfo.PlayerBuyChipCoreInfo.RemainTimesToGetPurpleChip);
    }

    /// <summary>
    /// 更新批量抽芯片UI
    /// </summary>
    void updateMoreBuyUI()
    {
        // The ten-draw panel has no free state or countdown. Its price comes straight from
        // GetDiamondsToBuyChip(BuyMore), and its badge uses discout_lottery with the same rule as
        // the single draw.
        _lblDiamondMore.text = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.GetDiamondsToBuyChip(enumChipBuyType.BuyMore).ToString();

        var discountMoreFlagValue = GameSystem.Instance.ResourseManager.GetGameParamIntValue("discout_lottery");
        _lblDiscountMore.parent.gameObject.SetActive(discountMoreFlagValue < 10000);
        _lblDiscountMore.text = string.Format("{0}折", Math.Round(discountMoreFlagValue * 1.0f / 1000f, 2));

    }

    /// <summary>
    /// Closing goes through the main menu's GoBack rather than hiding this object directly.
    /// </summary>
    public void OnBtnCloseBuyChipWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }
}
