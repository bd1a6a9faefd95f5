/*
 * Shows a single-button notice that reports DialogResult.OK through the callback given to
 * ShowDialog, then destroys itself. ShowDialog must store the values before Unity calls Start.
 * Start finds the widgets, wires the OK button and draws the values via UpdateDialogValue.
 */
using UnityEngine;
using System;

public class OKWindowController : MonoBehaviour,IDialogWindow {
    UILabel _lblContent;
    UILabel _title;
    UIButton _btnOK;

    int _depth;
    UISprite _spriteBG;
    Action<DialogResult> _onComplate;

    void Start() {
        _lblContent = transform.Find("LblContent").GetComponent<UILabel>();

        _title = transform.Find("LblTitle").GetComponent<UILabel>();

        _btnOK = transform.Find("BtnOK").GetComponent<UIButton>();
        EventDelegate.Add(_btnOK.onClick, onOKClick);

        _spriteBG = transform.Find("BG").GetComponent<UISprite>();

        UpdateDialogValue();
    }

    void onOKClick() {
        if (_onComplate != null) {
            _onComplate(DialogResult.OK);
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
    /// Widget depths are _depth*10 plus 0 to 4. The title and the button label share offset 4,
    /// above the title background at 2 and the button sprite at 3.
    /// </summary>
    public void UpdateDialogValue() {
        _lblContent.text = "[33CCFF]" + _dialogContent + "[-]";
        _lblContent.color = Color.white;

        _title.text = _dialogTitle;

        _spriteBG.depth = _depth * 10 + 0;

        _lblContent.depth = _depth * 10 + 1;
        _title.depth = _depth * 10 + 4;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;
        _btnOK.GetComponent<UISprite>().depth = _depth * 10 + 3;
        _btnOK.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 4;
    }


    /// <summary>
    /// Back acts like pressing OK and always returns true, even when the callback was already used
    /// and nothing happens.
    /// </summary>
    public bool GoBack() {

        onOKClick();
        return true;
    }

    public bool IsCanGoBack {
        get { return true; }
    }

    public int Depth { get { return _depth; } }
}
