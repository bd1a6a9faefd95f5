/*
 * Keeps the player's client-side state: currencies, base info, owned tanks with their parts,
 * attributes and skills, and a set of sub-models for modules such as props, friends and mail.
 * Server responses arrive through the OnReceive… methods. These write into the tank list, part
 * dictionary, attribute dictionary and skill list, then notify listeners through public Action
 * fields or refresh lobby UI. Query helpers combine those collections with static templates from
 * GameSystem.Instance.ResourseManager.BaseData to work out levels, upgrade eligibility and display
 * lists. TankPartList and TankAttributeDict stay null until server data or a setter fills them,
 * while most other collections are created on first read.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using Net.Model;

/// <summary>
/// Player's basic information
/// </summary>
public class PlayerInfo
{
	#region bool

	/// <summary>
	/// The daily-awards and notice flags start true and the other two fields start at their
	/// defaults; the accessors add no logic.
	/// </summary>
	private bool _isDailyAwardsShow=true;
	private bool _isNoticeShow = true;
	private int _teamSelectModelIndex;
	private bool _isTipedForHunZhanMatchMode;

	/// <summary>
	/// Invoked by OnReceiveAttributeUpdate after a player-attribute entry is applied, and only
	/// while the game state is Lobby.
	/// </summary>
	public System.Action OnPlayerAttributeChanged { get; set; }

	public bool IsDailyAwardsShow {
		get {
			return this._isDailyAwardsShow;
		}
		set {
			this._isDailyAwardsShow = value;
		}
	}

	public bool IsNoticeShow {
		get {
			return this._isNoticeShow;
		}
		set {
			this._isNoticeShow = value;
		}
	}

	public int TeamSelectModelIndex {
		get {
			return this._teamSelectModelIndex;
		}
		set {
			this._teamSelectModelIndex = value;
		}
	}

	public bool IsTipedForHunZhanMatchMode {
		get {
			return this._isTipedForHunZhanMatchMode;
		}
		set {
			this._isTipedForHunZhanMatchMode = value;
		}
	}

	#endregion

	#region Module State

	/// <summary>
	/// Like most collection and sub-model properties in this class, the getter creates an empty
	/// instance on first read, so readers get a non-null value unless null was assigned through the
	/// setter.
	/// </summary>
	private List<ModuleInfo> _moduleStateList;
	public List<ModuleInfo> ModuleStateList {
		get {
			if(this._moduleStateList == null) {
				this._moduleStateList = new List<ModuleInfo>();
			}
			return this._moduleStateList;
		}
		set {
			this._moduleStateList = value;
		}
	}

	#endregion

	#region Player State

	/// <summary>
	/// Starts as UnLogin; within this class only the PlayerState setter changes it.
	/// </summary>
	private PlayerState _playerState = PlayerState.UnLogin;
	public System.Action OnTankSkinChanged;
	public bool IsLoginReceiveAttributeEnd = false;
	public ushort NewFriendsMessage = 0;
	public bool IsGetOil = true;
	public bool isAdmitPushLocalNotification = true;
	public bool IsCreateRoleLoadLobby = false;

	public PlayerState PlayerState {
		get {
			return this._playerState;
		}
		set {
			this._playerState = value;
		}
	}

	#endregion

	#region Player Base Info

	/// <summary>
	/// Oil, Experience, Honor, Level, VIPLevel and VipScore are written into this object by the
	/// receive handlers below.
	/// </summary>
	private PlayerBaseInfo _playerBaseInfo;
	public PlayerBaseInfo PlayerBaseInfo {
		get {
			if(this._playerBaseInfo == null) {
				this._playerBaseInfo = new PlayerBaseInfo();
			}
			return this._playerBaseInfo;
		}
		set {
			this._playerBaseInfo = value;
		}
	}

	#endregion

	#region PlayerBaseAttribute
	
	private PlayerMonthCardInfo _playerMonthCardInfo;
	public PlayerMonthCardInfo PlayerMonthCardInfo {
		get {
			if(this._playerMonthCardInfo == null) {
				this._playerMonthCardInfo = new PlayerMonthCardInfo();
			}
			return this._playerMonthCardInfo;
		}
		set {
			this._playerMonthCardInfo = value;
		}
	}

	private PlayerChipInfo _playerchipInfo;
	public PlayerChipInfo PlayerchipInfo {
		get {
			if(this._playerchipInfo == null) {
				this._playerchipInfo = new PlayerChipInfo();
			}
			return this._playerchipInfo;
		}
		set {
			this._playerchipInfo = value;
		}
	}

	#endregion

	#region Current Equipment Tank Info

	/// <summary>
	/// Template ID of the equipped tank; GetCurrentEquipmentTankTemplate, GetCurTankAttributeInfo
	/// and GetCurEquippmentTankSkillList key their lookups on it.
	/// </summary>
	private int _currentEqquipmentTankId;
	public int CurrentEqquipmentTankId {
		get {
			return this._currentEqquipmentTankId;
		}
		set {
			this._currentEqquipmentTankId = value;
		}
	}

	/// <summary>
	/// Goes from the equipped player tank template to its base template; if no template matches
	/// CurrentEqquipmentTankId, the call on the null result throws NullReferenceException.
	/// </summary>
	public t_tank_base_templete GetCurrentEqquipTankBaseTemplate(){
		var currentEquipTanlTemplate = GetCurrentEquipmentTankTemplate();
		var baseTemplate = currentEquipTanlTemplate.GetTankBaseTemplate();
		return baseTemplate;
	}
	#endregion

	#region Chat

	private Queue<ChatModel> _smallChatList;
	public Queue<ChatModel> SmallChatList {
		get {
			if(this._smallChatList == null) {
				this._smallChatList = new Queue<ChatModel>();
			}
			return this._smallChatList;
		}
		set {
			this._smallChatList = value;
		}
	}

	private bool _isShowSmallChatMessage;
	public bool IsShowSmallChatMessage {
		get {
			return this._isShowSmallChatMessage;
		}
		set {
			this._isShowSmallChatMessage = value;
		}
	}

	private List<long> _shieldList;
	public List<long> ShieldList {
		get {
			if(this._shieldList == null) {
				this._shieldList = new List<long>();
			}
			return this._shieldList;
		}
		set {
			this._shieldList = value;
		}
	}

	#endregion


	#region Tank Info

	public t_player_tank_templete GetCurrentEquipmentTankTemplate()
	{
		t_player_tank_templete resultTemplate = null;
		// List.Find returns null when no template has this ID, so callers must handle a null
		// result.
		resultTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id==this.CurrentEqquipmentTankId);
		return resultTemplate;
	}

	public int GetCurrentEquipmentTankTotolLevel()
	{
		return GetTankTotalLevel(this.CurrentEqquipmentTankId);
	}
	/// <summary>
	/// 获取坦克总等级
	/// </summary>
	/// <returns>坦克总等级</returns>
	public int GetTankTotalLevel(int tankTemlateID)
	{
		// Stays 0 when the template ID is unknown.
		int tankTotalLevel = 0;
		t_player_tank_templete curTankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id==tankTemlateID);
		if(curTankTemplate != null){
			int curTankGroup = curTankTemplate.GetTankBaseTemplate().tank_group;
			tankTotalLevel = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Where(p=>p.GetTankBaseTemplate().tank_group == curTankGroup)
				.Select(p=>p.GetTankBaseTemplate().starlevel)
				.Max();
			// The value returned is the one from GetTankTotalLevelWithTankGroup for this tank's
			// group.
			tankTotalLevel = GetTankTotalLevelWithTankGroup(curTankGroup);
		}
		return tankTotalLevel;
	}

	/// <summary>
	/// Highest starlevel among base templates that share tank_group; for example, a group whose
	/// templates have starlevels 1, 2 and 3 yields 3. Enumerable.Max throws
	/// InvalidOperationException if no base template has that group.
	/// </summary>
	public int GetTankTotalLevelWithTankGroup(int tankGroup){
		return GameSystem.Instance.ResourseManager.BaseData.t_tank_base_templete_List.Where(p=>p.tank_group == tankGroup)
			.Select(p=>p.starlevel)
			.Max();

	}


	public TankAttributeInfo GetCurTankAttributeInfo()
	{
		TankAttributeInfo curTankAttrInfo = null;
		// During battle teaching the equipped tank is ignored: a temporary TankAttributeInfo is
		// built from the newbie guide tank's template with only RPM and MoveSpeed filled, and it
		// is not stored in TankAttributeDict.
		if(GameSystem.Instance.NewbieGuideManager.IsOpenBattleTeaching)
		{
			var tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == GameSystem.Instance.NewbieGuideManager.NewbieGuideTankID);
			curTankAttrInfo = new TankAttributeInfo{RPM = tankTemplate.p_rpm,MoveSpeed = tankTemplate.p_movement};
		}
		//如果坦克属性字典里有数据
		else if(this.TankAttributeDict.ContainsKey(this.CurrentEqquipmentTankId))
		{
			curTankAttrInfo = this.TankAttributeDict[this.CurrentEqquipmentTankId];
		}
		// Null when not teaching and the equipped tank has no attribute entry yet.
		return curTankAttrInfo;
	}

	public List<SkillStateItemInfo> GetTankSkillList(int tankTemplateID)
	{
		// ToList returns a new list, so callers can add to or reorder the result without touching
		// TankSkillListAll.
		return this.TankSkillListAll.Where(p=>p.TankTemplateID == tankTemplateID).ToList();
	}

	public List<SkillStateItemInfo> GetCurEquippmentTankSkillList()
	{
		List<SkillStateItemInfo> resultSkillList = null;
		resultSkillList = this.GetTankSkillList(this.CurrentEqquipmentTankId);
		// With no stored skills for the equipped tank, a default list is built from its template,
		// and the defaults go only into the returned list, not into TankSkillListAll.
		if(resultSkillList.Count == 0)
		{
			var playerTankTemplate = GetCurrentEquipmentTankTemplate();
			if(playerTankTemplate != null){
				string[] skillGroupArray = playerTankTemplate.skill_group_id.Split(',');
				
				foreach (string skillGroupIndex in skillGroupArray) {
					var tankSkillGroup = new SkillStateItemInfo();
					// For each comma-separated skill_group_id, the first skill template of that
					// group after ordering by id is used and marked Received; each listed group
					// needs at least one skill template, because [0] is taken.
					var tankSkillTemplate=GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.FindAll(p=>p.skill_group == int.Parse(skillGroupIndex)).
						SortByCustom(new Func<t_tank_skill_templete,t_tank_skill_templete,int>[]{(x,y)=>x.id.CompareTo(y.id)})[0];
					tankSkillGroup.SkillID = tankSkillTemplate.id;
					tankSkillGroup.SkillUpgradeState = SkillUpgradeState.Received;
					tankSkillGroup.TankTemplateID = this.CurrentEqquipmentTankId;
					resultSkillList.Add(tankSkillGroup);
				}
			}
		}

		// Stored and default lists alike are ordered by the SkillID comparison before being
		// returned.
		resultSkillList = resultSkillList.SortByCustom(new Func<SkillStateItemInfo,SkillStateItemInfo,int>[]
		                 {(x,y)=>x.SkillID.CompareTo(y.SkillID)}).ToList();
		return resultSkillList;
	}

	public void LoadTankIconTexture(int tankID,Action<bool,Texture2D> onLoadComplete,bool isHighTexture =false)
	{
		var tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == tankID);
		if(tankTemplate != null)
		{
			// isHighTexture picks the high_features path over features. If no template matches
			// tankID, no load starts and onLoadComplete is never called.
			var tankTetureUrl = isHighTexture ? tankTemplate.high_features : tankTemplate.features;
			GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(tankTetureUrl,null,(isSuccess,tankTeture)=>{
				// The loaded object is cast with as, so a result that is not a Texture2D reaches
				// the callback as null.
				onLoadComplete(isSuccess,tankTeture as Texture2D);
			},true);
		}
	}
	//获取坦克图鉴页面展示的列表数据
	public List<t_player_tank_templete> GetTankLibraryShowList()
	{
		List<t_player_tank_templete> resultList = new List<t_player_tank_templete>();
		// Only templates with enabled == 1 are considered, grouped by their base template's
		// tank_group so the result has one entry per group.
		IEnumerable<IGrouping<int,t_player_tank_templete>> groupList = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Where(p=>p.enabled == 1)
			.GroupBy(p=>p.GetTankBaseTemplate().tank_group);
		foreach (var item in groupList) {
			var tankOrderList = item.OrderByCustom(new Func<t_player_tank_templete,t_player_tank_templete,int>[]{(x,y)=>x.GetTankBaseTemplate().starlevel.CompareTo(y.GetTankBaseTemplate().starlevel)});
			// The entry shown for a group is the player's owned tank of that group, taken from
			// GameSystem.Instance.PlayerInfo.TankList, if there is one; otherwise it is the first
			// template after ordering by base starlevel. For example, a group with star 1 and star
			// 2 templates where the player owns the star 2 tank shows the star 2 tank.
			t_player_tank_templete findTemplate=GameSystem.Instance.PlayerInfo.TankList.Find(p=>p.GetTankBaseTemplate().tank_group == tankOrderList.First().GetTankBaseTemplate().tank_group);

			if(findTemplate != null){
				resultList.Add(findTemplate);
			}
			else{
				resultList.Add(tankOrderList.First());
			}
		}
		return resultList;
	}

	public void RemoveTankAllInfo(int tankTemplateID)
	{
		// Clears every per-tank store for the template ID in turn: attribute entry, skill states,
		// part list, TankList entries and finally the tank's skill prop.
		RemoveTanklAttributeList(tankTemplateID);
		RemoveTankSkillList(tankTemplateID);
		RemoveTankPartList(tankTemplateID);
		for (int i = 0; i < this.TankList.Count; i++) {
			if(this.TankList[i].id == tankTemplateID){
				this.TankList.Remove(this.TankList[i]);
			}
		}
		RemoveTankSkillPropList(tankTemplateID);
	}

	public void RemoveTankSkillPropList(int tankID)
	{
		// Removes only the first owned prop whose PropID matches the tank's skill prop ID; nothing
		// happens when none matches.
		var propID = this.PlayerPropInfo.GetTankSkillPropID(tankID);
		var findProp = this.PlayerPropInfo.PlayerOwnedPropList.Find(p=>p.PropID == propID);
		if(findProp != null)
		{
			this.PlayerPropInfo.PlayerOwnedPropList.Remove(findProp);
		}
	}

	public void RemoveTankSkillList(int tankTemplateID)
	{
		// Walks backwards so RemoveAt does not shift entries that have not been visited yet, and
		// every matching entry is removed.
		for (int i = this.TankSkillListAll.Count -1; i >= 0; i--) {
			if(this.TankSkillListAll[i].TankTemplateID == tankTemplateID){
				this.TankSkillListAll.RemoveAt(i);
			}
		}
	}

	public void RemoveTankPartList(int tankTemplateID)
	{
		// A key whose value is null is left in the dictionary.
		if(this.TankPartList.ContainsKey(tankTemplateID) && this.TankPartList[tankTemplateID] != null)
		{
			this.TankPartList.Remove(tankTemplateID);
		}
	}

	public void RemoveTanklAttributeList(int tankTemplateID)
	{
		// A missing key leaves the dictionary unchanged.
		if(this.TankAttributeDict.Keys.Contains(tankTemplateID))
		{
			this.TankAttributeDict.Remove(tankTemplateID);
		}
	}
	#endregion

	#region Player Attributes

	//免费复活次数
	private int _freeResurrectionNum;
	//金币
	private int _coin;
	//钻
	private int _diamond;
	//Tech Data
	private TechDataInfo _techDataInfo;

	public int FreeResurrectionNum {
		get {
			return this._freeResurrectionNum;
		}
		set {
			this._freeResurrectionNum = value;
		}
	}

	public int Coin {
		get {
			return this._coin;
		}
		set {
			this._coin = value;
		}
	}

	public int Diamond {
		get {
			return this._diamond;
		}
		set {
			this._diamond = value;
		}
	}
	
	public TechDataInfo TechDataInfo {
		get {
			if(this._techDataInfo == null) {
				this._techDataInfo = new TechDataInfo();
			}
			return this._techDataInfo;
		}
		set {
			this._techDataInfo = value;
		}
	}

	#endregion

	#region Tank Skill List All

	/// <summary>
	/// Flat list of skill states for all tanks, told apart by TankTemplateID. OnReceiveTankSkillAll
	/// replaces it wholesale and OnTankSkillUpdate replaces it one tank at a time.
	/// </summary>
	private List<SkillStateItemInfo> _tankSkillListAll;
	public List<SkillStateItemInfo> TankSkillListAll {
		get {
			if(this._tankSkillListAll == null) {
				this._tankSkillListAll = new List<SkillStateItemInfo>();
			}
			return this._tankSkillListAll;
		}
		set {
			this._tankSkillListAll = value;
		}
	}

	#endregion

	#region Tank Part

	/// <summary>
	/// key = tank ID
	/// value = Tank part list data
	/// </summary>
	private Dictionary<int, List<TankPartModel>> _tankPartList;

	/// <summary>
	///  key = tank ID 
	///  value = 坦克位置类型级别数据
	///  key = 坦克组件数据模型index,value= model
	/// </summary>
	public Dictionary<int ,List<TankPartModel>> TankPartList {
		// No lazy creation here, unlike most properties: the value is null until
		// OnReceiveTankParts or the setter assigns it, and the ContainsKey and indexer calls
		// elsewhere in the class need it set.
		get {
			return this._tankPartList;
		}
		set {
			this._tankPartList = value;
		}
	}

	#endregion

	#region Tank Attributes

	/// <summary>
	/// Key =>Tank ID
	/// Value=>TankAttributeInfo
	/// </summary>
	private Dictionary<int, TankAttributeInfo> _tankAttributeDict;

	/// <summary>
	/// Key = Tank ID
	/// Value = Tank Attribute Data
	/// </summary>
	/// <value>The tank attribute dict.</value>
	public Dictionary<int, TankAttributeInfo> TankAttributeDict {
		// Also not created lazily; OnReceiveAttribute creates it on its first tank entry, and
		// lookups before that find null.
		get {
			return this._tankAttributeDict;
		}
		set {
			this._tankAttributeDict = value;
		}
	}

	#endregion

	#region Tank List

	private List<t_player_tank_templete> _tankList;
	public List<t_player_tank_templete> TankList {
		get {
			if(this._tankList == null) {
				this._tankList = new List<t_player_tank_templete>();
			}
			return this._tankList;
		}
		set {
			this._tankList = value;
		}
	}

	#endregion

	#region LobbyNoticeList

	private List<LobbyNewMessageNotice> _lobbyNoticeList;
	public List<LobbyNewMessageNotice> LobbyNoticeList {
		get {
			if(this._lobbyNoticeList == null) {
				this._lobbyNoticeList = new List<LobbyNewMessageNotice>();
			}
			return this._lobbyNoticeList;
		}
		set {
			this._lobbyNoticeList = value;
		}
	}

	#endregion

	#region Receive & Update

	public void OnReceiveTankParts(ScGetTankPart scGetTankPart)
	{
		// Only a response with IsSuccess == 1 is applied; any other value leaves state unchanged.
		if(scGetTankPart.IsSuccess == 1) 
		{
			// The server's dictionary replaces the current one by reference. TankList is appended
			// to rather than cleared and gains one template per part-list key.
			this._tankPartList = scGetTankPart.TankPartList;
			if(this._tankList == null) {
				this._tankList = new List<t_player_tank_templete>();
			}
			foreach(var item in this._tankPartList)
			{
				t_player_tank_templete tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == item.Key);
				this._tankList.Add(tankTemplate);
			}
		}
	}

	public void OnReceiveAttribute(ScGetAttribute scGetAttribute)
	{
		// UpdateAttribute maps an owner key to attribute pairs: key 0 carries player attributes,
		// and any other key is a tank template ID carrying that tank's attributes.
		foreach (var item in scGetAttribute.UpdateAttribute) {
			//player base attribute
			if(item.Key == 0) {
				foreach (var item2 in item.Value) {
					switch((PlayerAttributeType)item2.Key) {
					case PlayerAttributeType.Oil:
						// Receiving oil also marks IsRecivePlayerOil true.
						this.PlayerBaseInfo.Oil = item2.Value;	
						this.IsRecivePlayerOil = true;
						break;
					case PlayerAttributeType.Coin:
						this.Coin = item2.Value;
						break;
					case PlayerAttributeType.Diamond:
						this.Diamond = item2.Value;
						break;
					case PlayerAttributeType.Exp:
						this.PlayerBaseInfo.Experience = item2.Value;
						break;
					case PlayerAttributeType.Honor:
						this.PlayerBaseInfo.Honor= item2.Value;
						break;
					case PlayerAttributeType.Level:
						this.PlayerBaseInfo.Level = item2.Value;
						break;
					// Tank-only types sent under key 0 fall through to default and are ignored.
					default:
						break;
					}
				}

			}
			//tank attribute
			else {
				if(this._tankAttributeDict == null) {
					this._tankAttributeDict = new Dictionary<int, TankAttributeInfo>();
				}
				// Each tank gets a fresh TankAttributeInfo that holds only the attribute types
				// that were sent.
				TankAttributeInfo attib = new TankAttributeInfo();
				foreach (var item3 in item.Value) {
					switch((PlayerAttributeType)item3.Key) {
					case PlayerAttributeType.MaxHP:
						attib.MaxHp = item3.Value;
						break;
					case PlayerAttributeType.CurrentHP:
						attib.CurrentHp= item3.Value;
						break;
					case PlayerAttributeType.Attack:
						attib.Attack = item3.Value;
						break;
					case PlayerAttributeType.AttackSpeed:
						attib.RPM = item3.Value;
						break;
					case PlayerAttributeType.MoveSpeed:
						attib.MoveSpeed = item3.Value;
						break;
					case PlayerAttributeType.Ammor:
						attib.Ammor = item3.Value;
						break;
					case PlayerAttributeType.Crit:
						attib.Crit = item3.Value;
						break;
					case PlayerAttributeType.AttackDistance:
						attib.AttackDistance = item3.Value;
						break;
					case PlayerAttributeType.Restore:
						attib.Restore = item3.Value;
						break;
					case PlayerAttributeType.Score:
						attib.Score = item3.Value;
						break;
					case PlayerAttributeType.BattlePower:
						attib.BattlePower = item3.Value;
						break;
					default:
						break;
					}
				}
				// Dictionary.Add throws ArgumentException if this tank ID already has an entry;
				// OnReceiveAttributeUpdate is the path that handles keys that already exist.
				this._tankAttributeDict.Add(item.Key,attib);
			}
		}

		// The main menu is rebuilt once, after all entries are processed, and only when the whole
		// controller chain exists.
		if(GameSystem.Instance.UIController != null && GameSystem.Instance.UIController.LobbyController != null && GameSystem.Instance.UIController.LobbyController.MainMenuController != null)
		{
			GameSystem.Instance.UIController.LobbyController.MainMenuController.InitMainMenu();
		}

	}

	public void OnReceiveTankChange(ScTankChange scTankChange)
	{
		// On success the tank joins TankList if it is not already there, and its part list is
		// inserted or replaced.
		if(scTankChange.IsSuccess == 1){
			var tankTemplate = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == scTankChange.TankID);
			if(GameSystem.Instance.PlayerInfo.TankList.Find(p=>p.id == tankTemplate.id) == null){
				_tankList.Add(tankTemplate);
			}
			// _tankPartList is used directly, without lazy creation, so it must already be set
			// here.
			if(_tankPartList.ContainsKey(scTankChange.TankID))
			{
				_tankPartList[scTankChange.TankID] = scTankChange.partList;
			}
			else
				_tankPartList.Add(scTankChange.TankID,scTankChange.partList);
			Logger.Log("坦克和坦克组件添加完毕");
		}
	}

	public void OnReceiveAttributeUpdate(ScUpdateAttribute scUpdateAttribute)
	{
		foreach (var item in scUpdateAttribute.UpdateAttribute) {
			//player base attribute
			if(item.Key == 0) {
				foreach (var item2 in item.Value) {
					switch((PlayerAttributeType)item2.Key) {
					case PlayerAttributeType.MaxHP:
						break;
					case PlayerAttributeType.CurrentHP:
						break;
					case PlayerAttributeType.Attack:
						break;
					case PlayerAttributeType.AttackSpeed:
						break;
					case PlayerAttributeType.MoveSpeed:
						break;
					case PlayerAttributeType.Ammor:
						break;
					case PlayerAttributeType.Crit:
						break;
					case PlayerAttributeType.AttackDistance:
						break;
					case PlayerAttributeType.Restore:
						break;
					case PlayerAttributeType.Oil:
						this.PlayerBaseInfo.Oil = item2.Value;	
						this.IsRecivePlayerOil = true;
						break;
					case PlayerAttributeType.Coin:
						this.Coin = item2.Value;
						break;
					case PlayerAttributeType.Diamond:
						this.Diamond = item2.Value;
						// A diamond change fires OnReceiveAttributeUpdateBack right away. In Lobby
						// state it fires again after the loop, so a diamond change seen in the
						// lobby invokes that callback twice.
						if(OnReceiveAttributeUpdateBack != null)
							this.OnReceiveAttributeUpdateBack();
						break;
					case PlayerAttributeType.Exp:
						this.PlayerBaseInfo.Experience = item2.Value;
						break;
					case PlayerAttributeType.Score:
						break;
					case PlayerAttributeType.Honor:
						this.PlayerBaseInfo.Honor= item2.Value;
						break;
					case PlayerAttributeType.Level:
						this.PlayerBaseInfo.Level = item2.Value;
						// Level changes are also reported to the TalkingData account and to the
						// external caller's OnRoleLevelUP.
						GameSystem.Instance.TalkingDataInteraction.curAccount.SetLevel(item2.Value);
						GameSystem.Instance.ExternalInteractionController.ExternalCaller.OnRoleLevelUP();
						break;
					default:
						break;
					}
				}
				// Listeners are notified once per key-0 entry, after all its pairs are applied,
				// and only in Lobby state; in other states the values still update silently.
				if(GameSystem.Instance.CurrentGameState == GameState.Lobby)
				{
					if(OnPlayerAttributeChanged != null)
						OnPlayerAttributeChanged();
					if(OnReceiveAttributeUpdateBack != null)
						OnReceiveAttributeUpdateBack();
				}
			}
			//tank attribute
			else {
				// An existing tank entry is changed in place, so only the attribute types sent are
				// overwritten and the rest keep their earlier values. TankAttributeDict is not
				// created lazily, so this branch needs it set beforehand.
				if(this.TankAttributeDict.ContainsKey(item.Key)) {
					var findTank = this.TankAttributeDict[item.Key];
					foreach (var item3 in item.Value) {
						switch((PlayerAttributeType)item3.Key) {
						case PlayerAttributeType.MaxHP:
							findTank.MaxHp = item3.Value;
							break;
						case PlayerAttributeType.CurrentHP:
							findTank.CurrentHp = item3.Value;
							break;
						case PlayerAttributeType.Attack:
							findTank.Attack= item3.Value;
							break;
						case PlayerAttributeType.AttackSpeed:
							findTank.RPM = item3.Value;
							break;
						case PlayerAttributeType.MoveSpeed:
							findTank.MoveSpeed = item3.Value;
							break;
						case PlayerAttributeType.Ammor:
							findTank.Ammor = item3.Value;
							break;
						case PlayerAttributeType.Crit:
							findTank.Crit = item3.Value;
							break;
						case PlayerAttributeType.AttackDistance:
							findTank.AttackDistance = item3.Value;
							break;
						case PlayerAttributeType.Restore:
							findTank.Restore = item3.Value;
							break;
						case PlayerAttributeType.Oil:
							break;
						case PlayerAttributeType.Coin:
							break;
						case PlayerAttributeType.Diamond:
							break;
						case PlayerAttributeType.Score:
							findTank.Score = item3.Value;
							break;
						case PlayerAttributeType.BattlePower:
							findTank.BattlePower = item3.Value;
							break;
						default:
							break;
						}
					}
				}
				//如果坦克属性未请求到，此处请求尚未成功的坦克数据
				else {
					// Built the same way as in OnReceiveAttribute; player-only types such as Oil
					// and Coin are ignored.
					TankAttributeInfo newAttribute = new TankAttributeInfo();
					foreach (var item3 in item.Value) {
						switch((PlayerAttributeType)item3.Key) {
						case PlayerAttributeType.MaxHP:
							newAttribute.MaxHp = item3.Value;
							break;
						case PlayerAttributeType.CurrentHP:
							newAttribute.CurrentHp = item3.Value;
							break;
						case PlayerAttributeType.Attack:
							newAttribute.Attack= item3.Value;
							break;
						case PlayerAttributeType.AttackSpeed:
							newAttribute.RPM = item3.Value;
							break;
						case PlayerAttributeType.MoveSpeed:
							newAttribute.MoveSpeed = item3.Value;
							break;
						case PlayerAttributeType.Ammor:
							newAttribute.Ammor = item3.Value;
							break;
						case PlayerAttributeType.Crit:
							newAttribute.Crit = item3.Value;
							break;
						case PlayerAttributeType.AttackDistance:
							newAttribute.AttackDistance = item3.Value;
							break;
						case PlayerAttributeType.Restore:
							newAttribute.Restore = item3.Value;
							break;
						case PlayerAttributeType.Oil:
							break;
						case PlayerAttributeType.Coin:
							break;
						case PlayerAttributeType.Diamond:
							break;
						case PlayerAttributeType.Score:
							newAttribute.Score = item3.Value;
							break;
						case PlayerAttributeType.BattlePower:
							newAttribute.BattlePower = item3.Value;
							break;
						default:
							break;
						}
					}
					this.TankAttributeDict.Add(item.Key,newAttribute);
				}
			}
		}
	}

	/// <summary>
	/// Fired by OnReceiveAttributeUpdate on diamond changes and after player-attribute entries
	/// applied in Lobby state.
	/// </summary>
	public System.Action OnReceiveAttributeUpdateBack;

	public void OnReceiveTankSkillAll(List<SkillStateItemInfo> skillStateList)
	{
		// Assigns the given list object itself, so later changes made through TankSkillListAll are
		// made to the caller's list as well.
		this._tankSkillListAll = skillStateList;
		if(GameSystem.Instance.CurrentGameState == GameState.Lobby && GameSystem.Instance.UIController.LobbyController)
		{
		}
	}

	public void OnTankSkillUpdate(int tankTemplateID,List<SkillStateItemInfo> skillStateList)
	{
		// The tank's old skill states are removed before the new ones are appended, so entries are
		// replaced rather than duplicated.
		RemoveTankSkillList(tankTemplateID);
		this.TankSkillListAll.AddRange(skillStateList);
	}

	#endregion

	#region 军团

	private PlayerLegionInfoModel _playerLegionInfoModel;
	public PlayerLegionInfoModel PlayerLegionInfoModel {
		get {
			if(this._playerLegionInfoModel == null) {
				this._playerLegionInfoModel = new PlayerLegionInfoModel();
			}
			return this._playerLegionInfoModel;
		}
		set {
			this._playerLegionInfoModel = value;
		}
	}

	#endregion

	#region 道具模块

	/// <summary>
	/// This and the following sub-model properties have no setter and are created on first access,
	/// so each PlayerInfo holds one instance of each.
	/// </summary>
	private PlayerPropInfo _playerPropInfo;
	public PlayerPropInfo PlayerPropInfo {
		get {
			if(this._playerPropInfo == null) {
				this._playerPropInfo = new PlayerPropInfo();
			}
			return this._playerPropInfo;
		}
	}

	#endregion

	#region 好友模块

	private PlayerFriendInfo _playerFriendInfo;
	public PlayerFriendInfo PlayerFriendInfo {
		get {
			if (this._playerFriendInfo == null) {
				this._playerFriendInfo = new PlayerFriendInfo ();
			}
			return this._playerFriendInfo;
		}
	}

	#endregion

	#region Player Task

	private PlayerTaskInfo _playerTaskInfo;
	public PlayerTaskInfo PlayerTaskInfo {
		get {
			if (this._playerTaskInfo == null) {
				this._playerTaskInfo = new PlayerTaskInfo ();
			}
			return this._playerTaskInfo;
		}
	}

	#endregion

	#region 玩家排行榜

	private PlayerRankingInfo _playerRankingInfo;
	public PlayerRankingInfo PlayerRankingInfo {
		get {
			if (this._playerRankingInfo == null) {
				this._playerRankingInfo = new PlayerRankingInfo ();
			}
			return this._playerRankingInfo;
		}
	}

	#endregion

	#region 玩家邮件

	private PlayerMailInfo _playerMailInfo;
	public PlayerMailInfo PlayerMailInfo {
		get {
			if (this._playerMailInfo == null) {
				this._playerMailInfo = new PlayerMailInfo ();
			}
			return this._playerMailInfo;
		}
	}

	#endregion

	#region 玩家活动

	private PlayerActivityInfo _playerActivityInfo;
	public PlayerActivityInfo PlayerActivityInfo {
		get {
			if (this._playerActivityInfo == null) {
				this._playerActivityInfo = new PlayerActivityInfo ();
			}
			return this._playerActivityInfo;
		}
	}

	#endregion

	#region 玩家登陆奖励

	private PlayerLoginRewardInfo _playerLoginRewardInfo;
	public PlayerLoginRewardInfo PlayerLoginRewardInfo
	{
		get{
			if (this._playerLoginRewardInfo == null) {
				this._playerLoginRewardInfo = new PlayerLoginRewardInfo ();
			}
			return this._playerLoginRewardInfo;
		}
	}

	#endregion

	#region 玩家聊天

	private PlayerChatInfo _playerChatInfo;
	public PlayerChatInfo PlayerChatInfo
	{
		get{
			if (this._playerChatInfo == null) {
				this._playerChatInfo = new PlayerChatInfo ();
			}
			return this._playerChatInfo;
		}
	}

	#endregion

	#region 玩家每日奖励

	private PlayerSevenLogionAwardInfo _playerSevenLoginAwardInfo;
	public PlayerSevenLogionAwardInfo PlayerSevenLoginAwardInfo
	{
		get{
			if (this._playerSevenLoginAwardInfo == null) {
				this._playerSevenLoginAwardInfo = new PlayerSevenLogionAwardInfo ();
			}
			return this._playerSevenLoginAwardInfo;
		}
	}

	#endregion

	#region 玩家的 换筹码 信息

	private PlayerBuyChipCoreInfo _playerBuyChipCoreInfo;
	public PlayerBuyChipCoreInfo PlayerBuyChipCoreInfo
	{
		get{
			if (this._playerBuyChipCoreInfo == null) {
				this._playerBuyChipCoreInfo = new PlayerBuyChipCoreInfo ();
			}
			return this._playerBuyChipCoreInfo;
		}
	}

  	#endregion

    #region 荣耀卫士

    private PlayerGuardGloryInfo _playerGuardGloryInfo;
    public PlayerGuardGloryInfo PlayerGuardGloryInfo
    {
        get
        {
            if (this._playerGuardGloryInfo == null)
            {
                this._playerGuardGloryInfo = new PlayerGuardGloryInfo();
            }
            return this._playerGuardGloryInfo;
        }
    }

    #endregion

	#region 战斗数据

	private PlayerBattleDataInfo _playerBattleDataInfo;
	public PlayerBattleDataInfo PlayerBattleDataInfo
	{
		get
		{
			if (this._playerBattleDataInfo == null) 
			{
                this._playerBattleDataInfo = new PlayerBattleDataInfo();
			}
			return this._playerBattleDataInfo;
		}
	}

    #endregion

    #region 战队信息

    private PlayerTeamBaseInfo _playerTeamBaseInfo;
    public PlayerTeamBaseInfo PlayerTeamBaseInfo
    {
        get
        {
            if (this._playerTeamBaseInfo == null)
            {
                this._playerTeamBaseInfo = new PlayerTeamBaseInfo();
            }
            return this._playerTeamBaseInfo;
        }
    }

    #endregion

    #region 推荐人数据

    private PlayerReferrerInfo _playerReferrerInfo;
    public PlayerReferrerInfo PlayerReferrerInfo
    {
        get
        {
            if (_playerReferrerInfo == null)
            {
                _playerReferrerInfo = new PlayerReferrerInfo();
            }
            return _playerReferrerInfo;
        }
    }

    #endregion

	#region 兑换金币数据

    private PlayerExchangeCoinInfo _playerExchangeCoinInfo;
    public PlayerExchangeCoinInfo PlayerExchangeCoinInfo
    {
        get
        {
            if (_playerExchangeCoinInfo == null)
            {
                _playerExchangeCoinInfo = new PlayerExchangeCoinInfo();
            }
            return _playerExchangeCoinInfo;
        }
    }

    #endregion

	#region  mode

	private PlayerModeInfo _playerModeInfo;

	public PlayerModeInfo PlayerModeInfo
	{
		get
		{
			if (null == _playerModeInfo)
			{
				_playerModeInfo = new PlayerModeInfo();
			}

			return _playerModeInfo;
		}
	}
	#endregion

	#region 坦克组件数据

	private PlayerTankPartInfo _playerTankPartInfo;
	public PlayerTankPartInfo PlayerTankPartInfo {
		get {
			if(this._playerTankPartInfo == null) {
				this._playerTankPartInfo = new PlayerTankPartInfo();
			}
			return this._playerTankPartInfo;
		}
	}
	/// <summary>
	/// 获取坦克属性值
	/// </summary>
	public List<float> getTankPropList(int tankID){
		// p_prop must hold at least seven comma-separated numbers. Each is divided by 100, so "50"
		// becomes 0.5, and the results keep the field order of the string. An unknown tankID makes
		// Find return null and the p_prop access throw.
		string Prop = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id==tankID).p_prop;
		string[] s = Prop.Split(',');
		float getHurtPrecentage = float.Parse(s[0])/100;
		float driPrecentage = float.Parse(s[1])/100;
		float hitPrecentage =float.Parse(s[2])/100;
		float  critPrecentage = float.Parse(s[3])/100;
		float counPercentage = float.Parse(s[4])/100;
		float coinPrecentage = float.Parse(s[5])/100;
		float expPrecentage = float.Parse(s[6])/100;
		List<float> precentageList =new List<float>();
		precentageList.Add(getHurtPrecentage);
		precentageList.Add(driPrecentage);
		precentageList.Add(hitPrecentage);
		precentageList.Add(critPrecentage);
		precentageList.Add(counPercentage);
		precentageList.Add(coinPrecentage);
		precentageList.Add(expPrecentage);
		return precentageList;
	}

	/// <summary>
	/// 根据坦克编号获取坦克升级条件里的配件数量
	/// </summary>
	public Dictionary<int,int> getPartsRequireDict(int tankID){
		//配件编号对应数量
		Dictionary<int,int> partDict = new Dictionary<int, int>();

		t_player_tank_templete tankTem = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == tankID);
		if(tankTem!=null)
		{
			// starlevel_up_condition holds pipe-separated pairs of part type ID and required
			// value; for example, "3,5|4,5" gives {3:5, 4:5}. A repeated part type ID makes Add
			// throw.
			string[] s = tankTem.starlevel_up_condition.Split('|');
			foreach (var item in s) {
				var dicData = item.Split(',');
				partDict.Add(int.Parse(dicData[0]),int.Parse(dicData[1]));//int 为配件编号 第二为数量
			}
		}
		// Empty when no tank template matches tankID.
		return partDict;

	}

	/// <summary>
	/// 根据所传输坦克编号检测是否全部配件满等级升级 
	/// </summary>
	public bool IsAllPartGetUpgradeLevel(int tankID)
	{
		// Indexing TankPartList throws KeyNotFoundException if the tank has no part entry. A part
		// fails when its type appears in the requirement map with a value above the part's level;
		// parts whose type is not listed are ignored. For example, map {3:5} and a type 3 part at
		// level 4 give false.
		bool IsGet = true;
		//获取指定坦克的坦克组件
		List<TankPartModel> curTanksParts= TankPartList[tankID];

		//判断升星条件是否达到  传入编号 bool值
		Dictionary<int, int> dic = getPartsRequireDict(tankID);
		foreach (TankPartModel items in curTanksParts) {
			if(dic.ContainsKey(items.PartTemplate.tank_part_type_id))
			{
				int value = dic[items.PartTemplate.tank_part_type_id];
				if(value>items.PartTemplate.level)
				{
					IsGet = false;
				}
				else continue;
			}
		}
		return IsGet;
	}
	/// <summary>
	/// 根据是否满足技能与配件的升级条件确定坦克是否可升级
	/// </summary>
	/// <param name="tankID">Tank I.</param>
	public bool IsEnableTankUpgrade(int tankID)
	{
		// The part check runs first, and skill conditions are checked only when every part passes.
		bool IsActive = false;
		IsActive = IsAllPartGetUpgradeLevel(tankID);
		if(IsActive){
			IsActive = IsAllTankSkillGetConditionOnTankUpgrade(tankID);
		}
		return IsActive;
	}
	/// <summary>
	/// 根据坦克ID判断坦克的技能是否有满足升级的条件
	/// </summary>
	/// <returns><c>true</c>, if all tank skill get condition was ised in tanked upgraded, <c>false</c> otherwise.</returns>
	/// <param name="tankID">Tank I.</param>
	public bool IsAllTankSkillGetConditionOnTankUpgrade(int tankID)
	{
		// Starts true and is cleared only inside the callback, which
		// CheckSkillIsGetConditionOnTankUpgrade invokes synchronously. A skill whose group has no
		// condition, or a tank already at max star, never invokes the callback and so counts as
		// met; a tank with no stored skills returns true.
		bool isGetCondition = true;
		
		List<SkillStateItemInfo> skillStateInfoList = GetTankSkillList(tankID);
		for (int i = 0; i < skillStateInfoList.Count; i++) {
			SkillStateItemInfo skill = skillStateInfoList[i];
			CheckSkillIsGetConditionOnTankUpgrade(skill.SkillID,tankID,(isGetConditi,pre,cur)=>{
				if(!isGetConditi){
					isGetCondition = false;
				}
			});
		}
		return isGetCondition;
	}

	public void CheckSkillIsGetConditionOnTankUpgrade(int skillID,int TankID,Action<bool,int,int> onCheckComplete)
	{
		// At max star the check ends without invoking onCheckComplete.
		bool isTankStarMax = GameSystem.Instance.PlayerInfo.CheckIsTankMaxStar(TankID);
		if(!isTankStarMax){
			var skillItemTemplate =GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p=>p.id == skillID);
			if(skillItemTemplate != null){
				int skillGroup = skillItemTemplate.skill_group;
				int curSkillLv = skillItemTemplate.skill_level;
				
				var tempTankConditionStr = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find(p=>p.id == TankID).starlevel_up_skill_condition;
				// starlevel_up_skill_condition holds pipe-separated pairs of skill group and
				// minimum skill level, and only the first pair for the skill's group is used. For
				// example, a level 3 skill of group 5 checked against "5,4" reports (false, 3, 4).
				var conditionInfoArray = tempTankConditionStr.Split('|');
				for (int i = 0; i < conditionInfoArray.Count(); i++) {
					var conditionInfoItem = conditionInfoArray[i];
					var templateCondition = conditionInfoItem.Split(',');
					var templateConditionSkillGroup = templateCondition[0];
					var templateConditionSkillLv = templateCondition[1];
					if(skillGroup == int.Parse(templateConditionSkillGroup))
					{
						if(curSkillLv >= int.Parse(templateConditionSkillLv))
						{
							// The arguments are whether the condition holds, the skill's current
							// level and the required level.
							onCheckComplete(true,curSkillLv,int.Parse(templateConditionSkillLv)); 
						}
						else
						{
							onCheckComplete(false,curSkillLv,int.Parse(templateConditionSkillLv));
						}
						break;
					}
				}
			}
		}
	}

	/// <summary>
	/// 根据坦克ID判断坦克是否满星
	/// </summary>
	/// <param name="tankID">Tank I.</param>
	public bool CheckIsTankMaxStar(int tankID)
	{
		bool IsMax = false;
        t_player_tank_templete expectTankTemplate = GameSystem.Instance.ResourseManager.GameBaseDataManager.GetPlayerTankTemplate(tankID);
		// A template whose next_star_id is 0 counts as max star.
		if(expectTankTemplate.next_star_id == 0){
				IsMax = true;
		}
		return IsMax;
	}
	#endregion

	#region Player VIP Info

	public void ReceiveVipInfo(ScVipInfo info){
		if(info.Success == 1){
			// VIPLevel stores the type of the VIP template matching VipTemplateId, not the ID;
			// OnReceiveVipChangeBack fires only on success.
			this.PlayerBaseInfo.VIPLevel = GameSystem.Instance.ResourseManager.BaseData.t_vip_templete_List.Find(p=>p.id == info.VipTemplateId).type;
			this.PlayerBaseInfo.VipScore = info.VipScore;
			if(this.OnReceiveVipChangeBack != null)
				this.OnReceiveVipChangeBack();
		}
		else
			Logger.Log("Count not receive vip info!");
	}

	public System.Action OnReceiveVipChangeBack;

	#endregion

	#region 玩家体力

	/// <summary>
	/// Set true whenever an Oil attribute arrives in OnReceiveAttribute or
	/// OnReceiveAttributeUpdate; nothing in this class resets it.
	/// </summary>
	private bool _isRecivePlayerOil = false;
	public bool IsRecivePlayerOil
	{
		get{
			return _isRecivePlayerOil;
		}
		set{
			_isRecivePlayerOil = value;
		}
	}
	private int _buyOilCount;
	public int BuyOilCount
	{
		get{
			return _buyOilCount;
		}
		set{
			_buyOilCount = value;
		}
	}

	public Action<int> RecevieBuyOilCountCallBack;

	public void RecevieBuyOilCount(int count)
	{
		// The count is stored before the callback runs, so a listener that reads BuyOilCount sees
		// the new value.
		this.BuyOilCount = count;
		if (RecevieBuyOilCountCallBack != null) {
			RecevieBuyOilCountCallBack(count);
		}
	}

	private DateTime _oilCountDown;
	public DateTime OilCountDown{
		get{
			return _oilCountDown;
		}
		set{
			_oilCountDown = value;
		}
	}

	public void RecevieBuyOilCountDown(ScOilCountDown sc)
	{
		// Converts the server's OilTime millisecond value to a DateTime and sets IsGetOil back to
		// true.
		this.OilCountDown = sc.OilTime.MillisecondsToDateTime ();
		IsGetOil = true;
	}

	/// <summary>
	/// 得到体力值满时的毫秒数．
	/// </summary>
	/// <returns>The time that oil full millisecond.</returns>
	public long GetTimeThatOilFullMillisecond()
	{
		int oilCurrentCount =PlayerBaseInfo.Oil;
		int oilMax = PlayerBaseInfo.OilUpperLimit;
		// Returns 0 when oil is at or above OilUpperLimit. Otherwise the value of constant
		// template 19 is multiplied by 60*1000 and by the missing points: oil 40 of 50 with a
		// value of "6" gives 10 * 6 * 60000 = 3,600,000.
		if (oilCurrentCount < oilMax) {
			int fullNeedOilCount = oilMax - oilCurrentCount;
			t_constant_templete templateRule = GameSystem.Instance.ResourseManager.BaseData.t_constant_templete_List.Find(p=>p.id == 19);
			long timeFullOilNeedMinuts =int.Parse( templateRule.value) * 60*1000*fullNeedOilCount;
			return  timeFullOilNeedMinuts;
		}
		return 0;
	}
	#endregion
	#region 其余玩家载入进度

	//广播其余玩家载入的进度
	public Action<long,byte> ReceivePlayerLoadingComplateCallBack;
	
	public void OnReceivePlayerLoadingComplate(long uid,byte loadingProgress)
	{
		// Progress reports are dropped when no callback is set, and nothing is stored.
		if (ReceivePlayerLoadingComplateCallBack != null) {
			ReceivePlayerLoadingComplateCallBack(uid,loadingProgress);
		}
	}
	#endregion

	#region 玩家升段

    private Queue<string> _levelUpragde;
    public Queue<string> LevelUpgragde
    {
        get
        {
            if (_levelUpragde == null)
            {
                _levelUpragde = new Queue<string>();
            }
            
            return _levelUpragde;
        }
    }

    public void OnReceiveLevelUpgrate(ScLevelUpgrade upgrate)
    {
        if (upgrate.IsSucess)
        {
            // During battle the "previous|next" text is queued in LevelUpgragde instead of opening
            // a dialog; in any other state the dialog opens at once.
            if (GameSystem.Instance.CurrentGameState == GameState.Battle)
            {
                LevelUpgragde.Enqueue(upgrate.PreviousChange + "|" + upgrate.NextChange);
            }
            else
            {
                //显示提示升段框
                ShowLevelUpgrate(upgrate.PreviousChange + "|" + upgrate.NextChange);
            }
        }
        else
        {
            // A failed response is only logged.
            Logger.Log("Receive Level Upgrate Failure!");
        }
    }

    public void ShowLevelUpgrate(string tipsStr)
    {
        //显示提示升段框
        GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog(tipsStr, DialogButtons.UpgradeTip, (dialogReult) =>
        {
            // The dialog result is ignored.
            return;
        }, true);
    }
    #endregion
	
	#region change char name
	public Action<string> ChangePlayerNameCallBack;
	public void ChangePlayerName(string name)
	{
		// The name is not stored here; it is only passed on to the callback.
		if (ChangePlayerNameCallBack != null) {
			ChangePlayerNameCallBack(name);
		}
	}
	#endregion
	#region 军衔信息
	public int JunGongTemplateID{get;set;}
	public PromotionMode LadderUpgradeState{get;set;}

    public int CurrentJunGong{get;set;}

	public System.Action OnReceiveMilitaryBack;

    public void OnReceiveLadderTempIDAndUPgaradeState(bool isSuc, int resultCode, int tempId, PromotionMode state, int jungong)
    {
        if (isSuc)
        {
            // All three values are written before OnReceiveMilitaryBack fires; a failure logs the
            // result code and leaves them unchanged.
            JunGongTemplateID = tempId;
            LadderUpgradeState = state;
            CurrentJunGong = jungong;
            if (OnReceiveMilitaryBack != null)
                OnReceiveMilitaryBack();
        }
        else
        {
            Logger.LogError("OnReceiveLadderTempIDAndUPgaradeState Error:" + resultCode);
        }
    }
    #endregion
	#region  坦克信息
	/// <summary>
	/// Holds the latest TankInfo received for each viewed UID.
	/// </summary>
	private List<TankInfo> _viewTankInfoList;
	public List<TankInfo> ViewTankInfoList
	{
		get
		{
			if(_viewTankInfoList == null)
			{
				_viewTankInfoList = new List<TankInfo>();
			}
			return _viewTankInfoList;
		}
	}

	private List<ViewTankInfo> _tankViewList;
	public List<ViewTankInfo> TankViewList
	{
		get
		{
			if(_tankViewList == null)
			{
				_tankViewList = new List<ViewTankInfo>();
			}
			return _tankViewList;
		}
	}

	public void OnReceiveViewTankInfo(TankInfo tankInfo)
	{
		// Upserts by UID: an existing entry is replaced at the same index, otherwise the TankInfo
		// is appended.
		var tankInfoData = ViewTankInfoList.Find(p=>p.UID == tankInfo.UID);
		if(tankInfoData != null)
		{
			ViewTankInfoList[ViewTankInfoList.IndexOf(tankInfoData)] = tankInfo;
		}
		else
		{
			ViewTankInfoList.Add(tankInfo);
		}

		// TankViewList keeps one entry per viewed UID, stamped with the server time of the latest
		// view.
		var tankViewData = TankViewList.Find(p=>p.ViewedUserID == tankInfo.UID);
		if(tankViewData != null)
		{
			tankViewData.ViewedUserID = tankInfo.UID;
			tankViewData.LastViewTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
		}
		else
		{
			var data = new ViewTankInfo();
			data.ViewedUserID = tankInfo.UID;
			data.LastViewTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
			TankViewList.Add(data);
		}
		// The lobby controller chain is not null-checked here, unlike in OnReceiveAttribute, so
		// this handler expects the lobby UI to exist.
		GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.UpdateCurViewTankID(tankInfo);
		GameSystem.Instance.UIController.LobbyController.MainMenuController.TankInfoWindw.NavigateTo();
	}

	#endregion

	#region 成就提示

	private List<AchievementTipInfo> _achievementTipInfoList;
	public List<AchievementTipInfo> AchievementTipInfoList {
		get {
			if(this._achievementTipInfoList == null) {
				this._achievementTipInfoList = new List<AchievementTipInfo>();
			}
			return this._achievementTipInfoList;
		}
	}

	#endregion

	public int GetCurTankPartMaxLevels(int tankID)
	{
		int maxLevel = 0;
		// Adds up, over the tank's parts, the max level that each part type's tank_id_maxlevel
		// gives this tank; that string holds pipe-separated "tankId,maxLevel" pairs. For example,
		// two parts whose strings both contain "7,10" give 20 for tank 7. A tank without a part
		// entry gives 0.
		if (!this.TankPartList.ContainsKey (tankID)) {
			return 0;
		}
		List<TankPartModel> tankPartList = this.TankPartList[tankID];
		foreach (var tankPartItem in tankPartList) {
			var getType = GameSystem.Instance.ResourseManager.BaseData.t_tank_part_types_templete_List.Find(p=>p.detail_type_id == tankPartItem.PartTemplate.tank_part_type_id);
			var detailIDLevelArray = getType.tank_id_maxlevel.Split('|');
			for (int i = 0; i < detailIDLevelArray.Length; i++) {
				var idLevel = detailIDLevelArray[i];
				var idLevelInfo = idLevel.Split(',');	
				if(int.Parse(idLevelInfo[0]) == tankID)
				{
					maxLevel += int.Parse(idLevelInfo[1]);
				}
			}
		}
		return maxLevel;
	}



	/// <summary>
	/// 获取坦克配件当前等级
	/// </summary>
	/// <returns>The tank partlevels.</returns>
	public int GetTankPartlevels(int tankID)
	{
		// Sum of the current levels of the tank's parts, or 0 without a part entry; it pairs with
		// GetCurTankPartMaxLevels for the same tank.
		int curLevel=0;
		if (this.TankPartList.ContainsKey (tankID)) {
			List<TankPartModel> tanksParts= TankPartList[tankID];
			foreach (TankPartModel items in tanksParts) {
				curLevel +=items.PartTemplate.level;
			}
		}
		return curLevel;
	}
	
	#region 国旗
	public UnityEngine.Texture2D GetNationalFlagTexture(int nationalFlagID)
	{
		UnityEngine.Texture2D returnValue = null;
		// When no flag template matches, the ID is logged and no load starts; a failed load is
		// logged as well.
		var nationalFlagTemplate = GameSystem.Instance.ResourseManager.BaseData.t_national_flag_templete_List.Find(p=>p.id == nationalFlagID);
		if(nationalFlagTemplate != null)
		{
			GameSystem.Instance.ResourseManager.WWWResourceManager.LoadResource(nationalFlagTemplate.national_flag_res,null,(isSucceed,nationalFlagObj)=>{
				if(isSucceed){
					returnValue = nationalFlagObj as Texture2D;
				}
				else{
					Logger.Log("国旗资源加载失败，ID="+nationalFlagID);
				}
			},true);
		}
		else
		{
			Logger.Log("国旗ID不存在，ID="+nationalFlagID);
		}
		return returnValue;
	}
	#endregion 
}
