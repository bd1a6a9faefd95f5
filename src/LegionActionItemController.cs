/*
 * A single legion log row. Init reads the assigned LegionActionInfo and fills a content label and
 * a timestamp label. The content text is chosen per LegionActionMode from a translated format
 * string.
 */
using UnityEngine;

public class LegionActionItemController : MonoBehaviour
{
    private UILabel _labelLegionContent;
    private UILabel _labelLegionTime;

    private LegionActionInfo _legionActionInfo;

    /// <summary>
    /// Must be set before Init. Init dereferences it for both labels.
    /// </summary>
    public LegionActionInfo LegionActionInfo
    {
        get { return _legionActionInfo; }
        set { _legionActionInfo = value; }
    }

    /// <summary>
    /// Virtual, but LegionJoinActionItemController hides it with new. Calling Init through a
    /// base-typed reference therefore runs this version.
    /// </summary>
    public virtual void Init()
    {
        _labelLegionContent = transform.Find("LabelContent").GetComponent<UILabel>();
        _labelLegionTime = transform.Find("LogTime/LabelLogTime").GetComponent<UILabel>();

        _labelLegionContent.text = GetLegionContent(LegionActionInfo);
        // The stored time is in milliseconds and is shown as "yyyy-MM-dd HH:mm:ss".
        _labelLegionTime.text = LegionActionInfo.LegionActionTime.MillisecondsToDateTime().ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// Builds the row text by passing the info's names into a translated template. Modes None, 军团申请
    /// and 拒绝申请, and any unlisted value, return an empty string, so those rows show no content.
    /// </summary>
    string GetLegionContent(LegionActionInfo legionActionInfo)
    {
        var content = string.Empty;
        switch (legionActionInfo.LegionActionMode)
        {
            case LegionActionMode.None:
                break;
            case LegionActionMode.军团申请:
                break;
            case LegionActionMode.批准申请:
                // Two arguments: {0} is OperateUserName and {1} is OperatedUserName.
                content = string.Format("Message14".Translate(), legionActionInfo.OperateUserName, legionActionInfo.OperatedUserName);
                break;
            case LegionActionMode.拒绝申请:
                break;
            case LegionActionMode.退出军团:
                content = string.Format("Message15".Translate(), legionActionInfo.OperateUserName);
                break;
            case LegionActionMode.踢出军团:
                content = string.Format("Message16".Translate(), legionActionInfo.OperatedUserName);
                break;
            case LegionActionMode.升职:
                // {0} is the affected user, {1} the localized old job and {2} the localized new
                // job. 降职 below uses the same argument order with Message18.
                content = string.Format("Message17".Translate(), legionActionInfo.OperatedUserName,
                    GameSystem.Instance.CommonService.GetRightLegionJobDesByLocalize(legionActionInfo.OldJobType),
                    GameSystem.Instance.CommonService.GetRightLegionJobDesByLocalize(legionActionInfo.NewJobType));
                break;
            case LegionActionMode.降职:
                content = string.Format("Message18".Translate(), legionActionInfo.OperatedUserName,
                    GameSystem.Instance.CommonService.GetRightLegionJobDesByLocalize(legionActionInfo.OldJobType),
                    GameSystem.Instance.CommonService.GetRightLegionJobDesByLocalize(legionActionInfo.NewJobType));
                break;
            case LegionActionMode.修改公告:
                content = string.Format("Message19".Translate(), legionActionInfo.OperateUserName);
                break;
            case LegionActionMode.修改军团标志:
                content = string.Format("Message20".Translate(), legionActionInfo.OperateUserName);
                break;
            case LegionActionMode.修改军团加入模式:
                // The join mode is turned into display text by CommonService before formatting.
                content = string.Format("Message21".Translate(), legionActionInfo.OperateUserName,
                    GameSystem.Instance.CommonService.GetLegionJoinModeText(legionActionInfo.NewJoinMode));
                break;
            case LegionActionMode.修改军团名:
                content = string.Format("Message22".Translate(), legionActionInfo.OperateUserName, legionActionInfo.NewLegionName);
                break;
            case LegionActionMode.加入军团:
                content = string.Format("Message23".Translate(), legionActionInfo.OperateUserName);
                break;
            default:
                break;
        }
        return content;
    }
}
