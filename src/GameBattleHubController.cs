/*
 * Builds and drives the in-battle HUD. Init registers this component on the current level info,
 * finds named child transforms, attaches and initialises one controller component per HUD area,
 * and picks the awards and record windows by match mode. Other code then calls the public methods
 * to update the player's name, ladder icons, HP bar, floating HP numbers, kill counts and
 * messages, while the buttons lead to the exit dialog, the rank request and N2O. The immediate HP
 * bar, the lagging HP bar and the floating-number position all share _decreaseTo. Init must run
 * first, since almost every field is null until it does.
 */
using Net.Model;
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;

/// <summary>
/// Public getters only expose what Init stored; apart from BuffListController, none of them create
/// anything.
/// </summary>
public class GameBattleHubController : MonoBehaviour
{

	Camera _cameraGameBattleHub;

	public Camera CameraGameBattleHub{
		get{
			return this._cameraGameBattleHub;
		}
	}
	
	private UITankSkillController _uiTankSkillController;
	
	public UITankSkillController UITankSkillController {
		get {
			return this._uiTankSkillController;
		}
	}

	private UIDaojvController _UIDaojvController;

	public UIDaojvController UIDaojvController {
				get {
					return _UIDaojvController;
				}
		}

	private Transform _minimapUI;
	private Transform _otherBloodUI;
	private Transform _awardsWindowUI;
	/// <summary>
	/// Stays null when the match mode is VirtualNewMatch or any mode the Init switch does not list,
	/// which is why OnUserClickBack checks it for null.
	/// </summary>
	private IBattleModelAwards _awardsWindowController;
	public Transform MinimapUI {
		get {
			return this._minimapUI;
		}
	}
	
	public Transform OtherBloodUI {
		get {
			return this._otherBloodUI;
		}
	}

	public IBattleModelAwards AwardsWindowController {
		get {
			return _awardsWindowController;
		}
	}

	/// <summary>
	/// Assigned in Init for the same match modes as the awards controller, and left null otherwise;
	/// the public setter lets other code replace it.
	/// </summary>
	private BaseRecord _recordWindow;
	/// <summary>
	/// Public, but Init always overwrites it with the button found under the "BtnViewingRank"
	/// child.
	/// </summary>
	public UIButton ViewingRankBtn;
	public BaseRecord RecordWindow {
		get {
			return _recordWindow;
		}
		set {
			_recordWindow = value;
		}
	}

	private UITankBuffController _UITankBuffController;

	public UITankBuffController UITankBuffController {
		get {
			return this._UITankBuffController;
		}
	}

	private TankMoveController _tankMoveController;
	
	public TankMoveController TankMoveController {
		get {
			return this._tankMoveController;
		}
	}
	
	private TankAttackEffectController _tankAttackEffectController;
	
	public TankAttackEffectController TankAttackEffectController {
		get {
			return this._tankAttackEffectController;
		}
	}

	private TankAimController _tankAimController;

	public TankAimController TankAimController {
		get {
			return this._tankAimController;
		}
	}
	
	private ShowMessageController _showMessageController;
	
	public ShowMessageController ShowMessageController {
		get {
			return this._showMessageController;
		}
	}

	private PartnerCommandController _partnerCommandController;
	
	public PartnerCommandController PartnerCommandController {
		get {
			return this._partnerCommandController;
		}
	}

	private MinimapController _minimapController;
	
	public MinimapController MinimapController {
		get {
			return this._minimapController;
		}
	}
	
	private BattleBloodController _bloodController;
	
	public BattleBloodController BloodController {
		get {
			return this._bloodController;
		}
	}
	private N2OController _n2oController;
	
	public N2OController N2OController {
		get {
			return this._n2oController;
		}
	}
	private KillController _killController;
   
	public KillController KillController {
		get {
			return this._killController;
		}
	}

	private BuffListController _buffListController;
	
	public BuffListController BuffListController {
		get {
			// The buff list is created with new on first read rather than attached in Init, so
			// this getter never returns null.
			if(null == _buffListController){
				this._buffListController = new BuffListController();
			}
			return this._buffListController;
		}
	}
	
	private BattleStatsUIController _battleStatsUIController;
	
	public BattleStatsUIController BattleStatsUIController {
		get {
			return this._battleStatsUIController;
		}
	}
	
	private UIButton _btnExit;
	private UILabel _lblPlayerName;
	private UILabel _lblTankName;
	private UILabel _lblBloodState;
	private UILabel _lblPlatform;
	private UITexture _textNationalFlag;
	private UIProgressBar _pbblood;
	/// <summary>
	/// Trails _pbblood: UpdateBattlePlayerHPInfo moves _pbblood at once, while decreaseHPTwinkle
	/// drains this bar down toward the same target over time.
	/// </summary>
	private UIProgressBar _pbbloodLazy;
	private UISprite _spritePbBlood;
	private UISprite _spritePbFgBlood;
	private UITexture _spriteLadderDuanwei;
	/// <summary>
	/// Both ladder textures are hidden in Init and shown only by UpdateBattlePlayerTiantiInfo, once
	/// each texture has loaded.
	/// </summary>
	private UITexture _spriteLadderLevel;
	
