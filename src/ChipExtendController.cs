/*
 * A purchase dialog for enlarging the chip store. The player picks a number of expansion steps,
 * and each step adds a fixed number of slots at a fixed diamond price. Start finds the buttons and
 * labels by fixed child paths, wires the four click handlers and calls init, which reads the
 * per-step slot count and price from game parameters. ExtendCount is the state everything shares:
 * add and reduce change it, Reflush shows the slots and price as multiples of it, and Extend sends
 * it to the server, then hides the dialog.
 */
using UnityEngine;

public class ChipExtendController : MonoBehaviour
{
	/// <summary>
	/// Number of expansion steps chosen. It starts at 1, and ReduceExtend never takes it below 1,
	/// but Extend can set it to 0.
	/// </summary>
	private int ExtendCount = 1;

	private UIButton _btnAdd;

	private UIButton _btnReduce;

	private UIButton _btncancel;

	private UIButton _btnExtend;

	private UILabel _labelGridCount;

	private UILabel _DiamondNum;

	private int gridcount;

	private int diamond;

	private PlayerChipInfo chipInfo;

	private void Start()
	{
		_btnAdd = base.transform.Find("Window/transInfo/BtnAdd").GetComponent<UIButton>();
		_btnReduce = base.transform.Find("Window/transInfo/BtnReduce").GetComponent<UIButton>();
		_labelGridCount = base.transform.Find("Window/transInfo/Bg/Label").GetComponent<UILabel>();
		_DiamondNum = base.transform.Find("Window/GameObject/DiamondNum").GetComponent<UILabel>();
		_btncancel = base.transform.Find("Window/BtnCancel").GetComponent<UIButton>();
		_btnExtend = base.transform.Find("Window/BtnOK").GetComponent<UIButton>();
		EventDelegate.Set(_btnAdd.onClick, AddChipExtend);
		EventDelegate.Set(_btnReduce.onClick, ReduceExtend);
		EventDelegate.Set(_btncancel.onClick, Cancel);
		EventDelegate.Set(_btnExtend.onClick, Extend);
		_btnAdd.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_btnReduce.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_btncancel.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_btnExtend.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		init();
	}

	public void init()
	{
		// Slots added by one step. Each label shows this value, or the price below, multiplied by
		// ExtendCount.
		gridcount = GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_store_add");
		diamond = GameSystem.Instance.ResourseManager.GetGameParamIntValue("chip_store_add_diamond");
		chipInfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo;
		_labelGridCount.text = (gridcount * ExtendCount).ToString();
		_DiamondNum.text = (diamond * ExtendCount).ToString();
	}

	public void AddChipExtend()
	{
		// The count goes up only while the store size after the current steps stays under the
		// limit. For example, with gridcount 5, ChipStoreMax 40 and a limit of 60, counts 1, 2 and
		// 3 give 45, 50 and 55, so the count can reach 4 (60 slots). The next press shows the
		// max-slot dialog instead.
		if (ExtendCount * gridcount + chipInfo.ChipStoreMax < chipInfo.ChipMaxLimit)
		{
			ExtendCount++;
			Reflush();
		}
		else
		{
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("CHIP_EXPAND_MAX_SNAPSACK_SLOT_NUM".Translate(), DialogButtons.Close, null, true);
		}
	}

	public void ReduceExtend()
	{
		if (ExtendCount >= 2)
		{
			ExtendCount--;
			Reflush();
		}
	}

	public void Cancel()
	{
		base.gameObject.SetActive(false);
	}

	public void Extend()
	{
		// The total price is diamond times ExtendCount. A count of 0 costs nothing and passes this
		// check, but the inner check then skips the request.
		if (GameSystem.Instance.PlayerInfo.Diamond >= diamond * ExtendCount)
		{
			if (ExtendCount > 0)
			{
				GameSystem.Instance.NetworkProxy.ChipLibraryExpand(ExtendCount);
				// After the request, the count goes back to 1, or to 0 once the chosen steps fill
				// the store up to its limit, so the labels then read zero.
				if (ExtendCount * gridcount + chipInfo.ChipStoreMax >= chipInfo.ChipMaxLimit)
				{
					ExtendCount = 0;
				}
				else
				{
					ExtendCount = 1;
				}
				Reflush();
			}
		}
		else
		{
			GameSystem.Instance.UIController.GlobalUIWindowController.WindowController.ShowDialog("DIAMOND_NOT_ENOUGH".Translate(), DialogButtons.OKCancel, delegate(DialogResult dialogResult)
			{
				if (dialogResult == DialogResult.OK)
				{
					GameSystem.Instance.UIController.LobbyController.MainMenuController.ShopWindowController.NavigateTo();
				}
			}, true);
		}
		// This runs on every branch, including too few diamonds, so the dialog always closes and
		// the chip store always refreshes its maximum.
		base.gameObject.SetActive(false);
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.ReflushStoreMax();
	}

	public void Reflush()
	{
		_labelGridCount.text = (gridcount * ExtendCount).ToString();
		_DiamondNum.text = (diamond * ExtendCount).ToString();
	}
}
