using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives a robot tank (monster) from the server's orders: a path to drive along (ScRobotMove), a
/// player to aim at (ScRobotFollowAimTarget) and a stop with its exact final pose (ScRobotStopMove).
/// Each order is an AI item run on the robot's physics steps: the move item turns the turret and
/// then the hull toward the next point before driving there; the aim item keeps the turret on the
/// aimed player, and while it runs the hull turns straight toward the path instead.
/// </summary>
public class RobotAIManager
{
    /// <summary>
    /// Drives the robot through the points of a path, one after another.
    /// </summary>
    private class MoveAIItem : IRobotAIItem
    {
        private readonly Queue<Vector3> _moveTargetQueue;
        private bool _isRunning;
        private bool _isComplate;
        private int _shownTargetCount;

        public MoveAIItem(List<Vector3> moveTargetList)
        {
            _moveTargetQueue = new Queue<Vector3>(moveTargetList);
        }

        public RobotAIManager RobotAIManager { get; set; }

        public bool IsComplate { get { return _isComplate; } }

        public bool IsRunning { get { return _isRunning; } }

        public Action<IAI> OnComplate { get; set; }

        /// <summary>
        /// True while the robot is driving (not turning) toward its next point.
        /// </summary>
        public bool IsDriving { get; private set; }

        public void Begin()
        {
            _isRunning = true;
            _isComplate = false;
            _shownTargetCount = _moveTargetQueue.Count;
            RobotAIManager.RobotPlayerBattleController.ShowMoveTargetList(new List<Vector3>(_moveTargetQueue));
            checkComplate();
        }

        /// <summary>
        /// Keeps the robot's shown path (debug display) to the points still ahead.
        /// </summary>
        public void Update()
        {
            if (_isRunning && _moveTargetQueue.Count != _shownTargetCount)
            {
                _shownTargetCount = _moveTargetQueue.Count;
                RobotAIManager.RobotPlayerBattleController.ShowMoveTargetList(new List<Vector3>(_moveTargetQueue));
            }
        }

        public void FixedUpdate()
        {
            if (!_isRunning)
            {
                return;
            }

            RobotPlayerBattleController robot = RobotAIManager.RobotPlayerBattleController;
            Vector3 target = _moveTargetQueue.Peek();
            IsDriving = false;
            if (RobotAIManager.IsAiming)
            {
                // The turret belongs to the aim; the hull faces the path by itself.
                robot.BottomAimPosImmediat(target);
                driveTo(robot, target);
            }
            else if (!robot.IsTurretAimedTo(robot.GetTurretAimRemainAngle(target)))
            {
                robot.FixedUpdateUserTurretAim(target);
            }
            else
            {
                robot.SyncTankBottomEulerToTurret();
                if (robot.IsTankBottomAimedTo(robot.GetBottomAimRemainAngle(target)))
                {
                    driveTo(robot, target);
                }
            }
        }

        public void Stop()
        {
            _isRunning = false;
            IsDriving = false;
        }

        private void driveTo(RobotPlayerBattleController robot, Vector3 target)
        {
            IsDriving = true;
            robot.FixedUpdateUserMoving(target);
            if (robot.CheckIsMovedTo(target))
            {
                _moveTargetQueue.Dequeue();
                checkComplate();
            }
        }

        private void checkComplate()
        {
            if (_moveTargetQueue.Count == 0)
            {
                _isRunning = false;
                _isComplate = true;
                IsDriving = false;
                OnComplate.Execute(this);
            }
        }
    }

    /// <summary>
    /// Keeps the robot's turret on one player until stopped or the player is gone.
    /// </summary>
    private class AimAIItem : IRobotAIItem
    {
        private readonly long _aimUserID;
        private bool _isRunning;
        private bool _isComplate;

        public AimAIItem(long aimUserID)
        {
            _aimUserID = aimUserID;
        }

        public RobotAIManager RobotAIManager { get; set; }

        public bool IsComplate { get { return _isComplate; } }

        public bool IsRunning { get { return _isRunning; } }

        public Action<IAI> OnComplate { get; set; }

        /// <summary>
        /// True while the turret is still turning toward the player.
        /// </summary>
        public bool IsTurning { get; private set; }

        public void Begin()
        {
            _isRunning = true;
            _isComplate = false;
        }

        /// <summary>
        /// Ends the aim when the aimed player has died or left the battle.
        /// </summary>
        public void Update()
        {
            if (_isRunning)
            {
                UserBattleBaseInfo aimUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(_aimUserID);
                if (aimUser == null || !aimUser.FighterStatus.IsLive)
                {
                    _isRunning = false;
                    _isComplate = true;
                    IsTurning = false;
                    OnComplate.Execute(this);
                }
            }
        }

