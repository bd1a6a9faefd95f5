using UnityEngine;

/// <summary>
/// One row of the inbox list; MailData must be set before InitData, which reads it straight away.
/// </summary>
public class MailListItemInfo : MonoBehaviour {

    private UISprite _spMailIcon;
	private UILabel _lblMailTitle;
	private UILabel _lblSendTime;
	private UILabel _lblSYSaveTime;
	private UIButton _btnSee;

    public MailInfo  MailData;
    
    public void InitData()
    {
        Extensions.AddTankUIPlaySound(this, TankUIPlaySound.PlayTrigger.OnClick);
		_spMailIcon = transform.Find("SpriteIcon").GetComponent<UISprite>();
		_lblMailTitle = transform.Find("LabelMailTitle").GetComponent<UILabel>();
		_lblSendTime = transform.Find("LabelMailSendTime").GetComponent<UILabel>();
		_lblSYSaveTime = transform.Find("LabelMailRemainingTime").GetComponent<UILabel>();
		_btnSee = transform.Find ("BtnView").GetComponent<UIButton> ();

        _spMailIcon.spriteName = MailData.IsRead? "IconMailOpen":"IconMailClose";
        _spMailIcon.MakePixelPerfect();
        // The title text is a format string from the translation table filled with the mail's
        // title parameters, their '#' keys translated as in SeeMail; a parameter count below the
        // placeholders makes Format throw.
        _lblMailTitle.text =string.Format( Extensions.Translate(MailData.TitleWordID),GameSystem.Instance.UIController.LobbyController.MainMenuController.MailMenuController.getParam(MailData.MailTitleParam).ToArray());
        // Only month and day of the send time are shown, e.g. a mail sent 3 March fills {0}=3,
        // {1}=5 for the fifth.
        _lblSendTime.text = string.Format(Extensions.Translate("Mail_SendTime"), MailData.MailSendTime.Month, MailData.MailSendTime.Day);
        _lblSYSaveTime.text =string.Format(Extensions.Translate("Mail_RemainderSaveTime"), MailData.RemainderDays);
    }


	private void OnClick()
	{
		GameSystem.Instance.UIController.LobbyController.MainMenuController.MailMenuController.SeeMail(this);
	}
}
