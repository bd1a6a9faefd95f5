/*
 * Tracks the items (props) the player owns and applies server updates to them: the full owned
 * list, count changes and equip results. Props that are skill props stay in the list when removal
 * is requested; other props are dropped. DaoJvItem's count setter calls RemoveUserDaojv whenever
 * it is set to zero, so a zero count on a message item removes the matching owned prop. Also finds
 * the current tank's skill prop and skill and works out the in-battle prop cap.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerPropInfo
{
    /// <summary>
    /// 当前玩家拥有的道具列表
    /// </summary>
    private List<IProp> _playerOwnedPropList;

    /// <summary>
    /// Recomputed on every read while the base parameter is set, so a value assigned through the
    /// setter only lasts when that parameter is empty.
    /// </summary>
    private int _propUpperLimitInBattle;

    public Action OnChangePlayerOwnedPropComplete;
    public Action OnOpenBoxComplete;

    public int PropUpperLimitInBattle
    {
        get
        {
            string propUpperLimitStr = GameSystem.Instance.ResourseManager.GetGameParamStringValue("propUpper_BaseLimit");
            if (!string.IsNullOrEmpty(propUpperLimitStr))
            {
                // Base limit plus the VIP row's item_use_times: base "3" with item_use_times 2
                // gives 5; with no VIP row the limit stays at the base.
                _propUpperLimitInBattle = Int32.Parse(propUpperLimitStr);
                var vipInfo = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p => p.type == GameSystem.Instance.PlayerInfo.PlayerBaseInfo.VIPLevel);
                if (vipInfo != null)
                {
                    _propUpperLimitInBattle += vipInfo.item_use_times;
                }
            }
            return _propUpperLimitInBattle;
        }
        set
        {
            this._propUpperLimitInBattle = value;
        }
    }

    public List<IProp> PlayerOwnedPropList
    {
        get
        {
            if (this._playerOwnedPropList == null)
                this._playerOwnedPropList = new List<IProp>();
            return this._playerOwnedPropList;
        }
    }

    public void RemoveUserDaojv(int propID)
    {
        IProp ownedProp = this.PlayerOwnedPropList.Find((Predicate<IProp>)(p => p.PropID == propID));
        // Does nothing when the prop isn't owned; a skill prop is left in the list.
        if (ownedProp == null)
            return;
        if (!ownedProp.isSkillProp())
            this.PlayerOwnedPropList.Remove(ownedProp);
    }

    public void OnDaoJvChange(ScDaoJvChange scDaoJvChange)
    {
        // Only messages with ResultCode 1 are applied; anything else changes nothing and fires no
        // callback.
        if (scDaoJvChange.ResultCode != 1)
            return;
        foreach (DaoJvItem daoJvItem in scDaoJvChange.DaoJvList)
        {
            DaoJvItem item = daoJvItem;
            IProp ownedProp = this.PlayerOwnedPropList.Find((Predicate<IProp>)(p => p.PropID == item.DaoJvTempleteID));
            if (ownedProp != null)
            {
                ownedProp.PropCount = item.DaojvCount;
            }
            else
            {
                // New props are only created for nonzero counts, so a zero count for an unowned
                // item adds nothing.
                if (ownedProp == null && item.DaojvCount != 0)
                {
                    IProp prop = (IProp)PropBase.CreateProp(item.DaoJvTempleteID, item.DaojvCount, false, -1);
                    if (prop != null)
                        this.PlayerOwnedPropList.Add((IProp)PropBase.CreateProp(item.DaoJvTempleteID, item.DaojvCount, false, -1));
                }
            }
        }
        // Both callbacks fire after every successful change message, whether or not it came from
        // opening a box.
        if (this.OnChangePlayerOwnedPropComplete != null)
            this.OnChangePlayerOwnedPropComplete();
        if (this.OnOpenBoxComplete != null)
            this.OnOpenBoxComplete();
    }

    public void UpdateEquipmentedDaoJvList()
    {
        // Copied to a separate list first so props can be removed from PlayerOwnedPropList without
        // changing the sequence being looped over; only equipped non-skill props with count <= 0
        // are dropped.
        List<IProp> list = this.PlayerOwnedPropList.Where<IProp>((Func<IProp, bool>)(p => p.IsEquipped)).ToList<IProp>();
        foreach (IProp prop in list)
        {
            if (!prop.isSkillProp() && prop.PropCount <= 0)
                this.PlayerOwnedPropList.Remove(prop);
        }
    }

    public void OnReceivePlayerOwnedPropInfo(ScGetUserDaoJvList info)
    {
        // Appends to the existing list without clearing it; each prop is created as equipped at
        // the grid index given by the matching equipped entry, or as unequipped with index -1.
        foreach (DaoJvItem daoJvItem in info.DaoJvList)
        {
            DaoJvItem OwnedPropItem = daoJvItem;
            PropBase propBase = new PropBase();
            EquippedDaoJvItem equippedDaoJvItem = info.EquipmentedDaoJvList.Find((Predicate<EquippedDaoJvItem>)(p => p.EquipmentedDaoJvID == OwnedPropItem.DaoJvTempleteID));
            if (equippedDaoJvItem != null)
            {
                propBase = PropBase.CreateProp(OwnedPropItem.DaoJvTempleteID, OwnedPropItem.DaojvCount, true, equippedDaoJvItem.DaoJvGridIndex);
            }
            else
            {
                propBase = PropBase.CreateProp(OwnedPropItem.DaoJvTempleteID, OwnedPropItem.DaojvCount, false, -1);
            }
            if (propBase != null)
            {
                this.PlayerOwnedPropList.Add((IProp)propBase);
            }
        }
    }

    /// <summary>
    /// 获得当前坦克装备的技能道具ID
    /// </summary>
    public Net.Model.t_item_templete GetCurTankSkillPropTemplete()
    {
        // Uses the first id in the comma-separated skill_group_id: "105,106" gives 105, then the
        // first item whose skill field equals it.
        string skillId = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate().skill_group_id.Split(',')[0];
        var skillPropData = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.skill == Int32.Parse(skillId));
        return skillPropData;
    }

    /// <summary>
    /// 获得当前装备的技能
    /// </summary>
    public Net.Model.t_tank_skill_templete GetCurTankSkillTemplete()
    {
        // Uses the first entry of the current tank's equipped skill list.
        int curSkilID = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList()[0].SkillID;
        var skill_temp = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == curSkilID);
        return skill_temp;
    }

    /// <summary>
    /// 获得坦克的技能id
    /// </summary>
    public int GetTankSkillPropID(int tankID)
    {
        // Stays 0 when no tank row matches tankID.
        int skillPropID = 0;
        var curTankInfo = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankID);
        if (curTankInfo != null)
        {
            // As in GetCurTankSkillPropTemplete, only the first id in skill_group_id is used to
            // find the item.
            var skillGroup = curTankInfo.skill_group_id.Split(',')[0];
            var curProp = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.skill == Int32.Parse(skillGroup));
            skillPropID = curProp.id;
        }
        return skillPropID;
    }

    /// <summary>
    /// 收到道具装备信息
    /// </summary>
    public void OnReceiveDaoJvEquipment(ScDaoJvEquipmentInfo scDaoJvEquipmentInfo)
    {
        // Failed results are ignored; unequipping resets EquipIndex to -1, the same value used for
        // unequipped props elsewhere.
        if (scDaoJvEquipmentInfo.IsSuccess == true)
        {
            IProp ownedProp = PlayerOwnedPropList.Find(p => p.PropID == scDaoJvEquipmentInfo.DaojvTempleteID);
            if (scDaoJvEquipmentInfo.IsEquipment == true)
            {
                ownedProp.IsEquipped = true;
                ownedProp.EquipIndex = scDaoJvEquipmentInfo.DaoJvGridIndex;
            }
            else
            {
                ownedProp.IsEquipped = false;
                ownedProp.EquipIndex = -1;
            }
        }
    }
}

/// <summary>
/// Item record from server messages; setting DaojvCount to zero also removes the owned prop with
/// the same template id.
/// </summary>
public class DaoJvItem
{
    public int DaoJvTempleteID;

    private int _daojvCount;

    public int DaojvCount
    {
        get
        {
            return this._daojvCount;
        }
        set
        {
            this._daojvCount = value;
            if (value != 0)
                return;
            // Runs on every assignment of zero, so any code that builds or updates a DaoJvItem
            // with count 0 removes that prop from the player's owned list.
            GameSystem.Instance.PlayerInfo.PlayerPropInfo.RemoveUserDaojv(this.DaoJvTempleteID);
        }
    }
}

public class EquippedDaoJvItem
{
    public byte DaoJvGridIndex;

    public int EquipmentedDaoJvID;
}
