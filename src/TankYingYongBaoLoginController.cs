/*
 * Shows a QQ or WeChat login choice: Start finds two child buttons and the scene's
 * ExternalInteractionController, and each click passes a login-type code to that controller's
 * ExternalCaller, then hides this object.
 */
using UnityEngine;

/*
 * 此类大致实现app的QQ、微信登陆界面.
 * */

public class TankYingYongBaoLoginController : MonoBehaviour
{
    private UIButton _BtnQQLogin;
    private UIButton _BtnWXLogin;
    private ExternalInteractionController _ExternalInteractionController;

    // Use this for initialization
    void Start()
    {
        _BtnQQLogin = transform.Find("BtnQQLogin").GetComponent<UIButton>();
        _BtnWXLogin = transform.Find("BtnWXLogin").GetComponent<UIButton>();
        _ExternalInteractionController = GameObject.Find("GameBaseManager/ExternalInteractionController").GetComponent<ExternalInteractionController>();
        EventDelegate.Set(_BtnQQLogin.onClick, QQLogin);
        EventDelegate.Set(_BtnWXLogin.onClick, WXLogin);
        _BtnQQLogin.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
        _BtnWXLogin.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
    }

    public void QQLogin()
    {
        Debug.Log("QQlogin");
        // In TankYingyongbaoExternalCaller.LoginType, "1" opens the loading background mask and
        // calls QQLogin.
        _ExternalInteractionController.ExternalCaller.LoginType("1");
        // TankYingyongbaoExternalCaller.InitYingyongbao reactivates this panel on the next
        // platform login.
        this.gameObject.SetActive(false);
    }

    public void WXLogin()
    {
        Debug.Log("WXlogin");
        // "2" calls WXLogin without opening the mask.
        _ExternalInteractionController.ExternalCaller.LoginType("2");
        this.gameObject.SetActive(false);
    }
}
