/*
 * Builds and looks up the guide UIs. Init attaches one guide component to each named child, runs
 * its InitUI and registers it under its GuideStatus. GetUI returns the registered guide, or null
 * for a status with none, and both collections are created lazily on first access.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIGuideManager : MonoBehaviour
{
    /// <summary>
    /// Keyed by GuideStatus, filled by Init and read through GetUI.
    /// </summary>
    private Dictionary<GuideStatus, UIGuideBase> _dicUIGuideList;
    private List<UIGuideBase> _uiGuideList;

    public Dictionary<GuideStatus, UIGuideBase> DicUIGuideList
    {
        get
        {
            if (_dicUIGuideList == null)
            {
                _dicUIGuideList = new Dictionary<GuideStatus, UIGuideBase>();
            }
            return _dicUIGuideList;
        }
    }

    public List<UIGuideBase> UIGuideList
    {
        get
        {
            if (_uiGuideList == null)
            {
                _uiGuideList = new List<UIGuideBase>();
            }
            return _uiGuideList;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so Init must run once; a second call would also
    /// add another component to each child before failing. Every child path must exist, or Find
    /// returns null and the gameObject access throws.
    /// </summary>
    public void Init()
    {
        UIGuideTankPart uiGuideTankPart = transform.Find("TankPart").gameObject.AddComponent<UIGuideTankPart>();
        uiGuideTankPart.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_TankPart, uiGuideTankPart);

        UIGuideSkill uiGuideSkill = transform.Find("TankSkill").gameObject.AddComponent<UIGuideSkill>();
        uiGuideSkill.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_Skill, uiGuideSkill);

        UIGuideProp uiGuideProp = transform.Find("PropWindow").gameObject.AddComponent<UIGuideProp>();
        uiGuideProp.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_Prop, uiGuideProp);

        UIGuideChipBuy uiGuideChipBuy = transform.Find("ChipBuy").gameObject.AddComponent<UIGuideChipBuy>();
        uiGuideChipBuy.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_ChipBuy, uiGuideChipBuy);

        UIGuideChipSystem uiGuideChipSystem = transform.Find("ChipSystem").gameObject.AddComponent<UIGuideChipSystem>();
        uiGuideChipSystem.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_ChipSystem, uiGuideChipSystem);

        UIGuideMatchMode uiGuideMatchMode = transform.Find("SelectBattleModel").gameObject.AddComponent<UIGuideMatchMode>();
        uiGuideMatchMode.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_MatchMode, uiGuideMatchMode);

        UIGuideTeam uiGuideTeam = transform.Find("TeamBeginBattle").gameObject.AddComponent<UIGuideTeam>();
        uiGuideTeam.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_Team, uiGuideTeam);

        UIGuideTech uiGuideTech = transform.Find("TankTech").gameObject.AddComponent<UIGuideTech>();
        uiGuideTech.InitUI();
        DicUIGuideList.Add(GuideStatus.Guide_Tech, uiGuideTech);
    }

    public UIGuideBase GetUI(GuideStatus _guideStatus)
    {
        // ContainsKey guards the indexer, which would throw KeyNotFoundException for an
        // unregistered status, so callers must handle a null result.
        if (DicUIGuideList.ContainsKey(_guideStatus))
        {
            return DicUIGuideList[_guideStatus];
        }
        return null;
    }
}
