/*
 * Switches the tank rigidbody between kinematic when stopped and dynamic with drag 30 when moving;
 * the reset makes it dynamic with zero drag.
 */
using UnityEngine;

/// <summary>
/// 冻结坦克刚体
/// </summary>
public class FreezeTankRigidbodyController : MonoBehaviour
{
    public void ResetFreezeRigidbodyState()
    {
        rigidbody.isKinematic = false;
        rigidbody.drag = 0;
    }

    public void SetMoveState(bool isMove)
    {
        if (isMove)
        {
            rigidbody.isKinematic = false;
            rigidbody.drag = 30;
        }
        else
        {
            rigidbody.isKinematic = true;
            rigidbody.drag = 0;
        }
    }
}
