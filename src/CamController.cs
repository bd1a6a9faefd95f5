/*
 * Chase camera that follows a player's tank turret during battle. BuildCamTarget must run first:
 * it stores the player and turret transform, turns spectator mode on when the player is not the
 * current one, and resets the distances. In each LateUpdate during battle, UpdateCam aims the
 * camera according to the mode. It then casts a ray from the target toward the wanted position and
 * re-runs itself once without the check, using either a distance shortened by an obstacle or a
 * distance scaled by speed. Only that second pass moves the transform; the blood bars are
 * repositioned afterwards.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CamController : MonoBehaviour
{
    public Transform target;
    /// <summary>
    /// BuildCamTarget sets this together with target, and updateCam reads it whenever target is
    /// set.
    /// </summary>
    private UserBattleBaseInfo _targetPlayer;

    /// <summary>
    /// Scales the share of the height gap closed per frame: at 2 and 60 fps about 3.3% of the gap
    /// is closed each frame.
    /// </summary>
    public float heightDamping = 2.0f;

    /// <summary>
    /// Resting distance behind the target along the camera's forward, used when the tank is still.
    /// </summary>
    public float distance = 16;

    public float height = 6;

    /// <summary>
    /// At full reverse speed the distance eases toward MinCamDis, and at full forward speed toward
    /// MaxCamDis.
    /// </summary>
    public float MinCamDis = 10f;
    public float MaxCamDis = 18f;

    public UserBattleBaseInfo sss;
    /// <summary>
    /// Adds 3 to the forward maximum distance while set.
    /// </summary>
    public bool IsN2Oing = false;
    /// <summary>
    /// Distance the camera is heading toward, taken from the speed or from an occlusion hit.
    /// </summary>
    private float _currentCamTargetDistance;
    /// <summary>
    /// Distance used by the last final pass; the getNextCamDistance helpers step away from it by at
    /// most 3 units per second.
    /// </summary>
    private float _lastCamTargetDistance;


    /// <summary>
    /// Length of the occlusion ray: the hypotenuse of height and distance, about 17.09 for the
    /// defaults 6 and 16.
    /// </summary>
    private float _defaultCamTankDis;

    /// <summary>
    /// Cached camera position, recomputed on each pass and restored before the no-check re-run.
    /// </summary>
    private Vector3 _camPos;

    /// <summary>
    /// How far ahead of the aim transform the look-at point is placed.
    /// </summary>
    private int _camRelativeTargetDis = 100;

    private Camera _mediumAimCamera;

    /// <summary>
    /// Editor context-menu helper that attaches the camera to the inspector-assigned sss.
    /// </summary>
    [ContextMenu("BuildCamTargetTest")]
    void buildCamTargetTest()
    {
        BuildCamTarget(sss);
    }

    [ContextMenu("BeginSpectatorMode")]
    void BeginSpectatorMode()
    {
        GameSystem.Instance.CurGameLevelInfo.SpectatorManager.BeginSpectatorMode();
    }

    [ContextMenu("ChangeSpectatorPlayer")]
    void ChangeSpectatorPlayer()
    {
        GameSystem.Instance.CurGameLevelInfo.SpectatorManager.ChangeSpectatorPlayer();
    }

    ///<summary> 
    ///连接摄像机和目标
    ///</summary> 
    public void BuildCamTarget(UserBattleBaseInfo targetPlayer)
    {
        _targetPlayer = targetPlayer;
        target = targetPlayer.TankTurretContainer;

        // The camera sets spectator mode from the target itself: watching another player's tank
        // turns it on.
        if (targetPlayer.FighterStatus.IsCurrentPlayer)
        {
            GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectatorMode = false;
        }
        else
        {
            GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectatorMode = true;
        }

        if (!GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectatorMode)
        {
            // Looked up by child name only once and parented under the aim transform of the first
            // current player built; later calls reuse it without reparenting it.
            if (_mediumAimCamera == null)
            {
                _mediumAimCamera = transform.Find("MediumAimCamera").camera;
                _mediumAimCamera.gameObject.SetActive(false);
                _mediumAimCamera.transform.parent = targetPlayer.TransformMediumAimPostion;
                _mediumAimCamera.transform.localPosition = Vector3.zero;
                _mediumAimCamera.transform.localRotation = Quaternion.identity;
                _mediumAimCamera.fieldOfView = 20;
            }
        }
        // Both trackers start at the resting distance, so smoothing begins from rest.
        _currentCamTargetDistance = distance;
        _lastCamTargetDistance = distance;

        _defaultCamTankDis = Mathf.Sqrt(height * height + distance * distance);
        var playerPos = targetPlayer.PlayerContainer.position;
        // The camera starts above the player at the wanted height plus 1, so the height lerp
        // begins close to its goal.
        playerPos.y = target.position.y + height + 1;
        this.transform.position = playerPos;
        this._camPos = playerPos;
    }

    public Camera MediumAimCamera
    {
        get { return _mediumAimCamera; }
    }

    void LateUpdate()
    {
        // The blood bars are updated after the camera has moved in the same frame.
        if (GameSystem.Instance.CurrentGameState == GameState.Battle)
        {
            UpdateCam();
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BloodController.UpdateBloodPos();
        }
    }


    public void UpdateCam()
    {
        // Entry pass: checks for occlusion with the default height and the current target
        // distance.
        updateCam(true, height, _currentCamTargetDistance);
    }

    /// <summary>
    /// A pass with isCheckOcclusion true only computes values and then calls itself with false. The
    /// false pass records the distance and writes the transform, so recursion is at most one level
    /// deep.
    /// </summary>
    private void updateCam(bool isCheckOcclusion, float checkHeight, float checkDistance)
    {
        if (!target)
        {
            return;
        }

        // Saved so the occlusion branch can restore the starting state before the re-run.
        var oldPos = _camPos;
        var oldEuler = this.transform.eulerAngles;
        var camRot = this.transform.rotation;
        // In spectator mode the camera looks at a point 100 units ahead of the watched player's
        // aim transform; a zero direction keeps the previous rotation.
        if (GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectatorMode)
        {
            // Adjust camera rotation and position
            var posFrom = _targetPlayer.TransformMediumAimPostion.TransformPoint(Vector3.forward * _camRelativeTargetDis);
            var dirVal = (posFrom - _camPos).normalized;
            if (dirVal != Vector3.zero)
            {
                camRot = Quaternion.LookRotation(dirVal);
            }
        }
        else
        {
            // JiaShiMode uses the same look-at point. CaoKongMode places it on the player
            // container, at the aim point's height, then moves it 100 units along yaw
            // TurretYRotateSpeedTo. Any other mode keeps the current rotation.
            if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode == TankControlMode.JiaShiMode)
            {
                // Adjust camera rotation and position
                var posFrom = _targetPlayer.TransformMediumAimPostion.TransformPoint(Vector3.forward * _camRelativeTargetDis);
                camRot = Quaternion.LookRotation(posFrom - _camPos);
            }
            else if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode == TankControlMode.CaoKongMode)
            {
                var posFrom = _targetPlayer.PlayerContainer.position;
                posFrom.y = _targetPlayer.TransformMediumAimPostion.TransformPoint(Vector3.forward * _camRelativeTargetDis).y;

                posFrom += Quaternion.Euler(0, _targetPlayer.FighterStatus.CurrentTankStatusInfo.TurretYRotateSpeedTo, 0) * Vector3.forward * _camRelativeTargetDis;
                camRot = Quaternion.LookRotation(posFrom - _camPos);
            }
        }

        this.transform.rotation = camRot;



        var camPos = target.position;
        var wantedHeight = camPos.y + checkHeight;
        var currentHeight = _camPos.y;



        // The new height is lerped from the previous cached y, not from the target's y.
        currentHeight = Mathf.Lerp(currentHeight, wantedHeight, heightDamping * Time.deltaTime);
        var currentPosition = camPos;

        // Steps back checkDistance along the camera's full forward, pitch included; the y
        // component is then replaced by the damped height. Example: target at the origin facing +z
        // gives (0, y, -16).
        var cha = transform.rotation * Vector3.forward * checkDistance;
        currentPosition -= cha;
        currentPosition.y = currentHeight;

        _camPos = currentPosition;


        if (isCheckOcclusion)
        {
            // The direction is flattened to the target's height, so the ray tests only the
            // horizontal bearing. It starts 1 unit above the target, and hits are sorted nearest
            // first.
            currentPosition.y = target.transform.position.y;
            var collisionDirection = (currentPosition - target.transform.position).normalized;

            bool isFinish = false;
            foreach (var hit in Physics.RaycastAll(target.position + Vector3.up, collisionDirection, _defaultCamTankDis).SortByCustom((x, y) => x.distance.CompareTo(y.distance)))
            {
                // Ignores triggers, the tank root (target.parent.parent), terrain and tank
                // colliders; the nearest remaining collider counts as the blocker.
                if (hit.collider != null && !hit.collider.isTrigger && hit.transform != target.parent.parent)
                {
                    bool isTerrain = GameSystem.Instance.CommonService.IsTerrain(hit.collider.transform);
                    if (hit.transform != target.parent.parent && !isTerrain && !isUserTank(hit))
                    {
                        var hitV = hit.point;
                        // Horizontal distance to the hit minus 1 keeps the camera in front of the
                        // obstacle; a hit 9 units away gives 8.
                        float ddd = Vector3.Distance(new Vector3(hitV.x, 0, hitV.z), new Vector3(target.position.x, 0, target.position.z));
                        ddd -= 1;
                        _currentCamTargetDistance = ddd;
                        ddd = getNextCamDistance(ddd);

                        // Restores the state so the inner pass starts from the same position and
                        // angles.
                        _camPos = oldPos;
                        this.transform.eulerAngles = oldEuler;
                        updateCam(false, checkHeight, ddd);
                        isFinish = true;
                        break;
                    }
                }
            }
            if (!isFinish)
            {
                //无碰撞
                float moveSpeedMax = 0;
                if (_targetPlayer.FighterStatus.IsCurrentPlayer)
                {
                    moveSpeedMax = _targetPlayer.FighterStatus.UserPropsInfo.MovementSpeedMax;
                }
                else
                {
                    moveSpeedMax = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTempleteMoveSpeed;
                }
                // Example: a max speed of 50 and a current speed of 0.3 give 0.3 / 0.5 = 0.6
                // before clamping to [-1, 1].
                var per = _targetPlayer.FighterStatus.TankCurrentMoveSpeed / (moveSpeedMax / 100);
                per = Mathf.Clamp(per, -1, 1);
                if (per > 0)
                {
                    float forwardMaxDistance = MaxCamDis;
                    if (IsN2Oing)
                    {
                        forwardMaxDistance += 3;
                    }
                    // Example: per 0.5 with distance 16 and MaxCamDis 18 gives 17, or 18.5 while
                    // IsN2Oing; per -0.5 with MinCamDis 10 gives 13.
                    _currentCamTargetDistance = distance + (forwardMaxDistance - distance) * per;
                }
                else if (per < 0)
                {
                    _currentCamTargetDistance = distance + (distance - MinCamDis) * per;
                }
                else
                {
                    _currentCamTargetDistance = distance;
                }
                // Both directions are rate-limited here, so speed-driven zoom changes stay smooth.
                var nextCamDistance = getNextCamDistance2(_currentCamTargetDistance);
                updateCam(false, checkHeight, nextCamDistance);
            }
        }
        else
        {
            // Recorded for the getNextCamDistance helpers to step from next frame.
            _lastCamTargetDistance = checkDistance;
            calcCamHitEffect();
        }


    }

    /// <summary>
    /// Moves the transform to the cached _camPos.
    /// </summary>
    private void calcCamHitEffect()
    {
        var ccc = _camPos;

        transform.position = ccc;
    }

    /// <summary>
    /// 是否是玩家坦克
    /// </summary>
    /// <param name="hit"></param>
    /// <returns></returns>
    private bool isUserTank(RaycastHit hit)
    {
        // A collider counts as a tank when its own object carries an AttackPartInfo or a
        // FreezeTankRigidbodyController.
        bool isUserTank = false;
        if (hit.collider != null && !hit.collider.isTrigger)
        {
            AttackPartInfo attackPartInfo = hit.collider.GetComponent<AttackPartInfo>();
            if (attackPartInfo)
            {
                isUserTank = true;
            }
            else
            {
                FreezeTankRigidbodyController freezeTankRigidbodyController = hit.collider.GetComponent<FreezeTankRigidbodyController>();
                if (freezeTankRigidbodyController)
                {
                    isUserTank = true;
                }
            }
        }
        return isUserTank;
    }

    /// <summary>
    /// Growth is limited to 3 units per second, while shrinking takes effect at once so obstacles
    /// never stay between the camera and the target; from last 8 toward 16 with a 0.02 s frame
    /// gives 8.06.
    /// </summary>
    private float getNextCamDistance(float targetDistance)
    {
        float camDis = 0;
        if (_lastCamTargetDistance < targetDistance)
        {
            camDis = _lastCamTargetDistance;
            camDis += 3 * Time.deltaTime;
            if (camDis > targetDistance)
            {
                camDis = targetDistance;
            }
        }
        else
        {
            camDis = targetDistance;
        }
        return camDis;
    }

    /// <summary>
    /// Symmetric version of the step: from last 18 toward 16 with a 0.02 s frame gives 17.94, and
    /// an exact match returns the target.
    /// </summary>
    private float getNextCamDistance2(float targetDistance)
    {
        float camDis = 0;
        if (_lastCamTargetDistance < targetDistance)
        {
            camDis = _lastCamTargetDistance;
            camDis += 3 * Time.deltaTime;
            if (camDis > targetDistance)
            {
                camDis = targetDistance;
            }
        }
        else if (_lastCamTargetDistance > targetDistance)
        {
            camDis = _lastCamTargetDistance;
            camDis -= 3 * Time.deltaTime;
            if (camDis < targetDistance)
            {
                camDis = targetDistance;
            }
        }
        else
        {
            camDis = targetDistance;
        }
        return camDis;
    }
}
