// The parts of the scene "main" that the game's own code looks up by name or index and that the
// blank scene can't give (rows that a script counts, objects that must be there before a script
// wakes). Each block names the code that needs it.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameHost
{
    static void BuildScreens(Transform window)
    {
        // CanMonsterInfo.Awake makes one skill slot per child of sksParent (ten in the scene) and the panel
        // stays up with its mInfo shut; MonsterSelect's point labels are its huiGenTxts; TalentSystem shows
        // one ItemModel row a talent (NewPlayerGuide finds bg/Viewport/Content/AttackTal); the warehouse's
        // creature view has ten skill slots (StoreDialog.skillDesDowns); the forge takes five equipment and
        // two genes (ZhuZao.addZBButtons, addJYButtons)
        {
            Transform dlg = window.Find("dialog");
            CanMonsterInfo info = AppGlobal.UM.canMonsterInfo;
            for (int i = 0; i < 10; i++) Child(info.sksParent, i.ToString(), typeof(PKCanMoInfoDown));
            info.mInfo.SetActive(false);
            info.gameObject.SetActive(true);
            MonsterSelect ms = Make(dlg, "Monsters", typeof(MonsterSelect)).GetComponent<MonsterSelect>();
            ms.huiGenTxts = new[] { ms.hgLiLiang, ms.hgMinJie, ms.ghMoLi };
            TalentSystem ts = Make(dlg, "TalentSystem", typeof(TalentSystem)).GetComponent<TalentSystem>();
            ts.itemParent = Child(Child(Child(ts.transform, "bg").transform, "Viewport").transform, "Content").transform;
            foreach (var t in new[] { ("AttackTal", "attack", "攻击"), ("DefenseTal", "defense", "防御"), ("LifeTal", "life", "生命") })
            {
                ItemModel row = Child(ts.itemParent, t.Item1, typeof(ItemModel)).GetComponent<ItemModel>();
                row.itemFd = t.Item2;
                row.itemName = t.Item3;
            }
            StoreDialog sd = Make(dlg, "storeHouse", typeof(StoreHouse)).GetComponent<StoreHouse>().sDialog;
            for (int i = 0; i < 10; i++)
            {
                GameObject slot = Child(sd.transform, "skill" + i, typeof(PKCanMoInfoDown));
                Child(slot.transform, "Image", typeof(Image));
                sd.skillDesDowns.Add(slot.GetComponent<PKCanMoInfoDown>());
            }
            ZhuZao zz = Make(dlg, "zhuzao", typeof(ZhuZao)).GetComponent<ZhuZao>();
            zz.wpItem = Child(zz.transform, "wpItem", typeof(WuPinGmselect)).GetComponent<WuPinGmselect>();   // its own row template, active as a prefab's
            zz.addZBButtons = zz.addZBButtons.Take(5).ToArray();
            zz.addJYButtons = zz.addJYButtons.Take(2).ToArray();
        }
        // One friends panel at Window/firents for HttpGetMsg.FC, both AddFriends' FC, ChatSelectMos and the friends
        // button; AddFriend fills its four recommendation slots (tJFriends); ChatGetMessage.leftClick picks
        // the channel by its five tabs (btns: all, world, tribe, team, system); FriendInvitation.Awake wires
        // the five chests under boxParent
        {
            GameObject firents = Make(window, "firents", typeof(FirendsControls));
            GameObject add = Make(Child(firents.transform, "bg").transform, "selectFirendWindow", typeof(AddFriend));
            Transform tj = Child(add.transform, "tj").transform;
            for (int i = 0; i < 4; i++) add.GetComponent<AddFriend>().tJFriends.Add(Child(tj, i.ToString(), typeof(FirendItem)).GetComponent<FirendItem>());
            Link<HttpGetMsg>("FC", firents);
            foreach (AddFriend af in new[] { add.GetComponent<AddFriend>(), AppGlobal.UM.SUI.af }) af.FC = firents.GetComponent<FirendsControls>();
            GameObject chat = Make(window, "Chat", typeof(ChatGetMessage));
            Transform tabs = Child(chat.transform, "tabs").transform;
            foreach (string tab in new[] { "all", "world", "buluo", "duiwu", "sys" }) chat.GetComponent<ChatGetMessage>().btns.Add(Child(tabs, tab, typeof(Button)).GetComponent<Button>());
            GameObject yaoQing = Make(window.Find("dialog"), "yaoQing", typeof(FriendInvitation));
            for (int i = 1; i <= 5; i++) Child(yaoQing.GetComponent<FriendInvitation>().boxParent, "box" + i, typeof(Button), typeof(Image));
        }
        // HuoYue.goTask ("daTi", "daoMu") opens the quiz and the dig board that SmallAssistant finds at
        // Window/dialog/dati and Window/dialog/kaoGu; Bao sits on KaoGu's Animator (animation event hideWp)
        {
            Transform dlg = window.Find("dialog");
            GameObject dati = Make(dlg, "dati", typeof(DaTi));
            GameObject kaoGu = Make(dlg, "kaoGu", typeof(KaoGu));
            kaoGu.GetComponent<KaoGu>().anim.gameObject.AddComponent<Bao>();
            GameObject huoyue = Make(dlg, "huoyue", typeof(HuoYue));
            // HuoYue.Awake: one chest button a child of heshuo (five chests)
            GameObject heshuo = Child(huoyue.transform, "heshuo");
            for (int i = 0; i < 5; i++) Child(heshuo.transform, "box" + i, typeof(Button));
            Link<HuoYue>("daTiGm", dati);
            Link<HuoYue>("daoMuGm", kaoGu);
        }
        // ShowFuli (the 福利 button Window/ScenceWinowMain/fuLi that HuoYue, Backpacks and openServiceActivities
        // find): its top-up screen CZJM stays shut until HuoDongCtrl opens it
        GameObject fuLi = Child(window.Find("ScenceWinowMain"), "fuLi", typeof(ShowFuli));
        Link<ShowFuli>("CZJM", Make(fuLi.transform, "CZJM"));
        // openServiceActivities (the server-launch events panel): its entry buttons switch between the page
        // holding Info and the (shut) page holding InfoImage
        GameObject kaiFu = Make(window.Find("dialog"), "kaiFuHuoDong", typeof(openServiceActivities));
        Link<openServiceActivities>("Info", Child(Child(kaiFu.transform, "textPage").transform, "Info", typeof(Text)));
        Link<openServiceActivities>("InfoImage", Child(Make(kaiFu.transform, "imagePage").transform, "InfoImage", typeof(RawImage)));
        // The adventure (Window/Adventure: Adventure, MaoXianControl, LevelControl): MaoXianControl.Awake takes each map
        // page's first ten children as its stage buttons and, like PKControl.pkOver, colours the star Images under a
        // button's "Grade" up to its star count (3); NewPlayerGuide presses Window/Adventure/luosende/<n>;
        // Adventure.refreshUI fills four icons in the reward row. It wakes at Adventure.openLevel (after the login).
        // The world map (Window/maps, MapControl): Awake takes children 1..n-2 as the 7 areas of getKeyByLevel.
        // The formation (Window/dialog/buZhens): BuZhenSelectMonster counts 8 slots whose first child, named by
        // its index, is dragged (BuZhenDropMe.OnDrop parses both names); positions "1".."9" are the drop targets.
        // NewPlayerGuide starts coroutines (addEvent…), so it is live and knows these screens.
        {
            GameObject adv = Make(window, "Adventure");
            var pages = new List<GameObject>();
            foreach (string p in new[] { "luosende", "baiYangGu", "daLaRan", "bianYuan", "heiSe", "hanYu", "chengHai" })
            {
                GameObject page = Make(adv.transform, p);
                for (int i = 1; i <= 10; i++)
                {
                    Transform grade = Child(Child(page.transform, i.ToString(), typeof(Button)).transform, "Grade").transform;
                    for (int s = 1; s <= 3; s++) Child(grade, "star" + s, typeof(Image));
                }
                Child(page.transform, "AllStart", typeof(Text));
                pages.Add(page);
            }
            Adventure av = adv.AddComponent<Adventure>();
            av.levelList = pages;
            Transform icons = Child(av.getRewardItem.transform, "RewardImagePanel").transform;
            for (int i = 1; i <= 4; i++) Child(icons, i.ToString(), typeof(Image));
            adv.AddComponent<MaoXianControl>().lv = pages.ConvertAll(p => p.transform).ToArray();
            GameObject maps = Make(window, "maps");
            foreach (string a in new[] { "bg", "luoSenDe", "baiYangGu", "daLaRan", "bianYuan", "heiSe", "hanYu", "chengHai", "close" }) Child(maps.transform, a, typeof(Button));
            MapControl mc = maps.AddComponent<MapControl>();
            mc.currentLevParPre.transform.SetParent(window, false);
            mc.exoticImage.SetParent(window, false);
            av.maps = maps;
            GameObject buZhens = Make(window.Find("dialog"), "buZhens");
            Transform bg = Child(buZhens.transform, "bg").transform;
            GameObject left = Child(bg, "leftSelect");
            Transform gw = Child(left.transform, "selectMonsters").transform;
            for (int i = 0; i < 8; i++)
            {
                Transform slot = Child(gw, i == 0 ? "0" : "0 (" + i + ")").transform;
                Child(slot, i.ToString(), typeof(BuZhenDragMe), typeof(Button));
                Child(slot, "bg");
                Make(slot, "isChuZhan");
            }
            BuZhenSelectMonster sel = left.AddComponent<BuZhenSelectMonster>();
            sel.parentGw = gw;
            PkPostion pos = Child(bg, "pkPostion", typeof(PkPostion)).GetComponent<PkPostion>();
            for (int i = 1; i <= 9; i++)
            {
                BuZhenDropMe d = Child(pos.postionParent, i.ToString(), typeof(BuZhenDropMe)).GetComponent<BuZhenDropMe>();
                d.buZhenSelectMonster = sel;
                d.pkPostion = pos;
            }
            NewPlayerGuide guide = AppGlobal.UM.newPlayerGuide;
            GameObject blankAv = guide.AV.gameObject;
            guide.AV = av;
            UnityEngine.Object.Destroy(blankAv);
            Link<NewPlayerGuide>("buZhenGm", buZhens);
            Link<NewPlayerGuide>("buzhenGm", buZhens);
            guide.gameObject.SetActive(true);
        }
        // JiangLi (the battle's reward panel PKControl.JL): each setter shows its line's row (the text's parent), and
        // PaiWei, DanTiao and KofFifger hide the item row (wpImg's parent, with wpTxt) for a reward without an item
        {
            JiangLi jl = AppGlobal.UM.PC.JL;
            Transform wp = Child(jl.transform, "wp").transform;
            jl.wpImg.transform.SetParent(wp, false);
            jl.wpTxt.transform.SetParent(wp, false);
            foreach (Text t in new[] { jl.expTxt, jl.jinbiTxt, jl.mingWangTxt }) t.transform.SetParent(Child(jl.transform, t.name.Replace("Txt", "")).transform, false);
        }
        // SeeUserInfo (the profile card UM.SUI) shows the title's row (chengHaoTxt's parent) only for a player with a title
        AppGlobal.UM.SUI.chengHaoTxt.transform.SetParent(Child(AppGlobal.UM.SUI.transform, "chengHao").transform, false);
        // PaiWei.initP fills its two ranked slots pa1 / pa2, panels shown on the ranked screen Window/dialog/paiwei
        {
            GameObject paiwei = Make(window.Find("dialog"), "paiwei");
            PaiWeiModel pa1 = Child(paiwei.transform, "pa1", typeof(PaiWeiModel)).GetComponent<PaiWeiModel>();
            PaiWeiModel pa2 = Child(paiwei.transform, "pa2", typeof(PaiWeiModel)).GetComponent<PaiWeiModel>();
            PaiWei pw = paiwei.AddComponent<PaiWei>();
            pw.pa1 = pa1;
            pw.pa2 = pa2;
        }
        // HuoYue.goTask opens the screens of its tasks
        Link<HuoYue>("firendGm", Lookup("Window/firents"));
        Link<HuoYue>("paiWeiGm", Lookup("Window/dialog/paiwei"));
        Link<HuoYue>("MapGm", Lookup("Window/maps"));
    }

    // an active child carrying the given components
    static GameObject Child(Transform parent, string name, params System.Type[] scripts)
    {
        GameObject go = Make(parent, name);
        foreach (System.Type t in scripts)
        {
            go.AddComponent(t);
        }
        go.SetActive(true);
        return go;
    }
}
