/*
 * Drag-and-drop icon for one owned prop in the lobby item window. initData looks up the prop by
 * PropID and draws its icon and count. On release, OnDragDropRelease chooses a network request
 * from where the drag started (the warehouse grid or an equipped icon) and the kind of surface it
 * landed on: equip, unload, sell, or unload followed by equip. For a swap, onPropUnLoad is
 * registered as the window's unload-complete callback and sends the equip later. It reads
 * equippedIndex and propInfo from this instance, so those fields carry state between the drop and
 * that reply.
 */
using UnityEngine;
using System;
using Net.Model;

public class UIPropDragDropItem : UIDragDropItem
{
    private UISprite _spriteIcon;
    private UILabel _lblPropNum;
    /// <summary>
    /// 穿戴索引
    /// </summary>
    private byte equippedIndex;
    public Action<GameObject> OnClickProp;
    /// <summary>
    /// 道具ID
    /// </summary>
    public int PropID;
    public IProp propInfo;
    private PropType _curPropType;
    /// <summary>
    /// Read from the prop template on every access, so propInfo must already be set, normally by
    /// initData.
    /// </summary>
    public PropType CurPropType
    {
        get
        {
            return (PropType)propInfo.GetPropTemplete().item_type;
        }
    }

    private void OnClick()
    {
        if (OnClickProp != null)
        {
            OnClickProp(this.gameObject);
        }
    }

