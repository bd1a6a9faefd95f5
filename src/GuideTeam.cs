/// <summary>
/// Team guide, ranked 90. It is available once guide index 100 is recorded and the player is in a
/// team, and it counts as passed once index 150 is recorded. BeginGuide checks availability again,
/// then opens the team guide UI. EndGuide closes that UI, so BeginGuide must have run first.
/// Passing sends trigger 150 to the server.
/// </summary>
public class GuideTeam : GuideBaseMar
{
    private UIGuideTeam _uiGuideTeam;

    public override int Order
    {
        get { return 90; }
    }

    public override bool IsEnableGuide()
    {
        return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(100)
               && GameSystem.Instance.PlayerInfo.PlayerTeamBaseInfo.IsInTeam;
    }

    public override bool IsPassGuide()
    {
        return GameSystem.Instance.NewbieGuideManager.GuidedIndexList.Contains(150);
    }

    public override void BeginGuide()
    {
        if (!IsEnableGuide()) return;
        base.BeginGuide();
        _uiGuideTeam =
            GameSystem.Instance.NewbieGuideManager.UIGuideManager.GetUI(GuideStatus.Guide_Team) as UIGuideTeam;
        _uiGuideTeam.BeginGuide();
    }

    public override void EndGuide()
    {
        base.EndGuide();
        _uiGuideTeam.OnEndGuide();
    }

    public override void OnPassGuide()
    {
        base.OnPassGuide();
        GameSystem.Instance.NetworkProxy.CsNewbieGuideTigger(150);
    }
}
