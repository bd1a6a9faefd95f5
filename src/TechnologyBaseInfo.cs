using System.Collections.Generic;
using Net.Model;
using UnityEngine;

/// <summary>
/// One tech add-on fitted to a tank (shield, accelerate flow light, rocket launcher, repair
/// drone), built from its t_skin_templete by TankBuilder. In the lobby it only shows on the tank;
/// in battle UserBattleBaseInfo is its owner and the add-on is shown only while the owner is alive
/// and visible to the local player.
/// </summary>
public class TechnologyBaseInfo : MonoBehaviour
{
    public int TechID;

    public TechItemType TechnologyType;

    /// <summary>
    /// The tank model the add-on sits on.
    /// </summary>
    public Transform PlayerTank;

    /// <summary>
    /// The owner in battle; null in the lobby.
    /// </summary>
    public UserBattleBaseInfo UserBattleBaseInfo;

    /// <summary>
    /// The player the add-on acts on (a rocket launcher's pending target); 0 when none.
    /// </summary>
    protected long _targetUserID;

    protected bool _isOwnerLive = true;

    private t_skin_templete _techTemplate;
    private Renderer[] _renderers = new Renderer[0];
    private bool _isVisible = true;

    public t_skin_templete GetTechTemplate()
    {
        if (_techTemplate == null || _techTemplate.id != TechID)
        {
            _techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == TechID);
        }
        return _techTemplate;
    }

    /// <summary>
    /// Called once the add-on is fitted and its owner set.
    /// </summary>
    public virtual void InitTech()
    {
        _renderers = GetComponentsInChildren<Renderer>(true);
        _isOwnerLive = UserBattleBaseInfo == null || UserBattleBaseInfo.FighterStatus.IsLive;
        _targetUserID = 0;
        // Flipped first so the renderers are set whatever state they come in.
        _isVisible = !isOwnerShown();
        updateVisible();
    }

    /// <summary>
    /// Ticked every frame by the owner (battle) or the tank show (lobby).
    /// </summary>
    public virtual void UpdateTech()
    {
        updateVisible();
    }

    /// <summary>
    /// The owner died: the add-on is hidden and forgets its target.
    /// </summary>
    public virtual void OnDead()
    {
        _isOwnerLive = false;
        _targetUserID = 0;
        updateVisible();
    }

    /// <summary>
    /// The owner came back: the add-on follows the owner's visibility again (hidden again while the
    /// owner is hidden).
    /// </summary>
    public virtual void OnRelive()
    {
        _isOwnerLive = true;
        updateVisible();
    }

    /// <summary>
    /// Another player died; a target that died is dropped.
    /// </summary>
    public virtual void OnOtherUserDead(long userID)
    {
        if (_targetUserID == userID)
        {
            _targetUserID = 0;
        }
    }

    /// <summary>
    /// The lobby preview of a newly chosen add-on: plays the model's own animation.
    /// </summary>
    public virtual void PlayPreviewAnimation()
    {
        if (GetComponent<Animation>())
        {
            GetComponent<Animation>().Play();
        }
    }

    /// <summary>
    /// The skill the add-on fires (skin_skill), among the owner's skills; null in the lobby.
    /// </summary>
    protected ISkill getTechSkill()
    {
        ISkill techSkill = null;
        t_skin_templete techTemplate = GetTechTemplate();
        if (UserBattleBaseInfo != null && techTemplate != null)
        {
            List<ISkill> skillList = UserBattleBaseInfo.UserSkillList;
            if (skillList != null)
            {
                techSkill = skillList.Find(p => p.IsTechSkill && p.SkillID == techTemplate.skin_skill);
            }
        }
        return techSkill;
    }

    private bool isOwnerShown()
    {
        bool isShown = true;
        if (UserBattleBaseInfo != null)
        {
            isShown = _isOwnerLive
                && UserBattleBaseInfo.IsInGameView
                && UserBattleBaseInfo.PlayerVisibleState != PlayerVisibleState.Hidden;
        }
        return isShown;
    }

    private void updateVisible()
    {
        bool isVisible = isOwnerShown();
        if (isVisible != _isVisible)
        {
            _isVisible = isVisible;
            for (int i = 0; i < _renderers.Length; i++)
            {
                if (_renderers[i])
                {
                    _renderers[i].enabled = isVisible;
                }
            }
        }
    }
}
