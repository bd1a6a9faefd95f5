/*
 * A MonoBehaviour that owns the battle tutorial's UI and robot scripting. Init finds and hides its
 * child widgets and picks banner sprites by language. When battle teaching is open or
 * HasCompletedStatus is below 40, it also queues seven INewbieGuide steps and starts the first;
 * each step later dequeues itself and starts the new head. The steps call its helpers to set the
 * progress bar and caption, lock or free the player's tank and show tip circles and direction
 * pointers. Its coroutines make robots aim, fire and patrol, with the player's HP changed directly
 * to match.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#pragma warning disable 1591

public class NewbieGuideBattleController : MonoBehaviour
{
    private UIProgressBar _progressBar;
    private Transform _battleGameOver;
    private Transform _battleComplete;
    private Transform _hand;
    private Transform _pointTo;
    private Transform _tipsWindow;
    private UIButton _tipsWindowNextStep;
    private UILabel _tipWindowDes;
    private UILabel _progressBarDes;
    private UILabel _progressBarDes2;
    public Transform AttackControllerUI;
    public UISprite BtnAttack;
    public UISprite BtnSkillAttack;
    public UILabel BtnSkillAttackCount;
    public Transform DaoJvContainer;
    public Transform TfTankMove;
    private Transform _tranCommonFireTip;
    private Transform _tranUseDaojvTip;
    private Transform _tranSkillFireTip;
    private Transform _tfControlModel;
    private Transform _tfPointLeft;
    private Transform _tfPointRight;
    /// <summary>
    /// TpProgressBarDes and TaProgressBarDes tween the main caption; the pair ending in 2 tweens
    /// the second label that SetPrograssDes uses for its cross-fade.
    /// </summary>
    public TweenPosition TpProgressBarDes;
    public TweenAlpha TaProgressBarDes;
    public TweenPosition TpProgressBarDes2;
    public TweenAlpha TaProgressBarDes2;
    private Transform _tfGuideBattleContinue;
    private Transform _tfDadepiaoliang;
    /// <summary>
    /// Steps in play order; the head is the step that is running.
    /// </summary>
    private Queue<INewbieGuide> _newbieGuideStepList;
    private INewbieGuide _currentGuideStep;
    public Transform TfZhengMianCeMian;
    public int SkillAttackCount = 3;
    /// <summary>
    /// Lets GoToUseSkill end the current step only once for this component.
    /// </summary>
    private bool eight = true;
    private static Dictionary<string, int> btz;
    /// <summary>
    /// Loop condition of RoboatMoveOrAimUser; the ZhanDouJieShu methods set it to false.
    /// </summary>
    public bool IsMoveOrAimUser = true;

    public UIProgressBar ProgressBar
    {
        get
        {
            return this._progressBar;
        }
        set
        {
            this._progressBar = value;
        }
    }

    public Transform BattleGameOver
    {
        get
        {
            return this._battleGameOver;
        }
        set
        {
            this._battleGameOver = value;
        }
    }

    public Transform BattleComplete
    {
        get
        {
            return this._battleComplete;
        }
        set
        {
            this._battleComplete = value;
        }
    }

    public Transform Hand
    {
        get
        {
            return this._hand;
        }
        set
        {
            this._hand = value;
        }
    }

    public Transform PointTo
    {
        get
        {
            return this._pointTo;
        }
        set
        {
            this._pointTo = value;
        }
    }

    public Transform TipsWindow
    {
        get
        {
            return this._tipsWindow;
        }
        set
        {
            this._tipsWindow = value;
        }
    }

    public UIButton TipsWindowNextStep
    {
        get
        {
            return this._tipsWindowNextStep;
        }
        set
        {
            this._tipsWindowNextStep = value;
        }
    }

    public UILabel TipWindowDes
    {
        get
        {
            return this._tipWindowDes;
        }
        set
        {
            this._tipWindowDes = value;
        }
    }

    public UILabel ProgressBarDes
    {
        get
        {
            return this._progressBarDes;
        }
        set
        {
            this._progressBarDes = value;
        }
    }

    public UILabel ProgressBarDes2
    {
        get
        {
            return this._progressBarDes2;
        }
        set
        {
            this._progressBarDes2 = value;
        }
    }

    /// <summary>
    /// Created on first read. Init sets the field to null first, so each Init builds a fresh queue.
    /// </summary>
    public Queue<INewbieGuide> NewbieGuideStepList
    {
        get
        {
            if (this._newbieGuideStepList == null)
            {
                this._newbieGuideStepList = new Queue<INewbieGuide>();
            }
            return this._newbieGuideStepList;
        }
    }

    public INewbieGuide CurrentGuideStep
    {
        get
        {
            return this._currentGuideStep;
        }
        set
        {
            this._currentGuideStep = value;
        }
    }

    public void Init()
    {
        this._newbieGuideStepList = null;
        this._tranCommonFireTip = base.transform.Find("AttackTips/Attack");
        this._tranUseDaojvTip = base.transform.Find("AttackTips/DaoJv");
        this._tranSkillFireTip = base.transform.Find("AttackTips/Skill");
        // The three attack tips start hidden; ShowGuideTipCirle shows at most one at a time.
        this._tranCommonFireTip.gameObject.SetActive(false);
        this._tranUseDaojvTip.gameObject.SetActive(false);
        this._tranSkillFireTip.gameObject.SetActive(false);
        this._progressBar = base.transform.Find("ProgressBar").GetComponent<UIProgressBar>();
        this._progressBarDes = this._progressBar.transform.Find("LabelDes").GetComponent<UILabel>();
        this.TpProgressBarDes = this._progressBarDes.GetComponent<TweenPosition>();
        this.TaProgressBarDes = this._progressBarDes.GetComponent<TweenAlpha>();
        // The bar starts at 0 with an empty caption.
        this._progressBar.value = 0f;
        this._progressBarDes.text = string.Empty;
        this._progressBarDes2 = this._progressBar.transform.Find("LabelDes2").GetComponent<UILabel>();
        this.TpProgressBarDes2 = this._progressBarDes2.GetComponent<TweenPosition>();
        this.TaProgressBarDes2 = this._progressBarDes2.GetComponent<TweenAlpha>();
        this._battleGameOver = base.transform.Find("BattleGameOver");
        this._battleComplete = base.transform.Find("BattleComplete");
        this._tfDadepiaoliang = base.transform.Find("DaDePiaoLiang");
        this.SetDadePiaoliangVisible(false);
        // LanguageType 6 uses the plain sprite names, and every other value uses the _English
        // variants.
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.LanguageType == 6)
        {
            this._battleComplete.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = "BattleOK";
            this._battleGameOver.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = "BattleEnd";
            this._tfDadepiaoliang.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = "dadepiaoliang";
        }
        else
        {
            this._battleComplete.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = "BattleOK_English";
            this._battleGameOver.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = "BattleEnd_English";
            this._tfDadepiaoliang.Find("Icon").gameObject.GetComponent<UISprite>().spriteName = "dadepialliang_English";
        }
        this._battleGameOver.gameObject.SetActive(false);
        this._battleComplete.gameObject.SetActive(false);
        this._hand = base.transform.Find("Hand");
        this._pointTo = base.transform.Find("PointTo");
        this._hand.gameObject.SetActive(false);
        this._pointTo.gameObject.SetActive(false);
        this._tipsWindow = base.transform.Find("TipsWindow");
        this._tipsWindowNextStep = this._tipsWindow.Find("Window/BtnNext").GetComponent<UIButton>();
        this._tipWindowDes = this._tipsWindow.Find("Window/LabelDes").GetComponent<UILabel>();
        this._tipsWindow.gameObject.SetActive(false);
        this._tipWindowDes.text = string.Empty;
        this._tfControlModel = base.transform.Find("ControlMode");
        this._tfPointLeft = this._tfControlModel.Find("SpritePointtoLeft");
        this._tfPointLeft.gameObject.SetActive(false);
        this._tfPointRight = this._tfControlModel.Find("SpritePointtoRight");
        this._tfPointRight.gameObject.SetActive(false);
        this._tfControlModel.gameObject.SetActive(false);
        this.TfZhengMianCeMian = base.transform.Find("ZhengMianCeMian");
        this.TfZhengMianCeMian.gameObject.SetActive(false);
        this._tfGuideBattleContinue = base.transform.Find("BattleNewbie3");
        this._tfGuideBattleContinue.gameObject.SetActive(false);
        this._progressBar.gameObject.SetActive(false);
        base.transform.Find("AttackTips").gameObject.SetActive(false);
        // The tutorial queue is built only in this case; otherwise it stays empty and no step
        // begins.
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || GameSystem.Instance.NewbieGuideManager.HasCompletedStatus < 40)
        {
            // Passes -800 to HideOrShowOtherPlayerTank as given.
            this.ShowOrHideOtherTank(-800L);
            this._progressBar.gameObject.SetActive(true);
            base.transform.Find("AttackTips").gameObject.SetActive(true);
            // Play order is RotatingTurretGuide, WalkingGuide, AttackDistanceGuide, AttackGuide,
            // UseDaoJvGuide, UseSkillGuide, ModeOperationGuide, and each step gets this component
            // as its BattleController.
            this.NewbieGuideStepList.Enqueue(new RotatingTurretGuide
            {
                BattleController = this
            });
            this.NewbieGuideStepList.Enqueue(new WalkingGuide
            {
                BattleController = this
            });
            this.NewbieGuideStepList.Enqueue(new AttackDistanceGuide
            {
                BattleController = this
            });
            this.NewbieGuideStepList.Enqueue(new AttackGuide
            {
                BattleController = this
            });
            this.NewbieGuideStepList.Enqueue(new UseDaoJvGuide
            {
                BattleController = this
            });
            this.NewbieGuideStepList.Enqueue(new UseSkillGuide
            {
                BattleController = this
            });
            this.NewbieGuideStepList.Enqueue(new ModeOperationGuide
            {
                BattleController = this
            });
            // Peek leaves the first step at the head, where its own End dequeues it.
            this._currentGuideStep = this.NewbieGuideStepList.Peek();
            this._currentGuideStep.Begining();
        }
    }

    public void SetDadePiaoliangVisible(bool b)
    {
        this._tfDadepiaoliang.gameObject.SetActive(b);
    }

    public void SetSkillAttack()
    {
        // Turns off the skill button's touches and clears its counter label.
        this.BtnSkillAttack.GetComponent<BoxCollider2D>().enabled = false;
        this.BtnSkillAttackCount.text = string.Empty;
    }

    public void SetProgressValue(float f)
    {
        this._progressBar.value = f;
    }

    public void AimUser(UserBattleBaseInfo robotUser, int skillID)
    {
        FireParamInfo firePara = new FireParamInfo();
        // Fires from the robot's first fire position. The list must hold at least one transform,
        // because FirstOrDefault gives null when it is empty and .position would then throw.
        firePara.FirePos = (from item in robotUser.TransformFirePositionList
        select item).FirstOrDefault<Transform>().position;
        // Targets the player's container position at the moment of the call.
        firePara.FireTargetPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position;
        firePara.FireBarrelIndex = 1;
        firePara.FireSkill = skillID;
        firePara.ShotID = Guid.NewGuid().ToString();
        firePara.FireUserID = robotUser.UserID;
        firePara.MissileFireParamInfoList = new System.Collections.Generic.List<MissileFireParamInfo>();
        // num is 1, so exactly one missile entry is built.
        byte num = 1;
        for (int i = 0; i < num; i++)
        {
            MissileFireParamInfo missileFirePara = new MissileFireParamInfo();
            missileFirePara.IsAimedUser = true;
            missileFirePara.AimedPos = firePara.FireTargetPos;
            // The missile tracks the local player's UID.
            missileFirePara.TrackedUserID = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
            missileFirePara.MissileParam1 = 1;
            missileFirePara.MissileParam2 = 2;
            missileFirePara.FireBarrelIndex = 1;
            firePara.MissileFireParamInfoList.Add(missileFirePara);
        }
        // Passes the built shot to the battle controller's OnUserFire, as if the robot had fired.
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnUserFire(firePara, 1, 1);
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAttackEffectController.AddAttackEffect(robotUser.UserID, 400f);
    }

    public void SetPrograssDes(string str)
    {
        // Cross-fade: the main caption tweens out, and the second label gets the new text and
        // tweens in. 0.5 s later setDes moves the text to the main label and hides the second one.
        this.TpProgressBarDes.PlayForward();
        this.TaProgressBarDes.PlayForward();
        this.TpProgressBarDes2.ResetToBeginning();
        this.TaProgressBarDes2.ResetToBeginning();
        this._progressBarDes2.gameObject.SetActive(true);
        this._progressBarDes2.text = str;
        this.TpProgressBarDes2.PlayForward();
        this.TaProgressBarDes2.PlayForward();
        // If two calls come within 0.5 s, each coroutine writes its own text; the later call's
        // coroutine finishes last, so its text remains.
        base.StartCoroutine(this.setDes(str));
    }

    private IEnumerator setDes(string str)
    {
        yield return new WaitForSeconds(0.5f);
        this.TpProgressBarDes.ResetToBeginning();
        this.TaProgressBarDes.ResetToBeginning();
        this._progressBarDes.text = str;
        // Disables the reset tweens so the caption stays still until the next PlayForward.
        this.TpProgressBarDes.enabled = false;
        this.TaProgressBarDes.enabled = false;
        this._progressBarDes2.gameObject.SetActive(false);
    }

    public void TankCannotMove(bool b)
    {
        // b goes into IsAllawMove as is: false blocks driving and true allows it. In both cases
        // the tank is put in Mode1_Stop with a speed target of 0.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.IsAllawMove = b;
        GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.TankActionMode = TankActionMode.Mode1_Stop;
        GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.MoveSpeedTo = 0f;
    }

    public void ShowOrHideOtherTank(long uid)
    {
        GameSystem.Instance.CurGameLevelInfo.BattleController.HideOrShowOtherPlayerTank(uid);
    }

    public void ShowGuideTipCirle(GuideTipCirle cirle)
    {
        // Hides every tip circle first, so only the chosen one shows and None hides them all.
        // Other choices hide only the circle inside ControlMode, not the ControlMode panel itself.
        this._tranCommonFireTip.gameObject.SetActive(false);
        this._tranSkillFireTip.gameObject.SetActive(false);
        this._tranUseDaojvTip.gameObject.SetActive(false);
        this._tfControlModel.Find("ControlModeCirleObj").gameObject.SetActive(false);
        switch (cirle)
        {
            case GuideTipCirle.Attack:
                this._tranCommonFireTip.gameObject.SetActive(true);
                break;
            case GuideTipCirle.DaoJv:
                this._tranUseDaojvTip.gameObject.SetActive(true);
                break;
            case GuideTipCirle.SkillAttack:
                this._tranSkillFireTip.gameObject.SetActive(true);
                break;
            case GuideTipCirle.RemoteControl:
                this._tfControlModel.gameObject.SetActive(true);
                this._tfControlModel.Find("ControlModeCirleObj").gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    public IEnumerator RoboaAimUser(long rId)
    {
        // The robot is looked up before the first wait and reused for the rest of the coroutine.
        var robotUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(rId);
        yield return new WaitForSeconds(0.5f);
        ScRobotFollowAimTarget robotAimUser = new ScRobotFollowAimTarget();
        robotAimUser.AimedUid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
        robotAimUser.RobotUid = robotUser.UserID;
        GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotAimUser(robotAimUser.RobotUid, robotAimUser.AimedUid);
        yield return new WaitForSeconds(1f);
        // Uses the first skill of the robot's UserTeamList entry; that entry must exist and hold
        // at least one skill.
        var skillID = GameSystem.Instance.NewbieGuideManager.UserTeamList.Find(p => p.UserID == rId).MatchedUserSkillInfoList[0].SkillID;
        AimUser(robotUser, skillID);
        // Sets the player's HP to 100 in both the HUD and the fighter status; the HUD call also
        // takes 500, passed as given.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerHPInfo(100, 500);
        GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.UserPropsInfo.CurrentHP = 100;
        yield return new WaitForSeconds(1.5f);
        // About 3 s after the start, the item tip opens.
        this._tipsWindow.gameObject.SetActive(true);
        this._tipWindowDes.text = "Newbie_TipsWindow10".Translate();
        // Next puts the panel in item mode: item circle and container shown, skill button hidden
        // and attack button not touchable.
        EventDelegate.Set(this._tipsWindowNextStep.onClick,
            delegate()
            {
                this.ShowGuideTipCirle(GuideTipCirle.DaoJv);
                this._tipsWindow.gameObject.SetActive(false);
                this.AttackControllerUI.gameObject.SetActive(true);
                this.BtnSkillAttack.gameObject.SetActive(false);
                this.BtnAttack.GetComponent<BoxCollider2D>().enabled = false;
                this.DaoJvContainer.gameObject.SetActive(true);
                this.SetPrograssDes("Newbie_ProgressBar6".Translate());
            }
        );
    }

    public IEnumerator GoToUseSkill()
    {
        yield return new WaitForSeconds(0.5f);
        // Only the first call ends the current step; later calls on this component do nothing.
        if (eight)
        {
            eight = false;
            // Goes through the manager's NewbieGuideBattleController reference rather than this
            // component directly.
            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep.End();
        }
    }

    public void ShowModeOperation(string directrion)
    {
        this._tfPointLeft.gameObject.SetActive(false);
        this._tfPointRight.gameObject.SetActive(false);
        // ToLower makes the match ignore letter case, so "Left" shows the left pointer; any other
        // value, including an empty one, leaves both pointers hidden.
        switch (directrion.ToLower())
        {
            case "left":
                this._tfPointLeft.gameObject.SetActive(true);
                GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowAimPoint(NewbieGuideAimPoint.ModeOperationLeft);
                break;
            case "right":
                this._tfPointRight.gameObject.SetActive(true);
                GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleMapController.ShowAimPoint(NewbieGuideAimPoint.ModeOperationRight);
                break;
        }
    }

    public IEnumerator RoboatMoveOrAimUser(long rid)
    {
        // The robot patrols between these two fixed points in turn.
        var target1 = new Vector3(48f, 0f, -60f);
        var target2 = new Vector3(48f, 0f, -100f);
        var curTarget = target1;
        // The flag is checked only at the top of each cycle, which takes about 8.5 s (0.5 + 4 + 1
        // + 2 + 1).
        while (IsMoveOrAimUser == true)
        {
            yield return new WaitForSeconds(0.5f);
            // The robot is fetched again each cycle.
            var robotUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(rid);
            var vec = new List<Vector3>();
            vec.Add(robotUser.PlayerContainer.position);
            // The path runs from the robot's current position to curTarget; the first cycle heads
            // to target1, the second to target2, and so on.
            vec.Add(curTarget);
            if (curTarget == target1)
                curTarget = target2;
            else
                curTarget = target1;
            // Passes 1000 as given, with the two-point path.
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotMove(rid, 1000f, vec);

            yield return new WaitForSeconds(4f);
            ScRobotStopMove scRobotStopMove = new ScRobotStopMove();
            scRobotStopMove.UID = robotUser.UserID;
            scRobotStopMove.TankPos = robotUser.PlayerContainer.position;
            // The stop message gives points 1000 units ahead of the turret and of the hull.
            scRobotStopMove.TankTurretForwardPos = robotUser.TankTurretContainer.TransformPoint(0f, 0f, 1000f);
            scRobotStopMove.TankBottomForwardPos = robotUser.PlayerContainer.TransformPoint(0f, 0f, 1000f);
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotStopMove(scRobotStopMove);
            yield return new WaitForSeconds(1f);

            ScRobotFollowAimTarget robotAimUser = new ScRobotFollowAimTarget();
            robotAimUser.AimedUid = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
            robotAimUser.RobotUid = robotUser.UserID;
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnRobotAimUser(robotAimUser.RobotUid, robotAimUser.AimedUid);
            yield return new WaitForSeconds(2f);
            var skillID = GameSystem.Instance.NewbieGuideManager.UserTeamList.Find(p => p.UserID == rid).MatchedUserSkillInfoList[0].SkillID;
#region Simulate Attack
            AimUser(robotUser, skillID);
            yield return new WaitForSeconds(1f);
            // Takes 1 HP from the player each cycle, so 100 after RoboaAimUser becomes 99 after
            // the first cycle; the HUD is then updated with the new value.
            GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.UserPropsInfo.CurrentHP--;
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerHPInfo(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.UserPropsInfo.CurrentHP, 500);
#endregion
        }
    }

    public void SetNewbieGuideContinue(bool b)
    {
        // Shows or hides the BattleNewbie3 panel, which Init hides.
        this._tfGuideBattleContinue.gameObject.SetActive(b);
    }
}
