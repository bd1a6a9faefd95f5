/// <summary>
/// Reply to GetMonthCardReward. The new card state comes first with ScPlayerMonthCardInfo; on
/// success the day's rewards are shown and the month card window redraws its buttons.
/// </summary>
public class ScReciveMonthCardReward : NetMessageCommand
{
    /// <summary>
    /// 1 for success, otherwise an error-code template id.
    /// </summary>
    public int ResultCode;

    public override void ReadData()
    {
        base.ReadData();
        ResultCode = ReadInt();
    }

    public override bool Execut()
    {
        if (ResultCode == 1)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.MonthCardWindowController.ShowRecieveMontchCardWindow();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.MonthCardWindowController.UpdateMonthCardWindow();
        }
        else
        {
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialogByWordID(ResultCode, DialogButtons.OK);
        }
        return true;
    }
}
