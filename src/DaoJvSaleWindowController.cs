/*
 * Runs the item sale window, where the player sells some of an owned item for coin. Init finds the
 * widgets and wires the buttons; ShowPropSaleWindow then loads the item and resets the count to
 * one. The add, subtract and max buttons change propCount and updateSalePropInfo redraws the count
 * and total price. When the item is equipped, the most that can be sold is the owned count less
 * the in-battle limit. OK sends the sale of propCount items and closes the window.
 */
using System.Collections;
using Net.Model;
using UnityEngine;

/// <summary>
/// 道具出售窗口的控制器
/// </summary>
public class DaoJvSaleWindowController :MonoBehaviour
{
    //道具出售窗口控件
    private UISprite spritePropIcon;//道具图片
    private UILabel labelTitle;//道具名称
    private UILabel labelDescription;//道具描述
    private UILabel labelMoney;//出售价格
    private UILabel labelSaleCount;//出售道具
    private UIButton btnSubtract;
    private UIButton btnAdd;
    private UIButton btnOk;
    private UIButton btnClose;
    private t_item_templete currPropTemplete;//记录当前道具的模板

    private IProp _propInfo;

    private UIButton _btnMaxSale;

    /// <summary>
    /// Number of items to sell; ShowPropSaleWindow starts it at one.
    /// </summary>
    private int propCount;

    public IProp PropInfo
    {
        get { return _propInfo; }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        spritePropIcon = transform.FindChild("Window/SpritePropIcon").GetComponent<UISprite>();
        labelTitle = transform.FindChild("Window/LabelTitle").GetComponent<UILabel>();
        labelDescription = transform.FindChild("Window/LabelDescription").GetComponent<UILabel>();
        labelMoney = transform.FindChild("Window/Money/LabelMoney").GetComponent<UILabel>();
        labelSaleCount = transform.FindChild("Window/SaleNum/LabelPropNum").GetComponent<UILabel>();
        btnSubtract = transform.FindChild("Window/SaleNum/BtnSubtract").GetComponent<UIButton>();
        btnAdd = transform.FindChild("Window/SaleNum/BtnAdd").GetComponent<UIButton>();
        btnOk = transform.FindChild("Window/BtnOK").GetComponent<UIButton>();
        btnClose = transform.FindChild("Window/BtnClose").GetComponent<UIButton>();
        _btnMaxSale = transform.Find("Window/SaleNum/BtnMax").GetComponent<UIButton>();
        
        EventDelegate.Set(btnOk.onClick, onClickSaleProp);
        EventDelegate.Set(btnClose.onClick, () =>
        {
            transform.gameObject.SetActive(false);
        });
        EventDelegate.Set(_btnMaxSale.onClick, () =>
        {
            OnBtnSaleMaxPropCount();
        });
        UIEventListener.Get(btnAdd.gameObject).onPress = OnPressAddPropBtn;
        UIEventListener.Get(btnSubtract.gameObject).onPress = OnPressSubTractBtn;

        _btnMaxSale.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnSubtract.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnOk.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
    }
    /// <summary>
    /// 显示出售道具的窗口
    /// </summary>
    /// <param name="propInfo"></param>
    public void ShowPropSaleWindow(IProp propInfo)
    {
        transform.gameObject.SetActive(true);

        _propInfo = propInfo;
        currPropTemplete = propInfo.GetPropTemplete();
        labelTitle.text = (currPropTemplete.name).Translate();
        // Shows the unit price, which is also the total for the starting count of one.
        labelMoney.text = currPropTemplete.sell_coin.ToString();
        propCount = 1;
        labelSaleCount.text = propCount.ToString();
        spritePropIcon.spriteName = propInfo.PropIcon;

        labelDescription.text = propInfo.GetPropDes();
    }
    /// <summary>
    /// 出售道具
    /// </summary>
    private void onClickSaleProp()
    {
        // Sends the template id and the count, then closes the window at once without waiting for
        // a reply.
        GameSystem.Instance.NetworkProxy.SendDaoJvSale(currPropTemplete.id, propCount);
        transform.gameObject.SetActive(false);
        Logger.Log("出售道具：" + currPropTemplete.name + " 数量：" + propCount);
    }

    private void OnBtnSaleMaxPropCount()
    {
        // An equipped copy of this item means part of the stock is held back for battle.
        var equippedPropItem =
            GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.IsEquipped && p.PropID == currPropTemplete.id);
        if (equippedPropItem == null)
            propCount = PropInfo.PropCount;
        else
        {
            var inBattleNum = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PropUpperLimitInBattle;
            // Example: 20 owned with a battle limit of 5 gives 15; if no more than the limit are
            // owned, the count stays at one.
            propCount = Mathf.Max(1, PropInfo.PropCount - inBattleNum);
        }
        updateSalePropInfo();
    }

    private void OnPressAddPropBtn(GameObject go, bool isPressed)
    {
        if (isPressed && go == btnAdd.gameObject)
        {
            StartCoroutine(beginAddPropOnPress());
        }
        else
        {
            // Release, or a press on another object, stops every coroutine on this component,
            // ending any held count.
            StopAllCoroutines();
        }
    }
    
    private void OnPressSubTractBtn(GameObject go, bool isPressed)
    {
        if (isPressed && go == btnSubtract.gameObject)
        {
            StartCoroutine(beginSubTractPropOnPress());
        }
        else
        {
            StopAllCoroutines();
        }
    }

    IEnumerator beginSubTractPropOnPress()
    {
        // Steps down at once on the press and then every 0.2 seconds while held, stopping at one.
        while (propCount > 1)
        {
            propCount--;
            updateSalePropInfo();
            yield return new WaitForSeconds(0.2f);
        }
    }

    IEnumerator beginAddPropOnPress()
    {
        var equippedPropItem =
            GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.IsEquipped && p.PropID == currPropTemplete.id);
        // Same limit as the max button, but without its lower bound; e.g. 8 owned with a limit of
        // 3 gives 5, and a limit at or above the stock gives a cap the count is already at or
        // past, so the loop never runs.
        int maxSale = equippedPropItem == null ? PropInfo.PropCount :
            PropInfo.PropCount - GameSystem.Instance.PlayerInfo.PlayerPropInfo.PropUpperLimitInBattle;
        while (propCount < maxSale)
        {
            propCount++;
            updateSalePropInfo();
            yield return new WaitForSeconds(0.2f);
        }
    }

    void updateSalePropInfo()
    {
        labelSaleCount.text = propCount.ToString();
        // Total price is count times unit price, e.g. 4 items at 25 coin show 100.
        labelMoney.text = (propCount * currPropTemplete.sell_coin).ToString();
    }
}
