/*
 * Represents the defended base in defense mode as a battle participant. It sits at the map's flag
 * position, plays its normal effect, reports HP to the defense stats UI, and on death plays an
 * explosion effect that temporarily takes over rendering. Battle awards are held back until that
 * explosion ends: OnReciveBattleAwards either runs its callback at once or stores it in
 * _showBattleAwards, which PlayDeadEffect runs when the effect finishes. Update and FixedUpdate
 * are overridden with empty bodies, and only HPMax and HPCurrent updates are applied.
 */
using UnityEngine;
using System;

public class DefenseBaseBattleController : UserBattleBaseInfo
{
    //特效正常动作
    private EffectController _effectNomal;
    //特效爆炸动作
    private EffectController _effectExplosion;
    //玩家死亡、所有数据同步之后，展示战场战报
    private Action _showBattleAwards;
    //本次爆炸特效是否播放完毕
    private bool _isEffectExplosionPlayComplate;

    /// <summary>
    /// Left empty, so the base-class base-data handling does not run for the defended base.
    /// </summary>
    public override void OnPlayerBuildBaseDataComplate()
    {

    }

    public override void OnPlayerBuildAllComplate()
    {
        // Creates a child container at the map template's flag X and Z, with Y set to 0 and
        // identity rotation. It becomes PlayerContainer, so distance checks and the death sound
        // use the flag position. The current MapID needs a matching template.
        var mapTemplete = GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.id == GameSystem.Instance.CurGameLevelInfo.MapID);
        var playerContainer = new GameObject("TransDefenseBasePos");
        playerContainer.transform.parent = transform;
        playerContainer.transform.localScale = Vector3.one;
        playerContainer.transform.rotation = Quaternion.identity;
        playerContainer.transform.position = new Vector3(mapTemplete.flag_position_x, 0, mapTemplete.flag_position_z);

        _playerContainer = playerContainer.transform;

        // Both effects are optional: each is looked up by path and used only if found.
        var effectNomal = transform.Find("Effect_DefenseBase/EffectNormal");
        var effectExplosion = transform.Find("Effect_DefenseBase/EffectExplosion");
        if (effectNomal) _effectNomal = effectNomal.GetComponent<EffectController>();
        if (effectExplosion) _effectExplosion = effectExplosion.GetComponent<EffectController>();
        if (_effectNomal) _effectNomal.Play();

        UpdateGameView();
        UpdateHPInfo();
    }

    public override void UpdateHPInfo()
    {
        // Requires the current stats UI to be a DefendGloryStatsUIController, since the as-cast
        // result is used without a null check.
        var statsController = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController as DefendGloryStatsUIController;

        statsController.SetBasementHealthProgress(FighterStatus.UserPropsInfo.CurrentHP, FighterStatus.UserPropsInfo.HPMax);
    }

    public override void OnDead() // 坦克死亡
    {
        // The base is marked dead before UpdateHPInfo and PlayDeadEffect run. The base-class death
        // handler is not called.
        FighterStatus.LiveMode = LiveMode.Dead;

        //当前玩家和坦克位置超过比较设定的距离，不播放该坦克的爆炸音效
        float dis = Vector3.Distance(GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.PlayerContainer.position, PlayerContainer.position);
        // The burst sound plays only if the local player's container is within the
        // SoundEffMonitorDisance game parameter of the base. For example, a distance of 40 with a
        // limit of 50 plays it.
        var distanceNumber = GameSystem.Instance.ResourseManager.GetGameParamIntValue("SoundEffMonitorDisance"); // 测听距离
        if (dis <= distanceNumber)
        {
            GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.TankBurst, null, PlayerContainer.position);
        }

        UpdateHPInfo();
        PlayDeadEffect();
    }

    // 播放死亡特效
    public override void PlayDeadEffect()
    {
        if (_effectExplosion)
        {
            _effectExplosion.IsAutoDestroy = false;
            var effCam = _effectExplosion.CustomGetComponentInChildren<Camera>();
            var battleSceneCam = GameSystem.Instance.CurGameLevelInfo.GetBattleSceneCam();
            var uiCam = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.GetComponent<UICamera>();
            // If the effect carries its own camera, that camera takes the battle scene camera's
            // clear flags, culling mask and depth. The scene camera, the hub's UICamera and the
            // hub camera are disabled until OnDestroy turns them back on.
            if (effCam && battleSceneCam)
            {
                battleSceneCam.enabled = false;
                effCam.clearFlags = battleSceneCam.clearFlags;
                effCam.cullingMask = battleSceneCam.cullingMask;
                effCam.depth = battleSceneCam.depth;
                uiCam.enabled = false;
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.enabled = false;
            }


            // When the effect is destroyed, the cameras are restored, the explosion is marked
            // complete, and any stored awards callback is executed once and then cleared.
            _effectExplosion.OnDestroy = eff =>
            {
                if (effCam && battleSceneCam)
                {
                    effCam.enabled = false;
                    battleSceneCam.enabled = true;
                    uiCam.enabled = true;
                    GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.CameraGameBattleHub.enabled = true;
                }

                _isEffectExplosionPlayComplate = true;
                _showBattleAwards.Execute();
                _showBattleAwards = null;
            };
            _effectExplosion.Play();
        }
        else
        {
            // With no explosion effect, completion is immediate and any stored awards callback is
            // released at once.
            _isEffectExplosionPlayComplate = true;
            _showBattleAwards.Execute();
            _showBattleAwards = null;
        }
    }

    private Transform _playerContainer;

    public override Transform PlayerContainer
    {
        get
        {
            return _playerContainer;
        }
    }

    //玩家收到战报同步，如果玩家血量为0并且特效播放完毕，那么直接回调，其他情况加入回调
    public void OnReciveBattleAwards(Action onComplate)
    {
        // A live base runs the callback at once, and so does a dead base whose explosion has
        // finished. Otherwise the callback is stored for PlayDeadEffect, replacing any earlier
        // one.
        if (FighterStatus.IsLive)
        {
            onComplate.Execute();
        }
        else if (!FighterStatus.IsLive && _isEffectExplosionPlayComplate) // 死亡后播放特效并播放完毕
        {
            onComplate.Execute();
        }
        else
        {
            _showBattleAwards = onComplate;
        }
    }

    /// <summary>
    /// Empty overrides keep the base-class per-frame logic from running for the defended base.
    /// </summary>
    public override void FixedUpdate()
    {

    }

    protected override void Update()
    {

    }

    public override void OnUpdateFighterInfo(System.Collections.Generic.Dictionary<FighterPropsType, FighterInfoModel> propsDic)
    {
        // Only HPMax and HPCurrent are applied, each followed by a UI refresh. Other property
        // types are ignored.
        foreach (var item in propsDic)
        {
            switch (item.Key)
            {
                case FighterPropsType.HPMax:
                    FighterStatus.UserPropsInfo.HPMax = item.Value.Value;
                    UpdateHPInfo();
                    break;
                case FighterPropsType.HPCurrent:
                    FighterStatus.UserPropsInfo.CurrentHP = item.Value.Value;
                    UpdateHPInfo();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 被攻击之后的受击特效
    /// </summary>
    public override void PlayHitEffect()
    {
        // A hit only pushes an attacked message to the defense stats UI, with the same cast
        // requirement as UpdateHPInfo.
        var statsController = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.BattleStatsUIController.StatsUIController as DefendGloryStatsUIController;
        statsController.PushMessageBasementAttacked();
    }

}
