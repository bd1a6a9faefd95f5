/*
 * Prop that tips over when any attack part touches it, then is destroyed once it has tilted 80
 * degrees. The trigger only latches the local player's transform; LateUpdate then adds one degree
 * of tilt per frame, so the fall speed follows the frame rate.
 */
using UnityEngine;

public class CrackUpItem : SceneItemBase
{
    Transform _currentCrackTransform;
    bool _isBeginDown;
    float _angle;
    bool _isNotSetAngle = true;

    void Start()
    {
        ItemType = SceneItemType.CanCrackUp;
    }

    void OnTriggerEnter(Collider collider)
    {
        AttackPartInfo apInfo = collider.transform.GetComponent<AttackPartInfo>();
        if (apInfo != null && IsEnableCrack() == true)
        {
            OnCrackItem();
        }
    }

    #region function
    private void OnCrackItem()
    {
        // Only the first contact starts the fall; later contacts change nothing.
        if (_currentCrackTransform == null)
        {
            _currentCrackTransform = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer;
            _isBeginDown = true;
        }
    }

    private void LateUpdate()
    {
        if (_isBeginDown == true)
        {
            setItemDown();
        }
    }

    private void setItemDown()
    {
        // The yaw is read once, so the tilt direction stays fixed even if the player turns during
        // the fall.
        if (_isNotSetAngle == true)
        {
            //Y轴角度值
            _angle = _currentCrackTransform.rotation.eulerAngles.y % 360;
            _isNotSetAngle = false;
        }

        Vector3 eulerAngles = transform.rotation.eulerAngles;

        // This splits the one-degree step between X and Z by yaw. At 0 it is (+1, 0, 0), at 90
        // about (0, 0, -1), and at 300 about (-0.87, 0, -0.5).
        if (_angle > 270)
        {
            eulerAngles += new Vector3(1 * Mathf.Sin(_angle * Mathf.Deg2Rad), 0, -1 * Mathf.Cos(_angle * Mathf.Deg2Rad));
        }
        else
        {
            eulerAngles += new Vector3(1 * Mathf.Cos(_angle * Mathf.Deg2Rad), 0, -1 * Mathf.Sin(_angle * Mathf.Deg2Rad));
        }

        transform.rotation = Quaternion.Euler(eulerAngles);

        // The 80 to 280 band catches both tilt directions. X rising from 0 reaches 80, while Z
        // falling from 0 wraps to 359 and reaches 280, each after about 80 frames.
        if (transform.rotation.eulerAngles.x >= 80 && transform.rotation.eulerAngles.x <= 280 || transform.rotation.eulerAngles.z >= 80 && transform.rotation.eulerAngles.z <= 280)
        {
            Destroy(gameObject);
        }
    }
    #endregion function
}
