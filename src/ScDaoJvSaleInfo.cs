/// <summary>
/// Reply to SendDaoJvSale: the prop and the player's count of it after the sale.
/// </summary>
public class ScDaoJvSaleInfo : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int isSuccess;
    public int DaoJvTempleteID;
    public int DaoJvCount;

    public override void ReadData()
    {
        base.ReadData();
        isSuccess = ReadInt();
        DaoJvTempleteID = ReadInt();
        DaoJvCount = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.OnReceiveDaoJvSale(this);
        return true;
    }
}
