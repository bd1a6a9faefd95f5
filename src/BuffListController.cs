/*
 * Collects buff descriptions for display. The object hides itself at Start and the first
 * FillBuffDescription shows it again. Each description is appended to a list created on first
 * access, and the UIGrid is likewise looked up from a child named Grid the first time it is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuffListController : MonoBehaviour
{
    private UIGrid _buffItemGrid;

    private List<BuffDescriptionInfo> _listBuffDescriptionInfo;

    #region Properties

    public UIGrid BuffItemGrid
    {
        get
        {
            if (_buffItemGrid == null)
            {
                _buffItemGrid = transform.Find("Grid").GetComponent<UIGrid>();
            }

            return _buffItemGrid;
        }
    }

    public List<BuffDescriptionInfo> ListBuffDescriptionInfo
    {
        get
        {
            if (_listBuffDescriptionInfo == null)
            {
                _listBuffDescriptionInfo = new List<BuffDescriptionInfo>();
            }

            return _listBuffDescriptionInfo;
        }
    }

    #endregion

    // Use this for initialization
    void Start()
    {
        //初始 buff 隐藏
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Entries are appended even if equal to earlier ones. If this runs before Start, Start will
    /// hide the object again.
    /// </summary>
    public void FillBuffDescription(BuffDescriptionInfo buffList)
    {
        if (!gameObject.IsActive())
        {
            gameObject.SetActive(true);
        }
        ListBuffDescriptionInfo.Add(buffList);
    }

    // Update is called once per frame
    void Update()
    {

    }
}

/// <summary>
/// Plain data record passed to FillBuffDescription.
/// </summary>
public class BuffDescriptionInfo
{
    public string BuffDescription;
    public int BuffTime;
}
