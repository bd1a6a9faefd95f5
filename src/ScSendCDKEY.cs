/*
 * Decodes a CDKEYState and, on success, the list of awards, then passes both to the player
 * information panel's OnReceiveCDKEY.
 */
using System.Collections.Generic;

public class ScSendCDKEY : NetMessageCommand
{
    private CDKEYState _cdKeyState;
    private List<AwardsInfo> _awardInfoList;
    public override void ReadData()
    {
        base.ReadData();
        this._cdKeyState = (CDKEYState)ReadInt();
        // Only ExchangeSucceed reads the award list; for any other state the list stays null.
        // Example: a length of 2 reads two sets of type, type ID and number ints.
        if (this._cdKeyState == CDKEYState.ExchangeSucceed)
        {
            int length = ReadInt();
            this._awardInfoList = new List<AwardsInfo>();
            for (int i = 0; i < length; i++)
            {
                AwardsInfo info = new AwardsInfo();
                info.AwardType = (AwardType)ReadInt();
                info.TypeID = ReadInt();
                info.Number = ReadInt();
                this._awardInfoList.Add(info);
            }
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.PlayerInformation.OnReceiveCDKEY(this._cdKeyState, this._awardInfoList);
        return true;
    }

}
