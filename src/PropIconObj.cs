/// <summary>
/// The icon of a prop in an equipment slot: drags from it unload or move the prop, drops on it
/// replace the prop of that slot.
/// </summary>
public class PropIconObj : DragDropObj
{
}
