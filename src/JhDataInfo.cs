/*
 * Holds static lookup data and helpers that turn raw numbers into display tiers. It covers race
 * names, quality colors, food-chain level thresholds, rating labels, equipment grades, the VIP
 * top-up gap and a per-image hue material. zhongzuDic and PingJia start empty, and InitJhData
 * fills them, so getZhongzu and getPingJia depend on that having run. The remaining tables are
 * fixed arrays read by index or threshold.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class JhDataInfo
{


    public const string JingLingZu = "jingling";
    public const string JuYanZu = "juyan";
    public const string LongZu = "longzu";
    public const string NaJiaZu = "najia";
    public const string PuTongZu = "putong";
    public const string ShouZu = "shouzu";
    public const string WangLingZhongZu = "wangling";
    /// <summary>
    /// Keys match the race constants above.
    /// </summary>
    public static Dictionary<string, string> zhongzuDic = new Dictionary<string, string>();//种族id 和名字对应关系

    /// <summary>
    /// Six color strings of eight hex digits each, one per tier, chosen by index in
    /// getMonsterAttColor.
    /// </summary>
    static readonly string[] PinZhiColors = new string[] { "FFFFFFFF", "00FF0CFF", "2EA0FFFF", "FFA300FF", "DD62EAFF", "FD517FFF" };//普通、精良、稀有、史诗、传说、神秘

    // 食物链层数
    public static int[] shulianLevels = new int[] { 60, 188, 488, 1500, 3000, 5000, 8000, 12000, 18000, 25000, 32000, 40000, 50000, 60000, 70000, 80000, 90000, 100000, 110000, 120000, 130000, 140000, 155000, 170000, 190000, 210000, 230000, 255000, 280000, 310000, 350000 };

    public static Dictionary<int, string> PingJia = new Dictionary<int, string>();
   

    static string[] zhuangBeiPinJis = new string[] { "C", "B", "A", "S", "SS", "SSS", "传说" };

    /// <summary>
    /// Throws KeyNotFoundException for an unknown id, or when called before InitJhData has filled
    /// the table.
    /// </summary>
    public static string getZhongzu(string key)
    {
        return zhongzuDic[key];
    }

    /// <summary>
    /// 获取下一级VIP 升级要充值多少
    /// </summary>
    /// <param name="vipLv"></param>
    /// <param name="rmb"></param>
    /// <returns></returns>
    public static int getNextVipNum(int vipLv, int rmb)
    {
        if (vipLv > UserInfoJH.vipLvInfos.Count - 1)
        {
            return 0;
        }
        VipLvInfo vlf = UserInfoJH.vipLvInfos[vipLv + 1];
        return vlf.needRmb - rmb;
    }


    //获取怪物品质颜色
    public static string getMonsterAttColor(float pinzhi)
    {
        if (pinzhi < 1.5f)
        {//普通
            return PinZhiColors[0];
        }
        if (pinzhi < 2.5f)
        {//精良
            return PinZhiColors[1];
        }
        if (pinzhi < 3.5)
        {//稀有
            return PinZhiColors[2];
        }
        if (pinzhi < 4.5)
        {//史诗
            return PinZhiColors[3];
        }
        if (pinzhi < 6f)
        {//传说
            return PinZhiColors[4];
        }
        //神秘
        return PinZhiColors[5];
    }
    /// <summary>
    /// 获取食物链层次
    /// </summary>
    /// <param name="num"></param>
    /// <returns></returns>
    public static int getShuLianLevel(int num)
    {
        int back = 0;
        for (int i = 0; i < JhDataInfo.shulianLevels.Length; i++)
        {
            back = i;
            if (back >= int.Parse(AppGlobal.UM.level.text) / 2 + 1)
            {
                Debug.LogError("食物链上限");
                return back;
            }
            if (num < shulianLevels[i])
            {
                return back;
            }
        }
        return back;
    }
    /// <summary>
    /// 设置怪物一异性
    /// </summary>
    /// <param name="color16">byColor</param>
    /// <param name="model">图片动态切换hue </param>
    public static void setByColor(string color16, Image model)
    {
        Material mat = Resources.Load<Material>("jhShader/yixing");
        model.material = new Material(mat);
        model.material.SetInt("_Hue", int.Parse(color16));
    }

    /// <summary>
    /// 根据根据数值获取评价
    /// </summary>
    /// <param name="pj"></param>
    /// <returns></returns>
    public static string getPingJia(float pj)
    {
        foreach (int k in PingJia.Keys)
        {
            if (pj < k)
            {
                return PingJia[k];
            }
        }
        return "SSS";
    }

    /// <summary>
    /// 获取装备品级
    /// </summary>
    /// <param name="lv"></param>
    /// <returns></returns>
    public static string getZhuangBeiPinJi(int lv)
    {
        if (lv > 50)
        {
            return "神秘";
        }
        if (lv > 30)
        {
            return "传说";
        }
        if (lv > 20)
        {
            return "史诗";
        }
        if (lv > 6)
        {
            return "稀有";
        }
        return zhuangBeiPinJis[lv - 1];
    }

    public static void clearAllGm(Transform needClearParent)
    {

        // Destroy takes effect at the end of the frame, so childCount stays the same during the
        // loop and every child is visited.
        for (int i = 0; i < needClearParent.childCount; i++)
        {
            GameObject.Destroy(needClearParent.GetChild(i).gameObject);
        }

    }
}
