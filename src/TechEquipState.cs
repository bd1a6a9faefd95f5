/// <summary>
/// Byte-backed equip states for tech items: none, not equipped, equipped, locked.
/// </summary>
public enum TechEquipState : byte
{
	None,
	NotEquiped,
	Equiped,
	Lock
}
