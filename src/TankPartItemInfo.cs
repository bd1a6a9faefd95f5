/*
 * Drives one tank-part slot on the tank main screen. PartModel must be set before InitUI, which
 * finds the child widgets by fixed names, hides the countdown label and fills icon, name, level
 * and red dot from the model. Clicks go to OnTankPartClick. Starting an upgrade or collecting its
 * result rewrites PartModel, then has PlayerTankPartInfo refresh the UI and add or remove the
 * part's timer; countdown text and visibility are pushed in from outside.
 */
using System;
using Net.Model;
using UnityEngine;

/// <summary>
/// 坦克主界面组件挂载
/// </summary>
public class TankPartItemInfo : MonoBehaviour
{
    /// <summary>
    /// 升级剩余时间
    /// </summary>
    private UILabel LblRemainTime;

    //炮塔名字
    private UILabel _lblName;

    //炮塔图标
    private UISprite _spriteTankPartIcon;

    //炮塔状态提示
    private UISprite _spriteRedDot;

    //组件当前等级
    private UILabel _lblCurLevel;

    //组件的数据
    public TankPartModel PartModel;

    //点击组件的回调
    public Action<TankPartItemInfo> OnTankPartClick;

    /// <summary>
    /// 初始化标签和数据
    /// </summary>
    public void InitUI()
    {
        _spriteTankPartIcon = transform.Find("icon").GetComponent<UISprite>();
        _lblName = transform.Find("LabelName").GetComponent<UILabel>();
        _spriteRedDot = transform.Find("SpriteTips").GetComponent<UISprite>();
        LblRemainTime = transform.Find("LabelDevelopTime").GetComponent<UILabel>();
        _lblCurLevel = transform.Find("LabelZuJianLevel").GetComponent<UILabel>();
        LblRemainTime.gameObject.SetActive(false);
        InitData();
    }

    /// <summary>
    /// 初始化数据
    /// </summary>
    private void InitData()
    {
        // The type row is matched on the template's tank_part_type_id, so one must exist for every
        // part shown; it supplies both the icon sprite and the word key for the name.
        var spritePath = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List
            .Find(p => p.detail_type_id == PartModel.PartTemplate.tank_part_type_id);
        _spriteTankPartIcon.spriteName = spritePath.res;
        _lblName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(spritePath.name);
        _lblCurLevel.text = "LV" + PartModel.PartTemplate.level;

        // The dot is switched off first so a reused item keeps no stale dot; only EnableReceived
        // turns it on.
        _spriteRedDot.gameObject.SetActive(false);

        if (PartModel.PartState == TankPartStateType.EnableReceived)
        {
            _spriteRedDot.gameObject.SetActive(true);
        }

    }

    public void OnClick()
    {
        if (OnTankPartClick != null)
        {
            OnTankPartClick(this);
        }
    }

    /// <summary>
    /// 当前组件启动升级
    /// </summary>
    public void onTankPartUpgrading()
    {
        // End time is server time plus the template duration: with cost_time_seconds 300 at server
        // time 10:00:00 the part ends at 10:05:00.
        PartModel.EndTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddSeconds(PartModel.PartTemplate.cost_time_seconds);
        PartModel.PartState = TankPartStateType.Updating;
        // State is set to Updating before the refresh so the UI sees it.
        GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.updateUIOnTankPartStateChanged();
        GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.AddTimeTaskOnCurTankPartUpgrading(PartModel);
    }

    /// <summary>
    /// 领取奖励完成
    /// </summary>
    public void OnTankPartReceivedComplete(int nextPartID)
    {
        // An upgrading part has a timer listener to remove, and so has one the menu's countdown
        // already made collectable before the whole-second listener fired; this runs before the
        // state is overwritten below.
        if (PartModel.PartState != TankPartStateType.EnableUpdate)
        {
            GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.RemoveTankPartTimeListener(PartModel);
        }
        // The item moves to the next part in place; nextPartID needs a matching row, because the
        // new template feeds level, type and cost time on later reads.
        PartModel.ID = nextPartID;
        PartModel.PartTemplate =
            GameSystem.Instance.ResourseManager.BaseData.t_tank_part_details_templete_List.Find(
                p => p.id == nextPartID);
        PartModel.PartState = TankPartStateType.EnableUpdate;
        GameSystem.Instance.PlayerInfo.PlayerTankPartInfo.updateUIOnTankPartStateChanged();
    }

    /// <summary>
    /// 设置组件升级时间是否显示
    /// </summary>
    public void SetTankPartUpgradeTimeVisable(bool visable)
    {
        LblRemainTime.gameObject.SetActive(visable);
    }

    /// <summary>
    /// 更新组件剩余升级时间
    /// </summary>
    public void SetTankPartUpgradeTime(string remainTime)
    {
        // Skips the update when InitUI has not yet found the label.
        if (LblRemainTime != null)
        {
            LblRemainTime.text = remainTime;
        }
    }
}
