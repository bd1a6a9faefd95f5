/// <summary>
/// The skill prop slot of the prop window: a prop dropped on it is equipped at the skill position
/// (a skill prop) or in a free slot (any other prop).
/// </summary>
public class PropSkillEquipContaninerObj : DragDropObj
{
}
