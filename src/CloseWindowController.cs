/*
 * Shows a message dialog with a single close button. The button reports DialogResult.Close through
 * the callback passed to ShowDialog, then destroys the window. ShowDialog must store the content,
 * title, depth and callback before Unity calls Start. Start finds the widgets, wires the button
 * and draws the values through UpdateDialogValue.
 */
using UnityEngine;
using System;

public class CloseWindowController : MonoBehaviour,IDialogWindow {
    UILabel _lblContent;
    UILabel _title;
    UIButton _btnClose;


    int _depth;
    UISprite _spriteBG;
    Action<DialogResult> _onComplate;

    void Start() {
        _lblContent = transform.Find("LblContent").GetComponent<UILabel>();

        _title = transform.Find("LblTitle").GetComponent<UILabel>();

        _btnClose = transform.Find("BtnClose").GetComponent<UIButton>();
        EventDelegate.Add(_btnClose.onClick, onCloseClick);

        _spriteBG = transform.Find("BG").GetComponent<UISprite>();
        UpdateDialogValue();
    }

    /// <summary>
    /// The callback is cleared before destruction so a second click cannot report the result twice.
    /// </summary>
    void onCloseClick() {
        if (_onComplate != null) {
            _onComplate(DialogResult.Close);
            _onComplate = null;
            Destroy(this.gameObject);
        }
    }

    public void ShowDialog<T>(T dialogContent, string title, int depth, Action<DialogResult> onComplate) {
        _dialogContent = dialogContent.ToString();
        _dialogTitle = title;
        _onComplate = onComplate;
        _depth = depth;
    }

    string _dialogContent;
    public string DialogContent {
        get { return _dialogContent; }
    }

    string _dialogTitle;
    public string DialogTitle {
        get { return _dialogTitle; }
    }

    /// <summary>
    /// Depths run from _depth*10 to _depth*10+4. This keeps the content above the background and
    /// the button label above its sprite.
    /// </summary>
    public void UpdateDialogValue() {
        _lblContent.text = "[33CCFF]" + _dialogContent + "[-]";
        _lblContent.color = Color.white;

        _title.text = _dialogTitle;

        _spriteBG.depth = _depth * 10 + 0;

        _lblContent.depth = _depth * 10 + 1;
        _title.depth = _depth * 10 + 2;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;

        
        _btnClose.GetComponent<UISprite>().depth = _depth * 10 + 3;
        _btnClose.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 4;
    }

    /// <summary>
    /// Back navigation is refused: GoBack never closes this window and IsCanGoBack is false, so
    /// only the button can dismiss it.
    /// </summary>
    public bool GoBack() {
        return false;
    }

    public bool IsCanGoBack {
        get { return false; }
    }

    public int Depth {
        get { return _depth;}
    }
}
