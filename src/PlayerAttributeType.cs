/// <summary>
/// Attribute codes counting from 0, with no member at 5, 14, or 17 to 19.
/// </summary>
public enum PlayerAttributeType
{
	MaxHP,
	CurrentHP,
	Attack,
	AttackSpeed,
	MoveSpeed,
	Crit = 6,
	AttackDistance,
	Restore,
	Oil,
	Coin,
	Diamond,
	Score,
	Exp,
	Honor = 15,
	Level,
	BattlePower = 20,
	Ammor
}
