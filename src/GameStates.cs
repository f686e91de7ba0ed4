/// <summary>
/// 小游戏状态
/// </summary>
public enum GameStates
{
    Run = 0,
    Pause = 1,
    Stop = 2
}
