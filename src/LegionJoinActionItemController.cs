/*
 * A join-request row. It shows the applicant and the time, and adds approve and reject buttons
 * that pass this row back through the OnAgreeJoinLegion and OnDisagreeJoinLegion callbacks to the
 * owner that set them.
 */
using System;
using UnityEngine;

public class LegionJoinActionItemController : LegionActionItemController
{
    private UIButton _btnAgreeJoin;
    private UIButton _btnDisagreeJoin;
    /// <summary>
    /// These labels are separate fields from the base class's private ones. The base Init never
    /// runs for these rows, so only these are filled.
    /// </summary>
    private UILabel _labelLegionContent;
    private UILabel _labelLegionTime;

    public Action<LegionActionItemController> OnAgreeJoinLegion;
    public Action<LegionActionItemController> OnDisagreeJoinLegion;

    /// <summary>
    /// new hides the base Init. It runs only when called through this type, as
    /// ShowLegionRequestList does. Both callbacks can be set before or after this call, since they
    /// are read at click time.
    /// </summary>
    new public void Init()
    {
        _labelLegionContent = transform.Find("LabelContent").GetComponent<UILabel>();
        _labelLegionTime = transform.Find("LogTime/LabelLogTime").GetComponent<UILabel>();
        _btnAgreeJoin = transform.Find("Button/BtnOK").GetComponent<UIButton>();
        _btnDisagreeJoin = transform.Find("Button/BtnCancel").GetComponent<UIButton>();
        _btnAgreeJoin.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnDisagreeJoin.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        // The content uses only OperateUserName, formatted with Message24, whatever the action
        // mode.
        _labelLegionContent.text = GetLegionContent(LegionActionInfo.OperateUserName);
        _labelLegionTime.text = LegionActionInfo.LegionActionTime.MillisecondsToDateTime().ToString("yyyy-MM-dd HH:mm:ss");
        EventDelegate.Set(_btnAgreeJoin.onClick, agreeJoin);
        EventDelegate.Set(_btnDisagreeJoin.onClick, disagreeJoin);
    }

    string GetLegionContent(string userName)
    {
        return string.Format("Message24".Translate(), userName);
    }

    /// <summary>
    /// If no callback is set, the click does nothing.
    /// </summary>
    void agreeJoin()
    {
        if (OnAgreeJoinLegion != null)
        {
            OnAgreeJoinLegion.Invoke(this);
        }
    }

    void disagreeJoin()
    {
        if (OnDisagreeJoinLegion != null)
        {
            OnDisagreeJoinLegion.Invoke(this);
        }
    }
}
