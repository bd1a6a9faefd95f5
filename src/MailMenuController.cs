/*
 * Runs the mail menu: it lists the player's cached mail, opens one mail with its text and
 * attachment icons, and sends view requests to the server, which is also how attachments are
 * claimed. Entering the menu either requests the list, when it was never fetched or a new-mail
 * reminder is pending, or builds it from the cached list at once. Server responses arrive through
 * three callbacks registered on the shared mail info, and closeWindow clears them again. Opening a
 * mail stores it in _receiveMailInfo, which the receive button then acts on, and after a view
 * response the list is rebuilt and the mail window closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class MailMenuController : LobbyMenuBase {
    //mybutton
    private Transform _myTransform;
    private UIButton _btnClose;


    //mailList
    private UIGrid _mailListGrid;
    private UIScrollView _mailListScrollView;


    //MailWindowOpening
    private Transform _mailContentWindow;
    private UILabel _lblmailTitle;
    //mail_scrollView;
    private UIScrollView _mailContentScrollView;
    private UITable _tbMailContent;
    private UILabel _lblMailContent;
    private Transform _tfAttachmentBox;
    private UITable _tbAttachmentContent;
    private UIButton _btnReceive;
    private UIButton _btnCloseMail;

    private Transform _tsNoMail;

    private UIButton _btnReciveAllMails;

    /// <summary>
    /// Mail shown in the open window; receiveAttachment acts on it, and SeeMail replaces its
    /// parameter lists with translated ones.
    /// </summary>
    private MailInfo _receiveMailInfo;




    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        if (!GameSystem.Instance.PlayerInfo.PlayerMailInfo.IsGetMaill)
        {
            getMailList();
        }
        else if (GameSystem.Instance.PlayerInfo.PlayerMailInfo.BolNewMailRemaind)
        {
            getMailList();
        }
        else
        {
            initData();
        }
        // Registered on every entry, also after a request has just been sent, so list and view
        // responses redraw this menu; a new-mail reminder while the menu is open sends a fresh
        // list request.
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveMailListCallBack = recieveGetMaill;
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveSeeMailCallBack = seeMailCallBack;
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveNewMailRemaindCallBackByMailWindow = getMailList;

		
    }

    private void getMailList()
    {
        // Shows the loading overlay until recieveGetMaill ends it.
        WaitLoadingTask.BeginLoading(true);
        GameSystem.Instance.NetworkProxy.GetMailList();
    }


    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _myTransform = gameObject.transform;
        _btnClose = _myTransform.Find("Window/BtnClose").GetComponent<UIButton>();

        _mailListGrid = _myTransform.Find("Window/MailList/Grid").GetComponent<UIGrid>();
        _mailListScrollView = _myTransform.Find("Window/MailList").GetComponent<UIScrollView>();


        _mailContentWindow = _myTransform.Find("MailWindowOpening");
        _lblmailTitle = _mailContentWindow.Find("Window/LabelMailTitle").GetComponent<UILabel>();
        _mailContentScrollView = _mailContentWindow.Find("Window/ScrollView").GetComponent<UIScrollView>();
        _tbMailContent = _mailContentScrollView.transform.Find("Table").GetComponent<UITable>();
        _lblMailContent = _tbMailContent.transform.Find("LabelContent").GetComponent<UILabel>();
        _tfAttachmentBox = _tbMailContent.transform.Find("AttachmentBox");
        _tbAttachmentContent = _tfAttachmentBox.Find("Table").GetComponent<UITable>();
        _btnReceive = _mailContentWindow.Find("Window/BtnReceive").GetComponent<UIButton>();

        _btnReciveAllMails = _myTransform.Find("Window/BtnReciveAllMails").GetComponent<UIButton>();
        _btnCloseMail = _mailContentWindow.Find("Window/BtnBack").GetComponent<UIButton>();

        _tsNoMail = _myTransform.Find("Window/NoMail");
        _btnClose.AddTankUIPlaySound( TankUIPlaySound.PlayTrigger.OnClick);
        EventDelegate.Set(_btnClose.onClick, closeWindow);
        EventDelegate.Set(_btnReciveAllMails.onClick, RecvieAllMail);
        EventDelegate.Set(_btnCloseMail.onClick, CloseMail);
        _btnReceive.AddTankUIPlaySound( TankUIPlaySound.PlayTrigger.OnClick);

    }


    private void initData()
    {
        // Old items are removed first so each call rebuilds the whole list; an empty list hides
        // the scroll view and shows the no-mail placeholder instead.
        _mailListGrid.ClearChilddren();
        if (GameSystem.Instance.PlayerInfo.PlayerMailInfo.MailInfoList.Count<=0)
        {
            _mailListScrollView.gameObject.SetActive(false);
			_tsNoMail.gameObject.SetActive (true);
        }
        else
        {
			_mailListScrollView.gameObject.SetActive(true);
			_tsNoMail.gameObject.SetActive (false);
            GameObject mailListItemGo = null;
            Object prechtMailListItem = _myTransform.GetGameParam("MailListItem");
            for (int i = 0; i < GameSystem.Instance.PlayerInfo.PlayerMailInfo.MailInfoList.Count; i++)
            {
                mailListItemGo = instantiateMailItem(prechtMailListItem, _mailListGrid.transform);
                // MailData must be set before InitData, which reads it to fill the icon, title and
                // dates.
                MailListItemInfo mailListItem = mailListItemGo.AddComponent<MailListItemInfo>();
                mailListItem.MailData = GameSystem.Instance.PlayerInfo.PlayerMailInfo.MailInfoList[i];
				mailListItem.InitData();
            }

			// Repositioning and resetting the scroll lay out the new items in the grid and scroll
			// back to the start.
			_mailListGrid.BeginReposition();
			_mailListScrollView.ResetPosition();
        }
    }

    private void recieveGetMaill()
    {
        WaitLoadingTask.EndLoading();
        // Clearing the reminder means the next entry shows the cached list without another
        // request, until a new reminder is set.
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.BolNewMailRemaind = false;
        initData();
    }

    private GameObject instantiateMailItem(Object insObj, Transform target)
    {
        GameObject go = Object.Instantiate(insObj)as GameObject;
        // Parenting first and then resetting local position, rotation and scale puts the copy at
        // the parent's origin at unit scale, whatever the prefab's own transform was.
        go.transform.parent = target;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        return go;
    }

    private void closeWindow()
    {
        // Unhooking the callbacks keeps later mail responses from redrawing this menu after it has
        // been left.
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveMailListCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveSeeMailCallBack = null;
        GameSystem.Instance.PlayerInfo.PlayerMailInfo.RecieveNewMailRemaindCallBackByMailWindow = null;
        
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    private void RecvieAllMail()
    {
        // Sends one view request per mail that has an attachment, whether read or not; nothing is
        // redrawn here.
        foreach (MailInfo mail in GameSystem.Instance.PlayerInfo.PlayerMailInfo.MailInfoList.Where(p => p.IsHaveAttachment))
        {
            GameSystem.Instance.NetworkProxy.ViewMail(mail.MailID);
        }
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);
        _mailContentWindow.gameObject.SetActive(false);
    }

    private void receiveAttachment()
    {
        if (_receiveMailInfo != null)
        {
            // An unread mail only gets a view request and the window stays open; a mail already
            // read closes the window directly.
            if (!_receiveMailInfo.IsRead)
            {
                GameSystem.Instance.NetworkProxy.ViewMail(_receiveMailInfo.MailID);
            }
            else
            {
                _mailContentWindow.gameObject.SetActive(false);
            }
        }
    }

    private void CloseMail()
    {
        _mailContentWindow.gameObject.SetActive(false);
    }

    /// <summary>
    /// Changes the list in place and returns that same list: each entry holding '#' has every '#'
    /// turned into a space, is trimmed and replaced by its translation, so "#Key" becomes the
    /// translation of "Key". Entries without '#' stay as they are, so a second call on an already
    /// translated list leaves it unchanged unless a translation itself contains '#'.
    /// </summary>
    public List<string> getParam( List<string> param)
    {
        for (int i = 0; i < param.Count;i++ )
        {
            if (param[i].Contains("#"))
            {
                param[i] = param[i].Replace('#',' ').Trim().Translate();
            }
        }
        return param;
    }
    public void SeeMail(MailListItemInfo info)
    {
        _mailContentWindow.gameObject.SetActive(true);
        _receiveMailInfo = info.MailData;
        // The translated parameters are written back into the mail, so the list item and later
        // opens reuse them; there must be at least as many parameters as placeholders in the
        // translated format, or Format throws.
        _receiveMailInfo.MailTitleParam = getParam(_receiveMailInfo.MailTitleParam);
        _lblmailTitle.text =string.Format( _receiveMailInfo.TitleWordID.Translate(), _receiveMailInfo.MailTitleParam.ToArray());
        _receiveMailInfo.MailContentParam = getParam(_receiveMailInfo.MailContentParam);
        _lblMailContent.text = string.Format(_receiveMailInfo.ContentWordID.Translate(), _receiveMailInfo.MailContentParam.ToArray());
        _tfAttachmentBox.gameObject.SetActive(false);
        // By default the button reads Close and only closes or views the mail; mails with
        // attachments relabel it further down.
        _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Close".Translate();
        EventDelegate.Set(_btnReceive.onClick, receiveAttachment);
        if (_receiveMailInfo.IsHaveAttachment)
        {
            _tfAttachmentBox.gameObject.SetActive(true);
            for (int v_i = 0; v_i < _tbAttachmentContent.transform.childCount;v_i++ )
            {
                // Destroy takes effect at the end of the frame, so the children keep their indices
                // while this loop walks them.
                GameObject.Destroy( _tbAttachmentContent.transform.GetChild( v_i ).gameObject );
            }
            // Every attachment type other than props and chips is drawn with the money icon;
            // Diamond, Money and Oil pick a sprite, and any other type keeps the prefab's own
            // sprite.
            List<MailAttachmentInfo> MonetoryAttachmentList = _receiveMailInfo.MailAttachmentList.Where(p => p.AttachmentType != MailAttachmentType.Props && p.AttachmentType!=MailAttachmentType.Chip).ToList();
            GameObject gb = null;
            Object sp_MoneyIcon = _myTransform.GetGameParam("SpriteMoneyIcon");
            for (int v_i = 0; v_i < MonetoryAttachmentList.Count();v_i++ )
            {
                gb = instantiateMailItem(sp_MoneyIcon, _tbAttachmentContent.transform);
                switch( MonetoryAttachmentList[v_i].AttachmentType  )
                {
                    case MailAttachmentType.Diamond:
                        gb.GetComponent<UISprite>().spriteName = "IconDrill";
                        break;
                    case MailAttachmentType.Money:
                        gb.GetComponent<UISprite>().spriteName = "IconGold";
                        break;
                    case MailAttachmentType.Oil:
                        gb.GetComponent<UISprite>().spriteName = "IconYou";
                        break;
                }
                
                gb.transform.Find("Label").GetComponent<UILabel>().text = MonetoryAttachmentList[ v_i ].Num.ToString();
            }
            List<MailAttachmentInfo> props = _receiveMailInfo.MailAttachmentList.Where(p => p.AttachmentType == MailAttachmentType.Props).ToList();
            Object propsIcon = _myTransform.GetGameParam("SpritePropsIcon");
            for (int i = 0; i < props.Count();i++ )
            {
                gb = instantiateMailItem(propsIcon, _tbAttachmentContent.transform);
                // The PropID must exist in the item template list, since the found template's
                // res_id is read directly as the sprite name.
                string iconUrl = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p=>p.id==props[i].PropID).res_id;
                gb.GetComponent<UISprite>().spriteName = iconUrl;
                gb.transform.Find("Label").GetComponent<UILabel>().text = props[i].Num.ToString();
            }

            List<MailAttachmentInfo> Chips = _receiveMailInfo.MailAttachmentList.Where(p => p.AttachmentType == MailAttachmentType.Chip).ToList();
            Object ChipsIcon = _myTransform.GetGameParam("SpriteChipsIcon");
            for (int i = 0; i < Chips.Count(); i++)
            {
                gb = instantiateMailItem(ChipsIcon, _tbAttachmentContent.transform);
                var chip=GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == Chips[i].PropID);
                Debug.Log("Chips[i].PropID: " + Chips[i].PropID);
                // The chip template's color picks the frame sprite and its icon the item sprite;
                // the PropID must match a chip template.
                string pingzhiVS=GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)chip.color);
                string iconVS = chip.icon;
                gb.transform.Find("spChipsFrame").GetComponent<UISprite>().spriteName =pingzhiVS;
                gb.transform.Find("spChipItem").GetComponent<UISprite>().spriteName = iconVS;
                gb.transform.Find("Label").GetComponent<UILabel>().text = Chips[i].Num.ToString();
            }
            setBoxHeight();
            _btnReceive.transform.Find("Label").GetComponent<UILabel>().text = "Label-LingQu".Translate();
        }
        _tbMailContent.BeginReposition();
    }

    private void setBoxHeight()
    {
        _tbAttachmentContent.BeginReposition();
        _mailContentScrollView.ResetPosition();
        Bounds bds = NGUIMath.CalculateRelativeWidgetBounds(_tbAttachmentContent.transform, true);
        // Sizes the attachment box to the table's measured height plus 30, so content 120 high
        // gives a box 150 high.
        _tfAttachmentBox.GetComponent<UISprite>().height =(int) bds.size.y + 30;
    }

    private void seeMailCallBack()
    {
        // After a view response the list is redrawn from the cached mail, the attachment icons are
        // removed and the mail window closes.
        initData();
        for (int v_i = 0; v_i < _tbAttachmentContent.transform.childCount; v_i++)
        {
            GameObject.Destroy(_tbAttachmentContent.transform.GetChild(v_i).gameObject);
        }
        _tbAttachmentContent.BeginReposition();
        _mailContentScrollView.ResetPosition();
        _mailContentWindow.gameObject.SetActive(false);
    }
}
