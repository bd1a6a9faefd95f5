/*
 * A modal icon picker. PickLegionIcon opens it and preselects the icon whose sprite name matches
 * the current icon. OK or Cancel reports the result through the stored callback and hides the
 * window. Each grid child is expected to carry both a UIToggle and a UISprite.
 */
using UnityEngine;

public class LegionIconWindowController : MonoBehaviour
{
    private UIButton _btnOK;
    private UIButton _btnCancel;
    private UIGrid _gridLegionIcons;
    /// <summary>
    /// Kept after the window closes. The next PickLegionIcon call replaces it.
    /// </summary>
    private System.Action<string, bool> _onComplate;

    public void Init()
    {
        _btnOK = transform.Find("BtnSelect").GetComponent<UIButton>();
        _btnCancel = transform.Find("BtnCancel").GetComponent<UIButton>();
        _gridLegionIcons = transform.Find("Window/ScrollView/Grid").GetComponent<UIGrid>();
        EventDelegate.Set(_btnOK.onClick, onOK);
        EventDelegate.Set(_btnCancel.onClick, onCancel);
        _btnOK.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnCancel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        // The window starts hidden until PickLegionIcon is called.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the sprite name of the first checked child, in hierarchy order. If nothing is
    /// checked, the name stays empty but the callback still receives true.
    /// </summary>
    void onOK()
    {
        var curIcon = string.Empty;
        foreach (Transform item in _gridLegionIcons.transform)
        {
            var toggle = item.GetComponent<UIToggle>();
            if (toggle.value)
            {
                curIcon = item.GetComponent<UISprite>().spriteName;
                break;
            }
        }
        if (_onComplate != null)
        {
            _onComplate(curIcon, true);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Cancel always reports an empty name with false, so callers can tell it apart from an OK with
    /// no selection.
    /// </summary>
    void onCancel()
    {
        if (_onComplate != null)
        {
            _onComplate(string.Empty, false);
        }
        gameObject.SetActive(false);
    }

    public void PickLegionIcon(string curIcon, System.Action<string, bool> onComplate)
    {
        gameObject.SetActive(true);
        _onComplate = onComplate;
        foreach (Transform item in _gridLegionIcons.transform)
        {
            var toggle = item.GetComponent<UIToggle>();
            var sprite = item.GetComponent<UISprite>();
            // Each toggle is set on or off by exact name equality. If curIcon matches no sprite,
            // every toggle ends up off.
            toggle.value = sprite.spriteName == curIcon; 
        }
    }
}
