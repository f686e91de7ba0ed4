/// <summary>
/// 技能数据
/// </summary>
public class SkilsData
{
    public string id;
    public string name;
    public string description;
    public string mp;
    public string race;
    public string jiLv;//几率
    public string shiji;
    public string zhongzu;
    public string isZhuDong;//"主动" 或 "被动"
}
