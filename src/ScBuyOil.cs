/// <summary>
/// Reply to BuyOil. The new oil and purchase count arrive with the attribute and 1500 pushes.
/// </summary>
public class ScBuyOil : NetMessageCommand
{
    public bool IsBuySuccess;

    public override void ReadData()
    {
        base.ReadData();
        IsBuySuccess = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.FeulOilMenuController.OnBuyOilComplate(IsBuySuccess);
        return true;
    }
}
