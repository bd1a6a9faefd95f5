/*
 * Runs the lobby feedback form. On navigation in, it turns off the main menu's back button, resets
 * the four input hints to gray placeholder text, and shows the nickname if the player has a role.
 * Sending first checks that title and content are filled, marking any missing field in red. It
 * then packs the fields with nickname, level and platform type into a FeedBackInfo and passes that
 * to the network proxy. A successful reply shows a dialog whose Yes goes back, and leaving the
 * window empties all four inputs.
 */
using Net.Model;
using UnityEngine;
using System;

public class FeedBackController : LobbyMenuBase
{
    private UIButton _btnClose;
    private UIButton _btnSend;

    //输入框
    private UIInput _inputFeedBackTitle;
    private UIInput _inputFeedBackQQ;
    private UIInput _inputFeedBackEmail;
    private UIInput _inputFeedBackContent;

    private UILabel _lblPlayerName;
    private UILabel _lblFeedBackTitle;
    private UILabel _lblFeedBackContent;
    private UILabel _lblFeedBackQQ;
    private UILabel _lblFeedBackEmail;

    private FeedBackInfo _feedBackInfo;

    public override void OnInitMenu()
    {
        base.OnInitMenu();

        _btnClose = this.transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _btnSend = this.transform.Find("Window/BtnSend").GetComponent<UIButton>();

        _inputFeedBackTitle = transform.Find("Window/FeedbackInfo/Grid/TitleItem/InputArea").GetComponent<UIInput>();
        _inputFeedBackQQ = transform.Find("Window/FeedbackInfo/Grid/QQItem/InputArea").GetComponent<UIInput>();
        _inputFeedBackEmail = transform.Find("Window/FeedbackInfo/Grid/MailItem/InputArea").GetComponent<UIInput>();
        _inputFeedBackContent = transform.Find("Window/FeedbackInfo/Grid/DesItem/InputArea").GetComponent<UIInput>();

        // Each hint label is a child of its input, found by the name LabelDes.
        _lblFeedBackTitle = _inputFeedBackTitle.transform.Find("LabelDes").GetComponent<UILabel>();
        _lblFeedBackContent = _inputFeedBackContent.transform.Find("LabelDes").GetComponent<UILabel>();

        _lblPlayerName = transform.Find("Window/FeedbackInfo/Grid/RoleItem/LabelName").GetComponent<UILabel>();

        _lblFeedBackQQ = _inputFeedBackQQ.transform.Find("LabelDes").GetComponent<UILabel>();
        _lblFeedBackEmail = _inputFeedBackEmail.transform.Find("LabelDes").GetComponent<UILabel>();

        EventDelegate.Set(_btnClose.onClick, () => onBtnClose());//关闭窗体

        EventDelegate.Set(_btnSend.onClick, () => onBtnSendFeedBack());

        // On submit, the content hint is set back to left, top-left alignment, undoing the
        // centering that a failed check applies.
        EventDelegate.Set(_inputFeedBackContent.onSubmit, () =>
       {
           _lblFeedBackContent.alignment = NGUIText.Alignment.Left;
           _lblFeedBackContent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopLeft;
       });
    }

    void FixedUpdate()
    {
        // FixedUpdate runs on each physics step, so this keeps reapplying top-left alignment for
        // as long as the content box is selected.
        if (_inputFeedBackContent.isSelected)
        {
            //当鼠标选中输入框时，为文字对齐进行调整
            _lblFeedBackContent.alignment = NGUIText.Alignment.Left;
            _lblFeedBackContent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopLeft;
            // Refreshes the input's label after the alignment change.
            _inputFeedBackContent.UpdateLabel();
        }
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);

        //禁止返回按钮
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SetGoBackButtonVisualization(false);

