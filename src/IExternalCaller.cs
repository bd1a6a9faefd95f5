/*
 * Calls from the game to the external side: startup, login, role and lobby events, billing, device
 * queries, notifications and account binding. It also inherits the listening calls of
 * IShenmaYuyin.
 */
using System;

public interface IExternalCaller : IShenmaYuyin
{
	OPPlatformType CurrentOPPlatformType { get; set; }

	bool IsShowSplashMovie();

	int AuditNum { get; }

	void DisallowLockScreen();

	/// <summary>
	/// Dialog overloads differ only in button count; the chosen button comes back as an int through
	/// onDialogResult.
	/// </summary>
	void ShowDialog(string title, string msg, string btn1Text, Action<int> onDialogResult);

	void ShowDialog(string title, string msg, string btn1Text, string btn2Text, Action<int> onDialogResult);

	void InitPlatform();

	void BeginLoginPlatform();

	void OnGameLoginComplate();

	void ReportRoleInfo();

	void OnRoleCreateComplete();

	void OnRoleLevelUP();

	void OnRoleChangeName();

	void OnEnterLobby();

	void OnExitLobby();

	void OnExitGameNotice();

	void OnUserBuyInShopPage(int shopTemplateID, int price);

	void OnCreateBillComplate(long billID, int shopItemID);

	/// <summary>
	/// String-ID form of the bill notice, with any extra values passed as a params array.
	/// </summary>
	void OnCreateBillComplate(string billID, int shopItemID, params string[] extraParams);

	void ChangePlatformAccount();

	void BeginGetAndReportUserDeviceInfo();

	string GetOSVersion();

	string GetMobileType();

	string GetCountryCode();

	/// <summary>
	/// Total memory comes back as a long, while the available-memory and threshold queries below
	/// return strings.
	/// </summary>
	long GetTotalMemK();

	string GetSystemAvaialbeMemorySize();

	string GetSystemMemoryNotEnoughThreshold();

	int GetCPUCoresNum();

	void ExitGame();

	void SendNotification(string title, string description, long delayTime, NotificationType notificationType);

	void OnGetPaySignCode(string signCode, long billID, int shopItemID, string time);

	void ShowSDKFlowIcon();

	void HideSDKFlowIcon();

	void LoginType(string type);

	void OnBindAccountComplate(int resultCode, string bindTargetID);

	bool UpdateChangeAccountButton(UIButton btnChangeAccount);
}
