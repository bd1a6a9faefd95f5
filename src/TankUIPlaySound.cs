/*
 * Plays the shared button-click sound in response to NGUI hover, press and click messages. It
 * reacts only to the one event chosen in Trigger, and only while this component and its UIButton
 * are enabled.
 */
using UnityEngine;

[RequireComponent(typeof(UIButton))]
public class TankUIPlaySound : MonoBehaviour {

    public PlayTrigger Trigger = PlayTrigger.OnClick;

    void OnHover (bool isOver)
    {
        if (enabled)
        {
            // Entering a hover matches OnMouseOver and leaving it matches OnMouseOut; each && pair
            // binds before the ||.
            if (isOver && Trigger == PlayTrigger.OnMouseOver ||
                !isOver && Trigger == PlayTrigger.OnMouseOut) 
            {
                playButtonSound();
            }
        }
    }

    void OnPress (bool isPressed)
    {
        if (enabled)
        {
            if (isPressed && Trigger == PlayTrigger.OnPress ||
                !isPressed && Trigger == PlayTrigger.OnRelease) 
            {
                playButtonSound();
            }
        }
    }

    void OnClick ()
    {
        if (enabled && Trigger == PlayTrigger.OnClick)
        {
            playButtonSound();
        }
    }

    void playButtonSound()
    {
        if (isCanPlay())
            GameSystem.Instance.SoundManager.Play(SoundManager.SoundMode.ButtonClick);
    }

    /// <summary>
    /// 检测是否可以播放声音
    /// </summary>
    /// <returns></returns>
    bool isCanPlay()
    {
        bool rt = true;

        if (!this.enabled)
            rt = false;

        // When a UIButton is present, its isEnabled alone decides the result, so a disabled button
        // stays silent.
        UIButton uiBtn = gameObject.GetComponent<UIButton>();
        if (uiBtn)
        {
            rt = uiBtn.isEnabled;
        }
        return rt;
    }

    /// <summary>
    /// 播放声音的触发方式
    /// </summary>
    public enum PlayTrigger
    {
        OnClick,
        OnMouseOver,
        OnMouseOut,
        OnPress,
        OnRelease,
    }
}
