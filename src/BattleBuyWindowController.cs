/*
 * Offers the player more uses of a tank skill during battle, paid in diamonds, or buys them
 * straight away when the player has opted out of the prompt for the day. Init must run first: it
 * caches the child widgets by path, wires the close button and parses the skill_price parameter.
 * Show uses CheckIsShowBattleBuyWindow to compare the server date with the reminder date that
 * SaveUserChoiceInUserSetting stored, and picks either the dialog or a direct purchase. Both paths
 * price the purchase with getBuySkillPrice from the skill template and the level's current
 * BuyCount. A purchase goes through beginBuySkillCount, which sends the request and hides the
 * window.
 */
using System;
using System.Linq;
using Net.Model;
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 在战斗中弹出购买技能的对话框，玩家确认是否进行快速购买
/// </summary>
public class BattleBuyWindowController : MonoBehaviour
{
	/// <summary>
	/// 关闭按钮
	/// </summary>
	private UIButton _btnClose;

	/// <summary>
	/// 购买按钮
	/// </summary>
	private UIButton _btnBuy;

	/// <summary>
	/// 购买所需要钻石数量
	/// </summary>
	private UILabel _lblDiamond;

	/// <summary>
	/// 购买技能图标
	/// </summary>
	private UISprite _spriteSkillIcon;

	/// <summary>
	/// 购买技能名称
	/// </summary>
	private UILabel _lblSkillName;

	/// <summary>
	/// 购买技能描述
	/// </summary>
	private UILabel _lblSkillDes;
	
	/// <summary>
	/// 购买后可以增加技能的数量
	/// </summary>
	private UILabel _lblBuyCount;

	/// <summary>
	/// 钻石不足提示
	/// </summary>
	private UILabel _lblDiamonNotEnough;

	/// <summary>
	/// 确认购买按钮
	/// </summary>
	private UISprite _spBtnBuyFg;

	/// <summary>
	/// 今日提醒相关态势
	/// </summary>
	private Transform _buyTips;

	/// <summary>
	/// Day-ignore checkbox; its state at the moment of a confirmed purchase decides which reminder
	/// date SaveUserChoiceInUserSetting stores.
	/// </summary>
	private UIToggle _buyTipsToggle;

	/// <summary>
	/// 购买次数花费
	/// </summary>
	private Dictionary<int, int> _skillPriceDict;

	/// <summary>
	/// 是否自动购买技能
	/// </summary>
	private bool isAutoBuySkill = false;

	/// <summary>
	/// Every widget is found by its path under this object, so a renamed child leaves the lookup
	/// null and the following GetComponent call throws; this must run before Show or Close.
	/// </summary>
	public void Init()
	{
		_btnClose = transform.FindChild("Window/BtnClose").GetComponent<UIButton>();

		_btnBuy = transform.FindChild("Window/BtnBuy").GetComponent<UIButton>();

		_lblDiamond = transform.FindChild("Window/BtnBuy/LabelMoney").GetComponent<UILabel>();

		_spriteSkillIcon = transform.FindChild("Window/SpriteIcon").GetComponent<UISprite>();

		_lblSkillName = transform.FindChild("Window/SpriteIcon/LabelName").GetComponent<UILabel>();

		_lblSkillDes = transform.FindChild("Window/LabelDes").GetComponent<UILabel>();

		_lblDiamonNotEnough = transform.Find("Window/BtnBuy/LabelNotEnough").GetComponent<UILabel>();

		_spBtnBuyFg = transform.Find("Window/BtnBuy/Fg").GetComponent<UISprite>();

		_lblBuyCount = transform.Find("Window/SpriteIcon/LblNum").GetComponent<UILabel>();

		_buyTips = transform.Find("Window/BuyTips");

		_buyTipsToggle = _buyTips.Find("tgTodayIgnore/Toggle").GetComponent<UIToggle>();

		// Starts checked, so a purchase made without touching it skips the dialog until the next
		// server day.
		_buyTipsToggle.value = true;

		_lblDiamonNotEnough.text = "label_Diamond_NotEnough".Translate();

		_lblDiamonNotEnough.gameObject.SetActive(false);

		EventDelegate.Set(_btnClose.onClick, Close);

		_skillPriceDict = new Dictionary<int, int>();

		//初始化技能的价格数据
		string priceStr = GameSystem.Instance.ResourseManager.GetGameParamStringValue("skill_price");

		// The parameter is a '|'-separated list of 'count,price' pairs; for example "1,10|2,20"
		// yields {1:10, 2:20}, and a repeated count makes Add throw.
		string[] priceStrList = priceStr.Split('|');

		for (int i = 0; i < priceStrList.Length; i++)
		{
			string[] priceInfoStr = priceStrList[i].Split(',');

			_skillPriceDict.Add(int.Parse(priceInfoStr[0]), int.Parse(priceInfoStr[1]));
		}
	}

