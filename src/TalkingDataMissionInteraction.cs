/*
 * Thin wrappers that log and forward mission begin, failure and completion to TDGAMission,
 * converting the mission id and the cause to strings with ToString. Each SDK call runs inside
 * Extensions.Try, after the log line has been written.
 */
using UnityEngine;


public class TalkingDataMissionInteraction {
    /// <summary>
    /// 开始任務
    /// </summary>
    /// <param name="battleTempID">任務ID</param>
    public void MissionBegin(object battleTempID) {
        Logger.Log("TalkingDataMissionInteraction MissionBegin  " + battleTempID);
        Extensions.Try(this, () => {
            TDGAMission.OnBegin(battleTempID.ToString());
        });
    }
    /// <summary>
    /// 任務失敗-已經開始任務的情況下
    /// </summary>
    /// <param name="battleTempID">任務ID</param>
    /// <param name="cause">失敗原因</param>
    public void MissionFailed(object battleTempID, object cause) {
        // OnForceQuitGame calls this with the current newbie-guide step as the id and a force-quit
        // cause.
        Logger.Log("TalkingDataMissionInteraction BattleFailed  " + battleTempID + "  Cause:" + cause);
        Extensions.Try(this, () => {
            TDGAMission.OnFailed(battleTempID.ToString(), cause.ToString());
        });
    }
    /// <summary>
    /// 任務完成-已經開始任務的情況下
    /// </summary>
    /// <param name="battleTempID">任務ID</param>
    public void MissionCompleted(object battleTempID) {
        Logger.Log("TalkingDataMissionInteraction BattleCompleted  " + battleTempID);
        Extensions.Try(this, () => {
            TDGAMission.OnCompleted(battleTempID.ToString());
        });
    }
}
