/// <summary>
/// Reply to GetNoticeContent: the notice text in the asked language, in the layout of the game
/// notice push (ScSendNotice), handed to the notice window.
/// </summary>
public class ScNoticeContent : ScSendNotice
{
    public override bool Execut()
    {
        GameSystem.Instance.UserSettingManager.GameNoticeInfo.OnReceiveShowNoticeContent(Notice);
        return true;
    }
}
