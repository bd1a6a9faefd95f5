/*
 * Runs the item purchase window, where the player picks how many sale packages of one item to buy.
 * Init must run first: it finds the child widgets by fixed paths and wires the buttons.
 * ShowPropBuyWindow then fills the window from the item template and resets the count to one
 * package. The add, subtract and max buttons change packageNum, and updatePropInfo recomputes
 * propCount and the shown cost from it. The OK handler reads propCount to check the player's funds
 * and send the purchase.
 */
using System.Collections;
using Net.Model;
using UnityEngine;

/// <summary>
/// Dao ju buy window controller.
/// 道具购买窗口控制器。
/// </summary>
public class DaoJvBuyWindowController : MonoBehaviour
{
    //道具窗口控件
    private UILabel labelTitle;//道具窗口的Title(道具购买)
    private UISprite spritePropIcon;
    private UILabel labelDescription;
    private Transform spriteCoin;//金币背景
    private Transform spriteDiamond;//钻石背景
    private UILabel labelCoinNeedMoney;//金币花费Label
    private UILabel labelCoinMyMoney;//我的金币数
    private UILabel labelDiamondNeedMoney;//钻石花费Label
    private UILabel labelDiamondMyMoney;//我的钻石数
    private UILabel labelPackageCount;
    private UIButton btnSubTract;
    private UIButton btnAdd;
    private UIButton btnOK;
    private UIButton btnClose;
    /// <summary>
    /// Set by ShowPropBuyWindow; every price, count and id used later is read from it.
    /// </summary>
    private t_item_templete currPropTemplete;//记录当前道具的模板

    /// <summary>
    /// Total items to buy, always sell_num times packageNum once updatePropInfo has run.
    /// </summary>
    private int propCount;//道具数量
    private int packageNum;//=propCount/道具售卖数量
    private UILabel lblBuyCount;

    private UIButton _btnBuyMax;

    private IProp _curProp;

