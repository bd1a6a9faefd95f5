/*
 * Shared base for breakable scene props. Execute and OnBulletHit each record whether they arrived
 * first, so subclasses can destroy the object when the second of the two arrives. The base also
 * spins the prop around Y when a subclass enables rotation, plays destruction sounds only near the
 * local player, and unregisters the prop from the level's SceneItemsController when Unity destroys
 * it. Its lookups resolve a detail id to config rows.
 */
using Net.Model;
using UnityEngine;

public class SceneItemBase : BattleItem
{
    public float RotateSpeed = 60;
    public bool IsExecuteFirst = false;
    public bool IsOnBulletHitFirst = false;
    public int ItemID = 0;
    public SceneItemType ItemType;
    public string ShootID = null;

    public override bool IsAimAble()
    {
        return true;
    }

    void FixedUpdate()
    {
        if (IsEnableRotate() == true)
        {
            // RotateSpeed is in degrees per second, so the default 60 makes one full turn every 6
            // seconds.
            transform.Rotate(0, RotateSpeed * Time.fixedDeltaTime, 0);
        }
    }

    #region function

    public virtual void PlayDestroySceneSoundEff(SoundManager.SoundMode soundEff)
    {
        var mainPlayerPos = GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position;

        float distance = Vector3.Distance(mainPlayerPos, transform.position);

        int monitorDis = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance");

        //只有声音监听和场景道具的距离小于配置的值才会播放音效
        if (distance <= monitorDis)
        {
            GameSystem.Instance.SoundManager.Play(soundEff, null, transform.position, null);
        }
    }

    public virtual void OnDestroy()
    {
        GameSystem.Instance.CurGameLevelInfo.SceneItemsController.RemoveSceneItemList(ItemID);
    }

    public virtual bool IsEnableCrack()
    {
        return true;
    }

    public virtual bool IsEnableDrop()
    {
        return true;
    }

    public virtual bool IsEnableExplode()
    {
        return true;
    }

    public virtual bool IsEnableRotate()
    {
        return false;
    }

    public virtual void Execute(long uid)
    {
        // Through these two methods, each flag is set only if the other is not, so at most one is
        // ever true.
        if (IsOnBulletHitFirst == false)
        {
            IsExecuteFirst = true;
        }
    }

    public virtual void OnBulletHit()
    {
        if (IsExecuteFirst == false)
        {
            IsOnBulletHitFirst = true;
        }
    }

    /// <summary>
    /// Two-step lookup from a detail id to its type row. The id must exist in the details table,
    /// because the found row is dereferenced without a check.
    /// </summary>
    public Net.Model.t_scence_item_templete GetItemTemplate(int id)
    {
        var item = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_details_templete_List.Find(p => p.id == id);
        var template = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_templete_List.Find(p => p.id == item.type_id);
        return template;
    }

    public Net.Model.t_scence_item_details_templete GetDetailsTemplate(int id)
    {
        var item = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_details_templete_List.Find(p => p.id == id);
        return item;
    }

    #endregion

}
