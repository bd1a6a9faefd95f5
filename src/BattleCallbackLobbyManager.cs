using System.Collections.Generic;

/// <summary>
/// Keeps what a battle leaves to be done once the player is back in the lobby (e.g. ladder
/// promotion results) and runs it, in the order added, when the lobby has loaded.
/// </summary>
public class BattleCallbackLobbyManager
{
    private List<IBattleCallback> _callbackList = new List<IBattleCallback>();

    /// <summary>
    /// A callback that is not queued needs no lobby and runs at once.
    /// </summary>
    public void Add(IBattleCallback callback)
    {
        if (callback.IsQueue())
        {
            _callbackList.Add(callback);
        }
        else
        {
            run(callback);
        }
    }

    /// <summary>
    /// Runs every queued callback once; callbacks added while running wait for the next time.
    /// </summary>
    public void Execute()
    {
        List<IBattleCallback> callbackList = _callbackList;
        _callbackList = new List<IBattleCallback>();
        foreach (IBattleCallback callback in callbackList)
        {
            run(callback);
        }
    }

    private void run(IBattleCallback callback)
    {
        callback.Execute();
        callback.OnComplete();
    }
}
