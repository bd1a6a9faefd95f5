/*
 * Holds the player's settings and some client configuration. Settings are loaded lazily from a
 * persistent file, run through EncodeFile.EncryptXORAll and JSON-deserialized. Every Save method
 * changes the cached object and rewrites the whole file through saveUserSettingInfo. Configuration
 * values such as the app version are read on demand from a "key=value" text resource. Quality
 * changes set EffectController flags and a screen resolution derived from the first screen size
 * seen, and log switches are mirrored into Logger and PlayerPrefs.
 */
using UnityEngine;
using System.IO;
using FileEncodingLib;
using EffectTools.Common;

public class UserSettingManager
{
	internal string ResourseServerBaseAddress = "http://res.tankgame.example/TankData_waiwang/TankData/";
	internal bool IsDebugMode;
	public bool IsShowLoginPage = false;
	private string _serverStateBaseUrl;
	internal int GameServerPort;
	internal string GameServerIP = string.Empty;
	internal string PlatformName = "-3";
	public bool IsBanShu;
	internal string ServerStateBaseUrl {
		get {
			// The value is cached only when it is non-empty, so a missing key makes every get read
			// the resource again.
			if (string.IsNullOrEmpty(_serverStateBaseUrl)) {
				_serverStateBaseUrl = GetResourceConfigValue("ServerStateBaseUrl");
			}
			return _serverStateBaseUrl;
		}
		set {
			_serverStateBaseUrl = value;
		}
	}
	
	private System.Version _curAppVersion;
	public System.Version CurAppVersion {
		get {
			if (_curAppVersion == null) {
				// A missing key yields an empty string, which the System.Version constructor
				// rejects by throwing.
				string v = GetResourceConfigValue("CurAppVersion");
				_curAppVersion = new System.Version(v);
			}
			return _curAppVersion;
		}
	}
	
	/// <summary>
	/// Keys match case-insensitively after trimming, and the first match wins. Lines without
	/// exactly one '=' are skipped, so a value containing '=' is never found. For example,
	/// "CurAppVersion = 1.2.3" gives "1.2.3". The method returns an empty string when no line
	/// matches.
	/// </summary>
	public string GetResourceConfigValue(string key)
	{
		string returnValue = string.Empty;
		TextAsset textAsset2 = Resources.Load("Config/GameConfig") as TextAsset;
		StringReader tr=new StringReader(textAsset2.text);
		while ( tr.Peek()!=-1 )
		{
			string rl=tr.ReadLine();
			string[] splits = rl.Split('=');
			if ( splits.Length == 2 && splits[0].ToLower().Trim() == key.ToLower().Trim())
			{
				returnValue = splits[1].Trim();
				break;
			}
		}
		// The asset is unloaded after each lookup, so each call loads the resource anew.
		Resources.UnloadAsset(textAsset2);
		return returnValue;
	}
	
	private UserSettingInfo _userSettingInfo;
	public UserSettingInfo UserSettingInfo {
		get {
			if (_userSettingInfo == null) {
				LoadBytesResult loadSettingResult = GameSystem.Instance.ResourseManager.IOService.LoadPersistentFileBuffer("Setting/UserSettingInfo.bin");
				if (loadSettingResult.IsSuccess) {
					// This mirrors saveUserSettingInfo, which applies the same call after
					// serializing.
					byte[] bytes = EncodeFile.EncryptXORAll(loadSettingResult.Bytes);
					try {
						_userSettingInfo = SerializeUtil.JsonDeserialize<UserSettingInfo>(bytes);
					}
					catch {
						string path = "Setting/UserSettingInfo.bin";
						GameSystem.Instance.ResourseManager.IOService.RemovePersistentFile(path);
						_userSettingInfo = createDefaultUserSetting();
					}
					
				} else {
					_userSettingInfo = createDefaultUserSetting();
				}
			}
			return _userSettingInfo;
		}
	}

	#region play notice window logic
	private GameNoticeInfo _gameNoticeInfo;
	public GameNoticeInfo GameNoticeInfo {
		get {
			if (_gameNoticeInfo == null) {
				_gameNoticeInfo = new GameNoticeInfo();
			}
			return _gameNoticeInfo;
		}
	}
	#endregion
	
