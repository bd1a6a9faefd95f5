using UnityEngine;

/// <summary>
/// Colours shared by the battle score boards: own team green, enemies red.
/// </summary>
public static class ColorSetting
{
    public static readonly Color TeamGreen = Color.green;

    public static readonly Color EnemyRed = Color.red;
}