    /// <summary>
    /// PropID must be set first; if no owned prop matches, propInfo is null and the icon lines
    /// fail. The label shows the count clamped to 0..MaxEquipNum over the maximum, so 12 owned with
    /// a maximum of 10 gives "10/10". cloneOnDrag makes a drag move a copy while this icon stays in
    /// place.
    /// </summary>
    public void initData()
    {
        propInfo = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == PropID);
        _spriteIcon = GetComponent<UISprite>();
        _lblPropNum = transform.Find("LabelNum").transform.GetComponent<UILabel>();
        transform.Find("LabelNum").gameObject.AddComponent<TweenScale>();
        _spriteIcon.spriteName = propInfo.PropIcon;
        int count = Mathf.Clamp(propInfo.PropCount, 0, propInfo.MaxEquipNum);
        string countStr = string.Format("{0}/{1}", count.ToString(),propInfo.MaxEquipNum.ToString());
        _lblPropNum.text = countStr;
        cloneOnDrag = true;
    }
    /// <summary>
    /// Until the guide step EquipPropAReadyComplete is recorded, input is locked to three guide
    /// targets: the first equip container, the first warehouse item's icon, and the first child
    /// under DragRoot.
    /// </summary>
    protected override void OnDragDropStart()
    {
        base.OnDragDropStart();
        if (!GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains((int)LobbyNewbieGuideIndex.EquipPropAReadyComplete))
        {
            UIWidget guideBgPropContainer = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.transform.Find("PropContainer/EquipmentGrid/GridPropContainer0").GetComponent<UIWidget>();
            UISprite guideBgCangKuItemIongG = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.transform.Find("Window/CangKu/Scrollview/CangKuGrid").transform.GetChild(0).Find("SpritePropIcon").GetComponent<UISprite>();
            GameObject guideItem = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.transform.Find("Window/DragRoot").GetChild(0).gameObject;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockInput(guideBgPropContainer.gameObject, guideBgCangKuItemIongG.gameObject, guideItem);
        }
    }
    protected override void OnDragDropRelease(GameObject surface)
    {
        // mGrid is the grid the drag began in and mTrans is this item. The DragDropObj subclasses
        // found on them, on the surface and on the surface's parent choose the branch. With no
        // surface every branch is skipped, and only the sound and the base release run.
        DragDropObj mgridData = mGrid.gameObject.GetComponent<DragDropObj>();
        DragDropObj surfacheData = null;
        DragDropObj surfaceParentData = null;
        if (surface)
        {
            surfacheData = surface.gameObject.GetComponent<DragDropObj>();
            surfaceParentData = surface.transform.parent.GetComponent<DragDropObj>();
        }
        DragDropObj mTargetData = mTrans.gameObject.GetComponent<DragDropObj>();

        //在函数最前面初始化一下propInfo
        propInfo = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == PropID);

        // Drag from the warehouse. Each equip first calls BeginLoading(true), and skill props are
        // always sent to the single SkillPropction slot, whatever equip target they land on.
        if (mgridData is CangKuGridObj)//起始是从仓库中
        {
            if (surface && surfacheData is PropEquipContainerObj)//拖到空装备栏上
            {
                
                if (propInfo.isSkillProp())//技能道具直接装备
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                    GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)PropPositionType.SkillPropction);
                }
                else
                {
                    //补丁，如果是宝箱，不装备
                    if (CurPropType == PropType.PropBox)
                    {
                        // Prop boxes are never equipped: the base release runs and the method
                        // returns before the click sound.
                        base.OnDragDropRelease(surface);
                        return;
                    }

                    equippedIndex = (surfacheData as PropEquipContainerObj).EquipIndex;
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                    //发送装备道具
                    GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)equippedIndex);
                }
            }
            else if (surface && surface.transform.parent.parent != mGrid.transform && surfacheData is PropIconObj)//实现只能拖到上一级
            {
                // Dropped on an occupied slot outside the starting grid. For a regular prop, the
                // occupant at that slot's index is found and unloaded, and onPropUnLoad is set to
                // equip this prop there once the unload completes.
                if (!propInfo.isSkillProp())//拖到装备栏上的道具
                {
                    //补丁，如果是宝箱，不装备
                    if (CurPropType == PropType.PropBox)
                    {
                        base.OnDragDropRelease(surface);
                        return;
                    }
                    equippedIndex = surface.transform.parent.GetComponent<PropEquipContainerObj>().EquipIndex;
                    //找到装备位置进行替换
                    IProp equippedProp = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.EquipIndex == equippedIndex);
                    //先卸载在穿戴，因为后台只有一个穿戴，所以只能替换位置
                    //移除装备
                    GameSystem.Instance.NetworkProxy.SendPropUnLoad(equippedProp.PropID, equippedIndex);
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.onPropUnLoadComplete = onPropUnLoad; ;
                }
                else
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                    GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)PropPositionType.SkillPropction);
                }
                
                
                
            }
            else if (surface && surfaceParentData is JunXuGuanObj)//拖到军需官放置
            {
                // Dropped where the surface's parent is a JunXuGuanObj: only non-skill props call
                // OnPropSale; a skill prop gets nothing but the click sound.
                if (!propInfo.isSkillProp())//技能道具无法拖到军需官出售
                {
                    propInfo.OnPropSale();
                }
            }
            else if (surface && surfacheData is PropSkillEquipContaninerObj)//拖到技能槽上
            {
                //补丁，如果是宝箱，不装备
                if (CurPropType == PropType.PropBox)
                {
                    base.OnDragDropRelease(surface);
                    return;
                }
                //技能道具
                if (propInfo.isSkillProp())
                {
                    //是否是当前坦克专属
                    if ((propInfo as PropSkillItem).isCurTankSkillProp())
                    {
                        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                        GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)PropPositionType.SkillPropction);
                    }
                    else
                    {
                        // Skill prop for another tank: the dialog fills Label_NotMatch with the
                        // translated prop name and the current tank's name, and nothing is
                        // equipped.
                        t_player_tank_templete curTankTemplete = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
                        string content = string.Format(Extensions.Translate("Label_NotMatch"), Extensions.Translate((propInfo as PropSkillItem).GetPropTemplete().name), Extensions.Translate(Extensions.GetTankNameKey(curTankTemplete)));
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(content, DialogButtons.OK, null, true);
                    }
                }
                else
                {
                    // A regular prop dropped on the skill slot asks GetEquipIndex for a slot and
                    // is equipped there only if the callback allows it.
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.GetEquipIndex(propInfo.PropID, (isCanEquip, equipIndex) =>
                    {
                        if (isCanEquip)
                        {
                            GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                            GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)equipIndex);
                        }
                    });
                }
            }
        }
        else if (mTargetData is PropIconObj)//起始是从装备栏中
        {
            // Drag from an equipped slot to the warehouse grid or background: the prop is unloaded
            // from the index stored on its own owned-prop entry.
            if (surface && (surfaceParentData is CangKuGridObj || surfacheData is CangKuBGObj))//放到仓库中
            {
                //获取道具当前的装备索引
                equippedIndex = (byte)GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == propInfo.PropID).EquipIndex;
                GameSystem.Instance.NetworkProxy.SendPropUnLoad(propInfo.PropID, equippedIndex);
            }
            else if (surface && surfacheData is PropIconObj)//放到其他装备中
            {
                // Dropped on another equipped icon. If that icon's parent is a container, the
                // occupant is unloaded and this prop is then equipped at that index through
                // onPropUnLoad. If there is no container parent, the drop is treated as a return
                // to the warehouse and this prop is unloaded.
                PropEquipContainerObj targetContainer = surface.transform.parent.GetComponent<PropEquipContainerObj>();
                //突变处理，穿戴坦克后，上一部取消的穿戴道具时，弹出框指向的格子和坦克没穿戴之前不一样了，道具不能被替换
                if(targetContainer != null)
                {
                    equippedIndex = surface.transform.parent.GetComponent<PropEquipContainerObj>().EquipIndex;
                    //找到装备位置进行替换
                    IProp equippedProp = GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.EquipIndex == equippedIndex);
                    //先卸载在穿戴，因为后台只有一个穿戴，所以只能替换位置
                    //移除装备
                    GameSystem.Instance.NetworkProxy.SendPropUnLoad(equippedProp.PropID, equippedIndex);
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.onPropUnLoadComplete = onPropUnLoad; ;
                    
                }
                else
                {
                    equippedIndex = (byte)GameSystem.Instance.PlayerInfo.PlayerPropInfo.PlayerOwnedPropList.Find(p => p.PropID == propInfo.PropID).EquipIndex;
                    GameSystem.Instance.NetworkProxy.SendPropUnLoad(propInfo.PropID, equippedIndex);
                }
                
            }
            else if(surface && surfacheData is PropEquipContainerObj)//放到空的装备上
            {
                // Dropped on an empty slot: the prop is equipped directly at that slot's index.
                equippedIndex = (surfacheData as PropEquipContainerObj).EquipIndex;
                GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)equippedIndex);
                
            }
        }

        //按键声音
        GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.ButtonClick, null, Vector3.zero, null);
        // Every path that does not return early reaches this base release after its request has
        // been sent.
        base.OnDragDropRelease(surface);
    }

    /// <summary>
    /// 道具卸载完成后穿戴
    /// </summary>
    private void onPropUnLoad()
    {
        // Uses the propInfo and equippedIndex left by the drop that registered this callback, and
        // shows the loading indicator again before the equip request.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.SendPropEquipment(propInfo.PropID, (byte)equippedIndex);
    }
}
