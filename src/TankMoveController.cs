/*
 * Turns touch input on two on-screen pads into movement and turret commands for the local player's
 * tank, and pushes them to the sync proxy. InitUI must run first: it finds the joystick sprites
 * and the mode button, and wires the press and drag handlers of both colliders. Start later sizes
 * the joystick radius from the outer sprite. Presses and drags on the first pad update the touch
 * state and call AnalyzUserInput, which picks a routine by control mode to derive an action mode
 * and speeds. OnCurrentUserAction writes these into the shared tank status, which Update resends
 * every frame, while drags on the second pad set a turret target yaw only in CaoKongMode.
 */
using UnityEngine;
using System.Collections;


public class TankMoveController : MonoBehaviour
{
    #region Private Field
    /// <summary>
    /// Latest screen position of the touch on the first pad, compared with _tankMoveControllerPos
    /// to get the drag vector.
    /// </summary>
    private Vector2 _curTouchPos = Vector2.zero;
    /// <summary>
    /// The Normal pair is shown while the pad is idle and the Press pair while it is held;
    /// setTankMoveUIState switches between them.
    /// </summary>
    private UISprite _tankMoveAction_NormalOuter = null;
    private UISprite _tankMoveAction_NormalPoint = null;
    private UISprite _tankMoveAction_PressOuter = null;
    private UISprite _tankMoveAction_PressPoint = null;

    /// <summary>
    /// 坦克转向角度限制
    /// </summary>
    public static float DragMaxAngle = 180f;

    /// <summary>
    /// Set only when a press on the first pad is accepted, and cleared on release; both
    /// AnalyzUserInput routines ignore drags unless it is set.
    /// </summary>
    private bool _isMovePressed;

    /// <summary>
    /// Cleared on every press or release and set by each drag, so a press alone never produces
    /// movement.
    /// </summary>
    private bool _isDragged;
    
    //是否允许坦克机动（可用于机动相关引导处理）
    private bool _isAllawMove = true;
    //是否允许坦克移动
    private bool _isAllowedTankAction = true;
    /// <summary>
    /// 是否允许坦克移动
    /// </summary>
    public bool IsAllawMove
    {
        get
        {
            return _isAllawMove;
        }
        set
        {
            _isAllawMove = value;
        }
    }
    /// <summary>
    /// 是否允许坦克行为
    /// </summary>
    public bool IsAllowedTankAction
    {
        get
        {
            return _isAllowedTankAction;
        }
        set
        {
            _isAllowedTankAction = value;
        }
    }

    /// <summary>
    /// Screen position of the last press or release on the first pad; it serves as the joystick
    /// centre from which drag distance and angle are measured.
    /// </summary>
    private Vector2 _tankMoveControllerPos;
    /// <summary>
    /// Stays 0 until Start has run, and is used both as the press acceptance distance and as the
    /// length at which the knob sprite is clamped.
    /// </summary>
    private float _tankMoveControllerRadius;

    /// <summary>
    /// Last CaoKongMode result, resent when a drag is too short to compute a new one.
    /// </summary>
    private TankActionMode _lastActionMode2 = TankActionMode.Mode1_Stop;
    //每秒旋转的度数
    private static float _turretRotateSpeed;
    /// <summary>
    /// 最小的触碰范围
    /// </summary>
    private float _tankMoveMinTouchDistance = 3f;
    /// <summary>
    /// 拖拽提示对象
    /// </summary>
    private Transform _transDragTip = null;
    /// <summary>
    /// 是否正在显示拖拽提醒（每次进入游戏只提醒一次就行了）
    /// </summary>
    private bool _isShowDragTips = false;
    /// <summary>
    /// 操控模式
    /// </summary>
    private TankControlMode _curTankControlMode = TankControlMode.JiaShiMode;

    /// <summary>
    /// Loaded lazily from the game parameter table and cached in a static, so all instances share
    /// it; while the stored value is 0 the table is queried again on each read.
    /// </summary>
    public static float TurretRotateSpeed
    {
        get
        {
            if (_turretRotateSpeed == 0f)
            {
                _turretRotateSpeed = GameSystem.Instance.ResourseManager.GetGameParamFloatValue("TurretRotateSpeed");
            }
            return _turretRotateSpeed;
        }
    }
    