    public IProp CurProp
    {
        get { return _curProp; }
        set { _curProp = value; }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        labelTitle = transform.FindChild("Window/LabelTitle").GetComponent<UILabel>();
        labelDescription = transform.FindChild("Window/LabelDescription").GetComponent<UILabel>();
        spritePropIcon = transform.FindChild("Window/SpritePropIcon").GetComponent<UISprite>();
        spriteCoin = transform.FindChild("Window/Money/Coin");
        spriteDiamond = transform.FindChild("Window/Money/Diamond");
        labelCoinNeedMoney = transform.FindChild("Window/Money/Coin/LabelNeedMoney").GetComponent<UILabel>();
        labelCoinMyMoney = transform.FindChild("Window/Money/Coin/LabelMyMoney").GetComponent<UILabel>();
        labelDiamondNeedMoney = transform.FindChild("Window/Money/Diamond/LabelNeedMoney").GetComponent<UILabel>();
        labelDiamondMyMoney = transform.FindChild("Window/Money/Diamond/LabelMyMoney").GetComponent<UILabel>();
        labelPackageCount = transform.FindChild("Window/BuyNum/LabelPropNum").GetComponent<UILabel>();
        btnSubTract = transform.FindChild("Window/BuyNum/BtnSubtract").GetComponent<UIButton>();
        btnAdd = transform.FindChild("Window/BuyNum/BtnAdd").GetComponent<UIButton>();
        btnOK = transform.FindChild("Window/BtnOK").GetComponent<UIButton>();
        btnClose = transform.FindChild("Window/BtnClose").GetComponent<UIButton>();
        lblBuyCount = transform.FindChild("Window/SpritePropIcon/LabelNum").GetComponent<UILabel>();
        _btnBuyMax = transform.Find("Window/BuyNum/BtnMax").GetComponent<UIButton>();

        // Set replaces any handlers already on the OK button, while the close and max buttons
        // below get theirs added to the existing list.
        EventDelegate.Set(btnOK.onClick, onBtnBuyProp);

        EventDelegate.Add(btnClose.onClick, () =>
        {
            transform.gameObject.SetActive(false);
        });
        EventDelegate.Add(_btnBuyMax.onClick, () => {
            OnBtnBuyMaxPropCount();
        });

        // Press listeners, not clicks, drive these buttons so a held press keeps counting through
        // the coroutines.
        UIEventListener.Get(btnAdd.gameObject).onPress = OnPressAddPropBtn;
        UIEventListener.Get(btnSubTract.gameObject).onPress = OnPressSubTractBtn;

        btnSubTract.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnOK.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnBuyMax.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        // Keeps the count at one package even before the first ShowPropBuyWindow.
        packageNum = 1;
    }
    /// <summary>
    /// 显示道具购买窗口
    /// </summary>
    /// <param name="propInfo"></param>
    ///
    public void ShowPropBuyWindow(IProp propInfo)
    {
        transform.gameObject.SetActive(true);
        CurProp = propInfo;
        currPropTemplete = propInfo.GetPropTemplete();
        labelTitle.text = (currPropTemplete.name).Translate();
        labelDescription.text = propInfo.GetPropDes();
        spritePropIcon.spriteName = propInfo.PropIcon;

        // The dearer currency decides which panel is shown; when coin equals diamond, the diamond
        // panel is used.
        if (currPropTemplete.coin > currPropTemplete.diamond)
        {
            spriteCoin.gameObject.SetActive(true);
            spriteDiamond.gameObject.SetActive(false);
            // Starting cost is for one package, e.g. a coin price of 10 and sell_num 5 show 50.
            labelCoinNeedMoney.text = (currPropTemplete.coin * currPropTemplete.sell_num).ToString();
            labelCoinMyMoney.text = GameSystem.Instance.PlayerInfo.Coin.ToString();
        }
        else 
        {
            spriteCoin.gameObject.SetActive(false);
            spriteDiamond.gameObject.SetActive(true);
            labelDiamondNeedMoney.text = (currPropTemplete.diamond * currPropTemplete.sell_num).ToString();
            labelDiamondMyMoney.text = GameSystem.Instance.PlayerInfo.Diamond.ToString();
        }

        // Resets the count so a previous purchase's amount doesn't carry over into the new window.
        packageNum = 1;
        labelPackageCount.text = packageNum.ToString();
        lblBuyCount.gameObject.SetActive(true);
        lblBuyCount.text = currPropTemplete.sell_num.ToString();
        // Matches propCount to one package, so pressing OK at once buys sell_num items.
        propCount = currPropTemplete.sell_num;
    }
    /// <summary>
    /// 购买道具
    /// </summary>
    private void onBtnBuyProp()
    {
        // The purchase is sent in the greater price's currency, as the window shows it; when the
        // two are equal, nothing is sent and the window just closes.
        if (currPropTemplete.diamond > currPropTemplete.coin)
        {
            // The checked cost is items times unit price, the same figure the cost label shows.
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Diamond, propCount * currPropTemplete.diamond))
            {
                // Starts the waiting indicator held by the item list window just before the buy
                // request goes out.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.SendDaoJvBuy(currPropTemplete.id, propCount);
            }
            else
            {
                // Not enough funds opens the shop dialog for that currency instead of sending
                // anything.
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Diamond, null);
            }
        }
        else if (currPropTemplete.coin > currPropTemplete.diamond)
        {
            if (GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.IsMoneyEnough(CostType.Coin, propCount * currPropTemplete.coin))
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.SendDaoJvBuy(currPropTemplete.id, propCount);
            }
            else
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DialogBuy.ShowDialogToShop(CostType.Coin, null);
            }
        }

        // Closes the window in every branch, including after the shop dialog was opened.
        transform.gameObject.SetActive(false);
    }

    private void OnBtnBuyMaxPropCount()
    {
        // Jumps straight to the item's MaxBuyNum packages and refreshes the count and cost labels.
        packageNum = CurProp.MaxBuyNum;
        updatePropInfo();
    }

    private void OnPressAddPropBtn(GameObject go, bool isPressed)
    {
        // Removes any click handler from the add button on each press or release, so only the
        // press listener changes the count.
        UIEventListener.Get(btnAdd.gameObject).onClick = null;
        if (isPressed && go == btnAdd.gameObject)
        {
            // Press starts stepping the count; release, or a press on another object, stops every
            // coroutine on this component.
            StartCoroutine(beginAddPropOnPress());
        }
        else
        {
            StopAllCoroutines();
        }
    }

    /// <summary>
    /// 在按下减少道具按钮
    /// </summary>
    /// <param name="go"></param>
    /// <param name="isPressed"></param>
    private void OnPressSubTractBtn(GameObject go, bool isPressed)
    {
        if (isPressed && go == btnSubTract.gameObject)
        {
            StartCoroutine(beginSubTractPropOnPress());
        }
        else
        {
            StopAllCoroutines();
        }
    }
    /// <summary>
    /// 启动减少道具按下事件
    /// </summary>
    /// <returns></returns>
    IEnumerator beginSubTractPropOnPress()
    {
        // The first step happens right on the press, then one more every 0.2 seconds while held,
        // never going below one package.
        while (packageNum > 1)
        {
            packageNum--;
            updatePropInfo();
            yield return new WaitForSeconds(0.2f);
        }
    }
    /// <summary>
    /// 启动增加道具按下事件
    /// </summary>
    /// <returns></returns>
    IEnumerator beginAddPropOnPress()
    {
        // Counts up to MaxBuyNum packages, one every 0.2 seconds while held.
        while (packageNum < CurProp.MaxBuyNum)
        {
            packageNum++;
            updatePropInfo();
            yield return new WaitForSeconds(0.2f);
        }
    }
    /// <summary>
    /// 同步道具数量信息
    /// </summary>
    void updatePropInfo()
    {
        // Example: sell_num 5 and packageNum 3 give 15 items; at a coin price of 10 the label
        // reads 150.
        propCount = currPropTemplete.sell_num*packageNum;
        labelPackageCount.text = packageNum.ToString();
        // Updates only the label of the currency panel ShowPropBuyWindow made visible, using the
        // same comparison.
        if (currPropTemplete.coin > currPropTemplete.diamond)
        {
            labelCoinNeedMoney.text = (currPropTemplete.coin * propCount).ToString();
        }
        else
        {
            labelDiamondNeedMoney.text = (currPropTemplete.diamond * propCount).ToString();
        }
    }

}