        initData();
    }

    public override void OnNavigatedFrom(NavigationEventArgs navigateToArgs)
    {
        base.OnNavigatedFrom(navigateToArgs);

        // Clearing the inputs here means the next visit starts with an empty form; initData resets
        // the hints separately.
        _inputFeedBackTitle.value = string.Empty;
        _inputFeedBackQQ.value = string.Empty;
        _inputFeedBackEmail.value = string.Empty;
        _inputFeedBackContent.value = string.Empty;

    }

    //初始窗体数据
    private void initData()
    {
        // Without a role, the name label keeps whatever text it held before.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
        {
            _lblPlayerName.text = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        }

        // Gray marks placeholder hints; verification switches the hints of missing fields to red
        // with a prompt.
        _lblFeedBackTitle.color = Color.gray;
        _lblFeedBackQQ.color = Color.gray;
        _lblFeedBackEmail.color = Color.gray;
        _lblFeedBackContent.color = Color.gray;

        _lblFeedBackTitle.text = Extensions.Translate("mustFilled");
        _lblFeedBackQQ.text = Extensions.Translate("noMustFilled");
        _lblFeedBackEmail.text = Extensions.Translate("noMustFilled");
        _lblFeedBackContent.text = Extensions.Translate("InputYouAdvice");

    }

    private void onBtnClose()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    //收到意见反馈的回复
    public void OnReveivedFeedBack(bool isSucceed)
    {
        // A false reply shows nothing and leaves the form as it is.
        if (isSucceed)
        {
            // The dialog goes back to the previous menu only when Yes is chosen.
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(Extensions.Translate("sendSucceed"), DialogButtons.Yes, dialogResult =>
            {
                if (dialogResult == DialogResult.Yes)
                {
                    GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
                }
            }, true);
        }

    }

    //点击发送按钮
    private void onBtnSendFeedBack()
    {
        // Each step reports through a callback, and the request is sent only when verification and
        // content gathering both pass.
        verificationFeedBack(isSucceed =>
        {
            if (isSucceed)
            {
                getFeedBackContent(isGetContentSucceed =>
                {
                    if (isGetContentSucceed)
                    {
                        GameSystem.Instance.NetworkProxy.CsSendFeedBack(_feedBackInfo);
                    }
                });
            }
        });
    }

    //意见反馈的信息验证: 不能为空 
    private void verificationFeedBack(System.Action<bool> onVerificationComplete)
    {
        // Both fields are checked even after the first one fails, so both red prompts can show at
        // once; QQ and email are optional and never checked.
        bool result = true;
        do
        {
            if (string.IsNullOrEmpty(_inputFeedBackTitle.value))
            {
                result = false;
                _lblFeedBackTitle.color = Color.red;
                _lblFeedBackTitle.text = Extensions.Translate("InputFeedBackTitle");
            }

            if (string.IsNullOrEmpty(_inputFeedBackContent.value))
            {
                result = false;
                _lblFeedBackContent.color = Color.red;
                _lblFeedBackContent.text = Extensions.Translate("InputFeedBackContent");
                _lblFeedBackContent.alignment = NGUIText.Alignment.Center;//设置对边为居中
                _lblFeedBackContent.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
            }

        } while (false);

        onVerificationComplete.Execute(result);
    }

    //获取意见反馈的内容

    private void getFeedBackContent(System.Action<bool> onGetFeedBackComplete)
    {
        string feedBackName = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        int feedBackLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        // The current platform type is cast to int and becomes TrenchTag, while testIndex keeps
        // its default of 1.
        _feedBackInfo = new FeedBackInfo((int)GameSystem.Instance.ExternalInteractionController.ExternalCaller.CurrentOPPlatformType, _inputFeedBackTitle.value, feedBackName, feedBackLevel, _inputFeedBackQQ.value, _inputFeedBackEmail.value, _inputFeedBackContent.value);
        // Completion is always reported as true.
        onGetFeedBackComplete.Execute(true);
    }
}

//意见反馈信息
public class FeedBackInfo
{
    private int _testIndex;
    private int _trenchTag;
    private string _feedBackTitle;
    private string _playerName;
    private int _playerLevel;
    private string _feedBackQQ;
    private string _feedBackEmail;
    private string _feedBackContent;

    /// <summary>
    /// Stores the values as given, with testIndex defaulting to 1 when omitted; afterwards only
    /// TestIndex and TrenchTag can be changed.
    /// </summary>
    public FeedBackInfo(int trenchTag, string title, string name, int level, string feedBackQQ, string feedBackEmail, string feedBackContent, int testIndex = 1)
    {
        _testIndex = testIndex;
        _trenchTag = trenchTag;
        _feedBackTitle = title;
        _playerName = name;
        _playerLevel = level;
        _feedBackQQ = feedBackQQ;
        _feedBackEmail = feedBackEmail;
        _feedBackContent = feedBackContent;
    }

    public int TestIndex
    {
        get { return _testIndex; }
        set { _testIndex = value; }
    }

    public int TrenchTag
    {
        get { return _trenchTag; }
        set { _trenchTag = value; }
    }

    public string FeedBackTitle { get { return _feedBackTitle; } }

    public string PlayerName { get { return _playerName; } }

    public int PlayerLevel { get { return _playerLevel; } }

    public string FeedBackQQ { get { return _feedBackQQ; } }

    public string FeedBackEmail { get { return _feedBackEmail; } }

    public string FeedBackContent { get { return _feedBackContent; } }
}