	/// <summary>
	/// 显示确认购买技能弹出框
	/// </summary>
	/// <param name="skillTemplate"></param>
	public void Show(t_tank_skill_templete skillTemplate)
	{
		//根据配置判断该时候需要显示今日提醒
		if (CheckIsShowBattleBuyWindow())
		{
			gameObject.SetActive(true);

			updateDialogValue(skillTemplate);
		}
		else
		{
			//如果当前技能的购买价格（为了确定是否足够）
			var capacityPrice = getBuySkillPrice(skillTemplate.id, GameSystem.Instance.CurGameLevelInfo.BuyCount);
			//如果钻石够
			if (GameSystem.Instance.PlayerInfo.Diamond >= capacityPrice)
			{
				//且技能自动使用
				GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.UITankSkillController.isAutoUseSkill = true;
				_lblDiamond.text = capacityPrice.ToString();
				//直接购买
				beginBuySkillCount(skillTemplate);
			}
			else
			{
				// With too few diamonds nothing is bought and the window's active state is left as
				// it was; only the buy button is greyed and blocked, down to its 2D collider.
				_lblDiamonNotEnough.gameObject.SetActive(true);

				_lblDiamond.gameObject.SetActive(false);

				_spBtnBuyFg.color = Color.grey;

				_btnBuy.isEnabled = false;

				_btnBuy.transform.GetComponent<BoxCollider2D>().enabled = false;
			}
		}
	}

	/// <summary>
	/// 关闭购买技能弹出框
	/// </summary>
	public void Close()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 更新显示对话框中的内容
	/// </summary>
	/// <param name="skillTemplate"></param>
	private void updateDialogValue(t_tank_skill_templete skillTemplate)
	{
		_spriteSkillIcon.spriteName =
				GameSystem.Instance.ResourseManager.BaseData.t_resource_skill_templete_List.Find(
					p => p.id == skillTemplate.skill_res).button_icon;

		_lblBuyCount.text = GameSystem.Instance.ResourseManager.GetGameParamStringValue("bug_skill_bag_num");

		_lblSkillName.text = GameSystem.Instance.ResourseManager.GetGameWordValue(skillTemplate.name);

		string skillDes = skillTemplate.skill_battle_discription.Translate();

		string text = GameSystem.Instance.CommonService.getRightDescriptionText(skillDes, skillTemplate);

		_lblSkillDes.text = text;

		// Restores the affordable look first because the same window is reused and an earlier call
		// may have greyed the button.
		_lblDiamonNotEnough.gameObject.SetActive(false);

		_lblDiamond.gameObject.SetActive(true);

		_spBtnBuyFg.color = Color.white;

		_btnBuy.isEnabled = true;

		var curPrice = getBuySkillPrice(skillTemplate.id, GameSystem.Instance.CurGameLevelInfo.BuyCount);

		if (GameSystem.Instance.PlayerInfo.Diamond >= curPrice)
		{
			_lblDiamond.text = curPrice.ToString();

			// Set replaces the previous handler, so the button buys the skill shown most recently;
			// the toggle choice is saved only on this confirmed purchase.
			EventDelegate.Set(_btnBuy.onClick, () =>
			{
				beginBuySkillCount(skillTemplate);

				//将玩家的选择保存到内存与本地
				SaveUserChoiceInUserSetting();
			});
		}
		else
		{
			_lblDiamonNotEnough.gameObject.SetActive(true);

			_lblDiamond.gameObject.SetActive(false);

			_spBtnBuyFg.color = Color.grey;

			_btnBuy.isEnabled = false;
		}
	}

