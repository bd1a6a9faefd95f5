/*
 * Explosive scene prop. When Execute names the local player, it gathers the attack parts inside
 * the configured blast radius, keeps one nearest part per user with its horizontal distance, and
 * sends that list through the network proxy. A bullet hit plays the oil-destroy sound and hides
 * the prop. The object is destroyed only once both Execute and the hit have arrived, and whichever
 * comes second does the Destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CrackExplodeItem : SceneItemBase
{
    private List<ExplodeItems> itemList;
    void Start()
    {
        ItemType = SceneItemType.CrackExplode;
        itemList = new List<ExplodeItems>();
    }

    /// <summary>
    /// Distance from the prop to the nearest point on the collider's bounding box. It is zero when
    /// the prop's position lies inside those bounds.
    /// </summary>
    private float getDis(Collider c)
    {
        return Vector3.Distance(c.ClosestPointOnBounds(transform.position), transform.position);
    }

    #region override
    public override void Execute(long uid)
    {
        base.Execute(uid);
        if (GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.UserID == uid)
        {
            try
            {
                // Colliders are ordered by getDis with an ascending comparer, so the first part
                // met for a user is that user's nearest. Later parts of the same user are skipped
                // by isPlayerExist.
                List<Collider> list = Physics.OverlapSphere(transform.position, GetItemTemplate(ItemID).radius).Where(p => p != null).ToList().SortByCustom((Collider x, Collider y) => getDis(x).CompareTo(getDis(y)));
                foreach (Collider c in list)
                {
                    AttackPartInfo ap = c.GetComponent<AttackPartInfo>();
                    if (ap != null)
                    {
                        if (!isPlayerExist(ap.UserBattleBaseInfo.UserID))
                        {
                            ExplodeItems item = new ExplodeItems();
                            item.UID = ap.UserBattleBaseInfo.UserID;
                            item.PartMode = ap.AttackPartMode;
                            var point = c.ClosestPointOnBounds(transform.position);
                            // Only X and Z count. With the prop at the origin and the closest
                            // point at (3, 5, 4), this records 5 rather than the 3D distance of
                            // about 7.07.
                            var dis = Mathf.Abs(Vector2.Distance(new Vector2(transform.position.x, transform.position.z), new Vector2(point.x, point.z)));
                            item.Redius = dis;
                            itemList.Add(item);
                        }
                    }
                }
            }

            catch (Exception ex)
            {
                Logger.LogError(ex.Message);
            }

            foreach (ExplodeItems item in itemList)
            {
                Logger.Log("UID:[" + item.UID + "] PartMode:[" + item.PartMode.ToString() + "] Distance:[" + item.Redius + "]");
            }

            // This runs even when the gather threw, sending whatever entries were added before the
            // exception.
            GameSystem.Instance.NetworkProxy.SendExplodeInfo(ItemID, itemList);
        }
        if (IsOnBulletHitFirst)
        {
            Logger.Log("Execute Destroy");
            Destroy(gameObject);
        }
    }

    public override void OnBulletHit()
    {
        base.OnBulletHit();
        
        PlayDestroySceneSoundEff(SoundManager.SoundMode.DestroyOil);

        gameObject.SetActive(false);
        if (IsExecuteFirst)
        {
            Logger.Log("OnBulletHit Destroy");
            Destroy(gameObject);
        }
    }
     
    #endregion override

    private bool isPlayerExist(long uid)
    {
        ExplodeItems item = itemList.Find(p => p.UID == uid);
        if (item != null)
        {
            return true;
        }
        return false;

    }
}

/// <summary>
/// One entry per affected user, holding the nearest part's mode and its horizontal distance in
/// Redius.
/// </summary>
public class ExplodeItems
{
    public long UID { set; get; }
    public AttackPartMode PartMode;
    public float Redius;
}
