using System;
using System.Collections.Generic;

/// <summary>
/// One mail in the player's mailbox (ScGetMailList): title and content are language keys filled
/// with their parameters, plus read state, send time, days left and attachments.
/// </summary>
public class MailInfo
{
    private List<string> _mailTitleParam = new List<string>();
    private List<string> _mailContentParam = new List<string>();
    private List<MailAttachmentInfo> _mailAttachmentList = new List<MailAttachmentInfo>();

    public long MailID { get; set; }

    /// <summary>
    /// Language key of the title, a format string for MailTitleParam.
    /// </summary>
    public string TitleWordID { get; set; }

    /// <summary>
    /// Title parameters; one starting with '#' is itself a language key.
    /// </summary>
    public List<string> MailTitleParam
    {
        get
        {
            return _mailTitleParam;
        }
        set
        {
            _mailTitleParam = value;
        }
    }

    /// <summary>
    /// Language key of the content, a format string for MailContentParam.
    /// </summary>
    public string ContentWordID { get; set; }

    /// <summary>
    /// Content parameters; one starting with '#' is itself a language key.
    /// </summary>
    public List<string> MailContentParam
    {
        get
        {
            return _mailContentParam;
        }
        set
        {
            _mailContentParam = value;
        }
    }

    public bool IsRead { get; set; }

    public DateTime MailSendTime { get; set; }

    /// <summary>
    /// Days until the mail is deleted.
    /// </summary>
    public int RemainderDays { get; set; }

    public bool IsHaveAttachment { get; set; }

    public List<MailAttachmentInfo> MailAttachmentList
    {
        get
        {
            return _mailAttachmentList;
        }
        set
        {
            _mailAttachmentList = value;
        }
    }
}
