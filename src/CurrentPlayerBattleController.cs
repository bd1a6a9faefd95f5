/*
 * Drives the local player's tank in battle by overriding the base-class event handlers to update
 * the battle HUD: health bar, player name, ladder info, tank name, skill counters, buffs and hit
 * feedback. OnPlayerBuildBaseDataComplate has to run before OnPlayerBuildAllComplate and before
 * any HP update, because it creates the CamController and looks up the health bar that the later
 * handlers use. GetCurrentBattleCam picks a camera from the HUD's current aim mode. The buff
 * handlers set or clear the camera's N2O flag by matching buff IDs against the buff list of one
 * item template's skill. PlayerAttackResultItemInfo is a plain holder for a target ID, a hit part
 * and a distance.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 本地玩家的脚本，玩家操控坦克都在这个脚本
/// </summary>
public class CurrentPlayerBattleController : UserBattleBaseInfo
{
    // 相机控制器
    [HideInInspector]
    public CamController CamController;
    /// <summary>
    /// HUD health bar in the aim frame. It is assigned in OnPlayerBuildBaseDataComplate, and
    /// UpdateHPInfo dereferences it whenever the tank is alive, so the base-data step has to run
    /// first.
    /// </summary>
    private UIProgressBar userBloodProgress;

    /// <summary>
    /// Flipped by the button in onGUITurretSpeed2 to show or hide the turret speed slider.
    /// </summary>
    private bool _isShowParamSetting;

    public CurrentPlayerBattleController()
    {
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Immediate-mode GUI panel for tuning the control-mode turret rotation speed scale. The button
    /// flips _isShowParamSetting, and while that flag is set the slider writes straight into the
    /// user settings within the range 0 to 5.
    /// </summary>
    void onGUITurretSpeed2()
    {
        GUI.contentColor = Color.red;
        GUILayout.Label("操控模式炮塔旋转速度缩放:");
        if (GUILayout.Button(_isShowParamSetting ? "隐藏" : "显示"))
        {
            _isShowParamSetting = !_isShowParamSetting;
        }
        if (_isShowParamSetting)
        {
            // The label rounds the scale to two decimals, so 1.2345 is shown as 1.23. The stored
            // setting keeps full precision.
            GUILayout.Label("操控模式炮塔旋转速度缩放:" + (Math.Round(GameSystem.Instance.UserSettingManager.TurretRotateSpeed2Scale, 2)));
            GameSystem.Instance.UserSettingManager.TurretRotateSpeed2Scale = GUILayout.HorizontalSlider(GameSystem.Instance.UserSettingManager.TurretRotateSpeed2Scale, 0f, 5f, GUILayout.Width(500),
                GUILayout.Height(30));
        }
    }

    #region Protocal Event

    // 玩家坦克模型初始化完毕
    public override void OnPlayerBuildBaseDataComplate()
    {
        //获得角色的相机控制器
        CamController = transform.Find("Camera").gameObject.AddComponent<CamController>();

        // Finds the HUD health bar by path under the battle hub and fills it to 1 before the first
        // HP update.
        userBloodProgress = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.transform.Find("Aim/SpriteAimFrameLeft/ProgressBar")
            .GetComponent<UIProgressBar>();
        userBloodProgress.value = 1;

        // During the newbie guide or battle teaching, a translated fixed name replaces the
        // player's nickname.
        var battlePlayerName = (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching) ? "Newbie_Name".Translate()
                                                            : GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname;
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerName(battlePlayerName);

        //展示天梯等级
        var tiantiInfo = GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList.Find(p => p.UserID == UserID);
        // Ladder info is pushed only if this UserID appears in the matched team list; otherwise no
        // ladder call is made.
        if (tiantiInfo != null)
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerTiantiInfo(tiantiInfo.ExpoitTemplateID);
        //展示坦克名字
        string battlePlayerTankName = string.Empty;
        // The tank name normally comes from the equipped tank's word key. In guide or teaching
        // mode it is replaced by the name of the base tank template that the guide tank's res_id
        // points to.
        var playerTank = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
        battlePlayerTankName = GameSystem.Instance.ResourseManager.GetGameWordValue(playerTank.GetTankNameKey());
        if (GameSystem.Instance.NewbieGuideManager.IsNewbieGuide || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
        {
            // Both lookups need a matching entry, for the guide tank ID and then for its res_id,
            // because their results are dereferenced without a null check.
            var tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == GameSystem.Instance.NewbieGuideManager.NewbieGuideTankID);
            var battleTankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Find(p => p.id == tankTemplate.res_id);
            battlePlayerTankName = battleTankTemplate.name.Translate();
        }
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerTankName(battlePlayerTankName);

        // Runs the first HP refresh now that userBloodProgress is assigned. The base handler runs
        // last.
        UpdateHPInfo();

        base.OnPlayerBuildBaseDataComplate();
    }

    // 玩家坦克模型初始化完毕
    public override void OnPlayerBuildAllComplate()
    {
        // Uses the CamController created in OnPlayerBuildBaseDataComplate and binds the camera to
        // this tank once the whole model is built.
        this.CamController.BuildCamTarget(this);

        base.OnPlayerBuildAllComplate();
    }

    /// <summary>
    /// Returns CamController.camera for NormalAim and MediumAimCamera for MediumAim. It returns
    /// null for None and for any other mode, so callers must handle null.
    /// </summary>
    public Camera GetCurrentBattleCam()
    {
        Camera camera = null;

        switch (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode)
        {
            case AimMode.None:
                break;
            case AimMode.NormalAim:
                camera = CamController.camera;
                break;
            case AimMode.MediumAim:
                camera = CamController.MediumAimCamera;
                break;
            default:
                break;
        }

        return camera;
    }

    // 复活
    public override void OnRelive(UserFighterInfo userFighterInfo)
    {
        // Base relive runs first. MovementSpeedMax is then restored from the current tank's
        // attribute info.
        base.OnRelive(userFighterInfo);
        //复活后重置坦克最大移动速度，避免复活后不能移动
        var attrInfo = GameSystem.Instance.PlayerInfo.GetCurTankAttributeInfo();
        FighterStatus.UserPropsInfo.MovementSpeedMax = attrInfo.MoveSpeed;
        // In CaoKongMode the turret's target yaw is set to the turret's current world yaw, and the
        // camera's Y angle is snapped to it, so camera and turret start out aligned. The other
        // modes need no change.
        switch (GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode)
        {
            case TankControlMode.None:
                break;
            case TankControlMode.JiaShiMode:
                break;
            case TankControlMode.CaoKongMode:
                FighterStatus.CurrentTankStatusInfo.TurretYRotateSpeedTo = TankTurretContainer.rotation.eulerAngles.y;
                var camTargetEuler = CamController.transform.eulerAngles;
                camTargetEuler.y = FighterStatus.CurrentTankStatusInfo.TurretYRotateSpeedTo;
                CamController.transform.eulerAngles = camTargetEuler;
                break;
            default:
                break;
        }
    }

    // 坦克死亡
    public override void OnDead()
    {
        // Forces aim back to NormalAim, stops movement and turret rotation, then notifies the buff
        // UI, the record window and the N2O controller before the base death handling.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAimController.CurrentAimMode = AimMode.NormalAim;
        //停止本地角色移动、炮塔转动
        this.FighterStatus.StopMove();
        this.FighterStatus.StopTurretRotate();

        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankBuffController.OnDead();
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.RecordWindow.OnCurrentUserDeath();
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.N2OController.OnCurrentUserDeath();

        base.OnDead();
    }

    // 玩家开火
    public override void OnUserFire(FireParamInfo fireParamInfo, int _remainSkillFreeNum, int _remainSkillPayNum)
    {
        // For the local player only the HUD skill counter is updated, with the remaining free and
        // paid uses. A skill ID that is not in UserSkillList skips the update.
        ISkill skill = UserSkillList.Find(p => p.SkillID == fireParamInfo.FireSkill);
        if (skill != null)
        {
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankSkillController.UpdateSkillUsedCount(skill, _remainSkillFreeNum, _remainSkillPayNum);
        }

        base.OnUserFire(fireParamInfo, _remainSkillFreeNum, _remainSkillPayNum);
    }

    // 坦克被攻击
    public override void OnHit(long shotUserID, UserHitResultItemInfo hitResult)
    {
        // Base hit handling runs first. The HUD then shows attack feedback with the shooter's ID
        // and hitResult.Hurt.
        base.OnHit(shotUserID, hitResult);
        //玩家坦克被攻击反馈
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankAttackEffectController.AddAttackEffect(shotUserID, hitResult.Hurt);
    }

    protected override void UpdateBuff()
    {
        // The buff UI is refreshed before the base buff update each time.
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankBuffController.OnUpdate();
        base.UpdateBuff();
    }

    public override void OnUserGetBuff(long buffSourceUID, int buffTemplateID, System.DateTime buffEndTime)
    {
        // Any N2O buff sets the camera's IsN2Oing flag. Every received buff, N2O or not, is then
        // shown in the buff UI.
        if (isN2oBuff(buffTemplateID))
        {
            GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.IsN2Oing = true;
        }
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankBuffController.BeginShowBuff(buffSourceUID, buffTemplateID, buffEndTime);
        base.OnUserGetBuff(buffSourceUID, buffTemplateID, buffEndTime);
    }

    public override void OnUserRemoveBuff(System.Collections.Generic.List<int> buffIDList)
    {
        // The flag is cleared if any removed ID is an N2O buff, and the loop stops at the first
        // match. The whole list is still passed on to the UI and the base class.
        foreach (var buffID in buffIDList)
        {
            if (isN2oBuff(buffID))
            {
                GameSystem.Instance.CurGameLevelInfo.BattleController.CurrentPlayerBattleController.CamController.IsN2Oing = false;
                break;
            }
        }
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankBuffController.RemoveBuff(buffIDList);
        base.OnUserRemoveBuff(buffIDList);
    }

    /// 检查buff ID是否为氮气buff
    private bool isN2oBuff(int buffTemplateID)
    {
        var isCheck = false;
        // Takes the first item template whose property_type is 19, then that item's skill
        // template, and checks whether buffTemplateID is in the skill's comma-separated buff_id.
        // For example, "301,302" matches 302 but not 30, because entries are compared as exact
        // strings. A missing template at either step returns false, and the lookup is repeated on
        // every call.
        var n2oDaojvTemplate = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.property_type == 19);
        if (n2oDaojvTemplate != null)
        {
            var tankSkillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == n2oDaojvTemplate.skill);
            if (tankSkillTemplate != null)
            {
                var buffIDList = tankSkillTemplate.buff_id.Split(',');
                if (buffIDList.Contains(buffTemplateID.ToString()))
                {
                    isCheck = true;
                }
            }
        }
        return isCheck;
    }

    // 更新血量信息
    public override void UpdateHPInfo()
    {
        if (FighterStatus.IsLive)
        {
            // Fill is CurrentHP divided by HPMax, so 750 of 1000 gives 0.75. An HPMax of 0
            // produces a non-finite value.
            userBloodProgress.value = (float)FighterStatus.UserPropsInfo.CurrentHP / (float)FighterStatus.UserPropsInfo.HPMax;
            // The HUD HP numbers are updated unless spectator mode is on and the spectated player
            // is someone else.
            if (!GameSystem.Instance.CurGameLevelInfo.SpectatorManager.IsSpectatorMode ||
                    GameSystem.Instance.CurGameLevelInfo.SpectatorManager.SpectatorPlayer == this)
            {
                GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UpdateBattlePlayerHPInfo(FighterStatus.UserPropsInfo.CurrentHP, FighterStatus.UserPropsInfo.HPMax);
            }
        }
        else
        {
            // When dead, the hub's dead-player HP handling runs instead of the fill update.
            GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.OnCurUserDeadUpdateHp();
        }
        base.UpdateHPInfo();
    }

    private int _tankTempleteMoveSpeed;

    public int TankTempleteMoveSpeed
    {
        get
        {
            // Lazily cached from the player tank template that matches
            // FighterStatus.TankTemplateID. Zero means not loaded, so a missing template or a
            // p_movement of 0 makes every read repeat the search.
            if (_tankTempleteMoveSpeed == 0)
            {
                var playerTank = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == FighterStatus.TankTemplateID);
                if (playerTank != null)
                    _tankTempleteMoveSpeed = playerTank.p_movement;
            }

            return _tankTempleteMoveSpeed;
        }
    }

    //玩家移除坦克的时候，把玩家身上的所有特效都归还
    public void GiveBackCurrentPlayerEffectPool()
    {
        // Every EffectController under TankTurret/FirePositions is returned to its pool at once.
        // The path must exist under TankTurretContainer.
        var holder = TankTurretContainer.Find("TankTurret/FirePositions");
        foreach (var effect in holder.GetComponentsInChildren<EffectController>())
        {
            effect.GiveBackPoolImmediately();
        }
    }
    #endregion
}

/// <summary>
/// Plain data holder for one attack result: target ID, hit part and distance, each kept in a
/// backing field behind a get/set property.
/// </summary>
public class PlayerAttackResultItemInfo
{
    // 目标id
    private long _actorID;
    // 部位
    private AttackPartMode _attackPartMode;
    // 距离
    private float _attackDistance;

    public long ActorID
    {
        get
        {
            return _actorID;
        }
        set
        {
            _actorID = value;
        }
    }

    public AttackPartMode AttackPartMode
    {
        get
        {
            return _attackPartMode;
        }
        set
        {
            _attackPartMode = value;
        }
    }

    public float AttackDistance
    {
        get
        {
            return _attackDistance;
        }
        set
        {
            _attackDistance = value;
        }
    }
}
