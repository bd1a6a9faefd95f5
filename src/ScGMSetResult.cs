/*
 * Reads a GM command receipt as two bools, success then whether to alert, and passes them to the
 * start-menu controller.
 */
using UnityEngine;

/// <summary>
/// gm指令回执
/// </summary>
public class ScGMSetResult : NetMessageCommand
{
    public bool IsSuccess;
    public bool IsAlert;
    public override void ReadData()
    {
        IsSuccess = ReadBool();
        IsAlert = ReadBool();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.OnGMSetResult(IsSuccess,IsAlert);
        return true;
    }
}
