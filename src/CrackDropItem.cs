/*
 * Breakable box prop. A bullet hit plays the box-destroy sound when in range and hides the prop at
 * once, but the object is destroyed only after both the hit and Execute have arrived.
 */
using Net.Model;
using UnityEngine;

public class CrackDropItem : SceneItemBase
{
    void Start()
    {
        ItemType = SceneItemType.CrackDrop;
    }

    #region override
    public override void OnBulletHit()
    {
        base.OnBulletHit();

        PlayDestroySceneSoundEff(SoundManager.SoundMode.DestroyBox);
        gameObject.SetActive(false);
        if (IsExecuteFirst)
        {
            Logger.Log("OnBulletHit Destroy");
            Destroy(gameObject);
        }
    }

    public override void Execute(long uid)
    {
        base.Execute(uid);
        if (IsOnBulletHitFirst)
        {
            Logger.Log("Execute Destroy");
            Destroy(gameObject);
        }
    }
    #endregion override
}
