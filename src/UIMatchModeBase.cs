/*
 * Drives one match-mode card in the lobby. It caches the card's widgets, fills them from the
 * mode's template, and gates the enter button on player level, open-time windows and oil. It also
 * shows optional resource-package download state and the mode's reward icons. InitUI expects the
 * template to be assigned already and ends by calling InitData, which reruns whenever a download
 * starts or finishes so the card redraws from the public download flags. Clicking enter reaches
 * CreateTeam: the base checks requirements and swaps in the team controller for the subclass, and
 * the subclass override then creates a room or starts matching when that succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Net.Model;
using System.Text;

/// <summary>
/// Sits on the card object as the IMatchMode. Subclasses are told apart by type: CreateTeam, the
/// download methods and InitData test them with 'is' to pick controllers, packages and labels.
/// </summary>
public class MatchModeBase : MonoBehaviour, IMatchMode {
    /// <summary>
    /// InitData fills this only for the PVP flag-capture and PVE guard-glory modes and leaves it
    /// empty otherwise.
    /// </summary>
    private string _modeResPackageName = string.Empty;
    /// <summary>
    /// Must be assigned through MatchModeTemplete before InitUI. InitData reads its title, types,
    /// res id and level need without a null check.
    /// </summary>
    private t_playmodel_templete _matchModeTemplete = null;

    private UIButton _btnCreateTeam = null;
    private UIButton _btnHelp = null;
    private UILabel _lblTitle = null;
    private UISprite _spriteBG = null;
    private UISprite _spriteLock = null;
    private UISprite _spriteHelp = null;
    private UILabel _lblModeCondition = null;

    /// <summary>
    /// Multifold-profit activity picked by ShowMultifoldProfitInfo and read by
    /// InitCurModeRewardType to mark the boosted reward; it is null until a matching activity is
    /// found.
    /// </summary>
    private ActivityStateInfo _curActivityTemp = null;
    private Transform _transBottonBar = null;
    private UIGrid _gdProfit = null;
    private Transform _transDownLoadProgress = null;
    private Transform _transNoDownLoadTips = null;
    private UILabel _lblDownLoadingResPackName = null;
    private UIProgressBar _downLoadingBar = null;
    private UILabel _lblDownLoadProgress = null;
    private UILabel _lblResPackName = null;
    private UILabel _lblDownLoadReward = null;
    private UISprite _spDownLoadReward = null;
    private UILabel _lblDownLoadTips = null;
    private UILabel _lblDownLoadRewardNum = null;
    private UIButton _btnDownLoad = null;
    private UITexture _textureBG = null;
    private Transform _transUnlockMask = null;
    /// <summary>
    /// Public flags read by CheckModeDownloadState. Need-download chooses between the download tips
    /// and the reward grid, the fully flag keeps the grid even when undownloaded, and downloading
    /// shows the progress bar. The download callbacks below set only the need and downloading
    /// flags.
    /// </summary>
    public bool thisModeNeedDownload = false;
    public bool thisModeisDownLoading = false;
    public bool thisModeNeedDownLoadResourceFully = false;

    /// <summary>
    /// curActivityGroup decides whether CheckCurModeIsOpen checks time windows at all, with None
    /// meaning always open. curModeOpenState is the activity group whose templates supply those
    /// windows.
    /// </summary>
    public AvtivityGroupType curModeOpenState = AvtivityGroupType.None;
    public AvtivityGroupType curActivityGroup = AvtivityGroupType.None;
    /// <summary>
    /// Open-time text rebuilt by CheckCurModeIsOpen and shown on the condition label and in the
    /// dialog of a card that is closed by time.
    /// </summary>
    private StringBuilder OpenTimeSb = new StringBuilder();

    public t_playmodel_templete MatchModeTemplete {
        get { return _matchModeTemplete; }
        set { _matchModeTemplete = value; }
    }

    /// <summary>
    /// Caches widgets by fixed child paths, so the prefab must contain each path; a missing one
    /// makes Find return null and the GetComponent call throw. Optional panels start hidden and
    /// CheckModeDownloadState turns them on.
    /// </summary>
    public virtual void InitUI() {
        _btnCreateTeam = transform.Find("BtnEnter").GetComponent<UIButton>();
        _lblTitle = transform.Find("LabelModeTitle").GetComponent<UILabel>();
        _spriteBG = transform.Find("Bg").GetComponent<UISprite>();
        _spriteLock = transform.Find("BtnEnter/BG").GetComponent<UISprite>();
        _lblModeCondition = transform.Find("lblModeCondition").GetComponent<UILabel>();
        _lblModeCondition.text = string.Empty;

        _transBottonBar = transform.Find("BottomBar");
        _gdProfit = _transBottonBar.Find("RewardGrid").GetComponent<UIGrid>();
        _gdProfit.gameObject.SetActive(false);
        _transDownLoadProgress = _transBottonBar.Find("DownLoadProgress");
        _transDownLoadProgress.gameObject.SetActive(false);
        _transNoDownLoadTips = _transBottonBar.Find("NoDownLoadTips");
        _transNoDownLoadTips.gameObject.SetActive(false);
        _lblDownLoadingResPackName = _transDownLoadProgress.Find("LabelResPackageName").GetComponent<UILabel>();
        _downLoadingBar = _transDownLoadProgress.Find("Progress Bar").GetComponent<UIProgressBar>();
        _lblDownLoadProgress = _transDownLoadProgress.Find("LblDownLoadProgress").GetComponent<UILabel>();

        _lblResPackName = _transNoDownLoadTips.Find("LblResPackName").GetComponent<UILabel>();
        _lblDownLoadReward = _transNoDownLoadTips.Find("LblDownLoadReward").GetComponent<UILabel>();
        _spDownLoadReward = _transNoDownLoadTips.Find("spDownLoadReward").GetComponent<UISprite>();
        _lblDownLoadTips = _transNoDownLoadTips.Find("LblDownLoadTips").GetComponent<UILabel>();
        _lblDownLoadRewardNum = _transNoDownLoadTips.Find("LblDownLoadRewardNum").GetComponent<UILabel>();
        _btnDownLoad = _transNoDownLoadTips.Find("BtnDownLoad").GetComponent<UIButton>();

        _textureBG = this.transform.Find("Texture").GetComponent<UITexture>();
        _transUnlockMask = _textureBG.transform.Find("mask");
        _transUnlockMask.gameObject.SetActive(false);
        _btnHelp = this.transform.Find("SpHelp").GetComponent<UIButton>();
        _spriteHelp = this.transform.Find("SpHelp").GetComponent<UISprite>();

        // Download callbacks are registered with the shared download manager before InitData first
        // reads the flags they change.
        SetDownLoadListener();
        EventDelegate.Add(_btnHelp.onClick, new EventDelegate.Callback(showHelpContent));
        // EventDelegate.Set replaces any earlier click handler on the download button instead of
        // adding another.
        EventDelegate.Set(_btnDownLoad.onClick, new EventDelegate.Callback(DownLoadMapResPackage));
        _btnCreateTeam.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnHelp.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        InitData();
    }
    /// <summary>
    /// The download callbacks rerun this method. The enter handler is installed with
    /// EventDelegate.Set, so repeated runs replace it rather than stack it.
    /// </summary>
    public virtual void InitData() {
        _lblTitle.text = MatchModeTemplete.title.Translate();
        // The background sprite and help icon follow the play type; play type None leaves them as
        // the prefab set them.
        switch ((PlayModeType)MatchModeTemplete.pvType) {
            case PlayModeType.None:
                break;
            case PlayModeType.PVPPlayMode:
                _spriteBG.spriteName = "PVP";
                _spriteHelp.spriteName = "BtnJieShaoPVE";
                _btnHelp.normalSprite = "BtnJieShaoPVE";

                // On PVP only flag capture has a resource package name; every other value,
                // including unlisted ones, clears it.
                switch ((MatchMode)MatchModeTemplete.modelType) {
                    case MatchMode.None:
                    case MatchMode.None1:
                    case MatchMode.None2:
                    case MatchMode.None3:
                    case MatchMode.PersonalMatch:
                    case MatchMode.ZaoYuMatch:
                    case MatchMode.GuardGlory:
                    case MatchMode.HunZhanMatch:
                    case MatchMode.TianTiMatch:
                    default:
                        _modeResPackageName = string.Empty;
                        break;
                    case MatchMode.GetFlagMatch:
                        _modeResPackageName = "Label_DuoQiResPackageName".Translate();
                        break;
                }
                break;
            case PlayModeType.PVEPlayMode:
                _spriteBG.spriteName = "PVE";
                _spriteHelp.spriteName = "BtnJieShaoPVE";
                _btnHelp.normalSprite = "BtnJieShaoPVE";
                // On PVE only guard glory has a package name.
                switch ((MatchMode)MatchModeTemplete.modelType) {
                    case MatchMode.None:
                    case MatchMode.None1:
                    case MatchMode.None2:
                    case MatchMode.None3:
                    case MatchMode.GetFlagMatch:
                    default:
                        _modeResPackageName = string.Empty;
                        break;
                    case MatchMode.PersonalMatch:
                        _modeResPackageName = string.Empty;
                        break;
                    case MatchMode.ZaoYuMatch:
                        _modeResPackageName = string.Empty;
                        break;
                    case MatchMode.GuardGlory:
                        _modeResPackageName = "Label_DefenseResPackageName".Translate();
                        break;
                }
                break;
        }
        // The background texture loads by the template's res id; on failure the texture is left
        // unchanged.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(MatchModeTemplete.res, null, (isSuccess, matchModeBG) => {
            if (isSuccess) {
                _textureBG.mainTexture = matchModeBG as Texture2D;
            }
        });
        // Looks up a multifold-profit activity whose result feeds the condition label and
        // _curActivityTemp, which InitCurModeRewardType reads at the end of this method.
        ShowMultifoldProfitInfo((MatchMode)MatchModeTemplete.modelType);
        // Three outcomes. Unlocked and open enables entering. Unlocked but outside every open
        // window shows the lock with the open times. Below the level requirement shows the lock
        // with the level needed. In both locked cases the button is shown but only opens a dialog.
        CheckIsUnLockForCurMatchMode(isUnLock => {
            if (isUnLock) {
                if (CheckCurModeIsOpen()) {
                    _btnCreateTeam.enabled = true;
                    _spriteLock.spriteName = string.Empty;
                    // Guard glory shows the remaining joins against the game-parameter maximum,
                    // replacing any activity text on the label.
                    if (this is UIGuardGloryMatchMode) {
                        _lblModeCondition.text = string.Format("JoinNum".Translate(), GameSystem.Instance.PlayerInfo.PlayerGuardGloryInfo.CurPlayerRemainJoinTeamForGurardGlory.ToString(), GameSystem.Instance.ResourseManager.GetGameParamStringValue("max_join_num_guardglory"));
                    }
                    _btnCreateTeam.gameObject.SetActive(true);
                    EventDelegate.Set(_btnCreateTeam.onClick, onCreateRoom);
                } else {
                    _transUnlockMask.gameObject.SetActive(true);
                    _spriteLock.gameObject.SetActive(true);
                    _spriteLock.spriteName = "MatchLock";
                    _lblModeCondition.gameObject.SetActive(true);
                    _lblModeCondition.text = OpenTimeSb.ToString();
                    _btnCreateTeam.gameObject.SetActive(true);
                    // The lambda calls OpenTimeSb.ToString() at click time, so it shows the text
                    // from the latest CheckCurModeIsOpen run.
                    EventDelegate.Set(_btnCreateTeam.onClick, () => {
                        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(OpenTimeSb.ToString(), DialogButtons.OK);
                    });
                }
            } else {
                _transUnlockMask.gameObject.SetActive(true);
                _spriteLock.gameObject.SetActive(true);
                _spriteLock.spriteName = "MatchLock";
                _lblModeCondition.gameObject.SetActive(true);
                _lblModeCondition.text = string.Format("LblMathModeOpen".Translate(), MatchModeTemplete.level_need);
                _btnCreateTeam.gameObject.SetActive(true);
                EventDelegate.Set(_btnCreateTeam.onClick, () => {
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(string.Format("LblMathModeOpen".Translate(),
                         MatchModeTemplete.level_need), DialogButtons.OK);
                });
            }
        } );

        // Runs after the unlock branch so the download state can hide the enter button or
        // condition label that branch just showed.
        CheckModeDownloadState();
        InitCurModeRewardType();
    }

    /// <summary>
    /// Enter-button handler. The out value is dropped here because subclasses act on it inside
    /// their CreateTeam overrides.
    /// </summary>
    private void onCreateRoom() {
        bool isEnableCreate;
        CreateTeam(out isEnableCreate);
    }
    
    /// <summary>
    /// Base step of each subclass's CreateTeam. It runs the requirement checks, then replaces the
    /// team window's controller with the one for this subclass and hands it the template.
    /// isEnableCreate tells the override whether to go on.
    /// </summary>
    public virtual void CreateTeam(out bool isEnableCreate) {
        bool enableCreate = true;
        isEnableCreate = true;
        // The flag is read right after the call, so this relies on CheckIsEnableCreateRoom calling
        // back before it returns, as the base version does. The callback comes only on a failed
        // check, so with no callback enableCreate stays true.
        CheckIsEnableCreateRoom(isEnable => {
            if (!isEnable) {
                enableCreate = false;
            }
        });
        if (!enableCreate) {
            isEnableCreate = false;
            return;
        }
        Transform teamWindow = GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamWindow;
        TeamBase teamController = GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamBaseController;
        // Unity's bool conversion is false for a null or destroyed component. Destroy removes the
        // old controller later in the frame, after the new one is added below.
        if (teamController as TeamBase) {
            UnityEngine.Object.Destroy(teamController);
        }
        // The concrete subclass picks the controller type; a subclass not listed here adds none.
        if (this is UIPVPGetFlagMatchMode) {
            teamController = teamWindow.gameObject.AddComponent<PVPGetFlagTeamController>();
        } else if (this is UIPVEGetFlagMtchMode) {
            teamController = teamWindow.gameObject.AddComponent<PVEGetFlagTeamController>();
        } else if (this is UIPVPZaoYuMatchMode) {
            teamController = teamWindow.gameObject.AddComponent<PVPZaoYuTeamController>();
        } else if (this is UIPVEZaoYuMatchMode) {
            teamController = teamWindow.gameObject.AddComponent<PVEZaoYuTeamController>();
        } else if (this is UIGuardGloryMatchMode) {
            teamController = teamWindow.gameObject.AddComponent<GuardGloryTeamController>();
        } else if (this is UITianTiMatchMode) {
            teamController = teamWindow.gameObject.AddComponent<TianTiTeamController>();
        } else if (this is UIHunZhanMatchMode) {
            teamController = teamWindow.gameObject.AddComponent<HunZhanTeamController>();
        }
        if (teamController as TeamBase) {
            (teamController as TeamBase).CurMatchModeTemplete = MatchModeTemplete;
        }
    }

    /// <summary>
    /// Calls checkComplete(false) once per failed requirement, each after its dialog, and not at
    /// all when both pass. Level is checked first, then oil, and both run, so failing both shows
    /// two dialogs and fires the callback twice.
    /// </summary>
    public virtual void CheckIsEnableCreateRoom(Action<bool> checkComplete) {
        bool returnValue = true;
        CheckIsUnLockForCurMatchMode(isUnlock => {
            if (!isUnlock) {
                returnValue = false;
                string tips = string.Format("TEAM_CODE_BATTLE_TYPE_NO_OPEN".Translate(), MatchModeTemplete.level_need, MatchModeTemplete.title.Translate());
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tips, DialogButtons.OK);
                checkComplete(returnValue);
            }
        });

        // Example: oil 40 against oil_need 50 fails, and choosing OK in the dialog opens the fuel
        // screen.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil < MatchModeTemplete.oil_need) {
            returnValue = false;
            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(
                        "OIL_NOT_ENOUGH".Translate(),
                        DialogButtons.OKCancel, digResult => {
                            switch (digResult) {
                                case DialogResult.OK:
                                    GameSystem.Instance.UIController.LobbyController.MainMenuController.FeulOilMenuController.NavigateTo();
                                    break;
                                case DialogResult.Cancel:
                                    break;
                            }
                        });
            checkComplete(returnValue);
        }
    }

    /// <summary>
    /// The callback runs before the method returns. Example: level 9 against level_need 10 gives
    /// false, and level 10 gives true.
    /// </summary>
    public void CheckIsUnLockForCurMatchMode(Action<bool> checkComplete) {
        int curPlayerLevel = GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level;
        bool retValue = curPlayerLevel >= MatchModeTemplete.level_need;
        checkComplete(retValue);
    }

    /// <summary>
    /// Only guard glory and PVP flag capture get package names here; other modes keep the labels'
    /// prefab text.
    /// </summary>
    void SetDownLoadResPackageName() {
        if (this is UIGuardGloryMatchMode) {
            _lblDownLoadingResPackName.text = "守卫荣耀资源包";
            _lblResPackName.text = "守卫荣耀资源包";
        } else if (this is UIPVPGetFlagMatchMode) {
            _lblDownLoadingResPackName.text = "夺旗战资源包";
            _lblResPackName.text = "夺旗战资源包";
        }
    }

    /// <summary>
    /// Either received-reward flag hides the download-reward label, icon and count, whichever mode
    /// this card is.
    /// </summary>
    void SetDownLoadingReward() {
        if (GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsReceivedDefenseDownloadReward ||
        GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.IsReceivedDuoqiDownloadReward) {
            _lblDownLoadReward.gameObject.SetActive(false);
            _spDownLoadReward.gameObject.SetActive(false);
            _lblDownLoadRewardNum.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 检查当前地图资源包下载状态
    /// </summary>
    protected void CheckModeDownloadState() {
        // Labels are set first so the panels shown below carry the right package name and reward
        // state.
        SetDownLoadResPackageName();
        SetDownLoadingReward();
        // A locked mode shows only the reward grid and leaves the download panels untouched.
        CheckIsUnLockForCurMatchMode(isUnlock => {
            if (isUnlock == false) {
                _gdProfit.gameObject.SetActive(true);
            } else {
                // When the package is missing and thisModeNeedDownLoadResourceFully is set, the
                // grid shows and the enter button stays. Without that flag, the enter button is
                // hidden and the download tips appear.
                if (thisModeNeedDownload == true) {     //未下载
                    if (this.thisModeNeedDownLoadResourceFully) {
                        _transNoDownLoadTips.gameObject.SetActive(false);
                        _gdProfit.gameObject.SetActive(true);
                    } else {
                        _btnCreateTeam.gameObject.SetActive(false);
                        _transNoDownLoadTips.gameObject.SetActive(true);
                    }
                } else {        //已下载
                    _gdProfit.gameObject.SetActive(true);
                    _transNoDownLoadTips.gameObject.SetActive(false);
                }
                // This is checked after the need-download branch so an active download wins: the
                // progress bar replaces the tips and the condition label is hidden.
                if (thisModeisDownLoading == true) {     //正在下载
                    _transDownLoadProgress.gameObject.SetActive(true);
                    _transNoDownLoadTips.gameObject.SetActive(false);
                    _lblModeCondition.gameObject.SetActive(false);
                } else {                                //未下载
                    _transDownLoadProgress.gameObject.SetActive(false);
                    _lblModeCondition.gameObject.SetActive(true);
                }
            }
        });
    }

    /// <summary>
    /// Only PVP modes use the result. Among the returned activities, the last one in group
    /// MultifoldProfit sets the condition text and _curActivityTemp. A null list changes nothing.
    /// </summary>
    public virtual void ShowMultifoldProfitInfo(MatchMode matchMode) {
        GameSystem.Instance.PlayerInfo.PlayerActivityInfo.CheckIsExistMultifoldProfitActivity(matchMode, (activityStateInfo) => {
            if (activityStateInfo != null) {
                if (_matchModeTemplete.pvType == (int)PlayModeType.PVPPlayMode) {
                    for (int i = 0; i < activityStateInfo.Count; i++) {
                        if (activityStateInfo[i].ActivityGroup == AvtivityGroupType.MultifoldProfit) {
                            _lblModeCondition.text = activityStateInfo[i].ActivityContent;
                            _curActivityTemp = activityStateInfo[i];
                        }
                    }
                } else {
                    //PVE暂不处理
                }
            } else {
            }
        });
    }

    /// <summary>
    /// Opens the shared description window with the template's translated description.
    /// </summary>
    private void showHelpContent() {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DescriptionContoller.ShowWindow("ModelDescription".Translate(), _matchModeTemplete.description.Translate());
    }

    /// <summary>
    /// Asks the download manager to start this mode's package; only PVP flag capture and guard
    /// glory have one. If the player agrees, the card is marked downloading and redrawn so the
    /// progress bar appears.
    /// </summary>
    public void DownLoadMapResPackage() {
        if (this is UIPVPGetFlagMatchMode) {
            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.BeginDownloadDuoqiRes(isAgreeDownLoad => {
                if (isAgreeDownLoad) {
                    thisModeisDownLoading = true;
                    InitData();
                } else {
                    //玩家不同意下载，先暂时不做处理
                } 
            });
        } else if (this is UIGuardGloryMatchMode) {
            GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.BeginDownloadDefenseRes(isAgreeDownLoad => {
                if (isAgreeDownLoad) {
                    thisModeisDownLoading = true;
                    InitData();
                } else {
                    //玩家不同意下载，先暂时不做处理
                }
            });
        }
    }

    /// <summary>
    /// Hooks progress and completion for this mode's package. Example: 5 MB of 20 MB gives a bar
    /// value of 0.25 and a percentage of 25, and ToString("0") rounds, so 12.6 shows as 13. The
    /// division is float, so a total of 0 gives infinity or NaN instead of throwing.
    /// </summary>
    public void SetDownLoadListener() {
        if (this is UIGuardGloryMatchMode) {
            SetGuardGloryDownLoadListener((curDownLoading, totalDownLoad) => {
                _downLoadingBar.value = curDownLoading / totalDownLoad;
                _lblDownLoadProgress.text = string.Format("{0}/{1}  {2}%", curDownLoading.GetFileSizeString(), totalDownLoad.GetFileSizeString(), (curDownLoading / totalDownLoad * 100.0f).ToString("0"));
            }, (isSuc, errorWord) => {
                // Completion always clears the downloading flag. A failure leaves the package
                // marked as needed so the tips come back, and InitData redraws the card either
                // way.
                thisModeisDownLoading = false;
                if (isSuc) {
                    thisModeNeedDownload = false;
                } else {
                    thisModeNeedDownload = true;
                }
                InitData();
            });
        } else if (this is UIPVPGetFlagMatchMode) {
            // Same handling as guard glory, applied to the flag-capture package.
            SetPVPGetFlagMatchDownLoadListener((curDownLoading, totalDownLoad) => {
                _downLoadingBar.value = curDownLoading / totalDownLoad;
                _lblDownLoadProgress.text = string.Format("{0}/{1}  {2}%", curDownLoading.GetFileSizeString(), totalDownLoad.GetFileSizeString(), (curDownLoading / totalDownLoad * 100.0f).ToString("0"));
            }, (isSuc, errorWord) => {
                if (isSuc) {
                    thisModeisDownLoading = false;
                    thisModeNeedDownload = false;
                } else {
                    thisModeisDownLoading = false;
                    thisModeNeedDownload = true;
                }
                InitData();
            });
        }
    }

    /// <summary>
    /// Registers the callbacks as the manager's defense-resource listener.
    /// </summary>
    public void SetGuardGloryDownLoadListener(Action<float, float> onProgress, Action<bool, string> onComplete) {
        GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SetDefenseResDownloadListener(onProgress, onComplete);
    }

    /// <summary>
    /// Registers the callbacks as the manager's duoqi-resource listener.
    /// </summary>
    public void SetPVPGetFlagMatchDownLoadListener(Action<float, float> onProgress, Action<bool, string> onComplete) {
        GameSystem.Instance.ResourseManager.UpdateManager.DelayDownloadResourceManager.SetDuoqiResDownloadListener(onProgress, onComplete);
    }

    /// <summary>
    /// Rebuilds the reward grid from reward_type. The part before '|' is a comma list of prop-type
    /// numbers and the part after it a comma list of item ids. Example: "3,5|1001" gives two prop
    /// icons, then one item icon.
    /// </summary>
    void InitCurModeRewardType() {
        FighterPropsType conditionType = FighterPropsType.HPMax;
        float rewardNum = 0;
        bool hasMultiplyActivity = false;

        List<MatchModeRewardItem> rewardItem = new List<MatchModeRewardItem>();
        // Split always returns at least one element, so the first part is always processed. An
        // empty reward_type gives a single empty id, which byte.Parse in GetPropSpriteName rejects
        // with an exception.
        string[] reward = MatchModeTemplete.reward_type.Split('|');

        // Old icons are cleared first because InitData, and so this method, can run several times.
        _gdProfit.ClearChilddren();
        if (_curActivityTemp != null) {
            t_activity_templete curActivity = GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.
                Find(p => p.id == _curActivityTemp.ActivityTempleteID);
            if (curActivity != null) {
                // activity_logic_para is read as colon-separated fields: field 0 is the boosted
                // prop type, and field 2 is divided by 10000 with integer division, then 1 is
                // added. Example: 20000 gives 3, and 15000 gives 2, not 2.5.
                string[] curActivityCondition = curActivity.activity_logic_para.Split(':');
                conditionType = (FighterPropsType)(byte)int.Parse(curActivityCondition[0]);
                rewardNum = int.Parse(curActivityCondition[2]) / 10000 + 1;
                hasMultiplyActivity = true;
            }
        }
        if (reward.Length > 0) {
            string[] rewardProp = reward[0].Split(',');
            for (int i = 0; i < rewardProp.Length; i++) {
                MatchModeRewardItem item = new MatchModeRewardItem();
                item.RewardItemId = rewardProp[i];
                item.SpriteName = this.GetPropSpriteName(rewardProp[i]);
                // The id text is compared with the prop type's number, so type 3 matches "3". The
                // same test is applied to the item ids in the second part.
                if (hasMultiplyActivity && item.RewardItemId == ((byte)conditionType).ToString()) {
                    item.IsMultiplyPower = true;
                    item.MultiplyPower = rewardNum;
                } else {
                    item.IsMultiplyPower = false;
                }
                rewardItem.Add(item);
            }
        }
        if (reward.Length >= 2) {
            string[] rewardItemStr = reward[1].Split(',');
            for (int i = 0; i < rewardItemStr.Length; i++) {
                MatchModeRewardItem item = new MatchModeRewardItem();
                item.RewardItemId = rewardItemStr[i];
                item.SpriteName = this.GetItemSpriteName(rewardItemStr[i]);
                if (hasMultiplyActivity && item.RewardItemId == ((byte)conditionType).ToString()) {
                    item.IsMultiplyPower = true;
                    item.MultiplyPower = rewardNum;
                } else {
                    item.IsMultiplyPower = false;
                }
                rewardItem.Add(item);
            }
        }
        // The row prefab is looked up by the "ModeRewardItem" game-parameter key. Each copy is
        // parented to the grid with zero position and unit scale.
        UnityEngine.Object itemObject = ((MonoBehaviour)this).GetGameParam("ModeRewardItem");
        for (int i = 0; i < rewardItem.Count; i++) {
            GameObject curRewardItem = (GameObject)UnityEngine.Object.Instantiate(itemObject);
            curRewardItem.transform.parent = _gdProfit.transform;
            curRewardItem.transform.localPosition = Vector3.zero;
            curRewardItem.transform.localScale = Vector3.one;
            curRewardItem.transform.Find("Icon").GetComponent<UISprite>().spriteName = rewardItem[i].SpriteName;
            UILabel lblReward = curRewardItem.transform.Find("LblNumber").GetComponent<UILabel>();
            string rewardString = "×{0}";
            // Only multiplied rows show the number label. A multiplier of 3 prints as ×3 through
            // the float's ToString.
            if (rewardItem[i].IsMultiplyPower) {
                lblReward.gameObject.SetActive(true);
                lblReward.text = string.Format(rewardString, rewardItem[i].MultiplyPower.ToString());
            } else {
                lblReward.gameObject.SetActive(false);
            }
        }
        // The grid lays out the new rows only after all of them have been added.
        GameSystem.Instance.GameBaseController.WaitForEndOfFame(() => {
            _gdProfit.Reposition();
        });
    }

    /// <summary>
    /// Returns true when curActivityGroup is None, when no window can be built, or when server time
    /// lies inside any window, and false otherwise. Each call rebuilds OpenTimeSb as a header
    /// followed by one HH:mm-HH:mm line per window.
    /// </summary>
    public virtual bool CheckCurModeIsOpen() {
        List<TianTiActity> curActionTime = new List<TianTiActity>();
        bool returnValue = true;
        if (curActivityGroup == AvtivityGroupType.None) {
            return true;
        }
        OpenTimeSb = new StringBuilder();
        // Templates come from group curModeOpenState, ordered by activity_index, which fixes the
        // order of the listed times.
        List<t_activity_templete> activityTemplete = GameSystem.Instance.ResourseManager.BaseData.t_activity_templete_List.Where(p => p.activity_group == (int)curModeOpenState).OrderByCustom((x, y) => {
            return x.activity_index.CompareTo(y.activity_index);
        }).ToList();
        if (activityTemplete != null) {
            TianTiActity atItem = null;
            DateTime curDate = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
            OpenTimeSb.Append("开放时间：");
            for (int i = 0; i < activityTemplete.Count; i++) {
                t_time_templete timeTemplete = GameSystem.Instance.ResourseManager.BaseData.t_time_templete_List.Find(p => p.id == activityTemplete[i].activity_time);
                if (timeTemplete != null) {
                    // A 0 in a month or day field means the current server month or day. Example:
                    // to_day 0 with to_hour 14 and to_minuter 0 ends the window at 14:00 today.
                    int fromMonth = (timeTemplete.from_month == 0) ? curDate.Month : timeTemplete.from_month;
                    int toMonth = (timeTemplete.to_month == 0) ? curDate.Month : timeTemplete.to_month;
                    // A configured day that the month lacks (e.g. 31 in a 30-day month) is taken as
                    // the month's last day.
                    int fromDay = Math.Min((timeTemplete.from_day == 0) ? curDate.Day : timeTemplete.from_day, DateTime.DaysInMonth(curDate.Year, fromMonth));
                    int toDay = Math.Min((timeTemplete.to_day == 0) ? curDate.Day : timeTemplete.to_day, DateTime.DaysInMonth(curDate.Year, toMonth));
                    atItem = new TianTiActity();
                    atItem.BegionTime = new DateTime(curDate.Year, fromMonth, fromDay, (int)timeTemplete.from_hour, (int)timeTemplete.from_minuter, 0);
                    atItem.EndTime = new DateTime(curDate.Year, toMonth, toDay, (int)timeTemplete.to_hour, (int)timeTemplete.to_minuter, 0);
                    curActionTime.Add(atItem);

                    OpenTimeSb.Append(atItem.BegionTime.ToString("HH:mm"));
                    OpenTimeSb.Append("-");
                    OpenTimeSb.Append(atItem.EndTime.ToString("HH:mm"));
                    // Every range after the first goes on a new line indented with spaces.
                    if (i < activityTemplete.Count - 1) {
                        OpenTimeSb.Append("\n");
                        OpenTimeSb.Append("              ");
                    }
                }
            }
            // Windows are rebuilt with the server year, and both ends are inclusive, so 14:00
            // still counts as open for a window ending at 14:00. The first window containing now
            // returns true; if none does, the last assignment leaves false.
            DateTime serverDate = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
            for (int i = 0; i < curActionTime.Count; i++) {
                curActionTime[i].BegionTime = new DateTime(serverDate.Year, curActionTime[i].BegionTime.Month, curActionTime[i].BegionTime.Day,curActionTime[i].BegionTime.Hour,curActionTime[i].BegionTime.Minute,0);
                curActionTime[i].EndTime = new DateTime(serverDate.Year, curActionTime[i].EndTime.Month, curActionTime[i].EndTime.Day, curActionTime[i].EndTime.Hour, curActionTime[i].EndTime.Minute, 0);
                if (GameSystem.Instance.SyncTimeManager.ServerTimeNow >= curActionTime[i].BegionTime && GameSystem.Instance.SyncTimeManager.ServerTimeNow <= curActionTime[i].EndTime) {
                    returnValue = true;
                    break;
                }
                returnValue = false;
            }
        }
        return returnValue;
    }
    /// <summary>
    /// Icon of a reward prop (a FighterPropsType number), the same icons the battle awards use.
    /// </summary>
    string GetPropSpriteName(string propType) {
        // byte.Parse throws on text that is not a whole number from 0 to 255, and unlisted prop
        // types give an empty sprite name.
        switch ((FighterPropsType)byte.Parse(propType)) {
            case FighterPropsType.OilCount:
                return "IconYouIcon";
            case FighterPropsType.Coin:
                return "IconGoldBig";
            case FighterPropsType.Diamond:
                return "IconDrillBig";
            case FighterPropsType.Honor:
                return "IconRongyuBig";
            case FighterPropsType.Experience:
                return "IconExp";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Icon of a reward item: the res_id of its item template.
    /// </summary>
    string GetItemSpriteName(string itemID) {
        // int.Parse runs for each template checked, so a non-numeric id throws whenever the list
        // is not empty. An unknown id gives an empty name.
        var itemTemplete = GameSystem.Instance.ResourseManager.BaseData.t_item_templete_List.Find(p => p.id == int.Parse(itemID));
        return itemTemplete != null ? itemTemplete.res_id : string.Empty;
    }
}

/// <summary>
/// Row model for one reward icon, built by InitCurModeRewardType and consumed in the same method.
/// </summary>
public class MatchModeRewardItem {
    public string SpriteName;
    public string RewardItemId;
    /// <summary>
    /// MultiplyPower keeps its default of 1 on unboosted rows and is shown only when
    /// IsMultiplyPower is set.
    /// </summary>
    public bool IsMultiplyPower = false;
    public float MultiplyPower = 1.0f;
}
