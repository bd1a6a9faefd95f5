/*
 * Runs the character-creation screen. OnInitMenu wires the name input and the two buttons to the
 * public callbacks. Each time the screen is shown it fires the random-name callback. Leaving is
 * refused while the player has no role, and the exit-game notice is raised instead. When the
 * server answers a creation request, BuildRole either copies the reply into the shared player
 * info, notifies the external caller, requests full player info, rebuilds the main menu and shows
 * the equipped tank, or hands the error code to the system message handler.
 */
using System;
using UnityEngine;

/// <summary>
/// 创建游戏角色界面.
/// </summary>
public class CreateRoleMenuController : LobbyMenuBase
{
    /// <summary>
    /// 创建角色时.
    /// </summary>
    public Action<string> OnCreateRole;
    /// <summary>
    /// 随机名称时的回调.
    /// </summary>
    public Action OnRandomName;
    /// <summary>
    /// 当创建角色完成后，播放镜头立刻转到技能解锁的地方.
    /// </summary>
    public Action CreateRoleShowSkillBack;

    /// <summary>
    /// Holds the typed name; UpdateUIInputName writes it and the create button reads it.
    /// </summary>
    private UIInput _inputName = null;
    private UIButton _btnRandom;
    private UIButton _btnCreateRole;

    /// <summary>
    /// 初始菜单.
    /// </summary>
    public override void OnInitMenu()
    {
        base.OnInitMenu();
        _inputName = transform.Find("Window/Input").GetComponent<UIInput>();
        _inputName.transform.Find("LabelInput").GetComponent<UILabel>().text= "Create_tip".Translate();

        _btnRandom = transform.Find("Window/BtnRandom").GetComponent<UIButton>();
        _btnCreateRole = transform.Find("Window/BtnCreate").GetComponent<UIButton>();
        // Both lambdas call their delegate at click time with no null check, so OnRandomName and
        // OnCreateRole must be assigned before either button can be clicked.
        EventDelegate.Set(_btnRandom.onClick, () => { OnRandomName(); });
        // The value is read when the button is clicked, so whatever the player or
        // UpdateUIInputName last put there is sent.
        EventDelegate.Set(_btnCreateRole.onClick, () => { OnCreateRole(_inputName.value); });
    }

    /// <summary>
    /// 导航离开前.
    /// </summary>
    /// <param name="onComplete"></param>
    public override void OnNavigatingFrom(Action<NavigationCancelEventArgs> onComplete)
    {
        // With no role, onComplete gets args built with true and the base navigation is skipped,
        // so the player cannot leave this screen until a role exists.
        if (GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole == false)
        {
            NavigationCancelEventArgs cancelArgs = new NavigationCancelEventArgs(true);
            onComplete(cancelArgs);
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnExitGameNotice();
        }
        else
        {
            base.OnNavigatingFrom(onComplete);
        }
    }

    /// <summary>
    /// 导航到当前菜单
    /// </summary>
    /// <param name="navigateFromArgs"></param>
    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        // The random-name callback runs before the base handler each time the screen is shown;
        // unlike the button lambdas, this path checks for null.
        if (OnRandomName != null)
        {
            OnRandomName.Execute();
        }
        base.OnNavigatedTo(navigateFromArgs);
    }

    /// <summary>
    /// 更新UIInput的名称.
    /// </summary>
    /// <param name="_name">名称.</param>
    public void UpdateUIInputName(string _name)
    {
        _inputName.value = _name;
    }

    /// <summary>
    /// 创建角色返回时，处理这个事件.
    /// </summary>
    /// <param name="scCreateRole">信息.</param>
    public void BuildRole(ScCreateRole scCreateRole)
    {
        if (scCreateRole.IsSuccess)
        {
            // IsSuccess is true here, so this always sets HasRole to true, which also lets
            // OnNavigatingFrom pass through to the base afterwards.
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.HasRole = scCreateRole.IsSuccess;
            // The stored nickname comes from the translated "Newbie_Name" key, not from
            // scCreateRole.Name, which is only logged below.
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname = "Newbie_Name".Translate();
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Level = scCreateRole.Level;
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Experience = scCreateRole.Exp;
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Coin = scCreateRole.Coin;
            GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId = scCreateRole.CurrentTankId;
            GameSystem.Instance.PlayerInfo.PlayerBaseInfo.ServerZoneID = scCreateRole.ServerArea;
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.ReportRoleInfo();
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnRoleCreateComplete();
            // The flag is set before the player info request is sent.
            GameSystem.Instance.PlayerInfo.IsCreateRoleLoadLobby = true;
            Logger.Log("创建完角色请求玩家信息");
            GameSystem.Instance.NetworkProxy.GetPlayerInfo();
            GameSystem.Instance.UIController.LobbyController.MainMenuController.InitMainMenu();
            GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.ShowTank(
                (int)GameSystem.Instance.PlayerInfo.CurrentEqquipmentTankId, false,
                GameSystem.Instance.UIController.LobbyController.CangKuController.TankShowController.
                    OnGotoUILobbyBuildShowTankComplate);

            // Plain assignment replaces any earlier handler, so from now on an attribute change
            // rebuilds the main menu.
            GameSystem.Instance.PlayerInfo.OnPlayerAttributeChanged =
                GameSystem.Instance.UIController.LobbyController.MainMenuController.InitMainMenu;
            Logger.Log("创建角色成功：" + scCreateRole.Name);
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController._isCreateRole = true;
            GameSystem.Instance.UIController.LobbyController.MainMenuController.StartMenuController.onHuoDongMenuZoom();

            // One-shot callback: it is cleared after running, so a later successful reply does not
            // replay it.
            if (CreateRoleShowSkillBack != null)
            {
                CreateRoleShowSkillBack.Invoke();
                CreateRoleShowSkillBack = null;
            }

            GameSystem.Instance.ExternalInteractionController.ExternalListener.OnGameServerLoginSuccess();
            GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnGameLoginComplate();
        }
        else
        {
            // Failure only reports the error code; no player info is changed.
            GameSystem.Instance.GameBaseController.OnReveiveSystemMessage(scCreateRole.ErrorCode);
        }
    }
}
