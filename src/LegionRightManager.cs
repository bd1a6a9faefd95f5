/*
 * Computes which management actions the current player can apply to another legion member. The
 * list depends on the player's own job and the target's job.
 */
using System.Collections.Generic;

public class LegionRightManager
{
    /// <summary>
    /// Returns an empty list when the player has no legion or holds a job below 副团长. Rights are
    /// first granted by the player's job, then the one that would assign the target's current job
    /// is removed.
    /// </summary>
    public List<LegionRight> GetLegionRight(LegionJobType otherUserLegionJobType)
    {
        var legioRightList = new List<LegionRight>();
        if (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.IsHasLegion())
        {
            switch (GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.LegionJobType)
            {
                case LegionJobType.None:
                    break;
                case LegionJobType.普通成员:
                    break;
                case LegionJobType.高阶成员:
                    break;
                case LegionJobType.参谋长:
                    break;
                case LegionJobType.副团长:
                    // A 副团长 cannot act on a 军团长 or another 副团长, and gets four rights otherwise.
                    if (otherUserLegionJobType != LegionJobType.军团长 && otherUserLegionJobType != LegionJobType.副团长)
                    {
                        legioRightList.Add(LegionRight.设置为参谋长);
                        legioRightList.Add(LegionRight.设置为高阶成员);
                        legioRightList.Add(LegionRight.设置为普通成员);
                        legioRightList.Add(LegionRight.踢出军团);
                    }
                    break;
                case LegionJobType.军团长:
                    // A 军团长 gets all six rights on anyone except another 军团长.
                    if (otherUserLegionJobType != LegionJobType.军团长)
                    {
                        legioRightList.Add(LegionRight.设置为军团长);
                        legioRightList.Add(LegionRight.设置为副团长);
                        legioRightList.Add(LegionRight.设置为参谋长);
                        legioRightList.Add(LegionRight.设置为高阶成员);
                        legioRightList.Add(LegionRight.设置为普通成员);
                        legioRightList.Add(LegionRight.踢出军团);
                    }
                    break;
                default:
                    break;
            }

            // Example: a 军团长 viewing a 参谋长 gets six rights, 设置为参谋长 is dropped, and five remain. A
            // 副团长 viewing a 普通成员 gets four, minus 设置为普通成员, leaving three.
            switch (otherUserLegionJobType)
            {
                case LegionJobType.None:
                    break;
                case LegionJobType.普通成员:
                    if (legioRightList.Contains(LegionRight.设置为普通成员)) legioRightList.Remove(LegionRight.设置为普通成员);
                    break;
                case LegionJobType.高阶成员:
                    if (legioRightList.Contains(LegionRight.设置为高阶成员)) legioRightList.Remove(LegionRight.设置为高阶成员);
                    break;
                case LegionJobType.参谋长:
                    if (legioRightList.Contains(LegionRight.设置为参谋长)) legioRightList.Remove(LegionRight.设置为参谋长);
                    break;
                case LegionJobType.副团长:
                    if (legioRightList.Contains(LegionRight.设置为副团长)) legioRightList.Remove(LegionRight.设置为副团长);
                    break;
                case LegionJobType.军团长:
                    if (legioRightList.Contains(LegionRight.设置为军团长))legioRightList.Remove(LegionRight.设置为军团长);
                    break;
                default:
                    break;
            }
        }
        return legioRightList;
    }
}
