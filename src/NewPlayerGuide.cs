/*
 * Runs the new-player tutorial as a chain of scripted dialogues and single highlighted buttons.
 * Each step hands a list of TalkContentModel lines to AppGlobal.UM.TK.startTk, whose callback
 * carries the chain on. It then lifts one button onto the newPlayerView overlay, either the real
 * button through addEvent2 or addEvent3, or a clone through addEvent, and puts the selectTf marker
 * at that button's position. Only one button is highlighted at a time, because tempButton,
 * tempParent and HierarchyNum are single shared fields. So each click handler first calls
 * clearClick to destroy the clone or return the real button, and only then arms the next step.
 * Entry points include firstGuideTalk, BeginLev for scripted battles, maoXianOverTalk for
 * per-level rewards after adventure stages, and the goHuoDong family for activity panels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using LitJson;

/// <summary>
/// A MonoBehaviour because the chain relies on Invoke and StartCoroutine. Several steps are
/// scheduled with Invoke by method-name string, so renaming such a method silently stops that step.
/// </summary>
public class NewPlayerGuide : MonoBehaviour
{
    /// <summary>
    /// Sprite drawn by ShowHand for the bobbing pointer hand.
    /// </summary>
    public Sprite handImage;
    /// <summary>
    /// Click counter for Up3XiBao. The step only advances on the third click, and the counter is
    /// then reset to 0.
    /// </summary>
    private int count2 = 0;
    /// <summary>
    /// Only its parent is used, and that parent is hidden once the creation steps are finished.
    /// </summary>
    public Transform createMoesterGo;
    /// <summary>
    /// Set while the first or second formation step is active, so CloseBuZhenNewPlayer only tears
    /// down the highlight when the guide opened it.
    /// </summary>
    private bool isNewPlayerInBuZhen = false;

    /// <summary>
    /// One-shot gate for OverNewPlayer. It is set by ShowBuZhenNewPlayer2 and cleared after the
    /// closing dialogue has been started.
    /// </summary>
    private bool isFistOverBuZhen3 = false;
    /// <summary>
    /// Activity child name, optional dialogue and follow-up action stored by goHuoDong and read
    /// later by goHuoDongClick and removeHuodongClick. A second goHuoDong call before the chain
    /// ends overwrites them.
    /// </summary>
    private string huodong_name;
    private List<TalkContentModel> m_talk;
    private UnityAction m_action;
    /// <summary>
    /// Pointer hands created by ShowHand. Callers destroy element 0 and clear the list, so at most
    /// one hand is expected to exist at a time.
    /// </summary>
    private List<GameObject> handGoInScence = new List<GameObject>();
    /// <summary>
    /// Armed by DanTiaoZhiWang and consumed by DantiaoClick_Click1, so that panel's explanation
    /// plays only once.
    /// </summary>
    private bool isNewDanTiao = false;
    public GameObject buZhenGm;
    public GameObject buZhenNewPlayer;
    public GameObject shiWuLianGo;

    /// <summary>
    /// Parent that clearClick or clearClick3 returns tempButton to. For addEvent clones it is the
    /// overlay itself. For addEvent2 and addEvent3 it is the button's original parent.
    /// </summary>
    private Transform tempParent;
    public Button shiwulian;
    /// <summary>
    /// The button currently lifted onto the overlay, or a clone of it. The add coroutines assign it
    /// only after their wait, so code running right after an add call still sees the previous
    /// button.
    /// </summary>
    public Button tempButton;
    /// <summary>
    /// Adventure view whose levelList entries hold the "gm" mini-game buttons unlocked in
    /// maoXianOverTalk cases 11, 21 and 31.
    /// </summary>
    public Adventure AV;
    public GameObject buzhenGm;
    /// <summary>
    /// Used as an anchor in the shop: its parent holds the category buttons ("xibao", "pangushi")
    /// and its grandparent holds "shop/content".
    /// </summary>
    public Button shopItemBt;
    public Button huodongBt;
    public Button monsterItemBt;
    /// <summary>
    /// Objects hidden before activity, item-scroll and main-window guidance starts.
    /// </summary>
    public GameObject[] shiwulianNeedCloses;
    /// <summary>
    /// Original sibling index recorded by addEvent2, so clearClick can put the real button back in
    /// the same place in its parent.
    /// </summary>
    private int HierarchyNum;
    /// <summary>
    /// Set when maoXianOverTalk case 9 starts the treasure-map activity guide.
    /// </summary>
    public bool isKaoGuGoing = false;

    /// <summary>
    /// Plays a four-line story exchange and passes the caller's handler as the talk callback, so
    /// the caller decides what follows.
    /// </summary>
    public void firstPk(Talk.mHandle fun)
    {
        List<TalkContentModel> lis3 = new List<TalkContentModel>();

        lis3.Add(new TalkContentModel { nickName = "精灵之主", content = "纳斯，不要被心魔所惑，再这样下去，你会化身为魔！！", headId = "114", isLeft = true });
        lis3.Add(new TalkContentModel { nickName = "纳斯", content = "这个世界弱肉强食，我不变强就会变成别人的午餐，你这个高高在上的一族之主怎么会明白！", headId = "88", isLeft = false });
        lis3.Add(new TalkContentModel { nickName = "精灵之主", content = "但你即将迈进的是，是毁灭之路！不但会毁灭你自己，还会毁灭这个世界！", headId = "114", isLeft = true });
        lis3.Add(new TalkContentModel { nickName = "纳斯", content = "你是害怕我会消灭你的族人是吧？哈哈哈哈，不疯魔不成活！灭世又何妨？！", headId = "88", isLeft = false });

        AppGlobal.UM.TK.startTk(lis3, fun);
    }

    /// <summary>
    /// First step of the whole tutorial: two lines of introduction, then the gene-extraction button
    /// is highlighted.
    /// </summary>
    public void firstGuideTalk()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "欢迎来到《达尔文进化岛》，要在这片岛上生存，最基础的就是获得<color=yellow>细胞</color>和<color=yellow>基因</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "那么先获取你第一颗基因吧！", headId = "2", isLeft = false });

        // addEvent2 moves the real "tiqu" button onto the overlay, so the game's own handlers
        // still run on the click in addition to jiyinChouQuOver.
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            //点击集印抽取
            addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/tiqu").GetComponent<Button>(), new UnityAction(jiyinChouQuOver), 0.13f);
        });
    }

    /// <summary>
    /// Returns "tiqu" to its place, then points at the fight button inside the extraction dialog.
    /// </summary>
    private void jiyinChouQuOver()
    {

        clearClick(jiyinChouQuOver, false);
        // 添加点击抽取按钮的手的动画

        //抽取
        addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/jiYin/fightBtn").GetComponent<Button>(), new UnityAction(jiyinChouBtOver), 0.13f);
    }

    /// <summary>
    /// Only clears the highlight. This class never calls jiyinChouBtOver2 itself, so the chain
    /// stops here until that public method is invoked.
    /// </summary>
    private void jiyinChouBtOver()
    {
        clearClick(jiyinChouBtOver, false);
    }

    /// <summary>
    /// Next stage of the gene flow: highlights the extraction dialog's close button.
    /// </summary>
    public void jiyinChouBtOver2()
    {
        clearClick(jiyinChouBtOver2, false);

        addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/close").GetComponent<Button>(), new UnityAction(jiyinChouBtOver3), 0.13f);
    }

    /// <summary>
    /// After the dialog closes, explains genes and then leads to the Monster tool button.
    /// </summary>
    private void jiyinChouBtOver3()
    {
        clearClick(jiyinChouBtOver3, false);

        //进行对话
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "恭喜，你已经获得了一颗<color=yellow>基因</color>，你可以为生物装备上合适的<color=yellow>基因</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "装备<color=yellow>基因</color>后在战斗中能<color=yellow>进化</color>为该基因生物并获得其<color=yellow>能力</color>", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {

            //点击生物
            addEvent2(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(), new UnityAction(monWpClick2), 0.13f);
        });
    }
    /// <summary>
    /// tempButton briefly holds the real equipment slot. addEvent clones it, and its coroutine
    /// replaces tempButton with the clone, which monWpClick3 then destroys.
    /// </summary>
    public void monWpClick2()
    {
        clearClick(monWpClick2, false);
        //装备按钮
        tempButton = GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>();
        addEvent(tempButton, monWpClick3, 0.13f);
    }
    /// <summary>
    /// Destroys the slot clone and offers a clone of the confirm button.
    /// </summary>
    public void monWpClick3()
    {
        clearClick(monWpClick3, true);

        // 添加确定按钮
        addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), monWpClick3Over, 0.13f);

    }

    /// <summary>
    /// Destroys the confirm clone and highlights the real close button of the monster panel.
    /// </summary>
    public void monWpClick3Over()
    {
        clearClick(monWpClick3Over, true);


        //返回地图按钮
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), new UnityAction(mapClick), 0.13f);
    }

    /// <summary>
    /// Shared "go to the next adventure point" step. It is also called directly from toFirstMaoLv3,
    /// OverFirstChengJiu, OverShiWuLian5 and clickAtkTF1, and it first clears any highlight still
    /// active.
    /// </summary>
    public void mapClick()
    {
        //地图
        clearClick(mapClick, false);
        // FindChild under "Window" also finds an inactive Adventure panel, where GameObject.Find
        // would return null. If the panel is already open, the map buttons are skipped.
        if (GameObject.Find("Window").transform.FindChild("Adventure").gameObject.activeSelf)
        {
            luoSenDePointClick();
        }
        else
        {
            addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/maps").GetComponent<Button>(), new UnityAction(luoSenDeClick), 0.13f);
        }
    }

    /// <summary>
    /// Second hop of the map route: from the world map to the Luosende area.
    /// </summary>
    public void luoSenDeClick()
    {
        //移除地图按钮符 添加洛森的按钮符
        clearClick(luoSenDeClick, false);
        addEvent2(GameObject.Find("Window/maps/luoSenDe").GetComponent<Button>(), new UnityAction(luoSenDePointClick), 0.16f);
    }

    /// <summary>
    /// Picks the point whose child name equals the current adventure level. For example,
    /// maoxianLevel 3 highlights "Window/Adventure/luosende/3".
    /// </summary>
    public void luoSenDePointClick()
    {

        clearClick(luoSenDePointClick, false);
        addEvent2(GameObject.Find("Window/Adventure/luosende/" + AppGlobal.UM.maoxianLevel).GetComponent<Button>(), new UnityAction(luoSenDePoint1Over), 0.16f);

    }

    /// <summary>
    /// Ends the route. The level then starts through the game's own handler on the real button.
    /// </summary>
    public void luoSenDePoint1Over()
    {
        clearClick(luoSenDePoint1Over, false);
    }

    /// <summary>
    /// Scheduled by BeginLev(1) eleven seconds into the first battle. Setting isGoPkAnim to false
    /// holds the battle animation while the lines are shown.
    /// </summary>
    public void ShowJinHuaZhi()
    {
        List<TalkContentModel> lis22 = new List<TalkContentModel>();
        AppGlobal.UM.PC.isGoPkAnim = false;

        lis22.Add(new TalkContentModel { nickName = "指引者", content = "你的生物每一次行动，都会增加与<color=yellow>【悟性】</color>等量的<color=yellow>进化值</color>（悟性可以在战斗中，点击你的生物查看）", headId = "2", isLeft = false });
        lis22.Add(new TalkContentModel { nickName = "指引者", content = "每杀死一只怪物进化值增加50。当进化值达到<color=yellow>100</color>，怪物就会<color=yellow>进化</color>", headId = "2", isLeft = false });

        // GameObject.Find returns null for a missing or inactive path, so the evolution bar under
        // the animation view is used when the left slot 2 bar cannot be found.
        if (GameObject.Find("Window/PK/left/2/gw/shengming/jh") == null)
        {
            Transform tf = GameObject.Find("Window/PK/animView/gw/shengming/jh").transform;
            ShowHand(tf, 80);
        }
        else
        {
            Transform tf = GameObject.Find("Window/PK/left/2/gw/shengming/jh").transform;
            ShowHand(tf, 80);
        }
        AppGlobal.UM.TK.startTk(lis22, delegate ()
        {
            // Waits one second after the dialogue before removing the hand and resuming the fight.
            Invoke("JinHuaOver", 1f);
        });
    }

    /// <summary>
    /// Removes the single hand from ShowHand and restarts the paused battle.
    /// </summary>
    public void JinHuaOver()
    {
        Destroy(handGoInScence[0]);
        handGoInScence.Clear();

        BeginPK();
    }

    /// <summary>
    /// Called from maoXianOverTalk case 3. It starts a clone-based route back out of the adventure
    /// map toward the shop.
    /// </summary>
    public void CloseLuoSenDe()
    {
        addEvent(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(), new UnityAction(CloseMaps), 0.13f);
    }

    /// <summary>
    /// Destroys the previous clone and offers a clone of the world map's close button.
    /// </summary>
    public void CloseMaps()
    {
        clearClick(CloseMaps, true);
        addEvent(GameObject.Find("Window/maps/close").GetComponent<Button>(), new UnityAction(OpenShop), 0.13f);
    }

    /// <summary>
    /// From the main screen, highlights the real trade button to open the shop.
    /// </summary>
    private void OpenShop()
    {
        clearClick(OpenShop, true);
        addEvent2(GameObject.Find("Window/NamalTools/Tools/jiaoyi").GetComponent<Button>(), new UnityAction(shopItemClick1), 0.13f);
    }

    /// <summary>
    /// Explains the shop, then highlights the cell category button, a sibling of shopItemBt.
    /// </summary>
    private void shopItemClick1()
    {
        clearClick(shopItemClick1, false);

        List<TalkContentModel> lis2 = new List<TalkContentModel>();

        lis2.Add(new TalkContentModel { nickName = "指引者", content = "这里是进化岛的商店，道具购买，生物交易等操作都在这里完成", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis2, delegate ()
        {
            addEvent2(shopItemBt.transform.parent.Find("xibao").GetComponent<Button>(), new UnityAction(OverXiBaoClick), 0.13f);
        });
    }

    /// <summary>
    /// Only clears the highlight. The cell explanation continues when ChoiceNormalXiBao is called.
    /// </summary>
    private void OverXiBaoClick()
    {
        clearClick(OverXiBaoClick, false);
    }

    /// <summary>
    /// After the cell explanations, blocks input with the overlay and disables the shop grid. The
    /// first item is then lifted out without the remaining items reflowing into its slot.
    /// </summary>
    public void ChoiceNormalXiBao()
    {
        clearClick(ChoiceNormalXiBao, false);

        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>【细胞】</color>：这里出售八大种族的细胞，是你们造物者最常来的地方。", headId = "2", isLeft = false });

        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>【细胞】</color>：想要拥有更多的生物搭配，那就购买细胞去研究出更为强大的生物吧！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
            shopItemBt.transform.parent.parent.Find("shop/content").GetComponent<GridLayoutGroup>().enabled = false;
            // Runs ShopBtDelay 0.1 seconds later by name, after the grid has been disabled.
            Invoke("ShopBtDelay", 0.1f);
        });
    }

    /// <summary>
    /// Highlights the first item of the shop content. The longer 0.2-second wait gives the panel
    /// time to settle before the item is lifted.
    /// </summary>
    private void ShopBtDelay()
    {
        addEvent2(shopItemBt.transform.parent.parent.Find("shop/content").GetChild(0).GetComponent<Button>(), new UnityAction(BuyXiBao1), 0.2f);
    }

    /// <summary>
    /// Shared by the first and second cell purchase. It re-enables the grid only after clearClick
    /// has put the item back, so the layout reflows around the restored item.
    /// </summary>
    private void BuyXiBao1()
    {
        shopItemBt.transform.parent.parent.Find("shop/content").GetComponent<GridLayoutGroup>().enabled = true;
        clearClick(BuyXiBao1, false);

        // Reads the displayed gold as an int. For example, a text of "3000" is below 4200, so a
        // message is shown and the chain stops, with the overlay already hidden by clearClick.
        if (int.Parse(GameObject.Find("Window/ScenceWinowMain/info/jinbi/jinbi").GetComponent<Text>().text) < 4200)
        {
            AppGlobal.UM.messageRect.showMessage("你的金币数量不足");
            return;
        }

        addEvent2(GameObject.Find("Window/dialog/shops/infoPage/bg/submit").GetComponent<Button>(), new UnityAction(CloseXiBaoShop), 0.13f);

        // tempButton is still the shop item here, because addEvent2's coroutine has not yet stored
        // the submit button, so this keeps that item as the first child of the grid.
        tempButton.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// After the purchase is submitted, highlights the shop's close button.
    /// </summary>
    private void CloseXiBaoShop()
    {
        clearClick(CloseXiBaoShop, false);

        //添加点击创照按钮
        addEvent2(GameObject.Find("Window/dialog/shops/close").GetComponent<Button>(), new UnityAction(FirstOpenChuangZhao), 0.13f);
    }

    /// <summary>
    /// Leads from the main screen's item scroll into the creation panel.
    /// </summary>
    private void FirstOpenChuangZhao()
    {
        clearClick(FirstOpenChuangZhao, false);
        addEvent2(GameObject.Find("Window/ScenceWinowMain/itemScroll/createMonster").GetComponent<Button>(), new UnityAction(UpXiBao), 0.13f);
    }

    /// <summary>
    /// Checks the owned count shown for the first cell type. Creating needs three cells, matching
    /// the three clicks Up3XiBao waits for. For example, a text of "2" shows the shortage message
    /// and ends the chain.
    /// </summary>
    private void UpXiBao()
    {
        clearClick(UpXiBao, false);

        if (int.Parse(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0/Text").GetComponent<Text>().text) < 3)
        {
            AppGlobal.UM.messageRect.showMessage("你的细胞数量不足，请去购买细胞后进行创造操作");
            return;
        }

        //开启选中按钮
        addEvent2(GameObject.Find("Window/dialog/createMoester/xibaoMons/source/0").GetComponent<Button>(), new UnityAction(Up3XiBao), 0.13f);
    }

    /// <summary>
    /// The listener stays on the cell button across clicks. Clicks 1 and 2 only raise count2. The
    /// third click clears the highlight, resets count2 to 0 and offers a clone of the submit
    /// button.
    /// </summary>
    private void Up3XiBao()
    {
        count2++;
        if (count2 < 3)
        {
            return;
        }

        clearClick(Up3XiBao, false);
        count2 = 0;

        //开启创造按钮
        addEvent(GameObject.Find("Window/dialog/createMoester/xibaoMons/submit").GetComponent<Button>(), new UnityAction(ChuangZhaoNormalShengWu), 0.13f);
    }

    /// <summary>
    /// Destroys the submit clone. The result dialog is handled when OverFirstChuangZhao is called.
    /// </summary>
    private void ChuangZhaoNormalShengWu()
    {


        clearClick(ChuangZhaoNormalShengWu, true);

        AppGlobal.UM.selectTf.gameObject.SetActive(false);
    }

    /// <summary>
    /// Offers a clone of the result dialog's OK button after the first creation.
    /// </summary>
    public void OverFirstChuangZhao()
    {
        addEvent(GameObject.Find("Window/dialog/createMoester/result/ok/ok").GetComponent<Button>(), new UnityAction(overFirstCreateMoester), 0.13f);
    }

    /// <summary>
    /// Explains that a second monster needs a higher food-chain level, then sends the player to the
    /// food-chain challenge.
    /// </summary>
    public void overFirstCreateMoester()
    {
        clearClick(overFirstCreateMoester, true);

        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "恭喜你成功创造出了你第一只生物！除了使用细胞创造，在野外还有可能捕抓到稀有生物噢。有许多野生的生物，是无法使用细胞创造的！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "但是现在你还不能上阵你的新生物", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { content = "为什么呢？", isLeft = true });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "因为必须达到指定的<color=yellow>食物链等级</color>才能同时召唤2只生物上场", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "为了出战你的第二个伙伴，我们要先去挑战<color=yellow>食物链</color>增加自己的出战数量！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            ReadyToShiWuLian();
        });
    }

    /// <summary>
    /// Also reached from ShiWuLian2Talk. The clearClick call hides the overlay and returns any real
    /// button still lifted before the creation panel is closed.
    /// </summary>
    private void ReadyToShiWuLian()
    {

        clearClick(ReadyToShiWuLian, false);

        // setActiveForAnim hides the creation panel's parent before the food-chain button is
        // offered.
        AppGlobal.UM.setActiveForAnim(createMoesterGo.parent.gameObject, false);
        //点击使命
        addEvent(GameObject.Find("Window/ScenceWinowMain/itemScroll/shiwulian").GetComponent<Button>(), new UnityAction(OpenShiWuLian), 0.13f);
    }

    /// <summary>
    /// Destroys the item-scroll clone and offers a clone of the single-challenge button.
    /// </summary>
    private void OpenShiWuLian()
    {
        clearClick(OpenShiWuLian, true);
        //开启挑战1次按钮
        addEvent(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), new UnityAction(OpenShiWuLianEnd), 0.13f);

    }

    /// <summary>
    /// Destroys the challenge clone. The battle itself is run by the food-chain panel.
    /// </summary>
    private void OpenShiWuLianEnd()
    {
        clearClick(OpenShiWuLianEnd, true);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);


    }

    /// <summary>
    /// Played after the first food-chain win. It hides the food-chain panel and leads to the
    /// formation tool.
    /// </summary>
    public void firstOverShiWuLian()
    {
        List<TalkContentModel> lis2 = new List<TalkContentModel>();


        lis2.Add(new TalkContentModel { nickName = "指引者", content = "你已经达到了食物链2级，可以同时上阵2只生物了，赶紧试一试吧", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis2, delegate ()
        {

            shiWuLianGo.SetActive(false);

            //开启指引编制
            addEvent2(GameObject.Find("Window/NamalTools/Tools/buZhen").GetComponent<Button>(), new UnityAction(ShowBuZhenNewPlayer), 0.13f);
        });
    }

    /// <summary>
    /// Opens the formation panel and highlights slot "0 (1)/1" so a second monster is placed. The
    /// instruction overlay buZhenNewPlayer is shown with it.
    /// </summary>
    public void ShowBuZhenNewPlayer()
    {

        clearClick(ShowBuZhenNewPlayer, false);

        AppGlobal.UM.setActiveForAnim(buZhenGm, true);
        // Needs at least two owned monsters. With one, a message is shown and the guide stops with
        // the formation panel open.
        if (UserInfoJH.userMonsters.Values.Count < 2)
        {
            AppGlobal.UM.messageRect.showMessage("你的生物数量不足，请去创造生物后再来进行布阵操作");
            return;
        }

        addEvent2(GameObject.Find("Window/dialog/buZhens/bg/leftSelect/selectMonsters/0 (1)/1").GetComponent<Button>(), new UnityAction(CloseBuZhenNewPlayer), 0.13f);
        buZhenNewPlayer.SetActive(true);
        isNewPlayerInBuZhen = true;
    }

    /// <summary>
    /// Listener of the highlighted slot, and callable from outside this class. The instruction
    /// overlay is always hidden, but the highlight is only returned and moved to the first sibling
    /// position when the guide set isNewPlayerInBuZhen.
    /// </summary>
    public void CloseBuZhenNewPlayer()
    {



        buZhenNewPlayer.SetActive(false);
        if (isNewPlayerInBuZhen)
        {
            clearClick(CloseBuZhenNewPlayer, false);
            tempButton.transform.SetAsFirstSibling();
        }


        isNewPlayerInBuZhen = false;
    }

    /// <summary>
    /// Formation advice after the third adventure stage. It then hides the formation panel and
    /// resumes the map route through mapClick.
    /// </summary>
    public void toFirstMaoLv3()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "非常聪明，不过布阵也是十分注重策略的！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "如果你仔细观察，敌人的攻击顺序，你会发现，敌人是优先攻击你前排的。", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "所以一般情况下，造物者们都会把力量成长比较高的生物放在第一列", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "这样普通攻击都不会伤害到你后排的小伙伴了！你记住了吗？", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "当然，这个岛上也有很多神奇的生物可以无视这个规矩", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
         {
             buzhenGm.SetActive(false);
             mapClick();
         });
    }




    /// <summary>
    /// Scheduled by BeginLev(3) three seconds into that battle. It pauses the battle animation and
    /// starts a four-part explanation of targeting.
    /// </summary>
    private void IntoMaoXian3()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在给你说明进化岛的<color=yellow>攻击机制</color>还有如何观察敌人<color=yellow>生物信息</color>", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            IntoMaoXian3Talk2();
        });
    }

    /// <summary>
    /// Shows the hand 200 units above enemy slot 2 while explaining same-row targeting. Each part
    /// removes its hand before the next part creates one.
    /// </summary>
    private void IntoMaoXian3Talk2()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        ShowHand(GameObject.Find("Window/PK/right/2").transform, 200);
        lis.Add(new TalkContentModel { nickName = "指引者", content = "生物的普通攻击会优先针对位于<color=yellow>前排</color>，<color=yellow>同一行</color>的敌人", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk3();
        });
    }

    /// <summary>
    /// Same pattern for enemy slot 1, with the hand 150 units above, for the adjacent-row rule.
    /// </summary>
    private void IntoMaoXian3Talk3()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        ShowHand(GameObject.Find("Window/PK/right/1").transform, 150);
        lis.Add(new TalkContentModel { nickName = "指引者", content = "当敌人死亡或者前排同一行没有敌人时会优先攻击<color=yellow>前排</color>，<color=yellow>相近一行</color>的敌人", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            IntoMaoXian3Talk4();
        });
    }

    /// <summary>
    /// Same pattern for enemy slot 5, for the rule that the back row is hit only when the front row
    /// is empty.
    /// </summary>
    private void IntoMaoXian3Talk4()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        ShowHand(GameObject.Find("Window/PK/right/5").transform, 200);
        lis.Add(new TalkContentModel { nickName = "指引者", content = "只有敌方前排没有生物存在时，才会对<color=yellow>下一排</color>的敌人进行普通攻击。有一些技能可以直接对后排敌人进行输出", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            InMaoXian3Talk();
        });
    }

    /// <summary>
    /// Two enemy taunts, then the enemy in slot 2 is offered for inspection.
    /// </summary>
    private void InMaoXian3Talk()
    {

        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "怪娃", content = " <color=yellow>魔法攻击</color>对我来说就是挠痒痒~", headId = "47", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "恶犬", content = "<color=yellow>护甲</color>低可是会被我消灭的哟~", headId = "6", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            InMaoXian3Click();
        });
    }

    /// <summary>
    /// Clones the enemy's button. The click shows the info text and keeps the original "gw" object
    /// active.
    /// </summary>
    private void InMaoXian3Click()
    {
        Transform tf = GameObject.Find("Window/PK/right/2/gw").GetComponent<Transform>();
        Button bt = tf.GetComponent<Button>();
        addEvent(bt, delegate ()
        {
            IntoMaoXian3Massage();
            tf.gameObject.SetActive(true);

        }, 0.13f);
    }

    /// <summary>
    /// Destroys the enemy clone. A temporary Button is added to skill slot 1 so it can be
    /// highlighted, because that object has no Button of its own.
    /// </summary>
    private void IntoMaoXian3Massage()
    {
        clearClick(IntoMaoXian3Massage, true);
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "你可以在战斗中查看生物的战斗属性、技能。如果战斗吃力，可以根据敌人的属性进行<color=yellow>克制</color>布阵", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>魔法伤害</color>克制<color=red>护甲</color>高的敌人，良好的<color=yellow>魔抗</color>阵容能克制<color=red>特攻</color>高(魔法伤害)的敌人。还有更多克制方式需要你自己寻找发现", headId = "2", isLeft = false });

        Button button = GameObject.Find("Window/PK/info/skills/1").AddComponent<Button>();
        PKCanMoInfoDown skillInfo = button.GetComponent<PKCanMoInfoDown>();
        // The temporary listener reproduces the slot's own behaviour: it selects the skill and
        // shows the description's parent.
        button.onClick.AddListener(delegate ()
        {
            skillInfo.skillClick();
            skillInfo.descriptionGm.transform.parent.gameObject.SetActive(true);
        });
        AppGlobal.UM.TK.startTk(lis, delegate ()
       {
           addEvent2(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>(), new UnityAction(MaoXian3LookSkill), 0.13f);

       });
    }

    /// <summary>
    /// After the skill lines, resumes the fight and undoes the temporary changes: description
    /// hidden, added Button destroyed, info window closed.
    /// </summary>
    private void MaoXian3LookSkill()
    {
        clearClick(MaoXian3LookSkill, false);

        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "这是生物所拥有的技能，每次使用技能都消耗对应的<color=yellow>魔法值</color>，当魔法值不足时将无法触发技能", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "技能也能相互<color=yellow>克制</color>，当然，这需要你在此生存一段时间之后才能学会", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            BeginPK();
            GameObject.Find("Window/PK/info/skills/1").GetComponent<PKCanMoInfoDown>().descriptionGm.transform.parent.gameObject.SetActive(false);
            Destroy(GameObject.Find("Window/PK/info/skills/1").GetComponent<Button>());
            GameObject.Find("Window/PkEvent").GetComponent<PKControl>().closeMosInfoGm();
        });
    }

    /// <summary>
    /// Called from maoXianOverTalk case 4. It starts the talent-point explanation from the Monster
    /// tool.
    /// </summary>
    private void ReadyToAddQianLi()
    {
        Button ItemBt = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        addEvent2(ItemBt, new UnityAction(openMonsterAddQIanLi), 0.13f);

    }

    /// <summary>
    /// Highlights the talent button. The huigenDia animator is switched off and the dialog forced
    /// to full scale, so it shows at once without its open animation. OverShengWu turns the
    /// animator back on.
    /// </summary>
    private void openMonsterAddQIanLi()
    {
        clearClick(openMonsterAddQIanLi, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/infoData/huigen").GetComponent<Button>(), new UnityAction(openMonsterAddQIanLiClick), 0.13f);
        GameObject.Find("Window/dialog/Monsters/bg/huigenDia").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.FindChild("dialog/Monsters/bg/huigenDia").localScale = Vector3.one;
    }

    /// <summary>
    /// tempButton is still the talent button just restored by clearClick, so this moves it to
    /// sibling index 12 in its original parent.
    /// </summary>
    private void openMonsterAddQIanLiClick()
    {
        clearClick(openMonsterAddQIanLiClick, false);
        tempButton.transform.SetSiblingIndex(12);
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "你可以在这里使用<color=yellow>慧根</color>为生物的主属性加点。生物的主属性有三种，分别是<color=yellow>力量</color>、<color=yellow>敏捷</color>、<color=yellow>魔力</color>", headId = "2", isLeft = false });

        // "maxadd" gets a Button at runtime only so the guide can highlight it. Its listener shows
        // the attached explanation object.
        Button captionBt = GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").AddComponent<Button>();
        captionBt.onClick.AddListener(delegate ()
        {
            captionBt.GetComponent<OnDownScript>().needGm.SetActive(true);
        });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            addEvent2(captionBt, new UnityAction(OpenMonsterCaption), 0.13f);
        });
    }

    /// <summary>
    /// Explains the three main attributes, then hides the explanation, removes the temporary Button
    /// and moves to the recommended-points step.
    /// </summary>
    private void OpenMonsterCaption()
    {
        clearClick(OpenMonsterCaption, false);
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>力量</color>影响生命值、护甲\n<color=yellow>魔力</color>影响魔法值、法抗、特攻、生命值\n<color=yellow>敏捷</color>影响护甲、速度、攻击、生命值", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<OnDownScript>().needGm.SetActive(false);
            Destroy(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/maxadd").GetComponent<Button>());
            // 打开加点对话框
            TuiJianClick();
        });
    }

    /// <summary>
    /// Highlights the recommended-allocation button inside the talent dialog.
    /// </summary>
    private void TuiJianClick()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "如果你不清楚该如何分配点数，可以选择<color=yellow>推荐加点</color>", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            // 添加推荐加点按钮
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/tuiJian").GetComponent<Button>(), new UnityAction(JiaDianOk), 0.13f);
        });
    }

    /// <summary>
    /// Highlights the dialog's OK button once recommended points are chosen.
    /// </summary>
    private void JiaDianOk()
    {
        clearClick(JiaDianOk, false);
        // 添加加点确定按钮
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/huigenDia/huiGenbg/ok").GetComponent<Button>(), new UnityAction(ShuXingShuoMing), 0.13f);
    }

    /// <summary>
    /// Closes the talent dialog and highlights the attribute description area through another
    /// runtime Button. keepUp holds its explanation visible until the click.
    /// </summary>
    private void ShuXingShuoMing()
    {
        clearClick(ShuXingShuoMing, false);

        //返回后 添加属性说明
        Button shuoMingBt = GameObject.Find("Window/dialog/Monsters/bg/shuoMing").AddComponent<Button>();
        //缓存界面渲染
        AppGlobal.UM.closeGmScritp.closeGM(GameObject.Find("Window/dialog/Monsters/bg/huigenDia"));

        shuoMingBt.GetComponent<OnDownScript>().keepUp = true;
        // The click removes the temporary Button and releases keepUp before the description
        // dialogue. Destroy takes effect at the end of the frame, so the following GetComponent
        // still reaches the object.
        addEvent2(shuoMingBt, delegate ()
        {
            Destroy(shuoMingBt);
            shuoMingBt.GetComponent<OnDownScript>().keepUp = false;
            OverShengWu();
        }, 0.13f);
    }

    /// <summary>
    /// Hides the description and re-enables the talent dialog's animator. The close button then
    /// leads back to the next adventure point.
    /// </summary>
    private void OverShengWu()
    {
        clearClick(OverShengWu, false);

        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "这里有各项属性的<color=yellow>详细说明</color>，如果仍然有疑惑的话可以点击这里", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            //返回后 添加返回按钮
            GameObject.Find("Window/dialog/Monsters/bg/shuoMing").GetComponent<OnDownScript>().needGm.SetActive(false);
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), new UnityAction(luoSenDePointClick), 0.13f);
            GameObject.Find("Window/dialog/Monsters/bg/huigenDia").GetComponent<Animator>().enabled = true;
        });
    }

    /// <summary>
    /// Called from maoXianOverTalk case 5. It leads from the Monster tool to the first equipment
    /// slot.
    /// </summary>
    private void MonsterOpenForFirstZhuangBei()
    {
        Button ItemBt = GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>();
        addEvent2(ItemBt, new UnityAction(FirstZhuangBei), 0.13f);
    }

    private void FirstZhuangBei()
    {
        clearClick(FirstZhuangBei, false);
        //添加装备按钮 并添加手的动画
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/rightZhuangBei/selectWupin/0").GetComponent<Button>(), new UnityAction(ZhuangBeiOkClick), 0.13f);

    }

    /// <summary>
    /// The restored equipment slot is moved to sibling index 0 before a clone of the confirm button
    /// is offered.
    /// </summary>
    private void ZhuangBeiOkClick()
    {
        clearClick(ZhuangBeiOkClick, false);
        tempButton.transform.SetSiblingIndex(0);
        //添加装备确定按钮 并添加手的动画
        addEvent(GameObject.Find("Window/dialog/Monsters/bg/OkOrNoDialog/yes").GetComponent<Button>(), new UnityAction(WatchMonGrade), 0.13f);


    }

    /// <summary>
    /// Shows the hand beside the monster's level while explaining that the level cap is twice the
    /// food-chain level, then highlights the close button.
    /// </summary>
    private void WatchMonGrade()
    {
        clearClick(WatchMonGrade, true);

        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在请注意你的<color=yellow>生物等级</color>，生物的等级<color=yellow>上限</color>是你食物链等级的<color=yellow>2倍</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "生物到达等级上限后将<color=yellow>不再获得经验</color>，需要提升食物链等级", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在，我们去挑战下一等级的食物链", headId = "2", isLeft = false });

        Transform tf = GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/infoData/leve").transform;
        ShowHand(tf, 60);

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            //返回地图
            addEvent2(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), new UnityAction(CloseLuoSenDeToShiWuLian3), 0.13f);
        });
    }

    /// <summary>
    /// Clone-based route out of the adventure map, ending at ShiWuLian2Talk.
    /// </summary>
    private void CloseLuoSenDeToShiWuLian3()
    {

        clearClick(CloseLuoSenDeToShiWuLian3, false);
        addEvent(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(), new UnityAction(CloseMapsToShiWuLian2), 0.13f);
    }

    private void CloseMapsToShiWuLian2()
    {
        clearClick(CloseMapsToShiWuLian2, true);
        addEvent(GameObject.Find("Window/maps/close").GetComponent<Button>(), new UnityAction(ShiWuLian2Talk), 0.13f);
    }

    /// <summary>
    /// Announces the story challenge about positioning, then reuses ReadyToShiWuLian to reach the
    /// challenge button.
    /// </summary>
    private void ShiWuLian2Talk()
    {
        clearClick(ShiWuLian2Talk, true);
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "(该关卡为剧情关卡)\n想要通过更高等级的食物链需要一定技巧。接下来的战斗将会为你展示，战斗中布阵<color=yellow>站位</color>的重要性", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            ReadyToShiWuLian();
        });
    }

    /// <summary>
    /// Battle opener for food-chain stage 2: pauses the animation, plays the exchange and resumes
    /// with BeginPK.
    /// </summary>
    public void TalkInShiWuLian2Begin()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> lis3 = new List<TalkContentModel>();
        lis3.Add(new TalkContentModel { nickName = "兽人战士", content = "屠夫你死定了！我带了两个小弟来围殴你", headId = "1", isLeft = true });
        lis3.Add(new TalkContentModel { nickName = "憎恶屠夫", content = "哈哈哈，看你们这群蠢货的<color=yellow>站位</color>，我用技能<color=yellow>【横扫】</color>两下就能把你们干掉！！", headId = "36", isLeft = false });
        lis3.Add(new TalkContentModel { nickName = "兽人战士", content = "小的们，上！", headId = "1", isLeft = true });

        AppGlobal.UM.TK.startTk(lis3, delegate ()
        {
            BeginPK();
        });
    }

    /// <summary>
    /// After stage 2, explains repositioning and offers a clone of the challenge button for stage
    /// 3.
    /// </summary>
    public void Over2ToShiWuLian3()
    {
        List<TalkContentModel> lis3 = new List<TalkContentModel>();
        lis3.Add(new TalkContentModel { nickName = "憎恶屠夫", content = "弱者，<color=yellow>站位</color>都不会是没办法在进化岛生存下去的", headId = "36", isLeft = false });
        lis3.Add(new TalkContentModel { nickName = "兽人战士", content = "你给我等着，我们还会回来的！ ", headId = "1", isLeft = true });
        lis3.Add(new TalkContentModel { nickName = "指引者", content = "根据敌人的属性技能来进行<color=yellow>站位调整</color>，可以获得更好的战斗效果", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis3, delegate ()
        {

            addEvent(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), new UnityAction(IntoShiWuLian3), 0.13f);
        });
    }

    /// <summary>
    /// Destroys the stage 3 challenge clone.
    /// </summary>
    private void IntoShiWuLian3()
    {
        clearClick(IntoShiWuLian3, true);
    }

    /// <summary>
    /// Battle opener for stage 3, with the same pause, talk and resume sequence as stage 2.
    /// </summary>
    public void TalkInShiWuLian3Begin()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> lis3 = new List<TalkContentModel>();
        lis3.Add(new TalkContentModel { nickName = "憎恶屠夫", content = "又是你们，看来上次给你们的教训不够深刻啊", headId = "36", isLeft = false });
        lis3.Add(new TalkContentModel { nickName = "兽人战士", content = "没发现我们已经调整好<color=yellow>站位</color>了吗，小屠夫~我们要蹂躏你了哟，嘻嘻嘻嘻", headId = "1", isLeft = true });
        lis3.Add(new TalkContentModel { nickName = "憎恶屠夫", content = "啊啊啊啊啊！", headId = "36", isLeft = false });

        AppGlobal.UM.TK.startTk(lis3, delegate ()
        {
            BeginPK();
        });
    }

    /// <summary>
    /// Announces the assassination-skill stage and highlights the real challenge button.
    /// </summary>
    public void Over3ToShiWuLian4()
    {
        List<TalkContentModel> lis3 = new List<TalkContentModel>();

        lis3.Add(new TalkContentModel { nickName = "指引者", content = "(该关卡为剧情关卡)\n接下来将会通过战斗说明暗杀类技能的作用", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis3, delegate ()
        {
            addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), new UnityAction(IntoShiWuLian4), 0.13f);
        });
    }

    /// <summary>
    /// Shared by stages 4 and 5. The restored challenge button is moved to the first sibling
    /// position in its panel.
    /// </summary>
    private void IntoShiWuLian4()
    {
        clearClick(IntoShiWuLian4, false);
        tempButton.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Delays the stage 4 explanation by 1.2 seconds after the battle starts.
    /// </summary>
    public void TalkInShiWuLian4Begin()
    {
        Invoke("ShiWuLian4YanShi", 1.2f);
    }

    /// <summary>
    /// Pauses the battle and points at enemy slot 2 to describe front-row tanks.
    /// </summary>
    private void ShiWuLian4YanShi()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "一般前排的敌人会是肉盾型生物，我方生物的普通攻击也只会优先攻击前排的敌人", headId = "2", isLeft = false });
        ShowHand(GameObject.Find("Window/PK/right/2").transform, 200);
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            ShiWuLian4YanShi2();


        });
    }

    /// <summary>
    /// The hand over enemy slot 8 stays for all three lines and is removed just before the battle
    /// resumes.
    /// </summary>
    private void ShiWuLian4YanShi2()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "如果敌方<color=yellow>后排</color>生物拥有<color=yellow>高伤害</color>或者<color=yellow>群体攻击</color>的技能，敌方前排生物会给后排生物争取到大量输出时间，给我方造成大量伤害", headId = "2", isLeft = false });
        ShowHand(GameObject.Find("Window/PK/right/8").transform, 200);

        lis.Add(new TalkContentModel { nickName = "指引者", content = "因此需要把<color=yellow>后排</color>敌人作为首要打击<color=yellow>目标</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "此时，我方生物是否拥有<color=yellow>暗杀</color>或者对<color=yellow>后排</color>生物进行打击效果的技能，对战斗有决定<color=yellow>胜负</color>的影响", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            BeginPK();
        });
    }

    /// <summary>
    /// After stage 4, offers a clone of the food-chain close button as the way to the skill screen.
    /// </summary>
    public void OverShiWuLian4()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在想了解你怪物的<color=yellow>技能</color>了吗？跟我来吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            addEvent(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(), new UnityAction(OpenMonsterForSkill), 0.13f);
        });
    }

    /// <summary>
    /// Destroys the close clone and offers a clone of the Monster tool button.
    /// </summary>
    private void OpenMonsterForSkill()
    {
        clearClick(OpenMonsterForSkill, true);
        addEvent(GameObject.Find("Window/NamalTools/Tools/Monster").GetComponent<Button>(), new UnityAction(LookSkillInMonster), 0.13f);
    }

    /// <summary>
    /// Highlights the real skills tab inside the monster info page.
    /// </summary>
    private void LookSkillInMonster()
    {
        clearClick(LookSkillInMonster, true);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/Skills/Text (1)").GetComponent<Button>(), new UnityAction(SkillClick), 0.13f);
    }

    /// <summary>
    /// Highlights the first skill entry.
    /// </summary>
    private void SkillClick()
    {
        clearClick(SkillClick, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/titleTools/jiNengInfo/0").GetComponent<Button>(), new UnityAction(SkillClickTalk), 0.13f);
    }

    /// <summary>
    /// The restored skill entry is placed at sibling index 1 before the countering advice is shown.
    /// </summary>
    private void SkillClickTalk()
    {
        clearClick(SkillClickTalk, false);

        tempButton.transform.SetSiblingIndex(1);
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "在这里可以查看你生物的技能信息，对生物技能的充分认识是成为进化岛强者的重要一步", headId = "2", isLeft = false });

        lis.Add(new TalkContentModel { nickName = "指引者", content = "当敌人的生物有<color=yellow>克制</color>你生物的技能时，你需要选择能<color=yellow>反制</color>对方技能的生物上阵", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "比如对方拥有【附力】这一类能极大加强友军伤害技能的生物，可以选择上阵拥有群体净化技能的生物以克制", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            addEvent(GameObject.Find("Window/dialog/Monsters/bg/close").GetComponent<Button>(), new UnityAction(ShowChengJiu), 0.13f);
        });
    }

    /// <summary>
    /// Leads to the achievements button on the main screen.
    /// </summary>
    private void ShowChengJiu()
    {
        clearClick(ShowChengJiu, true);

        //添加点击成就
        addEvent(GameObject.Find("Window/ScenceWinowMain/chengJiu").GetComponent<Button>(), new UnityAction(ChengJiuIsFirstShow), 0.13f);
    }

    /// <summary>
    /// Destroys the achievements clone. The reward step runs through GetFirstChengJiu.
    /// </summary>
    private void ChengJiuIsFirstShow()
    {
        clearClick(ChengJiuIsFirstShow, true);
    }

    /// <summary>
    /// Coroutine that waits one frame and then checks the first achievement entry. If its "bt"
    /// reward button is inactive, it ends without a highlight.
    /// </summary>
    public IEnumerator GetFirstChengJiu()
    {
        yield return null;

        if (!GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).FindChild("bt").gameObject.activeSelf)
        {
            yield break;
        }
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).FindChild("bt").GetComponent<Button>(), new UnityAction(OverFirstChengJiu), 0.13f);
    }

    /// <summary>
    /// After the reward, highlights the achievement close button and returns to the map route.
    /// </summary>
    private void OverFirstChengJiu()
    {
        clearClick(OverFirstChengJiu, false);
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/close").GetComponent<Button>(), new UnityAction(mapClick), 0.13f);
    }

    /// <summary>
    /// Schedules the in-battle explanation for scripted stages. Level 1 waits 11 seconds and level
    /// 3 waits 3 seconds; other values schedule nothing.
    /// </summary>
    public void BeginLev(int lev)
    {
        switch (lev)
        {
            case 1:
                //简单引导

                Invoke("ShowJinHuaZhi", 11);


                break;
            case 3:
                Invoke("IntoMaoXian3", 3f);
                break;
        }
    }

    /// <summary>
    /// Lets the battle animation run again. If the battle had stopped while waiting, pkStop is
    /// cleared and animOver is called so the battle continues.
    /// </summary>
    private void BeginPK()
    {
        AppGlobal.UM.PC.isGoPkAnim = true;
        if (AppGlobal.UM.PC.pkStop)
        {
            AppGlobal.UM.PC.pkStop = false;
            AppGlobal.UM.PC.animOver();
        }
    }

    /// <summary>
    /// Builds a hand Image under the target. place is a local Y offset, so 200 puts it 200 units
    /// above the target's pivot.
    /// </summary>
    private void ShowHand(Transform TF, float place)
    {
        GameObject go = new GameObject();
        go.name = "HandShow";
        Image hand = go.AddComponent<Image>();
        hand.overrideSprite = handImage;
        hand.SetNativeSize();
        go.transform.SetParent(TF, false);
        // A scale of -1 on Y flips the sprite vertically.
        go.transform.localScale = new Vector3(1, -1, 1);
        go.transform.localPosition = new Vector3(0, place, 0);
        // Infinite yoyo tween: the hand moves 30 units up over 0.5 seconds and back, for example
        // from Y 200 to 230 and back.
        go.transform.DOLocalMoveY(go.transform.localPosition.y + 30, 0.5f).SetLoops(-1, LoopType.Yoyo);
        handGoInScence.Add(go);
    }

    /// <summary>
    /// Called from maoXianOverTalk case 8. It plays the adventure-level dialogue and then opens the
    /// handbook from the tools menu.
    /// </summary>
    private void ReadyToOpenHandBook()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "进化岛里面除了食物链，<color=yellow>冒险等级</color>也是很重要的哦，不要忘记提升冒险等级", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { content = "冒险等级不就是增加怪物升级经验吗？还有其他什么重要的作用吗？", isLeft = true });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "进化岛里面很多厉害的<color=yellow>高级生物</color>要在一定的<color=yellow>冒险等级</color>以后才能碰见或者创造", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "想要获得强大的生物,就打开<color=yellow>【图鉴】</color>看看吧！里面拥有进化岛生物的详细信息", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { content = "好的，请教我怎么打开图鉴吧，我已经迫不及待了", isLeft = true });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "别急，冒险者，接下来我会告诉你怎么做的", headId = "2", isLeft = false });
        StartCoroutine(goToNormalToolBtn("tujian", lis));
    }

    /// <summary>
    /// After 0.22 seconds with the overlay blocking input, highlights the first monster card. The
    /// card grid is disabled so the other cards stay in place while the card is lifted.
    /// </summary>
    public void clickTuJian2(string mid, HandBook hd)
    {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        Sequence s = DOTween.Sequence();
        s.AppendInterval(0.22f);
        s.OnComplete(delegate ()
        {
            AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
            Button card = GameObject.Find("Window/dialog/handbook/monstersMask/monsters").transform.GetChild(0).GetComponent<Button>();
            card.transform.parent.GetComponent<GridLayoutGroup>().enabled = false;
            addEvent2(card, new UnityAction(removeClickTujian2), 0.3f);
        });

    }

    /// <summary>
    /// Copies the handbook item's head sprite onto tempButton's "head" image.
    /// </summary>
    private void TuJianImage()
    {
        tempButton.transform.Find("head").GetComponent<Image>().overrideSprite = GameObject.Find("Window/dialog/handbook/monstersMask/monsters/item(Clone)/head").GetComponent<Image>().overrideSprite;
    }

    /// <summary>
    /// Re-enables the card grid, returns the card and points at its acquisition text.
    /// </summary>
    private void removeClickTujian2()
    {
        GameObject.Find("Window/dialog/handbook/monstersMask/monsters").GetComponent<GridLayoutGroup>().enabled = true;
        //关掉手
        clearClick(removeClickTujian2, false);

        ShowHand(GameObject.Find("Window/dialog/handbook/monsterInfo/monsterInofo/att/Text").transform, 70);
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "这本图鉴显示怪物的<color=yellow>获得方式</color>，一些强大的生物需要你达到一定冒险等级才能<color=yellow>解锁</color>获取，凭借它你能寻找到你想要的强大生物", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            Destroy(handGoInScence[0]);
            handGoInScence.Clear();
            removeClickTujian3();
        });

        // Runs right after the dialogue is started, not after it ends. tempButton is still the
        // card, which is moved to the first sibling position.
        tempButton.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Closes the handbook after the last lines and sends the player to the food-chain stage 5
    /// introduction.
    /// </summary>
    private void removeClickTujian3()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "当你收集到生物把它转成图鉴后，你能更加详细的看到怪物的<color=yellow>技能</color>和<color=yellow>成长潜力</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { content = "我知道了，冒险等级真是太重要了，我会好好升级冒险等级，快速成长为进化岛食物链顶端的强大的冒险者!", isLeft = true });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "小伙子加油努力，继续去挑战吧", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            GameObject go = GameObject.Find("Window/dialog/handbook");
            AppGlobal.UM.setActiveForAnim(go, false);

            goitemScrollBtn("shiwulian", null, ToShiWuLian5);
        });
    }

    /// <summary>
    /// Announces the revival-counter stage and reuses IntoShiWuLian4 for the challenge click.
    /// </summary>
    private void ToShiWuLian5()
    {
        List<TalkContentModel> lis3 = new List<TalkContentModel>();

        lis3.Add(new TalkContentModel { nickName = "指引者", content = "(该关卡为剧情关卡)\n接下来的战斗会为你展示如何克制拥有<color=yellow>复活效果</color>技能的生物", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis3, delegate ()
        {
            addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), new UnityAction(IntoShiWuLian4), 0.13f);
        });
    }

    /// <summary>
    /// Waits two seconds into the stage 5 battle before explaining.
    /// </summary>
    public void InShiWuLian5Begin()
    {
        Invoke("TalkInShiWuLian5Begin", 2);
    }

    /// <summary>
    /// Pauses the battle to explain undead revival and the three ways to block it, then resumes.
    /// </summary>
    private void TalkInShiWuLian5Begin()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        List<TalkContentModel> lis3 = new List<TalkContentModel>();

        lis3.Add(new TalkContentModel { nickName = "指引者", content = "敌方前排皆为拥有<color=yellow>【不死尸魂】</color>主动复活技能的亡灵生物。在魔法消耗完以前，敌人可以<color=yellow>无限复活</color>", headId = "2", isLeft = false });
        lis3.Add(new TalkContentModel { nickName = "指引者", content = "克制复活技能的方法是使用<color=yellow>毒系技能</color>(中毒毒死后无法主动复活)、<color=yellow>【追魂】</color>(被该技能击杀无法主动复活)、<color=yellow>反击技能</color>(被反击类技能杀死无法主动复活)", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis3, delegate ()
        {
            BeginPK();
        });
    }



    /// <summary>
    /// After stage 5, highlights the food-chain close button and continues the map route.
    /// </summary>
    public void OverShiWuLian5()
    {
        //添加返回按钮
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/close").GetComponent<Button>(), new UnityAction(mapClick), 0.13f);
    }

    /// <summary>
    /// tempButton was set to the unlocked level's "gm" button by maoXianOverTalk case 11, 21 or 31
    /// before the confirm dialog opened.
    /// </summary>
    private void FirstIntoSmallGame()
    {
        addEvent2(tempButton, new UnityAction(game_smallGame), 0.13f);
    }

    /// <summary>
    /// Cancel path of the first mini-game prompt. It announces the new area and starts the route to
    /// it.
    /// </summary>
    public void OverLuoSenDeGround()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "新的冒险场景《白杨谷》已经解锁，赶快去战斗吧！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            addEvent2(GameObject.Find("Window/Adventure/maps").GetComponent<Button>(), new UnityAction(ToBaiYangGuGround), 0.13f);
        });
    }

    /// <summary>
    /// The new area's animator is turned off and its scale forced to one so it is shown at once.
    /// maoXianOverTalk case 12 turns it back on.
    /// </summary>
    private void ToBaiYangGuGround()
    {
        clearClick(ToBaiYangGuGround, false);
        addEvent2(GameObject.Find("Window/maps/baiYangGu").GetComponent<Button>(), new UnityAction(ToBaiYangGuToint), 0.13f);

        GameObject.Find("Window/Adventure/baiYangGu").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.FindChild("Adventure/baiYangGu").localScale = Vector3.one;
        // Moves the adventure map button to sibling index 7.
        GameObject.Find("Window/Adventure/maps").transform.SetSiblingIndex(7);
    }

    /// <summary>
    /// The second area's points are numbered from 1 after ten levels. For example, maoxianLevel 12
    /// highlights "baiYangGu/2".
    /// </summary>
    private void ToBaiYangGuToint()
    {
        clearClick(ToBaiYangGuToint, false);
        addEvent2(GameObject.Find("Window/Adventure/baiYangGu/" + (AppGlobal.UM.maoxianLevel - 10)).GetComponent<Button>(), new UnityAction(OverBaiYangGuToint), 0.25f);
    }

    /// <summary>
    /// Ends the route to the second area.
    /// </summary>
    private void OverBaiYangGuToint()
    {
        clearClick(OverBaiYangGuToint, false);
    }

    /// <summary>
    /// Called from maoXianOverTalk case 13. It leads to the main-window assistant button.
    /// </summary>
    private void ToSmallAssistant()
    {
        List<TalkContentModel> lis2 = new List<TalkContentModel>();
        lis2.Add(new TalkContentModel { nickName = "指引者", content = "如果在游戏中迷失了方向，可以到主菜单的<color=yellow>小助手</color>这里", headId = "2", isLeft = false });
        goitemScenceWinowMainBtn("zhuShou", lis2, FirstInSmallAssistant);

    }

    /// <summary>
    /// Adds a temporary Button on the assistant tab's "select" child. Its listener turns the
    /// matching Toggle on, since the highlight lifts this child rather than the Toggle.
    /// </summary>
    private void FirstInSmallAssistant()
    {
        List<TalkContentModel> lis2 = new List<TalkContentModel>();
        lis2.Add(new TalkContentModel { nickName = "指引者", content = "小助手会告诉你怎么去提升能力，获取资源，为你指明前进的方向", headId = "2", isLeft = false });
        Button Bt = GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").AddComponent<Button>();
        Bt.onClick.AddListener(delegate ()
        {
            GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4").GetComponent<Toggle>().isOn = true;
        });
        AppGlobal.UM.TK.startTk(lis2, delegate ()
        {
            addEvent2(Bt, SmallAssistantTalkShengWu, 0.13f);
        });
    }

    /// <summary>
    /// Final assistant lines, after which the temporary Button is removed.
    /// </summary>
    private void SmallAssistantTalkShengWu()
    {
        clearClick(SmallAssistantTalkShengWu, false);
        List<TalkContentModel> lis2 = new List<TalkContentModel>();
        lis2.Add(new TalkContentModel { nickName = "指引者", content = "例如你想获得生物，这里会推荐你获得生物的<color=yellow>途径</color>，并且可以让你马上前往目的地，这样你就再也不会迷茫了", headId = "2", isLeft = false });
        lis2.Add(new TalkContentModel { nickName = "指引者", content = "年轻的造物者，在这片广阔的土地上自由的翱翔吧！", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis2, delegate ()
        {

            Destroy(GameObject.Find("Window/dialog/assistant(Clone)/bg/LeftButtonScrollView/LeftToggleGroup/all4/select").GetComponent<Button>());
        });
    }

    /// <summary>
    /// Called from maoXianOverTalk case 20. It opens the Monster tool for the first spore.
    /// </summary>
    private void FirstToBaoZi()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "你获得了一个新孢子，现在去装备它吧", headId = "2", isLeft = false });

        StartCoroutine(goToNormalToolBtn("Monster", lis, BaoZiChaoZuoClick));
    }

    /// <summary>
    /// Highlights the race button on the monster info page.
    /// </summary>
    private void BaoZiChaoZuoClick()
    {
        addEvent2(GameObject.Find("Window/dialog/Monsters/bg/infoPage/zhongzu/Button").GetComponent<Button>(), new UnityAction(BaoZiInChaoZuoClick), 0.13f);
    }

    /// <summary>
    /// Highlights the spore entry and tells the BaoZi panel that this is the first spore, so it can
    /// call back into the guide.
    /// </summary>
    private void BaoZiInChaoZuoClick()
    {
        clearClick(BaoZiInChaoZuoClick, false);
        addEvent2(GameObject.Find("Window/dialog/Monsters/item/gaiMing/baozi").GetComponent<Button>(), new UnityAction(OverBaoZiClick), 0.13f);
        GameObject.Find("Window/dialog/Monsters/baozi").GetComponent<BaoZi>().isFirstBaoZi = true;
    }

    /// <summary>
    /// The restored spore entry is put at sibling index 5.
    /// </summary>
    private void OverBaoZiClick()
    {
        clearClick(OverBaoZiClick, false);
        GameObject.Find("Window/dialog/Monsters/item/gaiMing/baozi").transform.SetSiblingIndex(5);
    }

    /// <summary>
    /// Entry for the spore panel. It highlights the second slot's equip button.
    /// </summary>
    public void FirstOpenBaoZi()
    {
        addEvent2(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/2/zb2").GetComponent<Button>(), new UnityAction(TalkInFirstBaoZi), 0.2f);
    }

    /// <summary>
    /// Moves the restored slot button to the first sibling position, then explains spores before
    /// the selection step.
    /// </summary>
    private void TalkInFirstBaoZi()
    {
        clearClick(TalkInFirstBaoZi, false);
        tempButton.transform.SetAsFirstSibling();
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "在这里你可以为你的生物装备你所拥有的<color=yellow>孢子</color>，可以对生物直接增加孢子的属性", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "孢子是增强生物的重要手段，装备后<color=yellow>不能取下</color>，只能<color=yellow>销毁</color>。所以使用前需要慎重考虑", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>相同属性</color>的孢子同时只能装备<color=yellow>两个</color>，若要继续加强同一属性，只能在已装备的孢子上进行<color=yellow>升级</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在装上你的第一个孢子吧", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, SetFirstBaoZi);
    }

    /// <summary>
    /// Offers a clone of the first spore in the selection list.
    /// </summary>
    private void SetFirstBaoZi()
    {
        addEvent(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/model/0").GetComponent<Button>(), new UnityAction(SetFirstBaoZiOk), 0.13f);
    }

    /// <summary>
    /// Destroys that clone and highlights the real OK button.
    /// </summary>
    private void SetFirstBaoZiOk()
    {
        clearClick(SetFirstBaoZiOk, true);
        addEvent2(GameObject.Find("Window/dialog/Monsters/baozi/gaiMing/selectBaoZi/ok").GetComponent<Button>(), new UnityAction(OverFirstBaoZi), 0.13f);
    }

    /// <summary>
    /// Ends the spore chain.
    /// </summary>
    private void OverFirstBaoZi()
    {
        clearClick(OverFirstBaoZi, false);
    }

    /// <summary>
    /// Called from maoXianOverTalk case 23. It highlights the welfare button on the main window
    /// after the dialogue.
    /// </summary>
    private void FirstFuLi()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "如果你觉得体力不够，可以到<color=yellow>福利界面</color>领取免费大餐", headId = "2", isLeft = false });

        goitemScenceWinowMainBtn("fuLi", lis);
    }

    /// <summary>
    /// Plays the welfare explanation with a null callback, so nothing follows it.
    /// </summary>
    public void TalkInFistFuLi()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "在这里你不但可以<color=yellow>免费</color>获取体力，还能领取丰富的资源奖励哦！福利多多，现在由你来体验吧", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, null);

    }

    /// <summary>
    /// Called from maoXianOverTalk case 10. It opens achievements and marks them as the second
    /// visit, so the panel follows the second reward path.
    /// </summary>
    private void SecondToChengJiu()
    {
        goitemScenceWinowMainBtn("chengJiu");
        GameObject.Find("Window/dialog/chengJiu").GetComponent<ChengJiu>().isSecendChengJiu = true;
    }

    /// <summary>
    /// Same one-frame wait and "bt" check as GetFirstChengJiu, continuing to the second shop visit.
    /// </summary>
    public IEnumerator GetSecendChengJiu()
    {
        yield return null;
        if (!GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).FindChild("bt").gameObject.activeSelf)
        {
            yield break;
        }
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/mask (1)/content").transform.GetChild(0).FindChild("bt").GetComponent<Button>(), new UnityAction(OverSecendChengJiu), 0.13f);
    }

    /// <summary>
    /// After the reward, highlights the achievements close button.
    /// </summary>
    private void OverSecendChengJiu()
    {
        clearClick(OverSecendChengJiu, false);
        addEvent2(GameObject.Find("Window/dialog/chengJiu/bg/close").GetComponent<Button>(), new UnityAction(SecendToShop), 0.13f);

    }

    /// <summary>
    /// Opens the shop through the tools menu, then highlights the cell category.
    /// </summary>
    private void SecendToShop()
    {
        // 添加点击购买按钮
        clearClick(SecendToShop, false);
        StartCoroutine(goToNormalToolBtn("jiaoyi", null, SecendShopXiBaoClick));
    }

    /// <summary>
    /// Marks the shop as the second cell purchase so it follows that path.
    /// </summary>
    private void SecendShopXiBaoClick()
    {
        addEvent2(GameObject.Find("Window/dialog/shops/items/xibao").GetComponent<Button>(), new UnityAction(OverSecendShopXiBaoClick), 0.13f);
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;
    }

    /// <summary>
    /// Flags the creation panel so it follows the second-creation path.
    /// </summary>
    private void OverSecendShopXiBaoClick()
    {
        clearClick(OverSecendShopXiBaoClick, false);
        GameObject.Find("Window/dialog/createMoester/xibaoMons").GetComponent<CreateMoester>().isNewPlayer10 = true;
    }

    /// <summary>
    /// Second purchase: disables the grid and reuses BuyXiBao1, so the gold check and the submit,
    /// close and create steps run again.
    /// </summary>
    public void SecendChoiceNormalXiBao()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "请再购买一次细胞", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            shopItemBt.transform.parent.parent.Find("shop/content").GetComponent<GridLayoutGroup>().enabled = false;
            addEvent2(shopItemBt.transform.parent.parent.Find("shop/content").GetChild(0).GetComponent<Button>(), new UnityAction(BuyXiBao1), 0.3f);

        });
    }

    /// <summary>
    /// Offers the real OK button of the second creation result.
    /// </summary>
    public void OverSecendChuangZhao()
    {
        addEvent2(GameObject.Find("Window/dialog/createMoester/result/ok/ok").GetComponent<Button>(), new UnityAction(overSecendCreateMoester), 0.13f);
    }

    /// <summary>
    /// Hides the creation panel, opens the formation tool and flags the formation list for the
    /// second placement.
    /// </summary>
    private void overSecendCreateMoester()
    {
        clearClick(overSecendCreateMoester, false);
        AppGlobal.UM.setActiveForAnim(createMoesterGo.parent.gameObject, false);
        StartCoroutine(goToNormalToolBtn("buZhen", null, ShowBuZhenNewPlayer2));
        GameObject.Find("Window/dialog/buZhens/bg/leftSelect").GetComponent<BuZhenSelectMonster>().isSeconedShangZhen = true;
    }





    /// <summary>
    /// Second placement, which needs three monsters. If three are already placed, the guide skips
    /// to its ending.
    /// </summary>
    public void ShowBuZhenNewPlayer2()
    {

        clearClick(ShowBuZhenNewPlayer2, false);


        AppGlobal.UM.setActiveForAnim(buZhenGm, true);

        if (UserInfoJH.userMonsters.Values.Count < 3)
        {
            AppGlobal.UM.messageRect.showMessage("你生物数量不足，请先创造生物再进行布阵操作");
            return;
        }

        // Counts placed monsters by pkPostion above zero. For example, positions 1, 2 and 0 give
        // num 2, so slot "0 (2)/2" is highlighted.
        int num = 0;
        foreach (Monsters one in UserInfoJH.userMonsters.Values)
        {
            if (one.pkPostion > 0)
            {
                ++num;
            }
        }
        if (num == 3)
        {
            isFistOverBuZhen3 = true;
            OverNewPlayer();
            return;
        }



        addEvent2(GameObject.Find("Window/dialog/buZhens/bg/leftSelect/selectMonsters/0 (2)/2").GetComponent<Button>(), new UnityAction(CloseBuZhenNewPlayer), 0.13f);
        buZhenNewPlayer.SetActive(true);

        // Swaps the instruction overlay's hand from "hand" to "hand2" for the second slot.
        AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.FindChild("hand").gameObject.SetActive(false);
        AppGlobal.UM.newPlayerGuide.buZhenNewPlayer.transform.FindChild("hand2").gameObject.SetActive(true);

        isFistOverBuZhen3 = true;
        isNewPlayerInBuZhen = true;
    }

    /// <summary>
    /// Plays the closing lines once. When they end, the formation panel is hidden and the
    /// first-purchase dialog is shown.
    /// </summary>
    public void OverNewPlayer()
    {
        if (isFistOverBuZhen3)
        {
            List<TalkContentModel> lis = new List<TalkContentModel>();
            lis.Add(new TalkContentModel { nickName = "指引者", content = "好了,初级引导就到这里,希望对冒险者有帮助,更多的未知等待你去发现！", headId = "2", isLeft = false });
            lis.Add(new TalkContentModel { nickName = "炎龙", content = "我仿佛听到了智慧者的召唤，年轻的冒险者，我只属于充满智慧的强者", headId = "40", isLeft = false });

            AppGlobal.UM.TK.startTk(lis, delegate ()
            {
                buzhenGm.SetActive(false);
                AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window/dialog/shouChong").gameObject);

            });
            isFistOverBuZhen3 = false;
        }
    }

    /// <summary>
    /// Called from maoXianOverTalk case 18. It instantiates the sign-in prefab from Resources,
    /// parents it under the dialog layer and opens it with true.
    /// </summary>
    private void FirstSign()
    {
        SignSystem sign_go = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem")) as SignSystem;
        sign_go.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        sign_go.openSign(true);
    }

    /// <summary>
    /// Called from maoXianOverTalk case 15. It leads to the chat button.
    /// </summary>
    private void WordTalk()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "去给这个世界打声招呼吧！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            // 聊天的手出来
            addEvent2(GameObject.Find("Window/NamalTools/chatBtn/chats/chatBt").GetComponent<Button>(), new UnityAction(FirstOpenChat), 0.13f);
        });
    }

    /// <summary>
    /// Prefills the chat input with a greeting that includes the player's nickname, then highlights
    /// send.
    /// </summary>
    private void FirstOpenChat()
    {
        clearClick(FirstOpenChat, false);
        GameObject.Find("Window/Chat/Winodow/bg/InputField").GetComponent<InputField>().text = "在下刚入岛，不服的可以加好友挑战我！我叫【" + AppGlobal.UM.nickName.text + "】";
        addEvent2(GameObject.Find("Window/Chat/Winodow/bg/send").GetComponent<Button>(), new UnityAction(OpenChatReturn), 0.13f);
    }

    /// <summary>
    /// Returns the send button after the message is sent.
    /// </summary>
    private void OpenChatReturn()
    {
        // 点击返回后退回主场景
        clearClick(OpenChatReturn, false);
    }


    /// <summary>
    /// Stores the activity name, optional talk and follow-up action for the later steps, then
    /// highlights the activity button.
    /// </summary>
    public void goHuoDong(string huoDongName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        huodong_name = huoDongName;
        m_talk = talk;
        m_action = evt;
        for (int k = 0; k < shiwulianNeedCloses.Length; k++)
        {
            shiwulianNeedCloses[k].SetActive(false);
        }
        addEvent2(huodongBt, new UnityAction(goHuoDongClick), 0.13f);
    }

    /// <summary>
    /// After the optional talk, highlights the activity entry named by huodong_name under the daily
    /// list.
    /// </summary>
    private void goHuoDongClick()
    {
        clearClick(goHuoDongClick, false);
        if (m_talk != null)
        {

            AppGlobal.UM.TK.startTk(m_talk, delegate ()
            {
                Button button = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).GetComponent<Button>();
                addEvent2(button, new UnityAction(removeHuodongClick), 0.13f);
            });

        }
        else
        {

            Button button = GameObject.Find("Window/dialog/riChang/bg/content/" + huodong_name).GetComponent<Button>();
            addEvent2(button, new UnityAction(removeHuodongClick), 0.13f);
        }
    }

    /// <summary>
    /// Returns the entry and runs the stored follow-up action, if any.
    /// </summary>
    private void removeHuodongClick()
    {
        clearClick(removeHuodongClick, false);
        if (m_action != null)
        {
            m_action();
        }
    }


    /// <summary>
    /// Coroutine that highlights a tools-menu child by name. The click destroys the clone and runs
    /// evt.
    /// </summary>
    private IEnumerator goToNormalToolBtn(string btnName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        //打开工具箱--必须关掉infoDialog
        Animator ani = GameObject.Find("Window/NamalTools/Tools").GetComponent<Animator>();
        if (ani != null)
        {
            // When the animator reports "Tools_open", it fires the "open" trigger and blocks input
            // for 0.6 seconds before the child is looked up.
            if (ani.GetCurrentAnimatorStateInfo(0).IsName("Tools_open"))
            {
                ani.SetTrigger("open");
                AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
                yield return new WaitForSeconds(0.6f);
            }
        }


        if (talk != null)
        {
            AppGlobal.UM.TK.startTk(talk, delegate ()
            {
                Button normalTool_btn = ani.transform.Find(btnName).GetComponent<Button>();

                addEvent(normalTool_btn, delegate ()
                {
                    // clearClick(null) uses destroy = true, so the clone is destroyed and no
                    // listener needs removing.
                    clearClick(null);
                    if (evt != null)
                    {
                        evt();
                    }
                }, 0.13f);

            });
        }
        else
        {

            Button normalTool_btn = ani.transform.Find(btnName).GetComponent<Button>();

            addEvent(normalTool_btn, delegate ()
            {
                clearClick(null);
                if (evt != null)
                {
                    evt();
                }
            }, 0.13f);
        }
    }

    /// <summary>
    /// Same as goToNormalToolBtn for children of the main item scroll, without the animator wait.
    /// </summary>
    public void goitemScrollBtn(string itemName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        for (int k = 0; k < shiwulianNeedCloses.Length; k++)
        {
            shiwulianNeedCloses[k].SetActive(false);
        }
        if (talk != null)
        {
            AppGlobal.UM.TK.startTk(talk, delegate ()
            {
                Button normal_tool = GameObject.Find("Window/ScenceWinowMain/itemScroll/" + itemName).GetComponent<Button>();
                addEvent(normal_tool, delegate ()
                {
                    clearClick(null);
                    if (evt != null)
                    {
                        evt();
                    }
                }, 0.13f);
            });
        }
        else
        {

            Button normal_tool = GameObject.Find("Window/ScenceWinowMain/itemScroll/" + itemName).GetComponent<Button>();
            addEvent(normal_tool, delegate ()
            {
                clearClick(null);
                if (evt != null)
                {
                    evt();
                }
            }, 0.13f);
        }
    }

    /// <summary>
    /// Main-window buttons are lifted for real with addEvent2.
    /// </summary>
    public void goitemScenceWinowMainBtn(string itemName, List<TalkContentModel> talk = null, UnityAction evt = null)
    {
        for (int k = 0; k < shiwulianNeedCloses.Length; k++)
        {
            shiwulianNeedCloses[k].SetActive(false);
        }
        if (talk != null)
        {
            AppGlobal.UM.TK.startTk(talk, delegate ()
            {
                Button normal_tool = GameObject.Find("Window/ScenceWinowMain/" + itemName).GetComponent<Button>();
                UnityAction temp_ect = null;
                // Declared first and assigned afterwards so the delegate can pass itself to
                // clearClick and remove its own listener from the real button.
                temp_ect = delegate ()
                {
                    clearClick(temp_ect, false);
                    if (evt != null)
                    {
                        evt();
                    }
                };

                addEvent2(normal_tool, temp_ect, 0.13f);
            });
        }
        else
        {

            Button normal_tool = GameObject.Find("Window/ScenceWinowMain/" + itemName).GetComponent<Button>();
            UnityAction temp_ect = null;
            temp_ect = delegate ()
            {
                clearClick(temp_ect, false);
                if (evt != null)
                {
                    evt();
                }
            };

            addEvent2(normal_tool, temp_ect, 0.13f);
        }
    }




    //考古
    public void KaoGuClick()
    {
        // Entry for the treasure-map guide. It destroys the current clone and offers the treasure
        // panel's close button.
        clearClick(KaoGuClick, true);
        Button close_bt = GameObject.Find("Window/dialog/kaoGu/bg/close").GetComponent<Button>();
        addEvent(close_bt, KaoGuCloseClick, 0.13f);
    }

    /// <summary>
    /// Hides pingBi and continues to the backpack.
    /// </summary>
    private void KaoGuCloseClick()
    {
        clearClick(KaoGuCloseClick, true);
        AppGlobal.UM.pingBi.SetActive(false);
        BackpacksClick();
    }

    private void BackpacksClick()
    {
        StartCoroutine(goToNormalToolBtn("backpack"));
    }

    /// <summary>
    /// Clones a backpack item. Passing "wuPinIcon" and the original icon Image makes the clone's
    /// icon show the real item's sprite.
    /// </summary>
    public void BackpacksEatExp1(Button btn, Backpacks back, int index)
    {
        addEvent(btn, delegate ()
        {
            // The clone only carries the guide's listener, so the item action is called directly
            // on the Backpacks with the same index.
            back.wuPinClick(index);
            clearClick(null);

            Button yesBt = GameObject.Find("Window/dialog/backpacks/desDialog/yes").GetComponent<Button>();
            addEvent(yesBt, BackpacksNum, 0.13f);
        }, 0.14f, "wuPinIcon", btn.transform.FindChild("wuPinIcon").GetComponent<Image>());
    }

    /// <summary>
    /// Destroys the confirm clone and offers the backpack close button.
    /// </summary>
    private void BackpacksNum()
    {
        clearClick(BackpacksNum, true);
        Button close = GameObject.Find("Window/dialog/backpacks/Out/close").GetComponent<Button>();
        addEvent(close, BackpacksColse, 0.13f);
    }

    /// <summary>
    /// After the backpack closes, opens the talent tool.
    /// </summary>
    private void BackpacksColse()
    {
        clearClick(null);
        tianfuClick();
    }

    private void tianfuClick()
    {
        StartCoroutine(goToNormalToolBtn("tianfu"));
    }

    /// <summary>
    /// btn captures the current tempButton before addEvent's coroutine replaces it 0.1 seconds
    /// later, so the object destroyed below is the previous highlight.
    /// </summary>
    public void clickAtkTF1()
    {
        Button btn = tempButton;
        addEvent(GameObject.Find("Window/dialog/TalentSystem/bg/Viewport/Content/AttackTal/Button").GetComponent<Button>(),
            delegate ()
            {
                clearClick(null);
                Button close_bt = GameObject.Find("Window/dialog/TalentSystem/close").GetComponent<Button>();
                addEvent(close_bt, delegate ()
                {
                    clearClick(null);
                    // After the talent panel closes, continues the adventure route.
                    mapClick();
                }, 0.13f);

            }, 0.1f);

        Destroy(btn.gameObject);
    }

    /// <summary>
    /// Returns the mini-game button once it is clicked.
    /// </summary>
    private void game_smallGame()
    {
        clearClick(game_smallGame, false);
    }

    /// <summary>
    /// 个人任务红点引导
    /// </summary>
    private void GoRenWu()
    {
        // Flags the task panel as guided before opening it from the tools menu.
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "完成主线与每日任务，能获得大量的资源奖励", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "快速获得资源成长是进化岛中的生存之道", headId = "2", isLeft = false });

        GameObject.Find("Window").transform.FindChild("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            StartCoroutine(goToNormalToolBtn("huoyue"));
        });

    }

    /// <summary>
    /// Explains task resets, then highlights the first main task's button.
    /// </summary>
    public void RenWu2Nd()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每日任务会于零点更新，而主线任务只能完成一次", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "主线任务的奖励极为丰富，要努力完成哟!", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, zhuXianRenWu);
    }

    private void zhuXianRenWu()
    {
        Button b = GameObject.Find("Window/dialog/huoyue/mask/itemParent").transform.GetChild(0).FindChild("bt").GetComponent<Button>();
        addEvent2(b, new UnityAction(clearRenWu), 0.13f);
    }

    /// <summary>
    /// Returns the task button.
    /// </summary>
    private void clearRenWu()
    {
        clearClick(clearRenWu, false);

    }




    /// <summary>
    /// Called from maoXianOverTalk case 12. It hides the listed objects, flags the activity panel
    /// and opens it.
    /// </summary>
    private void goToHuoYue()
    {
        for (int k = 0; k < shiwulianNeedCloses.Length; k++)
        {
            shiwulianNeedCloses[k].SetActive(false);
        }
        GameObject.Find("Window").transform.FindChild("dialog/huoyue").GetComponent<HuoYue>().haveYinDao = true;
        StartCoroutine(goToNormalToolBtn("huoyue"));
    }

    /// <summary>
    /// Explains activity points, then starts the chest-reward step.
    /// </summary>
    public void huoYueStart()
    {

        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "活动这么多，如果不清楚哪些活动<color=yellow>奖励丰厚</color>，就打开任务面板，里面都是不容错过的高回报任务", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "完成任务能增加<color=yellow>活跃度</color>，到达一定的活跃度可以领取<color=yellow>宝箱奖励</color>。除了宝箱奖励外，每日活跃度到达<color=yellow>120</color>可以在<color=yellow>福利面板</color>中孵化<color=yellow>宠物蛋</color>，获得一只<color=yellow>免费宠物</color>", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            clickBox1();
        });


    }

    /// <summary>
    /// Freezes the reward popup at full scale by turning off its animator, then highlights the
    /// chest image.
    /// </summary>
    private void clickBox1()
    {
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = false;
        GameObject.Find("Window").transform.FindChild("dialog/huoyue/BoxRewardShow").localScale = Vector3.one;
        Button btn = GameObject.Find("Window/dialog/huoyue/heshuo/Image").GetComponent<Button>();
        addEvent2(btn, new UnityAction(GetBox1Reward), 0.3f);

    }

    /// <summary>
    /// After the chest is opened, highlights the popup's close button.
    /// </summary>
    private void GetBox1Reward()
    {
        clearClick(GetBox1Reward, false);
        addEvent2(GameObject.Find("Window/dialog/huoyue/BoxRewardShow/bg/close").GetComponent<Button>(), new UnityAction(CloseHuoYue), 0.2f);
    }

    /// <summary>
    /// Restores the popup animator. A clone of the panel close button then leads to food-chain
    /// stage 6.
    /// </summary>
    private void CloseHuoYue()
    {
        clearClick(CloseHuoYue, false);
        GameObject.Find("Window/dialog/huoyue/BoxRewardShow").GetComponent<Animator>().enabled = true;
        addEvent(GameObject.Find("Window/dialog/huoyue/close").GetComponent<Button>(), delegate ()
        {
            clearClick(null);
            goitemScrollBtn("shiwulian", null, ShiWuLian6);
        }, 0.13f);
    }

    /// <summary>
    /// Highlights the stage 6 challenge button.
    /// </summary>
    private void ShiWuLian6()
    {
        addEvent2(GameObject.Find("Window/dialog/shiWuLian/tiaozhan").GetComponent<Button>(), new UnityAction(OverShiWuLian6), 0.13f);
    }

    /// <summary>
    /// The restored challenge button is moved to the first sibling position.
    /// </summary>
    private void OverShiWuLian6()
    {
        clearClick(OverShiWuLian6, false);
        tempButton.transform.SetAsFirstSibling();
    }

    /// <summary>
    /// The same talk list is also passed to goitemScrollBtn, so it is shown again before the tribe
    /// button is highlighted.
    /// </summary>
    public void ReadyToBuLuo()
    {
        shiWuLianGo.SetActive(false);

        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "指引者", content = "现在可以加入部落，加入部落后可以获得<color=yellow>部落属性加成</color>，完成部落任务更能获得<color=yellow>贡献度</color>，贡献度可以在帮派商店换取珍贵物品", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(talk, delegate ()
        {
            goitemScrollBtn("buluo", talk);
        });
    }

    /// <summary>
    /// Destroys the current clone and explains the apply options, with no follow-up.
    /// </summary>
    public void shenQingBuLuo()
    {
        clearClick(shenQingBuLuo, true);
        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>点击申请</color>这里就可以申请进入该部落，等待部落酋长同意你的申请，你就是部落其中一员。如果想快速加入部落，可以一键申请加入最多十个未满员部落", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(talk);
    }

    /// <summary>
    /// Called from maoXianOverTalk case 16. It opens the ranking, and paihangClick explains it.
    /// </summary>
    private void goToPaiHang()
    {
        goitemScenceWinowMainBtn("paihang", null, paihangClick);
    }

    /// <summary>
    /// Called from maoXianOverTalk case 17. It flags the shop for the second-visit path and offers
    /// a clone of the trade button.
    /// </summary>
    private void goShop3()
    {
        addEvent(GameObject.Find("Window/NamalTools/Tools/jiaoyi").GetComponent<Button>(), new UnityAction(inShop3), 0.13f);
        GameObject.Find("Window/dialog/shops").GetComponent<ShopManager>().isSecendXiBao = true;

    }

    /// <summary>
    /// Destroys the trade clone and highlights the Pangu stone category.
    /// </summary>
    private void inShop3()
    {
        clearClick(inShop3, true);
        //开启点击商店分类选择盘古石的按钮
        addEvent2(shopItemBt.transform.parent.Find("pangushi").GetComponent<Button>(), new UnityAction(OverPanGuClick), 0.13f);

    }

    /// <summary>
    /// Ends the Pangu stone route. ShowPanGuPanel explains the panel when called.
    /// </summary>
    private void OverPanGuClick()
    {
        clearClick(OverPanGuClick, false);
    }

    public void ShowPanGuPanel()
    {

        List<TalkContentModel> talk = new List<TalkContentModel>();
        talk.Add(new TalkContentModel { nickName = "指引者", content = "这里出售的是一些比较常用的技能盘古石，可以让生物学习新的技能", headId = "2", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "指引者", content = "传闻还有80%左右的神秘技能无法通过盘古石学习！", headId = "2", isLeft = false });
        talk.Add(new TalkContentModel { nickName = "指引者", content = "这些神秘技能都是各种神秘生物的专属技能噢！怎么样，激情澎湃了吧 ?！ ", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(talk);
    }

    private void paihangClick()
    {
        List<TalkContentModel> talk2 = new List<TalkContentModel>();
        talk2.Add(new TalkContentModel { nickName = "指引者", content = "在排行榜，你可以看见<color=yellow>玩家的数据排行</color>。比如食物链等级、异域击杀数、宝宝评分等级等排行，可以不出门而知天下事", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(talk2);
    }


    /// <summary>
    /// Called from maoXianOverTalk case 19. The arena is flagged as guided right away, while the
    /// talk is still showing.
    /// </summary>
    private void goToJingJiChang()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在差不多可以去挑战竞技场了，与不同的玩家战斗，参考对手的阵容和技能搭配，从中找出适合自己的生物搭配。游戏中最长的路，就是深不可测的套路。", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            goitemScrollBtn("jingjichang");
        });

        GameObject.Find("Window").transform.FindChild("dialog/jingjichang").GetComponent<JinJiChang>().haveYinDao = true;
    }


    /// <summary>
    /// Each of these activity entries hides the food-chain panel and starts goHuoDong with the
    /// activity's child name and an explaining callback.
    /// </summary>
    public void huSongCaiBao()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("husong", null, husonClick);

    }

    private void husonClick()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>【护送财宝】</color>中，护送分为3个等级，等级越高，奖励越多", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "以你现在的实力，可以选择护送1级的财宝。护送1小时后就可以来领取奖励！如果被其他玩家<color=yellow>打劫</color>，那么护送奖励会相应减少", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "当然你也可以去打劫其他的造物者，点击地图中生物即可发起挑战", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "打劫成功将获得金币奖励，被打劫者会损失金币", headId = "2", isLeft = false });


        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            // The level 1 escort option is offered as a clone, which its click destroys.
            addEvent(GameObject.Find("Window/dialog/escort/husong1").GetComponent<Button>(), delegate ()
            {
                clearClick(null);

            }, 0.13f);
        });

    }

    /// <summary>
    /// 千层塔
    /// </summary>
    public void qianCengTa()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("qianCengTa", null, qianCengTa_Click);

    }

    public void qianCengTa_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在你可以去挑战令人畏惧的千层塔了！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每次胜利都会获得<color=yellow>大量的奖金</color>，你可以选择领奖走人，也可以选择继续挑战。当你被打败的时候，奖励会<color=yellow>减半</color>，所以别太贪心噢！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);
    }

    public void ShangGuMoShou()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("moShou", null, shangGuMoShou_Click);
    }

    public void shangGuMoShou_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "相信你已经能够在进化岛独当一面了，传闻有人在这里挖掘出了上古遗迹，还发现了上古魔兽的踪迹", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在可以叫上你的伙伴们，一起寻觅那传说中魔兽，听说打败他们就能获得他们守护至今的宝物", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis);
    }

    public void zhanDouDaoDi()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("pk3v3", null, zhanDouDaoDi_Click);
    }

    public void zhanDouDaoDi_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在你可以去挑战《战斗到底》了！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "《战斗到底》活动中需要你上阵3只生物与敌人进行车轮战，每次战斗双方一轮只上阵一只生物", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "一方生物战死后，由后一位迎战，直到其中一方生物全部战败", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每次最终胜利都会获得<color=yellow>积分奖励</color>，能在积分商店中换取珍贵道具哟！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);
    }

    public void lingdiZhiZheng()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("lingDi", null, lingdiZhiZheng_Click);
    }

    public void lingdiZhiZheng_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "恭喜你，你已经达到了食物链14级，现在开始你可以占领属于你的<color=yellow>领地</color>了。占领满180分钟，<color=yellow>必定获得一个随机【孢子】</color>。【孢子】可以大幅度提升生物战斗力", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每5级食物链分化为一个领地区域，你现在处于的是最低级的领地。所以不用担心其他高级的造物者来骚扰你噢！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "成功占领其他造物者的领地，还可以获得额外的奖励！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);
    }


    public void DaTi()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();

        lis.Add(new TalkContentModel { nickName = "指引者", content = "答题可以快速获得经验和装备等稀有物品，完成所有题目更会赠送<color=yellow>麦迪文的礼物</color>，打开礼物将获得丰厚的珍宝。", headId = "2", isLeft = false });
        shiWuLianGo.SetActive(false);
        goHuoDong("dati", lis, daTiClick);
    }

    private void daTiClick()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "答题活动每天仅可以参与一次，零点刷新重置", headId = "2", isLeft = false });
        AppGlobal.UM.TK.startTk(lis);
    }

    public void paiWei()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("paiwei", null, paiWei_Click);
    }

    public void paiWei_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "在这里，你可以匹配到各地的造物者，有的人精通双生物实力战斗，有的人精通5生物策略战斗", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每个赛季都会有大量的奖励噢，千万不要错过！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);
    }

    public void tongLing()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("tongling", null, tongLing_Click);
    }

    public void tongLing_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "哇，你已经达到食物链12级，可以去参加<color=yellow>【通灵神殿】</color>多人副本了！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "要进入'通灵神殿'你可以选择创建房间，也可以加入其他人的房间。", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每一名玩家只可以上阵<color=yellow>一只生物</color>，一个房间最多5名玩家同时上阵！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "每成功通过一关，都会有丰厚的宝箱奖励，据说里面全是极稀有的道具噢！当你通关时候，还会奖励一个<color=yellow>额外</color>的宝箱，里面的道具更加珍贵！赶紧叫上小伙伴去试一试吧！！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);

    }

    public void ranShaoJunTuan()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("ransaojuntuan", null, ranShaoJunTuan_Click);
    }

    public void ranShaoJunTuan_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "炎魔之王，很多人听到这个名字都已经畏惧三尺！然而还是有无数的勇士去挑战他！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "他会把无尽的宝藏赠送给他所欣赏的造物者！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);
    }

    /// <summary>
    /// No follow-up action is stored. The explanation waits for the panel to call
    /// DantiaoClick_Click1.
    /// </summary>
    public void DanTiaoZhiWang()
    {
        shiWuLianGo.SetActive(false);
        goHuoDong("danTiao", null);
        isNewDanTiao = true;

    }

    /// <summary>
    /// Runs only once after DanTiaoZhiWang. The clone shows the pai.model sprite on its "model"
    /// child so it looks like the real entry.
    /// </summary>
    public void DantiaoClick_Click1(PaiWeiModel pai)
    {
        if (!isNewDanTiao)
        {
            return;
        }
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "<color=yellow>【单挑之王】</color>需要选取一只宝宝与其他造物者的生物进行一对一战斗，上阵的宝宝至少<color=yellow>拥有4个技能</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "双方生物属性一致，比拼的是生物拥有的技能组合效果。<color=yellow>每天单挑次数最大为10次</color>", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "上阵的宝宝种族受限于当天的要求种族。单挑胜利后获得可以兑换<color=yellow>强力道具</color>的<color=yellow>积分</color>，积分会在每日<color=yellow>早上6点</color>清空，请及时使用", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis, delegate ()
        {
            AppGlobal.UM.newPlayerGuide.addEvent(pai.GetComponent<Button>(), delegate ()
            {
                AppGlobal.UM.newPlayerGuide.clearClick(null);
                AppGlobal.UM.newPlayerGuide.DantiaoClick_Click();
            }, 0.13f, "model", pai.model);

        });

        // Cleared at once, not after the dialogue, so a second call during the talk returns early.
        isNewDanTiao = false;
    }

    //转换新场景后才会执行
    private void DantiaoClick_Click()
    {
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "现在可以选择符合活动当天要求的宝宝上阵了，去体检技能组合碾压的快感吧！", headId = "2", isLeft = false });

        AppGlobal.UM.TK.startTk(lis);

    }

    /// <summary>
    /// Called at food-chain level 15. It opens the friends tool and flags both friend views as
    /// guided.
    /// </summary>
    public void ChallengeGoodFreind()
    {
        shiWuLianGo.SetActive(false);
        List<TalkContentModel> lis = new List<TalkContentModel>();
        lis.Add(new TalkContentModel { nickName = "指引者", content = "果然是不凡的冒险者，食物链已经达到15级了。现在你可以去尝试挑战好友，每日前10次挑战可是有<color=yellow>金币</color>和<color=yellow>经验</color>奖励的哟！", headId = "2", isLeft = false });
        lis.Add(new TalkContentModel { nickName = "指引者", content = "那现在跟着我的指引，我来教你怎么<color=yellow>挑战好友</color>吧！", headId = "2", isLeft = false });
        StartCoroutine(goToNormalToolBtn("firends", lis));
        GameObject.Find("Window/").transform.FindChild("firents").GetComponent<FirendsControls>().haveYinDao = true;
        GameObject.Find("Window/").transform.FindChild("firents/bg/selectFirendWindow").GetComponent<AddFriend>().haveYinDao = true;
    }

    /// <summary>
    /// Highlights the first friend's PK button with addEvent3. The delegate removes itself through
    /// clearClick3 on click.
    /// </summary>
    public void goTochallengeClick(FirendsControls fc)
    {
        UnityAction ev = null;
        ev = delegate ()
        {
            clearClick3(ev);
        };
        addEvent3(fc.transform.Find("item/content/pk").GetComponent<Button>(), ev, 0.2f);
    }

    /// <summary>
    /// The talk shown is chosen by the adventure level minus one. Lv then picks the follow-up step;
    /// values without a case only play the talk.
    /// </summary>
    public void maoXianOverTalk(int Lv)
    {
        List<TalkContentModel> lis3 = MaoXianTalkInit.getOverTak(AppGlobal.UM.maoxianLevel - 1);
        AppGlobal.UM.TK.startTk(lis3, delegate ()
       {
           switch (Lv)
           {
               case 1:

                   break;
               case 2:

                   luoSenDePointClick();

                   break;
               case 3:

                   CloseLuoSenDe();

                   break;
               case 4:

                   ReadyToAddQianLi();

                   break;
               case 5:

                   MonsterOpenForFirstZhuangBei();

                   break;
               case 6:

                   luoSenDePointClick();

                   break;
               case 7:

                   luoSenDePointClick();

                   break;
               case 8:

                   ReadyToOpenHandBook();

                   break;
               case 9:
                   List<TalkContentModel> talk = new List<TalkContentModel>();
                   talk.Add(new TalkContentModel { nickName = "指引者", content = "刚刚竟然得到一张藏宝图，藏宝图需要在<color=yellow>【考古】</color>活动中使用。里面藏有各种宝藏，更有传说中SS装备。当挖宝幸运达到一定数值，碰到极品的概率更会大大增加！", headId = "2", isLeft = false });
                   talk.Add(new TalkContentModel { nickName = "指引者", content = "日常活动中你可以得到大量的<color=yellow>金币</color>，<color=yellow>钻石</color>，<color=yellow>装备</color>，<color=yellow>盘古石</color>，<color=yellow>基因</color>，千万不要错过。接下来使用我们的藏宝图去挖大宝藏！", headId = "2", isLeft = false });
                   goHuoDong("daomu", talk);
                   isKaoGuGoing = true;
                   break;
               case 10:

                   SecondToChengJiu();

                   break;
               case 11:

                   // Shows the first area's mini-game button and stores it in tempButton for
                   // FirstIntoSmallGame.
                   tempButton = AV.levelList[0].transform.FindChild("gm").GetComponent<Button>();
                   tempButton.gameObject.SetActive(true);


                   List<TalkContentModel> talk1 = new List<TalkContentModel>();
                   talk1.Add(new TalkContentModel { nickName = "指引者", content = "您刚刚获得的游戏币，可以开启额外小游戏玩法。", headId = "2", isLeft = false });
                   talk1.Add(new TalkContentModel { nickName = "指引者", content = "每通关10个冒险关卡会解锁新的冒险场景和十分有趣的小游戏副本", headId = "2", isLeft = false });
                   talk1.Add(new TalkContentModel { nickName = "指引者", content = "那么，您刚刚已经解锁了诺森德额外小游戏，要不要现在立即体验呢？", headId = "2", isLeft = false });
                   AppGlobal.UM.TK.startTk(talk1, delegate ()
                   {
                       // Confirm enters the mini-game guide. Cancel continues to the second area.
                       AppGlobal.UM.dialogisOK.openDialog("要进入小游戏吗", "确定", "取消", FirstIntoSmallGame, OverLuoSenDeGround);
                   });



                   break;
               case 12:
                   GameObject.Find("Window/Adventure/baiYangGu").GetComponent<Animator>().enabled = true;
                   goToHuoYue();
                   break;
               case 13:
                   ToSmallAssistant();
                   break;
               case 14:
                   GoRenWu();
                   break;
               case 15:
                   //开启聊天功能
                   WordTalk();
                   break;

               case 16:
                   //开启排行功能(须是完整排行版本)
                   goToPaiHang();
                   break;
               case 17:
                   goShop3();
                   break;
               case 18:
                   FirstSign();
                   break;

               case 19:
                   goToJingJiChang();
                   break;
               case 20:
                   FirstToBaoZi();
                   print("完成19关");

                   break;
               case 21:
                   // Opens level area 2 before its "gm" button is fetched. Case 31 repeats this
                   // for area 3.
                   AV.openLevel(2);
                   tempButton = AV.levelList[1].transform.FindChild("gm").GetComponent<Button>();
                   tempButton.gameObject.SetActive(true);
                   List<TalkContentModel> talk2 = new List<TalkContentModel>();
                   talk2.Add(new TalkContentModel { nickName = "指引者", content = "恭喜你，已经解锁了白杨谷额外小游戏", headId = "2", isLeft = false });
                   AppGlobal.UM.TK.startTk(talk2, delegate ()
                   {
                       AppGlobal.UM.dialogisOK.openDialog("要进入小游戏吗", "确定", "取消", FirstIntoSmallGame, null);
                   });


                   break;
               case 23:

                   FirstFuLi();
                   break;
               case 31:
                   AV.openLevel(3);
                   tempButton = AV.levelList[2].transform.FindChild("gm").GetComponent<Button>();
                   tempButton.gameObject.SetActive(true);
                   List<TalkContentModel> talk4 = new List<TalkContentModel>();
                   talk4.Add(new TalkContentModel { nickName = "指引者", content = "恭喜你，已经解锁了达拉然额外小游戏", headId = "2", isLeft = false });
                   AppGlobal.UM.TK.startTk(talk4, delegate ()
                   {
                       AppGlobal.UM.dialogisOK.openDialog("要进入小游戏吗", "确定", "取消", FirstIntoSmallGame, null);
                   });

                   break;

           }
       });
    }

    /// <summary>
    /// Undoes addEvent or addEvent2. With destroy true the current button object is destroyed,
    /// which suits addEvent clones. Otherwise the button goes back to tempParent at HierarchyNum
    /// and loses ea. The overlay and marker are always hidden.
    /// </summary>
    public void clearClick(UnityAction ea, bool destroy = true)
    {
        if (tempButton != null && destroy)
        {
            Destroy(tempButton.gameObject);
            tempButton = null;
        }
        else if (tempButton != null && tempParent != null)
        {
            // After addEvent, tempParent is the overlay itself, so a non-destroying clear leaves a
            // clone where it is.
            tempButton.transform.SetParent(tempParent);
            tempButton.onClick.RemoveListener(ea);
            // HierarchyNum is whatever the latest addEvent2 call recorded.
            tempButton.transform.SetSiblingIndex(HierarchyNum);
        }
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
    }

    /// <summary>
    /// 添加事件
    /// </summary>
    public void addEvent(Button bt, UnityAction evt, float waitTime = 0.13f, string imagePath = "", Image img = null)
    {
        // The overlay is switched on at once to block clicks during the wait. The highlight
        // appears after waitTime.
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);

        StartCoroutine(AddEventTime1(bt, evt, waitTime, imagePath, img));
    }

    private IEnumerator AddEventTime1(Button bt, UnityAction evt, float waitTime, string imagePath, Image img)
    {
        yield return new WaitForSeconds(waitTime);
        // The clone goes under the overlay with world position kept, so it sits exactly over the
        // original button.
        GameObject go = (GameObject)Instantiate(bt.gameObject, AppGlobal.UM.newPlayerView, true);
        tempButton = go.GetComponent<Button>();
        // With imagePath set, the sprite goes to that child and img must be non-null. Otherwise
        // the button's own Image sprite is copied.
        if (imagePath != string.Empty)
        {
            tempButton.transform.FindChild(imagePath).GetComponent<Image>().overrideSprite = img.overrideSprite;
        }
        else
        {
            tempButton.GetComponent<Image>().overrideSprite = bt.GetComponent<Image>().overrideSprite;
        }
        //创建特效

        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        // Records the overlay as parent, so a later non-destroying clearClick keeps the clone
        // there.
        tempParent = AppGlobal.UM.newPlayerView;
        // The marker is placed at the original button's position.
        AppGlobal.UM.selectTf.position = bt.transform.position;
        tempButton.onClick.AddListener(evt);
    }

    /// <summary>
    /// Highlights the real button. Its sibling index is recorded now, before the wait, so
    /// clearClick can restore it.
    /// </summary>
    public void addEvent2(Button bt, UnityAction evt, float waitTime = 0.13f)
    {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        HierarchyNum = bt.transform.GetSiblingIndex();
        StartCoroutine(AddEventTime2(bt, evt, waitTime));
    }

    /// <summary>
    /// After the wait, the button is reparented to the overlay with world position kept, so it
    /// appears above the overlay in the same place and its own handlers still run.
    /// </summary>
    private IEnumerator AddEventTime2(Button bt, UnityAction evt, float waitTime)
    {
        yield return new WaitForSeconds(waitTime);
        tempButton = bt;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        tempParent = bt.transform.parent;
        bt.transform.SetParent(AppGlobal.UM.newPlayerView);
        AppGlobal.UM.selectTf.position = bt.transform.position;
        bt.onClick.AddListener(evt);

    }

    /// <summary>
    /// Variant used with clearClick3. The overlay canvas and the marker's particle renderer get
    /// higher sorting orders.
    /// </summary>
    public void addEvent3(Button bt, UnityAction evt, float time = 0)
    {
        Debug.Log("1111111111111111");
        StartCoroutine(addEvent3Go(bt, evt, time));
    }

    private IEnumerator addEvent3Go(Button bt, UnityAction evt, float time)
    {
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        yield return new WaitForSeconds(time);
        Debug.Log("2222222222222222222");
        AppGlobal.UM.newPlayerView.gameObject.SetActive(true);
        //遮罩层盖住
        AppGlobal.UM.newPlayerView.GetComponent<Canvas>().sortingOrder = 11;
        tempButton = bt;
        tempParent = bt.transform.parent;
        AppGlobal.UM.selectTf.gameObject.SetActive(true);
        AppGlobal.UM.selectTf.position = tempButton.transform.position;

        //特效移动到按钮后面
        AppGlobal.UM.selectTf.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 12;
        // The listener is added before reparenting. The button stays under the overlay until
        // clearClick3 moves it back.
        tempButton.onClick.AddListener(evt);
        //遮罩层端上来--直到回到主面板
        tempButton.transform.SetParent(AppGlobal.UM.newPlayerView);
    }

    /// <summary>
    /// 回归按钮原本hierachy位置
    /// </summary>
    public void clearClick3(UnityAction evt)
    {

        // Undoes addEvent3. Since addEvent3 records no sibling index, the button returns to its
        // parent at whatever index SetParent gives it.
        tempButton.transform.SetParent(tempParent);
        tempButton.onClick.RemoveListener(evt);
        AppGlobal.UM.selectTf.gameObject.SetActive(false);
        AppGlobal.UM.newPlayerView.gameObject.SetActive(false);
        // Resets the overlay canvas to 0 and the particle renderer to 1, undoing addEvent3's
        // sorting changes.
        AppGlobal.UM.newPlayerView.GetComponent<Canvas>().sortingOrder = 0;

        //特效移动回canvas原本位置
        AppGlobal.UM.selectTf.GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = 1;
    }
}
