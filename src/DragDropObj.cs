using UnityEngine;

/// <summary>
/// Marks an object of the prop window as a drag start or drop surface. UIPropDragDropItem reads
/// the subclass on the grid a drag started from and on the surface it ends on to decide which
/// equip, unload or sell request to send.
/// </summary>
public class DragDropObj : MonoBehaviour
{
}
