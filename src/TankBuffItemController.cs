using UnityEngine;

/// <summary>
/// Marks the effect object that a TankBuffItem created under the tank's BuffContainer, so the
/// buff item can destroy exactly that object when the buff ends.
/// </summary>
public class TankBuffItemController : MonoBehaviour
{
}
