using System.Collections.Generic;

/// <summary>
/// Reply to GetMailList: every mail of the player.
/// </summary>
public class ScGetMailList : NetMessageCommand
{
    public List<MailInfo> mailList = new List<MailInfo>();

    /// <summary>
    /// An int count, then per mail: mail id (long), read flag (bool), send time (long, ms), days
    /// left (int), title word id (string), title parameters and content word id / content
    /// parameters (string, then an int count of strings each), attachment flag (bool), an int
    /// count of attachments and per attachment its type, prop id and number (ints).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        int mailCount = ReadInt();
        for (int i = 0; i < mailCount; i++)
        {
            MailInfo mailInfo = new MailInfo();
            mailInfo.MailID = ReadLong();
            mailInfo.IsRead = ReadBool();
            mailInfo.MailSendTime = ReadLong().MillisecondsToDateTime();
            mailInfo.RemainderDays = ReadInt();
            mailInfo.TitleWordID = ReadString();
            mailInfo.MailTitleParam = readStringList();
            mailInfo.ContentWordID = ReadString();
            mailInfo.MailContentParam = readStringList();
            mailInfo.IsHaveAttachment = ReadBool();
            mailInfo.MailAttachmentList = new List<MailAttachmentInfo>();
            int attachmentCount = ReadInt();
            for (int j = 0; j < attachmentCount; j++)
            {
                MailAttachmentInfo attachment = new MailAttachmentInfo();
                attachment.AttachmentType = (MailAttachmentType)ReadInt();
                attachment.PropID = ReadInt();
                attachment.Num = ReadInt();
                mailInfo.MailAttachmentList.Add(attachment);
            }
            mailList.Add(mailInfo);
        }
    }

    private List<string> readStringList()
    {
        int count = ReadInt();
        List<string> list = new List<string>();
        for (int i = 0; i < count; i++)
        {
            list.Add(ReadString());
        }
        return list;
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.OnRecieveMailList(this);
        return true;
    }
}
