/*
 * Fills one slot of the team panel from its TeamUserItem: an empty slot shows only the invite
 * button, while a filled slot shows the member's name, tank icon, leader badge, ready marker and,
 * when the viewer leads, a kick button. Init caches the child widgets, wires the kick, invite and
 * background clicks and draws the slot once, so TeamUserItem must be set before Init and a later
 * change to it is not redrawn. Kicking and viewing member info go to the network proxy, while
 * inviting is handed to onBtnInviteUser.
 */
using System;
using UnityEngine;

public class UITeamItemController : MonoBehaviour {

	//TeamUserItem
	private TeamUserItem _teamUserItem;
	/// <summary>
	/// Assigned from outside; the invite button invokes it.
	/// </summary>
	public System.Action onBtnInviteUser;

	//InviteBG
	private Transform _transInvite;
	
	//RoomLeaderBG
	private UISprite _spriteTeamLeader;
	
	//UserName
	private UILabel _lblUserNickName;
	
	//TankTexture
	private UITexture _spriteTankIcon;
	
	//KickBG
	private UIButton _btnKickUser;
	
	//ReadyBG
	private Transform _transReadyState;
	
	//BtnIniteNumber
	private UIButton _btnInvite;
	
	//BG
	private Transform _teamItemBG;

	//TankInfo
	private Transform _tankInfo;
	
	public TeamUserItem TeamUserItem
	{
		get{ return _teamUserItem;}
		set{_teamUserItem=value;}
	}
	public Transform TransInvite
	{
		get{ return _transInvite;}
		set{_transInvite=value;}
	}
	public Transform TeamItemBG
	{
		get{return _teamItemBG;}
	}
    public void Init() {

		_tankInfo=transform.Find("TankInfo");
		_transInvite = transform.Find("BG/InviteBG");
		_spriteTeamLeader = transform.Find("BG/RoomLeaderBG").GetComponent<UISprite>();
		_lblUserNickName = transform.Find("TankInfo/UserName").GetComponent<UILabel>();
		_spriteTankIcon = transform.Find("TankInfo/TankTexture").GetComponent<UITexture>();
		_btnKickUser = transform.Find("BG/KickBG").GetComponent<UIButton>();
		_teamItemBG=transform.Find("BG");
		_transReadyState=transform.Find("BG/ReadyBG");
		_btnInvite=_transInvite.GetComponent<UIButton>();

     
		EventDelegate.Set( _btnKickUser.onClick,onBtnKickUser );
		UIEventListener.Get(_teamItemBG.gameObject).onClick=onBtnShowUserInfo;
		EventDelegate.Set( _btnInvite.onClick,onBtnInvitePlayer );
		_btnInvite.AddTankUIPlaySound( TankUIPlaySound.PlayTrigger.OnClick);
		_btnKickUser.AddTankUIPlaySound( TankUIPlaySound.PlayTrigger.OnClick);
		showCurMatchUserInfo();
	}
	private void showCurMatchUserInfo() {
		// Every element is hidden first so each draw starts from the same state and only the parts
		// for this member are switched on.
		_transInvite.gameObject.SetActive( false);
		_tankInfo.gameObject.SetActive( false);
		_spriteTeamLeader.gameObject.SetActive( false );
		_transReadyState.gameObject.SetActive( false );
		_btnKickUser.gameObject.SetActive( false );

		if (TeamUserItem != null )
		{
			_tankInfo.gameObject.SetActive( true );
			_spriteTeamLeader.gameObject.SetActive( TeamUserItem.IsTeamLeader );
			// The match list must contain a leader, since the found entry's UserID is read
			// directly.
			long curLeaderId = GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.MatchUserList.Find( p => ( p.IsTeamLeader ) ).UserID;
			long curLoginPlayerId= GameSystem.Instance.PlayerInfo.PlayerBaseInfo.UID;
			// The kick button appears only when the logged-in player leads the team and this slot
			// holds someone else.
			if(curLeaderId==curLoginPlayerId)
			{
				if( TeamUserItem.UserID==curLoginPlayerId)
				{
					_btnKickUser.gameObject.SetActive( false );
				}
				else
				{
					_btnKickUser.gameObject.SetActive( true );

				}
			}
			else
			{
				_btnKickUser.gameObject.SetActive( false );
			}
			
			_transReadyState.gameObject.SetActive( TeamUserItem.State==UserTeamState.GetReady );
			
			// The leader never shows the ready marker, whatever state is stored.
			if(TeamUserItem.IsTeamLeader)
			{
				_transReadyState.gameObject.SetActive( false );
			}
			
			_lblUserNickName.text = TeamUserItem.UserNickName;

			var tankTemplete = GameSystem.Instance.ResourseManager.BaseData.t_player_tank_templete_List.Find( i => i.id == TeamUserItem.EquippedTankID );
			
			// The icon texture arrives through a callback and is set only on success, so a failed
			// load leaves the previous texture in place.
			GameSystem.Instance.PlayerInfo.LoadTankIconTexture(tankTemplete.id,(isSucceed,tankIconTexture)=>{
				
				if(isSucceed){
					
					_spriteTankIcon.mainTexture=tankIconTexture;
				}},false);
		}
		else
		{
			_transInvite.gameObject.SetActive( true );
		}
	}
	
	/// <summary>
	/// 踢出玩家
	/// </summary>
	private void onBtnKickUser()
	{
		
		Logger.Log("kick:"+(TeamUserItem.UserNickName));
		
		GameSystem.Instance.NetworkProxy.KickTeamUser(TeamUserItem.UserID,GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.CurRoomID);
		
	}
	/// <summary>
	/// 查看玩家信息
	/// </summary>
	/// <param name="go">Go.</param>
	private void onBtnShowUserInfo(GameObject go)
	{
		onBtnShowUserInfo();
	}

	private void onBtnShowUserInfo(){
		if(TeamUserItem!=null){
			Logger.Log("showPlayerInfo:"+(TeamUserItem.UserNickName));
			
			// Replaces any close handler on the info panel with one that does nothing, then asks
			// the server for this member's info.
			GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.OnClose=()=>{


			};
			
			GameSystem.Instance.NetworkProxy.SendShowPlayerInfo(TeamUserItem.UserID);
		}
	}
	
	/// <summary>
	/// 邀请玩家加入
	/// </summary>
	private void onBtnInvitePlayer()
	{
		this.onBtnInviteUser.Execute();
	}
}
