/*
 * Decodes the create-role reply. On success it carries the role's name, level, exp, coin, tank,
 * server area and country, in that order; otherwise it carries only an error code. Execut passes
 * the whole message to the create-role menu's BuildRole.
 */
using NetWork;
using NewbieGuide;
using UnityEngine;

public class ScCreateRole : NetMessageCommand
{
    public bool IsSuccess;
    public string Name;
    public int Level;
    public int Exp;
    public int Coin;
    public int CurrentTankId;
    public int ErrorCode;
    public int ServerArea;
    private int _countryID;

    public override void ReadData()
    {
        IsSuccess = ReadBool();
        if (IsSuccess)
        {
            Name = ReadString();
            Level = ReadInt();
            Exp = ReadInt();
            Coin = ReadInt();
            CurrentTankId = ReadInt();
            // Unlike the login reply, the server area here comes before the country ID.
            ServerArea = ReadInt();
            _countryID = ReadInt();
        }
        else
        {
            // ErrorCode is set only on failure and stays 0 on success.
            ErrorCode = ReadInt();
        }
    }
    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.CreateRoleMenuController.BuildRole(this);
        return true;
    }
}
