/*
 * Spins one tank wheel around its local x axis by the distance travelled, and can also turn a
 * wheel toward a given direction. When turning is enabled, Init puts a new container between the
 * wheel root and its parent, and UpdateTankWheel then rotates that container.
 */
using System;
using UnityEngine;

public class TankWheelItem
{
    private Transform _tankWheelContainer;
    public Transform TankWheelRoot;
    public bool IsEnableTurn;
    private Transform _tankWheel;
    private float _wheelLength;
    public float WheelRadius = 1.5f;
    public void Init()
    {
        if (IsEnableTurn)
        {
            // The container takes over the root's local scale, position and rotation. The root is
            // then reset to identity under it, so its world pose stays the same.
            _tankWheelContainer = ( new GameObject("Container" + TankWheelRoot.name)).transform;
            _tankWheelContainer.parent = TankWheelRoot.parent;
            _tankWheelContainer.localScale = TankWheelRoot.localScale;
            _tankWheelContainer.localPosition = TankWheelRoot.localPosition;
            _tankWheelContainer.localRotation = TankWheelRoot.localRotation;
            TankWheelRoot.parent = _tankWheelContainer;
            TankWheelRoot.localScale = Vector3.one;
            TankWheelRoot.localPosition = Vector3.zero;
            TankWheelRoot.localRotation = Quaternion.identity;
        }

        _tankWheel = TankWheelRoot;
        // Spins the first child whose name starts with "wheel", ignoring case. If there is none,
        // the root itself spins.
        foreach (Transform child in TankWheelRoot)
        {
            if (child.name.ToLower().StartsWith("wheel"))
            {
                _tankWheel = child;
                break;
            }
        }
        // With the default radius of 1.5 this is about 4.712.
        _wheelLength = Mathf.PI * WheelRadius;
    }

    public void UpdateTankWheel(float speed, Vector3 frontWheelDir)
    {
        //根据速度旋转轮子
        if (speed != 0)
        {
            float distance = Time.deltaTime * speed;
            // Example: speed 10 at deltaTime 0.02 moves 0.2, so the wheel turns 0.2 / 4.712 × 360
            // ≈ 15.3 degrees.
            float angle = distance / _wheelLength * 360;
            _tankWheel.Rotate(angle, 0, 0);
        }

        // Turning applies only when it was enabled before Init, since only then is the container
        // created.
        if (IsEnableTurn && _tankWheelContainer)
        {
            _tankWheelContainer.rotation = Quaternion.LookRotation(frontWheelDir);
        }
    }
}
