/*
 * Watches the flag-zone trigger on a capture map and tells the server through ChangeOccupyState
 * when the local player's tank enters or leaves the capture radius. On maps whose battle_mode is
 * not 2, the object deactivates itself at Start. _isEnterFlagArea records the last state sent, so
 * a message goes out only when that state changes.
 */
using UnityEngine;
using Net.Model;

public class OccupyFlagController : MonoBehaviour
{
    private t_map_templete _curMapTemplate = null;

    public t_map_templete CurMapTemplate
    {
        get
        {
            if (_curMapTemplate == null)
            {
                // Cached on the first successful lookup by MapID, so a later change of MapID does
                // not refresh it.
                _curMapTemplate = GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.id == GameSystem.Instance.CurGameLevelInfo.MapID);
            }
            return _curMapTemplate;
        }
    }

    void Start()
    {
        if (CurMapTemplate.battle_mode != 2)
        {
            this.gameObject.SetActive(false);
        }
    }

    void OnTriggerExit(Collider c)
    {
        if (c.collider)
        {
            if (c.collider.transform.parent)
            {
                // Only a collider whose parent carries the local player's controller counts; other
                // tanks leaving the trigger send nothing.
                CurrentPlayerBattleController userInfo = c.collider.transform.parent.GetComponent<CurrentPlayerBattleController>();
                if (userInfo)
                {
                    if (_isEnterFlagArea)
                    {
                        //自己离开
                        _isEnterFlagArea = false;
                        GameSystem.Instance.NetworkProxy.ChangeOccupyState(false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// True after an enter message has been sent and until the matching leave message.
    /// </summary>
    private bool _isEnterFlagArea = false;

    /// <summary>
    /// Being inside the trigger is not enough: the tank's box-collider centre must be within the
    /// map's radius of the trigger's bounds centre. For example, with radius 5, a distance of 4.2
    /// sends enter once, and later drifting to 6 while still inside the trigger sends leave.
    /// </summary>
    void OnTriggerStay(Collider c)
    {
        if (c.collider)
        {
            if (c.collider.transform.parent)
            {
                CurrentPlayerBattleController userInfo = c.collider.transform.parent.GetComponent<CurrentPlayerBattleController>();
                if (userInfo)
                {
                    //计算当前坦克半径
                    Vector3 centerPos = userInfo.PlayerContainer.GetComponent<BoxCollider>().bounds.center;

                    Vector3 signPos = this.collider.bounds.center;

                    float dis = Vector3.Distance(centerPos, signPos);


                    if (dis <= CurMapTemplate.radius)
                    {
                        if (!_isEnterFlagArea)
                        {
                            _isEnterFlagArea = true;
                            GameSystem.Instance.NetworkProxy.ChangeOccupyState(true);
                        }
                    }
                    else
                    {
                        if (_isEnterFlagArea)
                        {
                            _isEnterFlagArea = false;
                            GameSystem.Instance.NetworkProxy.ChangeOccupyState(false);

                        }
                    }
                }
            }
        }
    }
}
