/*
 * Drives the seven-day login reward window: seven day tabs, a showcase of the day-7 reward, and a
 * panel listing the selected day's rewards with a receive button. InitUI caches widgets and binds
 * the seven tab clicks, the receive button and close. UpdateUI then selects the tab for the
 * current award day, marks each tab as received, claimable or hidden, and rebuilds the day-7
 * showcase. DicSevenLoginAward, keyed by day number, must be filled before UpdateUI, and the
 * current day and claim status come from SevenLoginAwardController. Tab indices are zero-based
 * while day numbers start at one.
 */
using UnityEngine;
using System.Collections.Generic;
using Net.Model;

public class UISevenLoginAward : MonoBehaviour
{
	#region 数据
	/// <summary>
	/// Keys are day numbers 1 to 7; UpdateUI reads key 7 and each tab click reads its own day, so a
	/// missing key raises KeyNotFoundException.
	/// </summary>
	public Dictionary<int, List<SevenAwardInfo>> DicSevenLoginAward;	//程序配置的七日登录奖励

	int _selectedTagIndex; //当前选中的按钮

	public int SelectedTagIndex
	{
		get{ return _selectedTagIndex; }
		private set{ _selectedTagIndex = value;}
	}

	/// <summary>
	/// Last day_index seen; lets the getter return the previous day when the controller has no
	/// current award, and 0 before any day has been seen.
	/// </summary>
	int _curSevenAwardDayIndex;
	/// <summary>
	/// Each read queries the controller again, so loops that read it per iteration re-query every
	/// time.
	/// </summary>
	public int CurSevenAwardDayIndex
	{
		get
		{
			t_seven_login_templete curSevenAward = GameSystem.Instance.UIController.LobbyController.MainMenuController.SevenLoginAwardController.GetCurSevenAward();
			if(curSevenAward != null)
			{
				_curSevenAwardDayIndex = curSevenAward.day_index;
			}
			return _curSevenAwardDayIndex;
		}
	}

	#endregion

	#region UIKey

	Transform _transTabButton;
	UILabel _lblSeventhDayAwardNum;
	UILabel _lblSeventhDayAwardDes;
	UILabel _lblReceiveButton;
	UISprite _SeventhDayAwardRes;
	UISprite _seventhDayFrame;
	UIButton _btnReceive;
	UIButton _btnClose;
	UIGrid _gridSeventhDayAward;
	UIGrid _gridCurReceiveAward;
	UILabel _lblCurSelectedDayTitle;

	#endregion

	#region UI事件

	/// <summary>
	/// Must run before UpdateUI or any click, since every other method uses the widgets cached
	/// here.
	/// </summary>
	public virtual void InitUI()
	{
		_transTabButton = transform.Find("Window/transDayContainer");
		_lblSeventhDayAwardNum = transform.Find("Window/SeventhAwardContainer/BG/ChipContainerIcon/Label").GetComponent<UILabel>();
		_lblSeventhDayAwardDes = transform.Find("Window/SeventhAwardContainer/BG/ChipDes").GetComponent<UILabel>();
		_SeventhDayAwardRes = transform.Find("Window/SeventhAwardContainer/BG/ChipContainerIcon").GetComponent<UISprite>();
		_seventhDayFrame = _SeventhDayAwardRes.transform.Find("Bg").GetComponent<UISprite>();
		_gridSeventhDayAward = transform.Find("Window/SeventhAwardContainer/BG/Grid").GetComponent<UIGrid>();
		_btnReceive = transform.Find("Window/CurReceivedAward/Sprite/BtnReceive").GetComponent<UIButton>();
		_lblReceiveButton = _btnReceive.transform.Find("LblReceive").GetComponent<UILabel>();
		_btnClose = transform.Find("Window/BtnClose").GetComponent<UIButton>();
		_gridCurReceiveAward = transform.Find("Window/CurReceivedAward/Grid").GetComponent<UIGrid>();
		_lblCurSelectedDayTitle = transform.Find("Window/CurReceivedAward/Label").GetComponent<UILabel>();

		#region 点击事件

		Transform day1 = _transTabButton.Find("transDay1/BG");
		// Each tab maps to a fixed zero-based index: tab transDayN selects index N-1.
		UIEventListener.Get(day1.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(0);
		};
		Transform day2 = _transTabButton.Find("transDay2/BG");
		UIEventListener.Get(day2.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(1);
		};
		Transform day3 = _transTabButton.Find("transDay3/BG");
		UIEventListener.Get(day3.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(2);
		};
		Transform day4 = _transTabButton.Find("transDay4/BG");
		UIEventListener.Get(day4.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(3);
		};
		Transform day5 = _transTabButton.Find("transDay5/BG");
		UIEventListener.Get(day5.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(4);
		};
		Transform day6 = _transTabButton.Find("transDay6/BG");
		UIEventListener.Get(day6.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(5);
		};
		Transform day7 = _transTabButton.Find("transDay7/BG");
		UIEventListener.Get(day7.gameObject).onClick = delegate(GameObject go)
		{
			onTabButtonClick(6);
		};

		//领取奖励
		EventDelegate.Add(_btnReceive.onClick, delegate()
		{
			// Shows the loading indicator before sending the claim request for the controller's
			// current award id; nothing in this handler refreshes the window afterwards.
			GameSystem.Instance.UIController.LobbyController.MainMenuController.SevenLoginAwardController.WaitLoadingTask.BeginLoading(true);
			GameSystem.Instance.NetworkProxy.GetSevenLoginAward(GameSystem.Instance.UIController.LobbyController.MainMenuController.SevenLoginAwardController.GetCurSevenAward().id);
		});

		//关闭
		EventDelegate.Add(_btnClose.onClick, delegate()
		{
			GameSystem.Instance.UIController.LobbyController.MainMenuController.GoBack();
		});
		#endregion
	}

