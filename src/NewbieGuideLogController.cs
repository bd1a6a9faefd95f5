public class NewbieGuideLogController
{
    /// <summary>
    /// Last step reported; updated even when the analytics event is not sent.
    /// </summary>
    public NewbieGuideLog CurStep;

    public void SendNewbieGuideLog(NewbieGuideLog logStep)
    {
        GameSystem.Instance.NetworkProxy.CsNewbieGuideLog((ushort)logStep);     
        CurStep = logStep;

        // Analytics completion is only recorded inside a battle in VirtualNewMatch mode; the
        // server log is always sent.
        if(GameSystem.Instance.CurrentGameState == GameState.Battle&& GameSystem.Instance.CurGameLevelInfo.MatchMode ==MatchMode.VirtualNewMatch)
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(logStep); 
    }
}
