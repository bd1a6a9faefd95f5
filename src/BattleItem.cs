using UnityEngine;

/// <summary>
/// Anything in a battle that the aim can lock on to: tanks (UserBattleBaseInfo), their hit areas
/// (AttackPartInfo), scene props (SceneItemBase) and the newbie guide's aim markers, which are
/// plain BattleItems.
/// </summary>
public class BattleItem : MonoBehaviour
{
    /// <summary>
    /// A plain item can be aimed at while its component is enabled and its object is shown;
    /// tanks, hit areas and scene props decide for themselves.
    /// </summary>
    public virtual bool IsAimAble()
    {
        return enabled && gameObject.activeInHierarchy;
    }
}
