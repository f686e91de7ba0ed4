// Creatures and items: each job reached from the start after logging in, with typed host commands.
using UnityEngine;
using Xunit;

/// <summary>
/// Every test logs in fresh and reaches its screen through commands. "open" takes a path and the
/// component to open there. Counts are read with Play.Count by item id.
/// </summary>
public class CreaturesItemsTests
{
    /// <summary>
    /// These are path prefixes for the bag, the creature screen and the warehouse. Child names are
    /// appended directly to them.
    /// </summary>
    const string Bag = "Window/dialog/backpacks/", Mon = "Window/dialog/Monsters/", Store = "Window/dialog/storeHouse/";


    [Fact]
    public void UsingAnItemRefusesMoreThanOwned()
    {
        Play.Login();
        // The first bag item is item 301. Asking to use 9 when 5 are owned is refused, and the
        // count stays 5.
        string o = Play.Run("open " + Bag + " Backpacks", "call Backpacks.wuPinClick 0", "call Backpacks.dialogOkClick",
            "type " + Bag + "useCtNumTxt 9", "call Backpacks.dialogOkClickOk");
        Assert.Contains("消息: 你没有这么多道具噢！", o);
        Assert.Equal(5, Play.Count("301"));
        // Using 3 restores stamina and leaves 5 - 3 = 2.
        o = Play.Run("type " + Bag + "useCtNumTxt 3", "call Backpacks.dialogOkClickOk");
        Assert.Contains("消息: 体力已恢复", o);
        Assert.Equal(2, Play.Count("301"));
    }

    [Fact]
    public void ItemsUsedOnACreatureEvolveItOrTakeItApart()
    {
        Play.Login();
        // Bag item 10 is used on the first creature in the picker. The 300 frames let the evolve
        // animation reach its result text.
        Play.Run("open " + Bag + " Backpacks", "call Backpacks.wuPinClick 10", "call Backpacks.dialogOkClick",
            "press " + Bag + "selectMo(Clone)/moitemParent/moItem(Clone)", "frames 300");
        Assert.Equal("进化成功，领悟了新技能【龙息】", Play.Text("Window/dialog/EnhancedAnim(Clone)/resultTxt"));
        // Skills are stored as one "|"-joined string, and the new skill's id is appended at the
        // end.
        Assert.Equal("0|101|102|107", UserInfoJH.userMonsters["201"].Skills);
        // The same item used on the second creature takes it apart instead. Creature 202 is
        // removed, and cells are granted as item 312.
        Play.Run("call Backpacks.wuPinClick 10", "call Backpacks.dialogOkClick", "press " + Bag + "selectMo(Clone)/moitemParent/moItem(Clone)#1");
        Assert.False(UserInfoJH.userMonsters.ContainsKey("202"));
        Assert.Equal("初级细胞", Play.Text("MainCameraUM/wuPinJLDig/wpParent/wpGmItem(Clone)/name"));
        Assert.Equal(4, Play.Count("312"));
    }

    [Fact]
    public void SellingARareItemAsksFirst()
    {
        Play.Login();
        string o = Play.Run("open " + Bag + " Backpacks", "call Backpacks.wuPinClick 9", "call Backpacks.chushou",
            "press MainCameraUM/dialogisOK/cancelBt");
        Assert.Contains("对话框: 该物品极其珍贵，确定卖出？", o);
        Assert.Equal(1, Play.Count("313"));
        Play.Run("call Backpacks.chushou", "press MainCameraUM/dialogisOK/okBt");
        Assert.Equal(0, Play.Count("313"));
        Assert.Equal("26800", AppGlobal.UM.jinBi.text);
    }

    [Fact]
    public void ProficiencyItemAsksForARace()
    {
        Play.Login();
        string o = Play.Run("open " + Bag + " Backpacks", "call Backpacks.wuPinClick 7", "call Backpacks.dialogOkClick",
            "show " + Bag + "selectShuLianGm", "call SelectShuLianDu.click 1");
        Assert.Contains("titleTxt = 选择你需要增加熟练度的种族", o);
        Assert.Contains("消息: 种族熟练度+1", o);
        Assert.Equal(1, Play.Count("308"));
    }

