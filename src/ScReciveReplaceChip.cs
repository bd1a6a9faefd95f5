/*
 * Decodes a counted list of chips and passes the command to the player's chip info through
 * ReplaceChip.
 */
using System.Collections.Generic;

public class ScReciveReplaceChip : NetMessageCommand
{

    //0时失败；1：成功
    public int IsSuccess;
    public int changeChipCount;
    public List<chipStoreModel> _replaceChipList;

    public override void ReadData()
    {
        base.ReadData();
        IsSuccess = this.ReadInt();
        // On any result but 1, _replaceChipList stays null and changeChipCount stays 0.
        if (IsSuccess == 1)
        {
            changeChipCount = this.ReadInt();
            this._replaceChipList = new List<chipStoreModel>();
            for (int i = 0; i < changeChipCount; i++)
            {
                // Records have no experience field, so CurentLevelExp stays 0 and the template
                // fields stay unset; example: a count of 2 reads two five-field records.
                chipStoreModel model = new chipStoreModel();
                //Chip_templete_id
                model.chipId = this.ReadInt();
                //chip_is_equipment
                model.isload = this.ReadByte();
                //chip_is_lock
                model.islock = this.ReadByte();
                //Chip_id
                model.SeverID = this.ReadInt();
                //chip_index
                model.ChipIndex = this.ReadInt();
                this._replaceChipList.Add(model);
            }
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerchipInfo.ReplaceChip(this);
        return true;
    }
    #endregion
}
