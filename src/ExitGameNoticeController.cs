/*
 * Builds the reminder shown when the player asks to leave the game. It lists remaining oil,
 * unfinished and unclaimed daily tasks, and whether the equipped tank has a part or skill that
 * current coin can upgrade. On each navigation, initNoiceListContent rebuilds the shared
 * _noticeContentList and reports whether anything was added. showExitGameNotice then joins those
 * messages into the label, or hides the label when there are none. The buttons, wired once in
 * OnInitMenu, either exit through the external caller or go back in the main menu.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Net.Model;
using UnityEngine;

/// <summary>
/// 退出游戏提示Menu
/// </summary>
public class ExitGameNoticeController : LobbyMenuBase
{
    private UIButton _btnExitGame;

    private UIButton _btnBackGame;

    private UILabel _lblNoiceContent;

    /// <summary>
    /// Filled by initNoiceListContent before showExitGameNotice reads it, so the two must run in
    /// that order.
    /// </summary>
    private List<string> _noticeContentList;

    #region MenuBase 成员

    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _btnBackGame = transform.Find("Window/BtnTryAgain").GetComponent<UIButton>();
        _btnExitGame = transform.Find("Window/BtnExit").GetComponent<UIButton>();
        _lblNoiceContent=transform.Find("LabelTipsDes").GetComponent<UILabel>();
        _noticeContentList=new List<string>();
        // EventDelegate.Set replaces any handlers already on the list, so running init again does
        // not stack callbacks.
        EventDelegate.Set(_btnExitGame.onClick, delegate
        {
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.ExitGame();
        });
        EventDelegate.Set(_btnBackGame.onClick, delegate
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
        }); 
    }

    /// <summary>
    /// 菜单被激活显示时被调用
    /// </summary>
    /// <param name="navigateFromArgs"></param>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        // The callback runs at the end of initNoiceListContent, so the notice is shown within this
        // same call.
        initNoiceListContent(delegate(bool isInitSucceed)
        {
            showExitGameNotice(isInitSucceed);
        });
    }

    #endregion

    private void initNoiceListContent(Action<bool> onInitNoticeListComplete)
    {
        string currentNoticeContent = string.Empty;
        // Clearing drops the messages from the previous visit, which would otherwise pile up.
        _noticeContentList.Clear();
        int leftPower = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil;
        // Zero or negative oil adds no message.
        if (leftPower > 0)
        {
            currentNoticeContent = string.Format("Notice_Oil".Translate(), leftPower);
            _noticeContentList.Add(currentNoticeContent);
        }

        // Tasks are counted by state, so three Unfinished tasks format the message with 3.
        List<DailyTaskInfo> unFinishedTaskList =
            GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Where(
                p => p.DailyTaskState == DailyTaskState.Unfinished).ToList();
        if (unFinishedTaskList.Count > 0)
        {
            currentNoticeContent = string.Format("Notice_DailyTaskNoFinished".Translate(),
                unFinishedTaskList.Count);
            _noticeContentList.Add(currentNoticeContent);
        }

        List<DailyTaskInfo> noReceiveTaskList =
            GameSystem.Instance.PlayerInfo.PlayerTaskInfo.ListDailyTaskInfo.Where(
                p => p.DailyTaskState == DailyTaskState.NoReceive).ToList();
        if (noReceiveTaskList.Count > 0)
        {
            currentNoticeContent = string.Format("Notice_DailyTaskNoReceived".Translate(), noReceiveTaskList.Count);
            _noticeContentList.Add(currentNoticeContent);
        }

        if (isCanTankPartUpgrade())
        {
            currentNoticeContent = "Notice_TankPartUpgrade".Translate();
            _noticeContentList.Add(currentNoticeContent);
        }
        if (isCanTankSkillUpgrade())
        {
            currentNoticeContent = "Notice_TankSkillUpgrade".Translate();
            _noticeContentList.Add(currentNoticeContent);
        }
        // Success means at least one message was added, and an empty list hides the label.
        var isInitSucceed = _noticeContentList.Count>0;
        onInitNoticeListComplete.Execute(isInitSucceed);
    }

    /// <summary>
    /// Returns true at the first part of the equipped tank that costs no more than the player's
    /// coin and is below its max level. For example, coin 500, cost 300, level 4 and max 5 gives
    /// true.
    /// </summary>
    private bool isCanTankPartUpgrade()
    {
        var isCanUpgrade=false;
        var coin = GameSystem.Instance.PlayerInfo.Coin;
        var tankPartList = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId];
        foreach (var tankPart in tankPartList)
        {
            if (coin >= tankPart.PartTemplate.cost_cy_coin && tankPart.PartTemplate.level < getPartMaxLevel(tankPart.PartTemplate))
            {
                isCanUpgrade = true;
                break;
            }
        }
        return isCanUpgrade;
    }
    /// <summary>
    /// tank_id_maxlevel holds "tankId,maxLevel" pairs separated by '|'. With "1,5|2,8" and equipped
    /// tank 2, the result is 8. The string is parsed again on every call.
    /// </summary>
    private int getPartMaxLevel(t_tank_part_details_templete partTemplate )
    {
        var partTypeTemplateMode = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id==partTemplate.tank_part_type_id);
        List<TankPartLevelModel> maxLevelList = new List<TankPartLevelModel>();
        string[] info = partTypeTemplateMode.tank_id_maxlevel.Split('|');
        foreach (string s in info)
        {
            string[] singleInfo = s.Split(',');
            TankPartLevelModel m = new TankPartLevelModel();
            m.TankID = int.Parse(singleInfo[0]);
            m.MaxLevel = int.Parse(singleInfo[1]);
            maxLevelList.Add(m);
        }
        return maxLevelList.Find(p => p.TankID == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).MaxLevel;
    }
    /// <summary>
    /// A skill counts only when it is both affordable and its required part level is met, and the
    /// loop stops at the first such skill.
    /// </summary>
    private bool isCanTankSkillUpgrade()
    {
        var isCanUpgrade = false;
        var coin = GameSystem.Instance.PlayerInfo.Coin;
        var skillList = GameSystem.Instance.PlayerInfo.GetCurEquippmentTankSkillList();
        foreach (var skillItem in skillList)
        {
            var instance = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_upgrade_templete_List.Find(p => p.id == skillItem.SkillID);
            if (coin >= instance.cy_coin && isGetUpgradeCondition(skillItem.SkillID))
            {
                isCanUpgrade = true;
                break;
            }
        }
        return isCanUpgrade;
    }
    private bool isGetUpgradeCondition(int selectedSkillID)
    {
        var isGetUpgradeCondition = false;
        var instance = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_upgrade_templete_List.Find(p => p.id == selectedSkillID);
        // tank_part has the form "partTypeId:requiredLevel". For example, "3:4" needs the equipped
        // tank's part of type 3 to be at level 4 or higher.
        string tankPartID = instance.tank_part.Split(':')[0];
        string tankPartLevel = instance.tank_part.Split(':')[1];
        int level = GameSystem.Instance.PlayerInfo.TankPartList[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].Find(p=>p.PartTemplate.tank_part_type_id==int.Parse(tankPartID)).PartTemplate.level;
        if (level >= int.Parse(tankPartLevel))
        {
            isGetUpgradeCondition = true;
        }
        return isGetUpgradeCondition;
    }

    private void showExitGameNotice(bool isSucceed)
    {
        if (isSucceed)
        {
            _lblNoiceContent.gameObject.SetActive(true);
            _lblNoiceContent.text = string.Empty;
            string noticeContent = string.Empty;
            // Each message is followed by "\r\n", so two messages A and B build "A\r\nB\r\n".
            foreach (string s in _noticeContentList)
            {
                noticeContent = noticeContent + s + "\r\n";
            }
            // The list is non-empty on this branch, so there is always a trailing "\r\n" of two
            // characters to cut, which leaves "A\r\nB".
            _lblNoiceContent.text = noticeContent.Substring(0, noticeContent.Length - 2);
            // The button labels are re-sized to their pixel size after the notice label is shown.
            _btnExitGame.transform.Find("Label").GetComponent<UILabel>().MakePixelPerfect();
            _btnBackGame.transform.Find("Label").GetComponent<UILabel>().MakePixelPerfect();
        }
        else
        {
            // With nothing to remind, the text is cleared and the label is hidden.
            _lblNoiceContent.text = string.Empty;
            _lblNoiceContent.gameObject.SetActive(false);
        }
    }
}