    [Fact]
    public void CreatureDetailsShowAndAnUnknownOneCloses()
    {
        Play.Login();
        Play.Run("call CanMonsterInfo.getMonsterInfo 201");
        Assert.Equal("性格:勇敢", Play.Text("MainCameraUM/canMonsterInfo/xinggeTxt"));
        // An unknown creature id gives the "没有该项" message and hides the info panel.
        Assert.Contains("消息: 没有该项", Play.Run("call CanMonsterInfo.getMonsterInfo 999"));
        Assert.False(GameHost.Lookup("MainCameraUM/canMonsterInfo/mInfo").activeSelf);
    }

    [Fact]
    public void AMissingItemOpensTheExchangeAndABoughtOneIsUsedUp()
    {
        Play.Login();
        // With no 彩虹之泪 owned, changing colour opens the exchange for it. queDing buys it, and the
        // next try succeeds and sets isBY to "1".
        string o = Play.Run("open " + Mon + " MonsterSelect", "call MonsterSelect.bianseClick", "show MainCameraUM/diamondExchangeUICtrl");
        Assert.Contains("消息: 改变颜色需要【彩虹之泪】", o);
        Assert.Contains("exchangeImgName = 彩虹之泪", o);
        o = Play.Run("call DiamondExchangeUICtrl.queDing", "call MonsterSelect.bianseClick", "press MainCameraUM/dialogisOK/okBt");
        Assert.Contains("消息: 变色成功", o);
        Assert.Equal("1", UserInfoJH.userMonsters["201"].isBY);
        // The bought gem is used up, so a third colour change asks again.
        Assert.Contains("消息: 改变颜色需要【彩虹之泪】", Play.Run("call MonsterSelect.bianseClick"));
        // the bought gem is a bag item of its own: the treasure maps stay
        o = Play.Run("call MonsterSelect.xingGeConvet", "call DiamondExchangeUICtrl.queDing", "call MonsterSelect.xingGeConvet", "press MainCameraUM/dialogisOK/okBt");
        Assert.Contains("消息: 成功转换为：【机敏】性格", o);
        // The personality change consumes its own bought item. The three 351 treasure maps stay.
        Assert.Equal(3, Play.Count("351"));
        // the server asks for the growth item itself (state 3)
        o = Play.Run("call MonsterSelect.reloadAttClick", "press MainCameraUM/dialogisOK/okBt");
        Assert.Contains("消息: 刷新成长需要【成长之水】", o);
        // reloadAttClick first asks for 成长之水. After buying it, the growth is refreshed and
        // doNewAtt keeps the new values.
        Play.Run("call DiamondExchangeUICtrl.queDing", "call MonsterSelect.reloadAttClick", "press MainCameraUM/dialogisOK/okBt",
            "call MonsterSelect.doNewAtt", "press MainCameraUM/dialogisOK/okBt");
        Assert.Equal(1.5f, UserInfoJH.userMonsters["201"].liliangAdd);
    }

    [Fact]
    public void TalentPointsGoWhereTheGrowthIsBest()
    {
        Play.Login();
        // The fourth creature in the list is 204.
        Play.Run("open " + Mon + " MonsterSelect", "press " + Mon + "monsItemParent/monsterItem(Clone)#3");
        MonsterSelect ms = Play.Live<MonsterSelect>();
        // Committing with nothing assigned is refused.
        Assert.Contains("消息: 您还未分配属性", Play.Run("call MonsterSelect.showHuiGenDia", "call MonsterSelect.feiPeiClick"));
        // After one point goes to stat 0, the recommend button spreads the points so that 魔力 shows
        // 3.
        Play.Run("call MonsterSelect.huigenClickAdd 0", "call MonsterSelect.tuiJianHuiGen");
        Assert.Equal("魔力:3", ms.ghMoLi.text);
        Play.Run("call MonsterSelect.feiPeiClick");
        // Committing spends every point, so huiGen is 0 both in the data and on screen.
        Assert.Equal(0, UserInfoJH.userMonsters["204"].huiGen);
        Assert.Equal("0", ms.huigenTxt.text);
    }

