/// <summary>
/// 物品数据（物品模板 + 用户物品实例）
/// </summary>
public class WupinData
{
    public string uWpId;//用户物品id
    public string wpId;//物品id
    public string iconId;
    public string name;
    public string description;
    /// <summary>
    /// Compared with "装备" and "盘古石" in WupinSelect and ZhuangBeiDes.
    /// </summary>
    public string type;//类型名
    /// <summary>
    /// For 盘古石 items ZhuangBeiDes takes the skill id after the first |, "-1" meaning none.
    /// </summary>
    public string skils;
    /// <summary>
    /// WupinSelect matches it against a userMoId to find the creature's equipment.
    /// </summary>
    public string guaiWuId;//装备在哪只生物身上
    public int count;
    public int gouMaiGod;//购买价
    public int wpLevel;
    public int attack;
    public int fakang;
    public int hujia;
    public int liliang;
    public int minjie;
    public int moli;
    public int speed;
    public int shengming;
    public int mofa;
    public int baoji;
    public float baojish;
    public int akJhValue;
    public int teGong;
    public int lingQi;
    public float xixue;
}
