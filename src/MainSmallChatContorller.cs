/*
 * A compact world-chat preview on the main menu. It lists messages from the shared small-window
 * queue and opens the full chat window on the World channel when clicked. MainSmallChat rebuilds
 * the rows at most once per second. A call within that second only sets _isNeedd, and Update runs
 * the rebuild once the second has passed. Update also trims old lines when more than two rows have
 * sat unchanged too long. After each rebuild that Update starts, a coroutine repositions the table
 * and then puts every row's Right child back at a fixed offset.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MainSmallChatContorller : SmallChatBase
{
	private UIButton _tgChatIcon;

	private Transform _chatContent;

	private UITable _chatContentTable;

	private UISprite _chatContentBg;

	public UISprite SpTip;

	/// <summary>
	/// Set when a rebuild was requested within a second of the last one, so that Update performs it
	/// later.
	/// </summary>
	private bool _isNeedd;

	private DateTime _refershTime = DateTime.MinValue;

	public void Init()
	{
		_tgChatIcon = base.transform.Find("Chat").GetComponent<UIButton>();
		_chatContent = base.transform.Find("Content");
		_chatContentTable = _chatContent.Find("Table").GetComponent<UITable>();
		_chatContentBg = _chatContent.Find("Bg").GetComponent<UISprite>();
		SpTip = base.transform.Find("Chat/SpTip").GetComponent<UISprite>();
		_tgChatIcon.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_chatContent.gameObject.SetActive(false);
		EventDelegate.Set(_tgChatIcon.onClick, goToChatWindowByTg);
		UIEventListener.Get(_chatContentBg.gameObject).onClick = goToChatWindowByGo;
	}

	private void goToChatWindowByGo(GameObject go)
	{
		goToChatWindowByTg();
	}

	private void goToChatWindowByTg()
	{
		// Clears this preview's callback in the chat info, then opens the full window on the World
		// channel.
		GameSystem.Instance.PlayerInfo.PlayerChatInfo.MainSmallChatCallBack = null;
		goToChatWindow(ChatChannelType.World);
	}

	private void Update()
	{
		if (_isNeedd && (DateTime.Now - _refershTime).TotalSeconds > 1.0)
		{
			_isNeedd = false;
			MainSmallChat();
			StartCoroutine(ReposionTable());
		}
		// This uses the Seconds component of the server-time gap, not its total. When it exceeds
		// 10 with three or more rows, the loop runs Count minus 2 times and removes entries from
		// the front of the queue while more than two remain. For example, 3 rows and 3 queued
		// messages lead to one dequeue, leaving 2.
		if (_listChatItemInfo.Count > 2 && (GameSystem.Instance.SyncTimeManager.ServerTimeNow - _lastUpdateTime).Seconds > 10)
		{
			for (int i = 2; i < _listChatItemInfo.Count; i++)
			{
				if (GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Count > 2)
				{
					GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.Dequeue();
				}
			}
			// The queue is trimmed even when hidden, but the rows are rebuilt only while this
			// object and the content panel are active.
			if (base.gameObject.IsActive() && _chatContent.gameObject.IsActive())
			{
				MainSmallChat();
				StartCoroutine(ReposionTable());
			}
		}
	}

	public void MainSmallChat()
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
		// A snapshot of the queue. num runs from Count-1 down to 0 and reads array[Count-num-1],
		// so the front (oldest) message is built first and gets the highest name. With three
		// messages, the names are "2", "1", "0". The table's alphabetic sorting then orders rows
		// by these names.
		ChatModel[] array = GameSystem.Instance.PlayerInfo.PlayerChatInfo.ChatSmallWindowQueue.ToArray();
		UnityEngine.Object item = base.transform.Find("Chat").GetGameParam("SmallChatItem");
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
		// Restarts the idle timer that Update checks before trimming.
		_lastUpdateTime = GameSystem.Instance.SyncTimeManager.ServerTimeNow;
		setContentBgHeight(_chatContentBg);
		_chatContentTable.BeginReposition();
	}

	public void ActiveTbContent(bool b)
	{
		_chatContent.gameObject.SetActive(b);
	}

	public void SetNewTipVisible(bool b)
	{
		SpTip.gameObject.SetActive(b);
	}

	public void RepositionTable()
	{
		_chatContentTable.BeginReposition();
		StartCoroutine(setRightPosition());
	}

	private IEnumerator setRightPosition()
	{
		// Waits one fixed-update step before moving each row's Right child. Every row needs a
		// child named Right, or Find returns null and the assignment throws.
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
