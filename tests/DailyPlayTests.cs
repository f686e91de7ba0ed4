// Daily play: the daily activity, the activities hub, the helper, the quiz, the treasure dig and
// creature pairing, each reached from the start after logging in.
using Xunit;

public class DailyPlayTests
{
    const string HY = "Window/dialog/huoyue/";
    const string AS = "Window/dialog/assistant(Clone)/";
    const string JP = "Window/dialog/jiaoPei(Clone)/";

    // after login the first red-dot poll arrives (the activity panel counts its entries)
    static void Login() { Play.Login(); Play.Run("frames 100"); }

    [Fact]
    public void DailyActivityClaimsATaskTheMainRewardAndAChest()
    {
        Login();
        Play.Run("open " + HY + " HuoYue");
        Assert.Equal("今日活跃:95", Play.Text(HY + "titleTxt"));
        string o = Play.Run("press " + HY + "itemParent/item(Clone)#1/bt", "show MainCameraUM/jinBi");
        Assert.Contains("消息: 领取成功,获得500金币", o);
        Assert.Contains("jinBi = 26300", o);
        o = Play.Run("press " + HY + "itemParent/item(Clone)/bt");
        Assert.Contains("消息: 领取主线奖励成功", o);
        Assert.Equal("2/5", Play.Text(HY + "itemParent/item(Clone)/jindu"));
        o = Play.Run("press " + HY + "heshuo/#1", "press " + HY + "BoxRewardShow/bg/close");
        Assert.Contains("/getHuoYueBaoXiang: ", o);
        Assert.Equal(13, UserInfoJH.userWupinList["303"].count);
    }

    [Fact]
    public void ActivityChecksClaimsChestsInOrderAndJumpsToScreens()
    {
        Login();
        Play.Run("open " + HY + " HuoYue", "press " + HY + "itemParent/item(Clone)#1/bt");
        // a claimed task, tapped again, is refused by the server
        Assert.Contains("消息: 该任务奖励已领取", Play.Run("press " + HY + "itemParent/item(Clone)#5/bt"));
        // 95 points: chest 0 claimed, chest 1 claimable, chest 2 waits for it, chest 3 locked
        Assert.Contains("你已领取该宝箱物品", Play.Run("press " + HY + "heshuo/#0", "press " + HY + "BoxRewardShow/bg/close"));
        Assert.Contains("你前面的宝箱还没领取呢", Play.Run("press " + HY + "heshuo/#2", "press " + HY + "BoxRewardShow/bg/close"));
        Assert.Contains("你的活跃度不足", Play.Run("press " + HY + "heshuo/#3", "press " + HY + "BoxRewardShow/bg/close"));
        // an unfinished task opens its screen; the tips list's pairing entry opens the pairing screen
        Assert.Contains("/getDaoMuData: ", Play.Run("press " + HY + "itemParent/item(Clone)#3/bt"));
        Play.Run("open " + HY, "call HuoYue.ShowRewardTipsPanel");
        Assert.Equal("可领取新训练宠物", Play.Text(HY + "TipsList/#1/Place"));
        Assert.Contains("/selectJiaoPeiInfo: ", Play.Run("press " + HY + "TipsList/#1/ReceiveBt"));
    }

    [Fact]
    public void HubOpensTheQuizAndLocksTilesBelowTheirLevel()
    {
        Login();
        Play.Run("open Window/dialog/riChang RiChang");
        Assert.Contains("/getToDayTiMus: ", Play.Run("call RiChang.openDaTi @Window/dialog/dati"));
        Assert.False(GameHost.Lookup("Window/dialog/riChang").activeSelf);
        AppGlobal.UM.level.text = "9";
        Play.Run("open Window/dialog/riChang");
        Assert.Contains("消息: 开麦迪文考验，需要食物链达到10段哦！", Play.Run("call RiChang.openDaTi @Window/dialog/dati"));
        Assert.Contains("消息: 开启单挑之王，需要食物链达到22段哦！", Play.Run("call RiChang.opeDanTiao dialog/DanTiao"));
        Assert.True(GameHost.Lookup("Window/dialog/riChang").activeSelf);
    }

    [Fact]
    public void HelperTabsListRowsThatOpenTheirScreens()
    {
        Login();
        Play.Run("call UIUtilManager.setParent @Window/dialog", "call UIUtilManager.instenceGm dialog/assistant", "press " + AS + "TogList_1");
        Assert.Equal("购买地精金币", Play.Text(AS + "itemGrid/#3/Name"));
        string o = Play.Run("press " + AS + "itemGrid/#3/Button");
        Assert.Contains("在交易中心购买【地精的金币】", o);
        Assert.Contains("/getPriceZuanShi: ", o);
        // the quiz row calls RiChang.openDaTi through its ResultEvent, and the helper closes
        Play.Run("call UIUtilManager.instenceGm dialog/assistant", "press " + AS + "TogList_8");
        Assert.Contains("/getToDayTiMus: ", Play.Run("press " + AS + "itemGrid/#0/Button"));
        // below the quiz's level the same row only tells the player
        AppGlobal.UM.level.text = "9";
        Play.Run("call UIUtilManager.instenceGm dialog/assistant", "press " + AS + "TogList_8");
        Assert.Contains("需要食物链达到10段哦", Play.Run("press " + AS + "itemGrid/#0/Button"));
        // the proficiency row switches tab and stays open
        Play.Run("call UIUtilManager.instenceGm dialog/assistant", "press " + AS + "itemGrid/#4/Button");
        Assert.Equal("商店购买特训药水", Play.Text(AS + "itemGrid/#0/Name"));
    }

