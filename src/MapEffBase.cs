using System;
using UnityEngine;

/// <summary>
/// A map prop that reacts to tanks (fences, falling props): collisions with a player's tank are
/// handed to the level's MapItemManager through the static hooks it sets in InitMapItem, which
/// plays PlayEffect when a tank drives into the prop fast enough.
/// </summary>
public class MapEffBase : MonoBehaviour
{
    /// <summary>
    /// Whether a collider belongs to a player's tank (set by MapItemManager).
    /// </summary>
    public static EffectTools.Common.Func<Collider, bool> IsPlayer;

    /// <summary>
    /// Runs when a prop plays its hit effect: the hit effect object and the impact sound.
    /// </summary>
    public static Action<MapEffBase> OnHit;

    public static Action<MapEffBase, Collision> OnMapItemCollisionEnter;
    public static Action<MapEffBase, Collision> OnMapItemCollisionStay;
    public static Action<MapEffBase, Collision> OnMapItemCollisionExit;

    /// <summary>
    /// The effect shown where the prop is hit (set on the prefab); may be none.
    /// </summary>
    public GameObject EffOnHitPref;

    /// <summary>
    /// The prop's hit reaction: its own animation, then the shared hit handling.
    /// </summary>
    public virtual void PlayEffect()
    {
        Animation hitAnimation = GetComponent<Animation>();
        if (hitAnimation)
        {
            hitAnimation.Stop();
            hitAnimation.Play();
        }
        OnHit.Execute(this);
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
        if (isPlayerCollision(collision))
        {
            OnMapItemCollisionEnter.Execute(this, collision);
        }
    }

    protected virtual void OnCollisionStay(Collision collision)
    {
        if (isPlayerCollision(collision))
        {
            OnMapItemCollisionStay.Execute(this, collision);
        }
    }

    protected virtual void OnCollisionExit(Collision collision)
    {
        if (isPlayerCollision(collision))
        {
            OnMapItemCollisionExit.Execute(this, collision);
        }
    }

    private bool isPlayerCollision(Collision collision)
    {
        return IsPlayer != null && collision != null && IsPlayer(collision.collider);
    }
}
