/*
 * Drives a guided-focus overlay on NGUI. It limits which objects receive UI events, fits a mask
 * sprite over one widget and moves a cursor transform to point at it. InitUI must run before the
 * other methods, because it finds the mask sprite on this object and the child named Cursor. It
 * then reparents the cursor beside the mask, so moving the mask leaves the cursor in place. Input
 * filtering replaces the static UICamera.OnNotifyEvent delegate, which the whole UI shares, and an
 * empty LockInput call sets it to null.
 */
using UnityEngine;

public class CursorLockController : MonoBehaviour
{
    UISprite _spriteMask;
    Transform _transCursor;

    public CursorLockController()
    {
    }

    public void InitUI()
    {
        _spriteMask = transform.GetComponent<UISprite>();
        _transCursor = transform.Find("Cursor");

        _transCursor.parent = _spriteMask.transform.parent;
        _spriteMask.enabled = true;
    }

    public void LockAllInput()
    {
        // Accepts an event only when it comes from the global UI camera and rejects every other
        // event, whatever object it targets.
        UICamera.OnNotifyEvent = (go) =>
        {
            if (UICamera.currentCamera == GameSystem.Instance.UIController.GlobalUIWindowController.GlobalUICamera)
                return true;

            return false;
        };
    }

    public void LockInput(params GameObject[] lockItemList)
    {
        if (lockItemList.Length > 0)
        {
            // The lambda captures the params array and compares each entry with go by reference.
            // Events from the global UI camera still pass before that check.
            UICamera.OnNotifyEvent = (go) =>
            {
                if (UICamera.currentCamera == GameSystem.Instance.UIController.GlobalUIWindowController.GlobalUICamera)
                    return true;

                for (int i = 0; i < lockItemList.Length; ++i)
                {
                    if (lockItemList[i] == go)
                        return true;
                }
                return false;
            };
        }
        else
        {
            UICamera.OnNotifyEvent = null;
        }
    }

    public void LockTargetToHighlight(UIWidget ui = null)
    {
        if (ui)
        {
            _spriteMask.gameObject.SetActive(true);
            _spriteMask.enabled = true;
            
            // Copying pivot, position, width and height makes the mask's anchor point and size
            // match ui's.
            _spriteMask.pivot = ui.pivot;
            _spriteMask.transform.position = ui.transform.position;
            _spriteMask.width = ui.width;
            _spriteMask.height = ui.height;
        }
        else
        {
            _spriteMask.gameObject.SetActive(false);
            _spriteMask.enabled = false;
        }
    }

    public void MoveCursor(Vector3 worldPos)
    {
        _transCursor.gameObject.SetActive(true);
        _transCursor.transform.position = worldPos;
    }

    public void MoveCursor(UIWidget ui, System.Action onComplete = null, bool isAnimate = true)
    {
        if (ui)
        {
            _transCursor.gameObject.SetActive(true);
            // Turns the widget centre into screen pixels, then into an offset from the screen
            // centre scaled to a 1280-wide layout. For example, on a 1920x1080 camera a centre at
            // (1440, 540) becomes (480, 0), then (320, 0).
            Vector3 pos = UICamera.currentCamera.WorldToScreenPoint(ui.worldCenter);
            float scale = 1280f / UICamera.currentCamera.pixelWidth;

            Vector3 screenPos = new Vector3(pos.x - UICamera.currentCamera.pixelWidth / 2f, pos.y - UICamera.currentCamera.pixelHeight / 2f, 0);
            screenPos.x *= scale;
            screenPos.y *= scale;

            if (isAnimate)
            {
                var t = TweenPosition.Begin(_transCursor.gameObject, 1.2f, screenPos);
                // The callback runs when the 1.2 second tween finishes. Without animation it runs
                // straight away.
                t.SetOnFinished(()=>{onComplete.Execute();});
            }
            else
            {
                _transCursor.localPosition = screenPos;
                onComplete.Execute();
            }
        }
        else
        {
            // A null widget hides the cursor but still runs onComplete.
            _transCursor.gameObject.SetActive(false);
            onComplete.Execute();
        }
    }
    /// <summary>
    /// Editor context-menu checks. Each one finds a button by hierarchy path and does nothing if
    /// that path is missing.
    /// </summary>
    [ContextMenu("eventTestSelectMode")]
    void eventTestSelectMode()
    {
        Transform t = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("bottemRightBar/MatchMenu/BtnSelectMode");

        if (t)
        {
            LockInput(t.gameObject);

            var bg = t.GetComponent<UISprite>();
            LockTargetToHighlight(bg);
            var label = t.Find("Label").GetComponent<UILabel>();
            MoveCursor(label);
        }
    }

    [ContextMenu("eventTestGoto")]
    void eventTestGoto()
    {
        Transform t = transform.parent.Find("TipsWindow/Window/Btn/BtnGoto/Image Button");

        if (t)
        {
            LockInput(t.gameObject);

            var bg = t.GetComponent<UISprite>();
            LockTargetToHighlight(bg);
            MoveCursor(bg);
        }
    }

    [ContextMenu("eventTestNext")]
    void eventTestNext()
    {
        Transform t = transform.parent.Find("TipsWindow/Window/Btn/BtnNext/Image Button");

        if (t)
        {
            LockInput(t.gameObject);

            var bg = t.GetComponent<UISprite>();
            LockTargetToHighlight(bg);
            MoveCursor(bg, null, false);
        }
    }

    [ContextMenu("eventTestEnd")]
    void eventTestEnd()
    {
        LockInput();
        LockTargetToHighlight();
        // The cast selects the UIWidget overload. Together with the two calls above, this clears
        // the filter and hides both the mask and the cursor.
        MoveCursor((UIWidget)null);
    }
}
