using System.Collections.Generic;

/// <summary>
/// Push of scrolling system notices.
/// </summary>
public class ScSystemNotice : NetMessageCommand
{
    public List<SystemNoticeInfo> NoticeList = new List<SystemNoticeInfo>();

    /// <summary>
    /// An int count, then per notice: content (a word id or text), priority (int), an int count of
    /// parameters and per parameter its translate flag and text.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            SystemNoticeInfo noticeInfo = new SystemNoticeInfo();
            noticeInfo.NoticeContent = ReadString();
            noticeInfo.NoticePriority = ReadInt();
            int parmCount = ReadInt();
            for (int j = 0; j < parmCount; j++)
            {
                ParmInfo parmInfo = new ParmInfo();
                parmInfo.isTranslate = ReadBool();
                parmInfo.parmContent = ReadString();
                noticeInfo.ParmInfoList.Add(parmInfo);
            }
            NoticeList.Add(noticeInfo);
        }
    }

    /// <summary>
    /// The receive time orders notices of equal priority, so it is taken when the message is run.
    /// </summary>
    public override bool Execut()
    {
        for (int i = 0; i < NoticeList.Count; i++)
        {
            NoticeList[i].receivedTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
        }
        GameSystem.Instance.UIController.GlobalUIWindowController.SystemNoticeController.PlaySystemNotice(NoticeList);
        return true;
    }
}
