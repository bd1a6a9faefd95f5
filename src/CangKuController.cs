using UnityEngine;

/// <summary>
/// The warehouse scene of the lobby: the tank on show with its camera, and the door, both parts of
/// the scene. Added to the scene's controller object once the lobby UI exists.
/// </summary>
public class CangKuController : MonoBehaviour
{
    private TankShowController _tankShowController;
    private CangKuDoorController _cangKuDoorController;

    public TankShowController TankShowController
    {
        get { return _tankShowController; }
    }

    public CangKuDoorController CangKuDoorController
    {
        get { return _cangKuDoorController; }
    }

    public void Init()
    {
        _cangKuDoorController = new CangKuDoorController(transform.Find("Door"));
        _tankShowController = GetComponent<TankShowController>();
        _tankShowController.Init();
    }
}
