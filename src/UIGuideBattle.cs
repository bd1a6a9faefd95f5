/// <summary>
/// Battle guide screen whose start only runs the base start.
/// </summary>
public class UIGuideBattle : UIGuideBase {

    public override void BeginGuide()
    {
        base.BeginGuide();
    }
}
