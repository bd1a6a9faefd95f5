/// <summary>
/// The warehouse background of the prop window: an equipped prop dropped on it is unloaded.
/// </summary>
public class CangKuBGObj : DragDropObj
{
}