    [Fact]
    public void QuizAnswersRewardAndEndAfterTheTenth()
    {
        Login();
        Play.Run("open Window/dialog/riChang RiChang", "call RiChang.openDaTi @Window/dialog/dati");
        Assert.Equal("9/10", Play.Text("Window/dialog/dati/tiCount"));
        string o = Play.Run("call DaTi.huida 1", "show MainCameraUM/jinBi");
        Assert.Contains("消息: 回答正确!", o);
        Assert.Contains("jinBi = 26100", o);
        Assert.Equal("10/10", Play.Text("Window/dialog/dati/tiCount"));
        Assert.Contains("\"mingWang\":\"1220\"", Play.Run("call DaTi.huida 2", "frames 600"));   // its fame is kept for the poll
        Assert.True(GameHost.Lookup("Window/dialog/dati/datiOver").activeSelf);
        // once the screen is closed an answer is refused
        Play.Run("call UIUtilManager.setActiveForAnim @Window/dialog/dati false");
        Assert.Contains("消息: 请重新进入答题界面", Play.Run("call DaTi.huida 3"));
    }

    [Fact]
    public void DigUsesMapsResetsTheBoardAndOffersMapsWhenNoneLeft()
    {
        Login();
        Play.Run("open Window/dialog/kaoGu", "call Window/dialog/kaoGu/anim:Bao.hideWp");
        Assert.Equal(" × 3", Play.Text("Window/dialog/kaoGu/baoTuTxt"));
        Assert.Contains("/DaoMuing: ", Play.Run("call KaoGu.openDaoMu 4"));
        Assert.Equal(" × 2", Play.Text("Window/dialog/kaoGu/baoTuTxt"));
        Assert.Equal(2, UserInfoJH.userWupinList["351"].count);
        Assert.DoesNotContain("/DaoMuing: ", Play.Run("call KaoGu.openDaoMu 4"));   // a dug cell
        // the dug cell is sent, so it stays dug when the screen opens again
        Play.Run("call UIUtilManager.setActiveForAnim @Window/dialog/kaoGu false 0 false", "open Window/dialog/kaoGu", "frames 100");
        Assert.DoesNotContain("/DaoMuing: ", Play.Run("call KaoGu.openDaoMu 4"));
        Play.Run("call KaoGu.openDaoMu 0");
        Assert.Contains("消息: 重置成功", Play.Run("call KaoGu.reloadDaomu"));
        Assert.False(UserInfoJH.userWupinList.ContainsKey("351"));
        // the reset board's cells can be dug again; with no map left the diamond exchange offers one
        string o = Play.Run("call KaoGu.openDaoMu 4");
        Assert.Contains("消息: 藏宝图不足,无法考古", o);
        Assert.Equal("藏宝图", Play.Text("MainCameraUM/diamondExchangeUICtrl/exchangeImgName"));
    }

    [Fact]
    public void PairingPostsPairsCollectsEarlyForFiftyDiamondsAndWithdraws()
    {
        Login();
        string o = Play.Run("call UIUtilManager.setParent @Window/dialog", "call UIUtilManager.instenceGm dialog/jiaoPei");
        Assert.Contains("对话框: 你暂未选择生物训练", o);
        Assert.Contains("消息: 没有发布生物,无法领取生物!", Play.Run("call JiaoPei.lQSW"));
        Play.Run("press MainCameraUM/dialogisOK/okBt", "press " + JP + "selectMo(Clone)/moitemParent/#0");
        Assert.False(UserInfoJH.userMonsters.ContainsKey("201"));
        Assert.Contains("消息: 已经没有更多了", Play.Run("call JiaoPei.nextPage"));
        Assert.Equal("等待训练", Play.Text(JP + "bg/jiaopeitu/title"));
        Play.Run("press " + JP + "jpParent/#0/jiaoPei");
        Assert.Equal("训练中", Play.Text(JP + "bg/jiaopeitu/title"));
        // too few diamonds for the early collect: refused before sending
        AppGlobal.UM.zuanShi.text = "30";
        Assert.Contains("还差2时15分", Play.Run("call JiaoPei.lQSW"));
        o = Play.Run("press MainCameraUM/dialogisOK/okBt");
        Assert.Contains("你身上的钻石不足50", o);
        Assert.DoesNotContain("/lQSW: ", o);
        AppGlobal.UM.zuanShi.text = "360";
        Play.Run("call JiaoPei.lQSW", "press MainCameraUM/dialogisOK/okBt");
        Assert.Equal("310", AppGlobal.UM.zuanShi.text);
        Assert.Equal("1.5", UserInfoJH.userMonsters["201"].liliangAdd.ToString("F1"));   // the creature posted comes back trained
        Play.Run("call JiaoPei.JPAndXZ", "press " + JP + "selectMo(Clone)/moitemParent/#1");
        Assert.False(UserInfoJH.userMonsters.ContainsKey("202"));
        Assert.Contains("消息: 取回成功", Play.Run("call JiaoPei.getBackSW"));
        Assert.True(UserInfoJH.userMonsters.ContainsKey("202"));
        Assert.Contains("消息: 没有发布生物,无法取回生物!", Play.Run("call JiaoPei.getBackSW"));
    }
}
