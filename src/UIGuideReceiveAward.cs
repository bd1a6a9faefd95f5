/// <summary>
/// Adds nothing to UIGuideBase and declares no members of its own.
/// </summary>
public class UIGuideReceiveAward : UIGuideBase
{
}
