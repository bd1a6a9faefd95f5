/*
 * Decodes the chip IDs awarded by a chip-core buy and passes the result code and the ID list to
 * the chip-core buy controller.
 */
using System.Collections.Generic;

public class ScGetAwardResultOnBuyChipCore : NetMessageCommand
{
    private int _resultCode;
    private int _awardLength;
    /// <summary>
    /// Created with the object, so a failed result forwards an empty list, not null.
    /// </summary>
    private List<int> chipIDList = new List<int>();
    public override void ReadData()
    {
        base.ReadData();
        this._resultCode = this.ReadInt();
        if (this._resultCode == 1)
        {
            this._awardLength = this.ReadInt();
            // Example: a length of 3 reads three ints, one chip ID each.
            for (int i = 0; i < this._awardLength; i++)
            {
                chipIDList.Add(this.ReadInt());
            }
        }
    }

    #region INetMessageCommand 成员

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.ChipCoreBuyController.OnReceiveAwardChip(this._resultCode, this.chipIDList);
        return true;
    }

    #endregion
}
