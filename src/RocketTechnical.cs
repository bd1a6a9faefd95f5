using System;
using System.Collections;
using System.Collections.Generic;
using Net.Model;
using UnityEngine;

/// <summary>
/// The rocket launcher add-on. When a common shot of its owner hits an enemy, BulletBase asks it
/// to fire a follow-up: at most one per common shot (the count is cleared by every common skill
/// fire), only once the tech skill's cooldown (skill_CD) has passed, and fire_delay milliseconds
/// after the hit, through the owner's tech skill (skin_skill).
/// </summary>
public class RocketTechnical : TechnologyBaseInfo
{
    /// <summary>
    /// Follow-up rockets allowed per common shot.
    /// </summary>
    private const int MaxShootRocketNumPerShot = 1;

    /// <summary>
    /// The launcher's muzzles (children named FirePosition...), or the launcher itself when the
    /// model has none.
    /// </summary>
    public List<Transform> TransformFirePositionList = new List<Transform>();

    private int _shootRocketNum;
    private float _lastFireTime = -1f;
    private bool _isFirePending;

    public override void InitTech()
    {
        base.InitTech();
        TransformFirePositionList = new List<Transform>();
        foreach (Transform child in GetComponentsInChildren<Transform>(true))
        {
            if (child != transform && child.name.StartsWith("FirePosition"))
            {
                TransformFirePositionList.Add(child);
            }
        }
        if (TransformFirePositionList.Count == 0)
        {
            TransformFirePositionList.Add(transform);
        }
        _shootRocketNum = 0;
        _lastFireTime = -1f;
        _isFirePending = false;
    }

    /// <summary>
    /// Answers whether a follow-up rocket may be fired now.
    /// </summary>
    public void CheckRocketTechEnableFire(Action<bool> onChecked)
    {
        bool isEnable = _isOwnerLive
            && !_isFirePending
            && _shootRocketNum < MaxShootRocketNumPerShot
            && isCoolDownPassed();
        onChecked.Execute(isEnable);
    }

    /// <summary>
    /// Counts a follow-up rocket against the current common shot.
    /// </summary>
    public void UpdateShootRocketNum()
    {
        _shootRocketNum++;
    }

    /// <summary>
    /// A new common shot was fired: it may get its own follow-up.
    /// </summary>
    public void ClearShootRocketNum()
    {
        _shootRocketNum = 0;
    }

    /// <summary>
    /// Fires the tech skill at the aimed player after delayMillis milliseconds, unless the owner
    /// or the target dies first.
    /// </summary>
    public void BeginTechFire(int delayMillis, long aimedUserID)
    {
        _targetUserID = aimedUserID;
        _isFirePending = true;
        StartCoroutine(fireAfterDelay(delayMillis));
    }

    /// <summary>
    /// The tech skill fired from this launcher: its fire animation plays and the cooldown starts.
    /// </summary>
    public void OnAfterFire()
    {
        _lastFireTime = Time.time;
        Animation fireAnimation = GetComponent<Animation>();
        if (fireAnimation && fireAnimation["attack"] != null)
        {
            fireAnimation.Stop("attack");
            fireAnimation.Play("attack");
        }
    }

    public override void OnDead()
    {
        _isFirePending = false;
        base.OnDead();
    }

    /// <summary>
    /// In the lobby the launcher flies in along the warehouse's rocket path.
    /// </summary>
    public override void PlayPreviewAnimation()
    {
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.WayPointController.BegionRocketMove(gameObject);
    }

    private IEnumerator fireAfterDelay(int delayMillis)
    {
        if (delayMillis > 0)
        {
            yield return new WaitForSeconds(delayMillis / 1000f);
        }

        if (_isFirePending)
        {
            _isFirePending = false;
            // The target is cleared when it dies meanwhile (OnOtherUserDead).
            if (_targetUserID != 0 && _isOwnerLive)
            {
                ITechSkill techSkill = getTechSkill() as ITechSkill;
                if (techSkill != null)
                {
                    _lastFireTime = Time.time;
                    techSkill.Fire(_targetUserID);
                }
            }
        }
    }

    private bool isCoolDownPassed()
    {
        bool isPassed = true;
        if (_lastFireTime >= 0)
        {
            ISkill techSkill = getTechSkill();
            if (techSkill != null)
            {
                t_tank_skill_templete skillTemplate = techSkill.GetSkillTemplate();
                isPassed = (Time.time - _lastFireTime) * 1000f >= skillTemplate.skill_CD;
            }
        }
        return isPassed;
    }
}
