/// <summary>
/// Sent to the invited player: who invites to which legion. The answer goes back with
/// CsIsAgreeJoinLegion.
/// </summary>
public class ScInvitationJoinLegion : NetMessageCommand
{
    public InvitationLegionInfo InvitationInfo;

    /// <summary>
    /// Inviter id (long), inviter name, legion id (long), legion name.
    /// </summary>
    public override void ReadData()
    {
        base.ReadData();
        InvitationInfo = new InvitationLegionInfo();
        InvitationInfo.OperatorID = ReadLong();
        InvitationInfo.OperatorName = ReadString();
        InvitationInfo.LegionID = ReadLong();
        InvitationInfo.LegionName = ReadString();
    }

    public override bool Execut()
    {
        GameSystem.Instance.PlayerInfo.PlayerLegionInfoModel.OnInvitationJoinLegion(InvitationInfo);
        return true;
    }
}
