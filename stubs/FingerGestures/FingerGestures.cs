// Stand-in for the FingerGestures touch-input plug-in: plain components that hold what the game
// sets; there is no touch input to read.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
    static FingerGestures _instance;

    /// <summary>The scene's gesture manager, created with its raycaster on first use.</summary>
    public static FingerGestures Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject("FingerGestures");
                Object.DontDestroyOnLoad(go);
                go.AddComponent<ScreenRaycaster>();
                _instance = go.AddComponent<FingerGestures>();
            }
            return _instance;
        }
    }
}

public class ScreenRaycaster : MonoBehaviour
{
    public Camera[] Cameras;
}

/// <summary>Touch orbit camera: keeps its focus point and switches; the camera is not moved.</summary>
public class TBOrbit : MonoBehaviour
{
    public bool IsAllowAutoRotate;
    public bool IsAllowYAngleOffset;
    public Vector3 FocusPoint;
    public bool IsTouchEnabled = true;
    public float YAngleOffset;

    public void BeginFocusTo(Vector3 point)
    {
        FocusPoint = point;
    }

    public void SetTouchEnable(bool enable)
    {
        IsTouchEnabled = enable;
    }

    public void SetYAngleOffset(float offset)
    {
        YAngleOffset = offset;
    }
}
