/// <summary>
/// 兵器之争玩家朝向
/// </summary>
public enum MonDir
{
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3
}
