/*
 * Guides the player to the match mode window. BeginGuide registers a hook on
 * SelectModeWindowController and highlights the select-mode button. When that hook fires, the tip
 * window closes and the MatchModel2 overlay appears. Clicking the overlay's collider starts six
 * position tweens, and when the TP1 tween finishes the guide is passed and ended.
 */
using UnityEngine;

/// <summary>
/// Newbie guide in match mode window.
/// </summary>
public class UIGuideMatchMode : UIGuideBase
{
    private Transform _transMathMode2;
    private Transform _transBoxCollider;
    private TweenPosition _tpXuLianChang;
    private TweenPosition _tpZaoYu;
    private TweenPosition _tpGuard;
    private TweenPosition _tpShaLu;
    private TweenPosition _tpPaiWei;
    private TweenPosition _tpDuoQi;

    public override void InitUI()
    {
        base.InitUI();

        _transMathMode2 = transform.Find("MatchModel2");
        _transBoxCollider = _transMathMode2.Find("transCollider");

        // UIEventListener.Get adds a listener to the collider object if it has none, and assigning
        // onClick replaces any earlier handler.
        UIEventListener.Get(_transBoxCollider.gameObject).onClick = onClick;

        _tpXuLianChang = _transMathMode2.Find("TP1").GetComponent<TweenPosition>();
        _tpZaoYu = _transMathMode2.Find("TP2").GetComponent<TweenPosition>();
        _tpGuard = _transMathMode2.Find("TP3").GetComponent<TweenPosition>();
        _tpShaLu = _transMathMode2.Find("TP4").GetComponent<TweenPosition>();
        _tpPaiWei = _transMathMode2.Find("TP5").GetComponent<TweenPosition>();
        _tpDuoQi = _transMathMode2.Find("TP6").GetComponent<TweenPosition>();

        // The tweens are disabled so they stay still until the overlay is clicked, and onClick
        // re-enables them.
        _tpXuLianChang.enabled = false;
        _tpZaoYu.enabled = false;
        _tpGuard.enabled = false;
        _tpShaLu.enabled = false;
        _tpPaiWei.enabled = false;
        _tpDuoQi.enabled = false;
    }

    public override void BeginGuide()
    {
        base.BeginGuide();
        beginGuideToOpenMathModeWindow();
    }

    private void beginGuideToOpenMathModeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.SelectModeWindowController.BeginGuideOnOpenSelectedModeWindow = beginGuideOnOpenMathModeWindow;

        string content = "GuideMatchMode".Translate();
        ShowNoButtonTipWindow(content);
        UISprite sprite = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("bottemRightBar/MatchMenu/BtnSelectMode").GetComponent<UISprite>();
        // The input lock, cursor and highlight on BtnSelectMode are applied in the
        // WaitForEndOfFame callback, not at once.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
        {
            LockInput(sprite.gameObject);
            MoveCursor(sprite.transform.position);
            LockTargetForHighLight(sprite);
        });
    }

    private void beginGuideOnOpenMathModeWindow()
    {
        LockInput();

        // The tip window is closed and the MatchModel2 overlay is shown in its place.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GuideTipsWindowController.CloseTipsWindow();
        _transMathMode2.gameObject.SetActive(true);
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(180);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideMatchModeClick);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideMatchModeClick);
    }

    private void onClick(GameObject go)
    {
        _tpXuLianChang.enabled = true;
        _tpZaoYu.enabled = true;
        _tpGuard.enabled = true;
        _tpShaLu.enabled = true;
        _tpPaiWei.enabled = true;
        _tpDuoQi.enabled = true;

        // Only TP1 gets a finish handler, so the guide ends when that tween ends, whatever the
        // other five do. The handler is bound by the method name string, so renaming onTweenFinish
        // breaks it. SetOnFinished replaces the previous handler, so repeated clicks don't stack
        // it.
        _tpXuLianChang.SetOnFinished(new EventDelegate(this, "onTweenFinish"));
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(185);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.GuideMatchModeContinue);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.GuideMatchModeContinue);
    }

    private void onTweenFinish()
    {
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
    }
}
