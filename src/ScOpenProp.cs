using System.Collections.Generic;

/// <summary>
/// Reply to the open-box request (1614): the box opened and the awards it gave.
/// </summary>
public class ScOpenProp : NetMessageCommand
{
    public bool IsSucceed;
    public int OpenPropID;
    public List<AwardsInfo> AwardInfoList = new List<AwardsInfo>();

    /// <summary>
    /// Success flag, box prop id (int), an int count, then per award its type, type id and number
    /// (ints, as ScSendCDKEY reads awards).
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        IsSucceed = ReadBool();
        OpenPropID = ReadInt();
        int count = ReadInt();
        for (int i = 0; i < count; i++)
        {
            AwardsInfo awardsInfo = new AwardsInfo();
            awardsInfo.AwardType = (AwardType)ReadInt();
            awardsInfo.TypeID = ReadInt();
            awardsInfo.Number = ReadInt();
            AwardInfoList.Add(awardsInfo);
        }
    }

    public override bool Execut()
    {
        GameSystem.Instance.UIController.LobbyController.MainMenuController.DaoJvWindowController.OnReceiveOpenProp(IsSucceed, OpenPropID, AwardInfoList);
        return true;
    }
}
