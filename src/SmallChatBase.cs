/*
 * Shared state and helpers for the small chat previews. Subclasses fill _listChatItemInfo with the
 * row components they build and set _lastUpdateTime on each rebuild, and their Update reads both
 * to decide when to trim old lines. The helpers empty a table, size its background by row count
 * and open the full chat window on a given channel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmallChatBase : MonoBehaviour
{
	protected const int _showChatMaxCount = 3;

	protected const int _noNewMessageShowChatCount = 2;

	protected const int _noNewMessageShowChatCountTime = 10;

	protected DateTime _lastUpdateTime;

	public SmallChatWindowType SmallChatWinowType = SmallChatWindowType.StartMenu;

	/// <summary>
	/// The row components of the last rebuild. Subclasses clear this before rebuilding, so its
	/// Count matches the rows on screen.
	/// </summary>
	protected List<SmallChatItemInfo> _listChatItemInfo = new List<SmallChatItemInfo>();

	protected GameObject instantiateObj(UnityEngine.Object iniObj)
	{
		GameObject gameObject = UnityEngine.Object.Instantiate(iniObj) as GameObject;
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
		return gameObject;
	}

	protected void clearTbContent(UITable tb)
	{
		foreach (Transform item in tb.transform)
		{
			// Unity defers Destroy to the end of the frame, so the old rows are still children
			// while new ones are added in the same rebuild.
			UnityEngine.Object.Destroy(item.gameObject);
		}
	}

	protected void setContentBgHeight(UISprite bgSprite)
	{
		// The height is 30 per row for one to three rows. Any other count, including zero or four,
		// gives 0.
		int height = 0;
		if (_listChatItemInfo.Count == 1)
		{
			height = 30;
		}
		else if (_listChatItemInfo.Count == 2)
		{
			height = 60;
		}
		else if (_listChatItemInfo.Count == 3)
		{
			height = 90;
		}
		bgSprite.height = height;
	}

	protected void goToChatWindow(ChatChannelType type)
	{
		// The channel is set before NavigateTo so the window opens on it.
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.CurrentChatChannel = type;
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChatWindow.NavigateTo();
	}
}