	public void UpdateUI()
	{
		// Converts the one-based day to a tab index: day 3 selects tab 2, which also rebuilds that
		// day's reward list and button state.
		onTabButtonClick(CurSevenAwardDayIndex - 1);

		updateTabButtonReceiveState();
		updateSeventhDayAward();
	}

	void updateTabButtonReceiveState()
	{
		for(int i = 0; i < _transTabButton.childCount; i++)
		{
			// Declared inside the loop so the callback below, whenever it runs, updates this tab's
			// sprite rather than the last one. With current day 3, tabs 0 and 1 show HasReceived,
			// tab 2 asks the controller, and tabs 3 to 6 hide the mark.
			UISprite spriteReveiveState = _transTabButton.GetChild(i).transform.Find("ReceiveState").GetComponent<UISprite>();
			spriteReveiveState.gameObject.SetActive(true);
			if(i == CurSevenAwardDayIndex - 1)
			{
				GameSystem.Instance.UIController.LobbyController.MainMenuController.SevenLoginAwardController.CheckPlayerReceiveCurAward(delegate(bool hasReceived)
				{
					spriteReveiveState.spriteName = hasReceived ? "HasReceived" : "EnableReceive";
				});
			}
			else if(i < (CurSevenAwardDayIndex - 1))
			{
				spriteReveiveState.spriteName = "HasReceived";
			}
			else
			{
				spriteReveiveState.gameObject.SetActive(false);
			}
		}
	}

	void updateTabhighlightState()
	{
		for(int i = 0; i < _transTabButton.childCount; i++)
		{
			UISprite spriteBG = _transTabButton.GetChild(i).transform.Find("BG").GetComponent<UISprite>();
			UISprite spriteIndex = _transTabButton.GetChild(i).transform.Find("spriteIndex").GetComponent<UISprite>();
			if(spriteBG != null)
			{
				// The selected tab gets the first background and a Selected index sprite, e.g.
				// index 2 gives "Day3Selected"; every other tab gets the second background and
				// "Day{i+1}".
				if(i == SelectedTagIndex)
				{
					spriteBG.spriteName = "SevenAwardDayBG1";
					spriteIndex.spriteName = string.Format("Day{0}Selected", SelectedTagIndex + 1);	//选中状态的图片
				}
				else
				{
					spriteBG.spriteName = "SevenAwardDayBG2";
					spriteIndex.spriteName = string.Format("Day{0}", i+1);
				}
			}
		}
	}
	