    /// <summary>
    /// One-shot guide callback armed in InitUI and cleared after the first mode switch made during
    /// a guide.
    /// </summary>
    private System.Action onGuideModeOperation = null;
    #endregion

    #region In Drag
    IEnumerator Start()
    {
        // Waits one fixed step before measuring the sprite; InitUI must already have assigned
        // _tankMoveAction_NormalOuter or this throws. Example: width 300 at scale 1 gives a radius
        // of 300 / 3 = 100.
        yield return new WaitForFixedUpdate();
        _tankMoveControllerRadius = _tankMoveAction_NormalOuter.localSize.x * _tankMoveAction_NormalOuter.transform.localScale.x / 3f;
    }

    /// <summary>
    /// Must run before Start's measurement and before any input arrives, because every handler
    /// reads the fields assigned here.
    /// </summary>
    public void InitUI()
    {
        _tankMoveAction_NormalOuter = transform.FindChild("TankMoveAction_NormalOuter").GetComponent<UISprite>();
        _tankMoveAction_NormalPoint = transform.FindChild("TankMoveAction_NormalPoint").GetComponent<UISprite>();
        _tankMoveAction_PressOuter = transform.FindChild("TankMoveAction_PressOuter").GetComponent<UISprite>();
        _tankMoveAction_PressPoint = transform.FindChild("TankMoveAction_PressPoint").GetComponent<UISprite>();
        _transDragTip = transform.parent.FindChild("TurretRotateCollider/ControlModeTips");
        #region 切换操作模式
        // The mode button lives under the battle hub, not under this object, so the hub must exist
        // when this runs.
        _transChangeTankControlMode = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.transform.FindChild("BtnControlMode");
        _lblCurTankControlMode = _transChangeTankControlMode.FindChild("Label").GetComponent<UILabel>();
        _tsCurTankControlModeTop = _transChangeTankControlMode.FindChild("SpriteTop");
        _tsCurTankControlModeBottom = _transChangeTankControlMode.FindChild("SpriteBottom");
        UIEventListener.Get(_transChangeTankControlMode.gameObject).onClick = onChangeControlMode;
        #endregion
        // Lambdas drop the GameObject argument and forward only the drag delta or the pressed
        // flag.
        _controllPad1Collider = transform.parent.Find("Collider").GetComponent<BoxCollider2D>();
        if( _controllPad1Collider )
        {
            UIEventListener.Get(_controllPad1Collider.gameObject).onDrag = (go, delta) => OnControllPad1Drag(delta);
            UIEventListener.Get(_controllPad1Collider.gameObject).onPress = (go, isPressed) => OnControllPad1Press(isPressed);
        }
        _controllPad2Collider = transform.parent.Find("TurretRotateCollider").GetComponent<BoxCollider2D>();
        if( _controllPad2Collider )
        {
            UIEventListener.Get(_controllPad2Collider.gameObject).onDrag = (go, delta) => OnControllPad2Drag(delta);
            UIEventListener.Get(_controllPad2Collider.gameObject).onPress = (go, isPressed) => OnControllPad2Press(isPressed);
        }
        // Resets all four sprites to the origin and shows the idle pair.
        setTankMoveUIState(true);

        onGuideModeOperation = guideModeOpratuion;
    }

    /// <summary>
    /// Applies the saved control mode when a battle starts, then replays a press so the first
    /// analysis runs as if the player had touched the pad.
    /// </summary>
    public void InitControlMode()
    {
        //强制取一个操作方式，为了确保坦克设置炮塔方向时图标显示的正确性。
        _curTankControlMode = TankControlMode.JiaShiMode;
        //先同步摄像机Y轴方向，然后设置当前的动作模式，等待OnMove执行，类似手动Drag一下
        GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.UpdateCam();
        // The setting is stored as a number and cast straight to the enum; values other than the
        // two known modes make SetTankControllMode do nothing.
        _curTankControlMode = (TankControlMode)GameSystem.Instance.UserSettingManager.UserSettingInfo.CurTankControlMode;
        SetTankControllMode(_curTankControlMode);
        GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.UpdateCam();
        // A synthetic press: with no current touch the centre becomes the zero vector.
        OnControllPad1Press(true);
    }
    #endregion