	#region Game Quality Logic
	public void UpdateUserQualitySetting(int setToQualityLevel)
	{
		// The validation callback is installed on every call, even when the level matches no case
		// below.
		EffectController.IsQualityValidate = isEffectControllerQualityValidate;
		// The low group targets a width of 1024 and the high group a width of 1280. A level
		// outside these cases leaves the resolution unchanged.
		switch ((GameQualityLevel)setToQualityLevel) {
		case GameQualityLevel._Fastest:
		case GameQualityLevel.Fast:
		case GameQualityLevel._Simple:
		case GameQualityLevel.Good:
			EffectController.IsHighQuality = false;
			Vector2 v2 = getResolusionWithQuality(false);
			Screen.SetResolution((int)v2.x, (int)v2.y, false);
			break;
		case GameQualityLevel._Beautiful:
		case GameQualityLevel.Fantastic:
			EffectController.IsHighQuality = true;
			Vector2 v22 = getResolusionWithQuality(true);
			Screen.SetResolution((int)v22.x, (int)v22.y, false);
			break;	
		}
		
	}
	
	/// <summary>
	/// Passes when Unity's current quality index is at least the required level.
	/// </summary>
	private bool isEffectControllerQualityValidate(QualityRequired qualityRequired)
	{
		bool returnValue = false;
		int currentQualityLevel = QualitySettings.GetQualityLevel();
		if ( currentQualityLevel >= (int)qualityRequired) {
			returnValue = true;
		}
		return returnValue;
	}
	
	public bool CheckQualityAvailable(GameQualityLevel toQuality)
	{
		bool returnValue = false;
		int currentQualityLevel = QualitySettings.GetQualityLevel();
		// This is a strict comparison, so an index equal to toQuality returns false.
		if ( currentQualityLevel > (int)toQuality) {
			returnValue = true;
		}
		return returnValue;
	}

	private Vector2 _defaultResolution = new Vector2();
	public Vector2 DefaultResolution {
		get {
			// A value of (0,0) means the size has not been captured yet. Capturing once keeps the
			// original screen size as the base even after Screen.SetResolution changes
			// Screen.width.
			if (_defaultResolution.x == 0 && _defaultResolution.y == 0) {
				_defaultResolution.x = Screen.width;
				_defaultResolution.y = Screen.height;
			}
			return _defaultResolution;
		}
	}
	/// <summary>
	/// For a 1920x1080 default, the aspect ratio is about 1.78, so high gives 1280x720 and normal
	/// gives 1024x576. On an 800x600 screen, both widths clamp to 800, giving 800x600.
	/// </summary>
	private Vector2 getResolusionWithQuality(bool isHigh)
	{
		Vector2 returnValue = Vector2.zero;
		float defaultWidth = DefaultResolution.x;
		float defaultHeight = DefaultResolution.y;
		float highWidth = 1280;
		float normalWidth = 1024;
		if (highWidth > defaultWidth) {
			highWidth = defaultWidth;
		}
		if (normalWidth > defaultWidth) {
			normalWidth = defaultWidth;
		}
		float anim = defaultWidth/defaultHeight;
		if (isHigh) {
			returnValue.x = highWidth;
			returnValue.y = highWidth/anim;
		} else {
			returnValue.x = normalWidth;
			returnValue.y = normalWidth/anim;
		}
		return returnValue;
	}
	#endregion
	
	#region Game Log Enable Logic
	public void SetEnableLog(bool isEnableLog)
	{
		Logger.IsEnableLogInfo = isEnableLog;

		// Stores the choice as 1 or 0 under "isSetEnableLog".
		PlayerPrefs.SetInt("isSetEnableLog",isEnableLog?1:0);
		// In the editor, warnings, exceptions, errors and line and ray drawing stay on, and only
		// info logging follows the flag.
		if (Application.isEditor)
		{
			Logger.IsEnableLogWarn = true;
			Logger.IsEnableLogException = true;
			Logger.IsEnableLogError = true;
			
			Logger.IsEnableDrawLine = true;
			Logger.IsEnableDrawRay = true;
		}
		else
		{
			Logger.IsEnableLogWarn = isEnableLog;
			Logger.IsEnableLogException = isEnableLog;
			Logger.IsEnableLogError = isEnableLog;

			Logger.IsEnableDrawLine = isEnableLog;
			Logger.IsEnableDrawRay = isEnableLog;
		}
		
	}
	#endregion
	#region Version Check
	private System.Version _currentServerResourceVersion;
	public  System.Version CurrentServerResourceVersion {
		get {
			return _currentServerResourceVersion;
		}
		set {
			_currentServerResourceVersion = value;
		}
	}

