/*
 * Yes/No dialog created by WindowController. ShowDialog stores content, title, depth and callback
 * before Start finds the widgets and draws them. Yes reports DialogResult.Yes and No reports
 * DialogResult.No, each then destroying the window; back acts like No.
 */
using System;
using UnityEngine;

public class YesNoWindowController : MonoBehaviour, IDialogWindow
{
    private UILabel _lblContent;//窗口的内容
    private UILabel _title;//标题
    private UIButton _btnYes;//继续
    private UIButton _btnNo;//回到游戏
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
        _btnYes = transform.Find("BtnYes").GetComponent<UIButton>();
        EventDelegate.Add(_btnYes.onClick, onYesClick);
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
            Destroy(gameObject);
        }
    }

    private void onNoClick()
    {
        if (_onComplate != null)
        {
            _onComplate(DialogResult.No);
            // Clearing the callback makes a second No or back do nothing, and GoBack then returns
            // false.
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
        _lblContent.text = "[33CCFF]" + _dialogContent + "[-]";
        _lblContent.color = Color.white;
        _title.text = _dialogTitle;
        // Widget depths run from depth*10 to depth*10+6, so depth 4 gives 40 to 46, below a later
        // dialog's 50 and up.
        _spriteBG.depth = _depth * 10;
        _lblContent.depth = _depth * 10 + 1;
        _title.depth = _depth * 10 + 2;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;

        _btnYes.GetComponent<UISprite>().depth = _depth * 10 + 3;
        _btnNo.GetComponent<UISprite>().depth = _depth * 10 + 4;
        _btnYes.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 5;
        _btnNo.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 6;
    }


    public bool GoBack()
    {
	   if (_onComplate!=null)
	   {
           // Back reports No and closes the window, but only while a callback is still pending.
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
