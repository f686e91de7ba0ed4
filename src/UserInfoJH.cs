/*
 * Caches the logged-in player's data in static collections that last for the whole process, so
 * every screen reads and changes the same instances.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 当前登录玩家的数据缓存（登录时由 Login / JHDataTools 填充）
/// </summary>
public static class UserInfoJH
{
    /// <summary>
    /// MonGaiMing indexes it by user creature id, which throws for a missing key, and PkPostion
    /// walks all values.
    /// </summary>
    public static Dictionary<string, Monsters> userMonsters = new Dictionary<string, Monsters>();//用户生物 key:用户生物id
    /// <summary>
    /// WupinSelect scans every value for equipped items; ZhuangBeiDes checks ContainsKey before
    /// reading.
    /// </summary>
    public static Dictionary<string, WupinData> userWupinList = new Dictionary<string, WupinData>();//用户物品 key:用户物品id
    /// <summary>
    /// Keyed by skill id; ZhuangBeiDes looks up the id stored in a 盘古石 item's skils.
    /// </summary>
    public static Dictionary<string, SkilsData> Skills = new Dictionary<string, SkilsData>();//所有技能
    /// <summary>
    /// Each personality maps field names to text; MonCanXingGe reads "xname" and "des".
    /// </summary>
    public static Dictionary<string, Dictionary<string, string>> XingGes = new Dictionary<string, Dictionary<string, string>>();//所有性格
    public static Dictionary<string, string> AllWuPinIconIds = new Dictionary<string, string>();//物品id 和图标id
    public static Dictionary<string, FriendInfo> friends = new Dictionary<string, FriendInfo>();
    public static Dictionary<int, VipLvInfo> vipLvInfos = new Dictionary<int, VipLvInfo>();
    public static Dictionary<int, int> mingWangNeed = new Dictionary<int, int>();//食物链段位 和需要的名望
    public static Dictionary<string, int> userStarInfo = new Dictionary<string, int>();//冒险关卡 和星级
    public static JsonData ShuLianDus;
    public static bool canFirendPk;

    /// <summary>
    /// 阵法加成属性 和显示名（阵法参数格式 "属性|比例"）
    /// </summary>
    public static Dictionary<string, string> allSkillCanshu = new Dictionary<string, string>()
    {
        { "sAttack", "攻击" },
        { "teGong", "特攻" },
        { "sHujia", "护甲" },
        { "sFakang", "法抗" },
        { "speed", "速度" },
        { "shengming", "生命" },
        { "mofa", "魔法" },
        { "baoji", "暴击" },
        { "baojish", "暴击伤害" },
        { "lingQi", "灵气" },
        { "liliang", "力量" },
        { "minjie", "敏捷" },
        { "moli", "魔力" },
        { "akJhValue", "悟性" },
        { "xixue", "吸血" },
    };
}
