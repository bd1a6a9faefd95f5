
/// <summary>
/// Requests an oil refill once per countdown: when player oil data has arrived, oil is below the
/// cap, the IsGetOil flag is set and the countdown has passed, it calls OilRecovery.
/// </summary>
public class FeulRecoveryController
{
    public void OnFixedUpdate()
    {
        if (GameSystem.Instance.PlayerInfo.IsRecivePlayerOil && GameSystem.Instance.PlayerInfo.PlayerBaseInfo.Oil < GameSystem.Instance.PlayerInfo.PlayerBaseInfo.OilUpperLimit)
        {
            if (GameSystem.Instance.PlayerInfo.IsGetOil)
            {
                if ((GameSystem.Instance.PlayerInfo.OilCountDown - GameSystem.Instance.SyncTimeManager.ServerTimeNow).TotalMilliseconds < 0)
                {
                    GameSystem.Instance.NetworkProxy.OilRecovery();
                    // Clearing the flag keeps later fixed updates from resending the request while
                    // the countdown stays expired.
                    GameSystem.Instance.PlayerInfo.IsGetOil = false;
                }
            }
        }
    }

}
