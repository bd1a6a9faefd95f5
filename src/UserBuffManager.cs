/*
 * Keeps the list of buffs active on one player and routes their lifecycle. Init sets the owning
 * player, and OnUpdate ticks each buff. OnUserGetBuff removes a conflicting buff before creating,
 * starting and adding the new one. OnUserRemoveBuff ends a buff's visual and drops it from the
 * list, and OnDead removes them all.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;
using System;
using System.Linq;

public class UserBuffManager
{
    public UserBattleBaseInfo UserBattleBaseInfo
    {
        get
        {
            return _userBattleBaseInfo;
        }
        set
        {
            _userBattleBaseInfo = value;
        }
    }
    private UserBattleBaseInfo _userBattleBaseInfo;

    public void Init(UserBattleBaseInfo user)
    {
        UserBattleBaseInfo = user;
    }
   
    /// <summary>
    /// Created on first read, so the getter returns an empty list rather than null unless null is
    /// assigned.
    /// </summary>
    public List<TankBuffItem> UserBuffItemList
    {
        get
        {
            if (_userBuffItemList == null)
            {
                _userBuffItemList = new List<TankBuffItem>();
            }

            return _userBuffItemList;
        }
        set
        {
            _userBuffItemList = value;
        }
    }
    private List<TankBuffItem> _userBuffItemList;

    public void OnUpdate()
    {
        // Walking from the end keeps the loop valid if an item leaves the list during iteration.
        for (int i = UserBuffItemList.Count - 1; i >= 0; --i)
        {
            UserBuffItemList[i].OnUpdate();
        }
    }

    public virtual void OnUserGetBuff(long buffSourceUID, int buffTemplateID, DateTime buffEndTime)
    {
        t_buff_templete buffTemp = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == buffTemplateID);

        // A buff from the same source and template is removed first, so a re-grant restarts it:
        // source 7 granting buff 3 again replaces the old 3 with one ending at the new time.
        // Otherwise the first buff sharing the same buff_res is removed, so two buffs never show
        // one visual at once.
        TankBuffItem buffItem = UserBuffItemList.Find(p => p.BuffSourceUID == buffSourceUID);
        if (buffItem != null
            && buffItem.BuffID == buffTemplateID)
        {
            OnUserRemoveBuff(buffItem.BuffID);
        }
        else
        {
            for (int i = 0; i < UserBuffItemList.Count; ++i)
            {
                var item = UserBuffItemList[i];
                t_buff_templete otherBuffTemp = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(s => s.id == item.BuffID);
                if (otherBuffTemp.buff_res == buffTemp.buff_res)
                {
                    OnUserRemoveBuff(item.BuffID);
                    break;
                }
            }
        }

        // The new item is started before it is added to the list; the sound then plays only for
        // the local player.
        TankBuffItem newBuffItem = TankBuffItem.Create(buffTemplateID);
        newBuffItem.BuffEndTime = buffEndTime;
        newBuffItem.PlayerBuffType = buffTemp.buff_type;
        newBuffItem.UserID = UserBattleBaseInfo.UserID;
        newBuffItem.BuffSourceUID = buffSourceUID;
        newBuffItem.BeginShowBuff();
        UserBuffItemList.Add(newBuffItem);

        playBuffSound(buffTemplateID);
    }

    private void playBuffSound(int buffTemplateID)
    {
        if (UserBattleBaseInfo.FighterStatus.IsCurrentPlayer)
        {
            t_buff_templete buffTemp = GameSystem.Instance.ResourseManager.BaseData.t_buff_templete_List.Find(p => p.id == buffTemplateID);
            if (buffTemp != null)
            {
                var soundMode = (SoundManager.SoundMode)buffTemp.sound;
                // A template whose sound maps to None plays nothing; other sounds are attached to
                // the player's container.
                if (soundMode != SoundManager.SoundMode.None)
                {
                    GameSystem.Instance.SoundManager.Play(soundMode, UserBattleBaseInfo.PlayerContainer, Vector3.zero);
                }
            }
        }
    }

    public virtual void OnDead()
    {
        // IDs are copied first because OnUserRemoveBuff removes items from the list being walked.
        List<int> buffIDList = UserBuffItemList.Select(p => p.BuffID).ToList();
        foreach (int buffID in buffIDList)
        {
            OnUserRemoveBuff(buffID);
        }
    }

    /// <summary>
    /// Only the first buff with this ID is ended and removed; an unknown ID does nothing.
    /// </summary>
    public void OnUserRemoveBuff(int buffID)
    {
        TankBuffItem buffItem = UserBuffItemList.Find(p => p.BuffID == buffID);
        if (buffItem != null)
        {
            buffItem.EndShowBuff();
            UserBuffItemList.Remove(buffItem);
        }
    }
}