        public void FixedUpdate()
        {
            if (!_isRunning)
            {
                return;
            }

            UserBattleBaseInfo aimUser = GameSystem.Instance.CurGameLevelInfo.BattleController.GetPlayer(_aimUserID);
            if (aimUser != null)
            {
                RobotPlayerBattleController robot = RobotAIManager.RobotPlayerBattleController;
                Vector3 aimPos = aimUser.PlayerContainer.position;
                IsTurning = !robot.IsTurretAimedTo(robot.GetTurretAimRemainAngle(aimPos));
                robot.FixedUpdateUserTurretAim(aimPos);
            }
        }

        public void Stop()
        {
            _isRunning = false;
            IsTurning = false;
        }
    }

    /// <summary>
    /// The robot this manager drives (set by TankBuilder).
    /// </summary>
    public RobotPlayerBattleController RobotPlayerBattleController;

    private MoveAIItem _moveAI;
    private AimAIItem _aimAI;

    /// <summary>
    /// Whether the robot is keeping its turret on a player.
    /// </summary>
    public bool IsAiming
    {
        get { return _aimAI != null && _aimAI.IsRunning; }
    }

    /// <summary>
    /// Drives along the given points, replacing the path being driven.
    /// </summary>
    public void BeginMove(List<Vector3> moveTargetList)
    {
        stopMove();
        if (moveTargetList != null && moveTargetList.Count > 0)
        {
            _moveAI = new MoveAIItem(moveTargetList);
            _moveAI.RobotAIManager = this;
            _moveAI.OnComplate = onAIComplate;
            _moveAI.Begin();
        }
    }

    /// <summary>
    /// Keeps the turret on the player, replacing any earlier aim.
    /// </summary>
    public void BeginAim(long aimUserID)
    {
        StopAimUser();
        _aimAI = new AimAIItem(aimUserID);
        _aimAI.RobotAIManager = this;
        _aimAI.OnComplate = onAIComplate;
        _aimAI.Begin();
    }

    public void StopAimUser()
    {
        if (_aimAI != null)
        {
            _aimAI.Stop();
            _aimAI = null;
        }
    }

    /// <summary>
    /// Stops driving and puts the robot in the pose the server ended it in: at tankPos, the hull
    /// facing bottomForwardPos and the turret facing turretForwardPos.
    /// </summary>
    public void Stop(Vector3 tankPos, Vector3 bottomForwardPos, Vector3 turretForwardPos)
    {
        stopMove();
        RobotPlayerBattleController.UserRigidbody.transform.position = tankPos;
        RobotPlayerBattleController.BottomAimPosImmediat(bottomForwardPos);
        RobotPlayerBattleController.TurretAimPosImmediat(turretForwardPos);
    }

    /// <summary>
    /// The robot died: every order ends.
    /// </summary>
    public void OnDead()
    {
        stopMove();
        StopAimUser();
    }

    public void Update()
    {
        if (_moveAI != null)
        {
            _moveAI.Update();
        }
        if (_aimAI != null)
        {
            _aimAI.Update();
        }
    }

    public void FixedUpdate()
    {
        if (RobotPlayerBattleController == null || !RobotPlayerBattleController.FighterStatus.IsLive)
        {
            return;
        }
        // The aim runs first, so the path item sees whether the turret is taken.
        if (_aimAI != null)
        {
            _aimAI.FixedUpdate();
        }
        if (_moveAI != null)
        {
            _moveAI.FixedUpdate();
        }
    }

    /// <summary>
    /// The robot's speed (the move speed the server gave) while it drives, 0 otherwise; it drives
    /// the wheel and track animations and the map props' hit check.
    /// </summary>
    public float GetTankCurrentMoveSpeed()
    {
        float speed = 0;
        if (_moveAI != null && _moveAI.IsDriving)
        {
            speed = RobotPlayerBattleController.FighterStatus.CurrentTankStatusInfo.MoveSpeedTo;
        }
        return speed;
    }

    /// <summary>
    /// The turret's turning speed while the aim still turns it, 0 otherwise.
    /// </summary>
    public float GetTankCurrentTurretRotateSpeed()
    {
        float speed = 0;
        if (_aimAI != null && _aimAI.IsTurning)
        {
            speed = TankMoveController.TurretRotateSpeed;
        }
        return speed;
    }

    private void stopMove()
    {
        if (_moveAI != null)
        {
            _moveAI.Stop();
            _moveAI = null;
        }
    }

    private void onAIComplate(IAI ai)
    {
        if (ai == _moveAI)
        {
            _moveAI = null;
        }
        else if (ai == _aimAI)
        {
            _aimAI = null;
        }
    }
}
