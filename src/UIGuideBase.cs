/*
 * Base class for the lobby guide screens. BeginGuide shows the shared UIGuideManager object and
 * this screen, and the pass and end hooks hide both again. The other helpers forward to the main
 * menu's GuideTipsWindowController and its CursorLockController, so subclasses drive tips, cursor,
 * highlight and input locking through one place. Subclasses override InitUI, BeginGuide and
 * OnEndGuide and call the base versions to keep showing and hiding in step.
 */
using UnityEngine;

public class UIGuideBase : MonoBehaviour
{
    /// <summary>
    /// Empty hook; GuideSkill calls it once, when it first fetches its screen.
    /// </summary>
    public virtual void InitUI()
    {
    }

    public virtual void BeginGuide()
    {
        GameSystem.Instance.NewbieGuideManager.UIGuideManager.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }

    public virtual void OnPassGuide()
    {
        // Unlike OnEndGuide, this only hides the objects and leaves the input lock and the tips
        // window as they are.
        GameSystem.Instance.NewbieGuideManager.UIGuideManager.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public virtual void OnEndGuide()
    {
        // Called with no items, so an empty array goes to CursorLockController.LockInput before
        // the screens are hidden and the tips window closes.
        LockInput();	
        GameSystem.Instance.NewbieGuideManager.UIGuideManager.gameObject.SetActive(false);
        gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CloseTipsWindow();
       
    }

    /// <summary>
    /// Calling it with no widget forwards null; UIGuideChipBuy calls it that way after placing the
    /// cursor on a tip button.
    /// </summary>
    public void LockTargetForHighLight(UIWidget widget = null)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockTargetToHighlight(widget);
    }

    /// <summary>
    /// Animated by default; onComplete may be null and is passed on unchanged.
    /// </summary>
    public void MoveCursor(UIWidget widget, System.Action onComplete = null, bool isAnimate = true)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.MoveCursor(widget, onComplete, isAnimate);
    }

    public void MoveCursor(Vector3 worldPos)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.MoveCursor(worldPos);
    }

    /// <summary>
    /// Accepts any number of objects, including none.
    /// </summary>
    public void LockInput(params GameObject[] LockItems)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockInput(LockItems);
    }
    public void LockAllInput()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CursorLockController.LockAllInput();
    }
    public void ShowYesNoTipWindow(string content, System.Action onBtnContinue, System.Action OnBtnSkip)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.ShowYesNoTipsWindow(content, onBtnContinue, OnBtnSkip);
    }

    public void ShowYesTipWindow(string content, System.Action onBtnContinue)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.ShowYesTipsWindow(content, onBtnContinue);
    }

    public void ShowOkTipWindow(string content, System.Action onBtnOk)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.ShowOkTipsWindow(content, onBtnOk);
    }

    public void ShowNoButtonTipWindow(string content)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.ShowNOButtonTipsWindow(content);
    }

    public void SetTipsWindowActive(bool isActive)
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.SetTipsWindowActive(isActive);
    }

    /// <summary>
    /// The four getters read the UISprite on the tips window's buttons, which is used to place the
    /// cursor and to build input-lock lists.
    /// </summary>
    public UISprite GetTipWindowBtnContinue()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.BtnContinue.GetComponent<UISprite>();
    }

    public UISprite GetTipWindowBtnContinueOnly()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.BtnContinueOnly.GetComponent<UISprite>();
    }

    public UISprite GetTipWindowBtnSkip()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.BtnSkip.GetComponent<UISprite>();
    }

    public UISprite GetTipWindowBtnOk()
    {
        return GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.BtnOK.GetComponent<UISprite>();
    }
}
