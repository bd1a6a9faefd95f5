/// <summary>
/// Explicit layer numbers; unassigned members count up, so BattleUI is 10 and DefenseBase 24.
/// </summary>
public enum GameLayer
{
	Default,
	Player = 9,
	BattleUI,
	BattleInfoUI,
	TankMoveColliderMonster,
	TankAttackCollider,
	TankModel,
	TankMoveColliderActor,
	PlayMode2D,
	PropModel,
	Terrain = 20,
	AirWall = 23,
	DefenseBase
}
