using UnityEngine;

/// <summary>
/// Keeps a 3D model shown inside a UI window (a tank preview, an opened box) in proportion to the
/// window on every screen shape. The UI is laid out for a 1280 x 720 (16:9) screen and narrows on
/// narrower screens; the model's scale, taken when the manager is added, is reduced by the same
/// factor, and follows changes of the screen size.
/// </summary>
public class LocalScaleManager : MonoBehaviour
{
    private const float DesignAspect = 1280f / 720f;

    private Vector3 _baseLocalScale;
    private int _lastScreenWidth;
    private int _lastScreenHeight;

    private void Awake()
    {
        _baseLocalScale = transform.localScale;
    }

    private void Update()
    {
        if (Screen.width != _lastScreenWidth || Screen.height != _lastScreenHeight)
        {
            UpdateLocalScale();
        }
    }

    /// <summary>
    /// Sets the model's scale for the current screen: unchanged on 16:9 or wider screens, reduced in
    /// proportion on narrower ones (for example 4:3 gives 0.75).
    /// </summary>
    public void UpdateLocalScale()
    {
        _lastScreenWidth = Screen.width;
        _lastScreenHeight = Screen.height;
        float factor = 1f;
        if (_lastScreenWidth > 0 && _lastScreenHeight > 0)
        {
            factor = Mathf.Min(1f, ((float)_lastScreenWidth / _lastScreenHeight) / DesignAspect);
        }
        transform.localScale = _baseLocalScale * factor;
    }
}
