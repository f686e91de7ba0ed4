/*
 * At scene start, keeps the screen from sleeping and fills two static lookup tables in JhDataInfo:
 * race ids to display names, and rating thresholds to grade labels. Each table is cleared before
 * it is filled, so running Start again refills it instead of throwing on duplicate keys.
 */
using UnityEngine;
using LitJson;

public class InitJhData : MonoBehaviour
{

    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        initZhongZu();
        initPingJia();
    }

    /// <summary>
    /// Each key is an exclusive upper bound that getPingJia checks in enumeration order. For
    /// example, 13 fails 0, 9 and 12, then passes 15 and gives "A".
    /// </summary>
    void initPingJia(){
        JhDataInfo.PingJia.Clear();
        JhDataInfo.PingJia.Add(0, "-");
        JhDataInfo.PingJia.Add(9, "C");
        JhDataInfo.PingJia.Add(12, "B");
        JhDataInfo.PingJia.Add(15, "A");
        JhDataInfo.PingJia.Add(18, "S");
        JhDataInfo.PingJia.Add(20, "SS");
        JhDataInfo.PingJia.Add(24, "SSS");
        JhDataInfo.PingJia.Add(1000, "传说");
    }

    /// <summary>
    /// The keys are the raw race ids that the JhDataInfo constants hold, and getMonster looks them
    /// up through getZhongzu.
    /// </summary>
    void initZhongZu()
    {
        JhDataInfo.zhongzuDic.Clear();
        JhDataInfo.zhongzuDic.Add("jingling", "精灵");

        JhDataInfo.zhongzuDic.Add("juyan", "巨岩");
        JhDataInfo.zhongzuDic.Add("longzu", "龙族");
        JhDataInfo.zhongzuDic.Add("putong", "普通");
        JhDataInfo.zhongzuDic.Add("shouzu", "兽族");
        JhDataInfo.zhongzuDic.Add("wangling", "亡灵");
        JhDataInfo.zhongzuDic.Add("najia", "娜迦");
    }

}
