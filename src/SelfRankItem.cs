/*
 * Base for the player's own rank row; Init does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class SelfRankItem : MonoBehaviour, ISelfRankItem
{
    public virtual void Init(RankDataItem rankDataItem)
    { 
    }
}
