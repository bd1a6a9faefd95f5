/// <summary>
/// Reply to ResponseApplyLegion (approve or refuse an application). The request list itself is
/// updated by ScDeleteLegionAction / ScNewLegionAcion.
/// </summary>
public class ScResponseApplyLegion : NetMessageCommand
{
    public bool IsSucceed;

    public override void ReadData()
    {
        base.ReadData();
        IsSucceed = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.LegionWindowController.SelfLegionDetailInfoController.LegionActionController.OnReceiveResponseJoin(IsSucceed);
        return true;
    }
}
