/// <summary>
/// Equip slot positions sent with SendPropEquipment. Buff props use slots 0..2; skill props go to
/// slot 4.
/// </summary>
public enum PropPositionType : byte
{
    SkillPropction = 4
}
