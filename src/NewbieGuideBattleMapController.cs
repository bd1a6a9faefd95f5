/*
 * Runs the in-battle tutorial on the map. Init hides the aim markers, paths and arrow targets,
 * which guide steps then reveal one at a time. The _point field, set by ShowAimPoint and the walk
 * callbacks and read by the tank-aim callback, decides what the next aim event does. Each walk
 * arrow gets a move listener whose arrival callback hides its path, updates the progress bar and
 * ends or advances the current guide step. Init must run before the other methods, since all of
 * them use the transforms it finds.
 */
using System.Collections;
using UnityEngine;

public class NewbieGuideBattleMapController : MonoBehaviour
{
    Transform _aimPointRight;
    Transform _aimPointUp;

    Transform _walkPath1;
    Transform _walkTarget1;

    Transform _walkPath2;
    Transform _walkTarget3;

    Transform _attackDistanceWalkPath;
    Transform _attachDistanceWalkTarget;

    Transform _flankAttckWalkPath;
    Transform _flankAttackWalkTarget;

    /// <summary>
    /// The aim target that the next aim event is for; None makes that event do nothing.
    /// </summary>
    NewbieGuideAimPoint _point;

    private bool isAttackDistanceEnd;
    private bool isAim;

    /// <summary>
    /// Requires children with exactly these names and paths under this object; every marker, path
    /// and arrow starts hidden.
    /// </summary>
    public void Init()
    {
        _aimPointRight = transform.Find("miaozhun2");
        _aimPointUp = transform.Find("miaozhun3");
        _aimPointRight.gameObject.SetActive(false);
        _aimPointUp.gameObject.SetActive(false);

        #region  walk
        _walkPath1 = transform.Find("Path/Path1");
        _walkPath2 = transform.Find("Path/Path2");
        _attackDistanceWalkPath = transform.Find("Path/Path5");
        _flankAttckWalkPath = transform.Find("Path/Path4");

        _walkPath1.gameObject.SetActive(false);
        _walkPath2.gameObject.SetActive(false);
        _attackDistanceWalkPath.gameObject.SetActive(false);
        _flankAttckWalkPath.gameObject.SetActive(false);

        _walkTarget1 = transform.Find("jiantou1");
        // Arrow colliders become triggers, so they register the tank without physically blocking
        // it.
        _walkTarget1.gameObject.GetComponent<BoxCollider>().isTrigger = true;
        _walkTarget3 = transform.Find("jiantouInsert");
        _walkTarget3.gameObject.GetComponent<BoxCollider>().isTrigger = true;
        _attachDistanceWalkTarget = transform.Find("jiantou3");
        _attachDistanceWalkTarget.gameObject.GetComponent<BoxCollider>().isTrigger = true;
        _flankAttackWalkTarget = transform.Find("jiantou4");
        _flankAttackWalkTarget.gameObject.GetComponent<BoxCollider>().isTrigger = true;

        _walkTarget1.gameObject.SetActive(false);
        _walkTarget3.gameObject.SetActive(false);
        _attachDistanceWalkTarget.gameObject.SetActive(false);
        _flankAttackWalkTarget.gameObject.SetActive(false);

        #endregion


        // Assigns rather than adds the aim callback, so it replaces any handler already set on
        // TankAimController. The handler ignores aim events unless battle teaching or the newbie
        // guide is on.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.OnAimming = (Vector3 pos) =>
        {

            if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
            {
                switch (_point)
                {
                    case NewbieGuideAimPoint.Right:
                        // Right and UP keep _point set and guard on the marker being visible
                        // instead, so repeat aim events after the marker is hidden do nothing.
                        if (_aimPointRight.gameObject.activeSelf)
                        {
                            _aimPointRight.gameObject.SetActive(false);
                            StartCoroutine(ShowWancheng());
                            // Right leads straight into UP: the up marker is armed, the hand
                            // crossfades to AnimHandLeft and progress goes to 0.08.
                            ShowAimPoint(NewbieGuideAimPoint.UP);
                            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.Hand.Find("Animation").GetComponent<Animation>().CrossFade("AnimHandLeft");
                            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetPrograssDes(GameSystem.Instance.ResourseManager.GetGameWordValue("Newbie_ProgressBar10"));
                            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetProgressValue(0.08f);
                        }
                        break;
                    case NewbieGuideAimPoint.UP:
                        if (_aimPointUp.gameObject.activeSelf)
                        {
                            _aimPointUp.gameObject.SetActive(false);
                            StartCoroutine(ShowWancheng());
                            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetProgressValue(0.13f);
                            // Once both markers have been aimed at, the step ends with progress at
                            // 0.13.
                            GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep.End();
                        }
                        break;
                    case NewbieGuideAimPoint.AttackDistance:
                        // The remaining cases reset _point to None first, so each fires once per
                        // arming even if aim events keep arriving.
                        _point = NewbieGuideAimPoint.None;
                        (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as AttackDistanceGuide).AimTank();
                        break;
                    case NewbieGuideAimPoint.AttackDistanceArrive:
                        _point = NewbieGuideAimPoint.None;
                        StartCoroutine(ShowWancheng());
                        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep.End();
                        break;
                    case NewbieGuideAimPoint.Flank:
                        _point = NewbieGuideAimPoint.None;
                        StartCoroutine(ShowWancheng());
                        (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as AttackGuide).FlankAttack();
                        break;
                    case NewbieGuideAimPoint.ModeOperationLeft:
                        _point = NewbieGuideAimPoint.None;
                        // Both mode-operation targets end the same way, passing an empty string.
                        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.ShowModeOperation(string.Empty);
                        break;
                    case NewbieGuideAimPoint.ModeOperationRight:
                        _point = NewbieGuideAimPoint.None;
                        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.ShowModeOperation(string.Empty);
                        break;
                    case NewbieGuideAimPoint.UseSkill:
                        _point = NewbieGuideAimPoint.None;
                        (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as UseSkillGuide).OnAimPoint();
                        StartCoroutine(ShowWancheng());
                        break;
                    default:
                        break;
                }
            }
        };
    }