	private System.Version _currentLocalResourceVersion;
	public System.Version CurrentLocalResourceVersion {
		get {
			// The version is parsed on every read and not cached. The result is null when no
			// version has been saved.
			if (!string.IsNullOrEmpty(this.UserSettingInfo.ResourceVersion)) {
				return new System.Version(this.UserSettingInfo.ResourceVersion);
			}
			return null;
		}
	}
	
	
	#endregion
	
	#region User's Sound Config Setting
	public void SaveCurrentMusicValue(int value)
	{
		Logger.Log("MusicValue:" + value);
		// Reading UserSettingInfo may first load the settings or create and save the defaults.
		this.UserSettingInfo.MusicValue = value;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	public void SaveSoundValue(int value)
	{
		Logger.Log("MusicValue:" + value);
		this.UserSettingInfo.SoundValue = value;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	#endregion
	
	
	public void SaveUNameAndPwd(string uname,string pwd)
	{
		Logger.Log("uname:" + uname);
		this.UserSettingInfo.Pwd = pwd;
		this.UserSettingInfo.UName = uname;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	public void SaveLanguage(int languageType)
	{
		this.UserSettingInfo.LanguageType = languageType;
		saveUserSettingInfo(this.UserSettingInfo);
	}

	public void SaveUserTankControlMode(TankControlMode tankControlMode)
	{
		this.UserSettingInfo.CurTankControlMode = (int)tankControlMode;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	public void SaveUserTipsCountToReduceQuality(int tipsCount)
	{
		this.UserSettingInfo.TipsCountToReduceQuality = tipsCount;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	public void SaveUserAutoBuySkillTime(System.DateTime dateTime)
	{
		this.UserSettingInfo.BuySkillInBattleNoticeTime = dateTime;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	public void SaveUserImportantChipEverydayTime(System.DateTime dateTime)
	{
		this.UserSettingInfo.ImportantChipEverydayTime = dateTime;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	private UserSettingInfo createDefaultUserSetting()
	{
		// Defaults are saved immediately, which also sets the cache. The notice time starts at the
		// Unix epoch.
		UserSettingInfo returnValue = new UserSettingInfo();
		returnValue.UserID = "0";
		int languageID = GameSystem.Instance.ResourseManager.LanguageService.GetDefaultLanguageID();
		returnValue.LanguageType = languageID;
		returnValue.CurTankControlMode = (int)TankControlMode.JiaShiMode;
		returnValue.BuySkillInBattleNoticeTime = new System.DateTime(1970,1,1);
		
		saveUserSettingInfo(returnValue);
		return returnValue;
	}
	
	public void SetIsGameInited(bool isInited)
	{
		this.UserSettingInfo.IsGameSettingInited = isInited;
		saveUserSettingInfo(this.UserSettingInfo);
	}
	
	
	public void SaveCurrentServerVersionInfo()
	{
		Logger.Log("保存当前的资源版本号:" + CurrentServerResourceVersion);
		// Nothing is stored until CurrentServerResourceVersion has been assigned.
		if (CurrentServerResourceVersion != null) {
			Logger.Log("CurrentServerResourceVersion:" + CurrentServerResourceVersion);
			this.UserSettingInfo.ResourceVersion = CurrentServerResourceVersion.ToString();
			saveUserSettingInfo(this.UserSettingInfo);
		}	
	}
	
	/// <summary>
	/// The object is serialized, transformed and written, then the cache is replaced, so passing a
	/// different object switches the cached instance.
	/// </summary>
	private void saveUserSettingInfo(UserSettingInfo userSettingInfo)
	{
		byte[] bytes = SerializeUtil.JsonSerializeToBuffer<UserSettingInfo>(userSettingInfo);
		bytes = EncodeFile.EncryptXORAll(bytes);
		GameSystem.Instance.ResourseManager.IOService.SavePersistentFile("Setting/UserSettingInfo.bin",bytes);
		_userSettingInfo = userSettingInfo;
	}
	
	/// <summary>
	/// Defaults to 1.5 and is kept only in memory, never written to the settings file.
	/// </summary>
	private float _turretRotateSpeed2Scale = 1.5f;
	public float TurretRotateSpeed2Scale {
		get {
			return _turretRotateSpeed2Scale;
		}
		set {
			_turretRotateSpeed2Scale = value;
		}
	}

	public void UpdateTipsCountsToReduceGameQuality()
	{
		// Reads the stored count, adds one and saves it, so each call persists the new total.
		int count = this.UserSettingInfo.TipsCountToReduceQuality;
		count ++;
		SaveUserTipsCountToReduceQuality(count);
	}
}
