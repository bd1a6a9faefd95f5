/// <summary>
/// Reply to SendDaoJvBuy: the prop and the player's count of it after the purchase.
/// </summary>
public class ScDaoJvBuyInfo : NetMessageCommand
{
    /// <summary>
    /// 1 for success.
    /// </summary>
    public int IsSuccess;
    public int DaoJvTempleteID;
    public int DaoJvCount;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = ReadInt();
        DaoJvTempleteID = ReadInt();
        DaoJvCount = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.OnReceivecDaoJvBuy(this);
        return true;
    }
}
