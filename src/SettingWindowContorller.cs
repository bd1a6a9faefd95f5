/*
 * Runs a lobby settings menu. On init it finds the quality, audio, friend, team, language and
 * account controls under fixed child paths, sets them from the stored user settings and the
 * current Unity quality level, and attaches click handlers. A quality change is applied through
 * QualitySettings and saved, with the cameras hidden briefly around the switch. Music and sound
 * changes set volumes and are saved locally, while friend, team and language choices are sent to
 * the server through CsSendFriendOrTeamState. The server reply comes back in
 * SendFriendOrTeamStateReturn, which writes the team or friend state into the user settings. On
 * each switch, an AnimatedAlpha of 0.01 goes with a checked toggle and 1 with an unchecked one.
 */
using UnityEngine;
using System.Linq;
using System;

public class SettingWindowContorller : LobbyMenuBase
{
    /// <summary>
    /// Codes sent as the first byte of CsSendFriendOrTeamState and read back in
    /// SendFriendOrTeamStateReturn. Only the numeric values travel, so inserting or reordering
    /// members changes what is sent.
    /// </summary>
    private enum OperateType
    {
        None = 0,
        Team,
        Friend,
        Legion,
        Language,
    }
    private UIToggle _toggleQualityLow;
    private UIToggle _toggleQualityMid;
    private UIToggle _toggleQualityHigh;
    private UIButton _btnClose;
    private UIToggle _toggleMusicOpen;         //音乐开关
    private UIToggle _toggleSoundOpen;         //特效声音开关
    private UIToggle _toggleFriendOpen;        //好友开关
    private UIToggle _toggleTeamOpen;         //组队开关
    private UIButton _btnNewbieGuideTeaching;    //新手教学
    private UIButton _btnChangeAccount;    //换账户
    private UIButton _btnChangeAbout;      //关于界面
    private UIGrid _gridBtn;
    //语言设置
    private Transform _transLanguageWindow;
    private UIGrid _gridLanguageItem;   //语言列表
    private UIScrollView _svLanguage;
    private UIButton _btnLanguageSetting;    //语言设置
    private UIButton _btnChangeLanguage;     //切换语言
    /// <summary>
    /// The last template picked in the language list by OnSelectLanguage. It is never cleared here.
    /// While it is null, the OK button only closes the language window.
    /// </summary>
    private Net.Model.t_language_templete _selectTemplate;

    public override void OnInitMenu()
    {
        // Finds the controls and attaches handlers before the base initialization runs.
        initUI();
        base.OnInitMenu();
    }

