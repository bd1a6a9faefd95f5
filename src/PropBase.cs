using UnityEngine;
using Net.Model;

/// <summary>
/// A prop (道具) built from its t_item_templete row: an owned prop in the player's bag, a prop in
/// the quartermaster's shop (count 0) or a stand-in prop of the newbie battle. Skill props are
/// PropSkillItem. CreateProp picks the class from the template's item_type.
/// </summary>
public class PropBase : IProp
{
    private int _propID;
    private t_item_templete _propTemplete;

    public PropBase()
    {
        // Not in a slot until told otherwise; equip slots are 0 and up.
        EquipIndex = -1;
    }

    /// <summary>
    /// Builds the prop for template propID with propCount owned, equipped in slot equipIndex
    /// (-1 when not equipped). Returns null when no t_item_templete has that id.
    /// </summary>
    public static PropBase CreateProp(int propID, int propCount, bool isEquipped = false, int equipIndex = -1)
    {
        t_item_templete propTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == propID);
        if (propTemplete == null)
        {
            Logger.LogError("CreateProp: no item template, id=" + propID);
            return null;
        }
        PropBase prop = propTemplete.item_type == (int)PropType.SkillProp ? new PropSkillItem() : new PropBase();
        prop._propID = propID;
        prop._propTemplete = propTemplete;
        prop.PropCount = propCount;
        prop.IsEquipped = isEquipped;
        prop.EquipIndex = equipIndex;
        return prop;
    }

    public int PropID
    {
        get
        {
            return _propID;
        }
    }

    /// <summary>
    /// How many of this prop are still usable in the current battle.
    /// </summary>
    public int CurEquipCount { get; set; }

    public bool IsEquipped { get; set; }

    /// <summary>
    /// How many the player owns.
    /// </summary>
    public int PropCount { get; set; }

    /// <summary>
    /// The equip slot, -1 when not equipped.
    /// </summary>
    public int EquipIndex { get; set; }

    /// <summary>
    /// The most of this prop taken into a battle: the player's prop limit (base limit plus VIP).
    /// </summary>
    public virtual int MaxEquipNum
    {
        get
        {
            return GameSystem.Instance.PlayerInfo.PlayerPropInfo.PropUpperLimitInBattle;
        }
    }

    /// <summary>
    /// The most packages (of sell_num props each) the player can pay for at once, in the currency
    /// the buy window charges: coins when the coin price is higher, diamonds otherwise. 0 when
    /// none is affordable.
    /// </summary>
    public int MaxBuyNum
    {
        get
        {
            t_item_templete propTemplete = GetPropTemplete();
            bool isCoinPrice = propTemplete.coin > propTemplete.diamond;
            int packagePrice = (isCoinPrice ? propTemplete.coin : propTemplete.diamond) * propTemplete.sell_num;
            int money = isCoinPrice ? GameSystem.Instance.PlayerInfo.Coin : GameSystem.Instance.PlayerInfo.Diamond;
            if (packagePrice <= 0)
            {
                return 0;
            }
            return money / packagePrice;
        }
    }

    /// <summary>
    /// The icon sprite name, the template's res_id.
    /// </summary>
    public string PropIcon
    {
        get
        {
            return GetPropTemplete().res_id;
        }
    }

    public virtual bool isSkillProp()
    {
        return false;
    }

    public t_item_templete GetPropTemplete()
    {
        if (_propTemplete == null)
        {
            _propTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == _propID);
        }
        return _propTemplete;
    }

    /// <summary>
    /// Opens the prop window's buy dialog for this prop.
    /// </summary>
    public void OnPropBuy()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.DaoJvBuyWindowController.ShowPropBuyWindow(this);
    }

    /// <summary>
    /// Opens the prop window's sell dialog for this prop.
    /// </summary>
    public void OnPropSale()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.DaoJvSaleWindowController.ShowPropSaleWindow(this);
    }

    /// <summary>
    /// Asks the server to equip this prop in the first free slot; nothing is sent when it is
    /// already equipped or no slot is free.
    /// </summary>
    public virtual void OnPropEquip()
    {
        DaoJvWindowController daoJvWindowController = GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController;
        daoJvWindowController.GetEquipIndex(PropID, (isCanEquip, equipIndex) =>
        {
            if (isCanEquip)
            {
                daoJvWindowController.WaitLoadingTask.BeginLoading(true);
                GameSystem.Instance.NetworkProxy.SendPropEquipment(PropID, (byte)equipIndex);
            }
        });
    }

    /// <summary>
    /// Asks the server to open this box; the prop window shows the box and its awards when the
    /// server answers (DaoJvWindowController.OnReceiveOpenProp).
    /// </summary>
    public void OnPropOpen()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.SendOpenProp(PropID);
    }

    /// <summary>
    /// Asks the server to take this prop out of its slot.
    /// </summary>
    public void OnPropUnload()
    {
        GameSystem.Instance.NetworkProxy.SendPropUnLoad(PropID, (byte)EquipIndex);
    }

    /// <summary>
    /// Counts the prop's slot label up to its new count in the prop window.
    /// </summary>
    public void PlayPropNumChangeAnimation()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.playPropNumAnimation(this);
    }

    public string GetPropShortDes()
    {
        return GetPropTemplete().short_description.Translate();
    }

    public string GetPropDes()
    {
        return GetPropTemplete().description.Translate();
    }
}
