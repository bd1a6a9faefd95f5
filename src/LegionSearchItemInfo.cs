/*
 * One legion search result row. Init copies the assigned LegionInfoModel into labels and the icon.
 * It exposes an apply button only when the player has no legion, and the click is raised through
 * OnApplyJoinLegion.
 */
using System;
using UnityEngine;

public class LegionSearchItemInfo:MonoBehaviour
{
    private UIButton _btnApplyJoinLegion;
    private UILabel _lblLegionUserCount;
    private UILabel _lblLegionName;
    private UISprite _spriteLegionIcon;
    private UILabel _lblLegionLegionHonor;
    private LegionInfoModel _legionInfoModel;

    public Action<LegionSearchItemInfo> OnApplyJoinLegion;

    /// <summary>
    /// LegionInfoModel should be set before Init. Otherwise the getter creates a default model and
    /// the row shows its values.
    /// </summary>
    public void Init()
    {
        _btnApplyJoinLegion = transform.Find("Table/View/BtnView").GetComponent<UIButton>();
        _lblLegionUserCount = transform.Find("Table/LabelPlayerNum").GetComponent<UILabel>();
        _lblLegionName = transform.Find("Table/LegionName/LabelLegionName").GetComponent<UILabel>();
        _spriteLegionIcon = transform.Find("Table/LegionName/SpriteIcon").GetComponent<UISprite>();
        _lblLegionLegionHonor = transform.Find("Table/Honor/LabelHonor").GetComponent<UILabel>();
        _btnApplyJoinLegion.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        // Shows membership as current/max, e.g. 12 and 30 give "12/30".
        _lblLegionUserCount.text = LegionInfoModel.LegionUsersCount + "/" + LegionInfoModel.LegionUserMaxCount;
        _lblLegionName.text = LegionInfoModel.LegionName;
        _spriteLegionIcon.spriteName = LegionInfoModel.LegionIcon;
        _lblLegionLegionHonor.text = LegionInfoModel.LegionTotalHonor.ToString();
        // Players already in a legion get no apply button, and its click is never wired for them.
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())
        {
            _btnApplyJoinLegion.gameObject.SetActive(false);
        }
        else
        {
            _btnApplyJoinLegion.gameObject.SetActive(true);
            EventDelegate.Set(_btnApplyJoinLegion.onClick, applyJoinLegion);
        }
    }

    void applyJoinLegion()
    {
        if (OnApplyJoinLegion != null)
        {
            OnApplyJoinLegion.Invoke(this);
        }
    }


    /// <summary>
    /// Lazily creates an empty model on first read, so this getter never returns null.
    /// </summary>
    public LegionInfoModel LegionInfoModel
    {
        get
        {
            if (_legionInfoModel == null)
            {
                _legionInfoModel = new LegionInfoModel();
            }
            return _legionInfoModel;
        }
        set { _legionInfoModel = value; }
    }


}
