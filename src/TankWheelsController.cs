/*
 * Drives the wheels of a tank from its move speed. Init wraps each direct child whose name starts
 * with "wheel" in a TankWheelItem with turning disabled and initialises them all. UpdateTankWheels
 * gives the speed a sign using the same rules as the track scrolling and passes it to every wheel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TankWheelsController : MonoBehaviour
{
    private UserBattleBaseInfo _user;
    private List<TankWheelItem> _wheels = new List<TankWheelItem>();

    public TankWheelsController()
    {

    }

    public void Init(UserBattleBaseInfo user)
    {
        _user = user;
        // Only direct children are checked, with a case-insensitive name test.
        foreach (Transform child in transform)
        {
            string childName = child.name.ToLower();
            if (childName.StartsWith("wheel"))
            {
                TankWheelItem item = new TankWheelItem();
                item.TankWheelRoot = child;
                item.IsEnableTurn = false;
                _wheels.Add(item);
            }
        }

        // Each item is initialised after the list is built, and Init may reparent its root when
        // turning is enabled.
        foreach (TankWheelItem item in _wheels)
        {
            item.Init();
        }
    }

    public void UpdateTankWheels()
    {
        if (_user)
        {
            float speed = _user.GetTankCurrentMoveSpeed();
            TankControlMode controlMode = this._user.GetTankControlMode();
            // In this mode the wheels run backward when the hull and turret face opposite ways. In
            // the other mode the backward flag decides the sign.
            if (controlMode == TankControlMode.JiaShiMode)
            {
                float dotProduct = Vector3.Dot(_user.PlayerContainer.forward.normalized, _user.TankTurretContainer.forward.normalized);
                if (dotProduct < 0)
                {
                    speed *=-1;
                }
            }
            else
            {
                if (_user.FighterStatus.IsBackwardOnControlMode2)
                {
                    speed =-Mathf.Abs(speed);
                }
                else
                {
                    speed = Mathf.Abs(speed);
                }
            }

            
            for (int i = 0; i < _wheels.Count; i++)
            {
                // The zero direction is never used, because every wheel made in Init has turning
                // disabled.
                _wheels[i].UpdateTankWheel(speed, Vector3.zero);
            }
        }
    }
}
