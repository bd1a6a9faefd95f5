/// <summary>
/// Base for lobby guide steps: Order ranks them, both checks default to true, and BeginGuide and
/// EndGuide report mission start and completion keyed by the runtime subclass type.
/// </summary>
public class GuideBaseMar
{
    public virtual int Order
    {
        get { return 0; }
    }

    public virtual bool IsEnableGuide()
    {
        return true;
    }

    public virtual bool IsPassGuide()
    {
        return true;
    }

    public virtual void BeginGuide()
    {
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionBegin(GetType());
    }

    public virtual void EndGuide()
    {
        GameSystem.Instance.TalkingDataInteraction.MissionInteraction.MissionCompleted(GetType());
    }

    public virtual void OnPassGuide()
    {
    }
}
