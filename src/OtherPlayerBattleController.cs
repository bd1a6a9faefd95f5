/*
 * Handles another player's tank as the local client sees it. It keeps the overhead blood bar in
 * step with HP and visibility, fires skills from received fire parameters, and shows floating HP
 * numbers. Damage, crit and heal numbers queue in BloodManagerItemQueue and are shown one at a
 * time: a coroutine shows the head entry through a pooled text object, waits 0.13 s, dequeues it
 * and starts the next. BloodManagerItem is the queue entry, and its isShow flag marks the entry
 * currently being shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OtherPlayerBattleController : UserBattleBaseInfo
{
    /// <summary>
    /// FIFO of pending floating numbers. Its head is the entry being shown, and relive clears it.
    /// </summary>
    public Queue<BloodManagerItem> BloodManagerItemQueue = new Queue<BloodManagerItem>();
    private BloodState _bloodState;

    public BloodState BloodState
    {
        get
        {
            return _bloodState;
        }
        set
        {
            _bloodState = value;
        }
    }

    public override void UpdateHPInfo()
    {
        // A dead tank always shows 0 HP, whatever CurrentHP holds.
        if (FighterStatus.IsLive)
        {
            BloodState.UpdateHP(FighterStatus.UserPropsInfo.CurrentHP);
        }
        else
        {
            BloodState.UpdateHP(0);
        }

        base.UpdateHPInfo();
    }

    /// <summary>
    /// 更新血量状态的显隐
    /// </summary>
    public override void UpdateBloodVisibleState()
    {
        // Being outside the game view forces Hidden. Visible and Translucent show the bar, Hidden
        // hides it, and None leaves it unchanged.
        var tempPlayerVisibleState = PlayerVisibleState;
        if (!IsInGameView)
        {
            tempPlayerVisibleState = global::PlayerVisibleState.Hidden;
        }

        switch (tempPlayerVisibleState)
        {
            case global::PlayerVisibleState.None:
                break;
            case global::PlayerVisibleState.Visible:
                BloodState.SetBloodBarVissible(true);
                break;
            case global::PlayerVisibleState.Hidden:
                BloodState.SetBloodBarVissible(false);
                break;
            case global::PlayerVisibleState.Translucent:
                BloodState.SetBloodBarVissible(true);
                break;
            default:
                break;
        }
        base.UpdateBloodVisibleState();
    }

    public override void OnUserFire(FireParamInfo fireParamInfo, int _remainSkillFreeNum, int _remainSkillPayNum)
    {
        ISkill skill = UserSkillList.Find(p => p.SkillID == fireParamInfo.FireSkill);
        if (skill != null)
        {
            // Unlike the local player, another player's skill is fired here from the received fire
            // parameters, if the skill is in UserSkillList.
            skill.Fire(fireParamInfo);
        }

        base.OnUserFire(fireParamInfo, _remainSkillFreeNum, _remainSkillPayNum);
    }

    public override void OnDead()
    {
        BloodState.SetBloodBarVissible(false);

        // Destroys any floating number still parented under the blood bar. After the base death
        // handling, the tank itself is set Hidden.
        foreach (Transform trans in BloodState.transform)
        {
            BloodMessage message = trans.GetComponent<BloodMessage>();
            if (message != null)
                UnityEngine.Object.Destroy(message.gameObject);
        }

        base.OnDead();

        SetVisibleState(global::PlayerVisibleState.Hidden);
    }

    public override void OnRelive(UserFighterInfo userFighterInfo)
    {
        base.OnRelive(userFighterInfo);
        BloodManagerItemQueue.Clear();
    }

    public override void ShowHPMessage(int result, byte type)
    {
        base.ShowHPMessage(result, type);

        // Numbers are queued only when this player is not the one being spectated.
        if (!GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectateUser(this))
        {
            BloodManagerItemQueue.Enqueue(new BloodManagerItem()
            {
                result = result,
                type = type,

            });
            beginShowMessage();
        }

    }
    /// <summary>
    /// 根据队列开始显示
    /// </summary>
    private void beginShowMessage()
    {
        if (BloodManagerItemQueue.Count > 0)
        {
            // A coroutine starts only when no queued entry is marked as showing, and it always
            // takes the head. For example, three hits in one frame start one coroutine, and the
            // other two wait until it dequeues.
            var item = BloodManagerItemQueue.FirstOrDefault(p => p.isShow);
            //如果没有正在显示的，那么直接开始
            if (item == null)
            {
                GameSystem.Instance.GameBaseController.StartCoroutine(beginShowBloodMessage(BloodManagerItemQueue.Peek()));
            }
        }
    }

    /// <summary>
    /// 显示之前先去池子里面请求
    /// </summary>
    /// <param name="item"></param>
    /// <returns></returns>
    IEnumerator beginShowBloodMessage(BloodManagerItem item)
    {
        // The entry is marked at once so that calls during the wait do not start a second
        // coroutine. Type 1 is normal damage, 2 is crit and 3 is healing; any other type shows
        // nothing but still takes the 0.13 s slot.
        item.isShow = true;
        string bloodPrefName = string.Empty;
        switch (item.type)
        {
            case 1://hpNomal
                bloodPrefName = "MinusHPNormal";
                break;
            case 2://hpCrit
                bloodPrefName = "MinusHPCrit";
                break;
            case 3://hpCure
                bloodPrefName = "PlusHPNormal";
                break;
        }

        if (!string.IsNullOrEmpty(bloodPrefName))
        {
            //飘血
            GameSystem.Instance.ObjectPoolManager.TakeObjByResName(bloodPrefName,
                (obj) =>
                {
                    // The pooled object is used only if it arrives and the blood bar still exists.
                    // It is placed 100 right and 20 up from the bar, in the bar's parent space,
                    // and its tween rises 100 units from there.
                    if (obj != null && BloodState)
                    {
                        Vector3 textPos = BloodState.transform.localPosition;
                        textPos.x = textPos.x + 100;
                        textPos.y = textPos.y + 20;
                        obj.gameObject.SetActive(true);
                        obj.transform.parent = BloodState.transform.parent;
                        obj.transform.localPosition = textPos;
                        obj.transform.localRotation = Quaternion.identity;
                        obj.transform.localScale = Vector3.one;
                        float offset = 100; // 向上偏移量
                        //血量update移动到角色对象,初始化位置
                        TweenPosition tp = obj.GetComponent<TweenPosition>();
                        if (tp)
                        {
                            tp.worldSpace = false;
                            tp.from = textPos;
                            tp.to = textPos + Vector3.up * offset;
                        }
                        BloodMessage bloodMessage = obj.AddComponent<BloodMessage>();
                        bloodMessage.ResultType = item.type;
                        bloodMessage.Result = item.result;
                        bloodMessage.FollowTrans = BloodState.transform;
                        bloodMessage.FollowXOffset = offset;
                        bloodMessage.Play();
                    }
                });
        }
        // The head is dequeued after 0.13 s whether or not the pool callback has run, and the next
        // entry is then started.
        yield return new WaitForSeconds(0.13f);
        BloodManagerItemQueue.Dequeue();
        beginShowMessage();
    }

}

public class BloodManagerItem
{
    public int result;
    public byte type;
    /// <summary>
    /// 显示中的状态
    /// </summary>
    public bool isShow;

    public Vector3 BloodPos;
}