	void updateSeventhDayAward()
	{
		List<SevenAwardInfo> lstSeventhDayAward = DicSevenLoginAward[7];
		// Only the first chip entry fills the large showcase; its frame sprite comes from the chip
		// template's color via GetNameByPingji and stays unchanged if no template matches.
		SevenAwardInfo chipAward = lstSeventhDayAward.Find(p => p.AwardType == AwardType.Chip);
		if(chipAward != null)
		{
			_lblSeventhDayAwardNum.text = chipAward.AwardNum.ToString();
			_lblSeventhDayAwardDes.text = chipAward.AwardName;
			_SeventhDayAwardRes.spriteName = chipAward.AwardRes;
			t_chip_templete chipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p=>p.id == chipAward.AwardID);
			if(chipTemplete != null)
			{
				_seventhDayFrame.spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)chipTemplete.color);
			}
		}
		
		// Cleared first so repeated UpdateUI calls don't stack duplicate icons.
		_gridSeventhDayAward.ClearChilddren();
		
		List<SevenAwardInfo> lstOtherAward = lstSeventhDayAward.FindAll(p => p.AwardType != AwardType.Chip);
		UnityEngine.Object objOtherAwardTemplete = Extensions.GetGameParam(this, "spritePropsIcon");
		for(int i = 0; i < lstOtherAward.Count; i++)
		{
			SevenAwardInfo otherAwardInfo = lstOtherAward[i];
			GameObject awardItem = Instantiate(objOtherAwardTemplete) as GameObject;
			// Local position, rotation and scale are reset after parenting so each icon sits at
			// the grid origin with unit scale before BeginReposition lays the grid out.
			awardItem.transform.parent = _gridSeventhDayAward.transform;
			awardItem.transform.localPosition = Vector3.zero;
			awardItem.transform.localRotation = Quaternion.identity;
			awardItem.transform.localScale = Vector3.one;
			awardItem.transform.Find("Label").GetComponent<UILabel>().text = otherAwardInfo.AwardNum.ToString();
			awardItem.GetComponent<UISprite>().spriteName = otherAwardInfo.AwardRes;
		}
		_gridSeventhDayAward.BeginReposition();
	}

	/// <summary>
	/// dayIndex is one-based; rebuilds the lower panel with one instance per award, picking the
	/// chip prefab or the props prefab by AwardType.
	/// </summary>
	void updateAwardInfoOnTabClick(int dayIndex)
	{
		_lblCurSelectedDayTitle.text = string.Format("第{0}天  礼包内容", dayIndex);
		_gridCurReceiveAward.ClearChilddren();
		List<SevenAwardInfo> lstDayAward = DicSevenLoginAward[dayIndex];
		UnityEngine.Object objChipTemplete = Extensions.GetGameParam(this, "chipContainerIcon");
		UnityEngine.Object objOtherAwardTemplete = Extensions.GetGameParam(this, "spritePropsIcon");
		for(int i = 0; i < lstDayAward.Count; i++)
		{
			SevenAwardInfo awardItem = lstDayAward[i];
			UnityEngine.Object objAwardTemplete = awardItem.AwardType == AwardType.Chip ? objChipTemplete : objOtherAwardTemplete;
			
			GameObject otherAwardItem = Instantiate(objAwardTemplete) as GameObject;
			otherAwardItem.transform.parent = _gridCurReceiveAward.transform;
			otherAwardItem.transform.localPosition = Vector3.zero;
			otherAwardItem.transform.localRotation = Quaternion.identity;
			otherAwardItem.transform.localScale = Vector3.one;
			// Chip items use the transChipAward subtree: count, background from AwardRes, and a
			// quality effect that plays only when ChipCoreBuyController.isShowEffect approves the
			// chip id.
			if(awardItem.AwardType == AwardType.Chip)
			{
				otherAwardItem.transform.Find("transChipAward").gameObject.SetActive(true);
				otherAwardItem.transform.Find("transChipAward/Label").GetComponent<UILabel>().text = awardItem.AwardNum.ToString();
				otherAwardItem.transform.Find("transChipAward/Bg").GetComponent<UISprite>().spriteName = awardItem.AwardRes;
				bool isShowEffect = GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.isShowEffect(awardItem.AwardID);
				EffectController pinzhi = otherAwardItem.transform.Find("transChipAward/pinzhi").GetComponent<EffectController>();
				if(isShowEffect )
				{
					pinzhi.gameObject.SetActive(true);
					pinzhi.IsPlayOnStart = true;
					pinzhi.Play();
				}
				else
				{
					pinzhi.gameObject.SetActive(false);
				}
			}
			else
			{
				otherAwardItem.transform.Find("Label").GetComponent<UILabel>().text = awardItem.AwardNum.ToString();
				otherAwardItem.GetComponent<UISprite>().spriteName = awardItem.AwardRes;
			}
			
			if(awardItem.AwardType == AwardType.Chip)
			{
				t_chip_templete chipTemplete = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p=>p.id == awardItem.AwardID);
				if(chipTemplete != null) 
				{
					// The border sprite is chosen by chip color, the same mapping as the day-7
					// showcase frame.
					otherAwardItem.transform.Find("transChipAward/BianKuang").GetComponent<UISprite>().spriteName = GameSystem.Instance.PlayerInfo.PlayerchipInfo.GetNameByPingji((Pingji)chipTemplete.color);
				}
			}
		}
		_gridCurReceiveAward.BeginReposition();
	}

	void updateReceiveButtonState()
	{
		// Compares the one-based selected day with the current day. With current day 3, days 1 and
		// 2 are disabled as received, day 3 depends on the controller's check, and days 4 to 7 are
		// disabled with the not-yet label.
		if((SelectedTagIndex+1) < CurSevenAwardDayIndex)
		{
			_btnReceive.isEnabled = false;
			_lblReceiveButton.text = "已领取";
		}
		else if((SelectedTagIndex+1) == CurSevenAwardDayIndex)
		{

			GameSystem.Instance.UIController.LobbyController.MainMenuController.SevenLoginAwardController.CheckPlayerReceiveCurAward(delegate(bool hasReceived)
			                                                                                                                       	{
				if(hasReceived)
				{
					_btnReceive.isEnabled = false;
					_lblReceiveButton.text = "已领取";
				}
				else
				{
					_btnReceive.isEnabled = true;
					_lblReceiveButton.text = "领取";
				}
			});
		}
		else
		{
			_btnReceive.isEnabled = false;
			_lblReceiveButton.text = "未领取";
		}
	}


	#endregion


	#region 逻辑

	void onTabButtonClick(int index)
	{
		// Set before the updates because all three read SelectedTagIndex.
		_selectedTagIndex = index;
		
		updateTabhighlightState();
		updateAwardInfoOnTabClick(_selectedTagIndex + 1);
		updateReceiveButtonState();
	}
	#endregion
}
