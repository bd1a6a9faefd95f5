/*
 * Runs upgrade countdowns for tank parts and refreshes the lobby UI when a countdown ends. Each
 * upgrading part gets a SyncTimeManager timer set to its EndTime. On completion the part's state
 * becomes EnableReceived, and updateUIOnTankPartStateChanged calls the two UI callbacks. Timers
 * are kept in DicTankPartTimeListener, keyed by part ID, so RemoveTankPartTimeListener can cancel
 * them. The remaining-time and level helpers read the player's part lists and the config tables.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayerTankPartInfo
{

    /// <summary>
    /// This is created on first access through DicTankPartTimeListener, so callers never see null.
    /// </summary>
    private Dictionary<int, TimeListenerEvent> _dicTankPartTimeListener;

    public Dictionary<int, TimeListenerEvent> DicTankPartTimeListener
    {
        get
        {
            if (null == _dicTankPartTimeListener)
            {
                _dicTankPartTimeListener = new Dictionary<int, TimeListenerEvent>();
            }
            return _dicTankPartTimeListener;
        }
    }

    //当进入配置界面时,读取现在正在配置部件,添加时钟侦听
    public void addTimeListenerOnNavigateToTankPartWindow()
    {
        // Only the parts of the currently equipped tank are scanned, and that tank ID must be a
        // key in TankPartList.
        List<TankPartModel> partList = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId];

        for (int i = 0; i < partList.Count; i++)
        {
            TankPartModel partItem = partList [i];
            if (partItem.PartState == TankPartStateType.Updating)
            {
                TimeListenerEvent curtimelineTemp = GameSystem.Instance.SyncTimeManager.AddTimeListener(partItem.EndTime.GetTimestamp(), true).OnComplete(() =>
                {
                    // The state is checked again when the timer fires. A part that has left
                    // Updating by then is not changed, and no UI refresh runs.
                    if (partItem.PartState == TankPartStateType.Updating)
                    {
                        partItem.PartState = TankPartStateType.EnableReceived;
                        updateUIOnTankPartStateChanged();
                    }
                }).Start();
                // Only the first timer per part ID is stored. A later timer for the same ID still
                // runs, but RemoveTankPartTimeListener cannot cancel it.
                if (!DicTankPartTimeListener.ContainsKey(partItem.ID))
                {
                    DicTankPartTimeListener.Add(partItem.ID, curtimelineTemp);
                }
            }
            
        }
    }

    /// <summary>
    /// 在开始升级当前正在升级的TankPart
    /// 再持有TankPart的时间线,当时间线结束,通知TankPart的状态转化
    /// 升级倒计时结束时，TANKPART状态转变为可领取
    /// 此方法属于玩家对旗下坦克's tank part的具体操作
    /// </summary>
    public void AddTimeTaskOnCurTankPartUpgrading(TankPartModel _PartModel)
    {
        TimeListenerEvent curtimelineTemp = GameSystem.Instance.SyncTimeManager.AddTimeListener(_PartModel.EndTime.GetTimestamp(), true).OnComplete(() =>
        {
            // Unlike the timers made on entering the window, this one sets EnableReceived without
            // rechecking the part's current state.
            _PartModel.PartState = TankPartStateType.EnableReceived;
            updateUIOnTankPartStateChanged();
        }).Start();
        //开始倒计时相应TankPart的升级

        if (!DicTankPartTimeListener.ContainsKey(_PartModel.ID))
        {
            DicTankPartTimeListener.Add(_PartModel.ID, curtimelineTemp);
        }
    }

    public void RemoveTankPartTimeListener(TankPartModel _PartModel)
    {
        if (DicTankPartTimeListener.ContainsKey(_PartModel.ID))
        {
            // The entry is dropped after removal, so a later add for the same part ID is stored.
            GameSystem.Instance.SyncTimeManager.RemoveTimeListener(DicTankPartTimeListener[_PartModel.ID]);
            DicTankPartTimeListener.Remove(_PartModel.ID);
        }
    }

    //Tank PartState change,UIchange,tankpart info was update
    //tankpartmenu notify and updateui
    public void updateUIOnTankPartStateChanged()
    {
        // The tank part window's data refresh runs only while its callback is registered, so both
        // are tied to that window listening.
        if (updateTankPartMenuUIOnTankPartChanged != null)
        {
            updateTankPartMenuUIOnTankPartChanged.Execute();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.TankPartMenuController.updateTankPartUIInfoData();  //重绘配置界面界面配置头部和底部窗口菜单
        }
        if (updateStartMenumUIOnTankPartChanged != null)
        {
            updateStartMenumUIOnTankPartChanged.Execute(); //重绘开始界面数据
        }
    }

    /// <summary>
    /// This is invoked by updateUIOnTankPartStateChanged whenever a part's countdown finishes, and
    /// it also gates the tank part window's data refresh.
    /// </summary>
    public System.Action updateTankPartMenuUIOnTankPartChanged;

    public System.Action updateStartMenumUIOnTankPartChanged;
    /// <summary>
    /// 获取TankPart按钮上的时间剩余
    /// </summary>
    /// <param name="tankPartID"></param>
    /// <returns></returns>
    public TimeSpan GetTankPartUpgradeRemainTime(int tankID, int tankPartID)
    {
        if (GameSystem.Instance.PlayerInfo.TankPartList.ContainsKey(tankID))
        {
            List<TankPartModel> listTankPart = GameSystem.Instance.PlayerInfo.TankPartList[tankID];
            TankPartModel curTankpartModel = listTankPart.Find(p => p.ID == tankPartID);

            // The part ID must exist in the tank's list, because Find returns null for a missing
            // one.
            if (curTankpartModel.PartState == TankPartStateType.Updating)
            {
                // The result is negative if the end time has passed while the state is still
                // Updating. A tank ID not in the list, or a part that is not Updating, yields a
                // zero TimeSpan.
                return curTankpartModel.EndTime - GameSystem.Instance.SyncTimeManager.ServerTimeNow;
            }
        }
        return new TimeSpan();
    }
    /// <summary>
    /// 获取坦克部件列表中所有部件的总等级
    /// </summary>
    /// <returns></returns>
    public int getTankPartsMaxlevel(int tankID)
    {
        int tempLevelNOW = 0;
        // The tank template must exist. Its starlevel_up_condition is split on '|', and each
        // segment starts with a part type ID before a comma.
        string[] strTankLevelConditionList = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankID).starlevel_up_condition.Split('|');
        foreach (var item in strTankLevelConditionList)
        {
            string tankPartItemID = item.Split(',')[0];
            // This sums the configured max_level of each listed part type, not the player's
            // current levels. For example, two segments whose types have max levels 10 and 20 give
            // 30. Each part type ID must have a row in the part types table.
            int maxlevel = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p => p.detail_type_id == int.Parse(tankPartItemID)).max_level;

            tempLevelNOW = tempLevelNOW + maxlevel;
        }
        return tempLevelNOW;
    }
    

}
