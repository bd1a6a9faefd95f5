/*
 * Holds the player's tech state for each tech type as received from the server, and answers
 * lookups against the skin template table. TechDataItemList is the shared state. The server
 * handlers OnReceiveAllTankTechs, OnUpgradeTechItemComplate, UpdateTechEquipState and
 * OnUnlockTechCell replace or edit it, and the query methods read it. Most queries match its tech
 * IDs to t_skin_templete_List entries by id, skin_type, skin_period and skin_level. Queries that
 * find nothing fall back to 0, an empty list, null or a locked result.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;

public class TechDataInfo
{
    /// <summary>
    /// Holds one entry per tech type the player has data for, each listing the owned tech IDs with
    /// their equip state. Lookups by type use Find, so only the first entry for a type counts.
    /// </summary>
    public List<TechDataItem> TechDataItemList = new List<TechDataItem>();

    /// <summary>
    /// 服务器事件：接收玩家科技数据查询
    /// </summary>
    /// <param name="resultCode"></param>
    /// <param name="techDataItemList"></param>
    public void OnReceiveAllTankTechs(int resultCode, List<TechDataItem> techDataItemList)
    {
        // Only resultCode 1 counts as success. The received list then replaces the stored one as
        // the same list object, and on any other code the old data stays.
        if (resultCode == 1)
        {
            TechDataItemList = techDataItemList;
        }
        else
        {
            Logger.LogError("OnReceiveAllTankTechs Error,resultCode:" + resultCode);
        }
    }

    /// <summary>
    /// 服务器事件:玩家升级科技完成
    /// </summary>
    /// <param name="upgradeTechID"></param>
    /// <param name="upgradeToTechID"></param>
    public void OnUpgradeTechItemComplate(int upgradeTechID, int upgradeToTechID, bool isUnlockNextPeriodTech, int unlockNextPeriodTechID)
    {
        // Swaps the old tech ID for the new one in place. The break leaves only the inner loop, so
        // every type's list is scanned, but within each list only the first matching entry
        // changes.
        for (int i = 0; i < TechDataItemList.Count; ++i)
        {
            var techDataItem = TechDataItemList[i];
            for (int j = 0; j < techDataItem.TechItemEquipInfoList.Count; ++j)
            {
                var techItemEquipInfo = techDataItem.TechItemEquipInfoList[j];
                if (techItemEquipInfo.TechID == upgradeTechID)
                {
                    techItemEquipInfo.TechID = upgradeToTechID;
                    break;
                }
            }
        }

        //解锁下一阶
        if (isUnlockNextPeriodTech)
        {
            // The type of the newly unlocked tech is taken from the template of the pre-upgrade
            // ID, upgradeTechID. If that template is not found, nothing is unlocked.
            var upgradeTechTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == upgradeTechID);
            if (upgradeTechTemplate != null)
            {
                var curTechItemType = (TechItemType)upgradeTechTemplate.skin_type;
                var techDataItem = TechDataItemList.Find(p => p.TechItemType == (TechItemType)upgradeTechTemplate.skin_type);
                // A type with no entry yet gets a new one, so the unlocked tech has a place in the
                // list.
                if(techDataItem == null)
                {
                    techDataItem = new TechDataItem{ TechItemType = curTechItemType,};
                    TechDataItemList.Add(techDataItem);
                }
                // The unlocked tech is appended as not equipped, leaving the currently equipped
                // entry as it was.
                techDataItem.TechItemEquipInfoList.Add(new TechItemEquipInfo{TechID = unlockNextPeriodTechID, TechEquipState = TechEquipState.NotEquiped});
            }
        }
    }

    /// <summary>
    /// 服务器事件:科技装备穿脱完成
    /// </summary>
    /// <param name="techItemEquipInfoList"></param>
    public void UpdateTechEquipState(List<TechItemEquipInfo> techItemEquipInfoList)
    {
        // For each reported entry, the first stored entry with the same tech ID in every type's
        // list takes the reported equip state. IDs the player does not hold are ignored.
        for (int i = 0; i < techItemEquipInfoList.Count; ++i)
        {
            var techItemEquipInfo = techItemEquipInfoList[i];
            for (int j = 0; j < TechDataItemList.Count; ++j)
            {
                var techDataItem = TechDataItemList[j];
                var curTechItemEquipInfo = techDataItem.TechItemEquipInfoList.Find(p => p.TechID == techItemEquipInfo.TechID);
                if (curTechItemEquipInfo != null)
                {
                    curTechItemEquipInfo.TechEquipState = techItemEquipInfo.TechEquipState;
                }
            }
        }
    }

    public List<int> GetEquipedTechIDList()
    {
        List<int> techIDList = new List<int>();
        for (int i = 0; i < TechDataItemList.Count; ++i)
        {
            var techDataItem = TechDataItemList[i];
            // Collects at most one ID per type: the first entry marked Equiped. Types with nothing
            // equipped add nothing.
            var curTechItemEquipInfo = techDataItem.TechItemEquipInfoList.Find(p => p.TechEquipState == TechEquipState.Equiped);
            if(curTechItemEquipInfo != null)
            {
                techIDList.Add(curTechItemEquipInfo.TechID);
            }
        }

        return techIDList;
    }

    /// <summary>
    /// 获取当前玩家某项科技所激活的科技id
    /// </summary>
    /// <param name="techItemType"></param>
    /// <returns></returns>
    public int GetEquipedTechID(TechItemType techItemType)
    {
        // Returns 0 when the type has no data or nothing in it is equipped; the cell views test
        // for 0 to show their add icon.
        int techID = 0;
        var techDataItem = TechDataItemList.Find(p => p.TechItemType == techItemType);
        if (techDataItem != null)
        {
            var techItemEquipInfo = techDataItem.TechItemEquipInfoList.Find(p => p.TechEquipState == TechEquipState.Equiped);
            if(techItemEquipInfo != null)
            {
                techID = techItemEquipInfo.TechID;
            }
        }

        return techID;
    }

    /// <summary>
    /// 获取当前玩家所有科技
    /// </summary>
    /// <param name="techItemType"></param>
    /// <returns></returns>
    public List<TechItemEquipInfo> GetCurPlayerTechItems(TechItemType techItemType)
    {
        List<TechItemEquipInfo> techItemEquipInfoList = new List<TechItemEquipInfo>();
        var techDataItem = TechDataItemList.Find(p => p.TechItemType == techItemType);
        if(techDataItem != null)
        {
            // When the type has data, the stored list itself is returned, so a caller's changes to
            // it change the player's data. Otherwise a new empty list comes back.
            techItemEquipInfoList = techDataItem.TechItemEquipInfoList;
        }

        return techItemEquipInfoList;
    }

    /// <summary>
    /// 获取当前玩家某个阶的科技
    /// </summary>
    /// <param name="techItemType"></param>
    /// <param name="techPeriod"></param>
    /// <returns></returns>
    public int GetCurPlayerTechPeriodTechID(TechItemType techItemType, int techPeriod)
    {
        int techID = 0;
        var techDataItem = TechDataItemList.Find(p => p.TechItemType == techItemType);
        if (techDataItem != null)
        {
            // Walks the owned entries in stored order and returns the first whose template is in
            // the requested period. Entries without a template are skipped, and 0 is returned when
            // none match.
            for(int i = 0; i < techDataItem.TechItemEquipInfoList.Count; ++i)
            {
                var techItemEquipInfo = techDataItem.TechItemEquipInfoList[i];
                var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techItemEquipInfo.TechID);
                if (techTemplate != null && techTemplate.skin_period == techPeriod)
                {
                    techID = techTemplate.id;
                    break;
                }
            }
        }
        return techID;
    }

    /// <summary>
    /// 获取某个制式科技的最大等级
    /// </summary>
    /// <param name="techItemType"></param>
    /// <param name="techPeriod"></param>
    /// <returns></returns>
    public int GetTechPeriodMaxLevel(TechItemType techItemType, int techPeriod)
    {
        int maxLevel = 0;
        var techTemplates = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.FindAll(p => p.skin_type == (int)techItemType && p.skin_period == techPeriod);
        // The top level is the number of templates sharing this type and period. For example,
        // three templates in a period give 3, and IsTechItemMaxLevel compares skin_level against
        // this count.
        maxLevel = techTemplates.Length;
        return maxLevel;
    }

    /// <summary>
    /// 获取某个科技项拥有的阶层
    /// </summary>
    /// <param name="techItemType"></param>
    /// <returns></returns>
    public List<int> GetTechTemplatePeriods(TechItemType techItemType)
    {
        List<int> techPeriodList = new List<int>();

        // Templates of the type are sorted with SortByCustom by skin_period, and repeated periods
        // are dropped. For example, if the sort yields periods 1,1,2,3,3, the result is 1,2,3.
        var techTemplates = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.FindAll(p => p.skin_type == (int)techItemType).
            SortByCustom((x, y) => x.skin_period.CompareTo(y.skin_period));
        foreach (var techTemplate in techTemplates)
        {
            if (!techPeriodList.Contains(techTemplate.skin_period))
            {
                techPeriodList.Add(techTemplate.skin_period);
            }
        }

        return techPeriodList;
    }

    /// <summary>
    /// 某个科技项某一阶是否有解锁
    /// </summary>
    /// <param name="techItemType"></param>
    /// <param name="techPeriod"></param>
    /// <returns></returns>
    public bool IsTechItemLock(TechItemType techItemType, int techPeriod)
    {
        // Starts as locked and becomes unlocked once any owned entry's ID belongs to a template of
        // this type and period. A type with no data stays locked.
        bool isLock = true;
        var techDataItem = TechDataItemList.Find(p => p.TechItemType == techItemType);
        if (techDataItem != null)
        {
            var techTemplates = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.FindAll(p => p.skin_period == techPeriod && p.skin_type == (int)techItemType);
            for (int i = 0; i < techDataItem.TechItemEquipInfoList.Count; ++i)
            {
                var techItemEquipInfo = techDataItem.TechItemEquipInfoList[i];
                var curTemplate = techTemplates.Find(p => p.id == techItemEquipInfo.TechID);
                if(curTemplate != null)
                {
                    isLock = false;
                    break;
                }
            }
        }

        return isLock;
    }

    /// <summary>
    /// 某个科技是否是满级
    /// </summary>
    /// <param name="techID"></param>
    /// <returns></returns>
    public bool IsTechItemMaxLevel(int techID)
    {
        bool isMaxLevel = true;

        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        // Requires techID to match a template. Max level means its skin_level equals the template
        // count of its type and period; for example, level 5 in a period with 5 templates is max.
        var techPeriodMaxLevel = GetTechPeriodMaxLevel((TechItemType)techTemplate.skin_type, techTemplate.skin_period);
        isMaxLevel = techTemplate.skin_level == techPeriodMaxLevel;

        return isMaxLevel;
    }

    /// <summary>
    /// 某个科技是否是最后阶
    /// </summary>
    /// <param name="techID"></param>
    /// <returns></returns>
    public bool IsTechItemMaxPeriod(int techID)
    {
        bool isMaxPeriod = true;

        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        // Periods of 5 or higher count as the last period.
        isMaxPeriod = techTemplate.skin_period >= 5 ? true : false;

        return isMaxPeriod;
    }

    /// <summary>
    /// 获取科技的下阶梯
    /// </summary>
    /// <param name="techID"></param>
    /// <returns></returns>
    public t_skin_templete GetTechItemNextLevelTemplate(int techID)
    {
        t_skin_templete ret = null;
        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        // The next level is the template with the same type and period and skin_level one higher,
        // so level 2 leads to level 3. The result is null at the top level, and techID must match
        // a template.
        ret = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == techTemplate.skin_type &&
            p.skin_period == techTemplate.skin_period && p.skin_level == (techTemplate.skin_level + 1));
        return ret;
    }

    /// <summary>
    /// 获取科技的上阶梯
    /// </summary>
    /// <param name="techID"></param>
    /// <returns></returns>
    public t_skin_templete GetTechItemPrePeriodTemplate(int techID)
    {
        t_skin_templete ret = null;
        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        // Returns the first template of the same type one period lower, at whatever level. It is
        // null when no template of that type has the lower period.
        ret = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == techTemplate.skin_type &&
            p.skin_period == (techTemplate.skin_period - 1));

        return ret;
    }

    /// <summary>
    /// 获取需要Unlock的科技项的前置科技项
    /// </summary>
    /// <param name="techItemType"></param>
    /// <returns></returns>
    public List<TechItemType> GetUnlockTechCellsPrecondition(TechItemType techItemType)
    {
        List<TechItemType> lockTechCellPreconditionList = new List<TechItemType>();

        // Takes the first template of each of skin types 1 to 4 and sorts them by order_num, which
        // gives the order in which the tech cells come.
        var techTemplatesSortByOrders = new List<t_skin_templete>();
        techTemplatesSortByOrders.Add(GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == 1));
        techTemplatesSortByOrders.Add(GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == 2));
        techTemplatesSortByOrders.Add(GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == 3));
        techTemplatesSortByOrders.Add(GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.skin_type == 4));

        techTemplatesSortByOrders.SortByCustom((x, y) => x.order_num.CompareTo(y.order_num));

        // Walks that order up to the requested type, collecting the earlier types that are still
        // locked. For example, if order_num puts types 3,1,2,4 and type 2 is requested, types 3
        // and 1 are checked. A type outside 1 to 4 makes all four get checked.
        for (int i = 0; i < techTemplatesSortByOrders.Count; ++i)
        {
            var techTemplate = techTemplatesSortByOrders[i];
            var curTechItemType = (TechItemType)techTemplate.skin_type;
            if (curTechItemType == techItemType)
            {
                break;
            }
            else if(IsTechCellLock(curTechItemType))
            {
                lockTechCellPreconditionList.Add(curTechItemType);
            }
        }

        return lockTechCellPreconditionList;
    }

    /// <summary>
    /// 获取解锁科技项的价格
    /// </summary>
    /// <param name="techItemType"></param>
    /// <returns></returns>
    public int GetUnlockTechCellPrice(TechItemType techItemType)
    {
        int unlockTechCellPrice = 0;
        var techTemplates = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.FindAll(p => p.skin_type == (int)techItemType);
        // Templates of the type are sorted by period and then by level, and the first template's
        // unlock_price is the price. The type must have at least one template.
        techTemplates.SortByCustom((x, y) => x.skin_period.CompareTo(y.skin_period), (x, y) => x.skin_level.CompareTo(y.skin_level));
        unlockTechCellPrice = techTemplates[0].unlock_price;
        return unlockTechCellPrice;
    }

    /// <summary>
    /// 科技头是否是Lock状态
    /// </summary>
    /// <param name="techItemType"></param>
    /// <returns></returns>
    public bool IsTechCellLock(TechItemType techItemType)
    {
        // A cell is unlocked as soon as the player owns any entry whose template has this type, in
        // any period. No data for the type means it is locked.
        bool isLock = true;
        var techDataItem = TechDataItemList.Find(p => p.TechItemType == techItemType);
        if(techDataItem != null)
        {
            var techTemplates = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.FindAll(p => p.skin_type == (int)techItemType);
            for(int i = 0; i < techDataItem.TechItemEquipInfoList.Count; ++i)
            {
                var techItemEquipInfo = techDataItem.TechItemEquipInfoList[i];
                var curTemplate = techTemplates.Find(p => p.id == techItemEquipInfo.TechID);
                if(curTemplate != null)
                {
                    isLock = false;
                    break;
                }
            }
        }
        return isLock;
    }

    /// <summary>
    /// 服务器返回：解锁科技项完成
    /// </summary>
    /// <param name="techCellUnlockResultList"></param>
    public void OnUnlockTechCell(List<TechCellUnlockResult> techCellUnlockResultList)
    {
        for (int i = 0; i < techCellUnlockResultList.Count; ++i)
        {
            var techCellUnlockResult = techCellUnlockResultList[i];
            // Any existing entry for the type is removed and replaced by a new one holding only
            // the unlocked tech. Previously stored IDs for that type are dropped, and the type
            // moves to the end of the list.
            var techDataItem = TechDataItemList.Find(p => p.TechItemType == techCellUnlockResult.TechItemType);
            if (techDataItem != null)
            {
                TechDataItemList.Remove(techDataItem);
            }

            techDataItem = new TechDataItem();
            techDataItem.TechItemType = techCellUnlockResult.TechItemType;
            techDataItem.TechItemEquipInfoList.Add(new TechItemEquipInfo { TechID = techCellUnlockResult.UnlockedTechID, TechEquipState = techCellUnlockResult.TechEquipState });
            TechDataItemList.Add(techDataItem);
        }
    }

    /// <summary>
    /// 获取科技技能属性映射
    /// </summary>
    /// <param name="techID"></param>
    /// <returns></returns>
    public t_buff_templete GetTechBuffTemplate(int techID)
    {
        t_buff_templete buffTemplate = null;
        // Follows the skin template to its skill through skin_skill, then to the buff. The buff's
        // numeric id is turned into a string to compare with buff_id, and the result is null if
        // any step finds nothing.
        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        if(techTemplate != null)
        {
            var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == techTemplate.skin_skill);
            if(skillTemplate != null)
            {
                buffTemplate = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id.ToString() == skillTemplate.buff_id);
            }
        }

        return buffTemplate;
    }


    /// <summary>
    /// 更具缺口科技ID获取时间属性关联
    /// </summary>
    /// <param name="techID"></param>
    /// <returns></returns>
    public string GetTechAttributeString(int techID)
    {
        string atttibuteString = string.Empty;
        var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
        if(techTemplate != null)
        {
            var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == techTemplate.skin_skill);
            if (skillTemplate != null)
            {
                // zhudong_beidong decides what is shown. ZhuDong shows the skill's damage, BeiDong
                // shows the buff's value string, and None or any other value leaves the string
                // empty.
                switch ((SkillZhuDongType)skillTemplate.zhudong_beidong)
                {
                    case SkillZhuDongType.None:
                        break;
                    case SkillZhuDongType.ZhuDong:
                        {
                            // damage_type 2 is shown as a percentage: the absolute damage divided
                            // by 100 and rounded to two places. For example, skill_damage 1250 or
                            // -1250 gives "12.5%", while other damage types show the raw number.
                            if (skillTemplate.damage_type == 2)
                            {
                                atttibuteString = (System.Math.Round(Mathf.Abs(skillTemplate.skill_damage) / 100.0f, 2)).ToString() + "%";
                            }
                            else
                            {
                                atttibuteString = skillTemplate.skill_damage.ToString();
                            }
                        }
                        break;
                    case SkillZhuDongType.BeiDong:
                        {
                            // Passive skills take their text from the buff found by
                            // GetTechBuffTemplate.
                            var buffTemplate = GetTechBuffTemplate(techID);
                            atttibuteString = buffTemplate.GetBuffValueString();
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        return atttibuteString;
    }

    /// <summary>
    /// 解锁科技项必须要求的玩家等级
    /// </summary>
    /// <returns></returns>
    public int GetTankTechUnlockLevel()
    {
        // Reads the game parameter MinLevelToUnlockTech, which isUnlockTech compares against the
        // player's level.
        return GameSystem.Instance.ResourseManager.GetGameParamIntValue("MinLevelToUnlockTech");
    }

    /// <summary>
    /// 科技系统是否解锁
    /// </summary>
    /// <returns></returns>
    public bool isUnlockTech()
    {
        // A player whose level equals the parameter already counts as unlocked.
        return GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level >= GetTankTechUnlockLevel();
    }
}

/// <summary>
/// 科技项数据
/// </summary>
public class TechDataItem
{
    /// <summary>
    /// Names the tech line this entry belongs to; lookups and the unlock and upgrade handlers match
    /// entries on it.
    /// </summary>
    public TechItemType TechItemType;
    /// <summary>
    /// Lists the owned techs for this type; the first with state Equiped is the one reported as
    /// equipped.
    /// </summary>
    public List<TechItemEquipInfo> TechItemEquipInfoList = new List<TechItemEquipInfo>();
}

/// <summary>
/// 科技项装备信息
/// </summary>
public class TechItemEquipInfo
{
    /// <summary>
    /// Holds a template id, matched against t_skin_templete.id in the lookups.
    /// </summary>
    public int TechID;
    public TechEquipState TechEquipState;
}

/// <summary>
/// 科技项解锁结果
/// </summary>
public class TechCellUnlockResult
{
    /// <summary>
    /// Describes one server unlock result, which OnUnlockTechCell turns into a single-entry
    /// TechDataItem for this type.
    /// </summary>
    public TechItemType TechItemType;
    public int UnlockedTechID;
    public TechEquipState TechEquipState;
}
