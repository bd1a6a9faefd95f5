/*
 * Collects Unity log messages and their stack traces into a shared list and draws them in an
 * on-screen scroll view. SetEnable attaches or detaches the threaded log callback and saves the
 * choice in PlayerPrefs. OnGUI, called on each GUI pass, draws the Begin/Pause, Clear and Hide
 * buttons and the log view. A lock guards the list because the callback can run off the main
 * thread while OnGUI reads it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 在屏幕上显示日志
/// </summary>
public class GUILogController
{
    /// <summary>
    /// Set once at construction relative to a 1280-wide layout: a 1920-wide screen gives 1.5,
    /// making the log view 1200 by 750.
    /// </summary>
    private float scale = Screen.width / 1280f;
    private bool isBeginPrintLog = false;
    public bool IsEnable { get; private set; }
    private int startIndex = 0;
    private List<string> _logStringList;
    private readonly object logLock = new object();
    private Vector2 scrollPosition = new Vector2(10, 100);
    public List<string> LogStringList
    {
        get
        {
            if (_logStringList == null)
            {
                _logStringList = new List<string>();
            }
            return _logStringList;
        }
    }

    public void SetEnable(bool isEnable)
    {
        IsEnable = isEnable;

        if (isEnable)
        {
            PlayerPrefs.SetInt("isEnableGUILog", 1);
            Application.RegisterLogCallbackThreaded(hanleLog);
        }
        else
        {
            PlayerPrefs.SetInt("isEnableGUILog", 0);
            Application.RegisterLogCallbackThreaded(null);
        }
    }

    /// <summary>
    /// Every message except warnings adds two entries, the text and then its stack trace, so the
    /// list grows by two per message.
    /// </summary>
    void hanleLog(string logString, string stackTrace, LogType logType)
    {
        if (logType != LogType.Warning)
        {
            lock (logLock)
            {
                LogStringList.Add(logString);
                LogStringList.Add(stackTrace);
            }
        }
    }

    public void OnGUI()
    {
        // Begin and Pause share one rectangle and depend on the flag, so they act as a single
        // toggle.
        if (!isBeginPrintLog && GUI.Button(new Rect(50, 530, 100, 30), "Begin"))
        {
            isBeginPrintLog = true;
        }
        if (isBeginPrintLog && GUI.Button(new Rect(50, 530, 100, 30), "Pause"))
        {
            isBeginPrintLog = false;
        }
        if (GUI.Button(new Rect(200, 530, 100, 30), "Clear"))
        {
            lock (logLock)
            {
                LogStringList.Clear();
            }
        }
        if (GUI.Button(new Rect(350, 530, 100, 30), "Hide"))
        {
            SetEnable(false);
        }

        if (isBeginPrintLog)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, false, true, GUILayout.Width(800 * scale), GUILayout.Height(500 * scale));
            try
            {
                // The lock is held for the whole loop so the callback cannot change the list while
                // it is being drawn.
                lock (logLock)
                {
                    for (int i = 0; i < LogStringList.Count; ++i)
                    {
                        string logString = LogStringList[i];
                        GUILayout.Label(logString);
                    }
                }
            }
            catch
            {
            }


            // Kept outside the try so the scroll view is always closed after it is opened.
            GUILayout.EndScrollView();
        }
    }
}
