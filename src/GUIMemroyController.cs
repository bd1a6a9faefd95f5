/*
 * Shows the profiler's total reserved memory in megabytes in a GUI window whose Cancel button
 * turns off the display and the profiler.
 */
using UnityEngine;

public class GUIMemroyController
{
    public bool IsEnable { get; private set; }

    public void SetEnable(bool isEnable)
    {
        IsEnable = isEnable;
        Profiler.enabled = isEnable;
    }

    public void OnGUI()
    {
        GUI.Window(1, new Rect(20, 20, 500, 400), guiWindowFunc, "MemoryInfo");
    }

    void guiWindowFunc(int windowID)
    {
        GUILayout.BeginVertical();
        // Bytes are divided by 1024 twice, so 1073741824 bytes shows as 1024MB.
        GUILayout.Label("当前占用内存:  " + (float)Profiler.GetTotalReservedMemory() / 1024 / 1024 + "MB");

        if (GUILayout.Button("Cancel", GUILayout.Width(100), GUILayout.Height(50)))
        {
            SetEnable(false);
        }
        GUILayout.EndVertical();
    }
}
