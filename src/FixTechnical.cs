using UnityEngine;

/// <summary>
/// The repair drone add-on. It plays its treatment ("ZhiLiao"): the drone's "attack" animation and
/// the repair effect of its template (res_dongzuotexiao) on the tank. In battle it does so whenever
/// its owner's HP goes up; in the lobby, once it has flown in, it repeats every few seconds.
/// </summary>
public class FixTechnical : TechnologyBaseInfo
{
    /// <summary>
    /// Seconds between two lobby treatments.
    /// </summary>
    private const float LobbyZhiLiaoIntervalSeconds = 10f;

    private bool _isLobbyPlayEffect;
    private float _nextPlayZhiLiaoEffectTime;
    private float _lastOwnerHP;

    public override void InitTech()
    {
        base.InitTech();
        _isLobbyPlayEffect = false;
        _lastOwnerHP = getOwnerHP();
    }

    public override void UpdateTech()
    {
        base.UpdateTech();
        if (UserBattleBaseInfo != null)
        {
            float ownerHP = getOwnerHP();
            if (_isOwnerLive && ownerHP > _lastOwnerHP)
            {
                playZhiLiaoEffect();
            }
            _lastOwnerHP = ownerHP;
        }
        else if (_isLobbyPlayEffect && Time.time >= _nextPlayZhiLiaoEffectTime)
        {
            playZhiLiaoEffect();
            resetNextPlayZhiLiaoEffectTime();
        }
    }

    public override void OnRelive()
    {
        // The HP given back on revival is not a repair.
        _lastOwnerHP = getOwnerHP();
        base.OnRelive();
    }

    /// <summary>
    /// Turns the repeating lobby treatment on or off.
    /// </summary>
    public void SetFixTechLobbyPlayEffect(bool isPlay)
    {
        _isLobbyPlayEffect = isPlay;
    }

    /// <summary>
    /// The next lobby treatment comes a full interval from now.
    /// </summary>
    public void resetNextPlayZhiLiaoEffectTime()
    {
        _nextPlayZhiLiaoEffectTime = Time.time + LobbyZhiLiaoIntervalSeconds;
    }

    /// <summary>
    /// In the lobby the drone flies in along the warehouse's repair path; the treatment starts
    /// when it arrives (WayPointController.onFixMoveEnd).
    /// </summary>
    public override void PlayPreviewAnimation()
    {
        SetFixTechLobbyPlayEffect(false);
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.WayPointController.BegionFixMove(gameObject);
    }

    private float getOwnerHP()
    {
        float hp = 0;
        if (UserBattleBaseInfo != null)
        {
            hp = UserBattleBaseInfo.FighterStatus.UserPropsInfo.CurrentHP;
        }
        return hp;
    }

    private void playZhiLiaoEffect()
    {
        Animation droneAnimation = GetComponent<Animation>();
        if (droneAnimation && droneAnimation["attack"] != null)
        {
            droneAnimation.Stop("attack");
            droneAnimation.Play("attack");
        }

        Net.Model.t_skin_templete techTemplate = GetTechTemplate();
        if (techTemplate != null && !string.IsNullOrEmpty(techTemplate.res_dongzuotexiao) && PlayerTank)
        {
            Transform tank = PlayerTank;
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(techTemplate.res_dongzuotexiao, null, (bool isSuccess, Object effectObject) =>
            {
                // The tank may be gone by the time the effect is loaded.
                if (isSuccess && tank)
                {
                    GameObject effect = Instantiate(effectObject) as GameObject;
                    effect.transform.parent = tank;
                    effect.transform.localPosition = Vector3.zero;
                    effect.transform.localRotation = Quaternion.identity;
                    effect.transform.localScale = Vector3.one;
                    EffectController effectController = effect.GetComponent<EffectController>();
                    if (effectController)
                    {
                        effectController.IsAutoDestroy = true;
                        effectController.Play();
                    }
                }
            }, true);
        }
    }
}
