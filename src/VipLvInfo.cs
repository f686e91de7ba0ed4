/// <summary>
/// VIP等级信息
/// </summary>
public class VipLvInfo
{
    public int vipLevel;
    public int needRmb;//需要充值金额
    public string des;
}
