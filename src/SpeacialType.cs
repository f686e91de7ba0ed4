/// <summary>
/// 进化消除特殊细胞的消除方式
/// </summary>
public enum SpeacialType
{
    Horizontal = 0,
    Vertical = 1,
    All = 2
}
