/*
 * A tips panel for one chip. It shows the chip's name, level, current attribute and per-level
 * upgrade gain, with buttons to upgrade, replace or close. Refrush is the entry point: it rebinds
 * the controls through init, keeps the chip in _chipdata and fills the labels from localized
 * format strings, using values computed by PlayerChipInfo. The upgrade and replace handlers pass
 * _chipdata to other windows, so they act on whichever chip was shown last. All three buttons hide
 * the panel through the chip system controller.
 */
using UnityEngine;

public class ChipInfoTipsController : MonoBehaviour
{
	private UIButton _BtnUpgrade;

	private UIButton _BtnReplace;

	private UIButton _BtnBack;

	private UILabel _LabelTitle;

	private UILabel _LblChipLevel;

	private UILabel _LblAttribute;

	private UILabel _LblUpgradeEffect;

	/// <summary>
	/// The chip last passed to Refrush with a non-null value. A later call with null leaves it
	/// unchanged.
	/// </summary>
	public chipStoreModel _chipdata;

	private PlayerChipInfo chipInfo;

	private void Start()
	{
		init();
	}

	/// <summary>
	/// This runs from Start and again at the head of every Refrush, so it can run many times.
	/// NGUI's EventDelegate.Set replaces the click list instead of adding another handler.
	/// </summary>
	public void init()
	{
		_BtnUpgrade = base.transform.Find("Buttons/BtnUpgrade").GetComponent<UIButton>();
		_BtnReplace = base.transform.Find("Buttons/BtnReplace").GetComponent<UIButton>();
		_BtnBack = base.transform.Find("Buttons/BtnBack").GetComponent<UIButton>();
		_LabelTitle = base.transform.Find("LabelTitle").GetComponent<UILabel>();
		_LblChipLevel = base.transform.Find("LabelInfo/LblChipLevel").GetComponent<UILabel>();
		_LblAttribute = base.transform.Find("LabelInfo/LblAttribute").GetComponent<UILabel>();
		_LblUpgradeEffect = base.transform.Find("LabelInfo/LblUpgradeEffect").GetComponent<UILabel>();
		EventDelegate.Set(_BtnUpgrade.onClick, BtnUpgrade_Click);
		EventDelegate.Set(_BtnReplace.onClick, BtnReplace_Click);
		EventDelegate.Set(_BtnBack.onClick, BtnBack_Click);
		_BtnUpgrade.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_BtnReplace.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		_BtnBack.AddTankUIPlaySound(TankUIPlaySound.PlayTrigger.OnClick);
		chipInfo = GameSystem.Instance.PlayerInfo.PlayerchipInfo;
	}

	public void Refrush(chipStoreModel chipdata)
	{
		init();
		// With null, only the controls are rebound, and the labels keep the previous chip's text.
		if (chipdata != null)
		{
			_chipdata = chipdata;
			_LabelTitle.text = chipdata.Name.Translate();
			_LblChipLevel.text = "Lv " + chipdata.Level;
			_LblAttribute.text = string.Format(chipdata.Dis.Translate(), chipInfo.GetValuebyValueType(chipdata.Chip_type, chipdata.Level));
			// The upgrade line needs Value_type to be an integer string, or int.Parse throws. The
			// gain is derived from the increase over the previous level for this chip type and
			// level.
			_LblUpgradeEffect.text = string.Format(chipdata.Dis_add.Translate(), chipInfo.GetEveryLevelAddValue(int.Parse(chipdata.Value_type), chipInfo.IncreaseValueBylastLevel(chipdata.Level, chipdata.Chip_type)));
		}
	}

	public void BtnUpgrade_Click()
	{
		// Sets this chip as the main chip and updates the material state before the upgrade window
		// opens and clears its chip frame.
		GameSystem.Instance.PlayerInfo.PlayerchipInfo.MainChip = _chipdata;
		chipInfo.UpdateAddMaterialState();
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.NavigateTo();
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipUpgradeController.CleanChipFrame();
		GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.ChipInfoTipsController.gameObject.SetActive(false);
	}

	public void BtnReplace_Click()
	{
		// The store is put into replace mode with this chip as the one to swap out before it
		// opens, so it starts in that mode.
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._operationType = OperationType.Replace;
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler._replacedChipModel = _chipdata;
		GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipStoreControler.NavigateTo();
		GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.ChipInfoTipsController.gameObject.SetActive(false);
	}

	public void BtnBack_Click()
	{
		GameSystem.Instance.UIController.LobbyController.MainMenuController.chipSystemController.ChipInfoTipsController.gameObject.SetActive(false);
	}
}
