/*
 * Single-button dialog created by WindowController. ShowDialog stores content, title, depth and
 * callback, Start then finds the widgets and draws them, and Yes reports DialogResult.Yes once
 * before destroying the window.
 */
using System;
using UnityEngine;

public class YesWindowController : MonoBehaviour, IDialogWindow
{
    private UILabel _lblContent;//窗口的内容
    private UILabel _title;//标题
    private UIButton _btnYes;//继续
    private UISprite _spriteBG;
    private int _depth;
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
        _spriteBG = transform.Find("BG").GetComponent<UISprite>();
        //设置对话框内容
        UpdateDialogValue();
    }

    private void onYesClick()
    {
        if (_onComplate != null)
        {
            _onComplate(DialogResult.Yes);
            // The callback is cleared so a repeated click cannot report twice.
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
        // Depths span depth*10 to depth*10+4, so depth 1 uses 10 to 14.
        _spriteBG.depth = _depth * 10;
        _lblContent.depth = _depth * 10 + 1;
        _title.depth = _depth * 10 + 2;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;

        _btnYes.GetComponent<UISprite>().depth = _depth * 10 + 3;
        _btnYes.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 4;
    }

    public bool GoBack()
    {
        // Back never closes this dialog: IsCanGoBack is true but GoBack returns false, which is
        // where WindowController.BackAllDialog stops.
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
