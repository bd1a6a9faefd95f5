/*
 * Shows a pop-up menu of buttons built from a dictionary that maps a label key to an action.
 * ShowPopupList clears the grid, creates one button per entry under it, then opens the window and
 * sizes it to the list. Clicking a button runs its action and then closes the menu, and clicking
 * the mask closes it too. Closing clears the grid and hides the window. Init must run before the
 * menu is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PopupListMenuController : MonoBehaviour
{
    private UISprite _spWindow;
    private UIGrid _gdList;

    public void Init()
    {
        _spWindow = transform.Find("Window").GetComponent<UISprite>();
        _gdList = _spWindow.transform.Find("Grid").GetComponent<UIGrid>();

        //设置 mask 层的响应
        UIEventListener.Get(transform.Find("Mask").gameObject).onClick = setNotActive;
    }

    /// <summary>
    /// 关闭 popupList 菜单
    /// </summary>
    /// <param name="go"></param>
    void setNotActive(GameObject go)
    {
        CloseWindow(true);
    }

    public void CloseWindow(bool isClosed = true)
    {
        if (isClosed)
        {
            // Destroys the old buttons so the next ShowPopupList starts from an empty grid.
            _gdList.ClearChilddren();
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 显示 popup 列表
    /// </summary>
    /// <param name="type"></param>
    /// <param name="dic"></param>
    public void ShowPopupList(PopupListCallType type, Dictionary<string, System.Action> dic)
    {
        _gdList.ClearChilddren();

        GameObject item = null;
        foreach (var _item in dic)
        {
            item = inistanceGo();
            // Entry keys are translated before display, so they are text keys rather than final
            // text.
            item.transform.Find("Label").GetComponent<UILabel>().text = _item.Key.Translate();
            setAction(item.GetComponent<UIButton>(), _item.Value);
        }
        gameObject.SetActive(true);
        _gdList.BeginReposition();
        StartCoroutine(setPopupWindowSize());
    }
    public void ShowPopupList(Dictionary<string, System.Action> dic)
    {
        ShowPopupList(PopupListCallType.Friend, dic);
    }

    void setAction(UIButton btn, System.Action method)
    {
        // The action runs before the menu closes and clears its buttons.
        EventDelegate.Set(btn.onClick, () => { method(); CloseWindow(true); });
    }

    IEnumerator setPopupWindowSize()
    {
        // Waits a physics step so the grid has laid out its new children before its bounds are
        // measured.
        yield return new WaitForFixedUpdate();
        var _gdListBounds = NGUIMath.CalculateRelativeWidgetBounds(_gdList.transform, true);
        // Window height is the list height plus 40 pixels of margin, e.g. a 160-pixel list gives
        // 200.
        _spWindow.height = (int)_gdListBounds.size.y + 40;
        yield return new WaitForFixedUpdate();
        _gdList.BeginReposition();
    }

    GameObject inistanceGo()
    {
        // Each button is copied from the prefab found under the "PopuplistItem" parameter and
        // reset to the grid's local origin, rotation and unit scale.
        var g = Instantiate(transform.GetGameParam("PopuplistItem")) as GameObject;
        g.transform.parent = _gdList.transform;
        g.transform.localRotation = Quaternion.identity;
        g.transform.localPosition = Vector3.zero;
        g.transform.localScale = Vector3.one;
        return g;
    }
    
}
