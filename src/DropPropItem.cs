/*
 * Spins a dropped item about its vertical axis and, when the current player's fighter touches its
 * trigger, asks the level's drop controller to pick up this drop.
 */
using UnityEngine;

/// <summary>
/// 道具类
/// </summary>
public class DropPropItem : MonoBehaviour {

    public long dropID;

    public bool isTrigger = true;

    private float _rotateSpeed = 60;

    void Update() {
        transform.Rotate(0, _rotateSpeed * Time.deltaTime, 0);
    }

    void OnTriggerEnter(Collider collider) {
        AttackPartInfo part = collider.transform.GetComponent<AttackPartInfo>();
        if (part != null) {
            FighterStatus status = part.UserBattleBaseInfo.FighterStatus;
            if (status != null) {
                if (status.IsCurrentPlayer && isTrigger) {
                    // Cleared first so that later trigger entries request the pickup only once.
                    isTrigger = false;
                    PickUPProp();
                }
            }
        }
    }

    void PickUPProp() {
        GameSystem.Instance.CurGameLevelInfo.DropController.PickUPProp(dropID);
    }
}
