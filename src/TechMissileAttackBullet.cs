/// <summary>
/// Behaves exactly like MissileAttackBullet; its DestroySelf override only calls the base version.
/// </summary>
public class TechMissileAttackBullet : MissileAttackBullet
{
    public override void DestroySelf()
    {
        base.DestroySelf();
    }
}
