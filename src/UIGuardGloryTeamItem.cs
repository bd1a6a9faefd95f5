/*
 * Fills one row of the guard glory team list from a GuardGloryTeamInfo and reports a join click
 * with that team's room ID. The caller must set TeamIndex and GuardGloryTeamInfo before InitUI,
 * because InitUI caches the labels and writes them from those values straight away.
 */
using UnityEngine;
using System;

public class UIGuardGloryTeamItem : MonoBehaviour
{
    private int _teamIndex;
    private GuardGloryTeamInfo _guardGloryTeamInfo;

    private UILabel _index;
    private UILabel _teamName;
    private UILabel _teamDifficultyLevel;
    private UILabel _teamUsersNum;
    private UILabel _lblJoin;
    private UIButton _btnJoinTeam;

    public int TeamIndex
    {
        get
        {
            return _teamIndex;
        }

        set
        {
            _teamIndex = value;
        }
    }

    public GuardGloryTeamInfo GuardGloryTeamInfo
    {
        get
        {
            return _guardGloryTeamInfo;
        }
        set
        {
            _guardGloryTeamInfo = value;
        }
    }

    /// <summary>
    /// Receives the room ID, not TeamIndex. If no handler is set, the join click does nothing.
    /// </summary>
    public System.Action<int> OnBtnJoinTeam;

    public void InitUI()
    {
        _index = transform.Find("TeamNum").GetComponent<UILabel>();
        _teamName = transform.Find("TeamName").GetComponent<UILabel>();
        _teamDifficultyLevel = transform.Find("FuBenDifficultyLevel").GetComponent<UILabel>();
        _teamUsersNum = transform.Find("UsersNum").GetComponent<UILabel>();
        _btnJoinTeam = transform.Find("BtnJoin").GetComponent<UIButton>();
        _lblJoin = _btnJoinTeam.transform.Find("Label").GetComponent<UILabel>();

        EventDelegate.Add(_btnJoinTeam.onClick, onBtnJoinTeam);
        _btnJoinTeam.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        initData();
    }

    private void onBtnJoinTeam()
    {
        if (null != OnBtnJoinTeam)
        {
            OnBtnJoinTeam(GuardGloryTeamInfo.RoomID);
        }
    }
    
    private void initData()
    {
        // The index is shown exactly as given, with no offset applied.
        _index.text = TeamIndex.ToString();
        _lblJoin.text = Extensions.Translate("Join");

        _teamName.text = string.Format(Extensions.Translate("TeamForUser"), GuardGloryTeamInfo.RoomName);

        Color teamColor = Color.white;
        string diffcultLevel = string.Empty;
        // Simple shows in white, Middle in green and Advanced in red. Any other level keeps white
        // with empty text.
        switch (GuardGloryTeamInfo.DifficultyLevel)
        {
            case PVEDifficultyLevel.Simple:
                teamColor = Color.white;
                diffcultLevel = Extensions.Translate("Simple");
                break;
            case PVEDifficultyLevel.Middle:
                teamColor = Color.green;
                diffcultLevel = Extensions.Translate("Middle");
                break;
            case PVEDifficultyLevel.Advanced:
                teamColor = Color.red;
                diffcultLevel = Extensions.Translate("Advanced");
                break;
            default:
                break;
        }
        _teamDifficultyLevel.color = teamColor;
        _teamDifficultyLevel.text = diffcultLevel;

        // The room capacity in the text is a fixed 4, so 3 users show as "3/4".
        _teamUsersNum.text = string.Format("{0}/4", GuardGloryTeamInfo.RoomUsersNum);
    }
    
}
