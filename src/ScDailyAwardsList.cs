/*
 * Decodes the login-reward entry list and today's state byte, then passes both to the player's
 * login reward info.
 */
using System.Collections.Generic;

/// <summary>
/// 登录奖励SC列表
/// </summary>
public class ScDailyAwardsList : NetMessageCommand
{
    //小排列的信息，
    public List<DailyAwardsModel> DailyAwardsList;
    //小排列的数量
    public byte DailyAwardslistlenth;
    //奖励状态是否可以打开界面
    public byte TodayState;

    public override void ReadData()
    {
        base.ReadData();

        DailyAwardsList = new List<DailyAwardsModel>();

        // The length is a single byte, so the list holds 0 to 255 entries.
        DailyAwardslistlenth = this.ReadByte();
        for (int i = 0; i < DailyAwardslistlenth; i++)
        {
            // Each entry is read as day, type and count ints, then a state byte;
            // ScReceiveDailyAwards reads type first.
            DailyAwardsModel model = new DailyAwardsModel();
            model.WhichDay = this.ReadInt();//第一个参数是关于签到的总共参数
            model.AwardsType = this.ReadInt();
            model.AwardsCount = this.ReadInt();
            model.AwardsStats = (EnumAwardState)this.ReadByte();
            DailyAwardsList.Add(model);
        }

        // TodayState follows the last entry, so it can be read only after the loop has consumed
        // every entry.
        TodayState = this.ReadByte();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLoginRewardInfo.OnReceiveLoginRewardInfo(DailyAwardsList, this.TodayState);
        return true;
    }
}
