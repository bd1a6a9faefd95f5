/*
 * Decodes newly added chips and fills each one from the matching t_chip_templete row in the base
 * data. It then passes the command to the player's chip info through AddChipsInLibrary. It is the
 * only chip reader shown that fills chipStoreModel's template fields.
 */
using System.Collections.Generic;
using Net.Model;
public class ScReciveGetChips : NetMessageCommand
{
    //0时失败；1：成功
    public int IsSuccess;
    public int AddChipsCount;
    public List<chipStoreModel> addChipList;
    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = this.ReadInt();
        if (IsSuccess == 1)
        {
            AddChipsCount = this.ReadInt();

        }
        // The list is created whatever the result; on failure AddChipsCount stays 0, so the loop
        // reads nothing and the list stays empty.
        addChipList = new List<chipStoreModel>();
        for (int i = 0; i < AddChipsCount; i++)
        {
            chipStoreModel chip = new chipStoreModel();
            chip.chipId = this.ReadInt();
            chip.isload = this.ReadByte();
            chip.islock = this.ReadByte();
            chip.SeverID = this.ReadInt();
            chip.ChipIndex = this.ReadInt();
            chip.CurentLevelExp = this.ReadInt();
            // Find returns the first template whose id equals the chip's chipId; that template's
            // fields are then copied one by one onto the chip.
            t_chip_templete model = GameSystem.Instance.ResourseManager.BaseData.t_chip_templete_List.Find(p => p.id == chip.chipId);
            chip.Chip_type = model.chip_type;
            chip.Name = model.name;
            chip.Level = model.level;
            chip.Color = model.color;
            chip.Value_type = model.value_type;

            chip.Rate_or_value = model.rate_or_value;
            chip.Value = model.value;
            chip.Need_exp = model.need_exp;
            chip.Give_exp = model.give_exp;
            chip.Coin = model.coin;
            chip.Dis = model.dis;
            chip.Icon = model.icon;
            chip.MaxLevel = model.maxlevel;

            chip.Dis_add = model.dis_add;
            
            addChipList.Add(chip);

        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.AddChipsInLibrary(this);
        return true;
    }

    #endregion
}
