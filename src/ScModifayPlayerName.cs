using NewbieGuide;

/// <summary>
/// Reply to a name change. During the create-role guide the name is the new role's first name and
/// the guide handles the reply; otherwise it is a paid rename from the player window.
/// </summary>
public class ScModifayPlayerName : NetMessageCommand
{
    /// <summary>
    /// 1 for success, otherwise an error-code template id.
    /// </summary>
    public int ResultCode;
    public string PlayerName;

    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
        PlayerName = ReadString();
    }

    public override bool Execut()
    {
        GuideCreateRoleMar createRoleGuide = GameSystem.Instance.NewbieGuideManager.CurGuidingController as GuideCreateRoleMar;
        if (createRoleGuide != null && !createRoleGuide.IsPassGuide())
        {
            createRoleGuide.OnCreateRoleSucceed(ResultCode, PlayerName);
            return true;
        }

        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChangeNameController.OnChangeNameComplate();
        if (ResultCode == 1)
        {
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname = PlayerName;
            GameSystem.Instance.PlayerInfo.ChangePlayerName(PlayerName);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.UpdatePlayerName(PlayerName);
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnRoleChangeName();
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(ResultCode, DialogButtons.OK);
        }
        return true;
    }
}
