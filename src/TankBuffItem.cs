/*
 * Represents one timed buff on one player and drives its visual. Create picks a class from the
 * template's buff_type, and the caller then fills in user, source, type and end time before
 * calling BeginShowBuff. BeginShowBuff loads the template's buff_res asset and attaches it under
 * the player's BuffContainer. OnUpdate compares server time with BuffEndTime and, once it is
 * reached, asks the player to remove the buff. EndShowBuff marks the item finished and destroys
 * the visual.
 */
using Net.Model;
using UnityEngine;
using System.Collections.Generic;
using System;

public class TankBuffItem
{
    public long UserID;
    public long BuffSourceUID;

    public int BuffID;
    public int PlayerBuffType;
    public DateTime BuffEndTime;
    public bool IsFinished;

    private TankBuffItemController _tankBuffItemController;

    public TankBuffItem()
    {
    }

    /// <summary>
    /// Only YinShen and DianCiGanRao get their own classes; every other type, and any value outside
    /// the listed cases, falls back to a plain TankBuffItem. Only BuffID is set here.
    /// </summary>
    public static TankBuffItem Create(int buffID)
    {
        TankBuffItem buffItem = null;

        t_buff_templete buffTemp = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == buffID);
        BuffType buffType = (BuffType)buffTemp.buff_type;
        switch (buffType)
        {
            case BuffType.None:
                break;
            case BuffType.XueLiang:
                break;
            case BuffType.GongSu:
                break;
            case BuffType.HuDun:
                break;
            case BuffType.YiSu:
                break;
            case BuffType.GongJiLi:
                break;
            case BuffType.YinShen:
                buffItem = new TankBuffYinShenItem();
                break;
            case BuffType.DianCiGanRao:
                buffItem = new TankBuffDianCiGanRaoItem();
                break;
            default:
                break;
        }

        if (buffItem == null)
        {
            buffItem = new TankBuffItem();
        }

        buffItem.BuffID = buffID;

        return buffItem;
    }

    public virtual void BeginShowBuff()
    {
        t_buff_templete buffTemp = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == BuffID);
        if (buffTemp != null)
        {
            UserBattleBaseInfo userBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
            if (userBattleBaseInfo != null)
            {
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(buffTemp.buff_res,
                    null,
                    delegate(bool isSuc, UnityEngine.Object buffObj)
                    {
                        // The asset arrives through a callback, so IsFinished is checked there: a
                        // buff ended before its asset loaded never spawns a visual.
                        if (!IsFinished && isSuc)
                        {
                            GameObject buffGameObject = GameObject.Instantiate(buffObj) as GameObject;
                            buffGameObject.transform.parent = userBattleBaseInfo.BuffContainer;
                            buffGameObject.transform.localPosition = Vector3.zero;
                            buffGameObject.transform.localScale = Vector3.one;
                            buffGameObject.transform.localRotation = Quaternion.identity;

                            // The added controller is kept so EndShowBuff can find and destroy the
                            // spawned object.
                            TankBuffItemController buffCtrl = buffGameObject.AddComponent<TankBuffItemController>();
                            _tankBuffItemController = buffCtrl;

                            EffectController effCtrl = buffGameObject.GetComponent<EffectController>();
                            if (effCtrl)
                            {
                                effCtrl.Play();
                            }
                        }
                    },
                    true);
            }
        }
    }

    public virtual void EndShowBuff()
    {
        // IsFinished is set before anything else so a load still in flight discards its result; a
        // buff whose visual never loaded has nothing to destroy.
        IsFinished = true;
        if (_tankBuffItemController)
        {
            GameObject.Destroy(_tankBuffItemController.gameObject);
        }
    }

    public virtual void OnUpdate()
    {
        // Once IsFinished is set, reaching BuffEndTime no longer triggers removal.
        if (!IsFinished
            && GameSystem.Instance.SyncTimeManager.ServerTimeNow >= BuffEndTime)
        {
            onBuffTimeEnd();
        }
    }

    private void onBuffTimeEnd()
    {
        // Removal goes through the player by buff ID, wrapped in a one-element list, rather than
        // ending this item directly.
        UserBattleBaseInfo userBattleBaseInfo = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(UserID);
        if (userBattleBaseInfo != null)
        {
            userBattleBaseInfo.OnUserRemoveBuff(new List<int>() { BuffID });
        }
    }
}
