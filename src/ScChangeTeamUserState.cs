/// <summary>
/// 从他人状态改变 
/// </summary>
public class ScChangeTeamUserState : NetMessageCommand
{
    public int Result;
    public bool IsSuccess;
    byte isToReady;

    public ScChangeTeamUserState()
    {
        
    }
    public override void ReadData()
    {
        // On any status other than 1, IsSuccess stays false and isToReady stays 0, and both are
        // still passed to the team controller.
        int resultValue = ReadInt();
        if(resultValue == 1)//1是成功 ，>1失败
        {
            IsSuccess = true;
            isToReady = ReadByte();
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController.OnTeamUserStateChanged(IsSuccess, isToReady);
        return true;
    }
}
