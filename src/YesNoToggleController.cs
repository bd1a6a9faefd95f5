/*
 * Yes/No dialog with a checkbox, created by WindowController. ShowDialog stores content, title,
 * depth and callback right after the component is added, and Start, which runs later, finds the
 * widgets, wires the buttons and draws the values. Yes reports DialogResult.Yes and, when the box
 * is ticked, saves a date through the user settings; No or back reports DialogResult.No.
 */
using System;
using UnityEngine;

public class YesNoToggleController : MonoBehaviour, IDialogWindow
{
    private UILabel _lblContent;//窗口的内容
    private UILabel _title;//标题
    private UIButton _btnYes;//继续
    private UIButton _btnNo;//回到游戏
    public UIToggle _toggle;
    private int _depth;
    private UISprite _spriteBG;
    private Action<DialogResult> _onComplate;
    private string _dialogContent;
    private string _dialogTitle;
    // Use this for initialization
    void Start()
    {
        _lblContent = transform.Find("LblContent").GetComponent<UILabel>();
        _title = transform.Find("LblTitle").GetComponent<UILabel>();
        _toggle = transform.Find("Toggle").GetComponent<UIToggle>();
        _btnYes = transform.Find("BtnYes").GetComponent<UIButton>();
        EventDelegate.Add(_btnYes.onClick, onYesClick);
        EventDelegate.Add(_toggle.onChange, toggleClick);
        _btnNo = transform.Find("BtnNo").GetComponent<UIButton>();
        EventDelegate.Add(_btnNo.onClick, onNoClick);
        _spriteBG = transform.Find("BG").GetComponent<UISprite>();

        UpdateDialogValue();
    }

    private void onYesClick()
    {
        if (_onComplate != null)
        {  
            _onComplate(DialogResult.Yes);
            // The date is saved after the callback has run, and the window is destroyed after
            // both.
            if (_toggle.value) { ImportantChipEverydayTime(); } 
            Destroy(gameObject);
        }
    }

    private void toggleClick()
    {
        if (_onComplate != null)
        {
        }
    }
    //用此函数產生要設定的时间
    private void ImportantChipEverydayTime()
    {
        // Server time plus one day, cut to midnight: a server time of 23:30 on some day gives
        // 00:00 of the next day.
        DateTime everytime = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddDays(1);
        DateTime eeverytimeTmp = new DateTime(everytime.Year, everytime.Month, everytime.Day);
        if (_toggle.value)
        {
            GameSystem.Instance.UserSettingManager.SaveUserImportantChipEverydayTime(eeverytimeTmp);
        }
        else
        {
            eeverytimeTmp = new DateTime(1970, 1, 1);
            GameSystem.Instance.UserSettingManager.SaveUserImportantChipEverydayTime(eeverytimeTmp);
        }
        Logger.Log(eeverytimeTmp.ToShortDateString());
    }

    private void onNoClick()
    {
        if (_onComplate != null)
        {   
            _onComplate(DialogResult.No);
            // The callback is cleared so a later No or back cannot report twice; GoBack then
            // returns false.
            _onComplate = null;
            Destroy(gameObject);
        }
    }

    public void ShowDialog<T>(T dialogContent, string title, int depth, Action<DialogResult> onComplate)
    {
        this._dialogContent = dialogContent.ToString();
        this._dialogTitle = title;
        this._onComplate = onComplate;
        this._depth = depth;
    }

    public string DialogContent
    {
        get { return _dialogContent; }
    }

    public string DialogTitle
    {
        get { return _dialogTitle; }
    }

    public void UpdateDialogValue()
    {
        // NGUI color markup wraps the text, and the label color is white so it does not tint that
        // color.
        _lblContent.text = "[33CCFF]" + _dialogContent + "[-]";
        _lblContent.color = Color.white;
        _title.text = _dialogTitle;
        // Each dialog uses depths depth*10 to depth*10+8. With depth 2 the widgets sit at 20 to
        // 28, and the next dialog, at 30 and up, draws above.
        _spriteBG.depth = _depth * 10;
        _lblContent.depth = _depth * 10 + 1;
        _title.depth = _depth * 10 + 2;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;

        _btnYes.GetComponent<UISprite>().depth = _depth * 10 + 3;
        _btnNo.GetComponent<UISprite>().depth = _depth * 10 + 4;
        _btnYes.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 5;
        _btnNo.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 6;

        _toggle.transform.Find("Background").GetComponent<UISprite>().depth = _depth * 10 + 7;
        _toggle.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 7;
        _toggle.transform.Find("Checkmark").GetComponent<UISprite>().depth = _depth * 10 + 8;
    }


    public bool GoBack()
    {
	   // Back acts like No while a callback is pending.
	   if (_onComplate!=null)
	   {
           onNoClick();
           return true;
	   }

	   return false;
    }

    public bool IsCanGoBack
    {
        get { return true; }
    }

    public int Depth
    {
        get { return _depth; }
    }

   
}
