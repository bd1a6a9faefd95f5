using UnityEngine;

/// <summary>
/// Push of the current game notice (version, whether to show it, language, text). It becomes the
/// notice the notice window shows.
/// </summary>
public class ScSendNotice : NetMessageCommand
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
        GameSystem.Instance.UserSettingManager.GameNoticeInfo.CurShowNotice = Notice;
        return true;
    }
}
