/// <summary>
/// One equipment slot of the prop window; EquipIndex is its place in the EquipmentGrid, the slot
/// index the server knows.
/// </summary>
public class PropEquipContainerObj : DragDropObj
{
    public byte EquipIndex;
}
