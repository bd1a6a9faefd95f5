/*
 * Shows a purchase confirmation dialog and reports the player's choice through a callback. The
 * dialog displays a message, a price taken from the "skill_price" game parameter and the player's
 * diamond balance. ShowDialog must store the content, title, depth and callback before Unity calls
 * Start. Start then finds the child widgets, wires both buttons and calls UpdateDialogValue to
 * draw the stored values. Buy or close invokes the callback once, clears it and destroys the
 * window, so later clicks or GoBack calls do nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BuyWindowController : MonoBehaviour,IDialogWindow {
    
    UILabel _lblContent;
    UILabel _title;

    UIButton _btnBuy;
    UISprite _spriteBG;

    Transform _transRemainDiamond;
    UIButton _btnClose;

    int _depth;
    /// <summary>
    /// Set by ShowDialog and set to null once a result has been sent. While it is null, both click
    /// handlers and GoBack do nothing.
    /// </summary>
    Action<DialogResult> _onComplate;


    void Start()  {
        _lblContent = transform.FindChild("LblContent").GetComponent<UILabel>();

        _title = transform.FindChild("LblTitle").GetComponent<UILabel>();
        _transRemainDiamond = transform.FindChild("RemainDiamond");
        _btnBuy = transform.FindChild("BtnBuy").GetComponent<UIButton>();
        EventDelegate.Add(_btnBuy.onClick, onBuyClick);

        _spriteBG = transform.FindChild("BG").GetComponent<UISprite>();

        _btnClose = transform.FindChild("BtnClose").GetComponent<UIButton>();
        EventDelegate.Add(_btnClose.onClick, onCloseClick);

        UpdateDialogValue();
    }

    void onBuyClick() {
        if (_onComplate!=null) {
            _onComplate(DialogResult.Buy);
            _onComplate = null;
            Destroy(this.gameObject);
        }
    }

    void onCloseClick() {
        if (_onComplate != null) {
            _onComplate(DialogResult.No);
            _onComplate = null;
            Destroy(this.gameObject);
        }
    }

    string _dialogContent;
    public string DialogContent {
        get { return _dialogContent; }
    }

    string _dialogTitle;
    public string DialogTitle {
        get { return _dialogTitle; }
    }

    Dictionary<int, string> _skillPriceDict = new Dictionary<int, string>();
    /// <summary>
    /// Built lazily from the "skill_price" parameter, a '|'-separated list of "key,price" pairs;
    /// for example "0,10|1,20" gives {0:"10", 1:"20"}. It is rebuilt whenever the dictionary is
    /// empty. A duplicate key makes Add throw, and a non-integer key makes int.Parse throw.
    /// </summary>
    public Dictionary<int, string> SkillPriceDict { get {
        if (_skillPriceDict ==null || _skillPriceDict.Count ==0) {
            string value = GameSystem.Instance.ResourseManager.GetGameParamStringValue("skill_price");
            string[] skillPrices = value.Split('|');
            for (int i = 0,max=skillPrices.Length; i < max; i++) {
                string[] array = skillPrices[i].Split(',');
                _skillPriceDict.Add(int.Parse(array[0]), array[1]);
            }
        }
        return _skillPriceDict;
    } set {
            _skillPriceDict = value;
    } }

    /// <summary>
    /// Every widget depth is _depth*10 plus an offset from 0 to 5. A window shown at depth 3
    /// therefore draws within 30..35 and stays above one at depth 2, which uses 20..25.
    /// </summary>
    public void UpdateDialogValue() {
        _lblContent.text = "[33CCFF]" + _dialogContent + "[-]";
        _lblContent.color = Color.white;

        _title.text = _dialogTitle;

        _spriteBG.depth = _depth * 10+0;

        _btnClose.transform.GetComponent<UISprite>().depth = _depth * 10 + 0;
        _lblContent.depth = _depth * 10 + 5;
        _title.depth = _depth * 10 + 5;
        _title.transform.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 1;
        _btnBuy.GetComponent<UISprite>().depth = _depth * 10 + 1;

        UILabel lb= _btnBuy.transform.FindChild("Label").GetComponent<UILabel>();
        lb.depth = _depth * 10 + 5;
        // The price shown is the entry keyed by the current level's BuyCount. A count with no
        // entry makes the dictionary lookup throw KeyNotFoundException.
        _btnBuy.transform.FindChild("Label").GetComponent<UILabel>().text = SkillPriceDict[GameSystem.Instance.CurGameLevelInfo.BuyCount];
        _btnBuy.transform.FindChild("Icon").GetComponent<UISprite>().depth = _depth * 10 + 5;
        _transRemainDiamond.FindChild("Icon").GetComponent<UISprite>().depth = _depth * 10 + 5;
        _transRemainDiamond.FindChild("LabelNum").GetComponent<UILabel>().depth = _depth * 10 + 5;
        _transRemainDiamond.FindChild("LabelNum").GetComponent<UILabel>().text = GameSystem.Instance.PlayerInfo.Diamond.ToString();
        _transRemainDiamond.FindChild("Label").GetComponent<UILabel>().depth = _depth * 10 + 5;
        _transRemainDiamond.FindChild("Bg").GetComponent<UISprite>().depth = _depth * 10 + 2;
    }


    /// <summary>
    /// Treats the back action as a close (DialogResult.No). Returns true only if a result was still
    /// pending.
    /// </summary>
    public bool GoBack() {
        if (_onComplate!=null) {
            onCloseClick();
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

    public void ShowDialog<T>(T dialogContent, string title, int depth, Action<DialogResult> onComplate) {
        this._dialogContent = dialogContent.ToString();
        this._dialogTitle = title;
        this._onComplate = onComplate;
        this._depth = depth;
    }
}