    //瞄准点
    public void ShowAimPoint(NewbieGuideAimPoint point)
    {
        // Stores the target even for kinds other than Right and UP; those only arm the aim
        // callback and show nothing. Right and UP also reveal their marker if it is hidden.
        _point = point;
        switch (point)
        {
            case NewbieGuideAimPoint.Right:
                if (!_aimPointRight.gameObject.activeSelf)
                {
                    _aimPointRight.gameObject.SetActive(true);
                    // A BattleItem is added each time the marker goes from hidden to shown, and
                    // its effect replays.
                    _aimPointRight.gameObject.AddComponent<BattleItem>();
                    _aimPointRight.gameObject.GetComponent<EffectController>().Play();
                }
                break;
            case NewbieGuideAimPoint.UP:
                if (!_aimPointUp.gameObject.activeSelf)
                {
                    _aimPointUp.gameObject.SetActive(true);
                    _aimPointUp.gameObject.AddComponent<BattleItem>();
                    _aimPointUp.gameObject.GetComponent<EffectController>().Play();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows the BattleComplete object for 0.5 seconds of scaled time, then hides it. Callers start
    /// it with StartCoroutine, so it runs on this component.
    /// </summary>
    public IEnumerator ShowWancheng()
    {
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.BattleComplete.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.BattleComplete.gameObject.SetActive(false);
    }

    //移动目标点
    public void ShowWaikTarget(NewbieGuideWalkStep step)
    {

        // Hides all four paths first, so only the requested step's path is shown; arrows are not
        // hidden here. AnviableRun, FixedRun and unknown steps therefore only clear the paths.
        _walkPath1.gameObject.SetActive(false);
        _walkPath2.gameObject.SetActive(false);
        _attackDistanceWalkPath.gameObject.SetActive(false);
        _flankAttckWalkPath.gameObject.SetActive(false);
        switch (step)
        {
            case NewbieGuideWalkStep.One:
                _walkPath1.gameObject.SetActive(true);
                _walkTarget1.gameObject.SetActive(true);
                _walkTarget1.gameObject.GetComponent<EffectController>().Play();
                // Each call adds a new TutorialMoveToListener to the arrow and sets its arrival
                // callback; step One chains to step There through arriveWalkTargetOne.
                _walkTarget1.gameObject.AddComponent<TutorialMoveToListener>().OnTiggerCurPlayerTank = arriveWalkTargetOne;
                break;
            case NewbieGuideWalkStep.There:
                _walkPath2.gameObject.SetActive(true);
                _walkTarget3.gameObject.SetActive(true);
                _walkTarget3.gameObject.GetComponent<EffectController>().Play();
                _walkTarget3.gameObject.AddComponent<TutorialMoveToListener>().OnTiggerCurPlayerTank = arriveWalkTargetThree;
                break;
            case NewbieGuideWalkStep.AimTankTarget:
                _attackDistanceWalkPath.gameObject.SetActive(true);
                _attachDistanceWalkTarget.gameObject.SetActive(true);
                _attachDistanceWalkTarget.gameObject.GetComponent<EffectController>().Play();
                _attachDistanceWalkTarget.gameObject.AddComponent<TutorialMoveToListener>().OnTiggerCurPlayerTank = arriveAttackTankTargetPoint;
                break;
            case NewbieGuideWalkStep.FlankAttackTarget:
                _flankAttckWalkPath.gameObject.SetActive(true);
                _flankAttackWalkTarget.gameObject.SetActive(true);
                _flankAttackWalkTarget.gameObject.GetComponent<EffectController>().Play();
                _flankAttackWalkTarget.gameObject.AddComponent<TutorialMoveToListener>().OnTiggerCurPlayerTank = arriveFlankAttackTargetPoint;
                break;
            case NewbieGuideWalkStep.AnviableRun:
                break;
            case NewbieGuideWalkStep.FixedRun:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Arrival at the first arrow chains the walk into step There. Progress 0.24 sits between the
    /// aim step's 0.13 and the flank step's 0.64.
    /// </summary>
    void arriveWalkTargetOne()
    {
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.Hand.gameObject.SetActive(false);
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetProgressValue(0.24f);
        ShowWaikTarget(NewbieGuideWalkStep.There);
    }

    void arriveWalkTargetThree()
    {
        _walkPath2.gameObject.SetActive(false);
        StartCoroutine(ShowWancheng());
        // Clears _point so no stale aim target reacts after the walk step ends.
        _point = NewbieGuideAimPoint.None;
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep.End();
    }

    /// <summary>
    /// Hands the arrival to the current step, which must be an AttackDistanceGuide, rather than
    /// ending the step here.
    /// </summary>
    void arriveAttackTankTargetPoint()
    {
        _attackDistanceWalkPath.gameObject.SetActive(false);
        StartCoroutine(ShowWancheng());
        (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as AttackDistanceGuide).ArriveAttackTankTargetPoint();

    }

    void arriveFlankAttackTargetPoint()
    {
        // Arms Flank before FlankAim, so the next aim event runs FlankAttack in the Init callback.
        _point = NewbieGuideAimPoint.Flank;
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.SetProgressValue(0.64f);
        _flankAttckWalkPath.gameObject.SetActive(false);
        (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as AttackGuide).FlankAim();
    }
}
