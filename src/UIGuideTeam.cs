/*
 * Shows one OK tip; pressing OK marks the guide passed and ends it. The cursor move, cleared
 * highlight and input limit to the OK button are all set in an end-of-frame callback.
 */
using UnityEngine;

public class UIGuideTeam : UIGuideBase
{
    #region 覆盖父类方法

    public override void InitUI()
    {
        base.InitUI();
    }

    public override void BeginGuide()
    {
        base.BeginGuide();
        showTipsOnOpenTeamWindow();
    }

    #endregion

    void showTipsOnOpenTeamWindow()
    {
        string strTips = Extensions.Translate("teamAssemblyTips");
        ShowOkTipWindow(strTips,()=>
            {
                GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
                GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
            });

        GameSystem.Instance.GameBaseController.WaitForEndOfFame(()=>
            {
        MoveCursor(GetTipWindowBtnOk().transform.position);
        LockTargetForHighLight(null);
        LockInput(new GameObject[] { GetTipWindowBtnOk().gameObject});
            });
    }
}
