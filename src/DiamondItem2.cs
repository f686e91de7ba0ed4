/// <summary>
/// 判断是否还有可消除步数时用的格子副本
/// </summary>
public class DiamondItem2
{
    public int diamondId;
    public int rowIndex;
    public int colIndex;
}
