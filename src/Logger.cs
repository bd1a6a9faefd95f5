using System;
using UnityEngine;

/// <summary>
/// The game's log: each kind can be switched off (UserSettingManager.SetEnableLog); what is on goes
/// to Unity's Debug log.
/// </summary>
public static class Logger
{
    public static bool IsEnableLogInfo = true;
    public static bool IsEnableLogWarn = true;
    public static bool IsEnableLogError = true;
    public static bool IsEnableLogException = true;
    public static bool IsEnableDrawLine = true;
    public static bool IsEnableDrawRay = true;

    public static void Log(object message)
    {
        if (IsEnableLogInfo)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(string message)
    {
        if (IsEnableLogWarn)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(string message)
    {
        if (IsEnableLogError)
        {
            Debug.LogError(message);
        }
    }

    public static void LogException(Exception ex)
    {
        if (IsEnableLogException)
        {
            Debug.LogException(ex);
        }
    }
}
