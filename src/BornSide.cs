/// <summary>
/// 适者生存的出生方向
/// </summary>
public enum BornSide
{
    Left = 0,
    Right = 1
}
