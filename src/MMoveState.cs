/// <summary>
/// 兵器之争玩家移动状态
/// </summary>
public enum MMoveState
{
    Idle = 0,
    Walk = 1,
    Dead = 2
}
