/*
 * A debug overlay that, in red, lists every other player in the current battle by nickname and
 * user id, with the X and Z position rounded to two decimals.
 */
using UnityEngine;
using System;

public class RobotPosTest : MonoBehaviour
{
    void OnGUI()
    {
        GUI.contentColor = Color.red;

        for (int i = 0; i < GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList.Count; i++)
        {
            var o = GameSystem.Instance.CurGameLevelInfo.BattleController.OtherPlayerBattleControllerList[i];
            var pos = o.PlayerContainer.position;

            GUILayout.Label(o.FighterStatus.GetUserNickName() + ":" + o.UserID + "     pos.x:" + Math.Round(pos.x, 2) + " pos.z:" + Math.Round(pos.z, 2), GUILayout.Width(800));
        }
    }
}
