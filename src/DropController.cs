/*
 * Keeps the battle scene's dropped items in step with the server. SystemDropProp turns a batch of
 * server drop records into scene objects: parachute drops get a pooled parachute carrying a
 * PrchtItemInfo, and box drops go through AddDropProp, which borrows the template's prefab, tags
 * it with a DropPropItem and records it in DropPropItemList. DeleteDropProp removes a drop by id
 * from that list or, failing that, from the parachutes under DaoJuContainer. Pick-up and use
 * requests are only forwarded to NetworkProxy; the matching Return methods look up item templates
 * and update HUD messages, sounds and the N2O counter.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;

public class DropController
{
    /// <summary>
    /// 掉落物品的状态
    /// </summary>
    public enum DropPropState
    {
        /// <summary>
        /// null
        /// </summary>
        None = 0,
        /// <summary>
        /// 伞包掉落道具
        /// </summary>
        prcht = 1,
        /// <summary>
        /// 打怪掉落道具等
        /// </summary>
        dropBox = 2
    }
    

    /// <summary>
    /// 道具类型
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// 无
        /// </summary>
        none = 0,
        /// <summary>
        /// 状态
        /// </summary>
        property = 1, //状态
        /// <summary>
        /// 道具
        /// </summary>
        prop = 2//道具
    }

    /// <summary>
    /// Read once when the controller is constructed, so GameSystem's resource manager must already
    /// have its game parameters by then. The static key below is ready first, because static fields
    /// are set before any instance.
    /// </summary>
    private string resourceNameParachute = GameSystem.Instance.ResourseManager.GetGameParamStringValue(ParachuteResourceNameKey); 
    /// <summary>
    /// 跳伞预设体名称
    /// </summary>
    public static string ParachuteResourceNameKey = "ParachuteResourceName";

    /// <summary>
    /// 现场掉出来的物件列表 --重构
    /// </summary>
    public List<DropPropItem> _dropPropItemList;

    /// <summary>
    /// 场景道具
    /// </summary>
    public List<DropPropItem> DropPropItemList
    {
        // Creates the list on first access. Code that reads the public _dropPropItemList field
        // directly can still see null before that.
        get
        {
            if (_dropPropItemList == null)
            {
                _dropPropItemList = new List<DropPropItem>();
            }
            return _dropPropItemList;
        }
    }

    /// <summary>
    /// 系统掉落道具
    /// </summary>
    public void SystemDropProp(DropPropState state, List<DropPropItemInfo> listDropProp)
    {
        // None and any other value fall through to default and create nothing.
        switch (state)
        {
            case DropPropState.prcht:
                //降落伞产生道具
                DropPropItemInfo dropPropItem;
                foreach (var item in listDropProp)
                {
                    dropPropItem = item;
                    // Each record borrows one pooled parachute by resource name. The callback
                    // reads the record through dropPropItem, the variable the loop reassigns. It
                    // then parents the object under DaoJuContainer with identity rotation and unit
                    // scale before activating it.
                    GameSystem.Instance.ObjectPoolManager.BorrowObjByResName(resourceNameParachute, (GameObject prcht) =>// --伞包--身上下来的道具
                    {
                        prcht.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.DaoJuContainer;
                        prcht.transform.rotation = Quaternion.identity;
                        prcht.transform.localScale = Vector3.one;

                        // A new PrchtItemInfo is added on every borrow. DeleteDropProp destroys
                        // parachutes outright instead of returning them to the pool.
                        PrchtItemInfo info = prcht.AddComponent<PrchtItemInfo>();
                        // The drop lies on the ground plane: the server's X and Z with Y forced to
                        // 0, e.g. (12.5, 0, -3). It is handed to InitData rather than set on the
                        // transform here.
                        info.InitData(dropPropItem.DropID, dropPropItem.DropPropID, new Vector3(dropPropItem.DropX, 0, dropPropItem.DropZ));
                        
                        prcht.gameObject.SetActive(true);
                    });
                }
                break;
            case DropPropState.dropBox:
                // Box drops are created one by one. AddDropProp skips any record whose template is
                // missing.
                foreach (var item in listDropProp)
                {
                    AddDropProp(item); 
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 用于删除掉落的宝箱 和 降落伞
    /// </summary>
    /// <param name="dropId">掉落物品的ID</param>
    public void DeleteDropProp(long dropId)
    {
        // Boxes are looked up first, by matching dropID in DropPropItemList. The parachutes are
        // searched only when no box matches.
        DropPropItem dropProp = DropPropItemList.Find(p => p.dropID == dropId);
        if (dropProp != null)
        {
            DropPropItemList.Remove(dropProp);
            // The object is deactivated and handed back to the pool. Its DropPropItem component is
            // then destroyed, so the next AddDropProp that borrows this object adds a fresh one
            // instead of stacking a second.
            dropProp.gameObject.SetActive(false);
            GameSystem.Instance.ObjectPoolManager.GiveBackObj(dropProp.gameObject);
            GameObject.Destroy(dropProp);
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.OnDropItemChanged(); //刷新小地图
        }
        else 
        {
            // Called without includeInactive, GetComponentsInChildren returns only parachutes on
            // active objects under DaoJuContainer. An id that matches nothing here does nothing.
            PrchtItemInfo[] prchtArray = GameSystem.Instance.CurGameLevelInfo.BattleController.DaoJuContainer.GetComponentsInChildren<PrchtItemInfo>();
            PrchtItemInfo prchtItem = prchtArray.Find(p => p.DropID == dropId);
            if (prchtItem != null)
            {
                // Parachutes are destroyed at once rather than returned to the pool.
                GameObject.DestroyImmediate(prchtItem.gameObject);
            }
        }            
    }
		
	/// <summary>
	/// 拾取掉落物品 --发送命令
	/// </summary>
	/// <param name="dropID">掉落物唯一ID号</param>
    public void PickUPProp(long dropID)
	{
		// Only sends the request; no local state changes here.
		GameSystem.Instance.NetworkProxy.PickUPProp(dropID);
	}

    /// <summary>
    /// 创建掉落箱子
    /// </summary>
    public void AddDropProp(DropPropItemInfo dpitem)
    {
        // The drop's template is found by matching DropPropID against t_drop_res_templete ids.
        // With no match, the drop is silently ignored.
        t_drop_res_templete dropData = GameSystem.Instance.ResourseManager.BaseData.t_drop_res_templete_List.Find(p => p.id == dpitem.DropPropID);
        if (dropData != null)
        {
            // res_id selects the pooled prefab. The callback places it under DaoJuContainer at
            // (DropX, 0, DropZ) with identity rotation and unit scale.
            GameSystem.Instance.ObjectPoolManager.BorrowObj(dropData.res_id, (GameObject dropProp) =>//宝箱
            {
                dropProp.transform.parent = GameSystem.Instance.CurGameLevelInfo.BattleController.DaoJuContainer;
                dropProp.transform.rotation = Quaternion.identity;
                dropProp.transform.localScale = Vector3.one;

                dropProp.transform.position = new Vector3(dpitem.DropX, 0, dpitem.DropZ);

                // Each borrow adds a new DropPropItem, which DeleteDropProp destroys before the
                // object goes back to the pool.
                DropPropItem dropPropItem = dropProp.AddComponent<DropPropItem>();
                dropPropItem.dropID = dpitem.DropID;
                dropPropItem.gameObject.SetActive(true);
                // Registered only once the pool has delivered the object, so DeleteDropProp finds
                // this id in the list only from then on. The minimap is refreshed after each
                // single add.
                DropPropItemList.Add(dropPropItem);
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.MinimapController.OnDropItemChanged(); //刷新小地图
            });
        }
    }

	/// <summary>
	/// 使用道具
	/// </summary>
	/// <param name="dropPropTemplateID">道具唯一Id </param>
	/// <param name="targetCount">作用于目标的人数</param>
	/// <param name="userId">使用的单位ID </param>
    public void UseDropProp(int dropPropTemplateID, byte targetCount, long[] userId = null)
	{
        // The arguments are forwarded unchanged, including a null userId.
        GameSystem.Instance.NetworkProxy.UseDropProp(dropPropTemplateID, targetCount, userId);
	}

    /// <summary>
    /// 使用道具返回
    /// </summary>
    /// <param name="dropPropID">道具唯一ID</param>
    /// <param name="propNumber">道具数量</param>
    public void UseDropPropReturn(int dropPropID, byte propNumber)
    {
        // Unknown item ids change nothing. For a known item, the N2O count is set to propNumber.
        // The cooldown length then comes from two lookups: the item's skill id selects a tank
        // skill template, whose buff_id selects a buff template, and that buff's buff_time starts
        // the cooldown.
        t_item_templete itemTemplateData = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == dropPropID); //道具模板
        if (itemTemplateData != null)
        {
            //刷新氮气数量
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.N2OController.SetN2OCount(propNumber);
            t_tank_skill_templete skill = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == itemTemplateData.skill);
            // The skill and buff templates must exist, and buff_id, stored as text, must hold a
            // plain integer for int.Parse; only then does this step complete.
            t_buff_templete tbt = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == int.Parse(skill.buff_id));
            //刷新cd
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.N2OController.BegionCD(tbt.buff_time);
        }
    }

    /// <summary>
    /// 拾取掉落物品返回
    /// </summary>
    /// <param name="dropPropID"></param>
    /// <param name="dropNumber"></param>
    public void PickUPPropReturn(int dropPropID, byte dropNumber, int multipleNum)
    {
        // Unknown template ids show nothing. Otherwise property_type is cast to PropertyType to
        // choose the feedback.
        t_item_templete itemTemplateData = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == dropPropID); //道具模板

        List<ShowMessageController.MessageItem> messageListItem = null;
        if (itemTemplateData != null)
        {            
            PropertyType propertyType = (PropertyType)itemTemplateData.property_type;
            switch (propertyType)
            {
                case PropertyType.oilDrum://加油  

                    // The four reward cases (oil, military funds, diamonds, honor) build the same
                    // one-entry list and differ only in PropsType and the sound played. Each entry
                    // carries the template's property_value and the server's multipleNum, and
                    // shows as a box reward for 2 seconds.
                    messageListItem = new List<ShowMessageController.MessageItem>();
                    messageListItem.Add(new ShowMessageController.MessageItem()
                    {
                        AwardType = FighterAwardType.Props,
                        FighterPropInfo = new FighterPropInfo()
                        {
                            FighterPropValue = itemTemplateData.property_value,
                            FighterPropMultiple =  multipleNum
                        },
                        MessageGetType = ShowMessageController.MessageGetType.Box,
                        PropsType = FighterPropsType.OilCount,
                        ShowSecconds = 2f
                    });
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessageReward(messageListItem); 
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.GetOil, null); 
                    break;
                case PropertyType.military://军费

                    messageListItem = new List<ShowMessageController.MessageItem>();
                    messageListItem.Add(new ShowMessageController.MessageItem()
                    {
                        AwardType = FighterAwardType.Props,
                        FighterPropInfo = new FighterPropInfo()
                        {
                            FighterPropValue = itemTemplateData.property_value,
                            FighterPropMultiple = multipleNum
                        },
                        MessageGetType = ShowMessageController.MessageGetType.Box,
                        PropsType = FighterPropsType.Coin,
                        ShowSecconds = 2f
                    });
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessageReward(messageListItem); 
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.GetMoney, null); 
                    break;
                case PropertyType.diamonds://钻石

                    messageListItem = new List<ShowMessageController.MessageItem>();
                    messageListItem.Add(new ShowMessageController.MessageItem()
                    {
                        AwardType = FighterAwardType.Props,
                        FighterPropInfo = new FighterPropInfo()
                        {
                            FighterPropValue = itemTemplateData.property_value,
                            FighterPropMultiple = multipleNum
                        },
                        MessageGetType = ShowMessageController.MessageGetType.Box,
                        PropsType = FighterPropsType.Diamond,
                        ShowSecconds = 2f
                    });
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessageReward(messageListItem); 
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.GetDiamond, null); 
                    break;
                case PropertyType.honor://荣誉

                    messageListItem = new List<ShowMessageController.MessageItem>();
                    messageListItem.Add(new ShowMessageController.MessageItem()
                    {
                        AwardType = FighterAwardType.Props,
                        FighterPropInfo = new FighterPropInfo()
                        {
                            FighterPropValue = itemTemplateData.property_value,
                            FighterPropMultiple = multipleNum
                        },
                        MessageGetType = ShowMessageController.MessageGetType.Box,
                        PropsType = FighterPropsType.Honor,
                        ShowSecconds = 2f
                    });

                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessageReward(messageListItem);
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.GetPoints, null); 
                    break;
                // The remaining named cases show only a translated text for 2 seconds; the n2o
                // case also updates the counter.
                case PropertyType.blood:
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage2(Extensions.Translate("Message1"), 2f); 
                    break;
                case PropertyType.n2o:
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage2(Extensions.Translate("Message2"), 2f); 
                    // The counter takes dropNumber from the server, not the template's value.
                    // multipleNum is used only by the four reward cases.
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.N2OController.SetN2OCount(dropNumber);
                    break;
                case PropertyType.quickReload:
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage2(Extensions.Translate("Message3"), 2f); 
                    break;
                case PropertyType.addFirepower:
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage2(Extensions.Translate("Message4"), 2f); 
                    break;
                // Any other property type gives no feedback.
                default:
                    break;
            }


        }
    }
}
