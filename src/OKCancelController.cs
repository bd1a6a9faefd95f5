/*
 * Shows a two-button confirmation dialog that reports DialogResult.OK or DialogResult.Cancel
 * through the callback given to ShowDialog, then destroys itself. ShowDialog must store the
 * content, title, depth and callback before Unity calls Start. Start looks up the child widgets,
 * hooks both buttons and draws the stored values. Back navigation is routed to the cancel path.
 */
using UnityEngine;
using System;

public class OKCancelController : MonoBehaviour,IDialogWindow {
    UILabel _lblContent;
    UILabel _title;
    UIButton _btnOK;
    UIButton _btnCancel;

    int _depth;
    UISprite _spriteBG;
    Action<DialogResult> _onComplate;

    void Start() {
        _lblContent = transform.Find("LblContent").GetComponent<UILabel>();

        _title = transform.Find("LblTitle").GetComponent<UILabel>();

        _btnOK = transform.Find("BtnOK").GetComponent<UIButton>();
        EventDelegate.Add(_btnOK.onClick, onOKClick);

        _btnCancel = transform.Find("BtnCancel").GetComponent<UIButton>();
        EventDelegate.Add(_btnCancel.onClick, onCancelClick);
        _spriteBG = transform.Find("BG").GetComponent<UISprite>();

        UpdateDialogValue();
    }

    void onOKClick() {
        if (_onComplate != null) {
            _onComplate(DialogResult.OK);
            Destroy(this.gameObject);
        }
    }
    /// <summary>
    /// Clearing the callback before destruction makes later cancel or GoBack calls return without
    /// reporting again.
    /// </summary>
    void onCancelClick() {
        if (_onComplate != null) {
            _onComplate(DialogResult.Cancel);
            _onComplate = null;
            Destroy(this.gameObject);
        }
    }


    public void ShowDialog<T>(T dialogContent, string title, int depth, Action<DialogResult> onComplate) {
        _dialogContent =dialogContent.ToString();
        _dialogTitle = title;
        _onComplate = onComplate;
        _depth =depth;
    }

    string _dialogContent;
    public string DialogContent{
        get { return _dialogContent;}
    }

    string _dialogTitle;
    public string DialogTitle {
        get { return _dialogTitle; }
    }

    /// <summary>
    /// Offsets 0 to 6 above _depth*10 stack the background, content, title, button sprites and then
    /// the button labels. With depth 2 the widgets span 20..26, and each button label sits above
    /// its button sprite.
    /// </summary>
    public void UpdateDialogValue() {
        _lblContent.text = "[33CCFF]" + _dialogContent + "[-]";
        _lblContent.color = Color.white;

        _title.text = _dialogTitle;
        _spriteBG.depth =_depth*10;

        _lblContent.depth = _depth*10+1;
        _title.depth = _depth * 10 + 2;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;
        _btnOK.transform.GetComponent<UISprite>().depth = _depth * 10 + 3;
        _btnCancel.GetComponent<UISprite>().depth = _depth * 10 + 4;
        _btnOK.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 +5;
        _btnCancel.transform.Find("Label").GetComponent<UILabel>().depth = _depth * 10 + 6;
    }


    /// <summary>
    /// Back acts as Cancel while a result is pending and returns true. Once the callback has been
    /// cleared it returns false.
    /// </summary>
    public bool GoBack() {
        if (_onComplate != null) {
            onCancelClick();
            return true;
        }
        return false;
    }

    public bool IsCanGoBack {
        get { return true; }
    }

    public int Depth {
        get { return _depth; }
    }
}
