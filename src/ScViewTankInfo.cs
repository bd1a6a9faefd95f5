/*
 * Decodes another player's tank profile into a TankInfo and hands it to PlayerInfo. After the
 * fixed scalar block come five count-prefixed sections (skills, tech items, owned tanks, chip
 * slots and part IDs), each count a 4-byte int, and they must be read in exactly this order for
 * the stream to stay aligned.
 */
using System.Collections.Generic;

public class ScViewTankInfo : NetMessageCommand
{

	private TankInfo _tankInfo;
	public ScViewTankInfo()
	{

	}
	public override void ReadData()
	{
		base.ReadData();
		// TankInfo must come with its lists already created, since the loops below add to them
		// directly.
		_tankInfo = new TankInfo();
		_tankInfo.UID = this.ReadLong();
		_tankInfo.PlayerLevel = this.ReadInt();
		_tankInfo.PlayerNickName = this.ReadString();
		_tankInfo.VIPLevel = this.ReadInt();
		_tankInfo.TankID = this.ReadInt();
		_tankInfo.TankPartLevel = this.ReadInt();
		_tankInfo.TankAttack = this.ReadInt();
		_tankInfo.TankHp = this.ReadInt();
		_tankInfo.TankBJ = ReadInt();
		_tankInfo.TankAttackDistance = ReadInt();
		_tankInfo.TankMoveSpeed = ReadInt();
		_tankInfo.TankAttackRpm = ReadInt();
		_tankInfo.TankFighting = ReadInt();
        _tankInfo.MaxJunXianID = this.ReadInt();
        _tankInfo.Armor = ReadInt();

		int skillCount = this.ReadInt();
		for (int i = 0; i < skillCount; ++i)
		{
			ViewSkillInfo info = new ViewSkillInfo();
			info.SkillID = this.ReadInt();
            _tankInfo.TankSkillList.Add(info);
		}
		
		List<TechDataItem> tankDataItemList = new List<TechDataItem>();
		int techListCount = this.ReadInt();
		for(int i = 0; i < techListCount; ++i)
		{
			// Each tech entry holds exactly one equip record: a type int, a tech ID int and a
			// one-byte state, 9 bytes per entry.
			TechDataItem dateItem = new TechDataItem();
			dateItem.TechItemType = (TechItemType)this.ReadInt();
			List<TechItemEquipInfo> techItemEquipInfoList = new List<TechItemEquipInfo>();
			TechItemEquipInfo info = new TechItemEquipInfo();
			info.TechID = this.ReadInt();
			info.TechEquipState = (TechEquipState)this.ReadByte();
			techItemEquipInfoList.Add(info);
			dateItem.TechItemEquipInfoList = techItemEquipInfoList;
			tankDataItemList.Add(dateItem);
		}
		_tankInfo.TankDataItem = tankDataItemList;

		int haveTankIDCount = this.ReadInt();
		TankIDInfo idInfo = null;
        for (int i = 0; i < haveTankIDCount; i++)
        {
            idInfo = new TankIDInfo();
            idInfo.ID = this.ReadInt();
            // Each owned tank takes 5 bytes, an int ID and a one-byte flag.
            idInfo.IsMaxLevel = this.ReadBool();
            _tankInfo.HaveTankId.Add(idInfo);
        }

		int tankChipCount = this.ReadInt();
		for(int i = 0; i < tankChipCount; ++i)
		{
			ChipTrenchInfo chipMode = new ChipTrenchInfo();
			chipMode.ChipTrenchIndex = ReadInt();
			chipMode.ChipId  = ReadInt();
            // Chip data overwrites an existing slot found by trench index, so HaveChipInfo must
            // already hold a slot for each index received, since Find gives null otherwise.
            ChipTrenchInfo info = _tankInfo.HaveChipInfo.Find(p => p.ChipTrenchIndex == chipMode.ChipTrenchIndex);
			info.ChipTrenchIndex = chipMode.ChipTrenchIndex;
			info.ChipId = chipMode.ChipId;
		}
		int count = this.ReadInt();
		for (int i = 0; i < count; ++i)
		{
            // Example: a count of 3 consumes 12 more bytes, three part IDs.
            _tankInfo.TankPartsList.Add(ReadInt());
		}
	}

	public override bool Execut()
	{
		GameSystem.Instance.PlayerInfo.OnReceiveViewTankInfo(_tankInfo);
		return true;
	}
}
