/*
 * Holds a player's team number and classifies another team number as teammate when equal,
 * otherwise as enemy.
 */
using UnityEngine;

public class UserTeamInfo
{
    private int _teamID;

    public UserTeamInfo()
    {
    }

    public int TeamID { get { return _teamID; } set { _teamID = value; } }

    public FighterTeamType GetTeammateState(int teamID)
    {
        if (teamID == _teamID)
        {
            return FighterTeamType.Teammate;
        }
        return FighterTeamType.Enemy;
    }
}
