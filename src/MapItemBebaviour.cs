/*
 * Handles one pairing of a map effect object with one collider touching it. MapItemManager creates
 * these and forwards collision enter, stay and exit to them. On enter, a fast-moving tank plays
 * the effect and, if the local player is close enough, an impact sound. While contact lasts,
 * freeze items spray particles from one pooled emitter per pairing. On exit, the emitter is
 * destroyed and the pairing unregisters itself.
 */
using System;
using EffectTools.Common;
using UnityEngine;

public class MapItemBebaviour
{
    public MapEffBase MapEff;  
    public Collider Collider;

    private ParticleEmitter _emitter;

    public void OnMapItemCollisionEnter(Collision c)
    {
        UserBattleBaseInfo user = GameSystem.Instance.CurGameLevelInfo.MapItemManager.GetPlayer(Collider);
        // The speed check uses the absolute value, so reversing faster than 4 also counts. The
        // sound plays only when the contact is within the "SoundEffMonitorDisance" game parameter
        // of the local player's tank.
        if (user && Mathf.Abs(user.GetTankCurrentMoveSpeed()) > 4f)
        {
            MapEff.PlayEffect();
            if (c.contacts.Length > 0)
            {
                Vector3 centerPos = c.contacts[0].point;

                float dis = Vector3.Distance(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, centerPos);
                int disCmp = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance");
                if (dis <= disCmp)
                {
                    GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Impact1, null, centerPos, null);
                }
            }
        }
    }

    public void OnMapItemCollisionStay(Collision c)
    {
        if (MapEff is MapFreeseItem)
        {
            MapFreeseItem freeseItem = MapEff as MapFreeseItem;

            if (freeseItem)
            {
                // The emitter is requested only while unset. The pool callback parents it under
                // the effect, resets its local transform, stores it and activates it.
                if (!_emitter)
                {
                    GameSystem.Instance.ObjectPoolManager.TakeObjByResName("MetalParticleEmitter", delegate(GameObject obj)
                       {
                           GameObject tempObj = obj;
                           tempObj.transform.parent = MapEff.transform;
                           tempObj.transform.localPosition = Vector3.zero;
                           tempObj.transform.localScale = Vector3.one;
                           tempObj.transform.localRotation = Quaternion.identity;
                           _emitter = tempObj.particleEmitter;
                           obj.gameObject.SetActive(true);
                       });
                }

                if (c.contacts.Length > 0)
                {
                    // Sorting by descending y picks the highest contact point. The emitter is
                    // placed there and pointed into the surface by negating the contact normal.
                    var contact = c.contacts.SortByCustom((x, y) => y.point.y.CompareTo(x.point.y))[0];
                    _emitter.transform.position = contact.point;
                    _emitter.transform.forward = contact.normal * -1;
                    _emitter.Emit();
                }
            }
        }

    }

    public void OnMapItemCollisionExit(Collision c)
    {
        if (_emitter && _emitter.gameObject)
        {
            // The emitter is destroyed with Object.Destroy, and removing this pairing means the
            // next contact with the same collider creates a fresh one.
            UnityEngine.Object.Destroy(_emitter.gameObject);
        }

        GameSystem.Instance.CurGameLevelInfo.MapItemManager.RemoveMapItemBehaviour(this);
    }
}
