/*
 * Runs the game's loading sequences: the startup check of server state and resource or app
 * updates, login to the game server, loading of the lobby (the warehouse scene plus its UI) and
 * loading of a battle map with all of its assets. Public entry points hand a task to
 * beginLoadingTask. When a new loading scene is requested, the task is parked in
 * _currentLoadingTask while the "GameLoading" level loads, and BeginCurrentLoadingTask runs it
 * later. Lobby and battle loads each pick ResourseItemInfo entries out of the local resource list,
 * load them through WWWResourceManager, then load the map level asynchronously and finish in the
 * static GameBattleSceneController.OnMapLoaded hook. Progress is mapped onto fixed bands of the
 * loading bar. Failure dialogs either re-enter the failed step or quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Net.Model;

/// <summary>
/// 游戏加载管理器
/// </summary>
public class GameLoadingManager
{
    /// <summary>
    /// 当前要执行的加载任务
    /// </summary>
    private Action _currentLoadingTask;
    /// <summary>
    /// 游戏大厅加载完成回调
    /// </summary>
    private Action _onGameLobbyLoadingFinished;

    /// <summary>
    /// 国际化编码
    /// </summary>
    public string ComCode = string.Empty;

    /// <summary>
    /// 是否可以开始服务器登录
    /// </summary>
    private bool _isCanBeginGameServerLogin = true;

    /// <summary>
    /// Only starts the language service's localization setup. BeginGameServerLogin later calls
    /// BeginInitLanguage separately, after base data has loaded.
    /// </summary>
    public void Init()
    {
        GameSystem.Instance.ResourseManager.LanguageService.InitLocalization();
    }

    /// <summary>
    /// 开始当前加载任务
    /// </summary>
    public void BeginCurrentLoadingTask()
    {
        // Runs the task that beginLoadingTask parked while the "GameLoading" scene loaded. The
        // field is cleared right after, so a later call does not run the same task again.
        _currentLoadingTask.Execute();
        _currentLoadingTask = null;
    }

    /// <summary>
    /// 启动游戏
    /// </summary>
    /// <param name="isRestartGame">是否在销毁GameLoading场景之后重启</param>
    public void RunGame(bool isRestartGame)
    {
        // Chooses between a hard restart and the normal startup flow. Only when the login page
        // setting is on and a restart is requested are scripts unloaded and scene index 0
        // reloaded. In every other case the state is set to Login and the update check is queued
        // behind the loading scene.
        var isShowLogin = GameSystem.Instance.UserSettingManager.IsShowLoginPage;

        if (isShowLogin && isRestartGame)
        {
            ScriptLoader.UnloadScripts();
            // Index 0 is the first scene in the build list, so the whole startup sequence runs
            // again from scratch.
            Application.LoadLevel(0);
        }
        else
        {
            GameSystem.Instance.CurrentGameState = GameState.Login;
            // Cleared so the startup code treats the coming sequence as not yet initialised; what
            // reads this flag is held by GameSystem.
            GameSystem.Instance.IsInitedOnApplicationStarted = false;
            // Passing true loads the "GameLoading" scene first. The update check therefore starts
            // only after BeginCurrentLoadingTask runs the task, and then after a further 0.2
            // second delay.
            beginLoadingTask(true, () =>
            {
                GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, BeginCheckUpdateGame);
            });
        }
    }

    /// <summary>
    /// 当加载资源场景时调用
    /// </summary>
    public void OnGameLobbyLoadFinished()
    {
        // Runs the return-from-battle callback built in BeginLoadGameLobbyFromBattle, then drops
        // it so a second call does nothing until a new battle return sets it again.
        _onGameLobbyLoadingFinished.Execute();
        _onGameLobbyLoadingFinished = null;
    }

    /// <summary>
    /// 开始加载游戏大厅
    /// 从游戏加载
    /// </summary>
    public void BeginLoadGameLobbyFromGameLoading()
    {
        // Loads no lobby resources itself. It removes the loading UI and leaves the rest to
        // GameBaseController.RestartGame.
        GameSystem.Instance.UIController.UILoadingController.DestroyLoadingUI();
        GameSystem.Instance.GameBaseController.RestartGame();
    }

    /// <summary>
    /// 开始加载游戏大厅
    /// 从战场加载
    /// </summary>
    public void BeginLoadGameLobbyFromBattle(bool isNewLoadingScene, float fromProgress)
    {
        // Drops any callback left from an earlier return before a new one is built below.
        _onGameLobbyLoadingFinished = null;
        GameSystem.Instance.UIController.GlobalUIWindowController.SystemNoticeController.ClearAllSystemNotice();
        // The control mode is read now because CurGameLevelInfo is destroyed and set to null
        // further down in this method's loading callback. After that point the battle's tank
        // controller can no longer be reached, so the value must be captured here.
        var tankControlMode = GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.TankMoveController.CurTankControlMode;
        // This callback does not run during the load. It waits until OnGameLobbyLoadFinished is
        // called, and it then tells the server about the lobby return for the room the player was
        // in.
        _onGameLobbyLoadingFinished = () =>
        {
            var roomId = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;
            // A room id of -1 means no current room. GotoLobbyTeamComplate is sent in both
            // branches. With a room, the team controller is rebuilt outside the newbie guide,
            // while during the guide the player is also taken out of the team lobby.
            if (roomId != -1)
            {
                //需要发送离开房间小红点消息
                GameSystem.Instance.NetworkProxy.GotoLobbyTeamComplate(roomId);
                if (!GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
                {
                    GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.InitTeamBaseController();
                }
                else
                {
                    //需要发送离开房间消息
                    GameSystem.Instance.NetworkProxy.ExitTeamLobby(roomId);
                }
            }
            else
            {
                GameSystem.Instance.NetworkProxy.GotoLobbyTeamComplate(roomId);
            }
            // Runs after the room handling on every path, whether or not there was a room.
            GameSystem.Instance.BattleCallbackLobbyManager.Execute();
        };
        // The order of steps is: optional loading scene, then 0.1 s delay, then beginLoadGameLobby
        // from fromProgress. The cleanup lambda below is passed as onLoadingInited, so it runs
        // once the lobby loading UI is up and 0.2 s have passed, before any lobby resource is
        // loaded. No completion callback is given.
        beginLoadingTask(isNewLoadingScene, () =>
        {
            GameSystem.Instance.GameBaseController.WaitCallBack(0.1f, () =>
            {
                beginLoadGameLobby(fromProgress, () =>
                {
                    // The setting stores the mode as an int, so the enum is cast before comparing.
                    // It is saved only when it differs, which avoids a write on every return from
                    // battle.
                    if ((int)tankControlMode != GameSystem.Instance.UserSettingManager.UserSettingInfo.CurTankControlMode)
                    {
                        GameSystem.Instance.UserSettingManager.SaveUserTankControlMode(tankControlMode);
                    }
                    // Frees every loaded WWW resource and every pooled object from the battle
                    // before the level object is destroyed. The lobby list is then loaded into an
                    // empty resource manager.
                    GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource();
                    GameSystem.Instance.ObjectPoolManager.ClearAll();
                    GameSystem.Instance.CurGameLevelInfo.DestroyCurGameLevel();
                    // From here on CurGameLevelInfo is null. BeginLoadGameBattle writes into it,
                    // so something must assign a new level info before the next battle starts.
                    GameSystem.Instance.CurGameLevelInfo = null;
                }, null);
            });
        });
    }

    /// <summary>
    /// 开始加载游戏任务
    /// </summary>
    /// <param name="isNewLoadingScene">是否加载新的场景</param>
    /// <param name="loadingTask">加载任务</param>
    private void beginLoadingTask(bool isNewLoadingScene, Action loadingTask)
    {
        // The task is stored first so BeginCurrentLoadingTask can find it once the loading scene
        // is up. With no new scene the task is invoked at once, in the same call.
        _currentLoadingTask = loadingTask;

        if (isNewLoadingScene)
        {
            // Loading this level replaces the current scene; the task is not run here.
            Application.LoadLevel("GameLoading");
        }
        else
        {
            _currentLoadingTask();
        }
    }

    /// <summary>
    /// Checks the resource server and game server before login. LoadServerState supplies addresses
    /// and states. With the resource server running, CheckUpdate decides between nothing, a
    /// resource download or an app update, and only "nothing" or a finished download without a
    /// script reload reaches onCheckUpdateComplate. Every retry dialog re-enters this method, so
    /// the UI reset and buffer clear below run on each attempt.
    /// </summary>
    public void BeginCheckUpdateGame()
    {
        GameSystem.Instance.UIController.UILoadingController.InitCheckGameUpdate();
        GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue("CheckUpdate".Translate());
        GameSystem.Instance.UIController.UILoadingController.ShowVersionInfo();
        // Runs on every attempt, including retries started from the failure dialogs below.
        GameSystem.Instance.ResourseManager.ClearLocalResItemInfoListBuffer();
        GameSystem.Instance.ResourseManager.UpdateManager.LoadServerState(
            (isSuccess, serverStateInfo) =>
            {
                // A failed request skips everything below and goes to the retry-or-quit dialog at
                // the end.
                if (isSuccess)
                {
                    // Addresses, port, state info and server version are stored before the state
                    // is examined, so they are set even when the server then reports maintenance.
                    GameSystem.Instance.UserSettingManager.ResourseServerBaseAddress = serverStateInfo.ResourceServerAddress;
                    GameSystem.Instance.UserSettingManager.GameServerIP = serverStateInfo.GameServerIP;
                    GameSystem.Instance.UserSettingManager.GameServerPort = serverStateInfo.GameServerPort;
                    GameSystem.Instance.ResourseManager.ServerStateInfo = serverStateInfo;
                    GameSystem.Instance.UserSettingManager.CurrentServerResourceVersion = serverStateInfo.ServerVersion;
                    // Only Maintenance and Running are handled. Any other state value passes
                    // through the switch with no action, and the loading screen stays as it is.
                    switch (serverStateInfo.ResouseServerState)
                    {
                        case ServerState.Maintenance:
                            // Under maintenance the bar is filled and the server's notice text is
                            // shown. Any dialog result quits the application.
                            GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(1f, "Server Maintenance".Translate());
                            GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(serverStateInfo.ResourceStateNotice, "TiShi".Translate(), DialogButtons.OK,
                                                                                                                         dlgResult =>
                                                                                                                         {
                                                                                                                             Application.Quit();
                                                                                                                         });
                            break;
                        case ServerState.Running:
                            // The server version is passed so CheckUpdate can compare it with the
                            // local one. The callback's updateMode picks one of the three cases
                            // below.
                            GameSystem.Instance.ResourseManager.UpdateManager.CheckUpdate(serverStateInfo.ServerVersion,
                                                                                          (success, updateMode) =>
                                                                                          {
                                                                                              // A failed check shows a dialog whose OK re-enters
                                                                                              // BeginCheckUpdateGame.
                                                                                              if (success)
                                                                                              {
                                                                                                  switch (updateMode)
                                                                                                  {
                                                                                                      case UpdateManager.UpdateMode.UpdateNothing:
                                                                                                          onCheckUpdateComplate(serverStateInfo);
                                                                                                          break;
                                                                                                      case UpdateManager.UpdateMode.UpdateResourse:
                                                                                                          // UpdateGame takes three callbacks in turn. The
                                                                                                          // first runs before the download and receives the
                                                                                                          // total size plus a continuation. The second
                                                                                                          // receives progress. The third receives the result,
                                                                                                          // whether scripts must be reloaded, and any error
                                                                                                          // text.
                                                                                                          GameSystem.Instance.ResourseManager.UpdateManager.UpdateGame(
                                                                                                          (updateTotelLength, onContinueUpdate) =>
                                                                                                          {
                                                                                                              // Before any byte is fetched, the message shows "0 /
                                                                                                              // total" in file-size form.
                                                                                                              GameSystem.Instance.UIController.UILoadingController.InitGameResourceUpdate();
                                                                                                              var downLoadSizeString = string.Format("{0} / {1}",
                                                                                                                                                     0f.GetFileSizeString(),
                                                                                                                                                     updateTotelLength.GetFileSizeString());
                                                                                                              GameSystem.Instance.UIController.UILoadingController.ShowCommonMessage(downLoadSizeString);
                                                                                                              var networkReachability = Application.internetReachability;
                                                                                                              Logger.Log("Application.internetReachability:" + networkReachability);
                                                                                                              // Only a carrier data connection triggers the
                                                                                                              // confirmation. Wi-Fi and every other reachability
                                                                                                              // value continue without asking.
                                                                                                              var isMobileData = networkReachability == NetworkReachability.ReachableViaCarrierDataNetwork;

                                                                                                              // The download proceeds at once unless the device is
                                                                                                              // on mobile data with a non-zero size. In that one
                                                                                                              // case the LoadTips text, formatted with the size,
                                                                                                              // asks first. OK continues, Cancel quits, and any
                                                                                                              // other result leaves the download waiting.
                                                                                                              if (!isMobileData || updateTotelLength == 0)
                                                                                                              {
                                                                                                                  onContinueUpdate.Execute();
                                                                                                              }
                                                                                                              else
                                                                                                              {
                                                                                                                  var tipText = string.Format("LoadTips".Translate(), updateTotelLength.GetFileSizeString());
                                                                                                                  GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(tipText, DialogButtons.OKCancel,
                                                                                                                                                                                                               dlgResult =>
                                                                                                                                                                                                               {
                                                                                                                                                                                                                   if (dlgResult == DialogResult.OK)
                                                                                                                                                                                                                   {
                                                                                                                                                                                                                       onContinueUpdate.Execute();
                                                                                                                                                                                                                   }
                                                                                                                                                                                                                   else if (dlgResult == DialogResult.Cancel)
                                                                                                                                                                                                                   {
                                                                                                                                                                                                                       Application.Quit();
                                                                                                                                                                                                                   }
                                                                                                                                                                                                               });
                                                                                                              }
                                                                                                          },
                                                                                                          (downloadLength, totalLength) =>
                                                                                                          {
                                                                                                              // A zero or negative total skips the update, which
                                                                                                              // also keeps the division below from using a zero
                                                                                                              // divisor.
                                                                                                              if (totalLength > 0)
                                                                                                              {
                                                                                                                  // The bar is set to the downloaded share of the
                                                                                                                  // total, and the message shows both sizes in
                                                                                                                  // file-size form.
                                                                                                                  var percent = (downloadLength / totalLength);
                                                                                                                  GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(percent, "updating".Translate());
                                                                                                                  var downLoadSizeString = string.Format("{0} / {1}",
                                                                                                                                                         downloadLength.GetFileSizeString(),
                                                                                                                                                         totalLength.GetFileSizeString());
                                                                                                                  GameSystem.Instance.UIController.UILoadingController.ShowCommonMessage(downLoadSizeString);
                                                                                                              }
                                                                                                          },
                                                                                                          (updateResult, isNeedReloadScript, errorText) =>
                                                                                                          {
                                                                                                              if (updateResult)
                                                                                                              {
                                                                                                                  // The bar is filled and the message cleared before
                                                                                                                  // the local resource list is reset to reflect the
                                                                                                                  // new files.
                                                                                                                  GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(1f, "updating succeed".Translate());
                                                                                                                  GameSystem.Instance.UIController.UILoadingController.ShowCommonMessage(string.Empty);
                                                                                                                  GameSystem.Instance.ResourseManager.ResetLocalResourceItemInfoList();
                                                                                                                  

                                                                                                                  // There are three outcomes after a successful
                                                                                                                  // download. If scripts need reloading and the login
                                                                                                                  // page is shown, the scene-0 restart from RunGame is
                                                                                                                  // repeated. If scripts need reloading otherwise,
                                                                                                                  // they are reloaded in place. If no reload is
                                                                                                                  // needed, the game-server check follows.
                                                                                                                  if (isNeedReloadScript && GameSystem.Instance.UserSettingManager.IsShowLoginPage)
                                                                                                                  {
                                                                                                                      ScriptLoader.UnloadScripts();
                                                                                                                      Application.LoadLevel(0);
                                                                                                                  }
                                                                                                                  else if (isNeedReloadScript)
                                                                                                                  {
                                                                                                                      ScriptLoader.ReloadScripts();
                                                                                                                  }
                                                                                                                  else
                                                                                                                  {
                                                                                                                      onCheckUpdateComplate(serverStateInfo);
                                                                                                                  }
                                                                                                              }
                                                                                                              else
                                                                                                              {
                                                                                                                  // The error text is appended to the translated
                                                                                                                  // failure message in the log, on the bar and in the
                                                                                                                  // dialog. Any dialog result starts the whole check
                                                                                                                  // again.
                                                                                                                  Logger.LogError("gameUpdateFail".Translate() + errorText);
        
                                                                                                                  GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(
                                                                                                                      "gameUpdateFail".Translate() + errorText);
                                                                                                                  GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(
                                                                                                                      "gameUpdateFail".Translate() + "\r\n" + errorText, "TiShi".Translate(), DialogButtons.Yes,
                                                                                                                      dlgResult => BeginCheckUpdateGame());
                                                                                                              }
                                                                                                          });
                                                                                                          break;
                                                                                                      case UpdateManager.UpdateMode.UpdateApp:
                                                                                                          // An app update cannot be applied here. Both Yes and
                                                                                                          // No quit the application; Yes only logs a different
                                                                                                          // message first.
                                                                                                          GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue("updateAPP".Translate());
                                                                                                          GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("updateAPP".Translate(),
                                                                                                                                                                                                       "TiShi".Translate(),
                                                                                                                                                                                                       DialogButtons.YesNo,
                                                                                                                                                                                                       dlgResult =>
                                                                                                                                                                                                       {
                                                                                                                                                                                                           switch (dlgResult)
                                                                                                                                                                                                           {
                                                                                                                                                                                                               case DialogResult.Yes:

                                                                                                                                                                                                                   Logger.Log("跳转到市场去更新APP!");
                                                                                                                                                                                                                   Application.Quit();
                                                                                                                                                                                                                   break;
                                                                                                                                                                                                               case DialogResult.No:

                                                                                                                                                                                                                   //不同意去市场更新，在这里直接退出游戏
                                                                                                                                                                                                                   Logger.Log("不同意去市场更新，在这里退出游戏。。。。");
                                                                                                                                                                                                                   Application.Quit();
                                                                                                                                                                                                                   break;
                                                                                                                                                                                                           }
                                                                                                                                                                                                       }
        
                                                                                                              );
                                                                                                          break;
                                                                                                  }
                                                                                              }
                                                                                              else
                                                                                              {
                                                                                                  // A failed update check is shown on the bar, and its
                                                                                                  // dialog's OK re-enters BeginCheckUpdateGame.
                                                                                                  GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue("checkGameUpdateFailed".Translate());

                                                                                                  GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("checkGameUpdateFailed".Translate(), DialogButtons.OK,
                                                                                                                                                                                               dlgResult => { BeginCheckUpdateGame();});
                                                                                              }
                                                                                          });
                            break;
                    }
                }
                else
                {
                    // The resource server could not be reached. OK retries the whole check and
                    // Cancel quits.
                    GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue("ConResourceServerFail".Translate());
                    
                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("ConResourceServerFail".Translate(), DialogButtons.OKCancel,
                                                                                                                 dlgResult =>
                                                                                                                 {
                                                                                                                     switch (dlgResult)
                                                                                                                     {
                                                                                                                         case DialogResult.OK:

                                                                                                                             BeginCheckUpdateGame();
                                                                                                                             break;
                                                                                                                         case DialogResult.Cancel:
                                                                                                                             Application.Quit();
                                                                                                                             break;
                                                                                                                     }
                                                                                                                 });
                }
               
            });
    }

    /// <summary>
    /// 检查更新完成
    /// </summary>
    private void onCheckUpdateComplate(ServerStateInfo serverStateInfo)
    {
        // The game server's state is checked separately from the resource server state tested in
        // BeginCheckUpdateGame. Maintenance shows the server notice and quits on any dialog
        // result. Running hands over to the loading UI's completion step. Other states do nothing.
        switch (serverStateInfo.GameServerState)
        {
            case ServerState.Maintenance:
                Logger.Log("游戏服务器正在维护中！");
                GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue("game server maintenance".Translate());
                GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>(serverStateInfo.GameServerStateNotice, "TiShi".Translate(),
                                                                                                             DialogButtons.OK, dlgResult => { Application.Quit(); });
                break;
            case ServerState.Running:
                GameSystem.Instance.UIController.UILoadingController.InitCheckGameUpdateComplate();
                break;
        }
    }

    /// <summary>
    /// 开始加载资源大厅
    /// </summary>
    /// <param name="fromProgress">加载进度</param>
    /// <param name="onLoadingInited">加载界面初始化后回调</param>
    /// <param name="onComplate">完成后回调</param>
    private void beginLoadGameLobby(float fromProgress, Action onLoadingInited, Action onComplate)
    {
        // Loads the lobby in stages, each moving the bar upward from fromProgress. The stages are:
        // lobby loading UI, 0.2 s wait, onLoadingInited, end of frame, local resource list, bulk
        // resource load, warehouse bundle, async scene load, and scene build in buildCangKuScene.
        // onComplate runs last.
        GameSystem.Instance.CurrentGameState = GameState.Loading;
        var loadingText = "loading".Translate();
        GameSystem.Instance.UIController.UILoadingController.InitLobbyLoading();
        GameSystem.Instance.SoundManager.ClearSound();
        // remainProgress is the part of the bar still to fill. For example, fromProgress 0.45
        // leaves 0.55. The bulk load then covers 0.45 to 0.89 (0.45 + 0.8 × 0.55), the warehouse
        // bundle moves the bar to 0.945, and the built scene sets 1.0.
        var remainProgress = 1 - fromProgress;
        GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(fromProgress, loadingText);

        // The 0.2 s delay lets the lobby loading UI appear before onLoadingInited runs. On a
        // return from battle, that callback is where the old level is destroyed.
        GameSystem.Instance.GameBaseController.WaitCallBack(0.2f, () =>
        {
            onLoadingInited.Execute();
            GameSystem.Instance.GameBaseController.WaitForEndOfFame(() =>
            {
                // Only the success branch is handled. When the local list fails to load, nothing
                // further happens and the loading screen stays up.
                GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, localResourseItemInfoList) =>
                {
                    if (isSuccess)
                    {
                        var resourceItemInfoList = new List<ResourseItemInfo>();

                        // The warehouse scene entry is added first. Its ResourceID and
                        // ResourceName are used again after the bulk load to load and open the
                        // scene itself.
                        var cangKuResourceItemInfo =
                            localResourseItemInfoList.Find(
                                p => p.ResourceName == "jixiecangku01");
                        resourceItemInfoList.Add(cangKuResourceItemInfo);

                        // Players without a role skip their equipped tank and repair effect. The
                        // library tanks, sound source, guide UI, play modes and UILobby below are
                        // added in either case.
                        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
                        {
                            var resID = GameSystem.Instance.PlayerInfo.GetCurrentEqquipTankBaseTemplate().res_id;
                            var tankResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceID == resID);
                            resourceItemInfoList.Add(tankResourceItemInfo);

                            //取出当前的修理光效
                            var fixTechDataItem = GameSystem.Instance.PlayerInfo.TechDataInfo.TechDataItemList.Find(p => p.TechItemType == TechItemType.Fix);
                            if (fixTechDataItem != null)
                            {
                                var equipedFixTech = fixTechDataItem.TechItemEquipInfoList.Find(p => p.TechEquipState == TechEquipState.Equiped);
                                if (equipedFixTech != null)
                                {
                                    var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == equipedFixTech.TechID);
                                    var fixDongzuotexiaoItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == techTemplate.res_dongzuotexiao);
                                    if (fixDongzuotexiaoItemInfo != null)
                                    {
                                        resourceItemInfoList.Add(fixDongzuotexiaoItemInfo);
                                    }
                                }
                            }
                        }

                        // Each tank in the library show list is matched by its features value
                        // against ResourceName. IsAutoUnloadAssetbundleFalse is set to false on
                        // it, as is also done for the play modes and UILobby below.
                        var tankLibraryList = GameSystem.Instance.PlayerInfo.GetTankLibraryShowList();
                        for (int i = 0; i < tankLibraryList.Count; i++)
                        {
                            var tankTemplteItem = tankLibraryList[i];
                            var tanItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == tankTemplteItem.features);
                            if (tanItemInfo == null)
                            {
                                Logger.LogError(tankTemplteItem.features);
                            }
                            tanItemInfo.IsAutoUnloadAssetbundleFalse = false;
                            resourceItemInfoList.Add(tanItemInfo);
                        }

                        // The same shared sound-source prefab is marked for pooling with between 5
                        // and 20 instances, and the battle load marks it the same way.
                        var cangKuSoundSourceResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "AudioSoursePref");
                        cangKuSoundSourceResourceItemInfo.IsInObjectPool = true;
                        cangKuSoundSourceResourceItemInfo.ObjectPoolMinSize = 5;
                        cangKuSoundSourceResourceItemInfo.ObjectPoolMaxSize = 20;
                        resourceItemInfoList.Add(cangKuSoundSourceResourceItemInfo);

                        //如果新手引导未完成，则加载新手引导UI资源
                        ResourseItemInfo guideUILobbyResourceItemInfo = null;
                        // The guide UI is loaded only while at least one newbie guide is
                        // incomplete. The local variable stays null otherwise.
                        if (!GameSystem.Instance.NewbieGuideManager.IsAllGuidesComplete)
                        {
                            guideUILobbyResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "NewbieGuideUILobby");
                            resourceItemInfoList.Add(guideUILobbyResourceItemInfo);
                        }

                        // Only play-mode templates with isShow equal to 1 contribute a resource,
                        // and null entries are skipped. Each one is matched by ResourceID against
                        // the template's res value.
                        for (int i = 0; i < GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List.Length; i++)
                        {
                            var playMode = GameSystem.Instance.ResourseManager.BaseData.t_playmodel_templete_List[i];
                            if (playMode == null || playMode.isShow != 1) continue;
                            var playModeResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceID == playMode.res);
                            playModeResourceItemInfo.IsAutoUnloadAssetbundleFalse = false;
                            resourceItemInfoList.Add(playModeResourceItemInfo);
                        }

                        // UILobby is added to the bulk load here. buildCangKuScene later requests
                        // it by name to create the lobby interface.
                        var uiLobbyResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "UILobby");
                        uiLobbyResourceItemInfo.IsAutoUnloadAssetbundleFalse = false;
                        resourceItemInfoList.Add(uiLobbyResourceItemInfo);

                        // Bulk load progress runs from 0 to 1 and takes 80% of the remaining bar.
                        // With fromProgress 0.45 and progress 0.5, the bar shows 0.45 + 0.8 × 0.5
                        // × 0.55 = 0.67.
                        GameSystem.Instance.ResourseManager.WWWResourceManager.BeginLoadResource(resourceItemInfoList, (progress, nextResItem) =>
                        {
                            var resName = string.Empty;
                            if (nextResItem != null) resName = nextResItem.ResourceName;

                            if (GameBaseController.IsLogLoadAssetInfo)
                            {
                                Logger.Log(progress);
                            }

                            GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(fromProgress + 0.8f * progress * remainProgress, loadingText);
                        },
                                   (isLoadMapElementSuccess) =>
                                   {
                                       // The captured parameter is advanced in place, so the
                                       // warehouse stage below starts where the bulk load ended.
                                       // For example, 0.45 becomes 0.89 and remainProgress becomes
                                       // 0.11.
                                       fromProgress = fromProgress + 0.8f * remainProgress;
                                       remainProgress = 1 - fromProgress;

                                       GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(fromProgress, loadingText);
                                       var loadMapBeginDateTime = DateTime.Now;

                                       // Loads the warehouse bundle by the ID saved at the start
                                       // of the list. Its progress callback is empty, so the bar
                                       // only moves once the bundle is loaded.
                                       GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(cangKuResourceItemInfo.ResourceID, loadMapProgress => { },
                                                                                                     (isLoadMapSuccess, obj) =>
                                                                                                     {
                                                                                                         if (GameBaseController.IsLogLoadAssetInfo)
                                                                                                         {
                                                                                                             // The warehouse load time is measured only when
                                                                                                             // asset-load logging is switched on.
                                                                                                             var ellapseTimeMills = (DateTime.Now - loadMapBeginDateTime).TotalMilliseconds;
                                                                                                             Logger.Log("load cangku scene cost timeMills:" + ellapseTimeMills);
                                                                                                         }

                                                                                                         // Moves the bar halfway through what is left. For
                                                                                                         // example, 0.89 + 0.5 × 0.11 = 0.945.
                                                                                                         GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(fromProgress + 0.5f * remainProgress,
                                                                                                                                                                         loadingText);


                                                                                                         // The scene is opened under the same name as its
                                                                                                         // resource entry. Building does not wait on this
                                                                                                         // operation; it continues in the handler stored in
                                                                                                         // the static OnMapLoaded hook, which receives the
                                                                                                         // loaded scene's GameBattleSceneController.
                                                                                                         var async = Application.LoadLevelAsync(cangKuResourceItemInfo.ResourceName);

                                                                                                         GameBattleSceneController.OnMapLoaded = gameBattleSceneController =>
                                                                                                                                                 {
                                                                                                                                                     
                                                                                                                                                     // The bar is filled before the scene is built. A
                                                                                                                                                     // 0.02 s wait then separates that from hiding the
                                                                                                                                                     // loading audio listener and building the lobby.
                                                                                                                                                     GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(1f, loadingText);
                                                                                                                                                     GameSystem.Instance.GameBaseController.WaitCallBack(0.02f, () =>
                                                                                                                                                     {
                                                                                                                                                         GameSystem.Instance.UIController.UILoadingController.HideLoadingAudioListener();
                                                                                                                                                         // After the build the code plays lobby music on loop
                                                                                                                                                         // and releases the warehouse bundle, with false
                                                                                                                                                         // passed to UnloadResource. It then records the
                                                                                                                                                         // start-game completion event, and only then runs
                                                                                                                                                         // the caller's completion callback.
                                                                                                                                                         buildCangKuScene(gameBattleSceneController, () =>
                                                                                                                                                         {
                                                                                                                                                             Logger.Log("load map Finished!");
                                                                                                                                                             GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.LobbyBGM, null, Vector3.zero, true, null);
                                                                                                                                                             GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource(cangKuResourceItemInfo.ResoursePath, false);
                                                                                                                                                             GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Loading_StartGame_Complete, TalkDataEventOperation.IsSucceed, "true");
                                                                                                                                                             onComplate.Execute();
                                                                                                                                                         });
                                                                                                                                                     });
                                                                                                                                                 };
                                                                                                     }, true);
                                   });
                    }
                });
            });
        });
    }

    /// <summary>
    /// 生成仓库场景
    /// </summary>
    /// <param name="gameSceneController"></param>
    /// <param name="onComplate"></param>
    private void buildCangKuScene(GameBattleSceneController gameSceneController, Action onComplate)
    {
        // Waits for the UILobby asset, then builds the lobby. The UI is instantiated at the
        // origin, given a UILobbyController that is registered on UIController and initialised,
        // and then a CangKuController is added to the scene's own object. The order means
        // UILobbyController.Init runs before its CangKuController is assigned.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("UILobby", null, (success, uiLobbyObj) =>
        {
            GameSystem.Instance.UIController.UILoadingController.HideLabels();
            var uiLobbyGameObjet = UnityEngine.Object.Instantiate(uiLobbyObj) as GameObject;
            uiLobbyGameObjet.transform.position = Vector3.zero;
            uiLobbyGameObjet.transform.rotation = Quaternion.identity;

            var uiLobbyController = uiLobbyGameObjet.AddComponent<UILobbyController>();
            GameSystem.Instance.UIController.LobbyController = uiLobbyController;
            uiLobbyController.Init();

            // The warehouse controller sits on the loaded scene's GameBattleSceneController
            // object, not on the UI. The lobby controller receives a reference to it.
            var cangKuController = gameSceneController.gameObject.AddComponent<CangKuController>();
            uiLobbyController.CangKuController = cangKuController;
            cangKuController.Init();
            onComplate.Execute();
        }, true);
    }

    /// <summary>
    /// 开始加载游戏战斗
    /// </summary>
    /// <param name="mapID"></param>
    /// <param name="battleID"></param>
    /// <param name="teamMatchedUserItemList"></param>
    public void BeginLoadGameBattle(int mapID, int battleID, List<TeamMatchedUserItem> userList,List<TeamUserItem> teamUserItemList, List<int> sceneItemList)
    {
        // The team's match settings and the given lists are copied into CurGameLevelInfo before
        // the loading scene is requested, so the level info must already exist when this is
        // called.
        GameSystem.Instance.CurGameLevelInfo.MatchMode = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamMatchMode;
        //PVE难度设置
        GameSystem.Instance.CurGameLevelInfo.PVEDifficultyLevel = (PVEDifficultyLevel)GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamDifficultyLevel;
        GameSystem.Instance.CurGameLevelInfo.PlayModeType = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurTeamPlayerModeType;
        GameSystem.Instance.CurGameLevelInfo.RoomID = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID;
        GameSystem.Instance.CurGameLevelInfo.MapID = mapID;
        GameSystem.Instance.CurGameLevelInfo.BattleID = battleID;
        GameSystem.Instance.CurGameLevelInfo.TeamMatchedUserItemList = userList;
        GameSystem.Instance.CurGameLevelInfo.TeamUserItemList = teamUserItemList;

        // Only virtual new matches send a begin event. The matching completion event is sent in
        // beginLoadGameBattle when battle teaching is open.
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.VirtualNewMatch)
        {
            GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Loading_VirtualNewMatch_Begin, TalkDataEventOperation.IsSucceed, "true");
        }

        // Battle loads always go through the "GameLoading" scene. CurRoomID is read inside the
        // task, so it is the value at the time BeginCurrentLoadingTask runs the task.
        beginLoadingTask(true, () =>
        {
            beginLoadGameBattle(mapID, GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID, battleID, userList, teamUserItemList, sceneItemList);
        });
    }

    /// <summary>
    /// 开始加载游戏战斗
    /// </summary>
    /// <param name="mapID"></param>
    /// <param name="battleID"></param>
    /// <param name="teamMatchedUserItemList"></param>
    private void beginLoadGameBattle(int mapID, int roomID, int battleID, List<TeamMatchedUserItem> userList, List<TeamUserItem> teamUserItemList, List<int> sceneItemList)
    {
        // The load is split into bar bands: 0 to 0.4 for the bulk resource load, 0.45 after the
        // object pools are built, 0.6 once the map bundle is loaded, and 0.6 to 1.0 while the
        // scene loads. All of it starts inside the battle loading UI's callback, after the lobby
        // menus and UI validator are reset.
        GameSystem.Instance.CurrentGameState = GameState.Loading;
        
        GameSystem.Instance.SoundManager.ClearSound();
        GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.EnterBattle, null, Vector3.zero);
        GameSystem.Instance.UIController.UILoadingController.InitBattleLoading(mapID, roomID, userList,() =>
        {
            LobbyMenuBase.Reset();
            UIEventValidator.Reset();
            // Every WWW resource from the lobby is unloaded first. EndRetain(true) is then called
            // on the UIBattleLoading item, if it is still registered.
            GameSystem.Instance.ResourseManager.WWWResourceManager.UnloadResource();
            var uiBattleLoadingResourseItemInfo = GameSystem.Instance.ResourseManager.WWWResourceManager.GetResourseItemByName("UIBattleLoading");
            if (uiBattleLoadingResourseItemInfo != null)
            {
                uiBattleLoadingResourseItemInfo.EndRetain(true);
            }
            var loadingText = "loading".Translate();
            GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0f, loadingText);
            GameSystem.Instance.ResourseManager.LoadLocalResourceList((isSuccess, errorInfo, localResourseItemInfoList) =>
            {
                if (isSuccess)
                {
                    // The map template found by mapID supplies the map resource, the background
                    // sound name and the mini-map name used further down.
                    var mapTemplate = GameSystem.Instance.ResourseManager.BaseData.t_map_templete_List.Find(p => p.id == mapID);

                    //地图资源集
                    var resourceItemInfoList = new List<ResourseItemInfo>();
                    var mapResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceID == mapTemplate.res);
                    resourceItemInfoList.Add(mapResourceItemInfo);

                    var cangKuSoundSourceResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "AudioSoursePref");
                    cangKuSoundSourceResourceItemInfo.IsInObjectPool = true;
                    cangKuSoundSourceResourceItemInfo.ObjectPoolMinSize = 5;
                    cangKuSoundSourceResourceItemInfo.ObjectPoolMaxSize = 20;

                    resourceItemInfoList.Add(cangKuSoundSourceResourceItemInfo);

                    // Tank resources are found through a chain: each matched user's tank template
                    // ID, then the base template's res_id, then the local items with that
                    // ResourceID. Because the local list is filtered, two players with the same
                    // tank template add only one resource item.
                    var tankIDList = userList.Select(p => p.TankResTemplateID).ToList();

                    var tankResTempleteList = GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Where(tankResTemplete => tankIDList.Contains(tankResTemplete.id)).ToList();
                    var tankResIDList = tankResTempleteList.Select(p => p.res_id).ToList();
                    // Where is lazy. The filter runs when AddRange on the next line enumerates it.
                    var tankItemInfoList = localResourseItemInfoList.Where(p => tankResIDList.CountEx(t => t == p.ResourceID) > 0);
                    resourceItemInfoList.AddRange(tankItemInfoList);

                    //缓存用到的技能特效
                    var tempSkillIDList = new List<int>();
                    var techResNameList = new List<string>();
                    var techResIDList = new List<string>();
                    var skillResIDList = new List<string>();

                    // Every user contributes their skill IDs and their tech templates. Shield adds
                    // its tech resource. Accelerate adds its flow light and mask names. Rocket
                    // adds its skill, its tech resource and, for Tech_SelfBullet skills, the same
                    // resource to the skill list. Fix adds its tech resource and action effect
                    // name. Other tech types and unknown template IDs add nothing.
                    foreach (var item in userList)
                    {
                        foreach (var skillItem in item.MatchedUserSkillInfoList)
                        {
                            tempSkillIDList.Add(skillItem.SkillID);
                        }
                        foreach (var techID in item.TechIDList)
                        {
                            var techTemplate = GameSystem.Instance.ResourseManager.BaseData.t_skin_templete_List.Find(p => p.id == techID);
                            if (techTemplate == null) continue;
                            switch ((TechItemType)techTemplate.skin_type)
                            {
                                case TechItemType.Shield:
                                    techResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                    break;
                                case TechItemType.Accelerate:
                                    techResNameList.Add(techTemplate.GetFlowLightResID());
                                    techResNameList.Add(techTemplate.GetFlowLightMaskID());
                                    break;
                                case TechItemType.Rocket:
                                    tempSkillIDList.Add(techTemplate.skin_skill);
                                    techResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                    var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == techTemplate.skin_skill);
                                    if (skillTemplate != null)
                                    {
                                        var skillType = (SkillType)skillTemplate.skill_expression_type;
                                        if (skillType == SkillType.Tech_SelfBullet)
                                        {
                                            skillResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                        }
                                    }
                                    break;
                                case TechItemType.Fix:
                                    techResIDList.Add(TankBuilder.GetTechRes(techTemplate, GameState.Battle));
                                    techResNameList.Add(techTemplate.res_dongzuotexiao);
                                    break;
                            }
                        }
                    }

                    // Duplicates are removed so each skill template is looked up once. For
                    // example, three players who all carry skill 101 produce one lookup.
                    tempSkillIDList = tempSkillIDList.Distinct().ToList();

                    for (int i = 0; i < tempSkillIDList.Count; i++)
                    {
                        var item = tempSkillIDList[i];
                        var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == item);
                        if (skillTemplate == null) continue;
                        // Each skill's resource template contributes four resource IDs: bullet,
                        // gunpoint effect, tank hit effect and wall hit effect. Skills or resource
                        // templates that are not found are skipped.
                        var skillResTemplate = GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(p => p.id == skillTemplate.skill_res);
                        if (skillResTemplate != null)
                        {
                            skillResIDList.Add(skillResTemplate.bullet_ID);
                            skillResIDList.Add(skillResTemplate.gunpoint_effect);
                            skillResIDList.Add(skillResTemplate.hit_tank_effect);
                            skillResIDList.Add(skillResTemplate.hit_wall_effect);
                        }
                    }

                    // Empty or null IDs, such as a skill with no wall hit effect, are removed, and
                    // the rest are de-duplicated.
                    skillResIDList = skillResIDList.Where(p => !string.IsNullOrEmpty(p)).Distinct().ToList();

                    // This query is lazy and is enumerated twice: by the loop below and by
                    // AddRange. Both passes yield the same item objects from the local list, so
                    // the pooling flag set in the loop is still set when the items are added.
                    var skillItemInfoList = localResourseItemInfoList.Where(p => skillResIDList.CountEx(t => t == p.ResourceID) > 0);

                    foreach (var item in skillItemInfoList)
                    {
                        item.IsInObjectPool = true;
                    }

                    resourceItemInfoList.AddRange(skillItemInfoList);

                    // Tech resources are matched by name and by ID separately because the switch
                    // above fills two lists that hold different kinds of key.
                    var techResNameItemInfoList = localResourseItemInfoList.Where(p => techResNameList.Contains(p.ResourceName)).ToList();
                    var techItemInfoList = localResourseItemInfoList.Where(p => techResIDList.Contains(p.ResourceID)).ToList();
                    resourceItemInfoList.AddRange(techResNameItemInfoList);
                    resourceItemInfoList.AddRange(techItemInfoList);

                    // The IDs are kept on the level info because buildBattleScene passes
                    // CurGameLevelInfo.SceneItem to SceneItemsController once the map is loaded.
                    GameSystem.Instance.CurGameLevelInfo.SceneItem = sceneItemList;

                    // A null list is allowed and adds nothing. Each scene item ID is resolved
                    // through its details template, then its type template, then the local
                    // resource with that res_id. An ID with no details or type template is
                    // skipped.
                    if (sceneItemList != null)
                    {
                        for (int i = 0; i < sceneItemList.Count; i++)
                        {
                            var template = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_details_templete_List.Find(p => p.id == sceneItemList[i]);
                            if (template != null)
                            {
                                var item = GameSystem.Instance.ResourseManager.BaseData.t_scence_item_templete_List.Find(p=>p.id == template.type_id);
                                if (item != null)
                                {
                                    var sceneItems = localResourseItemInfoList.Find(p => p.ResourceID == item.res_id);
                                    resourceItemInfoList.Add(sceneItems);
                                }
                            }
                           
                        }
                    }


                    // This emitter is optional. When present it is pooled with 10 to 25 instances;
                    // when absent nothing is added.
                    var metalParticleEmitterResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "MetalParticleEmitter");
                    if (metalParticleEmitterResourceItemInfo != null)
                    {
                        metalParticleEmitterResourceItemInfo.IsInObjectPool = true;
                        metalParticleEmitterResourceItemInfo.ObjectPoolMaxSize = 25;
                        metalParticleEmitterResourceItemInfo.ObjectPoolMinSize = 10;
                        resourceItemInfoList.Add(metalParticleEmitterResourceItemInfo);
                    }

                    // The death effect's resource name comes from the game parameter
                    // TankDeadEffect. It is pooled with 5 to 15 instances only if a resource of
                    // that name exists.
                    var deadEffectName = GameSystem.Instance.ResourseManager.GetGameParamStringValue("TankDeadEffect");
                    var deadEffectResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == deadEffectName);
                    if (deadEffectResourceItemInfo != null)
                    {
                        deadEffectResourceItemInfo.IsInObjectPool = true;
                        deadEffectResourceItemInfo.ObjectPoolMaxSize = 15;
                        deadEffectResourceItemInfo.ObjectPoolMinSize = 5;
                        resourceItemInfoList.Add(deadEffectResourceItemInfo);
                    }

                    //背景音乐
                    if (GameSystem.Instance.UserSettingManager.UserSettingInfo.MusicValue == 1 && !string.IsNullOrEmpty(mapTemplate.BGSound))
                    {
                        var bgSoundResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == mapTemplate.BGSound);
                        resourceItemInfoList.Add(bgSoundResourceItemInfo);
                    }

                    //小地图
                    if (!string.IsNullOrEmpty(mapTemplate.mini_map_res))
                    {
                        var miniMapResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == mapTemplate.mini_map_res);
                        resourceItemInfoList.Add(miniMapResourceItemInfo);
                    }
                    //降落伞
                    var resourceNameParachute = GameSystem.Instance.ResourseManager.GetGameParamStringValue(DropController.ParachuteResourceNameKey);
                    var parachutePrefabResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == resourceNameParachute);
                    parachutePrefabResourceItemInfo.IsInObjectPool = true;
                    resourceItemInfoList.Add(parachutePrefabResourceItemInfo);
                    //对象池

                    //负暴击
                    var minusHPCritResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "MinusHPCrit");
                    minusHPCritResourceItemInfo.IsInObjectPool = true;
                    minusHPCritResourceItemInfo.ObjectPoolMaxSize = 15;
                    minusHPCritResourceItemInfo.ObjectPoolMinSize = 5;
                    resourceItemInfoList.Add(minusHPCritResourceItemInfo);
                    var minusHpNormalResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "MinusHPNormal");
                    minusHpNormalResourceItemInfo.IsInObjectPool = true;
                    minusHpNormalResourceItemInfo.ObjectPoolMaxSize = 15;
                    minusHpNormalResourceItemInfo.ObjectPoolMinSize = 5;
                    resourceItemInfoList.Add(minusHpNormalResourceItemInfo);

                    var plusHpNormalResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "PlusHPNormal");
                    plusHpNormalResourceItemInfo.IsInObjectPool = true;
                    plusHpNormalResourceItemInfo.ObjectPoolMaxSize = 15;
                    plusHpNormalResourceItemInfo.ObjectPoolMinSize = 5;
                    resourceItemInfoList.Add(plusHpNormalResourceItemInfo);

                    // The battle HUD and BattleController prefabs are added to the bulk load.
                    // buildBattleScene later requests both by name.
                    var uiBattleResourceItemInfo = localResourseItemInfoList.Find(p => p.ResourceName == "UIGameBattleHub");
                    resourceItemInfoList.Add(uiBattleResourceItemInfo);

                    var battleController = localResourseItemInfoList.Find(p => p.ResourceName == "BattleController");
                    resourceItemInfoList.Add(battleController);
                    
                    //副本拾取道具资源
                    var dropResList = GameSystem.Instance.ResourseManager.BaseData.t_drop_res_templete_List.Take(100);
                    foreach (var dropRes in dropResList)
                    {
                        var propsInfo = localResourseItemInfoList.Find(p => p.ResourceID == dropRes.res_id);
                        propsInfo.IsInObjectPool = true;
                        propsInfo.ObjectPoolMinSize = 1;
                        propsInfo.ObjectPoolMaxSize = 3;
                        resourceItemInfoList.Add(propsInfo);
                    }
                    
                    //复活
                    var fuhuoPefab = localResourseItemInfoList.Find(p => p.ResourceName == "fuhuo");
                    fuhuoPefab.IsAutoUnloadAssetbundleFalse = false;
                    resourceItemInfoList.Add(fuhuoPefab);
                    //移动技能
                    var tankSkillMovePefab = localResourseItemInfoList.Find(p => p.ResourceName == "yidongjiasu");
                    resourceItemInfoList.Add(tankSkillMovePefab);
                    Logger.Log("BeginLoadResource:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                    // The bulk load fills the first 40% of the bar. For example, progress 0.5
                    // shows 0.2.
                    GameSystem.Instance.ResourseManager.WWWResourceManager.BeginLoadResource(resourceItemInfoList, (progress, nextResItem) =>
                    {
                        if (GameBaseController.IsLogLoadAssetInfo)
                        {
                            var resName = "load progress:" + progress + "   nextResItem：";
                            if (nextResItem != null) resName += nextResItem.ResourceName;

                            Logger.Log(resName);
                        }

                        GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0 + 0.4f * progress, loadingText);
                    },
                               (isLoadMapElementSuccess) =>
                               {
                                   Logger.Log("EndLoadResource:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
                                   // Pools are built only for items in this list whose
                                   // IsInObjectPool flag is set, including the skill effects
                                   // flagged above. The map bundle is loaded after the pools are
                                   // ready.
                                   GameSystem.Instance.ObjectPoolManager.InitPoolList(resourceItemInfoList.Where(p => p.IsInObjectPool).Select(p => p.ResourceID).ToList(), () =>
                                   {
                                       Logger.Log("mapTemplate.res:" + mapTemplate.res);
                                       GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.45f, loadingText);
                                       var mapResourceItem = localResourseItemInfoList.Find(p => p.ResourceID == mapTemplate.res);
                                       // The map bundle's progress callback is empty, so the bar
                                       // jumps from 0.45 to 0.6 when it finishes.
                                       GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResourceByID(mapResourceItem.ResourceID, loadMapProgress => { },
                                                                                                     (isLoadMapSuccess, obj) =>
                                                                                                     {
                                                                                                         GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.6f, loadingText);

                                                                                                         // Here the hook is set before the scene load starts.
                                                                                                         // Once the scene's controller arrives,
                                                                                                         // buildBattleScene assembles the battle and the
                                                                                                         // lambda adds the teaching-mode extras.
                                                                                                         GameBattleSceneController.OnMapLoaded =
                                                                                                             gameBattleSceneController =>
                                                                                                             {
                                                                                                                 buildBattleScene(gameBattleSceneController,
                                                                                                                                  () =>
                                                                                                                                  {
                                                                                                                                      // Only battle teaching adds more setup after the
                                                                                                                                      // build. A NewbieGuideBattleMapController is
                                                                                                                                      // attached to the map, and the battle is joined with
                                                                                                                                      // the guide manager's timer and fight list instead
                                                                                                                                      // of data from a server match. Outside teaching,
                                                                                                                                      // nothing more happens here.
                                                                                                                                      if (GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
                                                                                                                                      {
                                                                                                                                          var newbieGuideBattleMapController =
                                                                                                                                              gameBattleSceneController.gameObject.
                                                                                                                                                                        AddComponent<NewbieGuideBattleMapController>();
                                                                                                                                          GameSystem.Instance.NewbieGuideManager.
                                                                                                                                                          NewbieGuideBattleMapController =
                                                                                                                                              newbieGuideBattleMapController;
                                                                                                                                          newbieGuideBattleMapController.Init();

                                                                                                                                          GameSystem.Instance.CurGameLevelInfo.BattleController.
                                                                                                                                                     OnJoinBattle(
                                                                                                                                                                  GameSystem.Instance.CurGameLevelInfo.
                                                                                                                                                                             TimeTimeUp,
                                                                                                                                                                  GameSystem.Instance.NewbieGuideManager.
                                                                                                                                                                             UserFightInfoList);
                                                                                                                                          GameSystem.Instance.TalkingDataInteraction.EventInteraction.SendEvent(TalkingDataEvent.Loading_VirtualNewMatch_Complete, TalkDataEventOperation.IsSucceed, "true");
                                                                                                                                      }
                                                                                                                                  });
                                                                                                             };
                                                                                                         // The scene is opened by its resource name. WaitDone
                                                                                                         // reports its progress into the last 40% of the bar;
                                                                                                         // for example, async.progress 0.5 shows 0.6 + 0.4 ×
                                                                                                         // 0.5 = 0.8.
                                                                                                         var async = Application.LoadLevelAsync(mapResourceItem.ResourceName);
                                                                                                         GameSystem.Instance.UIController.UILoadingController.WaitDone(async,
                                                                                                                                                                       () =>
                                                                                                                                                                       {
                                                                                                                                                                           GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.6f + 0.4f * async.progress, loadingText);
                                                                                                                                                                       }, () => { });
                                                                                                     }, true);
                                   });
                               });
                }
            });
        });
    }

    /// <summary>
    /// 生成战斗场景
    /// </summary>
    /// <param name="gameSceneController"></param>
    /// <param name="onComplate"></param>
    private void buildBattleScene(GameBattleSceneController gameSceneController, Action onComplate)
    {
        // Both assets are loaded one after the other before anything is built, so the battle
        // prefab and the HUD prefab are ready together. The BattleController is added and
        // initialised before its transform is reset, and the loaded map scene is then placed under
        // its "Map" child.
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("BattleController", null, (success, unityObj) =>
        {
        GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("UIGameBattleHub", null, (s, assetBattleUI) =>
        {
            var obj = UnityEngine.Object.Instantiate(unityObj);
            var battleGameObject = obj as GameObject;
            var battleController = battleGameObject.AddComponent<BattleController>();
            GameSystem.Instance.CurGameLevelInfo.BattleController = battleController;
            battleController.Init();
            battleController.transform.localScale = Vector3.one;
            battleController.transform.position = Vector3.zero;
            battleController.transform.rotation = Quaternion.identity;
    
            var map = battleController.transform.Find("Map");
            gameSceneController.transform.parent = map;
    
            // An invisible ground plane is created. A primitive plane is 10 × 10 units, so scaling
            // it by 8000 on X and Z makes it 80,000 units across. It lies on layer 20 under the
            // map, and its renderer is turned off so it is not drawn.
            var plane = GameObject.CreatePrimitive(PrimitiveType.Plane);
            plane.name = "TerrainMesh";
            plane.layer = 20;
            plane.transform.parent = gameSceneController.transform;
            plane.transform.position = Vector3.zero;
            plane.transform.localScale = new Vector3(8000, 1, 8000);
            plane.transform.localEulerAngles = Vector3.zero;
    
            if (plane.transform.renderer)
            {
                plane.transform.renderer.enabled = false;
            }
    
            #region 初始化地图物件资源相关状态，如寻路网格
            // Map items are initialised first. Capture-flag matches then enable the map's FlagArea
            // as a convex trigger with an OccupyFlagController, and GuardGlory matches enable
            // DefenseBase and hand it to the defense wave manager. A map without these children
            // skips that part.
            GameSystem.Instance.CurGameLevelInfo.MapItemManager.InitMapItem();
            if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GetFlagMatch)
            {
                var flagAreaTransform = gameSceneController.transform.Find("FlagArea");
                if (flagAreaTransform)
                {
                    flagAreaTransform.gameObject.SetActive(true);
                    flagAreaTransform.collider.isTrigger = true;
                    (flagAreaTransform.collider as MeshCollider).convex = true;
                    GameSystem.Instance.CurGameLevelInfo.OccupyFlagController = flagAreaTransform.gameObject.AddComponent<OccupyFlagController>();
                }
            }
            if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.GuardGlory)
            {
                var defenseBaseTransform = gameSceneController.transform.Find("DefenseBase");
                if (defenseBaseTransform)
                {
                    defenseBaseTransform.gameObject.SetActive(true);
                    GameSystem.Instance.CurGameLevelInfo.DefenseWaveManager.TransDefenseBase = defenseBaseTransform;
                }
            }
            #endregion
    
            //初始化界面
            var uiBattleGameObject = UnityEngine.Object.Instantiate(assetBattleUI) as GameObject;
            var uiBattleController = uiBattleGameObject.AddComponent<GameBattleHubController>();
            uiBattleController.Init();
            uiBattleController.transform.localScale = Vector3.one;
            uiBattleController.transform.position = new Vector3(0, -5000, 0);
            uiBattleController.transform.rotation = Quaternion.identity;

            // Scene items are built from the IDs stored during the load. The battle loading UI is
            // told the local player has finished only outside battle teaching and the newbie
            // guide; onComplate runs in every case.
            GameSystem.Instance.CurGameLevelInfo.SceneItemsController.InitializeSceneItems(GameSystem.Instance.CurGameLevelInfo.SceneItem,() =>
            {
                if (!GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching && !GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
                {
                    GameSystem.Instance.UIController.UILoadingController.UIBattleLoadingController.OnCurrentUserLoadFinished();
                }
                onComplate.Execute();
            });
        }, true);
        }, true);
    }

    /// <summary>
    /// 获取是否可以开始游戏服务器登录
    /// </summary>
    public bool IsCanBeginGameServerLogin
    {
        // False from the start of BeginGameServerLogin until one of its failure paths sets it back
        // to true. Success never resets it.
        get { return _isCanBeginGameServerLogin; }
    }

    /// <summary>
    /// 开始游戏服务器登录
    /// </summary>
    public void BeginGameServerLogin()
    {
        // Closes the gate before any work starts. It is reopened only when base data, language
        // setup or the server connection fails.
        _isCanBeginGameServerLogin = false;
        GameSystem.Instance.UIController.UILoadingController.InitLobbyLoading();
        var loginText = "logining".Translate();
        GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.1f, loginText);
        ShowLoadingRandomTip(GameSystem.Instance.UIController.UILoadingController.GameTips);

        var isLoadGameBaseDataFinished = false;
        // Fills the bar from 0.1 toward 0.3 while base data loads, using 0.1 + 0.2 × percent; for
        // example, percent 0.5 shows 0.2. The flag checked in the callback and passed as the last
        // argument stops these updates once LoadGameBaseData answers.
        GameSystem.Instance.GameBaseController.RunLoop(0.1f, 6f, percent =>
        {
            if (isLoadGameBaseDataFinished == false)
            {
                var tmp = 0.20f * percent;
                GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.1f + tmp, loginText);
            }
        },
                                                       () => isLoadGameBaseDataFinished);

        // The flag is set before the result is checked, so the simulated progress stops on failure
        // as well as success.
        GameSystem.Instance.ResourseManager.LoadGameBaseData((isLoadGameBaseDataSuc) =>
        {
            isLoadGameBaseDataFinished = true;
            if (isLoadGameBaseDataSuc)
            {
                GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.32f, loginText);
                // Language data is set up only after base data loads. Failure shows a message and
                // reopens the gate, but no retry dialog is shown.
                GameSystem.Instance.ResourseManager.LanguageService.BeginInitLanguage((isSuccess) =>
                {
                    if (isSuccess)
                    {
                        // With no loading UI the chain stops here silently, and the gate is not
                        // reopened.
                        if (GameSystem.Instance.UIController.UILoadingController != null)
                        {
                            GameSystem.Instance.ExternalInteractionController.TankNotification.Init();
                            GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.35f, loginText);
                            Logger.Log(string.Format("del cur accout sql: delete from user where platform_id = '{0}'", GameSystem.Instance.CommonService.GetUserUniqueID()));
                            // The LoginController is reused if the loading UI object already has
                            // one; otherwise one is added to that object.
                            var loginController = GameSystem.Instance.UIController.UILoadingController.GetComponent<LoginController>();
                            if (loginController) { }
                            else { loginController = GameSystem.Instance.UIController.UILoadingController.gameObject.AddComponent<LoginController>(); }

                            // BeginLogin takes two callbacks. The first reports the raw connection
                            // result. The second reports how login itself ended: success, relogin
                            // to the game server, or relogin to the platform.
                            loginController.BeginLogin((connectResult) =>
                            {
                                if (connectResult == false)
                                {
                                    _isCanBeginGameServerLogin = true;
                                    Logger.Log("连接游戏服务器失败！");
                                    GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(1f, "ConnectGameServerError".Translate());
                                    // A failed connection reopens the gate and shows an error. Any
                                    // dialog result calls this method again, which closes the gate
                                    // once more.
                                    GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog<string>("ConnectGameServerErrorAndLogin".Translate(), "TiShi".Translate(), DialogButtons.OK, dialogResult => { BeginGameServerLogin(); });
                                }
                                else
                                {
                                    GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(0.4f, loginText);

                                    // When the server state says the build has not passed audit,
                                    // the audit login runs first. Its success continues as a
                                    // normal connection and its failure shows the login window.
                                    if (!GameSystem.Instance.ResourseManager.ServerStateInfo.IsPassAudit)
                                    {
                                        GameSystem.Instance.UIController.UILoadingController.BeginAuditLogin((isSucceed) =>
                                        {
                                            if (isSucceed) GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGameServerConnected();
                                            else GameSystem.Instance.UIController.UILoadingController.ShowLoginWindow();
                                        });
                                    }


                                    else
                                    {
                                        GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGameServerConnected();
                                    }

                                    
                                }
                            },
                                                 (loginComplateArgs) =>
                                                 {
                                                     // On success the bar moves to 0.45 with a new tip.
                                                     // The lobby load starts here only for players
                                                     // without a role; for players with one, this
                                                     // callback starts no lobby load.
                                                     if (loginComplateArgs.IsLoginSuccess)
                                                     {
                                                         ShowLoadingRandomTip(GameSystem.Instance.UIController.UILoadingController.GameTips);
                                                         var loginPercent = 0.45f;
                                                         GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(loginPercent,
                                                                                                                         "loading".Translate());
                                                         if (!GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole)
                                                         {
                                                             BegionLoadGameLobbyByAttributeReceiveEnd();
                                                         }
                                                     }
                                                     else if (loginComplateArgs.IsReloginGameServer)
                                                     {
                                                         // A game-server relogin repeats this whole method,
                                                         // including base data and language loading. A
                                                         // platform relogin goes through the external caller
                                                         // instead.
                                                         BeginGameServerLogin();
                                                     }
                                                     else if (loginComplateArgs.IsReloginPlatform)
                                                     {
                                                         GameSystem.Instance.ExternalInteractionController.ExternalCaller.BeginLoginPlatform();
                                                     }
                                                 });
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.Log("语言模块初始化失败！！！");
                        GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(1f, "language init failed".Translate());
                        _isCanBeginGameServerLogin = true;
                    }
                });

                
            }
            else
            {
                _isCanBeginGameServerLogin = true;
                GameSystem.Instance.UIController.UILoadingController.ChangeProgressValue(1f, "load basedata failed".Translate());
            }
        });
        
    }

    /// <summary>
    /// 当玩家玩家属性接受完成之后的启动加载
    /// </summary>
    public void BegionLoadGameLobbyByAttributeReceiveEnd()
    {
        // The lobby load continues from 0.45, where a successful login left the bar. It has no
        // loading-inited callback and an empty completion callback.
        var fromProgress = 0.45f;
        beginLoadGameLobby(fromProgress, null, () => { });
    }

    /// <summary>
    /// 显示随机提示
    /// </summary>
    public void ShowLoadingRandomTip(UILabel gameTips)
    {
        // No tip is shown while in the Login state. Otherwise a random help text is picked, since
        // Random.Range with ints excludes the upper bound and gives indices 0 to Length − 1. It is
        // translated, and the #oil_time# placeholder is replaced with the oil_time game parameter.
        if (GameSystem.Instance.CurrentGameState != GameState.Login)
        {
            var helpTemplateList = GameSystem.Instance.ResourseManager.BaseData.t_help_word_templete_List;
            int random = UnityEngine.Random.Range(0, helpTemplateList.Length);
            gameTips.text = helpTemplateList[random].help_word.Translate().Replace("#oil_time#",GameSystem.Instance.ResourseManager.GetGameParamStringValue("oil_time"));
        }
    }
}
