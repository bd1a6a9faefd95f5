/*
 * Displays the first-recharge activity window with its award grid and a rotating preview of the
 * reward tank. OnInitMenu finds the widgets and builds one award item per reward entry parsed from
 * the activity template. OnNavigatedTo hooks the activity callbacks, gives the preview camera a
 * fresh render texture, and loads the tank model with a repeating animation. OnNavigatingFrom
 * destroys the model and effect, clears the callbacks and stops the animation loop.
 * changeButtonState chooses what the main button does from the activity state.
 */
using Net.Model;
using System;
using System.Collections.Generic;
using UnityEngine;

public class FirstRechargeController : LobbyMenuBase
{
    private Transform _lblContentChinese;
    private Transform _lblContentEnglish;
    private UILabel _lblTip;
    private UIGrid _gridRechargeItem;
    private UIButton _btnRecharge;
    private UILabel _lblButtonContent;
    private UIButton _btnClose;
    private Transform _rewardTankModel;
    private GameObject _goFirstRechageTankModel;
    private GameObject _goTankAttackEffect;

    private UITexture _tankPrevTexture;
    private Camera _camTankShow;
    private RenderTexture _tankRenderTexture;

    t_activity_templete activityTemplete;

    public bool IsFirstRecharge = false;

    //加载项目时进行初始化
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // Receiving the reward closes the window, and an activity sync re-evaluates the button.
        // Both hooks are removed in OnNavigatingFrom.
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ReceiveActivityRewardBack = closeWindow;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnSyncActivityBack = changeButtonState;
        // A texture left from an earlier visit is detached from the camera, then released and
        // destroyed before a new one replaces it.
        if (_tankRenderTexture != null)
        {
            _camTankShow.targetTexture = null;
            _tankRenderTexture.Release();
            Destroy(_tankRenderTexture);
        }
        _tankRenderTexture = new RenderTexture(600, 300, 24, RenderTextureFormat.Default);
        _tankRenderTexture.antiAliasing = 4;
        _tankRenderTexture.generateMips = false;
        _tankRenderTexture.hideFlags = HideFlags.DontSave;
        _tankRenderTexture.wrapMode = TextureWrapMode.Clamp;

        _camTankShow.targetTexture = _tankRenderTexture;