    #region Private Method------------------------------------
    /// <summary>
    /// Toggles between the two modes, then, during a newbie guide or battle teaching, fires the
    /// guide callback at most once.
    /// </summary>
    private void onChangeControlMode(GameObject go)
    {
        //先切换控制方式
        switch (_curTankControlMode)
        {
        case TankControlMode.None:
            break;
        case TankControlMode.JiaShiMode:
            //隐藏提示
            if( _isShowDragTips )
            {
                // Hides the tip early; the Invoke scheduled in OnControllPad2Drag still runs later
                // and simply hides it again.
                hideTransTip();
            }
            //切换到炮姿模式
            SetTankControllMode(TankControlMode.CaoKongMode);
            break;
        case TankControlMode.CaoKongMode:
            SetTankControllMode(TankControlMode.JiaShiMode);
            break;
        default:
            break;
        }

        //大厅新手和战场教学相关
        if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
        {
            if (onGuideModeOperation != null)
            {
                onGuideModeOperation();
                onGuideModeOperation = null;
            }
        }
    }
    #region OnControllPad1(底盘)=不要清理 因为有用到
    /// <summary>
    /// 底盘运动拖拽
    /// </summary>
    /// <param name="delta"></param>
    private void OnControllPad1Drag( Vector2 delta )
    {
        // Drags are ignored until a press has been accepted, so the joystick centre is always set
        // before movement is computed.
        if( _isMovePressed && GameSystem.Instance.CurGameLevelInfo.IsControllable )
        {
            //最新的touch触发点为当前触发点
            _curTouchPos = UICamera.currentTouch == null ? Vector2.zero : UICamera.currentTouch.pos;
            _isDragged = true;
            AnalyzUserInput();
        }
    }
    /// <summary>
    /// 底盘运动按压回调
    /// </summary>
    /// <param name="isPressed"></param>
    private void OnControllPad1Press( bool isPressed )
    {
        // Each press and each release re-centres the joystick at the touch point, so the stick is
        // floating rather than fixed on screen.
        _tankMoveControllerPos = UICamera.currentTouch == null ? Vector2.zero : UICamera.currentTouch.pos;
        _isDragged = false;
        if( isPressed )
        {
            if( GameSystem.Instance.CurGameLevelInfo.IsControllable )
            {
                // Both points come from the same current touch, the first having just been stored
                // as the centre.
                float dis = Vector2.Distance(UICamera.currentTouch == null ? Vector2.zero : UICamera.currentTouch.pos, _tankMoveControllerPos);
                if( dis <= _tankMoveControllerRadius )
                {
                    _isMovePressed = true;
                    _curTouchPos = UICamera.currentTouch == null ? Vector2.zero : UICamera.currentTouch.pos;
                    setTankMoveUIState(false);

                    // In CaoKongMode a press on the movement pad also captures the camera yaw as
                    // the turret target, so the turret holds the current view direction.
                    if(CurTankControlMode == TankControlMode.CaoKongMode)
                    {
                        _curTurretTargetEulerY = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.transform.rotation.eulerAngles.y;
                    }

                    AnalyzUserInput();
                }
                else
                {
                    //防止出现[按住移动键 - 移动中->按住机关 - 抬起，另一只手点击机关，因TUFUIManager.GetComponent<BoxCollider2D>()会触发外层的UI按压事件OnControllPad1Press]现象
                    //解决(重置BoxCollider2D的输入)
                    Input.ResetInputAxes();
                    setTankMoveUIState(true);
                }
            }
        }
        else
        {
            // On release, Mode1 analysis sees the flags cleared and sends a stop; Mode2 resets its
            // stored values to a stop.
            _isMovePressed = false;
            setTankMoveUIState(true);
            //轮询用户输入
            AnalyzUserInput();
        }
    }
    #endregion

