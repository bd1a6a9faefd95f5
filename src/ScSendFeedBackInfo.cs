/*
 * Reads whether a feedback submission succeeded and passes the bool to the feedback controller.
 */
using UnityEngine;

public class ScSendFeedBackInfo : NetMessageCommand
{
    private bool _isSucceed;

    public override void ReadData()
    {
        base.ReadData();
        _isSucceed = ReadBool();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.FeedBackController.OnReveivedFeedBack(_isSucceed);
        return true;
    }
}
