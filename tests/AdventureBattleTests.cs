// Issue 6: adventure maps and stages, the battle replay, capture, formation and the beginner guide.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AdventureBattleTests
{
    static readonly string[] Pages = { "luosende", "baiYangGu", "daLaRan", "bianYuan", "heiSe", "hanYu", "chengHai" };

    // What the scene holds for these screens and the blank scene cannot (/work/notes/battle.needs):
    // the live battle screen, the adventure's map pages (10 stage buttons, 3 stars each) and the world map's area buttons.
    static string Scene()
    {
        string o = Play.Run("open MainCameraUM/PC", "open MainCameraUM/PC/MC");
        Transform window = GameObject.Find("Window").transform;
        foreach (Transform t in window) if (t.name == "Adventure") return o;
        GameObject adv = Child(window, "Adventure", false);
        List<GameObject> pages = new List<GameObject>();
        foreach (string p in Pages)
        {
            GameObject page = Child(adv.transform, p, false);
            for (int i = 1; i <= 10; i++)
            {
                GameObject bt = Child(page.transform, i.ToString(), true);
                bt.AddComponent<Button>();
                Transform grade = Child(bt.transform, "Grade", true).transform;
                for (int s = 1; s <= 3; s++) Child(grade, "star" + s, true).AddComponent<Image>();
            }
            Child(page.transform, "AllStart", true).AddComponent<Text>();
            pages.Add(page);
        }
        adv.AddComponent<Adventure>().levelList = pages;
        adv.AddComponent<MaoXianControl>().lv = pages.ConvertAll(p => p.transform).ToArray();
        GameObject maps = Child(window, "maps", false);
        foreach (string a in new[] { "bg", "luoSenDe", "baiYangGu", "daLaRan", "bianYuan", "heiSe", "hanYu", "chengHai", "close" })
            Child(maps.transform, a, true).AddComponent<Button>();
        MapControl mc = maps.AddComponent<MapControl>();
        mc.currentLevParPre.transform.SetParent(window, false);//MapControl counts its children as the areas
        mc.exoticImage.SetParent(window, false);
        adv.SetActive(true);
        // the formation screen: 8 creature slots "0", "0 (1)"… whose first child (named by its index) is dragged,
        // and 9 positions "1".."9" to drop on
        Transform dialog = null;
        foreach (Transform t in window) if (t.name == "dialog") dialog = t;
        Transform bg = Child(Child(dialog, "buZhens", false).transform, "bg", true).transform;
        GameObject left = Child(bg, "leftSelect", true);
        Transform gw = Child(left.transform, "selectMonsters", true).transform;
        for (int i = 0; i < 8; i++)
        {
            Transform slot = Child(gw, i == 0 ? "0" : "0 (" + i + ")", true).transform;
            Child(slot, i.ToString(), true).AddComponent<BuZhenDragMe>().gameObject.AddComponent<Button>();
            Child(slot, "bg", true);
            Child(slot, "isChuZhan", false);
        }
        BuZhenSelectMonster sel = left.AddComponent<BuZhenSelectMonster>();
        sel.parentGw = gw;
        PkPostion pos = Child(bg, "pkPostion", true).AddComponent<PkPostion>();
        for (int i = 1; i <= 9; i++)
        {
            BuZhenDropMe d = Child(pos.postionParent, i.ToString(), true).AddComponent<BuZhenDropMe>();
            d.buZhenSelectMonster = sel;
            d.pkPostion = pos;
        }
        return o;
    }

    static GameObject Child(Transform parent, string name, bool active)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    // a drag from the creature slot to a position, as the event system delivers it
    static string Drag(int slot, int position)
    {
        GameObject icon = GameHost.Lookup("Window/dialog/buZhens/bg/leftSelect/selectMonsters/#" + slot + "/#0");
        var e = new UnityEngine.EventSystems.PointerEventData { pointerDrag = icon, position = new Vector2(10, 20) };
        return Play.Run("call Window/dialog/buZhens/bg/leftSelect/selectMonsters/#" + slot + "/#0:BuZhenDragMe.OnBeginDrag 10,20") + Capture(() =>
        {
            icon.GetComponent<BuZhenDragMe>().OnDrag(e);
            GameHost.Lookup("Window/dialog/buZhens/bg/pkPostion/postionParent/" + position).GetComponent<BuZhenDropMe>().OnDrop(e);
            icon.GetComponent<BuZhenDragMe>().OnEndDrag(e);
        }) + Play.Run("frames 1");
    }

    static string Capture(System.Action a)
    {
        var w = new StringWriter();
        TextWriter old = System.Console.Out;
        System.Console.SetOut(w);
        try { a(); } finally { System.Console.SetOut(old); }
        return w.ToString();
    }

    [Fact]
    public void Scratch()
    {
        string o = Play.Login() + Scene();
        o += Play.Run(File.ReadAllLines("/work/notes/battle/scratch.txt"));
        o += Drag(3, 4) + Drag(0, 5) + Drag(6, 1) + Play.Run("show Window/dialog/buZhens");
        File.WriteAllText("/tmp/battle-scratch.txt", o);
    }

    [Fact]
    public void Scratch2()
    {
        string name = "xin" + System.DateTime.Now.Ticks % 100000;
        string o = Play.Start() + Play.Run("press Window/selectServer/selectRect/#0", "open Window/register", "type Window/register/uname " + name,
            "type Window/register/pwd1 secret01", "type Window/register/pwd2 secret01", "call Register.submit",
            "type Window/login/uname " + name, "type Window/login/pwd secret01", "call Login.LoginGo",
            "frames 200", "call Talk.nextTk", "call Talk.nextTk", "call Talk.nextTk", "call Talk.nextTk", "frames 2000",
            "call Talk.nextTk", "call Talk.nextTk", "call Talk.nextTk", "frames 500", "call PKControl.ClosePk true", "frames 200",
            "call FirstAnimOne.SkipStartAni", "call FirstLogin.selectMon 4", "type Window/login/selectRole/nickNameTxt 小绿叶", "call FirstLogin.submitNickName");
        o += Scene();
        o += Play.Run(File.ReadAllLines("/work/notes/battle/scratch2.txt"));
        File.WriteAllText("/tmp/battle-scratch2.txt", o);
    }
}
