/// <summary>
/// Byte-sized player kinds numbered 0 to 4, from None to MonsterBoss.
/// </summary>
public enum PlayerType : byte
{
	None,
	Actor,
	Monster,
	DefenseBase,
	MonsterBoss
}
