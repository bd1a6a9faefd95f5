/// <summary>
/// Tactical commands a player sends to the team (SendPartnerCommandMsg, ScPartnerCommand).
/// </summary>
public enum eMessageType
{
    CommandAttack = 1,
    CommandGather = 2,
    CommandRetreat = 3,
    CommandSupport = 4
}
