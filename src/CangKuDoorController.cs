using UnityEngine;

/// <summary>
/// The warehouse door, opened when a new tech is rolled out for preview.
/// </summary>
public class CangKuDoorController
{
    private Transform _door;

    public CangKuDoorController(Transform door)
    {
        _door = door;
    }

    public void PlayDoorAnimation()
    {
        Animation doorAnimation = _door.GetComponent<Animation>();
        if (doorAnimation != null)
        {
            doorAnimation.Play();
        }
    }
}