    /// <summary>
    /// 初始化坦克转向角
    /// </summary>
    private void OnControllPad2Press(bool isPressed)
    {
        if (CurTankControlMode == TankControlMode.CaoKongMode
            && isPressed)
        {
            // Stores the full camera rotation at press time; later drags are applied as yaw
            // offsets from this base.
            _rotationOnPress = Quaternion.Euler(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.transform.rotation.eulerAngles);
            _curTurretTargetEulerY = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.transform.rotation.eulerAngles.y;
            onTurretMove();
        }
        else
        {
            
        }
    }

    /// <summary>
    /// 炮塔拖拽回调
    /// </summary>
    /// <param name="delta"></param>
    private void OnControllPad2Drag(Vector2 delta)
    {
        if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode == TankControlMode.CaoKongMode)
        {
            //设置炮塔的朝向角度
            float curDeltaX = UICamera.currentTouch.totalDelta.x;
            // Example: a 480 pixel drag on a 1920 pixel screen gives 0.25, and 180 * 0.25 = 45
            // degrees; a drag wider than the screen is capped at 180 either way.
            float fraction = curDeltaX / Screen.width;
            fraction = Mathf.Clamp(fraction, -1f, 1f);
            float curDeltaY = DragMaxAngle * fraction;

            if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.MediumAim)
            {
                // In MediumAim the same drag turns a quarter as far, so the example becomes 11.25
                // degrees.
                curDeltaY /= 4f;
            }

