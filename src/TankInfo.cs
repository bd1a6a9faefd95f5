/*
 * Holds a snapshot of one player's tank: the player's identity and level, the tank's stat values,
 * and several related lists (skills, props, tech items, owned tank IDs, chip slots, part IDs).
 * Each list property creates its list on first read, so reading it never returns null. The
 * chip-slot list is the exception: it starts with eight filled slots rather than empty. Small
 * helper classes at the end give the element types of these lists, plus a pair of viewed user ID
 * and view time.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs a user ID with a DateTime; it has no methods or links to TankInfo.
/// </summary>
public class ViewTankInfo
{
	public long ViewedUserID;
	public DateTime LastViewTime;
}

public class TankInfo
{
	private long _uID;
	/// <summary>
	/// Numeric stats start at zero; _tankID and _maxJunXianID carry no initializer but also default
	/// to zero.
	/// </summary>
	private int _playerLevel= 0;
	private string _playerNickName;
	private int _tankID;
	private int _tankPartLevel= 0;
	private int _tankAttack= 0;
	private int _tankHp= 0;
	private int _tankBJ= 0;
	private int _tankAttackDistance= 0;
	private int _tankMoveSpeed= 0;
	private int _tankAttackRpm= 0;
	private int _tankFighting= 0;
	private int _maxJunXianID;
	private int _armor= 0;
	private List<ViewSkillInfo> _tankSkillList;
	private List<TankPropInfo> _tankPropList;
	private List<TechDataItem> _tankDataItem;
	private List<TankIDInfo> _haveTankId;
	private List<ChipTrenchInfo> _haveChipInfo;
	private List<int> _tankPartsList;

	/// <summary>
	/// Public field rather than a property, unlike the other values, defaulting to zero.
	/// </summary>
	public int VIPLevel =0;

	public long UID
	{
		get { return _uID; }
		set { _uID = value; }
	}
	
	public int PlayerLevel
	{
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public string PlayerNickName
	{
		get { return _playerNickName; }
		set { _playerNickName = value; }
	}
	
	public int TankID
	{
		get { return _tankID; }
		set { _tankID = value; }
	}
	
	public int TankPartLevel
	{
		get { return _tankPartLevel; }
		set { _tankPartLevel = value; }
	}
	
	public int TankAttack
	{
		get { return _tankAttack; }
		set { _tankAttack = value; }
	}
	
	public int TankHp
	{
		get { return _tankHp; }
		set { _tankHp = value; }
	}
	
	public int TankBJ
	{
		get { return _tankBJ; }
		set { _tankBJ = value; }
	}
	
	public int TankAttackDistance
	{
		get { return _tankAttackDistance; }
		set { _tankAttackDistance = value; }
	}
	
	public int TankMoveSpeed
	{
		get { return _tankMoveSpeed; }
		set { _tankMoveSpeed = value; }
	}
	
	public int TankAttackRpm
	{
		get { return _tankAttackRpm; }
		set { _tankAttackRpm = value; }
	}
	
	public int TankFighting
	{
		get { return _tankFighting; }
		set { _tankFighting = value; }
	}
	
	public int MaxJunXianID
	{
		get { return _maxJunXianID; }
		set { _maxJunXianID = value; }
	}
	
	public int Armor
	{
		get { return _armor; }
		set { _armor = value; }
	}
	
	public List<ViewSkillInfo> TankSkillList
	{
		// Assigning null through the setter does not stick: the next read replaces it with a new
		// empty list.
		get { 
			if (_tankSkillList == null) {
				_tankSkillList = new List<ViewSkillInfo>();
			}
			return _tankSkillList; 
		}
		set { _tankSkillList = value; }
	}

	/// <summary>
	/// With no setter, callers fill this list by adding to the instance the getter returns.
	/// </summary>
	public List<TankPropInfo> TankPropList
	{
		get { 
			if (_tankPropList == null) {
				_tankPropList = new List<TankPropInfo>();
			}
			return _tankPropList; 
		}
	}
	
	public List<TechDataItem> TankDataItem
	{
		get { 
			if (_tankDataItem == null) {
				_tankDataItem = new List<TechDataItem>();
			}
			return _tankDataItem; 
		}
		set { _tankDataItem = value; }
	}
	
	public List<TankIDInfo> HaveTankId
	{
		get { 
			if (_haveTankId == null) {
				_haveTankId = new List<TankIDInfo>();
			}
			return _haveTankId; 
		}
		set { _haveTankId = value; }
	}
	
	public List<ChipTrenchInfo> HaveChipInfo
	{
		// On first read it builds eight slots with ChipTrenchIndex 0 through 7 and ChipId -1
		// instead of the default 0, so slots 0..7 can be indexed before any data is assigned.
		get { 
			if (_haveChipInfo == null) {
				_haveChipInfo = new List<ChipTrenchInfo>();
				for (int i=0;i<8;i++) {
					ChipTrenchInfo chipInfo = new ChipTrenchInfo();
					chipInfo.ChipId =-1;
					chipInfo.ChipTrenchIndex = i;
					_haveChipInfo.Add(chipInfo);
				}
			}
			return _haveChipInfo; 
		}
		// An assigned list replaces the eight defaults as-is, with no check on its length or
		// indices.
		set { _haveChipInfo = value; }
	}

	public List<int> TankPartsList
	{
		get {
			if (_tankPartsList == null) {
				_tankPartsList = new List<int>();	
			}
			return _tankPartsList;
		}
		set { _tankPartsList = value;}
	}
}

public class TankIDInfo
{
	public int ID{ get; set;}
	public bool IsMaxLevel{ get; set;}
}

/// <summary>
/// One chip slot: its position in the list and the chip ID it holds.
/// </summary>
public class ChipTrenchInfo
{
	public int ChipTrenchIndex;
	public int ChipId;
}

public class ViewSkillInfo
{
	public int SkillID;
}

/// <summary>
/// Pairs a prop ID with a count and a position index.
/// </summary>
public class TankPropInfo
{
	public int PropID;
	public int PropNum;
	public int PropIndex;
}