        _tankPrevTexture.mainTexture = _tankRenderTexture;
        // The model and effect are loaded only when neither exists. OnNavigatingFrom destroys
        // them, so normally each visit reloads them.
        if (_goFirstRechageTankModel == null && _goTankAttackEffect == null)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.InitTankModelDateAndPlay(activityTemplete.tank_reward, _rewardTankModel, (tankObj, tankEffectObj) =>
            {
                this._goFirstRechageTankModel = tankObj;
                this._goTankAttackEffect = tankEffectObj;
            },
                delegate
                {
                    // The animation loop starts only after loading completes: first play after 1
                    // second, then every 5 seconds.
                    InvokeRepeating("LoopPlayTankAnim", 1f, 5f);
                }
            );
        }
        else
        {
            _goFirstRechageTankModel.GetComponent<Animation>().Stop();
        }

        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType == 6)
        {
            _lblContentChinese.gameObject.SetActive(false);
            _lblContentEnglish.gameObject.SetActive(false);
        }
        else
        {
            _lblContentChinese.gameObject.SetActive(false);
            _lblContentEnglish.gameObject.SetActive(false);
        }

        // Sets the button action for the current state; the sync callback calls it again later.
        changeButtonState();
    }

    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        if (_goFirstRechageTankModel != null)
        {
            // DestroyImmediate removes the model at once, so the next OnNavigatedTo sees null
            // references and reloads.
            DestroyImmediate(_goFirstRechageTankModel);
        }
        if (_goTankAttackEffect != null)
        {
            DestroyImmediate(_goTankAttackEffect);
        }
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ReceiveActivityRewardBack = null;
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.OnSyncActivityBack = null;
        // Stops the repeating call started after the model loaded.
        CancelInvoke("LoopPlayTankAnim");
        base.OnNavigatingFrom(onComplete);
    }

    public override void OnInitMenu()
    {
        base.OnInitMenu();
        this._lblContentChinese = transform.Find("Window/TitleContextChinese");
        this._lblContentEnglish = transform.Find("Window/TitleContextEnglish");
        this._lblTip = transform.Find("Window/Label").GetComponent<UILabel>();
        this._gridRechargeItem = transform.Find("Window/Grid").GetComponent<UIGrid>();
        this._btnRecharge = transform.Find("Window/BtnRecharge").GetComponent<UIButton>();
        this._lblButtonContent = _btnRecharge.transform.Find("lblReceive").GetComponent<UILabel>();
        this._btnClose = transform.Find("Window/btnClose").GetComponent<UIButton>();
        this._camTankShow = transform.Find("Window/rewardTankModel/Camera").GetComponent<Camera>();
        this._rewardTankModel = _camTankShow.transform.Find("TankPrevContainer");
        this._tankPrevTexture = transform.Find("Window/textureTankPrev").GetComponent<UITexture>();
        // The first template whose activity group is FirstRecharge supplies both the awards and
        // the reward tank.
        activityTemplete = GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.Find(p => p.activity_group == (int)AvtivityGroupType.FirstRecharge);
        if (activityTemplete != null)
        {
            List<AwardsInfo> awards = new List<AwardsInfo>();
            // Property rewards come first in the grid, followed by item rewards.
            awards.AddRange(getAwardsInfoList(activityTemplete.prop_reward, AwardType.Property));
            awards.AddRange(getAwardsInfoList(activityTemplete.item_reward, AwardType.DaoJv));
            UnityEngine.Object firstAwardItem = transform.GetGameParam("FristRechargeItem");
            foreach (AwardsInfo info in awards)
            {
                // Each award gets a copy of the item prefab. The copy is parented to the grid with
                // its local transform reset, so the grid alone decides its placement.
                GameObject obj = Instantiate(firstAwardItem) as GameObject;
                obj.transform.parent = _gridRechargeItem.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localRotation = Quaternion.identity;
                obj.transform.localScale = Vector3.one;
                FristAwardItemController awardItem = obj.AddComponent<FristAwardItemController>();
                awardItem.Data = info;
                awardItem.Init();
            }
            // Repositions once, after every item is added.
            _gridRechargeItem.BeginReposition();
        }

        EventDelegate.Set(_btnClose.onClick, closeWindow);
    }

    private void changeButtonState()
    {
        ActivityStateInfo firstActivityInfo = GameSystem.Instance.PlayerInfo.PlayerActivityInfo.ActivityStateInfoList.Find(p => p.ActivityGroup == AvtivityGroupType.FirstRecharge);
        if (firstActivityInfo != null)
        {
            // States other than these two leave the button as it was. EventDelegate.Set replaces
            // the previous handler, so re-evaluating does not stack actions.
            switch (firstActivityInfo.State)
            {
                case ActivityState.TiaoJianNoReach:
                    GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.FristRecharge_Check,TalkDataEventOperation.IsSucceed, "True");
                    EventDelegate.Set(_btnRecharge.onClick, () =>
                    {
                        ModuleInfo moduleInfo = GameSystem.Instance.PlayerInfo.ModuleStateList.Find(p => p.Module == Module.shop);
                        // A missing shop module entry counts as open; only an entry marked Close
                        // shows the notice.
                        if (moduleInfo != null && moduleInfo.State == ModuleState.Close)
                        {
                            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("Shop_NoOpen".Translate());
                        }
                        else
                        {
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.TabType = ShopTabType.Diamond;
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.NavigateTo();
                        }
                    });
                    break;
                case ActivityState.TiaoJianReach:
                    _btnRecharge.transform.Find("spBuyTank").gameObject.SetActive(false);
                    _lblButtonContent.text = "FirstRecharge_LingQu".Translate();
                    GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.FristRecharge_Get, TalkDataEventOperation.IsSucceed, "True");
                    EventDelegate.Set(_btnRecharge.onClick, () =>
                    {
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
                        // The loading overlay started here stays up until the reward callback
                        // closes the window.
                        GameSystem.Instance.NetworkProxy.CsReceiveActiveReward(firstActivityInfo.ActivityTempleteID);
                    });
                    break;
            }
        }
    }

    void closeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    /// <summary>
    /// Parses "id:count" pairs separated by '|'. For example "3:100|5:2" gives two awards, TypeID 3
    /// with Number 100 and TypeID 5 with Number 2. A null or empty string returns an empty list.
    /// </summary>
    private List<AwardsInfo> getAwardsInfoList(string strAward, AwardType type)
    {
        List<AwardsInfo> awardsInfoList = new List<AwardsInfo>();
        if (strAward != null && strAward != string.Empty)
        {
            string[] strArray = strAward.Split('|');
            AwardsInfo awardsInfo = null;
            for (int i = 0; i < strArray.Length; i++)
            {
                string[] award = strArray[i].Split(':');
                awardsInfo = new AwardsInfo();
                awardsInfo.AwardType = type;
                awardsInfo.TypeID = int.Parse(award[0]);
                awardsInfo.Number = int.Parse(award[1]);
                awardsInfoList.Add(awardsInfo);
            }
        }
        return awardsInfoList;
    }

    /// <summary>
    /// Called by InvokeRepeating; each part is skipped if it has been destroyed.
    /// </summary>
    private void LoopPlayTankAnim()
    {
        if (_goFirstRechageTankModel != null)
        {
            _goFirstRechageTankModel.GetComponent<Animation>().Play();
        }
        if (_goTankAttackEffect != null)
        {
            _goTankAttackEffect.SetActive(true);
            _goTankAttackEffect.GetComponent<EffectController>().PlayHighQuality();
        }
    }
}
