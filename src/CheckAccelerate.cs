/// <summary>
/// 加速检测：战斗回放期间 pkCheck 为 true，lastT 为上次检测的时间（-1 重新计时）
/// </summary>
public class CheckAccelerate
{
    public static float lastT = -1f;
    public static bool pkCheck;
}
