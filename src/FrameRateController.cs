using System;
using UnityEngine;

/// <summary>
/// Measures the frame rate and tells whether a player on a slow device should be asked to lower
/// the game quality.
/// </summary>
public class FrameRateController
{
    /// <summary>
    /// Below this average frame rate the battle suggests a lower quality.
    /// </summary>
    private const float LowFrameRate = 20f;

    /// <summary>
    /// The suggestion is shown at most this many times per player.
    /// </summary>
    private const int MaxTipsCount = 3;

    /// <summary>
    /// Seconds over which the frame rate is averaged.
    /// </summary>
    private const float MeasureSeconds = 1f;

    private float _frameRate = 60f;
    private int _frames;
    private float _measureStartTime;

    public float FrameRate
    {
        get { return _frameRate; }
    }

    public void OnUpdate()
    {
        _frames++;
        float passed = Time.realtimeSinceStartup - _measureStartTime;
        if (passed >= MeasureSeconds)
        {
            _frameRate = _frames / passed;
            _frames = 0;
            _measureStartTime = Time.realtimeSinceStartup;
        }
    }

    /// <summary>
    /// Answers true when the frame rate is low, the quality can still go down, and the player has
    /// not been told too often.
    /// </summary>
    public void CheckIsShowTipsToReduceGameQuality(Action<bool> onChecked)
    {
        bool isTip = _frameRate < LowFrameRate
                     && QualitySettings.GetQualityLevel() > (int)GameQualityLevel.Fast
                     && GameSystem.Instance.UserSettingManager.UserSettingInfo.TipsCountToReduceQuality < MaxTipsCount;
        onChecked.Execute(isTip);
    }
}
