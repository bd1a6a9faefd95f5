/*
 * Plays the splash movie from Start when the external caller asks for it, then runs the completion
 * callback and destroys its own object.
 */
using UnityEngine;
using System.Collections;
using System;

public class MoviePlayer : MonoBehaviour
{
    Action _onPlayComplate;

    public Action OnPlayComplate
    {
        get { return _onPlayComplate; }
        set { _onPlayComplate = value; }
    }

    IEnumerator Start()
    {
        if (GameSystem.Instance.ExternalInteractionController.ExternalCaller.IsShowSplashMovie())
        {
            // Hidden control mode shows no on-screen controls during playback.
            Handheld.PlayFullScreenMovie("Movies/Logo.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.Fill);
        }
        _onPlayComplate.Execute();
        Destroy(gameObject);
        yield return null;
    }
}
