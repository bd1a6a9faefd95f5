/*
 * Reads a user ID and an exit mode from the message and hands both to the current level's exit
 * handling.
 */
using UnityEngine;
/// <summary>
/// 玩家请求退出游戏
/// </summary>
public class ScApplyExitGame : NetMessageCommand
{
    public long UID;
    public GameExitMode ExitMode;
    public enum GameExitMode : byte
    {
        None=0,
        BattleFinishedQuit = 1,
        BattleForceQuit = 2
    }
    public ScApplyExitGame()
    {
        
    }
    public override void ReadData()
    {
        UID = ReadLong();
        // The byte is cast with no range check, so a value outside 0–2 gives an unnamed
        // GameExitMode value.
        ExitMode = (GameExitMode)ReadByte();
        base.ReadData();
    }

    public override bool Execut()
    {
        GameSystem.Instance.CurGameLevelInfo.OnUserExitGame(UID, ExitMode);
        return true;
    }
}
