/// <summary>
/// Marks the battle record messages (ScGetBattleRank, ScDeathShowRecordWindow, ScBattleEndRank)
/// that the record windows receive through BaseRecord; each window casts it back to the message
/// it expects.
/// </summary>
public interface IScRecordAgreement
{
}