    [Fact]
    public void BindingASkillLocksIt()
    {
        Play.Login();
        Play.Run("open " + Mon + " MonsterSelect", "call MonsterSelect.bangDingSKillClick");
        // The first pick asks for 技能绑定石. queDing buys it, and the second pick binds skill #1.
        string o = Play.Run("press " + Mon + "bangDingSkillDg/bg/sks/#1", "press MainCameraUM/dialogisOK/okBt",
            "call DiamondExchangeUICtrl.queDing", "press " + Mon + "bangDingSkillDg/bg/sks/#1", "press MainCameraUM/dialogisOK/okBt");
        Assert.Contains("消息: 绑定技能需要【技能绑定石】", o);
        Assert.Contains("消息: 绑定成功", o);
        // The lock icon is moved under the bound skill's slot "#2".
        Assert.Equal(GameHost.Lookup(Mon + "skParent/#2"), Play.Live<MonsterSelect>().lockGm.transform.parent.gameObject);
    }

    [Fact]
    public void CataloguesListByRaceAndGrade()
    {
        Play.Login();
        Play.Run("open Window/dialog/handbook HandBook", "call HandBook.getMonTuJian shouzu", "press Window/dialog/handbook/monParent/monItem(Clone)#1");
        // A creature of the 兽族 race that has not been collected shows no details.
        Assert.EndsWith("还未收集该生物，无法显示", Play.Text("Window/dialog/handbook/infoAtt"));
        // The equipment catalogue is reached through the gene-extract screen. Grade 3 is titled "A
        // 装备图鉴".
        string o = Play.Run("call UIUtilManager.instenceGm dialog/jiYinTiQu", "call Extract.openZbTuJian", "call EquipsHandBook.GetEquipsInfo 3",
            "press Window/dialog/EquipsHandBook(Clone)/Bg/scollView/content/equipItem(Clone)#1", "show Window/zhuangBeiDes");
        Assert.Equal("A 装备图鉴", Play.Text("Window/dialog/EquipsHandBook(Clone)/Bg/PanelName"));
        Assert.Contains("zhuangBeiDes/nameTxt = 硬皮护甲", o);
    }

    [Fact]
    public void WarehouseStoresAndGivesBack()
    {
        Play.Login();
        // Taking 2 out of the first warehouse cell brings item 305 to 4.
        Play.Run("open " + Store + " StoreHouse", "press " + Store + "cangKuParent/#0", "type " + Store + "sDialog/inputNum 2", "call StoreDialog.okClick");
        Assert.Equal(4, Play.Count("305"));
        string o = Play.Run("press " + Store + "backPackParent/#0", "type " + Store + "sDialog/inputNum 9", "call StoreDialog.okClick");
        // Storing 9 of the first bag item, 301, is refused because fewer are owned.
        Assert.Contains("消息: 存储数量不能大于拥有数量", o);
        Play.Run("press " + Store + "backPackParent/#0", "type " + Store + "sDialog/inputNum 3", "call StoreDialog.okClick",
            "press " + Store + "cangKuParent/#2");
        // Storing 3 leaves 5 - 3 = 2 in the bag, and the potion then shows in warehouse cell 2.
        Assert.Equal(2, Play.Count("301"));
        Assert.Equal("体力药水", Play.Text(Store + "sDialog/wpname"));
    }

    [Fact]
    public void WarehousePagesCostMoreEachTime()
    {
        Play.Login();
        // Unlocking page 3 leaves 260 diamonds. The next page costs 200, leaving 60. The page
        // after that needs 300 and is refused.
        Play.Run("open " + Store + " StoreHouse", "call StoreHouse.nextCK 3", "press MainCameraUM/dialogisOK/okBt");
        Assert.Equal("260", AppGlobal.UM.zuanShi.text);
        string o = Play.Run("call StoreHouse.cangkushengji", "press MainCameraUM/dialogisOK/okBt", "call StoreHouse.cangkushengji");
        Assert.Contains("是否花费200钻石解锁", o);
        Assert.Contains("消息: 对不起，解锁仓库需要300钻石！", o);
        Assert.Equal("60", AppGlobal.UM.zuanShi.text);
    }

