/*
 * Caches the player's mail and handles server mail messages. The new-mail notice sets a flag and
 * calls one of two callbacks. The list reply replaces the cache and orders it. A read reply
 * updates one mail; if that mail is read and has attachments, its contents are shown as awards and
 * the mail is removed from the cache. None of the callbacks is cleared after use.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class PlayerMailInfo
{
    private bool _bolNewMailRemaind;

    public bool BolNewMailRemaind
    {
        get { return _bolNewMailRemaind; }
        set { _bolNewMailRemaind = value; }
    }

    public List<MailInfo> MailInfoList = new List<MailInfo>();

    public bool IsGetMaill { get; set; }

    public Action RecieveNewMailRemaindCallBackByStartMenu;
    public Action RecieveNewMailRemaindCallBackByMailWindow;
    public Action RecieveMailListCallBack;
    public Action RecieveSeeMailCallBack;

    public void OnRecieveNewMailRemaind(ScNewMailRemaind sc)
    {
        BolNewMailRemaind = sc.HaveNewMail;
        // The mail window callback takes precedence; the start menu callback runs only when no
        // window callback is set. Neither runs when there is no new mail.
        if (BolNewMailRemaind)
        {
            if (RecieveNewMailRemaindCallBackByMailWindow != null)
            {
                RecieveNewMailRemaindCallBackByMailWindow();
            }
            else if (RecieveNewMailRemaindCallBackByStartMenu != null)
            {
                RecieveNewMailRemaindCallBackByStartMenu();
            }
        }
    }

    public void OnRecieveMailList(ScGetMailList list)
    {
        // The first comparison puts unread mails first (false converts to 0 and true to 1, in
        // ascending order); the second orders by send time, newest first.
        MailInfoList = list.mailList.SortByCustom(
             (x, y) => Convert.ToInt32(x.IsRead).CompareTo(Convert.ToInt32(y.IsRead)),
             (x, y) => (y.MailSendTime.CompareTo(x.MailSendTime))).ToList();
        // Records that a list has been received at least once; nothing here clears it.
        IsGetMaill = true;
        if (RecieveMailListCallBack != null)
        {
            RecieveMailListCallBack();
        }
    }

    public void OnRecieveSeeMail(ScSeeMail sc)
    {
        MailInfo cm = MailInfoList.Find(p => p.MailID == sc.ID);
        if (cm != null)
        {
            cm.IsRead = sc.IsRead;
            // Only a mail that is now read and has attachments is converted: its attachments
            // become award entries, which are shown at once, and the mail leaves the cache.
            if (cm.IsHaveAttachment && cm.IsRead)
            {
                List<AwardsInfo> awards = new List<AwardsInfo>();
                AwardsInfo info = null;
                foreach (var item in cm.MailAttachmentList)
                {
                    info = new AwardsInfo();
                    info.Number = item.Num;
                    // For an attachment type not listed here, the AwardsInfo keeps its defaults
                    // except for Number.
                    switch (item.AttachmentType)
                    {
                        case MailAttachmentType.Diamond:
                            info.AwardType = AwardType.Property;
                            info.TypeID = (int)AwardDefine.Diamond;
                            break;
                        case MailAttachmentType.Money:
                            info.AwardType = AwardType.Property;
                            info.TypeID = (int)AwardDefine.Money;
                            break;
                        case MailAttachmentType.Props:
                            info.AwardType = AwardType.DaoJv;
                            info.TypeID = item.PropID;
                            break;
                        case MailAttachmentType.Oil:
                            info.AwardType = AwardType.Property;
                            info.TypeID = (int)AwardDefine.Oil;
                            break;
                        case MailAttachmentType.Chip:
                            info.AwardType = AwardType.Chip;
                            info.TypeID = item.PropID;
                            break;
                    }
                    awards.Add(info);
                }
                GameSystem.Instance.UIController.LobbyController.MainMenuController.AwardsWindowLobbyController.ShowAwards(awards, "get_reward".Translate());
                MailInfoList.Remove(cm);
            }
            // Fires for any mail found in the cache, whether or not awards were shown; nothing
            // fires for an unknown ID.
            if (RecieveSeeMailCallBack != null)
            {
                RecieveSeeMailCallBack();
            }
        }
    }
}
