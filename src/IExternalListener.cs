/*
 * Callbacks from the external side into the game: dialog results, platform init and login, server
 * login outcome, purchases, pause and resume, and Yuyin events.
 */
using System;

public interface IExternalListener
{
	bool IsEnableSwitchAccount { get; }

	void BeginWaitDialogResult(Action<int> onDlgResult);

	void OnDialogResult(int dlgResult);

	void OnGameServerConnected();

	void OnGamePlatformLogOff(string param);

	void OnGameServerLoginFailed(int errorCode, Action<LoginComplateEventArgs> onCallback);

	void OnInitPlatformComplate(string param);

	void OnBuyComplate(string buyResultInfo);

	void OnPlatformLoginComplate(string param);

	void OnGameServerLoginSuccess();

	void OnPause();

	void OnResume();

	void SetBackgroundNotification();

	/// <summary>
	/// SetListener takes typed bool and float callbacks, while OnRmsChanged and OnGetYuyinIsFinal
	/// below receive their values as strings.
	/// </summary>
	void SetListener(Action<string> onGetYuyinWord, Action<bool> onGetIsFinalState, Action<float> onRms);

	void OnYuyinError(string errorCode);

	void OnRmsChanged(string rms);

	void OnGetYuyinText(string word);

	void OnGetYuyinIsFinal(string isFinal);
}