    [Fact]
    public void ForgingTakesFiveOfAGradeAndFusingRefusesBoughtGenes()
    {
        Play.Login();
        const string Z = "Window/dialog/zhuzao/", Row = Z + "wuPinParent/wpItem(Clone)";
        // Forging needs 5 materials of the same grade.
        Assert.Contains("消息: 请添加满5个同等级材料", Play.Run("open " + Z + " ZhuZao", "call ZhuZao.goHeCheng"));
        Play.Run("call ZhuZao.addWuPin 0", "press " + Row + "/wpBt", "press " + Row + "#1/wpBt", "press " + Row + "#2/wpBt",
            "press " + Row + "#3/wpBt", "press " + Row + "#4/wpBt", "call ZhuZao.enterClick", "call ZhuZao.goHeCheng", "frames 150");
        Assert.Equal("20800", AppGlobal.UM.jinBi.text);
        Assert.Equal(0, Play.Count("309") + Play.Count("343") + Play.Count("346"));
        Assert.StartsWith("<color=yellow><size=28>硬皮护甲【S】", Play.Text(Z + "Synthesis/ShuXing"));
        // Gene fusion refuses a gene bought from the shop.
        string o = Play.Run("press " + Z + "Synthesis/fuseBt", "call ZhuZao.addWuPin 0", "press " + Row + "/wpBt");
        Assert.Contains("消息: 该基因为商店购买的基因，无法参与合成操作!", o);
    }

    [Fact]
    public void TalentRowsShowLevelsAndCosts()
    {
        Play.Login();
        Play.Run("open Window/dialog/TalentSystem TalentSystem");
        TalentSystem ts = Play.Live<TalentSystem>();
        // The first row is fetched, then the panel is hidden and reopened. The same ItemModel
        // object is what gets refreshed.
        ItemModel row = ts.itemParent.GetChild(0).GetComponent<ItemModel>();
        ts.gameObject.SetActive(false);
        Play.Run("open Window/dialog/TalentSystem TalentSystem");
        Assert.Equal("攻击+6", row.desTxt.text);
        Assert.Equal("所需金币:68", row.expText.text);   // (3*20+100)*3*0.1+20
        // upLv 2 succeeds and spends gold, leaving 25680.
        Assert.Contains("消息: 天赋升级成功", Play.Run("call TalentSystem.upLv 2"));
        Assert.Equal("Lv3", row.lvTxt.text);   // only the row tapped goes up, for its own cost
        Assert.Equal("Lv6", ts.itemParent.GetChild(2).GetComponent<ItemModel>().lvTxt.text);
        Assert.Equal("25680", AppGlobal.UM.jinBi.text);
    }

    [Fact]
    public void TitlesAreWornAndTakenOff()
    {
        Play.Login();
        const string Ch = "Window/dialog/userInfo/chenghao/";
        string o = Play.Run("open " + Ch + " UserChenHao", "call UserChenHao.useCh", "press " + Ch + "leftChItemParent/chItem(Clone)#1",
            "call UserChenHao.useCh");
        // The title already worn is refused. Wearing the second title puts it in the profile's
        // title text.
        Assert.Contains("消息: 你正在使用该称号!", o);
        Assert.Equal("<color=#FFCC47FF>驯兽大师</color>", Play.Text("Window/dialog/userInfo/chenHaoTxt"));
        // A title that has not been earned cannot be worn. cancelCh clears the current one.
        Assert.Contains("消息: 你还未获得该称号", Play.Run("press " + Ch + "leftChItemParent/chItem(Clone)#2", "call UserChenHao.useCh"));
        Play.Run("call UserChenHao.cancelCh");
        Assert.Equal("未使用称号", Play.Text(Ch + "currentChtext"));
    }

    [Fact]
    public void ItemDetailsComeFromTheBagOrTheServer()
    {
        Play.Login();
        Play.Run("call ZhuangBeiDes.openRealZbInfo 313");
        Assert.EndsWith("以锋利的爪子撕裂敌人，造成110%物理伤害</color>", Play.Text("MainCameraUM/zhuangBeiDes/desTxt"));
        // openRealZbInfo reads the bag by item id, so a missing id reports the item gone.
        // openZbInfo instead loads item 7001's details from the server.
        Assert.Contains("消息: 该物品已不存在", Play.Run("call ZhuangBeiDes.openRealZbInfo 999"));
        Play.Run("call ZhuangBeiDes.openZbInfo 7001");
        Assert.Equal("进化之石", Play.Text("MainCameraUM/zhuangBeiDes/nameTxt"));
    }
}
