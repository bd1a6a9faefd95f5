/*
 * Links map effect objects to battle logic by installing static callbacks on MapEffBase, so events
 * reach a manager only after its InitMapItem runs. One MapItemBebaviour is kept for each pairing
 * of effect and collider. It is created by the first collision event that names the pairing and
 * removed when that pairing's exit is handled. The manager also decides whether a collider belongs
 * to a tank and spawns hit effects and sounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EffectTools.Common;
using UnityEngine;

//可钩到Map上的物体进行交互
public class MapItemManager
{
    private List<MapItemBebaviour> _mapItemList = new List<MapItemBebaviour>();

    public void InitMapItem()
    {
        // The hooks are static, so the last manager to call this receives the events of every
        // MapEffBase.
        MapEffBase.IsPlayer = new EffectTools.Common.Func<Collider, bool>(isPlayer);
        MapEffBase.OnHit = onHit;
        MapEffBase.OnMapItemCollisionEnter = OnMapItemCollisionEnter;
        MapEffBase.OnMapItemCollisionStay = OnMapItemCollisionStay;
        MapEffBase.OnMapItemCollisionExit = OnMapItemCollisionExit;
    }

    public void RemoveMapItemBehaviour(MapItemBebaviour mapItem)
    {
        if (_mapItemList.Contains(mapItem))
        {
                _mapItemList.Remove(mapItem);
        }
    }

    #region MapItemEvent
    private void OnMapItemCollisionEnter(MapEffBase mapEff, Collision c)
    {
        MapItemBebaviour mapItem = getMapItem(mapEff, c);
        if (mapItem != null)
        {
            mapItem.OnMapItemCollisionEnter(c);
        }
    }

    private void OnMapItemCollisionStay(MapEffBase mapEff, Collision c)
    {
        MapItemBebaviour mapItem = getMapItem(mapEff, c);
        if (mapItem != null)
        {
            mapItem.OnMapItemCollisionStay(c);
        }
    }

    private void OnMapItemCollisionExit(MapEffBase mapEff, Collision c)
    {
        MapItemBebaviour mapItem = getMapItem(mapEff, c);
        if (mapItem != null)
        {
            mapItem.OnMapItemCollisionExit(c);
        }
    }

    /// <summary>
    /// Returns null, and forwards nothing, when the collision is null or has no contacts. Otherwise
    /// it takes the highest contact and matches on both the effect and the other collider's
    /// transform, so two colliders touching one effect get two entries. A stay or exit with no
    /// earlier entry still creates one; an exit then removes it again at once.
    /// </summary>
    private MapItemBebaviour getMapItem(MapEffBase mapEff,Collision c)
    {
        MapItemBebaviour mapItem = null;

        if (c != null && c.contacts.Length > 0)
        {
            var contact = c.contacts.SortByCustom((x, y) => y.point.y.CompareTo(x.point.y))[0];
            mapItem = _mapItemList.Find(p => p.MapEff == mapEff
                && p.Collider != null
                && contact.otherCollider != null
                && p.Collider.transform == contact.otherCollider.transform);
            if (mapItem == null)
            {
                mapItem = new MapItemBebaviour() { Collider = contact.otherCollider, MapEff = mapEff };
                _mapItemList.Add(mapItem);
            }
        }

        return mapItem;
    }

    /// <summary>
    /// A collider counts as a player if it has an AttackPartInfo itself or if its direct parent has
    /// a UserBattleBaseInfo; no higher ancestors are checked.
    /// </summary>
    private bool isPlayer(Collider c)
    {
        bool isPlayer = false;
        if (c)
        {
            AttackPartInfo partInfo = c.GetComponent<AttackPartInfo>();
            if (partInfo)
            {
                isPlayer = true;
            }
            else if (c.transform.parent)
            {
                UserBattleBaseInfo userInfo = c.transform.parent.GetComponent<UserBattleBaseInfo>();
                if (userInfo)
                {
                    isPlayer = true;
                }
            }
        }

        return isPlayer;
    }

    /// <summary>
    /// Applies the same two rules as isPlayer, returning the part's owner or the parent's info, or
    /// null if neither matches.
    /// </summary>
    public UserBattleBaseInfo GetPlayer(Collider c)
    {
        UserBattleBaseInfo targetPlayer = null;
        AttackPartInfo partInfo = c.GetComponent<AttackPartInfo>();
        if (partInfo)
        {
            targetPlayer = partInfo.UserBattleBaseInfo;
        }
        else if (c.transform.parent)
        {
            UserBattleBaseInfo userInfo = c.transform.parent.GetComponent<UserBattleBaseInfo>();
            if (userInfo)
            {
                targetPlayer = userInfo;
            }
        }

        return targetPlayer;
    }

    /// <summary>
    /// The hit prefab is placed at the effect's position under the effect's parent; if it has an
    /// EffectController, it is set to auto-destroy and played. Only falldown items also play an
    /// impact sound, limited to the same game-parameter distance from the local player.
    /// </summary>
    private void onHit(MapEffBase mapEff)
    {
        if (mapEff.EffOnHitPref)
        {
            GameObject effOnHit = UnityEngine.Object.Instantiate(mapEff.EffOnHitPref) as GameObject;
            effOnHit.transform.parent = mapEff.transform.parent;
            effOnHit.transform.position = mapEff.transform.position;
            effOnHit.transform.localScale = Vector3.one;
            effOnHit.transform.localRotation = Quaternion.identity;
            EffectController effController = effOnHit.GetComponent<EffectController>();
            if (effController)
            {
                effController.IsAutoDestroy = true;
                effController.Play();
            }
        }

        if (mapEff is MapFalldownItem)
        {
            float dis = Vector3.Distance(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, mapEff.transform.position);
            int disCmp = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance");
            if (dis <= disCmp)
            {
                GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.Impact2, null, mapEff.transform.position, null);
            }
        }
    }
    #endregion
}
