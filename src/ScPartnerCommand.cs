/*
 * Decodes a tactical command notice, a long user ID followed by an int command ID. Execut forwards
 * both to the battle hub's PartnerCommandController.SetPartnerCommand.
 */
using NetWork;



public class ScPartnerCommand : NetMessageCommand
{
    public long userID;     //用户ID
    public int partnerCommandID;    //战术指令ID


    public override void ReadData()
    {
        base.ReadData();

        userID = ReadLong();
        partnerCommandID = ReadInt();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.GameBattleHubController.PartnerCommandController.
            SetPartnerCommand(userID, partnerCommandID);
        return true;
    }
}
