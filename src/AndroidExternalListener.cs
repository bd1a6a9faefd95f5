/*
 * The shared base for the Android platform listeners. It adds log-off handling that restarts the
 * game, either at once or later through GamePlatformLogOffOnLoadingComplete.
 */
using System;
using UnityEngine;
using Common;

public class AndroidExternalListener : ExternalListener
{
    public override void OnGameServerLoginFailed(int errorCode, Action<LoginComplateEventArgs> onCallback)
    {
        base.OnGameServerLoginFailed(errorCode, onCallback);
    }

    /// <summary>
    /// 游戏平台端登出事件,请在此调用GameLoadingMgr.Instance.RestartGame();
    /// </summary>
    /// <param name="param">Parameter.</param>
    public override void OnGamePlatformLogOff(string param)
    {
        GameState gameState = GameSystem.Instance.CurrentGameState;
        // An immediate restart happens only in Lobby, Battle and Matching. In any other state, the
        // restart is stored in GamePlatformLogOffOnLoadingComplete for whatever invokes it later.
        if (gameState == GameState.Lobby
            || gameState == GameState.Battle
            || gameState == GameState.Matching)
        {
            GameSystem.Instance.GameBaseController.RestartGame();
        }
        else
        {
            GamePlatformLogOffOnLoadingComplete = delegate
            {
                ///马上重启游戏，切换账号
                GameSystem.Instance.GameBaseController.RestartGame();
            };
        }
        // Runs in both branches, after the restart or after it is stored.
        base.OnGamePlatformLogOff(param);
    }
}
