using UnityEngine;

/// <summary>
/// Global app settings, held as static fields.
/// </summary>
public class AppSetting
{
    /// <summary>
    /// 音乐开关
    /// 值1是开0是关
    /// </summary>
    public static int AUDIO_IS_OPEN = 1;
}
