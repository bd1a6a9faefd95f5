/*
 * Creates the platform caller and listener on Android and keeps them, with a TankNotification, for
 * the rest of the game to reach through its properties. Init must run first. Before it runs, and
 * on any platform other than Android, the caller and listener stay null.
 */
using UnityEngine;
using Common;

/// <summary>
/// 负责与外界交互的主控制器,在游戏启动的时候挂到场景上.
/// 如果持有统一外部系统接口类引用为null,那就创建新的内部系统接口类,并且持有其引用.反之亦然.
/// 然后把外部类和适配类通过SendMessage()发送到对应平台的接口类上,
/// 来促使对应平台接口类.可以持有两者的引用.相当于中间件.
/// </summary>
public class ExternalInteractionController : MonoBehaviour
{
    private IExternalCaller _ExternalCaller = null;
    private IExternalListener _externalListener = null;
    private TankNotification _tankNotification = null;

    public IExternalCaller ExternalCaller
    {
        get
        {
            return _ExternalCaller;
        }
    }

    public IExternalListener ExternalListener
    {
        get
        {
            return _externalListener;
        }
    }

    public TankNotification TankNotification
    {
        get
        {
            return _tankNotification;
        }
    }

    public void Init()
    {
        // Whether ExternalCaller is set at the null check depends on
        // BuildPlatformExternalController having called setExternalController by then.
        buildExternalController();
        //禁止外部设备自动锁屏
        if (this.ExternalCaller != null)
        {
            this.ExternalCaller.DisallowLockScreen();
        }
        // TankNotification stays null until this line runs.
        _tankNotification = new TankNotification();
    }

    private void buildExternalController()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.Android:
                AndroidExternalCaller.BuildPlatformExternalController(this.gameObject, setExternalController);
                break;
            case RuntimePlatform.IPhonePlayer:
                break;
        }
    }

    private void setExternalController(IExternalCaller caller, IExternalListener listener)
    {
        _ExternalCaller = caller;
        _externalListener = listener;
        // ChannelID is the enum's integer value as text; for example, a platform value of 3
        // becomes "3". _ExternalCaller must be assigned first, which the line above ensures.
        TalkingDataInteraction.ChannelID = ((int)_ExternalCaller.CurrentOPPlatformType).ToString();
        Logger.Log("set ExternalCaller:" + _ExternalCaller);
        Logger.Log("set externalListener:" + listener);
    }
}
