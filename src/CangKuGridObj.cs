/// <summary>
/// The warehouse grid of the prop window: drags from it equip a prop, drops on its items unload
/// one.
/// </summary>
public class CangKuGridObj : DragDropObj
{
}