            // Composing with a Y-only Euler rotation adds the yaw offset on top of the pressed
            // orientation before the target yaw is read back.
            Quaternion destinationRotation = _rotationOnPress * Quaternion.Euler(new Vector3(0, curDeltaY, 0));
            _curTurretTargetEulerY = destinationRotation.eulerAngles.y;
            onTurretMove();
        }
        else
        {
            //非炮姿模式下拖拽炮塔时提示切换为炮姿模式
            int tankMode2TipTime = GameSystem.Instance.ResourseManager.GetGameParamIntValue("tankMode2Tiplimit");
            if( !GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching && 
                !GameSystem.Instance.NewbieGuideManager.IsNewbieGuide
                && !_isShowDragTips
                && GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level < tankMode2TipTime )
            {
                _isShowDragTips = true;
                _transDragTip.gameObject.SetActive(true);
                // Invoke looks the method up by name, so renaming hideTransTip would silently stop
                // the tip from hiding.
                Invoke("hideTransTip", 3f);
            }
        }
    }

    private void hideTransTip()
    {
        _transDragTip.gameObject.SetActive(false);
    }

    /// <summary>
    /// Deactivates and re-centres all four sprites first, so exactly one pair is visible afterwards
    /// and the pressed knob starts at the centre.
    /// </summary>
    private void setTankMoveUIState(bool isNormal)
    {
        _tankMoveAction_NormalOuter.gameObject.SetActive(false);
        _tankMoveAction_NormalPoint.gameObject.SetActive(false);
        _tankMoveAction_PressOuter.gameObject.SetActive(false);
        _tankMoveAction_PressPoint.gameObject.SetActive(false);

        _tankMoveAction_NormalOuter.transform.localPosition = Vector3.zero;
        _tankMoveAction_NormalPoint.transform.localPosition = Vector3.zero;
        _tankMoveAction_PressOuter.transform.localPosition = Vector3.zero;
        _tankMoveAction_PressPoint.transform.localPosition = Vector3.zero;

        if( isNormal )
        {
            _tankMoveAction_NormalOuter.gameObject.SetActive(true);
            _tankMoveAction_NormalPoint.gameObject.SetActive(true);
        }
        else
        {
            _tankMoveAction_PressOuter.gameObject.SetActive(true);
            _tankMoveAction_PressPoint.gameObject.SetActive(true);
        }
    }

    #region  AnalyzUserInput
    private void Update()
    {
        // Resends the stored tank status every frame while the level is controllable, even when no
        // input changed.
        if( GameSystem.Instance.CurGameLevelInfo.IsControllable )
        {
            syncCurPlayerTank();
        }
    }

    /// <summary>
    /// Common sink for both modes. Nothing happens outside the Battle state or while the player's
    /// tank is dead. When actions are disallowed, every speed is forced to 0 and the mode to
    /// Mode1_Stop before storing. The turretActionMode argument is never read.
    /// </summary>
    public void OnCurrentUserAction( TankActionMode tankActionMode, float tankMoveSpeed, float tankRotateSpeed, TurretActionMode turretActionMode, float turretRotateSpeed )
    {
        if( GameSystem.Instance.CurrentGameState != GameState.Battle )
            return;

        if( GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.IsLive )
        {
            if( !IsAllowedTankAction )
            {
                tankMoveSpeed = 0f;
                turretRotateSpeed = 0f;
                tankActionMode = TankActionMode.Mode1_Stop;
                tankRotateSpeed = 0f;
            }

            // These four status fields are the only state syncCurPlayerTank sends, so anything
            // bypassing this method keeps resending old values.
            GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.TankActionMode = tankActionMode;
            GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.MoveSpeedTo = tankMoveSpeed;
            GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.BottomRotateSpeed = tankRotateSpeed;
            GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.TurretYRotateSpeedTo = turretRotateSpeed;
            syncCurPlayerTank();
        }
    }

    /// <summary>
    /// Sends the stored action mode and speeds along with the hull position and world points 1000
    /// units along the local forward axis of the hull and turret, which encode their facing.
    /// </summary>
    private void syncCurPlayerTank()
    {
        if( GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.FighterStatus.IsLive )
        {
            GameSystem.Instance.CurGameLevelInfo.TankSyncProxy.UpdateTankActionMode(GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.TankActionMode, GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.MoveSpeedTo, GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.BottomRotateSpeed, 
                GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, 
                GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.TransformPoint(0, 0, 1000), 
                GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.CurrentTankStatusInfo.TurretYRotateSpeedTo, GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, 1000));
            // The place and facing go out on their own, at most every 2 s and at least every 5 s.
            GameSystem.Instance.CurGameLevelInfo.TankSyncProxy.UpdateTankPosRotInfo(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position,
                GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer,
                GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.TankTurretContainer.TransformPoint(0, 0, 1000), Time.time, false);
        }
    }

    /// <summary>
    /// 炮塔运动的回调函数
    /// </summary>
    private void onTurretMove()
    {
        // The turret target only affects the tank in CaoKongMode, where AnalyzUserInputMode2
        // forwards _curTurretTargetEulerY.
        if( CurTankControlMode == TankControlMode.CaoKongMode )
        {
            AnalyzUserInput();
        }
    }
    #endregion
    #endregion


    #region Mode Change Control
    private Transform _transChangeTankControlMode;
    private UILabel _lblCurTankControlMode;
    public TankControlMode CurTankControlMode
    {
        get
        {
            return _curTankControlMode;
        }
    }
    private Transform _tsCurTankControlModeTop;
    private Transform _tsCurTankControlModeBottom;
    /// <summary>
    /// None and unknown values leave the mode and the button unchanged. Each known mode updates the
    /// translated label and shows one of the top or bottom sprites, then reanalyses input so the
    /// new mode takes effect at once.
    /// </summary>
    public void SetTankControllMode(TankControlMode tankControlMode)
    {
        switch (tankControlMode)
        {
        case TankControlMode.None:
            break;
        case TankControlMode.JiaShiMode:
            _curTankControlMode = TankControlMode.JiaShiMode;
            _lblCurTankControlMode.text = "JiaShiMode".Translate();
            _tsCurTankControlModeBottom.gameObject.SetActive(true);
            _tsCurTankControlModeTop.gameObject.SetActive(false);

            AnalyzUserInput();
            break;
        case TankControlMode.CaoKongMode:
            _curTankControlMode = TankControlMode.CaoKongMode;
            _lblCurTankControlMode.text = "CaokongMode".Translate();
            _tsCurTankControlModeBottom.gameObject.SetActive(false);
            _tsCurTankControlModeTop.gameObject.SetActive(true);

            //璁剧疆炮姿模式的炮塔摄像头初始朝向为当前坦克摄像头的朝向
            _rotationOnPress = Quaternion.Euler(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.transform.rotation.eulerAngles);
            // Seeding both the press rotation and the target yaw from the camera keeps the turret
            // from snapping when the mode is entered.
            _curTurretTargetEulerY = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.transform.rotation.eulerAngles.y;

            AnalyzUserInput();
            break;
        default:
            break;
        }
    }
    #endregion
    #region change tank coltrol mode bewteen driving or cankong mode
    /// <summary>
    /// 机动模式的右摇杆对象
    /// </summary>
    private BoxCollider2D _controllPad1Collider;
    /// <summary>
    /// 炮姿模式的右摇杆对象
    /// </summary>
    private BoxCollider2D _controllPad2Collider;
    /// <summary>
    /// 按住按钮起始坐标
    /// </summary>
    private Quaternion _rotationOnPress;
    /// <summary>
    /// Target turret yaw in degrees; AnalyzUserInputMode2 passes it in the slot of
    /// OnCurrentUserAction named turretRotateSpeed.
    /// </summary>
    private float _curTurretTargetEulerY;
    private float _lastMoveSpeedMode2;
    private float _lastTankBottomRotateSpeedMode2;
    /// <summary>
    /// 解析并执行用户输入指令(机动模式点击时为一摇杆操控)
    /// </summary>
    public void AnalyzUserInput()
    {
        // Dispatches on the stored mode; None sends nothing, so the tank keeps whatever status was
        // last stored.
        switch (_curTankControlMode)
        {
        case TankControlMode.None:
            break;
        case TankControlMode.JiaShiMode:
            AnalyzUserInputMode1();
            break;
        case TankControlMode.CaoKongMode://机动模式和炮姿模式基本相同(坦克摆锁方向)
            AnalyzUserInputMode2();
            break;
        default:
            break;
        }
    }
    /// <summary>
    /// 解析并执行用户输入指令(机动模式移动时为两摇杆操控)
    /// </summary>
    public void AnalyzUserInputMode1()
    {
        // A drag of 3 pixels or less sends nothing, keeping the previous command; only the
        // not-pressed or not-dragged case sends an explicit stop.
        if (_isMovePressed && _isDragged)
        {
            float dragDistance = Vector2.Distance(_curTouchPos, _tankMoveControllerPos);
            if (dragDistance > _tankMoveMinTouchDistance)
            {
                float degree = (_curTouchPos - _tankMoveControllerPos).GetAngleWithRight();
                TankActionMode actionMode = TankActionMode.Mode1_Stop;
                // At or beyond the radius any mapped action is used; inside it only the eight
                // listed directions are accepted and anything else stays Mode1_Stop.
                if (dragDistance >= _tankMoveControllerRadius)
                {
                    actionMode = degree.GetTankActionMode1();
                }
                else
                {
                    TankActionMode validAction = degree.GetTankActionMode1();
                    switch (validAction)
                    {
                    case TankActionMode.Mode1_Forward:
                    case TankActionMode.Mode1_ForwardAndRightRotate:
                    case TankActionMode.Mode1_RightRatate:
                    case TankActionMode.Mode1_BackAndRightRatate:
                    case TankActionMode.Mode1_Back:
                    case TankActionMode.Mode1_BackAndLeftRotate:
                    case TankActionMode.Mode1_LeftRotate:
                    case TankActionMode.Mode1_ForwardAndLeftRotate:
                        actionMode = validAction;
                        break;
                    default:
                        break;
                    }
                }

                // Full speed is reached at three quarters of the radius. Example: with radius 100,
                // a 60 pixel drag gives 60 / 75 = 0.8, and a 90 pixel drag is clamped to 1.
                float fraction = Mathf.Clamp(dragDistance / (_tankMoveControllerRadius * 0.75f), 0, 1);

                updateTankMoveButtonPosition();

                //计算角速度
                float tankRotateSpeed = getTurretRotateSpeed(actionMode);

                // MovementSpeedMax is divided by 100 before scaling; with 500 and fraction 0.8, a
                // forward action gives 4, a back action -4, and MediumAim halves it to 2.
                float tankMoveSpeed = getMoveSpeed(actionMode, (GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.MovementSpeedMax / 100f) * fraction);

                // If the battle controller is missing, no command is sent at all.
                if (GameSystem.Instance.CurGameLevelInfo.BattleController)
                {
                    if (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.MediumAim)
                    {
                        tankMoveSpeed /= 2;
                        tankRotateSpeed /= 4;
                    }
                    //根据是否允许坦克机动来确定速度信息
                    if( !IsAllawMove )
                    {
                        tankMoveSpeed = 0;
                        actionMode = TankActionMode.Mode1_Stop;
                        switch( actionMode )
                        {
                        case TankActionMode.None:
                            break;
                        case TankActionMode.Mode1_Forward:
                            break;
                        case TankActionMode.Mode1_ForwardAndRightRotate:
                        case TankActionMode.Mode1_RightRatate:
                        case TankActionMode.Mode1_BackAndRightRatate:
                            actionMode = TankActionMode.Mode1_RightRatate;
                            break;
                        case TankActionMode.Mode1_Back:
                            break;
                        case TankActionMode.Mode1_BackAndLeftRotate:
                        case TankActionMode.Mode1_LeftRotate:
                        case TankActionMode.Mode1_ForwardAndLeftRotate:
                            actionMode = TankActionMode.Mode1_LeftRotate;
                            break;
                        case TankActionMode.Mode1_Stop:
                            break;
                        default:
                            break;
                        }
                    }
                    // Hull turning goes out in the turret rotate slot, scaled by fraction, while
                    // the bottom rotate slot is sent as 0.
                    OnCurrentUserAction(actionMode, tankMoveSpeed, 0f, TurretActionMode.Stop, tankRotateSpeed * fraction);
                }
            }
        }
        else
        {
            OnCurrentUserAction(TankActionMode.Mode1_Stop, 0f, 0f, TurretActionMode.Stop, 0f);
        }
    }
    public void AnalyzUserInputMode2()
    {
        if( GameSystem.Instance.CurGameLevelInfo.BattleController )
        {
            if( _isMovePressed && _isDragged )
            {
                // Same drag geometry as Mode1, but actions come from GetTankActionMode2 and the
                // rotate speed is TurretRotateSpeed scaled by fraction.
                float dragDistance = Vector2.Distance(_curTouchPos, _tankMoveControllerPos);
                //当前位置减去坦克监控的位置
                if( dragDistance > _tankMoveMinTouchDistance )
                {
                    float degree = (_curTouchPos - _tankMoveControllerPos).GetAngleWithRight();
                    TankActionMode actionMode = degree.GetTankActionMode2();
                    float fraction = Mathf.Clamp(dragDistance / (_tankMoveControllerRadius * 0.75f), 0, 1);

                    updateTankMoveButtonPosition();
                    float tankRotateSpeed = TurretRotateSpeed * fraction;
                    float tankMoveSpeed = getMoveSpeed(actionMode, (GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.MovementSpeedMax / 100f) * fraction);

                    if( GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode == AimMode.MediumAim )
                    {
                        tankMoveSpeed /= 2;
                        // MediumAim halves movement and divides rotation by 5 here, against 4 in
                        // Mode1.
                        tankRotateSpeed /= 5;
                    }
                    // Cached so the unconditional send below repeats the last result when a drag
                    // is under the minimum distance.
                    _lastMoveSpeedMode2 = tankMoveSpeed;
                    _lastActionMode2 = actionMode;
                    _lastTankBottomRotateSpeedMode2 = tankRotateSpeed;
                }
            }
            else
            {
                _lastActionMode2 = TankActionMode.Mode2_Stop;
                _lastMoveSpeedMode2 = 0f;
                _lastTankBottomRotateSpeedMode2 = 0f;
            }
            // Sent on every call, so the turret target yaw updates even when the movement values
            // are unchanged.
            OnCurrentUserAction(_lastActionMode2, _lastMoveSpeedMode2, _lastTankBottomRotateSpeedMode2, TurretActionMode.Stop, _curTurretTargetEulerY);
        }
    }
    /// <summary>
    /// Maps Mode1 actions to a signed turn rate: right turns give +TurretRotateSpeed, left turns
    /// give the negative, and every other value gives 0.
    /// </summary>
    private float getTurretRotateSpeed(TankActionMode curActionMode)
    {
        float result = 0f;
        switch (curActionMode)
        {
        case TankActionMode.None:
            break;
        case TankActionMode.Mode1_Forward:
            break;
        case TankActionMode.Mode1_ForwardAndRightRotate:
        case TankActionMode.Mode1_RightRatate:
        case TankActionMode.Mode1_BackAndRightRatate:
            result = TurretRotateSpeed;
            break;
        case TankActionMode.Mode1_Back:
            break;
        case TankActionMode.Mode1_BackAndLeftRotate:
        case TankActionMode.Mode1_LeftRotate:
        case TankActionMode.Mode1_ForwardAndLeftRotate:
            result = -TurretRotateSpeed;
            break;
        case TankActionMode.Mode1_Stop:
            break;
        default:
            break;
        }
        return result;
    }
    /// <summary>
    /// Mode1 forward actions return the speed and back actions its negation; Mode2 actions other
    /// than Mode2_Stop return it unchanged; pure rotations, stops and unlisted values return 0.
    /// </summary>
    private float getMoveSpeed(TankActionMode curActionMode, float tankMoveSpeed)
    {
        float result = 0f;
        switch (curActionMode)
        {
        case TankActionMode.None:
            break;
        case TankActionMode.Mode1_Forward:
        case TankActionMode.Mode1_ForwardAndRightRotate:
        case TankActionMode.Mode1_ForwardAndLeftRotate:
            result = tankMoveSpeed;
            break;
        case TankActionMode.Mode1_BackAndRightRatate:
        case TankActionMode.Mode1_Back:
        case TankActionMode.Mode1_BackAndLeftRotate:
            result = -tankMoveSpeed;
            break;
        case TankActionMode.Mode1_RightRatate:
        case TankActionMode.Mode1_LeftRotate:
        case TankActionMode.Mode1_Stop:
            result = 0f;
            break;
        case TankActionMode.Mode2_Forward:
        case TankActionMode.Mode2_ForwardAndRight:
        case TankActionMode.Mode2_ForwardAndLeft:
            result = tankMoveSpeed;
            break;
        case TankActionMode.Mode2_BackAndRight:
        case TankActionMode.Mode2_Back:
        case TankActionMode.Mode2_BackAndLeft:
            result = tankMoveSpeed;
            break;
        case TankActionMode.Mode2_Stop:
            result = 0f;
            break;
        case TankActionMode.Mode2_Right:
        case TankActionMode.Mode2_Left:
            result = tankMoveSpeed;
            break;
        default:
            break;
        }
        return result;
    }
    private void updateTankMoveButtonPosition()
    {
        // The knob follows the finger but stays within the radius. Example: an offset of (300,
        // 400) is 500 long, so with radius 100 it becomes (60, 80).
        Vector2 posDelta = _curTouchPos - _tankMoveControllerPos;
        float d1 = Vector2.Distance(_curTouchPos, _tankMoveControllerPos);
        if (d1 > _tankMoveControllerRadius)
        {
            posDelta = posDelta.normalized * _tankMoveControllerRadius;
        }

        _tankMoveAction_PressPoint.transform.localPosition = posDelta;
    }

    /// <summary>
    /// 操控模式的新手引导处理
    /// </summary>
    private void guideModeOpratuion()
    {
        // Overwrites the current touch position, so a guide callback run without an active touch
        // would throw here.
        UICamera.currentTouch.pos = Vector2.zero;
        _tankMoveAction_NormalOuter.gameObject.SetActive(true);
        _tankMoveAction_NormalPoint.gameObject.SetActive(true);
        _tankMoveAction_PressPoint.transform.localPosition = Vector3.zero;
        _isDragged = false;
        _tankMoveAction_PressOuter.gameObject.SetActive(false);
        _tankMoveAction_PressPoint.gameObject.SetActive(false);
        //强制设置玩家操控模式为炮姿模式
        SetTankControllMode(TankControlMode.CaoKongMode);
        // The current guide step must be a ModeOperationGuide, otherwise the as-cast gives null
        // and the call on the next line throws.
        GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.ShowGuideTipCirle(GuideTipCirle.None);
        (GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController.CurrentGuideStep as ModeOperationGuide).GuideAttackTank("NewbieGuide_ModeOperation_AttackLeftTank".Translate(), GameSystem.Instance.NewbieGuideManager.ThreeOtherID, "left");
    }
    #endregion
}
