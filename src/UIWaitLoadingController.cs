using UnityEngine;

/// <summary>
/// The global "please wait" window shown while a request the player made is answered. Several
/// waits may overlap; the window stays up until the last one ends.
/// </summary>
public class UIWaitLoadingController : MonoBehaviour
{
    private int _waitCount;

    public void Init()
    {
        _waitCount = 0;
        gameObject.SetActive(false);
    }

    public void BeginWait()
    {
        _waitCount++;
        gameObject.SetActive(true);
    }

    public void EndWait()
    {
        if (_waitCount > 0)
        {
            _waitCount--;
        }
        if (_waitCount == 0)
        {
            gameObject.SetActive(false);
        }
    }
}
