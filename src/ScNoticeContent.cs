using UnityEngine;

/// <summary>
/// Reply to GetNoticeContent: the notice text in the asked language.
/// </summary>
public class ScNoticeContent : NetMessageCommand
{
    public GameNoticeModel Notice;

    /// <summary>
    /// Version id (int), show flag, language (byte, the SystemLanguage value), content.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        Notice = new GameNoticeModel();
        Notice.VersionID = ReadInt();
        Notice.IsShowNoice = ReadBool();
        Notice.NoticeLanguage = (SystemLanguage)ReadByte();
        Notice.NoticeContent = ReadString();
    }

    public override bool Execut()
    {
        GameSystem.Instance.UserSettingManager.GameNoticeInfo.OnReceiveShowNoticeContent(Notice);
        return true;
    }
}
