/// <summary>
/// The quartermaster (shop) grid of the prop window: a warehouse prop dropped on one of its items
/// is offered for sale.
/// </summary>
public class JunXuGuanObj : DragDropObj
{
}
