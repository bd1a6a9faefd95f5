using UnityEngine;

/// <summary>
/// The game's updatable scripts. An update that brings new scripts either restarts the game from
/// its first scene (scripts unloaded first) or reloads them in place.
/// </summary>
public static class ScriptLoader
{
    /// <summary>
    /// Drops the running game before the first scene is loaded again: the connection, the
    /// persistent base object and the game's root, which the first scene then builds anew.
    /// </summary>
    public static void UnloadScripts()
    {
        GameSystem.Instance.NetworkProxy.CloseServer();
        GameBaseController gameBaseController = GameSystem.Instance.GameBaseController;
        if (gameBaseController != null)
        {
            Object.Destroy(gameBaseController.gameObject);
        }
        GameSystem.ReleaseInstance();
    }

    /// <summary>
    /// Takes the new scripts without leaving the scene: the game's flow starts again.
    /// </summary>
    public static void ReloadScripts()
    {
        GameSystem.Instance.GameBaseController.RestartGame();
    }
}
