using System;
using UnityEngine;

/// <summary>
/// 默认的外部接口调用类，调用Debug.Log()代替
/// </summary>
public class ExternalCaller : IExternalCaller, IShenmaYuyin
{
    private OPPlatformType _currentOPPlatformType;

    /// <summary>
    /// When the controller receives this caller, it casts this value to int and uses it as the
    /// analytics channel ID.
    /// </summary>
    public OPPlatformType CurrentOPPlatformType
    {
        get
        {
            return _currentOPPlatformType;
        }
        set
        {
            _currentOPPlatformType = value;
        }
    }

    #region 基础功能

    /// <summary>
    /// 审核模式值
    /// </summary>
    public virtual int AuditNum
    {
        get
        {
            return 4;
        }
    }

    /// <summary>
    /// 是否显示闪屏动画
    /// </summary>
    /// <returns></returns>
    public virtual bool IsShowSplashMovie()
    {
        return false;
    }

    /// <summary>
    /// 禁止手机锁屏
    /// </summary>
    public virtual void DisallowLockScreen()
    {

    }

    /// <summary>
    /// 显示一个Dialog.
    /// </summary>
    /// <param name="title">Dialog 的标题.</param>
    /// <param name="msg">Dialog显示的消息.</param>
    /// <param name="btn1Text">显示在第一个按键上的字符.</param>
    /// <param name="onDialogResult">当用户选择Dialog之后的回调.0 or 1.</param>
    public virtual void ShowDialog(string title, string msg, string btn1Text, Action<int> onDialogResult)
    {

    }

    /// <summary>
    /// 显示一个Dialog,并且它有两个按钮
    /// </summary>
    /// <param name="title">Dialog 的标题.</param>
    /// <param name="msg">Dialog显示的消息.</param>
    /// <param name="btn1Text">显示在第一个按键上的字符.</param>
    /// <param name="btn2Text">显示在第二个按键上的字符.</param>
    /// <param name="onDialogResult">当用户选择Dialog之后的回调.0 or 1.</param>
    public virtual void ShowDialog(string title, string msg, string btn1Text, string btn2Text, Action<int> onDialogResult)
    {

    }

    #endregion

    #region 平台 功能

    /// <summary>
    /// 初始化外部平台SDK，如初始化微信等...
    /// </summary>
    public virtual void InitPlatform()
    {
        // The base only logs. Platform subclasses override this to start their SDK.
        Logger.Log("InitPlatform");
    }

    /// <summary>
    /// 指示外部平台SDK开始登录相关操作
    /// </summary>
    public virtual void BeginLoginPlatform()
    {
    }

    /// <summary>
    /// 当服务器登录成功之后，发送角色基础数据
    /// </summary>
    public virtual void OnGameLoginComplate()
    {
        Logger.Log("OnGameLoginComplate()");
    }

    #endregion

    #region 第三方平台统计报告 功能

    /// <summary>
    /// [玩家登录 : 指示游戏引擎收集统计数据-玩家进入选择角色界面]
    /// </summary>
    public virtual void OnRoleCreateComplete()
    {
        Logger.Log("OnRoleCreateComplete()");
    }

    /// <summary>
    /// [玩家信息更新 : 指示游戏引擎收集统计数据-玩家角色升级时被运行]
    /// </summary>
    public virtual void OnRoleLevelUP()
    {
        Logger.Log("OnRoleLevelUP()");
    }

    /// <summary>
    /// [通知extern平台角色姓名改变]
    /// </summary>
    public virtual void OnRoleChangeName()
    {
        Logger.Log("OnRoleChangeName()");
    }

    /// <summary>
    /// 玩家登录类型 : UC使用此字段
    /// </summary>
    /// <param name="type">Type.</param>
    public virtual void LoginType(string type)
    {
        Logger.Log("LoginType()");
    }

    #endregion

    #region 第三方平台接口 功能

    /// <summary>
    /// 进入大厅界面
    /// </summary>
    public virtual void OnEnterLobby()
    {
        Logger.Log("OnEnterLobby()");
    }

    /// <summary>
    /// 退出大厅界面
    /// </summary>
    public virtual void OnExitLobby()
    {
        Logger.Log("OnExitLobby()");
    }

    /// <summary>
    /// 退出游戏确认，移动、联通用
    /// </summary>
    public virtual void OnExitGameNotice()
    {
        Logger.Log("base OnExitGameNotice()");
        // This opens the in-game exit confirmation. An override that skips base never shows it.
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ExitGameNoticeController.NavigateTo();
    }

    /// <summary>
    /// 在游戏内商城界面购买商品
    /// </summary>
    /// <param name="shopTemplateID"></param>
    /// <param name="price">玩家最终需要支付的现金</param>
    public virtual void OnUserBuyInShopPage(int shopTemplateID, int price)
    {
    }

    /// <summary>
    /// 游戏内账单创建成功
    /// </summary>
    /// <param name="billID">Bill ID.</param>
    /// <param name="shopItemID">Shop item I.</param>
    public virtual void OnCreateBillComplate(long billID, int shopItemID)
    {

    }

