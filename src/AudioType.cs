/// <summary>
/// 音乐 声音分类
/// </summary>
public enum AudioType:int
{
    /// <summary>
    /// 背景音乐
    /// </summary>
    Background=0,
    /// <summary>
    /// 单次播放
    /// </summary>
    Once=1,
    /// <summary>
    /// 循环播放
    /// </summary>
    Loop=2
}