	private UIButton _btnAccelrationBuff;
	
	private Transform _tfControlModel;
	
	private UIButton _btnBtnQieHuan;
	
	private Transform _tfAim;
	
	private Transform _attackControlsUI;
	public Transform AttackControlsUI {
		get {
			return _attackControlsUI;
		}
		set {
			_attackControlsUI = value;
		}
	}
	
	private Transform _newbieGuideBattle;
	public Transform NewbieGuideBattle {
		get {
			return _newbieGuideBattle;
		}
		set {
			_newbieGuideBattle = value;
		}
	}
	
	private BattleBuyWindowController _battleBuyWindowController;
	public BattleBuyWindowController BattleBuyWindowController {
		get {
			return this._battleBuyWindowController;
		}
	}
	
	/// <summary>
	/// Registers this instance on CurGameLevelInfo before anything else, so code that reads
	/// CurGameLevelInfo.GameBattleHubController finds it. Each sub-controller is added with
	/// AddComponent on a child found by path and then initialised in place. A path that does not
	/// match the prefab makes Find return null, and the next dereference throws.
	/// </summary>
	public void Init()
	{
		GameSystem.Instance.CurGameLevelInfo.GameBattleHubController = this;
		this._cameraGameBattleHub = transform.Find("Camera").camera;
		this._minimapUI = this.transform.Find("MinimapWindow");
		this._otherBloodUI = this.transform.Find("OtherBloodBar");
		this._attackControlsUI = this.transform.Find("AttackControlsUI");
		ViewingRankBtn = transform.FindChild("BtnViewingRank").GetComponent<UIButton>();
		EventDelegate.Set(ViewingRankBtn.onClick, OnViewingRank);
		this._btnAccelrationBuff = transform.Find("BtnAccelerationBuff").GetComponent<UIButton>();
		this._n2oController = this._btnAccelrationBuff.gameObject.AddComponent<N2OController>();
		this._n2oController.Init();
		this._killController = transform.Find("WindowMessage/KillTips").gameObject.AddComponent<KillController>();
		this._killController.Init();
		this._battleStatsUIController = transform.Find("BattleStatsUI").gameObject.AddComponent<BattleStatsUIController>();
		this._battleStatsUIController.InitUI();
		this._btnExit = transform.Find("BtnGoBack").GetComponent<UIButton>();
		this._awardsWindowUI = this.transform.FindChild("AwardsWindow");
		this._battleBuyWindowController = transform.FindChild("BuyWindow").gameObject.AddComponent<BattleBuyWindowController>();
		this._battleBuyWindowController.Init();
		// The buy window is initialised and then hidden; ShowBuySkillsCount is the only method
		// here that uses it again.
		this._battleBuyWindowController.gameObject.SetActive(false);
		// Each listed mode pairs an awards controller with a record window on the same two
		// children. For example, TianTiMatch attaches TiantiAwardsWindowController and
		// TiantiRecordWindow.
		switch (GameSystem.Instance.CurGameLevelInfo.MatchMode) {
		case MatchMode.GetFlagMatch:
			this._awardsWindowController = _awardsWindowUI.gameObject.AddComponent<DuoQiAwardsWindowController>();
			this._awardsWindowController.InitUI();
			this._recordWindow = transform.Find("BattleRankWindow").gameObject.AddComponent<DuoQiRecordWindow>();
			this._recordWindow.InitUI();
			break;
		case MatchMode.HunZhanMatch:
			this._awardsWindowController = _awardsWindowUI.gameObject.AddComponent<FreedomBattleAwardsWindowController>();
			this._awardsWindowController.InitUI();
			this._recordWindow = transform.Find("BattleRankWindow").gameObject.AddComponent<FreedomRecordWindow>();
			this._recordWindow.InitUI();
			break;
		case MatchMode.ZaoYuMatch:
			this._awardsWindowController = _awardsWindowUI.gameObject.AddComponent<ShaLuAwardsWindowController>();
			this._awardsWindowController.InitUI();
			this._recordWindow = transform.Find("BattleRankWindow").gameObject.AddComponent<ShaLuRecordWindow>();
			this._recordWindow.InitUI();
			break;
		case MatchMode.TianTiMatch:
			this._awardsWindowController = _awardsWindowUI.gameObject.AddComponent<TiantiAwardsWindowController>();
			this._awardsWindowController.InitUI();
			this._recordWindow = transform.Find("BattleRankWindow").gameObject.AddComponent<TiantiRecordWindow>();
			this._recordWindow.InitUI();
			break;
		case MatchMode.VirtualNewMatch:
			// This mode hides the awards window and leaves both _awardsWindowController and
			// _recordWindow null.
			this._awardsWindowUI.gameObject.SetActive(false);
			break;
		case MatchMode.GuardGlory:
			this._awardsWindowController = _awardsWindowUI.gameObject.AddComponent<DefendGloryAwardsWindowController>();
			this._awardsWindowController.InitUI();
			this._recordWindow = transform.Find("BattleRankWindow").gameObject.AddComponent<DefendGloryRecordWindow>();
			this._recordWindow.InitUI();
			break;
		}
		this._tankMoveController = transform.Find("TankMoveController/Container").gameObject.AddComponent<TankMoveController>();
		this._tankMoveController.InitUI();
		this._UITankBuffController = transform.Find("WindowMessage/BuffList").gameObject.AddComponent<UITankBuffController>();
		this._UITankBuffController.Init();
		this._tankAimController = transform.Find("BtnSight").gameObject.AddComponent<TankAimController>();
		this._tankAimController.Init();
		this._uiTankSkillController = transform.Find("AttackControlsUI/Bg/SkillContainer").gameObject.AddComponent<UITankSkillController>();
		this._UIDaojvController = transform.Find("AttackControlsUI/Bg/DaojvContainer").gameObject.AddComponent<UIDaojvController>();
		this._UIDaojvController.gameObject.SetActive(true);
		this._showMessageController = transform.Find("WindowMessage").gameObject.AddComponent<ShowMessageController>();
		this._showMessageController.gameObject.SetActive(true);
		this._showMessageController.Init();
		this._tfAim = this.transform.Find("Aim");
		
		this._partnerCommandController = transform.Find("BtnChat").gameObject.AddComponent<PartnerCommandController>();
		// The chat button is hidden for HunZhanMatch and during either newbie flow. Its
		// PartnerCommandController is still attached, so SetBattleUIVisibile(true) can show the
		// button again.
		if(GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.HunZhanMatch || GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching || GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
		{
			transform.Find("BtnChat").gameObject.SetActive(false);
		}
		
		this._lblPlayerName = transform.Find("OwnBloodBar/LabelPlayerName").GetComponent<UILabel>();
		this._lblTankName = transform.Find("OwnBloodBar/LabelTankName").GetComponent<UILabel>();
		this._lblBloodState = transform.Find("OwnBloodBar/LabelExpValue").GetComponent<UILabel>();
		
		this._pbblood = transform.Find("OwnBloodBar/PorgressBlood").GetComponent<UIProgressBar>();
		this._pbbloodLazy = transform.Find("OwnBloodBar/PorgressBloodLazy").GetComponent<UIProgressBar>();
		this._spritePbBlood = _pbblood.GetComponent<UISprite>();
		this._textNationalFlag = transform.Find("OwnBloodBar/LabelPlayerName/SpNationalFlag").GetComponent<UITexture>();
		this._spritePbFgBlood = _pbblood.transform.FindChild("Fg").GetComponent<UISprite>();
		
		this._spriteLadderDuanwei = transform.Find("OwnBloodBar/LabelPlayerName/SpLadder").GetComponent<UITexture>();
		this._spriteLadderLevel = transform.Find("OwnBloodBar/LabelPlayerName/SpLadder/SpLevel").GetComponent<UITexture>();
		
		this._spriteLadderDuanwei.gameObject.SetActive(false);
		this._spriteLadderLevel.gameObject.SetActive(false);
		
		EventDelegate.Set(this._btnExit.onClick, requestForceStopGame);
		EventDelegate.Add(this._btnAccelrationBuff.onClick, this.UseN2O);
		
		this._minimapController = _minimapUI.gameObject.AddComponent<MinimapController>();
		// The minimap component is attached but starts inactive; nothing in this class activates
		// it.
		this._minimapController.gameObject.SetActive(false);
		
		this._bloodController = _otherBloodUI.gameObject.AddComponent<BattleBloodController>();
		this._bloodController.Init();
		
		this._tankAttackEffectController = transform.Find("WindowAttackEffect").gameObject.AddComponent<TankAttackEffectController>();
		this._tankAttackEffectController.Init();
		
		this._tfControlModel = transform.Find("BtnControlMode");
		
		
		// Battle teaching always loads the guide overlay, hides the control-mode button and strips
		// the HUD. The ordinary newbie guide always loads the overlay but strips the HUD only
		// while HasCompletedStatus is below 40: a status of 39 strips it, while 40 leaves the full
		// HUD.
		if(GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching){
			loadNewbieGuideBattle();
			ShowOrHideControlModel(false);
			newbieGuide();
		}else if(GameSystem.Instance.NewbieGuideManager.IsNewbieGuide){
			loadNewbieGuideBattle();
			if(GameSystem.Instance.NewbieGuideManager.HasCompletedStatus < 40){
				ShowOrHideControlModel(false);
				newbieGuide();
			}
		}
		
		this._btnBtnQieHuan = transform.Find("BtnQieHuan").GetComponent<UIButton>();
		// The spectator-switch button stays hidden until SetSpectatorUIVisible(true); each click
		// asks SpectatorManager to move to another player.
		this._btnBtnQieHuan.gameObject.SetActive(false);
		EventDelegate.Set(this._btnBtnQieHuan.onClick, delegate {
			GameSystem.Instance.CurGameLevelInfo.SpectatorManager.ChangeSpectatorPlayer();
		});
	}
	
	public void UpdateBattlePlayerName(string playerName)
	{
		this._lblPlayerName.text = playerName;
	}
	
	public void UpdateBattlePlayerTankName(string playerTankName)
	{
		this._lblTankName.text = playerTankName;
	}

	/// <summary>
	/// Hides both ladder icons first, so a non-ladder match or an unknown template id leaves them
	/// hidden. Otherwise it looks up the template by id and starts two independent async loads.
	/// Each icon is shown only when its own load succeeds, so one can appear without the other.
	/// </summary>
	public void UpdateBattlePlayerTiantiInfo(int exploitTemplateID)
	{
		_spriteLadderDuanwei.gameObject.SetActive(false);
		_spriteLadderLevel.gameObject.SetActive(false);

		if(GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.TianTiMatch)
		{
			t_exploit_templete exploitTemplate = GameSystem.Instance.ResourseManager.BaseData.t_exploit_templete_List.Find(p => p.id == exploitTemplateID);
			if(exploitTemplate != null)
			{


				GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(exploitTemplate.icon_duan,null, delegate(bool isSuc, UnityEngine.Object obj) {
					if(isSuc)
					{
						_spriteLadderDuanwei.mainTexture = obj as Texture2D;
						_spriteLadderDuanwei.gameObject.SetActive(true);
					}
					else Logger.LogError("duan image load faield:" + exploitTemplate.icon_duan);
				}, true);

				GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(exploitTemplate.icon_level,null, delegate(bool isSuc, UnityEngine.Object obj) {
					if(isSuc)
					{
						_spriteLadderLevel.mainTexture = obj as Texture2D;
						_spriteLadderLevel.gameObject.SetActive(true);
					}
					else Logger.LogError("tianti level image load faield:" + exploitTemplate.icon_level);
				}, true);
			}
		}
	}

	public void OnCurUserDeadUpdateHp()
	{
		// Passing 0 HP drives the bars to empty and, through the low-HP branch, switches to red.
		// The blink is then cancelled and red is forced, so the bar stays solid red. isInvoke is
		// left true, so blinking restarts only after an update above the threshold has reset it.
		this.UpdateBattlePlayerHPInfo(0, GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.UserPropsInfo.HPMax);
		this.CancelInvoke("hpTwinkle");
		this._spritePbFgBlood.spriteName = "BattleBarBloodOwnRed";
		this._spritePbBlood.spriteName = "BattleBarBloodOwnBgRed";
	}

	/// <summary>
	/// Pending floating HP numbers. The head item is the one being shown; items leave only through
	/// the 0.5 s step in beginShowBloodMessage or through ClearHPMessage.
	/// </summary>
	Queue<BloodManagerItem> BloodManagerItemQueue = new Queue<BloodManagerItem>();

	/// <summary>
	/// Places the number at the current HP edge of the lagging bar. With a width of 200 and
	/// _decreaseTo at 0.25, x moves by 200*0.25-100 = -50 from the bar's local position. y copies
	/// the tank-name label. Because _decreaseTo is read here, calling this after
	/// UpdateBattlePlayerHPInfo places the number at the new HP level.
	/// </summary>
	public void ShowHPMessage(int result, byte type)
	{
		int foregroundWidth = _pbbloodLazy.foregroundWidget.width;
		Vector3 tempPos = _pbbloodLazy.transform.localPosition;
		tempPos.x += foregroundWidth*_decreaseTo - foregroundWidth/2f;

		Vector3 tankNamePos = _lblTankName.transform.localPosition;
		tempPos.y = tankNamePos.y;

		BloodManagerItemQueue.Enqueue(new BloodManagerItem{result = result, type = type, BloodPos = tempPos});
		beginShowMessage ();
	}

	void beginShowMessage()
	{
		// A coroutine starts only when no queued item is flagged isShow. Only the head gets
		// flagged, and it is removed after its wait, so at most one display chain runs and rapid
		// hits appear 0.5 s apart.
		if(BloodManagerItemQueue.Count>0)
		{
			var message = BloodManagerItemQueue.FirstOrDefault(p=>p.isShow);
			if(message == null)
			{
				// The coroutine runs on GameBaseController rather than on this HUD component.
				GameSystem.Instance.GameBaseController.StartCoroutine(beginShowBloodMessage(BloodManagerItemQueue.Peek()));
			}
		}

	}

	/// <summary>
	/// Types 1, 2 and 3 select a prefab. Any other type shows nothing but still takes the 0.5 s
	/// slot before being dequeued.
	/// </summary>
	IEnumerator beginShowBloodMessage(BloodManagerItem item)
	{

		item.isShow = true;
		string bloodPrefName = string.Empty;
		switch(item.type){
		case 1:
			bloodPrefName = "MinusHPNormal";
			break;
		case 2:
			bloodPrefName = "MinusHPCrit";
			break;
		case 3:
			bloodPrefName = "PlusHPNormal";
			break;
		}
		if(!string.IsNullOrEmpty(bloodPrefName))
		{
			GameSystem.Instance.ObjectPoolManager.TakeObjByResName(bloodPrefName, delegate(GameObject obj) {
				if(obj!=null)
				{
					obj.gameObject.SetActive(true);
					// The number is parented beside the lagging bar, in the same local space that
					// BloodPos was computed in, and tweens 70 units upward from there.
					obj.transform.parent = _pbbloodLazy.transform.parent;
					obj.transform.localPosition = item.BloodPos;
					obj.transform.localRotation = Quaternion.identity;
					obj.transform.localScale = Vector3.one;
					TweenPosition tweenPosition = obj.GetComponent<TweenPosition>();
					if(tweenPosition)
					{
						tweenPosition.worldSpace = false;
						tweenPosition.@from = item.BloodPos;
						tweenPosition.to = item.BloodPos + Vector3.up*70;
					}

					BloodMessage bloodMessage = obj.AddComponent<BloodMessage>();

					bloodMessage.ResultType = item.type;
					bloodMessage.Result = item.result;
					bloodMessage.Play();
				}
				else Logger.LogError("飘血，没找到资源:" + bloodPrefName);
			});
		}

		yield return new WaitForSeconds(0.5f);
		// Guarded because ClearHPMessage may empty the queue during the wait. After the dequeue,
		// the chain calls beginShowMessage again to show the next item.
		if(BloodManagerItemQueue.Count>0)
		{
			BloodManagerItemQueue.Dequeue();
		}
		beginShowMessage();
	}
	
	/// <summary>
	/// Sets both bars straight to the ratio without animating and without touching the low-HP
	/// colours. Float division means a maxHP of 0 gives infinity or NaN instead of throwing.
	/// </summary>
	public void InitHPMessage(int curHP, int maxHP)
	{
		this._decreaseTo = 1f*curHP/maxHP;
		this._pbblood.value = this._decreaseTo;
		this._pbbloodLazy.value = this._decreaseTo;
	}

	public void ClearHPMessage()
	{
		BloodManagerItemQueue.Clear ();
	}
	
	/// <summary>
	/// The main bar jumps to the new ratio, and the drain coroutine starts only if none is running.
	/// A running coroutine re-reads _decreaseTo on each loop, so it follows later hits. When HP
	/// rises, the lagging bar is already at or below the target and just snaps to it. With 300/1000
	/// the ratio is 0.3, which is at or below the 0.3 threshold, so red blinking starts; 301/1000
	/// turns it green.
	/// </summary>
	public void UpdateBattlePlayerHPInfo(int curHP, int maxHP)
	{
		this._decreaseFrom = this._pbbloodLazy.value;
		this._decreaseTo = 1f*curHP/maxHP;
		if(!this._isDecreaseHPTwinkle)
		{
			StartCoroutine(this.decreaseHPTwinkle());
		}
		
		this._lblBloodState.text = curHP + " / " + maxHP;
		this._pbblood.value = this._decreaseTo;

		if (_pbblood.value <= _trinkleBloolPercent)
		{
			if (isInvoke == false)
			{
				this._spritePbFgBlood.spriteName = "BattleBarBloodOwnRed";
				this._spritePbBlood.spriteName = "BattleBarBloodOwnBgRed";
				isTwinkle = true;
				// The first toggle comes after 1 s and then every 0.5 s. isInvoke stops repeated
				// low-HP updates from stacking further invokes.
				InvokeRepeating("hpTwinkle", 1.0f, 0.5f);
				isInvoke = true;
			}
		}
		else
		{
			CancelInvoke("hpTwinkle");
			isInvoke = false;
			this._spritePbFgBlood.spriteName = "BattleBarBloodOwnGreen";
			this._spritePbBlood.spriteName = "BattleBarBloodOwnBg";
		}		
	}
	
	private float _decreaseFrom = 1f;
	private float _decreaseTo = 1f;
	/// <summary>
	/// Each drain step removes 0.02*0.6 = 0.012. Going from 1.0 to 0.4 takes 50 steps of at least
	/// 0.02 s, so about one second.
	/// </summary>
	private float _decreaseIntervale = 0.02f;
	private float _trinkleBloolPercent = 0.3f;



	private  bool _isDecreaseHPTwinkle = false;
	
	/// <summary>
	/// The loop yields only while the bar is still above the target, so the last step does not
	/// wait. A step can overshoot, for example 0.405 to 0.393 against a target of 0.4, so the bar
	/// is then set to exactly _decreaseTo and the guard flag is cleared.
	/// </summary>
	IEnumerator decreaseHPTwinkle()
	{
		if(!this._isDecreaseHPTwinkle)
		{
			this._isDecreaseHPTwinkle = true;
			while(this._pbbloodLazy.value > this._decreaseTo)
			{
				this._pbbloodLazy.value -= this._decreaseIntervale*0.6f;
				if(this._pbbloodLazy.value > this._decreaseTo)
				{
					yield return new WaitForSeconds(this._decreaseIntervale);
				}
			}
		}
		this._isDecreaseHPTwinkle = false;
		this._pbbloodLazy.value = this._decreaseTo;
		yield return null;
	}
	private  bool isInvoke = false;  //确保只initInvoke一次
	private bool isTwinkle = false;  //是否血条是闪烁红色的
	/// <summary>
	/// Each call swaps between the green and red sprite pairs, with isTwinkle recording which pair
	/// is shown. The low-HP branch sets red with isTwinkle true, so the first toggle turns the bar
	/// green.
	/// </summary>
	void hpTwinkle()
	{
		if (isTwinkle)
		{
			this._spritePbFgBlood.spriteName = "BattleBarBloodOwnGreen";
			this._spritePbBlood.spriteName = "BattleBarBloodOwnBg";
			isTwinkle = false;
		}
		else
		{
			this._spritePbFgBlood.spriteName = "BattleBarBloodOwnRed";
			this._spritePbBlood.spriteName = "BattleBarBloodOwnBgRed";
			
			isTwinkle = true;
		}
	}

	/// <summary>
	/// Loads the guide overlay asynchronously. On success it is parented under this HUD at identity
	/// transform, given a NewbieGuideBattleController, registered with NewbieGuideManager, and
	/// handed the attack, skill, item and move UI found by path before Init. On failure nothing
	/// happens, and _newbieGuideBattle is set only inside this callback.
	/// </summary>
	private void loadNewbieGuideBattle()
	{
		GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource("NewbieGuideBattle", null, (bool isSuccess, UnityEngine.Object prchtAsset) => {
			if(isSuccess)
			{
				GameObject obj = (GameObject)GameObject.Instantiate(prchtAsset);
				obj.name = "NewbieGuideBattle";
				obj.transform.parent = this.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				this._newbieGuideBattle = obj.transform;
				NewbieGuideBattleController newbieGuideBattleController = this._newbieGuideBattle.gameObject.AddComponent<NewbieGuideBattleController>();
				GameSystem.Instance.NewbieGuideManager.NewbieGuideBattleController = newbieGuideBattleController;
				newbieGuideBattleController.AttackControllerUI = this._attackControlsUI;
				newbieGuideBattleController.BtnSkillAttack = this._attackControlsUI.Find("Bg/SkillContainer/BtnSkill").GetComponent<UISprite>();
				newbieGuideBattleController.BtnSkillAttackCount = this._attackControlsUI.Find("Bg/SkillContainer/BtnSkill/LableUpCount").GetComponent<UILabel>();
				newbieGuideBattleController.DaoJvContainer = this._attackControlsUI.Find("Bg/DaojvContainer"); 
				newbieGuideBattleController.BtnAttack = this._attackControlsUI.Find("Bg/SkillContainer/BtnCommonAttack").GetComponent<UISprite>();
				newbieGuideBattleController.TfTankMove = this.transform.Find("TankMoveController");
				newbieGuideBattleController.Init();
			}
			
		}, true);
	}

	private void newbieGuide()
	{
        // The aim control stays active but becomes inert: its 2D collider is disabled, its
        // background hidden and its sprite destroyed. Rank, N2O and attack controls are hidden.
        this._tankAimController.gameObject.collider2D.enabled = false;        this._tankAimController.gameObject.SetActive(true);        this._tankAimController.transform.Find("Bg").gameObject.SetActive(false);        Destroy(this._tankAimController.GetComponent<UISprite>());
        this.ViewingRankBtn.gameObject.SetActive(false);        this._btnAccelrationBuff.gameObject.SetActive(false);
		this._attackControlsUI.gameObject.SetActive(false);
	}
	
	public void ShowOrHideControlModel(bool b)
	{
		this._tfControlModel.gameObject.SetActive(b);
	}
	
	/// <summary>
	/// Unlike ShowOrHideControlModel, this keeps the button visible and only turns its clickability
	/// on or off.
	/// </summary>
	public void ControlModelBoxVisble(bool b)
	{
		this._tfControlModel.GetComponent<BoxCollider2D>().enabled = b;
	}
	
	public void OnUserRelive(UserBattleBaseInfo reliveUser)
	{
		this._recordWindow.OnUserRelive(reliveUser);
	}
	
	/// <summary>
	/// While the battle is still running, Back opens the exit dialog. After it ends, Back first
	/// closes an open rank window, otherwise leaves for the lobby from an open awards window, and
	/// otherwise does nothing. The interface is cast to BaseAwards to reach
	/// DestroyBattleAndGotoLobby.
	/// </summary>
	public void OnUserClickBack()
	{
		if (GameSystem.Instance.CurGameLevelInfo.BattleOverMode == ScApplyExitGame.GameExitMode.None)
		{
			requestForceStopGame();
		}
		else
		{
			var rec = this._recordWindow;
			if (rec != null && rec.gameObject.IsActive())
			{
				rec.CloseWindow();
			}
			else if (this._awardsWindowController != null && this._awardsWindowController.gameObject.IsActive())
			{
				((BaseAwards)this._awardsWindowController).DestroyBattleAndGotoLobby();
			}
		
		}
	}
	
	/// <summary>
	/// Set once a server exit request has been sent, so that repeated Yes answers send only one;
	/// nothing in this class resets it.
	/// </summary>
	public bool IsApplyingExitBattle;
	
	/// <summary>
	/// Ignored during the newbie guide. The dialog text is the ladder tip for TianTiMatch, and
	/// otherwise the no-award text, replaced by the teaching text during battle teaching. On Yes,
	/// teaching logs a mission failure, clears the teaching flag and leaves without asking the
	/// server. Other battles send ApplyExitBattle once. No does nothing.
	/// </summary>
	private void requestForceStopGame()
	{
		if(GameSystem.Instance.NewbieGuideManager.IsNewbieGuide)
		{        
			Logger.Log("新手引导时，忽略玩家退出游戏的请求。");            
			return;        
		} 
		string dialogContentTip = string.Empty;
        if (GameSystem.Instance.CurGameLevelInfo.MatchMode == MatchMode.TianTiMatch)
        {
            dialogContentTip = Extensions.Translate("ExitLadderTips");
        }
        else
        {
            dialogContentTip = Extensions.Translate("NowQuitNoAward");

            if(GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching){
                dialogContentTip = Extensions.Translate("NowQuitNewbieGuide");
            }
        }
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(dialogContentTip,Extensions.Translate("TiShi"), DialogButtons.YesNo, (DialogResult dlgResult) => {
			if(dlgResult == DialogResult.Yes)
			{
				//判断是否是新手教学战场，如果否则像后台发起退出温，如果是则直接退出。
				if(GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching){
					Logger.Log("设置进入新手教程，并选择了退出训练场");                    
					GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionFailed(GameSystem.Instance.NewbieGuideManager.LogController.CurStep,TalkDataMissionFailedCause.GoBackToLobby);
					GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching = false;
					GameSystem.Instance.CurGameLevelInfo.DestroyBattleAndGotoLobby();
				}else if(!IsApplyingExitBattle){
					IsApplyingExitBattle = true;                    
					GameSystem.Instance.NetworkProxy.ApplyExitBattle();
				}
			}
		},true);
	}
	
	/// <summary>
	/// Marks the battle ended and reports the control mode even when the awards failed. Only the
	/// five listed modes forward the awards, so VirtualNewMatch, with no awards controller, skips
	/// them.
	/// </summary>
	public void OnReceiveBattleAwards(IBattleAwards info)
	{
		GameSystem.Instance.CurGameLevelInfo.IsBattleEnd = true;
		this.sendTankControlMode();
		if(info.IsSuccess)
		{
			switch(GameSystem.Instance.CurGameLevelInfo.MatchMode)
			{
			case MatchMode.GetFlagMatch:
			case MatchMode.HunZhanMatch:
			case MatchMode.ZaoYuMatch:
			case MatchMode.TianTiMatch:
			case MatchMode.GuardGlory:
				this.AwardsWindowController.ReciveBattleAwards(info);
				break;
			}
		}
		else
		{
			Logger.LogError("Receive Battle Awards Fiald!");
		}
	}
	
	private void sendTankControlMode()
	{
		// JiaShiMode is sent as 1 and every other mode as 2, together with the player's nickname
		// and platform type.
		byte controlMode = this.TankMoveController.CurTankControlMode == TankControlMode.JiaShiMode ? (byte)1 : (byte)2;
		int opPlatformType = (int)GameSystem.Instance.ExternalInteractionController.ExternalCaller.CurrentOPPlatformType;
		GameSystem.Instance.NetworkProxy.SendTankControlMode(controlMode, GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Nickname, opPlatformType);
	}
	
	/// <summary>
	/// Only sends the rank request; nothing in this class opens the window.
	/// </summary>
	public void OnViewingRank() {
		GameSystem.Instance.NetworkProxy.GetBattleRank(GameSystem.Instance.CurGameLevelInfo.BattleID);
	}

	public void BeginShowRank(int waitSecconds)
	{
		StartCoroutine(beginShowRank(waitSecconds));
	}

	/// <summary>
	/// After waitSecconds whole seconds, for example 3, the rank is requested, but only if the
	/// battle has not ended meanwhile. The record window is first marked with the Death state.
	/// </summary>
	IEnumerator beginShowRank(int waitSecconds)
	{
		yield return new WaitForSeconds(waitSecconds);
		if (GameSystem.Instance.CurGameLevelInfo.BattleOverMode == ScApplyExitGame.GameExitMode.None)
		{
			this.RecordWindow.RecordState = OpenRecordState.Death;
			this.OnViewingRank();
		}
	}
	
	public void ShowKillCount(ScKillCount scKillCount)
	{
		// Counts are ordered own team first. A player in TeamID1 gets (TeamID1KillCount,
		// TeamID2KillCount), and any other team gets the reverse.
		if (scKillCount.IsSuccess == 1)
		{
			if (GameSystem.Instance.CurGameLevelInfo.CurrentPlayerStatus.TeamID == scKillCount.TeamID1)
			{
				this._battleStatsUIController.SetKillNumber(scKillCount.TeamID1KillCount, scKillCount.TeamID2KillCount);
			}
			else
			{
				this._battleStatsUIController.SetKillNumber(scKillCount.TeamID2KillCount, scKillCount.TeamID1KillCount);
			}
		}
	}
	
	public void UseN2O()
	{
		this.N2OController.UseN2O();
	}
	
	public void ShowBattleMessage(SystemMessageType systemMessageType, string word)
	{
		// The bool cast uses Unity's object check, so a missing or destroyed controller skips all
		// messages. Types 1 to 3 show for 2 s, type 4 goes to ShowMessage5 with 5 and 5f, and the
		// rest are ignored.
		if((bool)this.ShowMessageController)
		{
			switch (systemMessageType)
			{
			case SystemMessageType.None:
				break;
			case SystemMessageType.BattleMessage1:
				this.ShowMessageController.ShowMessage1(word, 2f);
				break;
			case SystemMessageType.BattleMessage2:
				this.ShowMessageController.ShowMessage2(word, 2f);
				break;
			case SystemMessageType.BattleMessage3:
				this.ShowMessageController.ShowMessage3(word, 2f);
				break;
			case SystemMessageType.BattleMessage4:
				this.ShowMessageController.ShowMessage5(word, 5, 5f);
				break;
			default:
				break;
			}
		}
	}
	
	public void ShowBuySkillsCount(Net.Model.t_tank_skill_templete skillTemplate)
	{
		this._battleBuyWindowController.Show(skillTemplate);
	}
	
	/// <summary>
	/// Toggles seven HUD parts together. The minimap, the blood bars, the exit and rank buttons and
	/// the spectator button are left as they are.
	/// </summary>
	public void SetBattleUIVisibile(bool isBattleUIVisibile)
	{
		this.setCombatCommondVisible(isBattleUIVisibile);
		this.setControlModeVisible(isBattleUIVisibile);
		this.setRockingBarVisible(isBattleUIVisibile);
		this.setAimJingVisible(isBattleUIVisibile);
		this.setN2OVisible(isBattleUIVisibile);
		this.setAttackControlVisible(isBattleUIVisibile);
		this.setAimVisible(isBattleUIVisibile);
	}
	
	public void SetSpectatorUIVisible(bool isSpectatorUIVisibile)
	{
		this._btnBtnQieHuan.gameObject.SetActive(isSpectatorUIVisibile);
	}
	
	private void setCombatCommondVisible(bool b)
	{
		this._partnerCommandController.gameObject.SetActive(b);
	}
	
	private void setControlModeVisible(bool b)
	{
		this._tfControlModel.gameObject.SetActive(b);
	}
	
	private void setRockingBarVisible(bool b)
	{
		this._tankMoveController.gameObject.SetActive(b);
	}
	
	/// <summary>
	/// Toggles the BtnSight aim controller, which is a different object from the "Aim" transform
	/// toggled by setAimVisible.
	/// </summary>
	private void setAimJingVisible(bool b)
	{
		this._tankAimController.gameObject.SetActive(b);
	}
	
	private void setN2OVisible(bool b)
	{
		this._btnAccelrationBuff.gameObject.SetActive(b);
	}
	
	private void setAttackControlVisible(bool b)
	{
		this._attackControlsUI.gameObject.SetActive(b);	
	}
	
	/// <summary>
	/// _tfAim is the "Aim" child that Init looked up; nothing else in this class changes its
	/// visibility.
	/// </summary>
	private void setAimVisible(bool b)
	{
		this._tfAim.gameObject.SetActive(b);
	}
}
