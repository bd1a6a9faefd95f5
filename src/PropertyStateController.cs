/*
 * Shows a popup that lists active buffs as icon sprites with level labels and replays its alpha
 * tween each time it opens. BuffActiveInfo holds one icon's data, and PropertyStateInfo pairs a
 * state change with its text. Init must run once before ShowBuffActive, since it binds the grid,
 * tween, panel and close button.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;

public class PropertyStateController : MonoBehaviour
{
    private UIGrid _gdBuffList;
    private TweenAlpha _taSelf;
    private UIPanel _panelSelf;
    private UIButton _btnClose;
    public void Init()
    {
        _gdBuffList = transform.Find("Window/Grid").GetComponent<UIGrid>();
        _taSelf = transform.GetComponent<TweenAlpha>();
        _panelSelf = transform.GetComponent<UIPanel>();
        _btnClose = transform.Find("Window/BtnOK").GetComponent<UIButton>();
        EventDelegate.Set(_btnClose.onClick, () =>
        {
            this.gameObject.SetActive(false);
        });
    }


    /// <summary>
    /// Rebuilds the grid from scratch, with one SpBuff copy per entry carrying its icon and "Lv{n}"
    /// text. Alpha is set to 1 and the tween is restarted from its beginning, so every call replays
    /// it, even while the popup is already open.
    /// </summary>
    public void ShowBuffActive(List<BuffActiveInfo> activeInfo)
    {
        _gdBuffList.ClearChilddren();
        GameObject obj = null;
        Object spBuff = _gdBuffList.transform.GetGameParam("SpBuff");
        for (int i = 0; i < activeInfo.Count; i++)
        {
            obj = inistanceObj(spBuff, _gdBuffList.transform);
            obj.GetComponent<UISprite>().spriteName=activeInfo[i].IconName;
            obj.transform.Find("lv").GetComponent<UILabel>().text = string.Format("Lv{0}", activeInfo[i].Level);
        }

        transform.gameObject.SetActive(true);
        _gdBuffList.Reposition();
        _panelSelf.alpha = 1;
        _taSelf.ResetToBeginning();
        _taSelf.PlayForward();

    }

    /// <summary>
    /// Parents the copy, then resets its local position, scale and rotation so it starts at the
    /// grid's origin before Reposition places it.
    /// </summary>
    private GameObject inistanceObj(Object obj, Transform target)
    {
        GameObject res = (Instantiate(obj)) as GameObject;
        res.transform.parent = target;
        res.transform.localPosition = Vector3.zero;
        res.transform.localScale = Vector3.one;
        res.transform.localRotation = Quaternion.identity;
        return res;
    }

}

public class BuffActiveInfo
{
    #region spriteIconName
    /// <summary>
    /// 图标名称
    /// </summary>
    public string IconName { get; set; }
    #endregion

    #region level
    /// <summary>
    /// 图标等级
    /// </summary>
    public int Level { get; set; }
    #endregion

    #region buffList
    private List<t_buff_templete> _buffList;
    /// <summary>
    /// buff使用状态
    /// </summary>
    public List<t_buff_templete> BuffList
    {
        // Creates an empty list on first read, so the getter never returns null, even after null
        // has been assigned.
        get
        {
            if (_buffList == null)
            {
                _buffList = new List<t_buff_templete>();
            }
            return _buffList;
        }
        set { _buffList = value; }
    }
    #endregion
}

public class PropertyStateInfo
{
    public PropertyStateChange State { get; set; }
    public string Content { get; set; }
}
