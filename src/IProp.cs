/*
 * Prop item contract: read-only ID, limits and icon, settable counts, equip flag and slot, hooks
 * for buy, sale, equip and unload, and two description getters.
 */
using Net.Model;

public interface IProp
{
	int PropID
	{
		get;
	}

	int CurEquipCount
	{
		get;
		set;
	}

	bool IsEquipped
	{
		get;
		set;
	}

	int PropCount
	{
		get;
		set;
	}

	int EquipIndex
	{
		get;
		set;
	}

	int MaxEquipNum
	{
		get;
	}

	int MaxBuyNum
	{
		get;
	}

	string PropIcon
	{
		get;
	}

	bool isSkillProp();

	t_item_templete GetPropTemplete();

	void OnPropBuy();

	void OnPropSale();

	void OnPropEquip();

	void OnPropUnload();

	void PlayPropNumChangeAnimation();

	string GetPropShortDes();

	string GetPropDes();
}
