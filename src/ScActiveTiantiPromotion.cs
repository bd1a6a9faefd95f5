/// <summary>
/// Reply to ActiveTiantiPromotion: whether the ladder promotion is now active.
/// </summary>
public class ScActiveTiantiPromotion : NetMessageCommand
{
    public bool IsActive;

    public override void ReadData()
    {
        base.ReadData();
        IsActive = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.OnTiantiActiveStateChanged(IsActive);
        return true;
    }
}
