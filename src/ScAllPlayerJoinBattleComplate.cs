/*
 * Reacts to a server notice with no payload by calling the all-players-joined handler of the
 * current level's battle controller.
 */
using UnityEngine;
/// <summary>
/// 所有人加入战场
/// </summary>
public class ScAllPlayerJoinBattleComplate : NetMessageCommand
{
    public ScAllPlayerJoinBattleComplate()
    {
    }
    public override bool Execut()
    {
        // Both the level info and its battle controller must exist; if either is null, the notice
        // is dropped and Execut still returns true.
        if (GameSystem.Instance.CurGameLevelInfo != null && GameSystem.Instance.CurGameLevelInfo.BattleController != null)
        {
            GameSystem.Instance.CurGameLevelInfo.BattleController.OnAllPlayerJoinBattleComplate();
        }
        return true;
    }
}
