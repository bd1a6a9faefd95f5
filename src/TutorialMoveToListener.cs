/*
 * Trigger zone: when a collider carrying an AttackPartInfo of the current player's tank enters, it
 * runs OnTiggerCurPlayerTank once, clears it and destroys its own GameObject. With no callback
 * set, such entries do nothing and the object stays.
 */
using UnityEngine;
using System;

public class TutorialMoveToListener : MonoBehaviour
{

    private Action _onTiggerCurPlayerTank;
    public Action OnTiggerCurPlayerTank
    {
        get { return _onTiggerCurPlayerTank; }
        set { _onTiggerCurPlayerTank = value; }
    }

    private void OnTriggerEnter(Collider other)
    {
        var part = other.transform.GetComponent<AttackPartInfo>();

        if (part && part.UserBattleBaseInfo.FighterStatus.IsCurrentPlayer)
        {
            if (OnTiggerCurPlayerTank != null)
            {
                OnTiggerCurPlayerTank.Invoke();
                OnTiggerCurPlayerTank = null;
                Destroy(gameObject);
            }
        }
        
    }
}
