/*
 * Turns server JSON into the static game collections in UserInfoJH: monsters, items, skills and
 * personality records. getMonster builds each monster from base values, then adds level growth,
 * derived stats, race bonuses and personality modifiers in that order, and finishes with a combat
 * score. getMonster needs UserInfoJH.XingGes (from initXingGe) and JhDataInfo.zhongzuDic (from
 * InitJhData) to be filled first. getZhuangBeiShuXing needs UserInfoJH.Skills (from initSkills).
 * Item entries are keyed by the user item id, and re-adding an existing id only refreshes its
 * count and price.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
using System.Reflection;
using UnityEngine.Profiling;
using System;

public class JHDataTools
{
    /// <summary>
    /// json转怪物类
    /// </summary>
    /// <param name="jd">怪物json</param>
    public static void addUsMonster(JsonData jd)
    {
        Monsters mon = getMonster(jd);
        UserInfoJH.userMonsters.Add(mon.userMoId, mon);
    }

    static Dictionary<string, int> vp = new Dictionary<string, int>();

    /// <summary>
    /// Scans every item and compares wpId, the item-type id, rather than the dictionary key uWpId.
    /// It returns true on the first match and false for an empty list.
    /// </summary>
    public static bool checkWuPin(string wpId)
    {
        bool isHas = false;
        foreach (WupinData w in UserInfoJH.userWupinList.Values)
        {
            if (w.wpId == wpId)
            {
                isHas = true;
                break;
            }
        }
        return isHas;
    }

    /// <summary>
    /// json转怪物类
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public static Monsters getMonster(JsonData jd)
    {
        Monsters m = new Monsters();
        m.userMoId = jd["id"].ToString();
        m.mid = jd["mid"].ToString();//唯一
        m.name = jd["name"].ToString();
        m.liliang = int.Parse(jd["liliang"].ToString());
        m.minjie = int.Parse(jd["minjie"].ToString());
        m.sAttack = int.Parse(jd["sAttack"].ToString());
        m.sHujia = int.Parse(jd["sHujia"].ToString());
        m.sFakang = int.Parse(jd["sFakang"].ToString());
        m.Skills = jd["Skills"].ToString();
        m.liliangAdd = float.Parse(jd["liliangAdd"].ToString());
        m.minjieAdd = float.Parse(jd["minjieAdd"].ToString());
        m.moli = int.Parse(jd["moli"].ToString());
        m.moliAdd = float.Parse(jd["moliAdd"].ToString());
        m.speed = int.Parse(jd["speed"].ToString());
        m.zhongzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        m.level = int.Parse(jd["level"].ToString());
        m.byColor = jd["byColor"].ToString();
        m.shengming = int.Parse(jd["shengming"].ToString());
        m.exp = int.Parse(jd["exp"].ToString());
        m.needExp = int.Parse(jd["needExp"].ToString());
        m.mofa = int.Parse(jd["mofa"].ToString());
        m.isBY = jd["isBY"].ToString();
        m.baoji = int.Parse(jd["baoji"].ToString());
        m.pkPostion = int.Parse(jd["pkPostion"].ToString());
        m.lingQi = int.Parse(jd["lingQi"].ToString());
        m.teGong = int.Parse(jd["teGong"].ToString());
        m.huiGen = int.Parse(jd["huiGen"].ToString());
        m.akJhValue = int.Parse(jd["akJhValue"].ToString());
        m.xingGeId = jd["xingGeId"].ToString();
        m.pingJia = float.Parse("" + jd["pingJia"]);
        m.czLv = float.Parse("" + jd["czLv"]);
        m.baojish = float.Parse("" + jd["baojish"]);
        // The stored value is 3 minus the server count, so a missing key (read as 0) gives 3 and a
        // count of 1 gives 2.
        m.canJPCount = 3 - JHJsonUtils.optionInt(jd, "canJPCount");
        m.canRest = jd["canRest"].ToString();
        m.jinJie = jd["jinJie"].ToString();

        // Growth adds the level plus level × growth rate × czLv, then truncates. For example,
        // liliang 10, level 5, liliangAdd 2 and czLv 1.5 give 10 + 5 + 15 = 30.
        m.liliang = (int)(m.liliang + m.level + m.level * m.liliangAdd * m.czLv);
        m.moli = (int)(m.moli + m.level + m.level * m.moliAdd * m.czLv);
        m.minjie = (int)(m.minjie + m.level + m.level * m.minjieAdd * m.czLv);

        // These bonuses use the grown values, so the growth lines must run first. With liliang 30,
        // shengming gains 150 and sHujia gains 3.
        m.shengming += m.liliang * 5;
        m.sHujia += (int)(m.liliang * 0.1f);

        m.mofa += (int)(m.moli * 0.05f);
        m.sFakang += (int)(m.moli * 1f);
        m.teGong += (int)(m.moli * 1.3f);
        m.shengming += (int)(m.moli * 0.4f);

        m.speed += (int)(m.minjie * 0.2f);
        m.sHujia += (int)(m.minjie * 0.3f);
        m.shengming += (int)(m.minjie * 0.4f);
        m.sAttack += (int)(m.minjie * 0.3f);

        // With minjie 20, liliang 30 and moli 10, lingQi gains (int)(60 × 0.1f) = 6.
        m.lingQi += (int)((m.minjie + m.liliang + m.moli) * 0.1f);


        // The highest of the three grown stats adds 1.2× to sAttack, so a maximum of 30 adds 36.
        int attType = m.liliang;//属性攻击
        if (m.minjie > attType) attType = m.minjie;
        if (m.moli > attType) attType = m.moli;
        m.sAttack += (int)(attType * 1.2f);

        // The switch reads the raw race id from the JSON, not the display name stored in
        // m.zhongzu. An id with no case leaves the stats unchanged. The multipliers apply after
        // all the additions above.
        switch (jd["zhongzu"].ToString())
        {
            case JhDataInfo.WangLingZhongZu:
                m.mofa += 15;
                break;
            case JhDataInfo.ShouZu:
                m.baoji += 3;
                break;
            case JhDataInfo.NaJiaZu:
                m.teGong = (int)(m.teGong * 1.05);
                break;
            case JhDataInfo.JuYanZu:
                m.shengming = (int)(m.shengming * 1.10);
                break;
            case JhDataInfo.PuTongZu:
                m.sAttack = (int)(m.sAttack * 1.05);
                break;
            case JhDataInfo.JingLingZu:
                break;
            case JhDataInfo.LongZu:
                m.lingQi = (int)(m.lingQi * 1.05);
                break;
        }

        // Throws KeyNotFoundException if xingGeId is not in XingGes. The loop runs for i = 1 and
        // 2, reading the ziduan1/val1 and ziduan2/val2 pairs.
        Dictionary<string, string> xingGd = UserInfoJH.XingGes[m.xingGeId];//属性修正
        for (int i = 1; i < 3; i++)
        {
            string zdName = xingGd["ziduan" + i];
            // Only public instance properties of Monsters are found, and a name with no such
            // property is skipped.
            PropertyInfo pro = m.GetType().GetProperty(zdName, BindingFlags.Instance | BindingFlags.Public);
            if (pro == null) continue;
            float totaoValue = float.Parse(pro.GetValue(m, null).ToString());
            float xiaZhi = float.Parse(xingGd["val" + i]);
            // A val below 1 is a fraction of the current value; anything else is added flat. For a
            // value of 100, 0.1 gives 110, 5 gives 105, and -0.1 gives 90.
            if (xiaZhi < 1f)
            {
                totaoValue += totaoValue * xiaZhi;
            }
            else
            {
                totaoValue += xiaZhi;
            }
            // The value is boxed as int, so the target property must be of type int or SetValue
            // throws.
            pro.SetValue(m, (int)totaoValue, null);
        }
        // Computed last, so the score includes race bonuses and personality modifiers.
        m.pkValue = getPkValue(m);

        return m;
    }

    /// <summary>
    /// 获取怪物战斗值
    /// </summary>
    /// <param name="m"></param>
    /// <returns></returns>
    public static int getPkValue(Monsters m)
    {
        int pk = m.speed * 2;
        pk += m.shengming / 10;
        pk += m.mofa * 5;
        pk += m.baoji * 40;
        if (m.sAttack > m.teGong * 0.91f)
        {
            pk += m.sAttack;
        }
        else
        {
            pk += (int)(m.teGong * 0.91f);
        }
        pk += m.lingQi * 2;
        pk += m.akJhValue * 30;
        pk += (int)(m.baojish * 120);
        pk += m.Skills.Split('|').Length * 150;
        pk += m.speed;
        pk += m.sHujia;
        pk += m.sFakang;

        return pk;
    }


    /// <summary>
    /// 初始化怪物列表
    /// </summary>
    /// <param name="jd"></param>
    public static void initAllMonsters(JsonData jd)
    {
        UserInfoJH.userMonsters.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            Monsters mon = getMonster(jd[i]);
            UserInfoJH.userMonsters.Add(mon.userMoId, mon);
        }
    }


    /// <summary>
    /// 初始化物品列表
    /// </summary>
    /// <param name="jd"></param>
    public static void initUserWuPins(JsonData jd)
    {
        UserInfoJH.userWupinList.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            addUserWuPin(jd[i]);
        }
    }

    /// <summary>
    /// json转物品列表
    /// </summary>
    /// <param name="jd"></param>
    public static void addUserWuPins(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            addUserWuPin(jd[i]);
        }
    }

    /// <summary>
    /// An existing id only gets count and gouMaiGod refreshed, and its stats stay as first loaded.
    /// A new id gets every field, including its uWpId, guaiWuId, count and price.
    /// </summary>
    public static void addUserWuPin(JsonData jd)
    {
        string id = jd["id"].ToString();
        if (UserInfoJH.userWupinList.ContainsKey(id))
        {
            UserInfoJH.userWupinList[id].count = int.Parse(jd["count"].ToString());
            UserInfoJH.userWupinList[id].gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
        }
        else
        {
            WupinData d = getWuPinObj(jd);
            d.uWpId = id;
            d.guaiWuId = jd["guaiWuId"].ToString();
            d.gouMaiGod = int.Parse(jd["gouMaiGod"].ToString());
            d.count = int.Parse(jd["count"].ToString());
            UserInfoJH.userWupinList.Add(d.uWpId, d);
        }
    }

    /// <summary>
    /// 获取物品类
    /// </summary>
    /// <param name="jd"></param>
    /// <returns></returns>
    public static WupinData getWuPinObj(LitJson.JsonData jd)
    {
        return new WupinData()
        {
            wpId = jd["wupinId"].ToString(),
            iconId = jd["iconId"].ToString(),
            attack = int.Parse("" + jd["sAttack"]),
            description = "" + jd["description"],
            fakang = int.Parse("" + jd["sFakang"]),
            hujia = int.Parse("" + jd["sHujia"]),
            liliang = int.Parse("" + jd["liliang"]),
            minjie = int.Parse("" + jd["minjie"]),
            moli = int.Parse("" + jd["moli"]),
            name = "" + jd["name"],
            skils = "" + jd["skils"],
            speed = int.Parse("" + jd["speed"]),
            shengming = int.Parse("" + jd["shengming"]),
            mofa = int.Parse("" + jd["mofa"]),
            baoji = int.Parse("" + jd["baoji"]),
            type = "" + jd["zname"],
            akJhValue = int.Parse("" + jd["akJhValue"]),
            teGong = int.Parse("" + jd["teGong"]),
            xixue = float.Parse("" + jd["xixue"]),
            wpLevel = int.Parse("" + jd["wpLevel"]),
            lingQi = int.Parse("" + jd["lingQi"]),
            baojish = float.Parse("" + jd["baojish"]),
        };
    }

    /// <summary>
    /// 移除物品
    /// </summary>
    /// <param name="wuId"></param>
    /// <param name="count"></param>
    public static void removeUserWuPin(string wuId, int count = 1)
    {
        if (!UserInfoJH.userWupinList.ContainsKey(wuId))
        {
            return;
        }
        if (UserInfoJH.userWupinList[wuId].count > count)
        {
            UserInfoJH.userWupinList[wuId].count = UserInfoJH.userWupinList[wuId].count - count;
        }
        else
        {
            UserInfoJH.userWupinList.Remove(wuId);
        }

    }

    /// <summary>
    /// 获取装备属性
    /// </summary>
    /// <param name="wdd"></param>
    /// <returns></returns>
    public static string getZhuangBeiShuXing(WupinData wdd)
    {
        string zbSx = string.Empty;
        string attColor = string.Empty;
        string splitStr = "\n";
        if (wdd.attack != 0)
        {
            attColor = "+";
            string colorEnd = string.Empty;
            if (wdd.attack < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }

            zbSx += "攻击力" + attColor + wdd.attack + colorEnd + splitStr;
        }
        if (wdd.fakang != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.fakang < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "法抗" + attColor + wdd.fakang + colorEnd + splitStr;
        }
        if (wdd.hujia != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.hujia < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "护甲" + attColor + wdd.hujia + colorEnd + splitStr;
        }
        if (wdd.liliang != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.liliang < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "力量" + attColor + wdd.liliang + colorEnd + splitStr;
        }
        if (wdd.minjie != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.minjie < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "敏捷" + attColor + wdd.minjie + colorEnd + splitStr;
        }
        if (wdd.moli != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.moli < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "魔力" + attColor + wdd.moli + colorEnd + splitStr;
        }
        if (wdd.speed != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.speed < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "速度" + attColor + wdd.speed + colorEnd + splitStr;
        }
        if (wdd.baoji != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.baoji < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            // baoji is shown as a percentage without scaling, so 3 is shown as "+3%".
            zbSx += "暴击" + attColor + wdd.baoji + colorEnd + "%" + splitStr;
        }
        if (wdd.mofa != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.mofa < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "魔法" + attColor + wdd.mofa + colorEnd + splitStr;
        }
        if (wdd.shengming != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.shengming < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "生命" + attColor + wdd.shengming + colorEnd + splitStr;
        }
        if (wdd.akJhValue != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.akJhValue < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "悟性" + attColor + wdd.akJhValue + colorEnd + splitStr;
        }

        if (wdd.xixue != 0f)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.xixue < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            // xixue is a fraction scaled by 100 for display, so 0.5 is shown as "+50%".
            zbSx += "吸血" + attColor + (wdd.xixue * 100f) + colorEnd + "%" + splitStr;
        }
        if (wdd.teGong != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.teGong < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "特攻" + attColor + wdd.teGong + colorEnd + splitStr;
        }
        if (wdd.lingQi != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.lingQi < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            zbSx += "灵气:" + attColor + wdd.lingQi + colorEnd + splitStr;
        }
        if (wdd.baojish != 0)
        {
            string colorEnd = string.Empty;
            attColor = "+";
            if (wdd.baojish < 0)
            {
                attColor = "<color=red>";
                colorEnd = "</color>";
            }
            // baojish is shown raw, with no scaling or percent sign.
            zbSx += "暴击伤害:" + attColor + wdd.baojish + colorEnd + splitStr;
        }



        // skils is split on '|' and entry 0 is skipped. The string must contain at least one '|',
        // or skillIds[1] throws. A "-1" in slot 1 shows no skills. For "x|12|15", the names of
        // skills 12 and 15 are looked up in UserInfoJH.Skills, and each id must be present there.
        if (wdd.skils != string.Empty)
        {
            Debug.Log(wdd.skils);
            string[] skillIds = wdd.skils.Split('|');
            if (skillIds[1] != "-1")
            {
                zbSx += "<color=#CCF6FFFF>附带技能:</color><color=#00AAFFFF>";
                for (int i = 1; i < skillIds.Length; i++)
                {
                    zbSx += "【" + UserInfoJH.Skills[skillIds[i]].name + "】";
                }
                zbSx += "</color>";
            }
        }
        return zbSx;
    }
    /// <summary>
    /// 初始化技能列表
    /// </summary>
    /// <param name="jd"></param>
    public static void initSkills(JsonData jd)
    {
        UserInfoJH.Skills.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string isZhuDong = "主动";
            if (jd[i]["isZhuDong"].ToString() != "1")
            {
                isZhuDong = "被动";
            }
            SkilsData sk = new SkilsData()
            {
                id = jd[i]["id"].ToString(),
                name = jd[i]["name"].ToString(),
                description = jd[i]["description"].ToString(),
                mp = jd[i]["mp"].ToString(),
                race = jd[i]["race"].ToString(),
                jiLv = jd[i]["jilv"].ToString(),
                shiji = jd[i]["shiji"].ToString(),
                zhongzu = jd[i]["race"].ToString(),
                isZhuDong = isZhuDong,
            };
            UserInfoJH.Skills.Add(jd[i]["id"] + string.Empty, sk);
        }
    }

    /// <summary>
    /// 初始化性格列表
    /// </summary>
    /// <param name="jd"></param>
    public static void initXingGe(JsonData jd)
    {
        UserInfoJH.XingGes.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            Dictionary<string, string> dd = new Dictionary<string, string>();
            dd.Add("id", jd[i]["id"].ToString());
            dd.Add("xname", jd[i]["xname"].ToString());
            dd.Add("des", jd[i]["des"].ToString());
            dd.Add("val1", jd[i]["val1"].ToString());
            dd.Add("val2", jd[i]["val2"].ToString());
            dd.Add("ziduan2", jd[i]["ziduan2"].ToString());
            dd.Add("ziduan1", jd[i]["ziduan1"].ToString());
            UserInfoJH.XingGes.Add(jd[i]["id"].ToString(), dd);
        }
    }


    /// <summary>
    /// 更新经验
    /// </summary>
    /// <param name="jd"></param>
    public static void updateMonExp(JsonData jd)
    {
        for (int i = 0; i < jd.Count; i++)
        {
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = JHDataTools.getMonster(jd[i]);

        }
    }

}
