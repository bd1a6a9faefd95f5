/*
 * Keeps the on-screen list of timed buff items for a tank. BeginShowBuff creates one item per buff
 * under a UIGrid, OnUpdate drives each item's countdown, and an expiring item calls back into
 * OnBuffTimeEnd to be destroyed and dropped. RemoveBuff and OnDead remove items by template id.
 * Init must run first, since the add and expiry paths use the grid it finds.
 */
using UnityEngine;
using System.Collections.Generic;

using Net.Model;
using System;
using System.Linq;

public class UITankBuffController : MonoBehaviour
{
    /// <summary>
    /// Created lazily by the property getter, so callers go through TankBuffItemList and never see
    /// null.
    /// </summary>
    private List<UITankBuffItemController> _tankBuffItemList;
    public List<UITankBuffItemController> TankBuffItemList
    {
        get
        {
            if (_tankBuffItemList == null)
            {
                _tankBuffItemList = new List<UITankBuffItemController>();
            }
            return _tankBuffItemList;
        }
    }
    private UIGrid _gridUIBuffItemList;

    public void Init()
    {
        _gridUIBuffItemList = transform.Find("Grid").GetComponent<UIGrid>();
    }

    public void OnDead()
    {
        // Collects the template id of every item, duplicates included; RemoveBuff removes one
        // match per id, so every item goes.
        var buffIDList = TankBuffItemList.Select(p => p.BuffTemplate.id).ToList();
        RemoveBuff(buffIDList);
    }

    public void OnUpdate()
    {
        // Runs backwards because an item that expires calls OnBuffTimeEnd, which removes it from
        // this list in the middle of the loop.
        for (int i = TankBuffItemList.Count - 1; i >= 0; i--)
        {
            TankBuffItemList[i].OnUpdate();
        }
    }

    public void BeginShowBuff(long buffSourceUID, int buffTemplateID, DateTime buffEndTime)
    {
        var buffTemple = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == buffTemplateID);
        // Only timed buffs get an item; the other keep types are ignored here.
        if (buffTemple.keep_type == 2)//buff定义（C#的Int32类型）：1：无时间限制持续生效无限类型 2:有时间限制持续一段时间后消退类型 3 :瞬间生效类型）
        {
            UITankBuffItemController existedBuffCtrl = TankBuffItemList.Find(p => p.BuffSourceUID == buffSourceUID);
            // A refresh needs both the same source uid and the same template id; Find matches on
            // source uid alone, so a different buff from that source leaves its old item in place.
            if (existedBuffCtrl != null && existedBuffCtrl.BuffTemplate.id == buffTemplateID)//buff重新刷新
            {
                GameObject.Destroy(existedBuffCtrl.gameObject);
                TankBuffItemList.Remove(existedBuffCtrl);
            }

            // During battle teaching or the newbie guide nothing is created, though a refreshed
            // item was still removed above.
            if (!GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching && !GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
            {
                var prefBuffListItem = _gridUIBuffItemList.transform.GetGameParam("BattleBuffListItem") as GameObject;
                GameObject go = GameObject.Instantiate(prefBuffListItem) as GameObject;
                go.gameObject.SetActive(true);
                go.transform.parent = _gridUIBuffItemList.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localRotation = Quaternion.identity;
                var buffItemCtrl = go.AddComponent<UITankBuffItemController>();
                buffItemCtrl.BeginShowBuff(buffSourceUID, buffTemplateID, buffEndTime);
                TankBuffItemList.Add(buffItemCtrl);
                _gridUIBuffItemList.BeginReposition();//贴图重新排序。
            }
        }
    }

    public void RemoveBuff(List<int> buffIDList)
    {
        foreach (var buffID in buffIDList)
        {
            UITankBuffItemController existedBuffCtrl = TankBuffItemList.Find(p => p.BuffTemplate.id == buffID);
            if (existedBuffCtrl != null)
            {
                GameObject.Destroy(existedBuffCtrl.gameObject);
                TankBuffItemList.Remove(existedBuffCtrl);
            }
        }
    }

    public void OnBuffTimeEnd(UITankBuffItemController buffItem)
    {
        if (TankBuffItemList.Contains(buffItem))
        {
            GameObject.Destroy(buffItem.gameObject);
            TankBuffItemList.Remove(buffItem);
            _gridUIBuffItemList.BeginReposition();
        }
    }
}
