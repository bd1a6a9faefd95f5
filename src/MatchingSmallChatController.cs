/*
 * A team-chat preview shown during team matching. It mirrors the main-menu preview, but clicks
 * open the full chat window on the Team channel, and the row prefab comes from this transform's
 * own game parameter. Init also stamps the team-matching controller's match time with the current
 * server time. TeamSmallChat rebuilds the rows from the shared small-window queue at most once per
 * second and defers a rebuild asked for too soon through _isNeedd. Update runs the deferred
 * rebuild and trims the queue down to two entries once three or more rows have sat unchanged past
 * the ten-second check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MatchingSmallChatController : SmallChatBase
{
	private UIButton _tgChatIcon;

	private Transform _chatContent;

	private UITable _chatContentTable;

	private UISprite _chatContentBg;

	/// <summary>
	/// True while a rebuild is pending because the last one ran less than a second ago.
	/// </summary>
	private bool _isNeedd;

	private DateTime _refershTime = DateTime.MinValue;

	public void Init()
	{
		_tgChatIcon = base.transform.Find("ChatIcon").GetComponent<UIButton>();
		_chatContent = base.transform.Find("Content");
		_chatContentTable = _chatContent.Find("Table").GetComponent<UITable>();
		_chatContentBg = _chatContent.Find("Bg").GetComponent<UISprite>();
		_chatContent.gameObject.SetActive(false);
		// Each call to Init resets this match time to the current server time.
		GameSystem.Instance.UIController.LobbyController.MainMenuController.TeamMatchingController._matchTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
		_tgChatIcon.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		EventDelegate.Set(_tgChatIcon.onClick, goToChatWindowByTg);
		UIEventListener.Get(_chatContentBg.gameObject).onClick = goToChatWindowByGo;
	}

	private void goToChatWindowByGo(GameObject go)
	{
		goToChatWindowByTg();
	}

	private void goToChatWindowByTg()
	{
		// Clears the team preview's callback in the chat info before the Team channel opens.
		GameSystem.Instance.PlayerInfo.PlayerChatInfo.TeamSmallChatCallBack = null;
		goToChatWindow(ChatChannelType.Team);
	}

	private void Update()
	{
		if (_isNeedd && (DateTime.Now - _refershTime).TotalSeconds > 1.0)
		{
			_isNeedd = false;
			TeamSmallChat();
			StartCoroutine(ReposionTable());
		}
		// The check uses the Seconds component of the gap. The loop runs once per row beyond two
		// and dequeues from the front only while the queue holds more than two messages.
		if (_listChatItemInfo.Count > 2 && (GameSystem.Instance.SyncTimeManager.ServerTimeNow - _lastUpdateTime).Seconds > 10)
		{
			for (int i = 2; i < _listChatItemInfo.Count; i++)
			{
				if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count > 2)
				{
					GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Dequeue();
				}
			}
			// The rows are rebuilt only when the preview and its content panel are both active,
			// but the trimming above happens regardless.
			if (base.gameObject.IsActive() && _chatContent.gameObject.IsActive())
			{
				TeamSmallChat();
				StartCoroutine(ReposionTable());
			}
		}
	}

	public void TeamSmallChat()
	{
		if ((DateTime.Now - _refershTime).TotalSeconds <= 1.0)
		{
			_isNeedd = true;
			return;
		}
		_refershTime = DateTime.Now;
		clearTbContent(_chatContentTable);
		_listChatItemInfo.Clear();
		_chatContentTable.sorting = UITable.Sorting.Alphabetic;
		_chatContentTable.direction = UITable.Direction.Up;
		// Reading array[Count-num-1] while num counts down builds the oldest message first and
		// names it with the highest number, such as "2" of three. Alphabetic sorting then uses
		// these names for row order.
		ChatModel[] array = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.ToArray();
		UnityEngine.Object item = base.transform.GetGameParam("SmallChatItem");
		for (int num = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count - 1; num >= 0; num--)
		{
			ChatModel model = array[GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count - num - 1];
			GameObject gameObject = UnityEngine.Object.Instantiate(item) as GameObject;
			gameObject.transform.parent = _chatContentTable.transform;
			gameObject.name = num.ToString();
			gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			gameObject.transform.localRotation = Quaternion.identity;
			gameObject.transform.localPosition = Vector3.zero;
			SmallChatItemInfo sci = gameObject.AddComponent<SmallChatItemInfo>();
			sci.Model = model;
			sci.InitData();
			_listChatItemInfo.Add(sci);
		}
		// Start of the idle period that Update measures before trimming.
		_lastUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
		setContentBgHeight(_chatContentBg);
		_chatContentTable.BeginReposition();
	}

	public void ActiveTbContent(bool b)
	{
		_chatContent.gameObject.SetActive(b);
	}

	public void RepositionTable()
	{
		_chatContentTable.BeginReposition();
		StartCoroutine(setRightPosition());
	}

	private IEnumerator setRightPosition()
	{
		// Waits one fixed-update step after the reposition starts, then moves each row's Right
		// child. This throws if a row lacks one.
		yield return new WaitForFixedUpdate();
		foreach (Transform tran in _chatContentTable.transform)
		{
			tran.Find("Right").localPosition = new Vector3(485f, -11f, 0f);
		}
	}

	private IEnumerator ReposionTable()
	{
		yield return new WaitForSeconds(0.02f);
		RepositionTable();
		yield return new WaitForFixedUpdate();
	}
}
