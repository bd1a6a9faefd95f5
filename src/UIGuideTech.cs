/*
 * Guides the player to open the tech window and equip a tech in two prompted stages, each offering
 * continue or skip. Continuing from the first prompt registers beginGuideOnOpenTechWindow on
 * TechWindowController, which shows the second prompt. Continuing from that prompt registers
 * endGuide on EndGuideOnTechEquipSucceed. Both skip paths mark the guide passed, end it and log
 * the same id 71 and SkipKeJi pair.
 */
using UnityEngine;

public class UIGuideTech : UIGuideBase
{
    #region 覆盖父类方法

    public override void InitUI()
    {
        base.InitUI();
    }

    public override void BeginGuide()
    {
        base.BeginGuide();
        beginGuideToOpenTechWindow();
    }

    #endregion

    void beginGuideToOpenTechWindow()
    {
        ShowYesNoTipWindow(Extensions.Translate("Label_KeJiNewBieGuideTips"),()=>
            {
                onBtnContinue();
            }
            ,()=>
                {
                    //pass
                    GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
                    //end
                    GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();

                    GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(71);
                    GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.SkipKeJi);

                    GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.SkipKeJi);

                });
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(()=>
            {
                MoveCursor(GetTipWindowBtnContinue().transform.position);
                LockTargetForHighLight(null);
                LockInput(new GameObject[] { GetTipWindowBtnContinue().gameObject, GetTipWindowBtnSkip().gameObject });
            });
    }

    void onBtnContinue()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.BeginGuideOnOpenTechWindow = beginGuideOnOpenTechWindow;

        ShowNoButtonTipWindow(Extensions.Translate("Label_KeJiNewBieGuideTips"));

        // The target is the Background sprite of the first child under kejiGrid, so the guide
        // points at whichever entry is first in that grid. Input is later opened on the sprite's
        // parent, ToggleButton, not on the sprite itself.
        UISprite sprite = GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.transform.Find("kejiToolBar/kejiGrid").transform.GetChild(0).transform.Find("ToggleButton/Background").GetComponent<UISprite>();

        LockAllInput();
        MoveCursor(sprite, ()=>
            {
                LockInput(new GameObject[] { sprite.transform.parent.gameObject});
            },true);

        // Here the highlight is set after MoveCursor is called, the reverse of the skill and
        // tank-part guides. The input allowance still waits on MoveCursor's callback.
        LockTargetForHighLight(sprite);

        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(72);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.ContinueKeJi);
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.ContinueKeJi);
    }

    void beginGuideOnOpenTechWindow()
    {
        ShowYesNoTipWindow(Extensions.Translate("NewbieGuide_BuyKeji"), ()=>{
            onBtnContinueToEquipTech();
        },()=>
            {
                //pass
                GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
                //end
                GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();

                GameSystem.Instance.NetworkProxy.CsNewbieGuideLog(71);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(NewbieGuideLog.SkipKeJi);
                GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(NewbieGuideLog.SkipKeJi);
            });
        // This step waits a fixed 0.2 seconds through WaitCallBack, instead of the end of the
        // frame, before reading the prompt buttons' positions.
        GameSystem.Instance.GameBaseController.WaitCallBack(0.2f,()=>
            {
                MoveCursor(GetTipWindowBtnContinue().transform.position);
                LockTargetForHighLight(null);
                LockInput(new GameObject[] { GetTipWindowBtnContinue().gameObject, GetTipWindowBtnSkip().gameObject });
            });
    }

    void onBtnContinueToEquipTech()
    {
        // The pass is recorded as soon as continue is pressed, before any equip has happened.
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.OnPassGuide();
        GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.EndGuideOnTechEquipSucceed = endGuide;
        ShowNoButtonTipWindow(Extensions.Translate("NewbieGuide_BuyKeji"));
        UISprite sprite = GameSystem.Instance.UIController.LobbyController.MainMenuController.TechWindowController.transform.Find("TechnicalEquip/BtnEquip/Fg").GetComponent<UISprite>();
        LockAllInput();
        MoveCursor(sprite,()=>{LockInput(new GameObject[] { sprite.gameObject });},true);
        LockTargetForHighLight(sprite);
    }

    void endGuide()
    {
        // Logging here goes through NewbieGuideManager.LogController, not through NetworkProxy and
        // TalkingData as in the other steps.
        GameSystem.Instance.NewbieGuideManager.LogController.SendNewbieGuideLog(NewbieGuideLog.EquipmentKeJi);
        GameSystem.Instance.NewbieGuideManager.CurGuidingController.EndGuide();
    }
}
