/// <summary>
/// Unity layers the battle's line-of-sight checks look for, as GameLayer numbers them.
/// </summary>
public enum LayerMaskType
{
    /// <summary>
    /// Movement colliders of enemy (monster) tanks.
    /// </summary>
    EnemyTankMove = (int)GameLayer.TankMoveColliderMonster,

    /// <summary>
    /// The attack-part colliders of every tank, the local player's included.
    /// </summary>
    SelfAttackPart = (int)GameLayer.TankAttackCollider
}