    /// <summary>
    /// 游戏内账单创建成功
    /// </summary>
    /// <param name="billID">Bill ID.</param>
    /// <param name="shopItemID">Shop item I.</param>
    public virtual void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams)
    {

    }

    /// <summary>
    /// 切换平台账号
    /// </summary>
    public virtual void ChangePlatformAccount()
    {

    }

    /// <summary>
    /// 从游戏引擎获取与设备相关的信息，并向服务器发送此设备信息
    /// EngineType 游戏引擎。取值 1 : unity；   2 : cocos；3 : cr
    /// EngineVersion 游戏引擎版本。
    /// PlatformType 平台类型: 1 : Apple；2 : Android
    /// OSVersion 系统版本信息.String.
    /// CountryCode 市场地区代码
    /// MobileType机型
    /// TotalMem64 系统最大内存
    /// CPUCoresNum CPU核数
    /// </summary>
    public virtual void BeginGetAndReportUserDeviceInfo()
    {

    }

    /// <summary>
    /// 提供操作设备的系统版本
    /// </summary>
    public virtual string GetOSVersion()
    {
        // The base device queries return empty strings or zero. Only platform overrides report
        // real device data.
        return string.Empty;
    }

    /// <summary>
    /// 提供当前设备的市场地区代码，如zh_cn
    /// </summary>
    public virtual string GetCountryCode()
    {
        // Any platform that does not override this always reports zh_cn and logs an error on every
        // call.
        Logger.LogError("没有正确获取国家代码，已默认为zh_cn！");
        return "zh_cn";
    }

    /// <summary>
    /// 提供设备的机型
    /// </summary>
    public virtual string GetMobileType()
    {
        return string.Empty;
    }

    /// <summary>
    /// 提供设备的总内存量
    /// </summary>
    public virtual long GetTotalMemK()
    {
        return 0;
    }

    /// <summary>
    /// 提供设备的当前可用内存量
    /// </summary>
    public virtual string GetSystemAvaialbeMemorySize()
    {
        return string.Empty;
    }

    /// <summary>
    /// 提供内存低于此阈值时通知析构函数释构内存
    /// </summary>
    public virtual string GetSystemMemoryNotEnoughThreshold()
    {
        return string.Empty;
    }

    /// <summary>
    /// CPU核数
    /// </summary>
    public virtual int GetCPUCoresNum()
    {
        return 0;
    }

    #endregion

    #region 图腾推离线通知

    /// <summary>
    /// 完全退出游戏，回到系统界面
    /// </summary>
    public virtual void ExitGame()
    {
        // Exiting first schedules offline notifications.
        SetOutLineNotification();
    }

    /// <summary>
    /// 退出游戏时调用,设置离线通知。
    /// </summary>
    public virtual void SetOutLineNotification()
    {
        // SendNotification is passed as the callback. The base version is empty, so without an
        // override, exiting posts nothing.
        GameSystem.Instance.ExternalInteractionController.TankNotification.SetOutLineNotification(SendNotification);
    }

    /// <summary>
    /// 编辑离线通知内容并发送。
    /// </summary>
    public virtual void SendNotification(string title, string description, long delayTime, NotificationType notificationType)
    {

    }

    ///<summary>
    ///支付签名
    ///</summary>
    public virtual void OnGetPaySignCode(string signCode, long billID, int shopItemID, string time)
    {

    }

    /// <summary>
    /// 显示SDK流量守护小图标
    /// </summary>
    public virtual void ShowSDKFlowIcon()
    {
        Logger.Log("ShowSDKFlowIcon()");
    }
    
    /// <summary>
    /// 隐藏SDK流量守护小图标
    /// </summary>
    public virtual void HideSDKFlowIcon()
    {
        Logger.Log("HideSDKFlowIcon()");
    }
    #endregion

    /// <summary>
    /// 上报角色信息
    /// </summary>
    public virtual void ReportRoleInfo()
    {
    }

    public string GetGoodsName(int shopGoodsID)
    {
        // Precondition: shopGoodsID matches a loaded template. The result is used below without a
        // null check.
        ShopItemTemplate shopItemTemplate = GameSystem.Instance.ResourseManager.ShopItemTemplateList.Find(
        delegate(ShopItemTemplate p) { return p.id == shopGoodsID; }
        );
        // Goods types other than Diamond and MonthCard, including None, give an empty name.
        string gameGoodsName = string.Empty;
        switch ((ShopTabType)shopItemTemplate.goods_type)
        {
            case ShopTabType.None:
                break;
            case ShopTabType.Diamond:
                gameGoodsName = GameSystem.Instance.ResourseManager.GetGameWordValue("BillTitleDiamond");
                // The word template takes the count as {0}. For example, "{0} Diamonds" with
                // goods_num 60 gives "60 Diamonds".
                gameGoodsName = string.Format(gameGoodsName, shopItemTemplate.goods_num);
                break;
            case ShopTabType.MonthCard:
                gameGoodsName = GameSystem.Instance.ResourseManager.GetGameWordValue("card_month_name");
                break;
        }
        return gameGoodsName;
    }

    public string GetGoodsDes(int shopGoodsID)
    {
        // The description ignores the ID and is the same for every item.
        return "游戏内货币";
    }

    #region IShenmaYuyin 成员

    /// <summary>
    /// 开始语音识别
    /// </summary>
    public virtual void StartListening(Action<string> onGetYuyinWord, Action<bool> onGetIsFinalState, Action<float> onRms)
    {
        // The base only registers the three callbacks on the listener. A platform override has to
        // start recognition itself.
        GameSystem.Instance.ExternalInteractionController.ExternalListener.SetListener(onGetYuyinWord, onGetIsFinalState, onRms);
    }

    /// <summary>
    /// 结束语音识别
    /// </summary>
    public virtual void StopListening()
    {

    }

    /// <summary>
    /// 取消语音识别
    /// </summary>
    public virtual void CancelListening()
    {

    }
    #endregion

    #region 平台账号绑定 功能

    /// <summary>
    /// 应用商相关的返回绑定结果。
    /// 成功时返回毫秒级时间戳，失败时返回相应错误信息提供给用户。
    /// </summary>
    public virtual void OnBindAccountComplate(int resultCode, string bindTargetID)
    {

    }

    public virtual bool UpdateChangeAccountButton(UIButton btnChangeAccount)
    {
        // The base leaves the button untouched and returns false.
        return false;
    }
    #endregion
}
