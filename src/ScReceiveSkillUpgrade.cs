/// <summary>
/// Reply to ReceiveSkillUpgrade (collect or finish at once). The new skill state arrives with
/// ScTankSkillsUpdate.
/// </summary>
public class ScReceiveSkillUpgrade : NetMessageCommand
{
    public bool IsSuccess;
    /// <summary>
    /// 1 for success, otherwise an error-code template id.
    /// </summary>
    public int ResultCode;

    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        IsSuccess = ResultCode == 1;
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SkillUpgradeController.OnReceiveSkillUpgrade(this);
        return true;
    }
}
