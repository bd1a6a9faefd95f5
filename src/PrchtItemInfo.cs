/*
 * Drops a pooled object from a height of 50 toward the ground. Once it lands, it hands its drop
 * and prop IDs and ground position to the level's drop controller, returns the object to the pool,
 * and removes this component.
 */
using UnityEngine;

public class PrchtItemInfo : MonoBehaviour
{

    public long DropID;

    public int DropPropID;

    /// <summary>
    /// 位置信息
    /// </summary>
    public Vector3 Pos;

    private bool _isOnGround = false;

    public float FallSpeed = 6;

    //初始化数据
    public void InitData(long _dID, int _dpID, Vector3 _pos)
    {
        Pos = _pos;
        // Height is forced to 50, so at the default FallSpeed of 6 the fall takes about 8.3
        // seconds.
        Pos.y = 50;
        DropID = _dID;
        DropPropID = _dpID;
        transform.position = Pos;
    } 
  

    void Update()
    {

        if (transform.position.y > 0)
        {
            Vector3 newPos = transform.position;
            newPos.y -= FallSpeed * Time.deltaTime;
            transform.position = newPos;
            // The _isOnGround flag limits the landing work to the first frame that reaches y <= 0.
            if (newPos.y <= 0 && !_isOnGround)
            {
                _isOnGround = true;
                Pos.y = 0;
                // Failures are only logged, so the object still goes back to the pool.
                try
                {
                    addDropProp();
                }
                catch (System.Exception err)
                {
                    Logger.LogError("添加道具失败：" + err.Message);
                }
                GameSystem.Instance.ObjectPoolManager.GiveBackObj(this.gameObject);
                // Removes only this component, not the GameObject, so this Update no longer runs
                // on it.
                Destroy(this);
            }    
        }
    }

    /// <summary>
    /// 将道具添加只游戏中
    /// </summary>
    private void addDropProp()
    {
        DropPropItemInfo info = new DropPropItemInfo();
        info.DropID = DropID;
        info.DropPropID = DropPropID;
        info.DropX = Pos.x;
        info.DropZ = Pos.z;
        GameSystem.Instance.CurGameLevelInfo.DropController.AddDropProp(info);
    }
}
