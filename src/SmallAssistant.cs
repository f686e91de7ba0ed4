/*
 * Builds a tabbed help window in which each suggestion row shows an icon, a name, a star grade and
 * a button that sends the player to another game panel. Awake looks up the daily-activity root and
 * one monster sub-item by absolute scene path. Start resolves the other panels under "Window",
 * fills eleven AssistantItemInfo lists, and wires each toggle in TogList to rebuild the grid from
 * its own list. What a button does depends on the entry's fields: a path spawns a new panel,
 * isEvent calls a RiChang method through AddEvent, and otherwise the stored panel is shown and the
 * entry's special code runs. Most click paths end in exit, which passes this window to
 * AppGlobal.UM.destroyGm.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SmallAssistant : MonoBehaviour {
    /// <summary>
    /// The Init methods read indexes 0 to 13 of this array, so it must hold at least 14 sprites.
    /// </summary>
    public Sprite[] iconOriginal;
    /// <summary>
    /// RefreshZhongZu reads indexes 0 to 6, so this array needs at least seven sprites.
    /// </summary>
    public Sprite[] zhongZuIcon;
    /// <summary>
    /// These panel references are filled by FindAllRoad. The Init methods copy them into each
    /// entry's openGo, so they must be set before any Init method runs.
    /// </summary>
    private GameObject maoXianPanel;      //冒险模式面板
    private GameObject qianCengTaPanel;  //千层塔面板
    private GameObject paiWeiPanel;    // 排位赛
    private GameObject caiBaoPanel;   //  护送财宝
    private GameObject meiRiDaTiPanel;
    private GameObject wuPinPanel;
    private GameObject shopsPanel;
    private GameObject kaoGuPanel;        //   考古
    private GameObject ranShaoPanel;
    private GameObject lingDiPanel;
    private GameObject shengWuPanel;
    private GameObject tianFuPanel;
    private GameObject chuangZhaoPanel;
    private GameObject friendPanel;
    private GameObject jingJiChangPanel;
    private GameObject buZhenPanel;
    private GameObject huoYuePanel;
    /// <summary>
    /// Each list backs one tab. Init maps TogList indexes to lists in this order: 0 Stronger, 1
    /// yuanBao, 2 jingYan, 3 zhuangBei, 4 shengWu, 5 shuXing, 6 shuLianDu, 7 baoZi, 8 cangBaoTu, 9
    /// mingWang, 10 jiFen. This order differs from both the field order and the fill order.
    /// </summary>
    private List<AssistantItemInfo> StrongerList = new List<AssistantItemInfo>();  //变强
    private List<AssistantItemInfo> yuanBaoList = new List<AssistantItemInfo>();  //金币
    private List<AssistantItemInfo> jingYanList = new List<AssistantItemInfo>();  //经验
    private List<AssistantItemInfo> zhuangBeiList = new List<AssistantItemInfo>();   //装备
    private List<AssistantItemInfo> baoZiList = new List<AssistantItemInfo>();  //孢子
    private List<AssistantItemInfo> shuXingList = new List<AssistantItemInfo>();  //属性
    private List<AssistantItemInfo> shuLianDuList = new List<AssistantItemInfo>(); //熟练度
    private List<AssistantItemInfo> shengWuList = new List<AssistantItemInfo>();  //生物
    private List<AssistantItemInfo> cangBaoTuList = new List<AssistantItemInfo>();  //藏宝图
    private List<AssistantItemInfo> mingWangList = new List<AssistantItemInfo>();  //名望
    private List<AssistantItemInfo> jiFenList = new List<AssistantItemInfo>(); //积分
    //面板
    public Toggle[] TogList;
    /// <summary>
    /// This toggle is separate from TogList and shows seven fixed race cards instead of an
    /// AssistantItemInfo list.
    /// </summary>
    public Toggle togZhongZu;
    /// <summary>
    /// RefreshItem expects this prefab to have children named icon, Name, Grade and Button. Grade
    /// needs at least as many children as the largest grade used, which is 5 here.
    /// </summary>
    public GameObject itemPre;
    /// <summary>
    /// RefreshZhongZu expects children named icon and Info on this prefab.
    /// </summary>
    public GameObject zhongZuItemPre;
    /// <summary>
    /// Every row is created under this transform, and CleanItem empties it before each rebuild.
    /// </summary>
    public Transform itemGrid;
    /// <summary>
    /// This is set in Awake. Event entries call the RiChang component on it, and AddEvent activates
    /// it before making that call.
    /// </summary>
    private Transform riChangHuoDong;
    /// <summary>
    /// This is the object that special code 3 shows through OpenGm.
    /// </summary>
    private GameObject xianJiItem;
    // Use this for initialization
    void Start () {
        // Init runs in Start rather than Awake because the Init methods dereference
        // riChangHuoDong, which Awake sets first.
        Init();
    }

    /// <summary>
    /// 寻找面板路径
    /// </summary>
    void FindAllRoad()
    {
        // GameObject.Find only returns active objects, so Window must be active when Start runs.
        // Transform.Find below also reaches inactive children, so the dialog panels may be hidden.
        // A path that finds nothing makes .gameObject throw, and the rest of Init is then skipped.
        Transform window = GameObject.Find("Window").transform;
        maoXianPanel = window.Find("maps").gameObject;
        qianCengTaPanel = window.Find("dialog/qianCengTa").gameObject;
        paiWeiPanel = window.Find("dialog/paiwei").gameObject;
        caiBaoPanel = window.Find("dialog/escort").gameObject;
        wuPinPanel = window.Find("dialog/backpacks").gameObject;
        meiRiDaTiPanel = window.Find("dialog/dati").gameObject;
        shopsPanel = window.Find("dialog/shops").gameObject;
        kaoGuPanel = window.Find("dialog/kaoGu").gameObject;
        ranShaoPanel = window.Find("dialog/ranShaoJunTuan").gameObject;
        lingDiPanel = window.Find("dialog/lingDi").gameObject;
        shengWuPanel = window.Find("dialog/Monsters").gameObject;
        tianFuPanel = window.Find("dialog/TalentSystem").gameObject;
        chuangZhaoPanel = window.Find("dialog/createMoester").gameObject;
        // The friends panel sits directly under Window, not under dialog like the others.
        friendPanel = window.FindChild("firents").gameObject;
        jingJiChangPanel = window.Find("dialog/jingjichang").gameObject;
        buZhenPanel = window.Find("dialog/buZhens").gameObject;
        huoYuePanel= window.Find("dialog/huoyue").gameObject;
    }
    /// <summary>
    /// 获取公共面板上控件
    /// </summary>
    void Awake()
    {
        // Awake runs before any Start, so riChangHuoDong is available when the Init methods bind
        // RiChang methods. These absolute paths go through GameObject.Find, so riChang and xianji
        // must be active at this moment: a missing riChang throws on .transform, and a missing
        // xianji leaves xianJiItem null.
        riChangHuoDong = GameObject.Find("Window/dialog/riChang").transform;
        xianJiItem = GameObject.Find("Window/dialog/Monsters/items/gaiMing/xianji");
    }
    /// <summary>
    /// 关闭页面将第一个面板设置为开启
    /// </summary>
    private void OnDisable()
    {
        // This resets the tabs whenever the window is disabled, so the next opening starts on the
        // first tab. Changing isOn raises that toggle's onValueChanged, so if toggle 0 was off,
        // this rebuilds the grid from StrongerList.
        TogList[0].GetComponent<Toggle>().isOn = true;
        for (int i = 1; i < TogList.Length; i++)
        {
            TogList[i].GetComponent<Toggle>().isOn = false;
        }
    }
    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        // FindAllRoad must run first: the Init methods store the panel fields in openGo, and would
        // otherwise store null.
        FindAllRoad();
        InitStronger();
        InitYuanBao();
        InitJingYan();
        InitZhuangBei();
        InitShuXing();
        InitShuLianDu();
        InitBaozi();
        InitShengWu();
        InitCangBaoTu();
        initMingWang();
        InitJiFen();
        // Toggle i is bound to the list picked by the switch below.
        for (int i = 0; i < TogList.Length; i++)
        {
            // This variable is declared inside the loop, so each lambda captures its own copy and
            // not the last value. An index above 10 keeps this fresh empty list, so that toggle
            // just clears the grid.
            List<AssistantItemInfo> StrongerLists = new List<AssistantItemInfo>();
            switch (i)
            {
                case 0:
                    StrongerLists = StrongerList;
                    break;
                case 1:
                    StrongerLists = yuanBaoList;
                    break;
                case 2:
                    StrongerLists = jingYanList;
                    break;
                case 3:
                    StrongerLists = zhuangBeiList;
                    break;
                case 4:
                    StrongerLists = shengWuList;
                    break;
                case 5:
                    StrongerLists = shuXingList;
                    break;
                case 6:
                    StrongerLists = shuLianDuList;
                    break;
                case 7:
                    StrongerLists = baoZiList;
                    break;
                case 8:
                    StrongerLists = cangBaoTuList;
                    break;
                case 9:
                    StrongerLists = mingWangList;
                    break;
                case 10:
                    StrongerLists = jiFenList;
                    break;
            }
            // This is captured per iteration, so each toggle's own Image child follows that
            // toggle's state.
            GameObject all = TogList[i].gameObject;
            // RefreshItem ignores false. When the selection moves, only the toggle turning on
            // rebuilds the grid, while both toggles update their Image highlight.
            TogList[i].onValueChanged.AddListener((sa) =>
            {
                RefreshItem(sa, StrongerLists);
                all.transform.FindChild("Image").gameObject.SetActive(sa);
            });
            
        }
        // The race toggle clears the grid and shows race cards when turned on, and toggles its own
        // Image child the same way.
        togZhongZu.onValueChanged.AddListener((isOn) =>
        {
            RefreshZhongZu(isOn);
            togZhongZu.transform.FindChild("Image").gameObject.SetActive(isOn);
        });
        // This fills the grid for the first tab right away, because no toggle event has fired yet.
        RefreshItem(true, StrongerList);
    }
    /// <summary>
    /// 初始化变强面板
    /// </summary>
    void InitStronger()
    {
        // Each entry follows the same pattern: a new instance, an icon index, a name, a grade (the
        // number of lit stars) and exactly one openGo element. openGo is null where the button
        // works through special, path or an event instead.
        AssistantItemInfo temp = new AssistantItemInfo();
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "挑战冒险关卡升级";
        temp.grade = 5;
        temp.openGo.Add(maoXianPanel);
        StrongerList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[3];
        temp.Name = "创造新生物";
        temp.grade = 5;
        temp.openGo.Add(chuangZhaoPanel);
        StrongerList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[11];
        temp.Name = "调整生物站位";
        temp.grade = 5;
        temp.openGo.Add(buZhenPanel);
        StrongerList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[9];
        temp.Name = "天赋加点";
        temp.grade = 5;
        temp.openGo.Add(tianFuPanel);
        StrongerList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[12];
        temp.Name = "查看熟练度提高指引";
        temp.grade = 5;
        // Special 8 does not close the window. RefreshItem instead switches the assistant to the
        // proficiency tab.
        temp.special = 8;
        temp.openGo.Add(null);
        StrongerList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "穿戴装备";
        temp.grade = 5;
        // A non-zero talkId adds a second click listener that starts guide dialogue 1. It is added
        // after the panel listener, so it runs after the panel opens.
        temp.talkId = 1;
        temp.openGo.Add(shengWuPanel);
        StrongerList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[13];
        temp.Name = "完成每日任务";
        temp.grade = 4;
        temp.openGo.Add(huoYuePanel);
        StrongerList.Add(temp);
    }
    /// <summary>
    /// 初始化名望面板
    /// </summary>
    void initMingWang()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡";
        temp.grade = 5;
        temp.openGo.Add(maoXianPanel);
        mingWangList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "通灵神殿";
        // This delegate looks up RiChang at click time, and only special 4, set just below, makes
        // RefreshItem invoke it.
        temp.openDanTiaoEvt += delegate ()
        {
            riChangHuoDong.GetComponent<RiChang>().opeTongLing("dialog/tongling");
        };
        temp.special = 4;
        temp.grade = 5;
        temp.openGo.Add(null);
        mingWangList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[4];
        temp.Name = "购买《名望录》";
        temp.grade = 5;
        // Special 7 shows a fixed message and opens the diamond exchange dialog with the id
        // "1100".
        temp.special = 7;
        temp.openGo.Add(null);
        mingWangList.Add(temp);

        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[4];
        temp.Name = "积分商店兑换《名望录》";
        temp.grade = 5;
        // Special 9 shows the shops panel, then calls ShopManager.openJFShop on it.
        temp.special = 9;
        temp.openGo.Add(shopsPanel);
        mingWangList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[13];
        temp.Name = "完成每日任务";
        temp.grade = 4;
        temp.openGo.Add(huoYuePanel);
        mingWangList.Add(temp);
    }
    /// <summary>
    /// 初始化金币面板
    /// </summary>
    void InitYuanBao()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡内小游戏";
        temp.grade = 5;
        temp.openGo.Add(maoXianPanel);
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "千层塔";
        temp.grade = 4;
        // The RiChang method is bound to that component now, at Init time. Because isEvent is
        // true, the click goes through AddEvent, which passes openGo[0] (qianCengTaPanel) to this
        // method.
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openQianCeng;
        temp.openGo.Add(qianCengTaPanel);
        temp.isEvent = true;
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "护送财宝";
        temp.grade = 5;
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openHuSongCaiBao;
        temp.openGo.Add(caiBaoPanel);
        temp.isEvent = true;
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[4];
        temp.Name = "购买地精金币";
        temp.grade = 5;
        // Special 5 shows a message and opens the exchange dialog with the id "13". openGo is
        // null, so no panel is shown.
        temp.special = 5;
        temp.openGo.Add(null);
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡";
        temp.grade = 4;
        temp.openGo.Add(maoXianPanel);
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "每日答题";
        temp.grade = 4;
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaTi;
        temp.isEvent = true;
        temp.openGo.Add(meiRiDaTiPanel);
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "领地之争";
        temp.grade = 3;
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openLingDi;
        temp.openGo.Add(lingDiPanel);
        temp.isEvent = true;
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "单挑之王积分兑换地精金币";
        temp.grade = 3;
        temp.openDanTiaoEvt += delegate ()
        {
            riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao");
        };
        temp.openGo.Add(null);
        // The order of these assignments does not matter, because special and openDanTiaoEvt are
        // only read at click time.
        temp.special = 4;
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[6];
        temp.Name = "出售物品";
        temp.grade = 3;
        temp.openGo.Add(wuPinPanel);
        yuanBaoList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[10];
        temp.Name = "挑战好友";
        temp.grade = 4;
        temp.talkId = 8;
        // Special 6 turns off the friend panel Canvas overrideSorting on click. The talkId 8
        // dialogue callback turns it back on when the talk finishes.
        temp.special = 6;
        temp.openGo.Add(friendPanel);
        yuanBaoList.Add(temp);
    }
    /// <summary>
    /// 初始化经验面板
    /// </summary>
    void InitJingYan()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡";
        temp.grade = 5;
        temp.openGo.Add(maoXianPanel);
        jingYanList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[4];
        temp.Name = "商店购买经验药水";
        temp.grade = 4;
        temp.openGo.Add(shopsPanel);
        // Special 1 shows the shops panel and then passes "zuanshi" to ShopManager.select.
        temp.special = 1;
        jingYanList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "单挑之王积分兑换经验药水";
        temp.grade = 4;
        temp.openDanTiaoEvt += delegate ()
        {
            riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao");
        };
        temp.special = 4;
        temp.openGo.Add(null);
        jingYanList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[10];
        temp.Name = "挑战好友";
        temp.grade = 4;
        temp.talkId = 8;
        temp.special = 6;
        temp.openGo.Add(friendPanel);
        jingYanList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[2];
        temp.Name = "挑战竞技场";
        temp.grade = 4;
        temp.openGo.Add(jingJiChangPanel);
        jingYanList.Add(temp);
    }
    /// <summary>
    /// 初始化装备面板
    /// </summary>
    void InitZhuangBei()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "通灵神殿";
        temp.openDanTiaoEvt += delegate ()
        {
            riChangHuoDong.GetComponent<RiChang>().opeTongLing("dialog/tongling");
        };
        temp.special = 4;
        temp.grade = 5;
        temp.openGo.Add(null);
        zhuangBeiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[1];
        temp.Name = "装备提取";
        temp.grade = 5;
        // When path is set, RefreshItem creates the panel from that path under Window/dialog and
        // skips openGo and special entirely, so this null is never read.
        temp.openGo.Add(null);
        temp.path = "dialog/jiYinTiQu";
        
        // Guide 5 starts from a separate listener that runs alongside the path listener.
        temp.talkId = 5;
        zhuangBeiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "考古";
        temp.grade = 5;
        temp.openGo.Add(kaoGuPanel);
        zhuangBeiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡";
        temp.grade = 4;
        temp.openGo.Add(maoXianPanel);
        zhuangBeiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "燃烧军团";
        // Like the other isEvent entries, this one calls a RiChang method with its openGo panel.
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().opeRanShao;
        temp.grade = 3;
        temp.openGo.Add(ranShaoPanel);
        temp.isEvent = true;
        zhuangBeiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[7];
        temp.Name = "部落商店";
        temp.grade = 3;
        temp.openGo.Add(null);
        temp.path = "dialog/buluo";
        zhuangBeiList.Add(temp);
    }
    /// <summary>
    /// 初始化孢子
    /// </summary>
    void InitBaozi()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "领地之争";
        temp.grade = 5;
        // The same RiChang method and panel are reused here as in the yuanBao tab. Each entry is
        // its own instance, so the two delegates are independent.
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openLingDi;
        temp.openGo.Add(lingDiPanel);
        temp.isEvent = true;
        baoZiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "千层塔";
        temp.grade = 5;
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openQianCeng;
        temp.openGo.Add(qianCengTaPanel);
        temp.isEvent = true;
        baoZiList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[7];
        temp.Name = "部落商店";
        temp.grade = 4;
        temp.openGo.Add(null);
        temp.path = "dialog/buluo";
        baoZiList.Add(temp);
    }
    /// <summary>
    /// 初始化属性面板
    /// </summary>
    void InitShuXing()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        // Several entries here open the same shengWuPanel. Only talkId tells them apart, by
        // choosing which guide text plays after the panel opens.
        temp.Name = "生物加点";
        temp.grade = 5;
        temp.openGo.Add(shengWuPanel);
        shuXingList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[9];
        temp.Name = "天赋加点";
        temp.grade = 4;
        temp.openGo.Add(tianFuPanel);
        shuXingList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "穿戴装备";
        temp.grade = 4;
        temp.talkId = 1;
        temp.openGo.Add(shengWuPanel);
        shuXingList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "植入孢子";
        temp.grade = 4;
        temp.talkId = 2;
        temp.openGo.Add(shengWuPanel);
        shuXingList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "学习技能";
        temp.grade = 4;
        temp.talkId = 4;
        temp.openGo.Add(shengWuPanel);
        shuXingList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "提升等级";
        temp.grade = 3;
        temp.talkId = 3;
        temp.openGo.Add(maoXianPanel);
        shuXingList.Add(temp);
    }
    /// <summary>
    /// 初始化熟练度
    /// </summary>
    void InitShuLianDu()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[7];
        temp.Name = "商店购买特训药水";
        temp.grade = 5;
        temp.openGo.Add(shopsPanel);
        shuLianDuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "部落贡献";
        temp.grade = 5;
        // talkId is set to 6 here and to 7 below. The later assignment wins, so this entry plays
        // guide 7.
        temp.talkId = 6;
        temp.openGo.Add(null);
        temp.path = "dialog/buluo";
        temp.talkId = 7;
        shuLianDuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "献祭生物";
        temp.grade = 4;
        temp.talkId = 6;
        temp.openGo.Add(shengWuPanel);
        shuLianDuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡";
        temp.grade = 3;
        temp.openGo.Add(maoXianPanel);
        shuLianDuList.Add(temp);
    }
    /// <summary>
    /// 初始化生物
    /// </summary>
    void InitShengWu()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[3];
        temp.Name = "创造生物";
        temp.grade = 5;
        temp.openGo.Add(chuangZhaoPanel);
        shengWuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[4];
        temp.Name = "商店生物交易";
        temp.grade = 4;
        // Special 2 shows the shops panel, then calls ShopManager.monsterItemClick.
        temp.special = 2;
        temp.openGo.Add(shopsPanel);
        shengWuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "冒险关卡捕抓";
        temp.grade = 3;
        temp.openGo.Add(maoXianPanel);
        shengWuList.Add(temp);
    }
    /// <summary>
    /// 初始化藏宝图面板
    /// </summary>
    void InitCangBaoTu()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "每日答题";
        temp.grade = 5;
        // This entry calls the same daily-quiz RiChang method and panel as the one in yuanBaoList.
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openDaTi;
        temp.isEvent = true;
        temp.openGo.Add(meiRiDaTiPanel);
        cangBaoTuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[4];
        temp.Name = "商店购买藏宝图";
        temp.grade = 5;
        temp.openGo.Add(shopsPanel);
        temp.special = 1;
        cangBaoTuList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[0];
        temp.Name = "整点挑战异域使者";
        temp.grade = 4;
        temp.openGo.Add(maoXianPanel);
        cangBaoTuList.Add(temp);
    }
    /// <summary>
    /// This fills the points tab at TogList index 10. Three entries use special 4 or a path, so
    /// their openGo is null.
    /// </summary>
    void InitJiFen()
    {
        AssistantItemInfo temp = new AssistantItemInfo();
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "挑战单挑之王";
        temp.grade = 5;
        temp.openDanTiaoEvt += delegate ()
        {
            riChangHuoDong.GetComponent<RiChang>().opeDanTiao("dialog/DanTiao");
        };
        temp.special = 4;
        temp.openGo.Add(null);
        jiFenList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[2];
        temp.Name = "挑战竞技场";
        temp.grade = 5;
        temp.openGo.Add(jingJiChangPanel);
        jiFenList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[5];
        temp.Name = "部落战争";
        temp.grade = 5;
        temp.openGo.Add(null);
        temp.path = "dialog/buluo";
        jiFenList.Add(temp);

        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "小游戏大挑战排名前十";
        temp.grade = 4;
        // Special 4 here reuses the openDanTiaoEvt field for a different RiChang call, opeMinGame.
        temp.special = 4;
        temp.openDanTiaoEvt += delegate ()
        {
            riChangHuoDong.GetComponent<RiChang>().opeMinGame("dialog/everyDayGame");
        };
        temp.openGo.Add(null);
        jiFenList.Add(temp);
        temp = new AssistantItemInfo();
        temp.icon = iconOriginal[8];
        temp.Name = "排位赛突破段位";
        temp.grade = 4;
        temp.openRiChange += riChangHuoDong.GetComponent<RiChang>().openPaiWei;
        temp.openGo.Add(paiWeiPanel);
        temp.isEvent = true;
        jiFenList.Add(temp);
    }
    /// <summary>
    /// 打开指定Gm面板函数
    /// </summary>
    /// <param name="Gm"></param>
    void OpenGm(GameObject Gm)
    {
        // Entries whose openGo is null do nothing here, so only their special code or delegate has
        // an effect.
        if(Gm!=null)
        { AppGlobal.UM.showGmScritp.showGM(Gm); }
    }
    /// <summary>
    /// 实例化一个面板
    /// </summary>
    /// <param name="path"></param>
    void InstantiateGm(string path, Transform TF)
    {
        // The parent is set before instantiating so that the new panel is created under
        // Window/dialog.
        AppGlobal.UM.setParent(TF);//新建面板父节点为主界面
        AppGlobal.UM.instenceGm(path);//根据路径实例化GM面
    }
    /// <summary>
    /// 刷新物品栏信息
    /// </summary>
    /// <param name="isOn"></param>
    /// <param name="list"></param>
    public void RefreshItem(bool isOn, List<AssistantItemInfo> list)
    {
        // A false call leaves the grid untouched, which lets the toggle being switched off pass
        // through harmlessly.
        if (isOn)
        {
            CleanItem();
            for (int i = 0; i < list.Count; i++)
            {
                // One row is created per entry. SetParent with false keeps the prefab's local
                // layout instead of its world position.
                GameObject go = Instantiate(itemPre);
                go.transform.SetParent(itemGrid, false);
                go.transform.FindChild("icon").GetComponent<Image>().overrideSprite = list[i].icon;
                go.transform.FindChild("Name").GetComponent<Text>().text = list[i].Name;
                // For grade 5, children 0 to 4 of Grade are activated. Children beyond the grade
                // keep their prefab state, and a grade larger than the child count makes GetChild
                // throw.
                for (int j = 0; j < list[i].grade; j++)
                {
                    go.transform.FindChild("Grade").GetChild(j).gameObject.SetActive(true);
                }
                Button bt = go.transform.FindChild("Button").GetComponent<Button>();
                // A C# for loop shares one i across iterations, so without this copy every lambda
                // would see list.Count and index past the end.
                int temp = i;
                for (int j = 0; j < list[i].openGo.Count; j++)
                {
                    // This copy is needed for the same reason as temp: the lambdas read
                    // openGo[temp2] at click time.
                    int temp2 = j;
                    // These blocks run once per openGo element, and every entry built here has
                    // exactly one element. An entry with both path and isEvent would receive two
                    // listeners, but no list here sets both.
                    if (list[temp].path != null) //存在路径跳转到其他gm物体上 
                    {
                        bt.onClick.AddListener(() =>
                        {
                            InstantiateGm(list[temp].path, GameObject.Find("Window/dialog").transform);
                            exit();
                        });
                    }
                    // This branch handles plain entries: show the stored panel, apply the special
                    // code, then close.
                    if (list[temp].path == null && list[temp].isEvent == false)
                    {
                        bt.onClick.AddListener(() =>
                        {
                            OpenGm(list[temp].openGo[temp2]);
                            // Special 0, the default, adds nothing beyond showing the panel.
                            switch (list[temp].special)
                            {
                                case 1:
                                    shopsPanel.GetComponent<ShopManager>().select("zuanshi");
                                    break;
                                case 2:
                                    shopsPanel.GetComponent<ShopManager>().monsterItemClick();
                                    break;
                                case 3:
                                    OpenGm(xianJiItem);
                                    break;
                                // A special 4 entry must have openDanTiaoEvt set, or invoking the
                                // null delegate throws. Every special 4 entry built here sets it.
                                case 4:
                                    list[temp].openDanTiaoEvt();
                                    break;
                                case 5:
                                    AppGlobal.UM.messageRect.showMessage("金币可以通过冒险，活动，任务获得。也可以在交易中心购买【地精的金币】直接获得金币噢！");
                                    AppGlobal.UM.diamondExchangeUICtrl.openDialog("13", null, null);
                                    break;
                                case 6:
                                    friendPanel.GetComponent<Canvas>().overrideSorting = false;
                                    break;
                                case 7:
                                    AppGlobal.UM.messageRect.showMessage("名望可以通过冒险，活动，任务获得。也可以在交易中心购买【名望录】直接获得名望噢！");
                                    AppGlobal.UM.diamondExchangeUICtrl.openDialog("1100", null, null);
                                    break;
                                case 8:
                                    // This rebuilds the grid with the proficiency list and turns
                                    // on TogList[6]. That raises the toggle's listener, which
                                    // rebuilds again if it was off. The return skips exit, so the
                                    // window stays open.
                                    RefreshItem(true, shuLianDuList);
                                    TogList[6].isOn = true;
                                    return;
                                case 9:
                                    shopsPanel.GetComponent<ShopManager>().openJFShop();
                                    break;
                            }
                            exit();
                        });
                    }
                    // For event entries, AddEvent registers the listener with the delegate and
                    // panel read now, at build time.
                    if (list[temp].isEvent == true)
                    {
                        AddEvent(bt, list[temp].openRiChange, list[temp].openGo[temp2]);
                    }
                }
                // This listener is added after the action listeners, so on the same click it runs
                // after them.
                if (list[temp].talkId != 0)
                {
                    bt.onClick.AddListener(() =>
                    {
                        // TalkInfo builds the lines of the dialogue. The completion callback only
                        // acts for talkId 8, restoring the friend panel sorting that special 6
                        // turned off.
                        AppGlobal.UM.TK.startTk(TalkInfo(list[temp].talkId), delegate
                        {
                            if (list[temp].talkId == 8)
                            {
                                friendPanel.GetComponent<Canvas>().overrideSorting = true;
                            }
                        });
                    });
                }

            }
        }
    }
    /// <summary>
    ///刷新种族物品栏信息 
    /// </summary>
    /// <param name="isOn"></param>
    void RefreshZhongZu(bool isOn)
    {
        // As with RefreshItem, a false call does nothing.
        if (isOn)
        {
            CleanItem();
            // The count is fixed at seven, which matches the cases in zhongZuInfo and the required
            // length of zhongZuIcon.
            for (int i = 0; i < 7; i++)
            {
                GameObject go = Instantiate(zhongZuItemPre);
                go.transform.SetParent(itemGrid, false);
                go.transform.FindChild("icon").GetComponent<Image>().overrideSprite = zhongZuIcon[i];
                go.transform.FindChild("Info").GetComponent<Text>().text = zhongZuInfo(i);
            }
        }
    }
    /// <summary>
    /// tk的信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    List<TalkContentModel> TalkInfo(int index)
    {
        // An index with no case, such as 0 or anything above 8, returns an empty list.
        List<TalkContentModel> list = new List<TalkContentModel>();
        switch (index)
        {
            case 1:
                list.Add(new TalkContentModel { nickName = "指引者", content = "在右侧物品栏选择一件装备，为你的生物装上合适的装备可以极大提升生物的战斗属性", headId = "2", isLeft = false });
                break;
            case 2:
                list.Add(new TalkContentModel { nickName = "指引者", content = "点击生物<color=yellow>【操作】</color>按钮，选择<color=yellow>【孢子】</color>选项，可以使用你所拥有的孢子为你的生物增强属性", headId = "2", isLeft = false });
                break;
            case 3:
                list.Add(new TalkContentModel { nickName = "指引者", content = "挑战冒险关卡获取经验，升级生物能稳步加强生物属性", headId = "2", isLeft = false });
                break;
            case 4:
                list.Add(new TalkContentModel { nickName = "指引者", content = "在右侧物品栏选择盘古石，给你的生物学习盘古石上的技能可以极大提升生物的战斗能力", headId = "2", isLeft = false });
                break;
            case 5:
                list.Add(new TalkContentModel { nickName = "指引者", content = "使用钻石进行装备提取，有大概率获得极品装备", headId = "2", isLeft = false });
                break;
            case 6:
                list.Add(new TalkContentModel { nickName = "指引者", content = "选择你想要献祭的生物，点击<color=yellow>【操作】</color>按钮，选择<color=yellow>【献祭】</color>选项就可以为你对应种族增加熟练度", headId = "2", isLeft = false });
                break;
            case 7:
                list.Add(new TalkContentModel { nickName = "指引者", content = "进入部落并为部落作出钻石或者金币贡献，可以获得不少熟练度", headId = "2", isLeft = false });
                break;
            case 8:
                list.Add(new TalkContentModel { nickName = "指引者", content = "点击好友头像，从菜单中选择<color=yellow>【挑战】</color>按钮即可挑战好友，每日前10次挑战皆可获得奖励", headId = "2", isLeft = false });
                break;
        }
        return list;
    }
    /// <summary>
    /// 种族加成信息
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    string zhongZuInfo(int index)
    {
        // An index outside 0 to 6 returns null.
        switch (index)
        {
            case 0:
                return "亡灵偏会使用毒,切后排,魔法攻击,擅长各种减益BUFF，制造混乱，反间计等！强大的【不死尸魂】使得他们不会轻易的死亡。\n<color=#22D700FF>特点：额外魔法值+15;技能套路多，搭配需求高，脑子需求值极高</color>";               
            case 1:
                return "兽族战士技能偏重物理能力,有前排的肉也有攻击较高的物理输出,适合新人。\n<color=#22D700FF>特点：额外暴击+3%;简单，暴力，脑力需求值较低</color>";               
            case 2:
                return "娜迦种族偏重魔法输出,大部分魔法输出,面对高护甲的敌人物理输出打不动的时候，娜迦种族的魔法技能就是他们的克星。\n<color=#22D700FF>特点：额外特攻+5%极高的魔法伤害能力，但这往往需要冒险者们更强健的大脑去搭配她们！</color>";
            case 3:
                return "巨岩偏重物理防守，属于肉盾类型,输出一般,前排的佼佼者，但是特别该种族大多的生物都惧怕魔法攻击。\n<color=#22D700FF>特点：额外生命值10%;简单，坚硬，脑力需求值较低</color>";
            case 4:
                return "普通种族的技能全面，配合灵活，生物相对容易获得，是进化岛上最基础的种族。\n <color=#22D700FF>特点：额外攻击力+5%;容易入手，能力全面，适合游戏前期使用</color>";
            case 5:
                return "精灵偏重辅助，大部分技能是辅助技能，加血,加攻击各种增益buff让他们非常强大的后排辅助。\n<color=#22D700FF>特点：额外触发率+5%;好的辅助在脑力值到120的玩家手里就是一个纵横天下，搭配需求高。智力过低的玩家请勿选择</color>";
            case 6:
                return "龙族是进化岛上强大的种族，初始属性与成长总值都有着得天独厚的优势，无论输出能力还是生存能力都是进化岛上的佼佼者，强大同时意味着他们非常罕有。 \n<color=#22D700FF>特点：额外灵气+5%;属性强大，难以获得，是强大冒险者们的宠儿</color>";
            default:
                return null;
        }
    }
    /// <summary>
    /// 给按钮添加事件
    /// </summary>
    /// <param name="Bt"></param>
    /// <param name="re"></param>
    /// <param name="go"></param>
    void AddEvent(Button Bt, ResultEvent re, GameObject go)
    {
        Bt.onClick.AddListener(() =>
        {
            // The daily-activity root is activated before re runs, so the RiChang method acts on
            // an active hierarchy. The window is then closed.
            riChangHuoDong.gameObject.SetActive(true);
            re(go);
            exit();
        });
    }
    /// <summary>
    /// 清除物品窗口里的物品避免重复
    /// </summary>
    void CleanItem()
    {
        // Destroy is deferred to the end of the frame, so childCount and the child indexes stay
        // stable during this loop and every child is removed. Rows added later in the same frame
        // sit beside the old ones until then.
        for (int i = 0; i < itemGrid.childCount; i++)
        {
            Destroy(itemGrid.GetChild(i).gameObject);
        }
    }
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public void exit()
    {
        // Every non-returning click path ends here, passing this window's GameObject to
        // AppGlobal.UM.destroyGm.
        AppGlobal.UM.destroyGm(this.gameObject);
    }
}
