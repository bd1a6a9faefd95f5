/*
 * Drives the lobby's tank display. Init caches the orbit camera, the focus anchor points and the
 * spawn points under this object. If the player has a role, it also finishes the lobby load and
 * shows the equipped tank. ShowTank loads a tank model by template id, adds its grade base effect,
 * and then uses setTankSkin to rebuild its equipped add-ons through TankBuilder; Update ticks the
 * resulting TechnologyBaseInfo list every frame. PreviewTech and PreviewAdditionalTech swap a
 * previewed add-on in, FocusTankPart steers the camera between anchors, and the remaining methods
 * load one-off effects onto the shown tank. Init must run before the other methods, since they use
 * the transforms it caches.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using Net.Model;

public class TankShowController : MonoBehaviour
{
    /// <summary>
    /// Set while a model load or add-on build started by ShowTank is in flight, and cleared by its
    /// completion delegate. While it is true, a repeated ShowTank of the same id starts nothing.
    /// </summary>
    private bool _isLoading = false;
    private Camera _teamTankPrevCam;
    public Camera TeamTankPrevCam
    {
        get
        {
            return _teamTankPrevCam;
        }
        set
        {
            _teamTankPrevCam = value;
        }
    }
    /// <summary>
    /// Parent of the shown tank model. ShowTank destroys all its children before adding a newly
    /// loaded model, so only the latest model is kept.
    /// </summary>
    private Transform _tankContainer;
    public Transform TankContainer
    {
        get
        {
            return _tankContainer;
        }
    }
    /// <summary>
    /// Orbit component on the Camera child. FocusTankPart, BackupOrbitPos, RestoreOrbitPos and the
    /// angle setters steer the view through it.
    /// </summary>
    private TBOrbit _TouchOrbit;
    /// <summary>
    /// Anchor transforms under LookTankPointsContainer. FocusTankPart hands their positions to the
    /// orbit as focus targets, and Init hides their MeshRenderers so they stay invisible.
    /// </summary>
    private Transform _PointAttack;
    private Transform _PointAim;
    private Transform _PointEngine;
    private Transform _PointReloading;
    private Transform _PointArmor;
    private Transform _PointStartDefault;
    private Transform _PointLeft;
    private Transform _PointRightFocusTank;
    /// <summary>
    /// Root of the currently instantiated tank model, set only after a successful load. Add-ons and
    /// effects are parented to it, so the methods that use it need a tank to have been shown first.
    /// </summary>
    private Transform _TankTransform;
    /// <summary>
    /// Disabled in Init and enabled only when OnGotoUILobbyBuildShowTankComplate runs.
    /// </summary>
    public Camera TankShowCam;

    /// <summary>
    /// Add-on components of the shown tank that Update ticks. setTankSkin replaces it with the list
    /// TankBuilder returns, and PreviewAdditionalTech adds to it or removes from it.
    /// </summary>
    private List<TechnologyBaseInfo> _curTechInfoList = new List<TechnologyBaseInfo>();

    /// <summary>
    /// World positions where rocket and fix add-on previews are placed when created.
    /// </summary>
    private Transform _transRocketCreate;
    private Transform _transFixCreate;
    private Transform _pointPreview;
    private bool _isCameraMove;
    private bool _isCreateTech = false;
    /// <summary>
    /// Must run once before any other method. Each child lookup here is dereferenced directly, so a
    /// missing child throws a NullReferenceException.
    /// </summary>
    public void Init()
    {
        _tankContainer = transform.Find("TankContainer");
        _TouchOrbit = transform.Find("Camera").GetComponent<TBOrbit>();
        TankShowCam = transform.Find("Camera").camera;
        TankShowCam.enabled = false;
        Transform lookTankContainer = transform.Find("LookTankPointsContainer");
        _PointAttack = lookTankContainer.Find("PointAttack");
        _PointAim = lookTankContainer.Find("PointAim");
        _PointEngine = lookTankContainer.Find("PointEngine");
        _PointReloading = lookTankContainer.Find("PointReloading");
        _PointArmor = lookTankContainer.Find("PointAmor");
        _PointStartDefault = lookTankContainer.Find("PointStartDefault");
        _PointLeft = lookTankContainer.Find("PointLeft");
        _PointRightFocusTank = lookTankContainer.Find("PointRightFocusTank");
        _pointPreview = lookTankContainer.Find("PointPreview");
        _transRocketCreate = transform.Find("WayPoint/BirthRocketPoint");
        _transFixCreate = transform.Find("WayPoint/BirthFixPoint");
        ((MeshRenderer)_PointAttack.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointAim.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointEngine.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointReloading.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointArmor.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointStartDefault.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointLeft.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_PointRightFocusTank.GetComponent<MeshRenderer>()).enabled = false;
        ((MeshRenderer)_pointPreview.GetComponent<MeshRenderer>()).enabled = false;
        // Gesture raycasts are pointed at the lobby UI camera alone, not at TankShowCam.
        ScreenRaycaster sr = FingerGestures.Instance.GetComponent<ScreenRaycaster>();
        Camera lobbyCam = GameSystem.Instance.UIController.LobbyController.GetComponentInChildren<Camera>();
        sr.Cameras = new Camera[] { lobbyCam };
        // Without a role, the lobby-complete step is skipped here, and TankShowCam stays disabled
        // until OnGotoUILobbyBuildShowTankComplate is called.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
        {
            OnGotoUILobbyBuildShowTankComplate();
        }
        // Focusing the default anchor starts the camera moving with touch enabled. The None call
        // that follows also enables the orbit component itself.
        FocusTankPart(TankPartType.TankStartDefault);
        FocusTankPart(TankPartType.None);
        _wayPointController = transform.Find("WayPoint").gameObject.GetComponent<WayPointController>();
        GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.CheckDelayDownloadState();
    }


    /// <summary>
    /// Finishes the lobby load. It notifies the lobby controller and enables the show camera. After
    /// a 0.02 second delay it removes the loading UI, sets the state to Lobby and shows the
    /// equipped tank without the loading indicator.
    /// </summary>
    public void OnGotoUILobbyBuildShowTankComplate()
    {
        GameSystem.Instance.UIController.LobbyController.OnGameLobbyLoadFinished();
        TankShowCam.enabled = true;
        GameSystem.Instance.GameBaseController.WaitCallBack(0.02f, () =>
        {
            // A failure while destroying the loading UI is logged and swallowed, so the state
            // change and the tank display below still run.
            try
            {
                GameSystem.Instance.UIController.UILoadingController.DestroyLoadingUI();
            }
            catch (System.Exception e)
            {
                Logger.LogError("destroy loading error:" + StackTraceUtility.ExtractStringFromException(e));
            }
            GameSystem.Instance.CurrentGameState = GameState.Lobby;
            ExternalListener externalListener = (ExternalListener)GameSystem.Instance.ExternalInteractionController.ExternalListener;
            // A pending platform log-off action takes priority. It runs once, is cleared so it
            // cannot run again, and the tank is then not shown.
            if (externalListener.GamePlatformLogOffOnLoadingComplete != null)
            {
                externalListener.GamePlatformLogOffOnLoadingComplete.Execute();
                externalListener.GamePlatformLogOffOnLoadingComplete = null;
                return;
            }
            // Once the tank and its add-ons are done, the current asset bundle is unloaded after a
            // further 0.2 seconds.
            ShowTank(GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, false, () =>
             {
                 GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () =>
                     {
                         GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadCurAssetBundleFalse();
                     });
             });
        });
    }


    public void SetTankYAngleOffsetState(bool isYAngleOffset)
    {
        _TouchOrbit.IsAllowYAngleOffset = isYAngleOffset;
    }

    public void SetTankAutoRotateState(bool isAllowAutoRotate)
    {
        _TouchOrbit.IsAllowAutoRotate = isAllowAutoRotate;
    }

    /// <summary>
    /// Ticks every add-on in the current list once per frame.
    /// </summary>
    private void Update()
    {
        updateTechList();
    }

    private void updateTechList()
    {
        for (int i = 0; i < _curTechInfoList.Count; i++)
        {
            _curTechInfoList[i].UpdateTech();
        }
    }

    public int CurrentShowTankID
    {
        get
        {
            return _currentShowTankID;
        }
    }
    public WayPointController WayPointController
    {
        get
        {
            return _wayPointController;
        }
    }
    /// <summary>
    /// Template id of the most recent model request, recorded before its load finishes. Load
    /// callbacks compare against it to drop stale results, and a failed load resets it to 0.
    /// </summary>
    private int _currentShowTankID;
    // Whether the latest model request (the one _currentShowTankID names) showed the loading
    // indicator, and so ends it itself on completion.
    private bool _currentShowTankLoading;
    private WayPointController _wayPointController;
    /// <summary>
    /// Shows the tank with the given template id. A pending add-on build is cancelled first. For
    /// the id already shown, only the add-ons are rebuilt; otherwise the model is loaded, replaced
    /// on success and given fresh add-ons. The completion delegate runs on success, on load failure
    /// and on an unknown id. It does not run for a superseded request, nor for a same-id call while
    /// a model load is still pending.
    /// </summary>
    public void ShowTank(int tankTemplateID, bool showLoading, System.Action onComplate = null)
    {
        // A fresh list, so Update stops ticking the previous add-ons at once.
        _curTechInfoList = new List<TechnologyBaseInfo>();
        if (showLoading)
        {
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.BeginLoading(true);
        }
        // The pending build is marked cancelled and the indicator is ended once. Clearing
        // _isLoading here lets a same-id call below start a new build straight away.
        if (_currentloadTankTechInfo != null)
        {
            _currentloadTankTechInfo.IsCancel = true;
            _currentloadTankTechInfo = null;
            _isLoading = false;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
        }
        // Shared finisher for the outcomes that reach it. It clears the loading state, ends the
        // indicator only if this call began it, and then runs the caller's callback.
        System.Action onShowTankComplate = delegate
        {
            _isLoading = false;
            _currentloadTankTechInfo = null;
            if (showLoading)
            {
                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
            }
            onComplate.Execute();
        };
        // Example: with tank 12 shown and nothing in flight, ShowTank(12) goes straight to
        // setTankSkin, while ShowTank(15) takes the else branch and loads a new model.
        if (CurrentShowTankID == tankTemplateID)
        {
            if (_isLoading == false)
            {
                _isLoading = true;
                setTankSkin(tankTemplateID, onShowTankComplate);
            }
        }
        else
        {
            _currentShowTankID = tankTemplateID;
            _currentShowTankLoading = showLoading;
            _isLoading = true;
            // If no template has this id, the else branch completes at once and the old model
            // stays on screen.
            t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p => p.id == tankTemplateID);
            if (tankTemplate != null)
            {
                GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(tankTemplate.GetTankResID(), null,
                    (bool isLoadSuccess, Object tankObject) =>
                    {
                        // Another ShowTank with a different id may have run since this load began;
                        // in that case this result is discarded.
                        if (_currentShowTankID == tankTemplateID)
                        {
                            if (isLoadSuccess)
                            {
                                // Destroy takes effect at the end of the frame, but the old models
                                // are never referenced again; only the new instance is kept in
                                // _TankTransform.
                                foreach (Transform possibleTank in _tankContainer)
                                {
                                    Destroy(possibleTank.gameObject);
                                }
                                GameObject tankGo = Instantiate(tankObject) as GameObject;

                                // The model is placed at the container origin with unit scale and
                                // identity world rotation, so every model sits the same way
                                // whatever its prefab transform.
                                tankGo.transform.parent = _tankContainer;
                                tankGo.transform.localPosition = Vector3.zero;
                                tankGo.transform.localScale = Vector3.one;
                                tankGo.transform.rotation = Quaternion.identity;
                                // Stops the model's animation and turns autoplay off, while
                                // leaving the component enabled.
                                if (tankGo.animation)
                                {
                                    tankGo.animation.Stop();
                                    tankGo.animation.playAutomatically = false;
                                    tankGo.animation.enabled = true;
                                }
                                _TankTransform = tankGo.transform;
                                // A newly loaded model drops any add-on preview, so the skin built
                                // next uses only the equipped add-ons.
                                ChangeCurEquippedTankLayer();
                                loadTankDiZuoEffetByGrade(tankTemplate.tank_pinzhi);
                                PreviewTechID = 0;
                                setTankSkin(tankTemplateID, onShowTankComplate);
                            }
                            else
                            {
                                Logger.LogError("载入坦克AssetBundle失败：" + tankTemplate.GetTankResID());
                                // No model of this id is on screen, so the id is cleared and a
                                // later ShowTank of it loads the model again.
                                _currentShowTankID = 0;
                                onShowTankComplate.Execute();
                            }
                        }
                        else
                        {
                            Logger.Log("点的太快了，忽略上一次点击！！！");
                            // The indicator is one flag: the newer request ends it itself when it
                            // showed it too, so only a newer request without it leaves it to here.
                            if (showLoading && !_currentShowTankLoading)
                            {
                                GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.WaitLoadingTask.EndLoading();
                            }
                        }

                    }, true);
            }
            else
            {
                Logger.LogError("无法找到ID：" + tankTemplateID + "的坦克！");
                onShowTankComplate.Execute();
            }
        }
    }

    /// <summary>
    /// Overload that always shows the loading indicator; PreviewTech goes through it.
    /// </summary>
    public void ShowTank(int tankTemplateID, System.Action onComplate = null)
    {
        ShowTank(tankTemplateID, true, onComplate);
    }
    /// <summary>
    /// Editor context-menu entry that focuses the part chosen in the public TankPartType field.
    /// </summary>
    [ContextMenu("FocusTankPart")]
    public void FocusTankPart()
    {
        FocusTankPart(TankPartType);
    }

    public TankPartType TankPartType;
    /// <summary>
    /// Camera world position saved by BackupOrbitPos. RestoreOrbitPos flies the orbit back to it,
    /// then re-enables the orbit and touch.
    /// </summary>
    private Vector3 _orbitBakPos;
    public void BackupOrbitPos()
    {
        _orbitBakPos = TankShowCam.transform.position;
    }

    public void RestoreOrbitPos()
    {
        _TouchOrbit.BeginFocusTo(_orbitBakPos);
        FocusTankPart(TankPartType.None);
    }

    /// <summary>
    /// Starts the orbit camera moving toward the anchor for the chosen part. Only None re-enables
    /// the orbit component itself. Some cases also re-enable touch, while the rest leave touch as
    /// it was. TankFeiDan reuses the reloading anchor and TankFix the attack anchor. Unlisted
    /// values do nothing.
    /// </summary>
    public void FocusTankPart(TankPartType tankPartType)
    {
        switch (tankPartType)
        {
            case TankPartType.None:
                _TouchOrbit.enabled = true;
                _TouchOrbit.SetTouchEnable(true);
                break;
            case TankPartType.TankArmor:
                _TouchOrbit.BeginFocusTo(_PointArmor.position);
                break;
            case TankPartType.TankAim:
                _TouchOrbit.BeginFocusTo(_PointAim.position);
                break;
            case TankPartType.TankReloading:
                _TouchOrbit.BeginFocusTo(_PointReloading.position);
                break;
            case TankPartType.TankEngine:
                _TouchOrbit.BeginFocusTo(_PointEngine.position);
                break;
            case TankPartType.TankAttack:
                _TouchOrbit.BeginFocusTo(_PointAttack.position);
                break;
            case TankPartType.TankStartDefault:
                _TouchOrbit.BeginFocusTo(_PointStartDefault.position);
                _TouchOrbit.SetTouchEnable(true);
                break;
            case TankPartType.TankLeftShow:
                _TouchOrbit.BeginFocusTo(_PointLeft.position);
                break;
            case TankPartType.PointRightFocusTank:
                _TouchOrbit.BeginFocusTo(_PointRightFocusTank.position);
                _TouchOrbit.SetTouchEnable(true);
                break;
            case TankPartType.TankFeiDan:
                _TouchOrbit.BeginFocusTo(_PointReloading.position);
                _TouchOrbit.SetTouchEnable(true);
                break;
            case TankPartType.TankFix:
                _TouchOrbit.BeginFocusTo(_PointAttack.position);
                _TouchOrbit.SetTouchEnable(true);
                break;
            case TankPartType.TankPreview:
                _TouchOrbit.BeginFocusTo(_pointPreview.position);
                _TouchOrbit.SetTouchEnable(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Id of the add-on template previewed on top of the equipped ones, with 0 meaning no preview.
    /// setTankSkin reads it, and each new model load resets it to 0.
    /// </summary>
    public int PreviewTechID;

    /// <summary>
    /// Handle of the add-on build in flight. ShowTank and setTankSkin both set IsCancel on it
    /// before starting anew, and it is nulled when a build completes.
    /// </summary>
    private TankBuilder.CancelAbleInfo _currentloadTankTechInfo = null;

    /// <summary>
    /// Stores the preview id and reshows the current tank id, which only rebuilds add-ons. The
    /// loading indicator is shown.
    /// </summary>
    public void PreviewTech(int techID, System.Action onComplate = null)
    {
        PreviewTechID = techID;
        ShowTank(CurrentShowTankID, onComplate);
    }

    /// <summary>
    /// A preview id of 0 makes setTankSkin build just the equipped add-ons.
    /// </summary>
    public void ClearPreviewTech(System.Action onComplate = null)
    {
        PreviewTech(0, onComplate);
    }

    /// <summary>
    /// Rebuilds the add-ons on _TankTransform from the player's equipped ids, with any preview
    /// swapped in. The new list is handed to Update only after each add-on has been initialised. A
    /// model must have been shown first.
    /// </summary>
    private void setTankSkin(int tankTemplateID, System.Action onComplate)
    {
        if (_currentloadTankTechInfo != null)
        {
            _currentloadTankTechInfo.IsCancel = true;
        }
        List<int> techIDList = GameSystem.Instance.PlayerInfo.TechDataInfo.GetEquipedTechIDList();
        // Example: with equipped ids [3, 7] where 7 shares skin_type with preview 9, id 7 is
        // removed and 9 added, giving [3, 9]. PreviewTechID must name an existing skin template,
        // or the type lookup throws.
        if (PreviewTechID != 0)
        {
            t_skin_templete prevTechTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == PreviewTechID);
            var prevSameTechType = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Where(p => p.skin_type == prevTechTemplate.skin_type).Select(p => p.id);
            var allTech = techIDList.Where(p => prevSameTechType.Contains(p)).ToList();
            foreach (var item in allTech)
            {
                techIDList.Remove(item);
            }
            // Remembered so that PreviewAdditionalTech can tell whether a new preview is of a
            // different type.
            _lastPreviewAdditionalTechItemType = (TechItemType)prevTechTemplate.skin_type;
            techIDList.Add(PreviewTechID);
            techIDList = techIDList.Distinct().ToList();
        }
        else
        {
            _lastPreviewAdditionalTechItemType = TechItemType.None;
        }
        // The old add-ons are cleared and the list emptied before building, so Update ticks
        // nothing until the callback assigns the new list.
        TankBuilder.ClearTankTech(_TankTransform);
        _curTechInfoList.Clear();
        _currentloadTankTechInfo = TankBuilder.BuildTankTech(techIDList, _TankTransform.gameObject,
            (List<TechnologyBaseInfo> techInfoList) =>
            {
                foreach (TechnologyBaseInfo techBaseInfo in techInfoList)
                {
                    techBaseInfo.InitTech();
                }
                _curTechInfoList = techInfoList;
                onComplate.Execute();
            });
    }

    private TechItemType _lastPreviewAdditionalTechItemType;

    /// <summary>
    /// Attaches one add-on's lobby resource to the shown tank in place of any add-on of the same
    /// type, without a full skin rebuild. Rocket and fix add-ons also get their component and play
    /// a preview animation.
    /// </summary>
    public void PreviewAdditionalTech(int techID)
    {
        // Only one additional add-on preview is created at a time. The flag is reset when the
        // load returns, whether it succeeded or failed.
        if (!_isCreateTech)
        {
            _isCreateTech = true;
            t_skin_templete techTemplete = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
            // If the last preview was of another type, a rebuild with only the equipped add-ons is
            // started first. Its callback is empty, so nothing here waits for it.
            if (_lastPreviewAdditionalTechItemType != TechItemType.None
                && _lastPreviewAdditionalTechItemType != (TechItemType)techTemplete.skin_type)
            {
                ClearPreviewTech(() =>
                   {

                   });
            }
            // An existing add-on of the same type is taken out of the list and destroyed, and its
            // resource is unloaded, so the new one replaces it.
            TechnologyBaseInfo techBaseInfo = _curTechInfoList.Find(p => p.TechnologyType == (TechItemType)techTemplete.skin_type);
            if (techBaseInfo != null)
            {
                _curTechInfoList.Remove(techBaseInfo);
                Destroy(techBaseInfo.gameObject);
                // The removed add-on's id is used to find which resource to unload; an id with no
                // template skips the unload.
                t_skin_templete prevAdditionalTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techBaseInfo.TechID);
                if (prevAdditionalTemplate != null)
                {
                    ResourseItemInfo info = GameSystem.Instance.ResourseManager.GetResourseItemInfoByResID(prevAdditionalTemplate.GetTechRes(GameState.Lobby));
                    GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource(info.ResoursePath, true);
                }
            }
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(techTemplete.GetTechRes(GameState.Lobby), null,
                (bool suc, Object techGo) =>
                {
                    if (suc)
                    {
                        TechItemType curTechAdditionType = (TechItemType)techTemplete.skin_type;
                        TechnologyBaseInfo techInfomation = null;
                        GameObject tech = Instantiate(techGo) as GameObject;
                        // The add-on goes into a per-type container that TankBuilder creates under
                        // the tank. Parenting keeps its world position, so types other than rocket
                        // and fix stay where they were instantiated.
                        GameObject techContainer = TankBuilder.CreateTeckItemContainer(_TankTransform, curTechAdditionType);
                        tech.transform.parent = techContainer.transform;
                        tech.transform.rotation = Quaternion.identity;
                        tech.transform.localScale = Vector3.one;
                        switch ((TechItemType)techTemplete.skin_type)
                        {
                            case TechItemType.None:
                                break;
                            case TechItemType.Shield:
                                break;
                            case TechItemType.Accelerate:
                                break;
                            case TechItemType.Rocket:
                                tech.transform.position = _transRocketCreate.position;
                                techInfomation = tech.gameObject.AddComponent<RocketTechnical>();
                                techInfomation.TechID = techID;
                                techInfomation.TechnologyType = TechItemType.Rocket;
                                break;
                            case TechItemType.Fix:
                                tech.transform.position = _transFixCreate.position;
                                techInfomation = tech.gameObject.AddComponent<FixTechnical>();
                                techInfomation.TechID = techID;
                                techInfomation.TechnologyType = TechItemType.Fix;
                                break;
                            default:
                                break;
                        }
                        // Only rocket and fix get a component. Other types are instantiated but
                        // are neither tracked nor ticked.
                        if (techInfomation)
                        {
                            _curTechInfoList.Add(techInfomation);
                        }
                        // Recorded even for untracked types, so the next call compares its type
                        // against this one.
                        _lastPreviewAdditionalTechItemType = (TechItemType)techTemplete.skin_type;
                        GameSystem.Instance.UIController.LobbyController.CangKuController.CangKuDoorController.PlayDoorAnimation();
                        if (techInfomation)
                        {
                            techInfomation.PlayPreviewAnimation();
                        }
                        _isCreateTech = false;
                    }
                    else
                    {
                        _isCreateTech = false;
                    }
                }, true);
        }
    }

    /// <summary>
    /// Reads the effect resource from the game parameter "tankgrade_" plus the grade; grade "3",
    /// for example, reads "tankgrade_3". A null value means no effect. On success the effect is
    /// parented to _TankTransform as it stands when the load returns, 0.1 along local z.
    /// </summary>
    private void loadTankDiZuoEffetByGrade(string grade)
    {
        string effectResURL = GameSystem.Instance.ResourseManager.GetGameParamStringValue("tankgrade_" + grade);
        if (effectResURL != null)
        {
            GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(effectResURL, null,
                (bool isSuccess, UnityEngine.Object tankGradePref) =>
                {
                    if (isSuccess)
                    {
                        GameObject tankGrade = (GameObject)Instantiate(tankGradePref);
                        tankGrade.transform.parent = _TankTransform.transform;
                        tankGrade.transform.localPosition = new Vector3(0, 0, 0.1f);
                        tankGrade.transform.localRotation = Quaternion.identity;
                        tankGrade.transform.localScale = Vector3.one;
                        if (tankGrade.GetComponent<EffectController>())
                        {
                            tankGrade.GetComponent<EffectController>().Play();
                        }
                    }
                    else
                    {
                        Logger.LogError("添加资源失败:" + tankGradePref);
                    }
                }, true);
        }
    }

    /// <summary>
    /// Loads the effect named by the detail_upgrade_res parameter and plays it, with auto-destroy
    /// set, on the first child of the tank container. A failed load does nothing.
    /// </summary>
    public void ShowUpgradeSuccessEffect()
    {
        string effectResUrl = GameSystem.Instance.ResourseManager.GetGameParamStringValue("detail_upgrade_res");
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(effectResUrl, null,
            (bool isSuccess, Object effectObject) =>
            {
                if (isSuccess)
                {
                    GameObject successEffect = Instantiate(effectObject) as GameObject;
                    successEffect.transform.parent = GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.transform.FindChild("TankContainer").GetChild(0);
                    successEffect.transform.localPosition = Vector3.zero;
                    successEffect.transform.localRotation = Quaternion.identity;
                    successEffect.transform.localScale = Vector3.one;
                    EffectController successEffectController = successEffect.GetComponent<EffectController>();
                    successEffectController.IsAutoDestroy = true;
                    successEffectController.Play();
                }
            }, false);
    }

    /// <summary>
    /// Loads the UIkaizhan_tx effect onto the shown tank and moves it and its children to layer 17.
    /// It plays with auto-destroy off and is handed to the caller, or null on failure, so the
    /// caller owns its lifetime.
    /// </summary>
    public void ShowTeamTankBGEffect(System.Action<GameObject> onShowComplete)
    {
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("UIkaizhan_tx", null,
            (bool isSuccess, Object effectObject) =>
            {

                if (isSuccess)
                {
                    GameObject tankGrade = Instantiate(effectObject) as GameObject;
                    tankGrade.transform.parent = _TankTransform.transform;
                    tankGrade.transform.localPosition = new Vector3(0.64f, 0, 0.24f);
                    tankGrade.transform.localRotation = Quaternion.identity;
                    tankGrade.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(tankGrade.gameObject, 17);
                    EffectController effectController = tankGrade.GetComponent<EffectController>();
                    
                    effectController.IsPlayOnStart = true;
                    effectController.IsAutoDestroy = false;
                    effectController.Play();
                    onShowComplete(tankGrade);
                }
                else
                {
                    onShowComplete(null);
                }
            }, false);
    }

    /// <summary>
    /// Resolves the equipped tank's common skill and then its skill resource, and loads that
    /// resource's gunpoint effect under FirePosition1 of the turret. The caller gets the instance,
    /// or null on failure. Each lookup must succeed, because results are dereferenced directly.
    /// </summary>
    public void BeginLobbyTankFire(System.Action<GameObject> onFireComplete)
    {
        t_player_tank_templete curTankTemplete = GameSystem.Instance.PlayerInfo.GetCurrentEquipmentTankTemplate();
        t_tank_skill_templete skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == curTankTemplete.tank_common_skill);
        t_resource_skill_templete skillRes = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillTemplate.skill_res);
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(skillRes.gunpoint_effect, null,
            (bool isLoadEffectSuccess, Object tankEffectObject) =>
            {
                if (isLoadEffectSuccess)
                {
                    Transform gunpoint = _TankTransform.transform.Find("TankTurretContainer/TankTurret/FirePositions/FirePosition1");
                    GameObject tankEffectGo = (GameObject)Instantiate(tankEffectObject);
                    tankEffectGo.transform.parent = gunpoint;
                    tankEffectGo.transform.position = gunpoint.position;
                    tankEffectGo.transform.localScale = Vector3.one;
                    tankEffectGo.transform.localRotation = Quaternion.identity;
                    onFireComplete(tankEffectGo);
                }
                else
                {
                    onFireComplete(null);
                }
            }, true);
    }

    /// <summary>
    /// Moves the Mesh and TankTurretContainer subtrees, children included, to layer 14. Both
    /// children must exist on the model.
    /// </summary>
    public void ChangeCurEquippedTankLayer()
    {
        NGUITools.SetLayer(_TankTransform.Find("Mesh").gameObject, 14);
        NGUITools.SetLayer(_TankTransform.Find("TankTurretContainer").gameObject, 14);
    }

    /// <summary>
    /// Drops the add-on list and clears the add-ons from the tank if one is shown; the model itself
    /// stays.
    /// </summary>
    public void ClearCurEquippedTankAllTech()
    {
        _curTechInfoList = new List<TechnologyBaseInfo>();
        if (_TankTransform)
        {
            TankBuilder.ClearTankTech(_TankTransform);
        }
    }

    public void SetViewTankCameraYAngle(float yOffset)
    {
        _TouchOrbit.SetYAngleOffset(yOffset);
    }
}
