/*
 * Drives the battle crosshair. Each throttled LateUpdate casts a ray along the player's turret.
 * When that ray strikes an aimable item, the hit is projected onto the battle HUD, the aim
 * container and dot ease toward it, and a check from the dot's screen point decides whether the
 * target is within fire range. When the turret ray finds nothing, nearby enemies are tried one at
 * a time as an automatic pre-aim target before the crosshair falls back to a point straight ahead.
 * Tank targets get a height correction from probes that find their far side and top. Init has to
 * run before any update because it resolves every widget the updates write to, and a click toggles
 * between the normal and medium-aim cameras.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// Publishes the latest aiming result to other code through CurrentAimedWorldPos,
/// CurrentAimedBattleItem, CurAimedAttackPart, IsCanAttack and the OnAimming callback, all
/// refreshed from LateUpdate.
/// </summary>
public class TankAimController : MonoBehaviour
{
    private Transform _windowNewAimContainer;
    private UIProgressBar _skillCDProgress;
    private UILabel _curAimedDistance;
    private UILabel _skillCDRemainTime;
    private UISprite _aimedCirleSprite;
    private UISprite _aimedDotSprite;
    private TweenScale _tweenCirle;
    /// <summary>
    /// Maximum fire range that decides IsCanAttack, set once in Init. It is compared with the
    /// distance from the medium-aim transform (with its height forced to 1) to the corrected hit
    /// point.
    /// </summary>
    private float _maxFireDinstance;
    /// <summary>
    /// Backing field for CurrentAimMode. Assign through the property so the cameras are switched as
    /// well.
    /// </summary>
    private AimMode _currentAimMode;
    /// <summary>
    /// Set true when the turret ray aims at a target and false on the fallback path.
    /// </summary>
    private bool _isTurretCanAimTarget;
    /// <summary>
    /// Last aimed point in battle-world space. onAimming stores the turret ray's aim point, and
    /// updateAttackable overwrites it with the dot's aim point only when that point is in range.
    /// </summary>
    private Vector3 _currentAimedWorldPos;
    /// <summary>
    /// 瞄准模式
    /// </summary>
    public AimMode CurrentAimMode
    {
        get { return _currentAimMode;}
        // Every assignment, even of the current value, reruns updateAimmingState and so re-enables
        // the matching camera.
        set
        {
            _currentAimMode = value;
            updateAimmingState();
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        // Each lookup below expects these exact child paths under the hub. The widgets cached here
        // are written by every later update, so Init has to run before the first LateUpdate that
        // finds the level controllable.
        _windowNewAimContainer = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.transform.FindChild("Aim");
        _windowNewAimContainer.gameObject.SetActive(true);
        _skillCDProgress = _windowNewAimContainer.transform.FindChild("SpriteAimFrameRight/ProgressBar").GetComponent<UIProgressBar>();
        // The cooldown bar starts full until updateReloadState reports a common skill with a
        // nonzero cooldown.
        _skillCDProgress.value = 1f;
        _curAimedDistance = _windowNewAimContainer.transform.FindChild("SpriteAimFrameLeft/LabelDistance").GetComponent<UILabel>();
        _skillCDRemainTime = _windowNewAimContainer.transform.FindChild("SpriteAimFrameRight/LabelTime").GetComponent<UILabel>();
        _aimedCirleSprite = _windowNewAimContainer.transform.FindChild("SpriteAimCirle").GetComponent<UISprite>();
        _aimedDotSprite = _windowNewAimContainer.transform.FindChild("SpriteAimDot").GetComponent<UISprite>();
        // Assigning through the property also switches the cameras to normal aim.
        CurrentAimMode = AimMode.NormalAim;

        // During the newbie guide or battle teaching, the range comes from the static tank
        // template's p_distance3. Otherwise it comes from the player's computed attributes for the
        // equipped tank.
        if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            _maxFireDinstance = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId).p_distance3;
        }
        else
        {
            _maxFireDinstance = GameSystem.Instance.PlayerInfo.TankAttributeDict[GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId].AttackDistance;
        }

        // The scale tween is added at runtime. Forward play shrinks the circle from scale 1 to 0.7
        // over 0.3 seconds, and reverse play grows it back.
        _tweenCirle = _aimedCirleSprite.gameObject.AddComponent<TweenScale>();
        _tweenCirle.from = new Vector3(1,1,1);
        _tweenCirle.to = new Vector3(0.7f, 0.7f, 0.7f);
        _tweenCirle.duration = 0.3f;
        _tweenCirle.style = UITweener.Style.Once;
        // Playing in reverse at start leaves the circle at full scale, which matches the
        // not-attackable state that IsCanAttack starts in.
        _tweenCirle.PlayReverse();
    }

    /// <summary>
    /// Click handler of the aim-mode button. It only acts while the player's fighter is alive.
    /// </summary>
    private void OnClick()
    {
        if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.IsLive)
        {
            Net.Model.t_player_tank_templete curEquipTank = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
            // The required aim level is looked up by the equipped tank's id in the aim requirement
            // table.
            int needAimLevel = GameSystem.Instance.ResourseManager.BaseData.t_aim_need_system_level_templete_List.Find(p => p.tank_id == curEquipTank.id).need_aim_level;
            List<TankPartModel> partTankModel = GameSystem.Instance.PlayerInfo.TankPartList[curEquipTank.id];
            // The learned level is the level of the equipped tank's part whose type entry has
            // detail_position 3. List.Find returns the first such part.
            int curLearnAimLevel = partTankModel.Find(p => GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(k => k.detail_type_id == p.PartTemplate.tank_part_type_id).detail_position == 3).PartTemplate.level;
            // Example: need_aim_level 2 with that part at level 3 allows the toggle. With the part
            // at level 1, the Message66 text formatted with 2 is shown for 2 seconds instead.
            if (curLearnAimLevel >= needAimLevel)
            {
                if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
                {
                    // Toggles between NormalAim and MediumAim. None stays None, so a click cannot
                    // leave that mode.
                    switch (CurrentAimMode)
                    {
                        case AimMode.None:
                            break;
                        case AimMode.NormalAim:
                            CurrentAimMode = AimMode.MediumAim;
                            // The button's idle sprite is swapped to show which mode is now
                            // active.
                            this.gameObject.GetComponent<UIButton>().normalSprite = "BattleIcon2";
                            break;
                        case AimMode.MediumAim:
                            CurrentAimMode = AimMode.NormalAim;
                            this.gameObject.GetComponent<UIButton>().normalSprite = "BattleIcon1";
                            break;
                        default:
                            break;
                    }
                }
            }
            else
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.ShowMessageController.ShowMessage1(string.Format("Message66".Translate(), needAimLevel), 2f);
            }
        }
    }

    /// <summary>
    /// Turns off both the normal battle camera and the medium-aim camera, then turns on only the
    /// one belonging to CurrentAimMode; None leaves both off. Nothing happens when there is no
    /// current player controller.
    /// </summary>
    void updateAimmingState()
    {
        if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController != null)
        {
            // The move controller re-analyses its input here, before the camera change.
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.AnalyzUserInput();
            GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.camera.enabled = false;
            GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.MediumAimCamera.gameObject.SetActive(false);
            switch (CurrentAimMode)
            {
                case AimMode.None:
                    break;
                case AimMode.NormalAim:
                    GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.camera.enabled = true;
                    break;
                case AimMode.MediumAim:
                    GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.MediumAimCamera.gameObject.SetActive(true);
                    // Entering medium aim also hands the current player's effect pool back through
                    // the player controller.
                    GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.GiveBackCurrentPlayerEffectPool();
                    break;
                default:
                    break;
            }
        }
    }
    
    /// <summary>
    /// Fallback used when no target is aimed. It clears the aiming flag and places the crosshair
    /// where a point 50 units in front of the turret appears on the HUD. After this, OnAimming only
    /// fires if the dot's screen point still yields an in-range target.
    /// </summary>
    void onUnAimming()
    {
        _isAimming = false;
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            _isTurretCanAimTarget = false;
            // TransformPoint turns 50 units along the turret's local forward axis into a world
            // position.
            Vector3 posFarSphere = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(Vector3.forward * 50);
            Vector3 screenPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.GetCurrentBattleCam().WorldToScreenPoint(posFarSphere);
            // Battle-camera screen coordinates are reused as HUD-camera screen coordinates to get
            // a HUD world position. The screen depth carried in z decides the sign tested next.
            Vector3 worldPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.ScreenToWorldPoint(screenPos);
            // A positive z after conversion counts as in front. updateAimmingUI hides the dot
            // otherwise.
            bool isAimInFront = worldPos.z > 0;
            // In JiaShiMode the crosshair is kept on the vertical center line by zeroing x. In
            // other modes y is pinned to the HUD camera's y.
            if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode == TankControlMode.JiaShiMode)
            {
                worldPos.x = 0;
            }
            else
            {
                worldPos.y = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.transform.position.y;
            }
            // z is flattened onto the HUD plane only after the in-front test has read it.
            worldPos.z = 0;
            updateAimmingUI(worldPos, isAimInFront);
        }
    }

    public Vector3 CurrentAimedWorldPos
    {
        get { return _currentAimedWorldPos; }
    }

    /// <summary>
    /// Backing field of IsCanAttack. It starts false, so the first in-range result triggers a UI
    /// change.
    /// </summary>
    private bool _isCanAttack = false;
    /// <summary>
    /// Receives the dot's HUD world position each time updateAimmingUI runs while a target is
    /// attackable or the turret ray is on a target.
    /// </summary>
    public System.Action<Vector3> OnAimming;

    /// <summary>
    /// Other code reads this to know whether the crosshair rests on an in-range target.
    /// </summary>
    public bool IsCanAttack { get { return _isCanAttack;}
        private set
        {
            // True only when the value actually changes, so sprites and the tween update once per
            // transition instead of restarting every tick.
            var preIsAttackVal = _isCanAttack != value;
            _isCanAttack = value;
            if (preIsAttackVal)
            {
                updateAimedUI();
            }
        }
    }

    /// <summary>
    /// Picks the red crosshair sprites while attackable and the normal ones otherwise, then shrinks
    /// or grows the circle to match.
    /// </summary>
    private void updateAimedUI()
    {
        var aimedCirleSpriteName = IsCanAttack ? "AimCirleRed" : "AimCirle";
        string aimedDotSpriteName = IsCanAttack ? "AimDotRed" : "AimDot";
        _aimedCirleSprite.spriteName = aimedCirleSpriteName;
        _aimedDotSprite.spriteName = aimedDotSpriteName;
        changeAimedCirleScale(IsCanAttack);
    }

    /// <summary>
    /// Forward play shrinks the circle to 0.7 scale to mark an attackable target. Reverse play
    /// restores scale 1.
    /// </summary>
    private void changeAimedCirleScale(bool isCanAttack)
    {
        if (isCanAttack)
        {
            _tweenCirle.PlayForward();
        }
        else
        {
            _tweenCirle.PlayReverse();
        }
    }

    /// <summary>
    /// Last in-front state applied to the dot, so SetActive is only called when the state flips.
    /// </summary>
    private bool _isAimInFront = true;

    /// <summary>
    /// Called with the turret ray's aim point on an aimable item. It marks aiming active, stores
    /// the point, and moves the crosshair toward its projection on the HUD.
    /// </summary>
    private void onAimming(Vector3 hitPos)
    {
        _isAimming = true;
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            _isTurretCanAimTarget = true;
            _currentAimedWorldPos = hitPos;
            // Uses the same battle-to-HUD projection as the fallback path, but does not pin y
            // outside JiaShiMode, so the crosshair can follow the target on both axes.
            var targetAimPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.GetCurrentBattleCam().WorldToScreenPoint(hitPos);
            Vector3 worldPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.ScreenToWorldPoint(targetAimPos);
            bool isAimInFront = worldPos.z > 0;
            if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode == TankControlMode.JiaShiMode)
            {
                worldPos.x = 0;
            }
            worldPos.z = 0;
            updateAimmingUI(worldPos, isAimInFront);
        }
    }

    /// <summary>
    /// Editor gizmo of the last tank probe. It draws the line from the front hit to the far-side
    /// hit, a vertical line from the front hit's height up to the top point, and a unit sphere at
    /// the far-side ray's origin. lateUpdateTankAimInfo zeroes the three line points each tick
    /// before the probes set them.
    /// </summary>
    void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(_posAimStart, _posAimEnd);
        var centerTop = _posAimCenterTop;
        centerTop.y = _posAimStart.y;
        Gizmos.DrawLine(centerTop, _posAimCenterTop);
        Gizmos.DrawSphere(_inversePoint, 1);
    }

    /// <summary>
    /// Distance in world units shown by the distance label. A value of 0 means the first solid hit
    /// was not a BattleItem, and the label is cleared.
    /// </summary>
    private float _curAimDis;

    /// <summary>
    /// Gizmo endpoints, written only by the tank probes.
    /// </summary>
    private Vector3 _posAimStart;
    private Vector3 _posAimEnd;
    private Vector3 _posAimCenterTop;
    /// <summary>
    /// Origin of the far-side ray: a point 20 units beyond the front hit along the turret's forward
    /// direction.
    /// </summary>
    private Vector3 _inversePoint;

    /// <summary>
    /// True after onAimming and false after onUnAimming. Pre-aim targets found by
    /// searchCanAimedTarget leave it unchanged.
    /// </summary>
    bool _isAimming = false;
    /// <summary>
    /// Eases the HUD elements toward targetAimPos. The container moves only along y, while the dot
    /// and circle move freely at twice the container's rate. updateAttackable then re-raycasts from
    /// the dot's final screen point, so IsCanAttack reflects where the crosshair actually is rather
    /// than where it is heading.
    /// </summary>
    void updateAimmingUI(Vector3 targetAimPos, bool isAimInFront)
    {
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            if (isAimInFront != _isAimInFront)
            {
                _isAimInFront = isAimInFront;
                _aimedDotSprite.gameObject.SetActive(isAimInFront);
            }
            Vector3 containerUiPos = _windowNewAimContainer.position;
            // The step length is proportional to the remaining gap: speed = (Screen.height / 0.2)
            // * (gap / Screen.height) * deltaTime, which reduces to 5 * gap * deltaTime whatever
            // the screen size.
            float checkDis = Vector3.Distance(targetAimPos, containerUiPos);
            float dis = checkDis / Screen.height;
            var speed = (Screen.height / 0.2f) * dis * Time.deltaTime;
            // Example: a 100-unit gap with deltaTime 0.02 gives a 10-unit step for the container
            // and a 20-unit step for the dot. Each call closes a fixed fraction of the gap, so the
            // motion slows as it nears the target.
            var newContainerPos = Vector3.MoveTowards(containerUiPos, targetAimPos, speed);
            // Zeroing x and z keeps the container on the vertical center line.
            newContainerPos.x = 0;
            newContainerPos.z = 0;

            var dotSpriteUiPos = _aimedDotSprite.transform.position;
            checkDis = Vector3.Distance(targetAimPos, dotSpriteUiPos);
            dis = checkDis / Screen.height;
            speed = (Screen.height / 0.2f) * dis * Time.deltaTime;
            var newDotSpritePos = Vector3.MoveTowards(_aimedDotSprite.transform.position, targetAimPos, speed * 2);

            // Divides out the hub's x scale to get unscaled HUD units. For example, a scale of 0.5
            // gives a factor of 2.
            float sceneLocalscale = 1 / GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.transform.localScale.x;

            if (Mathf.Abs(targetAimPos.x) * sceneLocalscale < 100)
            {
                newDotSpritePos = Vector3.MoveTowards(_aimedDotSprite.transform.position, targetAimPos, speed * 2);
            }
            _windowNewAimContainer.position = newContainerPos;
            _aimedDotSprite.transform.position = newDotSpritePos;
            // The circle is placed on the dot, so both share one position.
            _aimedCirleSprite.transform.position = newDotSpritePos;
            // The dot is turned back into a screen point with the HUD camera. updateAttackable
            // then treats it as a battle-camera screen point.
            var uiPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.WorldToScreenPoint(newDotSpritePos);
            this.updateAttackable(uiPos);
            // Subscribers are called when the crosshair is on an in-range target or when the
            // turret ray itself found a target.
            if (_isCanAttack || _isAimming)
            {
                if (OnAimming != null)
                {
                    OnAimming(newDotSpritePos);
                }
            }
        }
    }

    /// <summary>
    /// Checks whether a screen point, cast through the battle camera, lands on a tank part that the
    /// far-side and top probes confirm and that lies within _maxFireDinstance. Aimable items that
    /// are not tank parts, and probes that fail, give false. Apart from _inversePoint it writes no
    /// crosshair state.
    /// </summary>
    private bool checkEnableAttackTank(Vector3 worldPos)
    {
        var canAttack = false;
        var curDist = 0.0f;

        // The parameter is a screen position despite its name, since ScreenPointToRay consumes it.
        var ray = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.GetCurrentBattleCam().ScreenPointToRay(worldPos);
        var hitPos = Vector3.zero;
        // Range is measured from the medium-aim transform with its height forced to 1.
        var startPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformMediumAimPostion.position;
        startPos.y = 1f;

        // All hits along the ray are gathered and ordered by distance, so the nearest relevant
        // collider is examined first.
        RaycastHit[] hits = Physics.RaycastAll(ray);
        hits.SortByCustom(( x, y) => x.distance.CompareTo( y.distance));
        bool isHitted = false;
        // The loop ends at the first solid collider not on layer 23. It continues past triggers,
        // past non-aimable parts of the player's own tank, and past non-BattleItem colliders that
        // carry FreezeTankRigidbodyController.
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            if (hit.collider)
            {
                if (hit.collider.isTrigger)
                {
                    continue;
                }
                if (hit.collider.gameObject.layer == 23)
                {
                    continue;
                }
                else
                {
                    hitPos = hit.point;
                    var battleItem = hit.collider.GetComponent<BattleItem>();
                    if (battleItem)
                    {
                        if (battleItem.IsAimAble())
                        {
                            if (battleItem is AttackPartInfo)
                            {
                                AttackPartInfo part = battleItem as AttackPartInfo;
                                UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                // Probe step one: start 20 units past the front hit along the
                                // turret's forward direction and cast back toward the hit for 25
                                // units (20 plus a 5-unit margin). The cast is limited to layer
                                // mask 8192 and finds the target's far surface.
                                var invertDir = hitPos + GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.rotation * Vector3.forward * 20;
                                _inversePoint = invertDir;
                                RaycastHit[] sideHits = Physics.RaycastAll(invertDir, hitPos - invertDir,
                                    Vector3.Distance(hitPos, invertDir) + 5, 8192);
                                // This comparer's parameters are named in reverse, so it compares
                                // the second hit's distance with the first's, the opposite of the
                                // other sorts here.
                                sideHits.SortByCustom((y, x) =>
                                    x.distance.CompareTo(y.distance));
                                for (int j = 0; j < sideHits.Length; j++)
                                {
                                    RaycastHit sideHit = sideHits[j];
                                    if (sideHit.collider)
                                    {
                                        if (sideHit.collider.gameObject.layer == 23)
                                        {
                                            continue;
                                        }
                                        BattleItem sideItem = sideHit.collider.GetComponent<BattleItem>();

                                        if (sideItem && sideItem is AttackPartInfo)
                                        {
                                            var sidePart = sideItem as AttackPartInfo;
                                            UserBattleBaseInfo sideUserBattleInfo = sidePart.UserBattleBaseInfo;
                                            // Only a far-side hit on the same user as the front
                                            // hit goes on to the top probe.
                                            if (sideUserBattleInfo == battleInfo)
                                            {
                                                // Probe step two: from 50 units above the midpoint
                                                // of the front and far hits, cast down 70 units
                                                // (reaching 20 below the midpoint) with the same
                                                // layer mask to find the target's top.
                                                var dirVector = (hitPos + sideHit.point) / 2;
                                                var randomPos = dirVector + Vector3.up * 50;
                                                RaycastHit[] randomHits = Physics.RaycastAll(randomPos, Vector3.down, 70, 8192);
                                                randomHits.SortByCustom(( x, y) => x.distance.CompareTo(y.distance));
                                                for (int k = 0; k < randomHits.Length; k++)
                                                {
                                                    RaycastHit randomHit = randomHits[k];
                                                    if (randomHit.collider)
                                                    {
                                                        BattleItem randomitem = randomHit.collider.GetComponent<BattleItem>();

                                                        if (randomitem && randomitem is AttackPartInfo)
                                                        {
                                                            var rdPart = randomitem as AttackPartInfo;
                                                            UserBattleBaseInfo randomBattleInfo = rdPart.UserBattleBaseInfo;
                                                            if (randomBattleInfo == battleInfo)
                                                            {
                                                                var randomPoint = randomHit.point;
                                                                // The aim height is halfway between y = 1 and the
                                                                // top surface. A top at y = 3 gives 1 + |3 - 1| / 2
                                                                // = 2, and a top at y = -1 also gives 2 because of
                                                                // the absolute value.
                                                                var defY = 1 + Mathf.Abs(randomPoint.y - 1) / 2;
                                                                hitPos.y = defY;
                                                                isHitted = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // When both probes succeed, the outer loop ends with isHitted set.
                                if (isHitted)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            // A non-aimable part of the player's own tank is passed over so the
                            // ray can reach what lies behind it.
                            if (battleItem is AttackPartInfo)
                            {
                                AttackPartInfo part = battleItem as AttackPartInfo;
                                UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                if (battleInfo is CurrentPlayerBattleController)
                                {
                                    continue;
                                }
                            }
                            curDist = Vector3.Distance(startPos, hitPos);
                        }
                    }
                    else
                    {
                        curDist = 0;
                        if (hit.collider.GetComponent<FreezeTankRigidbodyController>())
                        {
                            continue;
                        }
                    }
                    // Any other solid hit ends the search. Without a completed probe the result
                    // stays false.
                    break;
                }
            }
        }
        // Example: a confirmed hit 48 units from the start with a 50-unit range returns true. At
        // 52 units it returns false.
        if (isHitted)
        {
            curDist = Vector3.Distance(startPos, hitPos);
            if (curDist <= _maxFireDinstance)
            {
                canAttack = true;
            }
        }
        return canAttack;
    }

    /// <summary>
    /// Drag-aim state. _lastAimTime is stamped whenever the turret ray finds a target, and
    /// _curDragAimPos holds the last point accepted by isCanDragAim.
    /// </summary>
    Vector3 _lastAimPos;
    Vector3 _curDragAimPos;
    DateTime _lastAimTime;
    bool _isDragAimming;

    /// <summary>
    /// Part mode published through CurAimedAttackPart. It is set from the turret ray's result, or
    /// reset to None when nothing can be aimed.
    /// </summary>
    AttackPartMode _attackPart;

    /// <summary>
    /// Either the owning user of a tank part or a scene item. It keeps its last value when no
    /// aimable item is hit.
    /// </summary>
    BattleItem _currentAimedBattleItem;

    /// <summary>
    /// Re-raycasts through the crosshair dot's screen point and sets IsCanAttack to whether it
    /// rests on an aimable item within fire range. Tank parts go through the same far-side and top
    /// probes as checkEnableAttackTank and also record the gizmo points. Scene items are aimed at
    /// their collider's vertical center.
    /// </summary>
    private void updateAttackable(Vector3 uiPos)
    {
        var ray = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.GetCurrentBattleCam().ScreenPointToRay(uiPos);
        var hitPos = Vector3.zero;
        var startPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformMediumAimPostion.position;
        startPos.y = 1f;

        RaycastHit[] hits = Physics.RaycastAll(ray);
        hits.SortByCustom(( x, y) => x.distance.CompareTo( y.distance));
        bool isAttackable = false;
        bool isInRange = false;
        // Ends as the AttackPartMode of the last tank part examined, which may be a far-side or
        // top hit rather than the front hit.
        AttackPartMode attPartMode = AttackPartMode.None;
        for (int i = 0; i < hits.Length; i++)
        {
            RaycastHit hit = hits[i];
            if (hit.collider)
            {
                if (hit.collider.isTrigger)
                {
                    continue;
                }
                if (hit.collider.gameObject.layer == 23)
                {
                    continue;
                }
                else
                {
                    hitPos = hit.point;
                    var battleItem = hit.collider.GetComponent<BattleItem>();
                    if (battleItem)
                    {
                        if (battleItem.IsAimAble())
                        {
                            // Any aimable item counts as a target here, including scene items and
                            // tank parts whose probes fail. The probes only adjust the aim height.
                            isAttackable = true;
                            if (battleItem is AttackPartInfo)
                            {
                                AttackPartInfo part = battleItem as AttackPartInfo;
                                UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                attPartMode = part.AttackPartMode;
                                _currentAimedBattleItem = battleInfo;
                                var invertDir = hitPos + GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.rotation * Vector3.forward * 20;
                                _inversePoint = invertDir;
                                RaycastHit[] sideHits = Physics.RaycastAll(invertDir, hitPos - invertDir,
                                    Vector3.Distance(hitPos, invertDir) + 5, 8192);
                                sideHits.SortByCustom(( y, x) =>
                                    x.distance.CompareTo( y.distance));
                                _posAimStart = hitPos;
                                bool isSideHitted = false;
                                for (int j = 0; j < sideHits.Length; j++)
                                {
                                    RaycastHit sideHit = sideHits[j];
                                    if (sideHit.collider)
                                    {
                                        if (sideHit.collider.gameObject.layer == 23)
                                        {
                                            continue;
                                        }
                                        BattleItem sideItem = sideHit.collider.GetComponent<BattleItem>();

                                        if (sideItem && sideItem is AttackPartInfo)
                                        {
                                            var sidePart = sideItem as AttackPartInfo;
                                            UserBattleBaseInfo sideUserBattleInfo = sidePart.UserBattleBaseInfo;
                                            attPartMode = sidePart.AttackPartMode;
                                            if (sideUserBattleInfo == battleInfo)
                                            {
                                                _posAimEnd = sideHit.point;
                                                var dirVector = (hitPos + sideHit.point) / 2;
                                                var randomPos = dirVector + Vector3.up * 50;
                                                RaycastHit[] randomHits = Physics.RaycastAll(randomPos, Vector3.down, 70, 8192);
                                                randomHits.SortByCustom(( x, y) => x.distance.CompareTo(y.distance));
                                                for (int k = 0; k < randomHits.Length; k++)
                                                {
                                                    RaycastHit randomHit = randomHits[k];
                                                    if (randomHit.collider)
                                                    {
                                                        BattleItem randomitem = randomHit.collider.GetComponent<BattleItem>();

                                                        if (randomitem && randomitem is AttackPartInfo)
                                                        {
                                                            var rdPart = randomitem as AttackPartInfo;
                                                            UserBattleBaseInfo randomBattleInfo = rdPart.UserBattleBaseInfo;
                                                            attPartMode = rdPart.AttackPartMode;
                                                            if (randomBattleInfo == battleInfo)
                                                            {
                                                                var randomPoint = randomHit.point;
                                                                var defY = 1 + Mathf.Abs(randomPoint.y - 1) / 2;
                                                                hitPos.y = defY;
                                                                // Top point for the gizmo: the probe origin's x and
                                                                // z at the height of the top hit.
                                                                _posAimCenterTop = randomPos;
                                                                _posAimCenterTop.y = randomPoint.y;
                                                                isSideHitted = true;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                if (isSideHitted)
                                {
                                    break;
                                }
                            }
                            else if (battleItem is SceneItemBase)
                            {
                                hitPos.y = battleItem.collider.bounds.center.y;
                                _currentAimedBattleItem = battleItem;
                            }
                        }
                        else
                        {
                            if (battleItem is AttackPartInfo)
                            {
                                AttackPartInfo part = battleItem as AttackPartInfo;
                                UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                if (battleInfo is CurrentPlayerBattleController)
                                {
                                    continue;
                                }
                            }
                            // A non-aimable BattleItem still sets the displayed distance, so the
                            // label shows how far away the obstacle is.
                            _curAimDis = Vector3.Distance(startPos, hitPos);
                        }
                    }
                    else
                    {
                        // A solid hit that is not a BattleItem clears the distance, which empties
                        // the label.
                        _curAimDis = 0;
                        if (hit.collider.GetComponent<FreezeTankRigidbodyController>())
                        {
                            continue;
                        }
                    }
                    break;
                }
            }
        }
        // Distance and part mode are committed only for an aimable target. The aimed position is
        // updated only if the target is also within range.
        if (isAttackable)
        {
            _curAimDis = Vector3.Distance(startPos, hitPos);
            _attackPart = attPartMode;
            if (_curAimDis <= _maxFireDinstance)
            {
                _currentAimedWorldPos = hitPos;
                isInRange = true;
            }
        }
        // Assigned through the property so the crosshair sprites change only when the attackable
        // state flips.
        IsCanAttack = isInRange;
    }

    /// <summary>
    /// Time.time of the last aiming update.
    /// </summary>
    private float _lastLateUpdateTime = 0;
    
    /// <summary>
    /// Minimum number of seconds between aiming updates.
    /// </summary>
    private float _lateUpdateInterval = 0.04f;
    public BattleItem CurrentAimedBattleItem { get { return this._currentAimedBattleItem; } }
    /// <summary>
    /// Throttles aiming to at most one update per 0.04 seconds, about 25 per second. Because the
    /// test is strictly greater than the interval, frames 0.016 seconds apart run it roughly every
    /// third frame.
    /// </summary>
    void LateUpdate()
    {
        if (Time.time - _lastLateUpdateTime > _lateUpdateInterval)
        {
            _lastLateUpdateTime = Time.time;
            lateUpdateTankAimInfo();
        }
    }

    /// <summary>
    /// UserID of the last enemy confirmed by the turret ray's top probe or by pre-aim.
    /// searchCanAimedTarget tries this user first, and 0 means none.
    /// </summary>
    private long _curPreAimUserID = 0;
    public AttackPartMode CurAimedAttackPart { get { return _attackPart; } }
    /// <summary>
    /// One aiming tick. It clears the gizmo points and casts from the medium-aim transform, at
    /// height 1, along the turret's forward direction. The result goes to onAimming, the pre-aim
    /// search or onUnAimming, and the reload and distance labels are refreshed afterward on every
    /// path.
    /// </summary>
    void lateUpdateTankAimInfo()
    {
        _posAimStart = Vector3.zero;
        _posAimCenterTop = Vector3.zero;
        _posAimEnd = Vector3.zero;
        AttackPartMode att_part = AttackPartMode.None;
        if (GameSystem.Instance.CurGameLevelInfo.IsControllable)
        {
            var isAttackableTarget = false;
            if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController != null)
            {
                var hitPos = Vector3.zero;
                var startPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TransformMediumAimPostion.position;
                startPos.y = 1f;
                var startDir = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.forward;

                // An unlimited-length ray with no layer mask, sorted nearest first. It follows the
                // same skip and stop rules as updateAttackable.
                RaycastHit[] hits = Physics.RaycastAll(startPos, startDir);
                hits.SortByCustom(( x, y) => x.distance.CompareTo( y.distance));

                for (int i = 0; i < hits.Length; i++)
                {
                    RaycastHit hit = hits[i];
                    if (hit.collider)
                    {
                        if (hit.collider.isTrigger)
                        {
                            continue;
                        }
                        if (hit.collider.gameObject.layer == 23)
                        {
                            continue;
                        }
                        else
                        {
                            hitPos = hit.point;
                            var battleItem = hit.collider.GetComponent<BattleItem>();
                            if (battleItem)
                            {
                                if (battleItem.IsAimAble())
                                {
                                    isAttackableTarget = true;
                                    if (battleItem is AttackPartInfo)
                                    {
                                        AttackPartInfo part = battleItem as AttackPartInfo;
                                        UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                        att_part = part.AttackPartMode;
                                        _currentAimedBattleItem = battleInfo;
                                        var invertDir = hitPos + GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.rotation * Vector3.forward * 20;
                                        _inversePoint = invertDir;
                                        RaycastHit[] sideHits = Physics.RaycastAll(invertDir, hitPos - invertDir, 
                                            Vector3.Distance(hitPos, invertDir) + 5, 8192);
                                        sideHits.SortByCustom(( y, x) =>
                                            x.distance.CompareTo( y.distance));
                                        _posAimStart = hitPos;
                                        bool isSideHitted = false;
                                        for (int j = 0; j < sideHits.Length; j++)
                                        {
                                            RaycastHit sideHit = sideHits[j];
                                            if (sideHit.collider)
                                            {
                                                if (sideHit.collider.gameObject.layer == 23)
                                                {
                                                    continue;
                                                }
                                                BattleItem sideItem = sideHit.collider.GetComponent<BattleItem>();

                                                if (sideItem && sideItem is AttackPartInfo)
                                                {
                                                    var sidePart = sideItem as AttackPartInfo;
                                                    UserBattleBaseInfo sideUserBattleInfo = sidePart.UserBattleBaseInfo;
                                                    att_part = sidePart.AttackPartMode;
                                                    if (sideUserBattleInfo == battleInfo)
                                                    {
                                                        _posAimEnd = sideHit.point;
                                                        var dirVector = (hitPos + sideHit.point) / 2;
                                                        var randomPos = dirVector + Vector3.up * 50;
                                                        RaycastHit[] randomHits = Physics.RaycastAll(randomPos, Vector3.down, 70, 8192);
                                                        randomHits.SortByCustom(( x, y) => x.distance.CompareTo(y.distance));
                                                        for (int k = 0; k < randomHits.Length; k++)
                                                        {
                                                            RaycastHit randomHit = randomHits[k];
                                                            if (randomHit.collider)
                                                            {
                                                                BattleItem randomitem = randomHit.collider.GetComponent<BattleItem>();

                                                                if (randomitem && randomitem is AttackPartInfo)
                                                                {
                                                                    var rdPart = randomitem as AttackPartInfo;
                                                                    UserBattleBaseInfo randomBattleInfo = rdPart.UserBattleBaseInfo;
                                                                    att_part = rdPart.AttackPartMode;
                                                                    if (randomBattleInfo == battleInfo)
                                                                    {
                                                                        var randomPoint = randomHit.point;
                                                                        var defY = 1 + Mathf.Abs(randomPoint.y - 1) / 2;
                                                                        hitPos.y = defY;
                                                                        _posAimCenterTop = randomPos;
                                                                        _posAimCenterTop.y = randomPoint.y;
                                                                        isSideHitted = true;
                                                                        // Remembers this enemy so a later pre-aim search
                                                                        // prefers it.
                                                                        _curPreAimUserID = randomBattleInfo.UserID;
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        if (isSideHitted)
                                        {
                                            break;
                                        }
                                    }
                                    else if (battleItem is SceneItemBase)
                                    {
                                        hitPos.y = battleItem.collider.bounds.center.y;
                                        _currentAimedBattleItem = battleItem;
                                    }
                                }
                                else
                                {
                                    if (battleItem is AttackPartInfo)
                                    {
                                        AttackPartInfo part = battleItem as AttackPartInfo;
                                        UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                        if (battleInfo is CurrentPlayerBattleController)
                                        {
                                            continue;
                                        }
                                    }
                                    _curAimDis = Vector3.Distance(startPos, hitPos);
                                }
                            }
                            else
                            {
                                this._curAimDis = 0;
                                if (hit.collider.GetComponent<FreezeTankRigidbodyController>())
                                {
                                    continue;
                                }
                            }
                            break;
                        }
                    }
                }
                // An aimable turret hit stamps the time and position, clears drag aiming and
                // commits the part mode before onAimming moves the crosshair.
                if (isAttackableTarget)
                {
                    _curAimDis = Vector3.Distance(startPos, hitPos);
                    _lastAimPos = hitPos;
                    _lastAimTime = System.DateTime.Now;
                    _isDragAimming = false;
                    _attackPart = att_part;
                    onAimming(hitPos); 
                }
                else
                {
                    // With no aimable item on the turret line, an enemy that passes
                    // checkPlayerEnablePreAim is aimed at instead. Only when none qualifies does
                    // the crosshair fall back to straight ahead and the part mode reset to None.
                    bool isGood = searchCanAimedTarget();
                    if (!isGood)
                    {
                        onUnAimming();
                        _attackPart = AttackPartMode.None;
                    }
                }
                // Recorded on each controllable tick that has a current player controller.
                _lastTankActionMode = GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.TankActionMode;
            }
        }
        else
        {
            // While the level is not controllable, the aiming flag is cleared and onUnAimming
            // moves nothing.
            onUnAimming();
        }
        // Runs even when not controllable, keeping the cooldown and distance labels current.
        updateReloadState();
    }

    /// <summary>
    /// Auto pre-aim. It asks the battle controller for the users returned with arguments 20 and the
    /// player's prop attack distance. It tries the remembered user first, then each user in list
    /// order, and stops at the first one checkPlayerEnablePreAim accepts. An empty list forgets the
    /// remembered user; a non-empty list where nobody qualifies keeps it.
    /// </summary>
    bool searchCanAimedTarget()
    {
        var canAIm = false;

        var userInRange = GameSystem.Instance.CurGameLevelInfo.BattleController.GetCurPlayerForwardUserList(20, GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.AttackDistance);

        if (userInRange.Count > 0)
        {
            if (_curPreAimUserID != 0)
            {
                var player = userInRange.Find(p => p.UserID == _curPreAimUserID);
                if (player != null)
                {
                    canAIm = checkPlayerEnablePreAim(player);
                }
            }
            // Falls through to the full scan when the remembered user is missing from the list or
            // fails the check. That user may then be checked a second time.
            if (!canAIm)
            {
                for (int i = 0; i < userInRange.Count; i++)
                {
                    var user = userInRange[i];
                    canAIm = this.checkPlayerEnablePreAim(user);
                    if (canAIm)
                    {
                        break;
                    }
                }
            }
        }
        else
        {
            _curPreAimUserID = 0;
        }
        
        return canAIm;
    }

    /// <summary>
    /// Accepts a user when two tests pass. The ground point of its tank, raised to y = 1, must
    /// project onto the HUD within 100 unscaled units of the center line. A raycast through that
    /// screen point must also pass checkEnableAttackTank. On success the user is remembered and the
    /// crosshair moves toward it as an in-front target.
    /// </summary>
    bool checkPlayerEnablePreAim(UserBattleBaseInfo player)
    {
        bool isGood = false;
        var tarWorldPos = player.TransformPlayerTankBottom.position;
        tarWorldPos.y = 1;
        var targetAimPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.GetCurrentBattleCam().WorldToScreenPoint(tarWorldPos);
        Vector3 worldPos = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.ScreenToWorldPoint(targetAimPos);
        // z is flattened before the x test, and no in-front check is made here.
        worldPos.z = 0;
        float sceneLocalscale = 1 / GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.transform.localScale.x;

        // Example: with a hub x scale of 0.5 the factor is 2, so a HUD x of 40 gives 80 and
        // passes, while 60 gives 120 and fails.
        if (Mathf.Abs(worldPos.x) * sceneLocalscale < 100 && checkEnableAttackTank(targetAimPos))
        {
            _curPreAimUserID = player.UserID;
            updateAimmingUI(worldPos, true);
            isGood = true;
        }
        return isGood;
    }

    /// <summary>
    /// Tests whether a drag from firePos toward dragAimPos hits an aimable item. Along with the
    /// comparison of _lastAimTime to the current time, the drag must span at least _minDragAimDis
    /// and stay within _maxDragAimAngle of the turret's forward direction. On success the accepted
    /// point is stored in _curDragAimPos.
    /// </summary>
    bool isCanDragAim(Vector3 firePos, Vector3 dragAimPos)
    {
        bool canAttack = false;
        var hitPos = Vector3.zero;
        var dist = Vector3.Distance(firePos, dragAimPos);

        if ((_lastAimTime - System.DateTime.Now).TotalMilliseconds <= 1000 && (dist >= _minDragAimDis))
        {
            var turretForwardDir = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.forward;
            // Example: turret forward (0, 0, 1) and drag direction (0.05, 0, 1) differ by about
            // 2.9 degrees, which is under the 5-degree limit.
            var angle = Vector3.Angle(turretForwardDir, dragAimPos - firePos);
            if (angle < _maxDragAimAngle)
            {
                var ray = new Ray(firePos, dragAimPos - firePos);
                RaycastHit[] hits = Physics.RaycastAll(ray);


                // Unlike the other raycasts, layer 23 is not skipped here. The first non-trigger
                // hit decides, except that non-BattleItem colliders with
                // FreezeTankRigidbodyController are passed over.
                var sortList = hits.SortByCustom(( x, y) => x.distance.CompareTo( y.distance)).ToList();
                for (int i = 0; i < sortList.Count; i++)
                {
                    RaycastHit hit = sortList[i];
                    if (hit.collider)
                    {
                        if (hit.collider.isTrigger)
                        {
                            continue;
                        }
                        hitPos = hit.point;
                        var battleItem = hit.collider.GetComponent<BattleItem>();
                        if (battleItem)
                        {
                            if (battleItem.IsAimAble())
                            {
                                canAttack = true;
                                if (battleItem is AttackPartInfo)
                                {
                                    AttackPartInfo part = battleItem as AttackPartInfo;
                                    UserBattleBaseInfo battleInfo = part.UserBattleBaseInfo;
                                    // A tank part is aimed at the vertical center of its owner's
                                    // player container collider rather than the part's own
                                    // collider.
                                    hitPos.y = battleInfo.PlayerContainer.collider.bounds.center.y;
                                }
                                else if (battleItem is SceneItemBase)
                                {
                                    hitPos.y = battleItem.collider.bounds.center.y;
                                }
                            }
                        }
                        else
                        {
                            if (hit.collider.GetComponent<FreezeTankRigidbodyController>())
                            {
                                continue;
                            }
                        }
                        break;
                    }
                }

            }
        }
        // A failed test leaves _curDragAimPos at its previous value.
        if (canAttack)
        {
            _curDragAimPos = hitPos;
        }

        return canAttack;
    }
    /// <summary>
    /// Refreshes the HUD labels: the cooldown of the first skill flagged as common, and the aimed
    /// distance coloured by whether a target can be attacked.
    /// </summary>
    private void updateReloadState()
    {
        if (GameSystem.Instance.CurGameLevelInfo.BattleController != null && GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController != null)
        {
            var skill = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.UserSkillList.Find(p =>p.IsCommonSkill);
            // A required cooldown of zero skips this step, which avoids dividing by zero and
            // leaves the bar at its last value.
            if (skill != null && skill.CurNeedCDTimeMillisecconds != 0)
            {
                // Fraction of the cooldown already elapsed: 1 means ready and 0 means just
                // started.
                var proscess = 1 - skill.CurRemainCDMillisecconds / skill.CurNeedCDTimeMillisecconds;
                _skillCDProgress.value = proscess;
                // Remaining time in seconds to one decimal, so 1500 ms shows as 1.5. The text is
                // empty when no time remains.
                _skillCDRemainTime.text = skill.CurRemainCDMillisecconds == 0 ? string.Empty : Math.Round(skill.CurRemainCDMillisecconds / 1000f, 1).ToString("0.0");
            }
            if (IsCanAttack)
            {
                // The distance is rounded up, so 12.3 units shows as 13 followed by the translated
                // unit text.
                _curAimedDistance.text = Mathf.CeilToInt(_curAimDis).ToString() + "distance_Meter".Translate();
                _curAimedDistance.color = Color.red;
            }
            else
            {
                // When out of range or not aimable, the label is green, and it is empty when the
                // distance is 0.
                _curAimedDistance.text = _curAimDis == 0 ? string.Empty : Mathf.CeilToInt(_curAimDis).ToString() + "distance_Meter".Translate();
                _curAimedDistance.color = Color.green;
            }
        }
    }
    /// <summary>
    /// Last tank action mode seen while controllable, starting at Mode1_Stop.
    /// </summary>
    private TankActionMode _lastTankActionMode = TankActionMode.Mode1_Stop;
    /// <summary>
    /// Largest angle, in degrees, between the drag direction and the turret's forward direction
    /// that isCanDragAim accepts.
    /// </summary>
    private float _maxDragAimAngle = 5f;
    /// <summary>
    /// Shortest drag distance, in world units, that isCanDragAim accepts.
    /// </summary>
    private float _minDragAimDis = 20;
}
