/*
 * Runs the tank growth line menu, where each tank entry in the prefab becomes a clickable item.
 * OnInitMenu reads four label colours and attaches a TankGrowthLineTankItem to every child whose
 * GameParamStringInfo has a non-empty "TankID". Each time the menu is shown, every item loads its
 * icon, type sprite, name, name colour and owned mark; then the equipped tank is marked and
 * TankIDToFocus is focused. Items read those colours, and report clicks back, through the
 * GameSystem path to TankGrowthLineController rather than a stored reference. Going back restores
 * the main menu, clears the icons and frees assets one second later.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Net.Model;

public class TankGrowthLineController : LobbyMenuBase
{
    #region fields
    /// <summary>
    /// Read by OnNavigatedTo and rewritten by FocusTankGrowthItem only when an item matches, so
    /// showing the menu again refocuses the last focused tank.
    /// </summary>
    private int _tankIDToFocus;

    /// <summary>
    /// Copied from the bottom table labels in OnInitMenu; items use them to colour tank names, so
    /// they must be read before any BeginLoadTankInfo call.
    /// </summary>
    private Color _pinzhiAColor;
    private Color _pinzhiBColor;
    private Color _pinzhiCColor;
    private Color _pinzhiDColor;

    private UIScrollViewEx _scrollViewTankList;

    /// <summary>
    /// Item currently showing the equipped mark, kept so the mark can be cleared before another
    /// item gets it.
    /// </summary>
    private TankGrowthLineTankItem _selectionTankGrowthItem;

    /// <summary>
    /// Item currently showing the focus sprite; FocusTankGrowthItem unfocuses it before focusing a
    /// new one.
    /// </summary>
    private TankGrowthLineTankItem _focusTankGrowthItem;

    /// <summary>
    /// Filled once in OnInitMenu, in GetComponentsInChildren order; lookups by ID use List.Find, so
    /// with duplicate IDs only the first item is found.
    /// </summary>
    private List<TankGrowthLineTankItem> _tankGrowthLineTankItemList = new List<TankGrowthLineTankItem>(); 
    #endregion

    #region property
    public int TankIDToFocus
    {
        get { return _tankIDToFocus; }
        set { _tankIDToFocus = value; }
    }

    public Color PinzhiAColor { get { return _pinzhiAColor; } }

    public Color PinzhiBColor { get { return _pinzhiBColor; } }

    public Color PinzhiCColor { get { return _pinzhiCColor; } }

    public Color PinzhiDColor { get { return _pinzhiDColor; } }
    #endregion

    #region public method

    public override void OnInitMenu()
    {
        // CenterOn springs the panel only when its clipping is not None, so soft clipping here is
        // what lets items be centred.
        this._scrollViewTankList = transform.Find("GrowthLineContent/ScrollViewer").GetComponent<UIScrollViewEx>();
        _scrollViewTankList.GetComponent<UIPanel>().clipping = UIDrawCall.Clipping.SoftClip;

        UILabel tonnageATypeLb = transform.Find("GrowthLineBottom/Table/PinzhiTable/ContainerPinzhiA/lblTonnageColor").GetComponent<UILabel>();
        UILabel tonnageBTypeLb = transform.Find("GrowthLineBottom/Table/PinzhiTable/ContainerPinzhiB/lblTonnageColor").GetComponent<UILabel>();
        UILabel tonnageCTypeLb = transform.Find("GrowthLineBottom/Table/PinzhiTable/ContainerPinzhiC/lblTonnageColor").GetComponent<UILabel>();
        UILabel tonnageDTypeLb = transform.Find("GrowthLineBottom/Table/PinzhiTable/ContainerPinzhiD/lblTonnageColor").GetComponent<UILabel>();

        _pinzhiAColor = tonnageATypeLb.color;
        _pinzhiBColor = tonnageBTypeLb.color;
        _pinzhiCColor = tonnageCTypeLb.color;
        _pinzhiDColor = tonnageDTypeLb.color;

        // The true argument includes inactive children. Entries with an empty "TankID" are
        // skipped, and int.Parse throws on a value that is not an integer.
        GameParamStringInfo[] tankItems = GetComponentsInChildren<GameParamStringInfo>(true);
        foreach (GameParamStringInfo item in tankItems)
        {
            string strID = item.GetGameParamStringValue("TankID");
            if (!string.IsNullOrEmpty(strID))
            {
                TankGrowthLineTankItem growthItem = item.gameObject.AddComponent<TankGrowthLineTankItem>();
                growthItem.Init(int.Parse(strID));
                _tankGrowthLineTankItemList.Add(growthItem);
            }
        }

        // The base call runs only after the item list and colours are ready.
        base.OnInitMenu();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // The main menu stays hidden until a go-back navigation leaves this menu.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetMainMenuVisible(false);
        initTankGrowthLineTankItems();

        // The equipped mark comes first; focusing then centres the scroll view on TankIDToFocus.
        // If no item has that ID, nothing is focused.
        setCurEquippTankSelected();

        FocusTankGrowthItem(this.TankIDToFocus);
    }

    private void initTankGrowthLineTankItems()
    {
        for (int i = 0; i < _tankGrowthLineTankItemList.Count; i++)
        {
            TankGrowthLineTankItem item = _tankGrowthLineTankItemList[i];
            item.BeginLoadTankInfo();
        }
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        // Cleanup happens only on go-back; navigating forward, for example to the tank preview,
        // leaves the icons and the hidden main menu as they are.
        if (navigateToArgs.IsGoBack)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.SetMainMenuVisible(true);
            for (int i = 0; i < _tankGrowthLineTankItemList.Count; i++)
            {
                TankGrowthLineTankItem item = _tankGrowthLineTankItemList[i];
                item.Unload(); 
            }
            // Bundles are unloaded, unused assets released and a collection forced one second
            // later, after the icon textures have been dropped by Unload.
            GameSystem.Instance.GameBaseController.WaitCallBack(1.0f, () =>
            {
                GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadCurAssetBundleFalse();
                Resources.UnloadUnusedAssets();
                GC.Collect(); 
            } );
        }
    }

    public void GotoTankPreview(int tankID)
    {
        // List.Find returns null when no template has this ID, and that null is then passed to the
        // preview as CurPreviewTank.
        t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager
                                                        .BaseData.t_player_tank_templete_List
                                                        .Find(p => p.id == tankID);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController.CurPreviewTank = tankTemplate;
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPreviewController.NavigateTo();
    }

    #endregion

    #region private method

    private void setCurEquippTankSelected()
    {
        // The old mark is always cleared. If the equipped tank has no item, no mark is shown but
        // the field still holds the old item.
        if (_selectionTankGrowthItem != null)
        {
            _selectionTankGrowthItem.SetEquipedState(false);
        }
        int tankID = GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId;
        TankGrowthLineTankItem newItem = _tankGrowthLineTankItemList.Find(p => p.TankID == tankID);
        if (newItem != null)
        {
            _selectionTankGrowthItem = newItem;
            _selectionTankGrowthItem.SetEquipedState(true);
        }
    }

    public void FocusTankGrowthItem(int tankID)
    {
        // When the ID matches no item, the current item loses focus but TankIDToFocus keeps its
        // previous value.
        if (_focusTankGrowthItem != null)
        {
            _focusTankGrowthItem.Focus(false);
        }
        TankGrowthLineTankItem newItem = _tankGrowthLineTankItemList.Find(p => p.TankID == tankID);
        if (newItem != null)
        {   
            this.TankIDToFocus = tankID;
            // The null callback means nothing runs when the spring finishes.
            newItem.CenterOn(null);
            newItem.Focus(true);
            _focusTankGrowthItem = newItem;
        }
    }

    #endregion
}

/// <summary>
/// One entry of the growth line, attached at runtime to a child that carries a TankID; Init must
/// run before any other member.
/// </summary>
public class TankGrowthLineTankItem : MonoBehaviour
{
    private int _tankID;
    private UITexture _uiTextureTankIcon;
    private UISprite _spriteTankType;
    private UISprite _spriteTankPinzhi;
    private UILabel _lblTankName;
    private UISprite _spriteTankHaveMode;
    private UISprite _spriteEquiped;
    private bool _isFocus; 

    public int TankID
    {
        get { return this._tankID; }
    }
    /// <summary>
    /// Looks up fixed child names, so a missing child makes GetComponent throw. Starts with no icon
    /// and the equipped mark hidden.
    /// </summary>
    public void Init(int tankID)
    {
        this._tankID = tankID;
        this._uiTextureTankIcon = transform.Find("TankIcon").GetComponent<UITexture>();
        this._spriteTankType = transform.Find("TankTonnageType").GetComponent<UISprite>();
        this._spriteTankPinzhi = transform.Find("TankPinzhi").GetComponent<UISprite>();
        this._lblTankName = transform.Find("TankName").GetComponent<UILabel>();
        this._spriteTankHaveMode = transform.Find("TankHaveMode").GetComponent<UISprite>();
        // The sprite is fixed here; BeginLoadTankInfo only decides whether it is visible.
        this._spriteTankHaveMode.spriteName = "TankGrowthLineHave";
        this._spriteEquiped = transform.Find("Equipped").GetComponent<UISprite>();

        this._uiTextureTankIcon.mainTexture = null;
        this._spriteEquiped.gameObject.SetActive(false);
    }

    /// <summary>
    /// The icon is requested asynchronously and set in the callback, and an asset that is not a
    /// Texture2D leaves it null. Everything else is applied synchronously from the template with
    /// this ID.
    /// </summary>
    public void BeginLoadTankInfo()
    {
        t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager
                                                        .BaseData.t_player_tank_templete_List
                                                        .Find(p => p.id == this._tankID);
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(tankTemplate.features, null, (isSuccess, tankTeture) =>
        {
            this._uiTextureTankIcon.mainTexture = tankTeture as Texture2D;
        }, true);
        // None, or any value without a case, leaves whatever sprite the prefab already has.
        switch ((TankType)tankTemplate.tonnage_type)
        {
            case TankType.None:
                break;
            case TankType.LightTank:
                this._spriteTankType.spriteName = "TonnageQingtank";
                break;
            case TankType.MediumSizedTank:
                this._spriteTankType.spriteName = "TonnageZhongtan";
                break;
            case TankType.HeavyTank:
                this._spriteTankType.spriteName = "TonnageZhongtan2";
                break;
            case TankType.MissileTank:
                this._spriteTankType.spriteName = "TonnageFantanke";
                break;
            default:
                break;
        }

        // Resets to the unfocused grade sprite; the controller re-applies focus after every item
        // has loaded.
        this.Focus(false);

        this._lblTankName.text = tankTemplate.name.Translate();
        TankPinzhi templatePinzhi = tankTemplate.GetTankPinzhi();
        // White is kept for None or any unlisted grade.
        Color pinzhiColor = Color.white;
        switch (templatePinzhi)
        {
            case TankPinzhi.None:
                break;
            case TankPinzhi.A:
                pinzhiColor = GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController.PinzhiAColor;
                break;
            case TankPinzhi.B:
                pinzhiColor = GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController.PinzhiBColor;
                break;
            case TankPinzhi.C:
                pinzhiColor = GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController.PinzhiCColor;
                break;
            case TankPinzhi.D:
                pinzhiColor = GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController.PinzhiDColor;
                break;
            default:
                break;
        }
        this._lblTankName.color = pinzhiColor;

        // The tank counts as owned when the first player tank in the same tank_group has at least
        // this entry's starlevel. With a player tank at star 3, an entry at star 2 shows the mark
        // and an entry at star 4 does not.
        bool isHave = false;

        t_tank_base_templete curTankResTemplate = GameSystem.Instance.ResourseManager
                                                        .BaseData.t_tank_base_templete_List
                                                        .Find(p => p.id == tankTemplate.res_id);
        t_player_tank_templete curPlayerTankTemplate = GameSystem.Instance.PlayerInfo.TankList
                                                            .Find(p => p.GetTankBaseTemplate().tank_group == curTankResTemplate.tank_group);
        if (curPlayerTankTemplate != null)
        {
            t_tank_base_templete curPlayerTankResTemplate = curPlayerTankTemplate.GetTankBaseTemplate();
            if (curPlayerTankResTemplate.starlevel >= curTankResTemplate.starlevel)
            {
                isHave = true;
            }
        }
        this._spriteTankHaveMode.gameObject.SetActive(isHave);
    }

    private void initTankNameColor(TankPinzhi tankPinzhi)
    {
        t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager
                                                    .BaseData.t_player_tank_templete_List
                                                    .Find(p => p.id == this._tankID);

        this._lblTankName.text = tankTemplate.name.Translate();
    }

    /// <summary>
    /// Only drops the texture reference; the controller frees assets afterwards.
    /// </summary>
    public void Unload()
    {
        this._uiTextureTankIcon.mainTexture = null;
    }

    /// <summary>
    /// The Focus call also centres the item with no callback; the second CenterOn opens the preview
    /// once its spring finishes.
    /// </summary>
    private void OnClick()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TankGrowthLineController
            .FocusTankGrowthItem(this._tankID);

        CenterOn(() => {
            GameSystem.Instance.UIController.LobbyController.MainMenuController
                .TankGrowthLineController.GotoTankPreview(this._tankID);
        });
    }

    /// <summary>
    /// Looks up the template on every call and picks a selected or plain sprite by grade. For None
    /// or an unlisted grade the sprite is left unchanged.
    /// </summary>
    public void Focus(bool isFocus)
    {
        _isFocus = isFocus;
        string spriteStr = string.Empty;

        t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager
                                                         .BaseData.t_player_tank_templete_List
                                                         .Find(p => p.id == _tankID);

        if (isFocus)
        {
            switch (tankTemplate.GetTankPinzhi())
            {
                case TankPinzhi.None:
                    break;
                case TankPinzhi.A:
                    spriteStr = "PinzhiZiSelection";
                    break;
                case TankPinzhi.B:
                    spriteStr = "PinzhiLanSelection";
                    break;
                case TankPinzhi.C:
                    spriteStr = "PinzhiLvSelection";
                    break;
                case TankPinzhi.D:
                    spriteStr = "PinzhiBaiSelection";
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (tankTemplate.GetTankPinzhi())
            {
                case TankPinzhi.None:
                    break;
                case TankPinzhi.A:
                    spriteStr = "PinzhiZi";
                    break;
                case TankPinzhi.B:
                    spriteStr = "PinzhiLan";
                    break;
                case TankPinzhi.C:
                    spriteStr = "PinzhiLv";
                    break;
                case TankPinzhi.D:
                    spriteStr = "PinzhiBai";
                    break;
                default:
                    break;
            }
        }
        if (!string.IsNullOrEmpty(spriteStr))
        {
            _spriteTankPinzhi.spriteName = spriteStr;
        }
    }

    /// <summary>
    /// The offset is the negated item position in panel space, so springing the panel there brings
    /// the item to the centre; axes the scroll view cannot move keep their current position. With
    /// no clipped panel the callback never runs.
    /// </summary>
    public void CenterOn(Action onComplate)
    {
        var panel = NGUITools.FindInParents<UIPanel>(gameObject);
        if (panel != null && panel.clipping != UIDrawCall.Clipping.None)
        {
            UIScrollView UIScrollView = panel.GetComponent<UIScrollView>();

            // Figure out the difference between the chosen child and the panel's center in local coordinates
            Vector3 localOffset = -panel.cachedTransform.InverseTransformPoint(transform.position);

            // Spring the panel to this calculated position
            if (!UIScrollView.canMoveHorizontally) localOffset.x = panel.cachedTransform.localPosition.x;
            if (!UIScrollView.canMoveVertically) localOffset.y = panel.cachedTransform.localPosition.y;

            SpringPanel springpaenl = SpringPanel.Begin(panel.cachedGameObject,localOffset, 100f);
            springpaenl.onFinished = () =>
            {
                onComplate.Execute();
            };
        }
    }

    /// <summary>
    /// Despite the parameter name, this only shows or hides the equipped mark.
    /// </summary>
    public void SetEquipedState(bool isFocus)
    {
        _spriteEquiped.gameObject.SetActive(isFocus);
    }
}