	/// <summary>
	/// 根据购买次数返回购买价格
	/// </summary>
	/// <param name="skillID">技能的模板ID</param>
	/// <param name="buyCount">购买的次数</param>
	/// <returns></returns>
	private int getBuySkillPrice(int skillID, int buyCount)
	{
		// skill_battle_price uses the same 'count,price' pairs; for example "0,10|1,20|2,40" with
		// buyCount 1 returns 20.
		List<SkillBuyInfo> list = new List<SkillBuyInfo>();

		var skillTemplate = GameSystem.Instance.ResourseManager.BaseData.t_tank_skill_templete_List.Find(p => p.id == skillID);

		if (skillTemplate != null)
		{
			string[] priceData = skillTemplate.skill_battle_price.Split('|');

			for (int i = 0; i < priceData.Length; i++)
			{
				string[] tempData = priceData[i].Split(',');

				SkillBuyInfo data = new SkillBuyInfo();

				data.buyCount = int.Parse(tempData[0]);

				data.buyPrice = int.Parse(tempData[1]);

				list.Add(data);
			}
		}

		//查看是否存在这个次数的购买价格
		SkillBuyInfo info = list.Find(p => p.buyCount == buyCount);

		// A count with no exact pair falls back to the first entry after ordering the list by its
		// buyPrice comparison.
		if (info != null)
		{
			//存在就直接返回
			return info.buyPrice;
		}
		else
		{
			//按价格排序
			list = list.OrderByCustom((x, y) => { return x.buyPrice.CompareTo(y.buyPrice); }).ToList();

			SkillBuyInfo lastInfo = list.First();

			return lastInfo.buyPrice;
		}
	}


	/// <summary>
	/// 开始购买技能
	/// </summary>
	/// <param name="skillTemplate"></param>
	private void beginBuySkillCount(t_tank_skill_templete skillTemplate)
	{
		// Only sends the request; the window hides at once without waiting for the server's reply.
		GameSystem.Instance.NetworkProxy.BuySkillCount(skillTemplate.id);

		gameObject.SetActive(false);
	}

	//将玩家的选择保存到内存与本地
	private void SaveUserChoiceInUserSetting()
	{
		//在游戏运行中的当前那时候玩家点击了按钮，就把购买的道具记录到中，今日提示
		var now = GameSystem.Instance.SyncTimeManager.ServerTimeNow.AddDays(1);
		// Truncates tomorrow's server time to midnight; a purchase at 15:00 on the 10th stores the
		// 11th at 00:00.
		var noticeTime = new DateTime(now.Year, now.Month, now.Day);
		if (_buyTipsToggle.value)
		{
			GameSystem.Instance.UserSettingManager.SaveUserAutoBuySkillTime(noticeTime);
		}
		else
		{
			// An unchecked box stores a date that every current date has passed, so the dialog
			// keeps appearing.
			noticeTime = new DateTime(1970, 1, 1);
			GameSystem.Instance.UserSettingManager.SaveUserAutoBuySkillTime(noticeTime);
		}

		Logger.Log(noticeTime.ToShortDateString());
	}

	private bool CheckIsShowBattleBuyWindow()
	{
		//取记录的时间中的日期
		var noticeDate = GameSystem.Instance.UserSettingManager.UserSettingInfo.BuySkillInBattleNoticeTime;
		// Drops the time of day so the check compares calendar dates: with the 11th stored, the
		// 10th returns false and buys directly, and from the 11th on the dialog shows again.
		var now = new DateTime(GameSystem.Instance.SyncTimeManager.ServerTimeNow.Year,
				GameSystem.Instance.SyncTimeManager.ServerTimeNow.Month,
				GameSystem.Instance.SyncTimeManager.ServerTimeNow.Day);
		//如果现在比记录的时间大
		if (now >= noticeDate)
		{
			//就显示用户选择框
			return true;
		}
		else
		{
			return false;
		}
	}
}

/// <summary>
/// One 'count,price' pair from skill_battle_price: the price charged when the level's BuyCount
/// equals buyCount.
/// </summary>
public class SkillBuyInfo
{
	public int buyCount;
	public int buyPrice;
}
