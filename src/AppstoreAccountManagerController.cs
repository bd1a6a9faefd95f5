/*
 * Apple account management menu in the lobby. OnInitMenu resolves two labels and two buttons by
 * child path under this menu, adds a click sound to both buttons and binds the close button to the
 * main menu's GoBack, then runs the base initialisation. Each navigation to the menu calls
 * UpdateUI after the base handler has run.
 */
using UnityEngine;

using Net.Model;

//苹果账号管理
public class AppstoreAccountManagerController:LobbyMenuBase
{
    private UILabel _lblCurAccGameCenterName;   //当前账号 绑定 GC昵称
    private UILabel _lblCurLoginGameCenterName; //当前登录 设备 GC昵称
    
    private UIButton _btnChangeAccount;//更换账号
    private UIButton _btnClose;        //返回

    public override void OnInitMenu()
    {
        _lblCurAccGameCenterName = transform.Find("AccountMgr/CurAccountBindGC/lblCurAccountGC").GetComponent<UILabel>();
        _lblCurLoginGameCenterName = transform.Find("AccountMgr/CurDeviceLoginGC/lblCurDeviceGC").GetComponent<UILabel>();

        _btnClose = transform.Find("BtnClose").GetComponent<UIButton>();         
        _btnClose.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        // EventDelegate.Set replaces any handlers already on onClick, so running initialisation
        // again still leaves a single closeWindow binding.
        EventDelegate.Set(_btnClose.onClick,closeWindow);

        _btnChangeAccount = transform.Find("AccountMgr/BtnHandOver").GetComponent<UIButton>();  
        //更换账号
        _btnChangeAccount.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);

        base.OnInitMenu();
    }

    //关闭窗口
    private void closeWindow()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
    }

    public override void OnNavigatedTo(NavigationEventArgs navigateFromArgs)
    {
        base.OnNavigatedTo(navigateFromArgs);
        UpdateUI();
    }

    public void UpdateUI()
    {
    }

    private bool isCanChangeAccount()
    {
        bool result = false;
        return result;
    }

    //更换账号
    private void changeAccount()
    {
    }
}