    void initUI()
    {
        // Every lookup uses a fixed hierarchy path. If a child is renamed or moved, the lookup
        // returns null and the GetComponent call on it throws.
        _toggleQualityLow = transform.FindChild("Window/SetContainer/Quality/ToggleLow").GetComponent<UIToggle>();
        _toggleQualityMid = transform.FindChild("Window/SetContainer/Quality/ToggleMid").GetComponent<UIToggle>();
        _toggleQualityHigh = transform.FindChild("Window/SetContainer/Quality/ToggleHigh").GetComponent<UIToggle>();

        _btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();
        _toggleMusicOpen = transform.Find("Window/SetContainer/SoundMusic/Swith/SwithOpen").GetComponent<UIToggle>();
        _toggleSoundOpen = transform.Find("Window/SetContainer/SoundEffect/Swith/SwithOpen").GetComponent<UIToggle>();
        _toggleFriendOpen = transform.Find("Window/SetContainer/Friend/Swith/SwithOpen").GetComponent<UIToggle>();
        _toggleTeamOpen = transform.Find("Window/SetContainer/Team/Swith/SwithOpen").GetComponent<UIToggle>();
        _transLanguageWindow = transform.Find("Window/LanguageWindow");
         _svLanguage = _transLanguageWindow.Find("ScrollView").GetComponent<UIScrollView>();
        _gridLanguageItem = _transLanguageWindow.Find("ScrollView/Grid").GetComponent<UIGrid>();
        // The language panel starts hidden. showLanguageSetting opens it, and onChangeLanguage
        // closes it.
        _transLanguageWindow.gameObject.SetActive(false);
        _gridBtn = transform.Find("Window/Btn").GetComponent<UIGrid>();

        _btnLanguageSetting = transform.Find("Window/Btn/BtnLanguage").GetComponent<UIButton>();
        _btnChangeLanguage = transform.Find("Window/LanguageWindow/BtnOK").GetComponent<UIButton>();
        
        _btnNewbieGuideTeaching = transform.Find("Window/Btn/BtnNewbie").GetComponent<UIButton>();    //新手教学
        _btnChangeAccount = transform.Find("Window/Btn/BtnSwithAccount").GetComponent<UIButton>();    //换账户
        _btnChangeAbout = transform.Find("Window/Btn/BtnAbout").GetComponent<UIButton>();              //关于

        _toggleQualityLow.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _toggleQualityMid.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _toggleQualityHigh.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _toggleMusicOpen.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _toggleSoundOpen.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _toggleFriendOpen.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _toggleTeamOpen.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnLanguageSetting.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _btnChangeLanguage.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        
        _btnNewbieGuideTeaching.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);    //新手教学
        _btnChangeAccount.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);          //换账户
        // Sets the toggle states from the stored settings before any click handler is attached.
        initData();
        // The handler acts only if this toggle is checked after the click. setGameQuality also
        // ignores a level equal to the current one.
        UIEventListener.Get(_toggleQualityLow.gameObject).onClick = (GameObject go) =>
        {
            if (_toggleQualityLow.value)
                setGameQuality(GameQualityLevel.Fast);
        };
        UIEventListener.Get(_toggleQualityMid.gameObject).onClick = (GameObject go) =>
        {
            if (_toggleQualityMid.value)
                setGameQuality(GameQualityLevel.Good);
        };
        UIEventListener.Get(_toggleQualityHigh.gameObject).onClick = (GameObject go) =>
        {
            if (_toggleQualityHigh.value)
                setGameQuality(GameQualityLevel.Fantastic);
        };

        // Each of these switches passes the click to a handler that reads the toggle's value and
        // acts on it.
        UIEventListener.Get(_toggleMusicOpen.gameObject).onClick = (GameObject go) =>
        {
            onMusicStateChange();
        };
        UIEventListener.Get(_toggleSoundOpen.gameObject).onClick = (GameObject go) =>
        {
            onSoundStateChange();
        };
        UIEventListener.Get(_toggleFriendOpen.gameObject).onClick = (GameObject go) =>
        {
            onFriendStateChange();
        };
        UIEventListener.Get(_toggleTeamOpen.gameObject).onClick = (GameObject go) =>
        {
            onTeamStateChange();
        };

        // EventDelegate.Set replaces the button's existing delegates rather than adding to them.
        EventDelegate.Set(_btnClose.onClick, CloseWindow);
        EventDelegate.Set(_btnNewbieGuideTeaching.onClick, newbieGuideTeachingFunc);
        EventDelegate.Set(_btnLanguageSetting.onClick, showLanguageSetting); 
        EventDelegate.Set(_btnChangeLanguage.onClick, onChangeLanguage);             
        EventDelegate.Set(_btnChangeAbout.onClick, OnAbout);

        //默认情况下，跳转切换账户
        if (!GameSystem.Instance.ExternalInteractionController.ExternalCaller.UpdateChangeAccountButton(_btnChangeAccount))
        {
            //外部设置，外部开启切换账号总开关
            if (GameSystem.Instance.ExternalInteractionController.ExternalListener.IsEnableSwitchAccount)
            {
                // Reached only when UpdateChangeAccountButton returns false. IsEnableSwitchAccount
                // then decides whether the button is shown and wired to onChangeAccount. When it
                // returns true, nothing here attaches a handler to the button.
                _btnChangeAccount.gameObject.SetActive(true);
                EventDelegate.Set(_btnChangeAccount.onClick, onChangeAccount);
            }
            else
            {
                _btnChangeAccount.gameObject.SetActive(false);
            }
        }

        // Lays out the button row again, because the account button may just have been shown or
        // hidden.
        _gridBtn.BeginReposition();
    }

    private void newbieGuideTeachingFunc()
    {
        // The battle-teaching flag is set before the guide battle starts loading.
        GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = true;
        GameSystem.Instance.NewbieGuideManager.LoadNewbieGuideBattle();
    }

    /// <summary>
    /// For friend and team, a stored value of 1 means checked. For music and sound, the handlers
    /// save 0 when checked, so any stored value other than 1 checks the toggle.
    /// </summary>
    private void initData()
    {
        //好友开启
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.AddFriendState == 1)
        {
            _toggleFriendOpen.GetComponent<UIToggle>().value = true;
            _toggleFriendOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
        }
        else
        {
            _toggleFriendOpen.GetComponent<UIToggle>().value = false;
            _toggleFriendOpen.GetComponent<AnimatedAlpha>().alpha = 1f;
        }

        //组队开启
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.TeamInvitedState == 1)
        {
            _toggleTeamOpen.GetComponent<UIToggle>().value = true;
            _toggleTeamOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
        }
        else
        {
            _toggleTeamOpen.GetComponent<UIToggle>().value = false;
            _toggleTeamOpen.GetComponent<AnimatedAlpha>().alpha = 1f;
        }

        //音乐开启
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.MusicValue != 1)
        {
            // Only the checked case is written. When MusicValue is 1, the toggle and its alpha are
            // left as they already were. The sound block below works the same way.
            _toggleMusicOpen.GetComponent<UIToggle>().value = true;
            _toggleMusicOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
        }

        //音效开启
        if (GameSystem.Instance.UserSettingManager.UserSettingInfo.SoundValue != 1)
        {
            _toggleSoundOpen.GetComponent<UIToggle>().value = true;
            _toggleSoundOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
        }
        initQualityInfo();
    }

    /// <summary>
    /// Clears all three quality toggles, then checks one by grouping the current level: _Fastest
    /// and Fast check low, _Simple and Good check mid, _Beautiful and Fantastic check high. For
    /// example, a level equal to Good checks only the mid toggle. A level outside these six leaves
    /// all three unchecked.
    /// </summary>
    void initQualityInfo()
    {
        _toggleQualityLow.value = false;
        _toggleQualityMid.value = false;
        _toggleQualityHigh.value = false;
        // The int index is cast straight to GameQualityLevel, so the enum values must match the
        // project's quality level indices.
        GameQualityLevel currentQualityLevel = (GameQualityLevel)QualitySettings.GetQualityLevel();
        switch (currentQualityLevel)
        {
            case GameQualityLevel._Fastest:
            case GameQualityLevel.Fast:
                _toggleQualityLow.value = true;
                break;
            case GameQualityLevel._Simple:
            case GameQualityLevel.Good:
                _toggleQualityMid.value = true;
                break;
            case GameQualityLevel._Beautiful:
            case GameQualityLevel.Fantastic:
                _toggleQualityHigh.value = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Rebuilds the language list every time it opens. Existing rows are destroyed, then one row is
    /// created for each template whose isEnable is 1.
    /// </summary>
    void showLanguageSetting()
    {
        _transLanguageWindow.gameObject.SetActive(true);

        foreach (Transform item in _gridLanguageItem.transform)
        {
            Destroy(item.gameObject);
        }      
        
        // The row prefab is read from the game parameter LanguageItemPref on the grid transform.
        UnityEngine.Object itemPrefab = _gridLanguageItem.transform.GetGameParam("LanguageItemPref");
        foreach (Net.Model.t_language_templete _data in GameSystem.Instance.ResourseManager.BaseData.t_language_templete_List.Where(p=>p.isEnable==1))
        {
            GameObject Item = Instantiate(itemPrefab) as GameObject;
            // Setting parent keeps the world transform, so local position, scale and rotation are
            // reset afterwards to place the row cleanly in the grid.
            Item.transform.parent = _gridLanguageItem.transform;
            Item.transform.localPosition = Vector3.zero;
            Item.transform.localScale = Vector3.one;
            Item.transform.rotation = Quaternion.identity;
            LanguageItem _languageItem = Item.AddComponent<LanguageItem>();
            // OnSelectLanguage later reads this template back from the row.
            _languageItem.LanguageTemplate = _data;
            _languageItem.Init();
        }
        _gridLanguageItem.BeginReposition();
        // After the grid lays out the new rows, the scroll view is moved back to its start.
        _svLanguage.ResetPosition();
    }

    /// <summary>
    /// 选中某个语言选项
    /// </summary>
    /// <param name="languageItem"></param>
    public void OnSelectLanguage(LanguageItem languageItem)
    {
        // Shows the SpriteMark on the chosen row and hides it on every other row, so at most one
        // mark stays visible. Every grid child must have a SpriteMark child, or Find returns null
        // and the call throws.
        languageItem.transform.Find("SpriteMark").gameObject.SetActive(true);
        foreach (Transform item in _gridLanguageItem.transform)
        {
            if (item != languageItem.transform)
            {
                item.Find("SpriteMark").gameObject.SetActive(false);
            }
        }
        _selectTemplate = languageItem.GetComponent<LanguageItem>().LanguageTemplate;
        // The selection is sent to the server as soon as it is picked, before OK is pressed. The
        // id is cast to byte, which keeps only the low 8 bits, so an id of 300 would be sent as
        // 44.
        GameSystem.Instance.NetworkProxy.CsSendFriendOrTeamState((byte)OperateType.Language, (byte)_selectTemplate.id);

    }

    void OnAbout()
    {
        // Navigates to the menu held by FeedBackController.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.FeedBackController.NavigateTo();
    }
    /// <summary>
    /// 切换语言
    /// </summary>
    void onChangeLanguage()
    {
        // With a selection, the window closes only if SetDefaultLanguage reports success through
        // its callback. On failure an error is logged and the window stays open.
        if (_selectTemplate != null)
        {
            GameSystem.Instance.ResourseManager.LanguageService.SetDefaultLanguage(_selectTemplate, (isSuc) =>
            {
                if (isSuc)
                {
                    _transLanguageWindow.gameObject.SetActive(false);
                }
                else
                {
                    Logger.LogError("设置语言失败!!!");
                }
               
            });
        }
        else
        {
            _transLanguageWindow.gameObject.SetActive(false);
        }
    }

    void onChangeAccount()
    {
        // The dialog text comes from the game-word key ConfirmChangeAccount. Only an OK result
        // starts the platform account change; Cancel does nothing.
        string dlgDes = GameSystem.Instance.ResourseManager.GetGameWordValue("ConfirmChangeAccount");
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(dlgDes, DialogButtons.OKCancel
          , (dlgResult) =>
          {
              if (dlgResult == DialogResult.OK)
              {
                  GameSystem.Instance.ExternalInteractionController.ExternalCaller.ChangePlatformAccount();
              }
          });
    }

    /// <summary>
    /// Does nothing when the level is already current. Otherwise it hides the cameras, schedules
    /// OpenAllCamera 0.1 s later, saves the level, and then applies it with expensive changes
    /// allowed.
    /// </summary>
    void setGameQuality(GameQualityLevel setToQualityLevel)
    {
        GameQualityLevel curQualityLevel = (GameQualityLevel)QualitySettings.GetQualityLevel();
        if (curQualityLevel != setToQualityLevel)
        {
            CloseAllCamera();
            //需要关闭所有的相机，屏蔽UI操作
            base.Invoke("OpenAllCamera", 0.1f);

            GameSystem.Instance.UserSettingManager.UpdateUserQualitySetting((int)setToQualityLevel);
            QualitySettings.SetQualityLevel((int)setToQualityLevel, true);
        }

    }

    /// <summary>
    /// Checked means the music is muted: alpha 0.01, BGM volume 0, saved value 0. Unchecked sets
    /// volume 1 and saves 1. initData reads this saved value back as MusicValue.
    /// </summary>
    void onMusicStateChange()
    {
        UIToggle _tgMusicState = _toggleMusicOpen.GetComponent<UIToggle>();
        if (_tgMusicState.value)
        {
            _toggleMusicOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
            //关闭音乐
            GameSystem.Instance.SoundManager.ChangeBGMVolume(0);
            GameSystem.Instance.UserSettingManager.SaveCurrentMusicValue(0);
        }
        else
        {
            _toggleMusicOpen.GetComponent<AnimatedAlpha>().alpha = 1f;
            //开启音乐
            GameSystem.Instance.SoundManager.ChangeBGMVolume(1);
            GameSystem.Instance.UserSettingManager.SaveCurrentMusicValue(1);
        }
    }

    /// <summary>
    /// Same pattern as music, but uses SFXVolume and SaveSoundValue. The saved value is read back
    /// in initData as SoundValue.
    /// </summary>
    void onSoundStateChange()
    {
        UIToggle _tgSoundState = _toggleSoundOpen.GetComponent<UIToggle>();
        if (_tgSoundState.value)
        {
            _toggleSoundOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
            //关闭音效
            GameSystem.Instance.SoundManager.SFXVolume = 0;
            GameSystem.Instance.UserSettingManager.SaveSoundValue(0);
        }
        else
        {
            _toggleSoundOpen.GetComponent<AnimatedAlpha>().alpha = 1f;
            //开启音效
            GameSystem.Instance.SoundManager.SFXVolume = 1;
            GameSystem.Instance.UserSettingManager.SaveSoundValue(1);
        }
    }

    /// <summary>
    /// Sends 1 when checked and 2 when unchecked, and changes only the alpha locally.
    /// AddFriendState is updated only when the reply reaches SendFriendOrTeamStateReturn, and
    /// initData treats only 1 as checked.
    /// </summary>
    void onFriendStateChange()
    {
        UIToggle _tgFriendState = _toggleFriendOpen.GetComponent<UIToggle>();
        if (_tgFriendState.value)
        {
            _toggleFriendOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
            GameSystem.Instance.NetworkProxy.CsSendFriendOrTeamState((byte)OperateType.Friend, 1);
        }
        else
        {
            _toggleFriendOpen.GetComponent<AnimatedAlpha>().alpha = 1f;
            GameSystem.Instance.NetworkProxy.CsSendFriendOrTeamState((byte)OperateType.Friend, 2);
        }
    }

    /// <summary>
    /// Same as the friend switch, but with OperateType.Team. The reply updates TeamInvitedState.
    /// </summary>
    void onTeamStateChange()
    {
        UIToggle _tgTeamState = _toggleTeamOpen.GetComponent<UIToggle>();
        if (_tgTeamState.value)
        {
            _toggleTeamOpen.GetComponent<AnimatedAlpha>().alpha = 0.01f;
            GameSystem.Instance.NetworkProxy.CsSendFriendOrTeamState((byte)OperateType.Team, 1);
        }
        else
        {
            _toggleTeamOpen.GetComponent<AnimatedAlpha>().alpha = 1f;
            GameSystem.Instance.NetworkProxy.CsSendFriendOrTeamState((byte)OperateType.Team, 2);
        }
    }

    public void CloseWindow()
    {
        // Closes by stepping back in the main menu navigation, not by hiding this object.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    /// <summary>
    /// Hides the lobby, tank-show and global UI cameras. setGameQuality pairs this with a delayed
    /// OpenAllCamera.
    /// </summary>
    public void CloseAllCamera()
    {
        GameSystem.Instance.UIController.LobbyController.LobbyCamera.gameObject.SetActive(false);
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.TankShowCam.gameObject.SetActive(false);
        GameSystem.Instance.UIController.GlobalUIWindowController.GlobalUICamera.gameObject.SetActive(false);
    }

    /// <summary>
    /// Public because setGameQuality calls it by name through Invoke. It turns the same three
    /// cameras back on.
    /// </summary>
    public void OpenAllCamera()
    {
        GameSystem.Instance.UIController.LobbyController.LobbyCamera.gameObject.SetActive(true);
        GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.TankShowCam.gameObject.SetActive(true);
        GameSystem.Instance.UIController.GlobalUIWindowController.GlobalUICamera.gameObject.SetActive(true);
    }

    #region 接收消息
    /// <summary>
    /// Applies the server reply: Team sets TeamInvitedState and Friend sets AddFriendState. Any
    /// other code changes nothing. The toggles are not refreshed here; they take these values the
    /// next time initData runs.
    /// </summary>
    public void SendFriendOrTeamStateReturn(byte operateType, byte operateState)
    {
        switch ((OperateType)operateType)
        {
            case OperateType.None:
                break;
            case OperateType.Team:
                GameSystem.Instance.UserSettingManager.UserSettingInfo.TeamInvitedState = operateState;
                break;
            case OperateType.Friend:
                GameSystem.Instance.UserSettingManager.UserSettingInfo.AddFriendState = operateState;
                break;
            default:
                break;
        }
    }
    #endregion
}
