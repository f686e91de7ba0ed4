// Welfare activities and sign-ins, each from the start with the checks its code makes.
using UnityEngine;
using Xunit;

/// <summary>
/// Checks each welfare activity and sign-in from a fresh login, opening the welfare panel with
/// ShowFuli.showFuliPanel and an activity index and switching activities with HuoDongCtrl.doClick
/// or a left-list press. Buttons are driven through Play.Run, and results come from three places:
/// messages and dialogs in the returned log, labels and active states found by path, and item
/// counts from Play.Count and UserInfoJH. On reads a node's activeSelf, and Row reads the button
/// text of row i in a right-side list.
/// </summary>
public class WelfareTests
{
    /// <summary>
    /// F is the welfare panel, R its right-hand area holding one subpanel per activity, K the
    /// launch sign-in clone and A the launch-event panel.
    /// </summary>
    const string F = "Window/dialog/fuLi(Clone)/", R = F + "rightMask/", Ok = "press MainCameraUM/dialogisOK/okBt",
        K = "Window/dialog/KaiFuSignSystem(Clone)/", A = "Window/dialog/kaiFuHuoDong/";
    static bool On(string path) => GameHost.Lookup(path).activeSelf;
    static string Row(string panel, int i) => Play.Text(R + panel + "/GameObject/content/#" + i + "/Button");

    /// <summary>
    /// The lunch view shows by default; a press on left row 9 swaps it for the capture view, and
    /// ExitPanel leaves nothing at F.
    /// </summary>
    [Fact]
    public void PanelListsTheOpenActivitiesAndShowsOnlyTheChosenOne()
    {
        Play.Login();
        Play.Run("call ShowFuli.showFuliPanel 0");
        Assert.Equal(13, GameHost.Lookup(F + "leftParent").transform.childCount);   // the closed one is left out
        Assert.Equal("累计充值", Play.Text(F + "leftParent/#2/Text"));
        Assert.True(On(R + "rightLunchUI"));
        Play.Run("press " + F + "leftParent/#9");
        Assert.True(On(R + "XSBZUI") && !On(R + "rightLunchUI"));
        Play.Run("call HuoDongCtrl.ExitPanel");
        Assert.True(Play.Gone(F));
    }

    /// <summary>
    /// Three tiers each show a state: claimable, unmet or claimed; after the row-0 claim the 301
    /// count is 7, and a second claim of that row is refused.
    /// </summary>
    [Fact]
    public void TierRewardsAreClaimedOnceAndUnmetTiersSayWhy()
    {
        Play.Login();
        Play.Run("call ShowFuli.showFuliPanel 7");
        Assert.Equal(new[] { "领取", "消耗不够", "已领取" }, new[] { Row("LJXHUI", 0), Row("LJXHUI", 1), Row("LJXHUI", 2) });
        Play.Run("press " + R + "LJXHUI/GameObject/content/#0/Button");
        Assert.Equal(7, Play.Count("301"));
        // doClick 7 redraws the activity before the repeated press.
        string o = Play.Run("call HuoDongCtrl.doClick 7", "press " + R + "LJXHUI/GameObject/content/#0/Button");
        Assert.Contains("消息: 该奖励已领取", o);
        Play.Run("call HuoDongCtrl.doClick 9");
        Assert.Equal(new[] { "领取奖励", "冒险不足", "已领取" }, new[] { Row("MXUI", 0), Row("MXUI", 1), Row("MXUI", 2) });
        Play.Run("call HuoDongCtrl.doClick 8");
        Assert.Equal(new[] { "领取奖励", "已领取", "食物链不够" }, new[] { Row("SWLUI", 0), Row("SWLUI", 1), Row("SWLUI", 2) });
        // The food-chain tier first offers a top-up dialog; after the Ok press the 303 count is 13
        // and the row reads 已领取.
        o = Play.Run("press " + R + "SWLUI/GameObject/content/#0/Button", Ok);
        Assert.Contains("对话框: 充值任意金额可以领取更好的竞争奖励,是否充值？", o);
        Assert.Equal(13, Play.Count("303"));
        Assert.Equal("已领取", Row("SWLUI", 0));
    }

    /// <summary>
    /// With nothing recharged, a single-order tier is refused and swaps the welfare panel for the
    /// top-up screen CZJM; a cumulative row also closes the panel.
    /// </summary>
    [Fact]
    public void RechargeTiersWithoutARechargeLeadToTheTopUp()
    {
        Play.Login();
        string o = Play.Run("call ShowFuli.showFuliPanel 6", "press " + R + "danBiUI/GameObject/content/#0/Button");
        Assert.Contains("消息: 充值该笔订单才能领取奖励!", o);
        Assert.True(On("Window/ScenceWinowMain/fuLi/CZJM") && Play.Gone(F));
        Play.Run("call ShowFuli.showFuliPanel 3");
        Assert.Equal("当前充值:0元", Play.Text(R + "rightChargeUI/Image/chongzhiTxt"));
        Play.Run("press " + R + "rightChargeUI/scrollRect/content/#0/Button");
        Assert.True(Play.Gone(F));
    }

    /// <summary>
    /// Lunch adds 20 stamina, so the label can pass its cap at 60/40, and a second press in the
    /// same period is refused.
    /// </summary>
    [Fact]
    public void LunchIsTakenOnce()
    {
        Play.Login();
        string o = Play.Run("call ShowFuli.showFuliPanel 0", "press " + R + "rightLunchUI/GetLunch", Ok);
        Assert.Contains("对话框: 领取成功，体力+20", o);
        Assert.Equal("60/40", Play.Text("MainCameraUM/tiLiText"));
        o = Play.Run("press " + F + "leftParent/#0", "press " + R + "rightLunchUI/GetLunch");
        Assert.Contains("消息: 你这个点已经领取过体力了噢！", o);
    }

    /// <summary>
    /// Claiming before wishing is refused, and the first wish is free, leaving 360 diamonds; a
    /// refresh during the wish costs 20 after Ok, and 3100 frames later the wish can be collected.
    /// </summary>
    [Fact]
    public void WishIsFreeFirstThenARefreshCostsTwentyDiamonds()
    {
        Play.Login();
        const string W = R + "rightWishUI/GetWishUI/";
        string o = Play.Run("call ShowFuli.showFuliPanel 2", "press " + W + "GetWishButton", "press " + W + "WishButton");
        Assert.Contains("消息: 你还没有许愿", o);
        Assert.Equal("360", Play.Text("MainCameraUM/zuanShi"));
        o = Play.Run("press " + W + "WishButton", Ok);
        Assert.Contains("对话框: 正在许愿中,刷新许愿需要20钻石!", o);
        Assert.Equal("340", Play.Text("MainCameraUM/zuanShi"));
        Play.Run("frames 3100");
        Assert.Equal("可以领取愿望了", Play.Text(W + "OutTime"));
        Play.Run("press " + W + "GetWishButton");
        Assert.Equal(4, Play.Count("302"));
        Assert.Equal("立即许愿", Play.Text(W + "WishButton"));
    }

    /// <summary>
    /// The first hatch adds creature 710, 野狼; the second on the same day is refused.
    /// </summary>
    [Fact]
    public void EggHatchesACreatureOnce()
    {
        Play.Login();
        string o = Play.Run("call ShowFuli.showFuliPanel 5", "call HuoDongCtrl.fuHuaEggClick", "call HuoDongCtrl.fuHuaEggClick");
        Assert.Equal("野狼", UserInfoJH.userMonsters["710"].name);
        Assert.Contains("消息: 今天已经孵化过彩蛋了", o);
    }

    /// <summary>
    /// Item3 is sold out from the start; Item1 sells for gold and Item2 for diamonds, and one of
    /// the three presses is refused as sold out.
    /// </summary>
    [Fact]
    public void LimitedGoodsSellForGoldOrDiamondsUntilSoldOut()
    {
        Play.Login();
        const string E = R + "rightExchangeUI/";
        Play.Run("call ShowFuli.showFuliPanel 4");
        Assert.Equal("已经售完", Play.Text(E + "Item3/diamondNum"));
        string o = Play.Run("press " + E + "Item1/Button", "press " + E + "Item2/Button", "press " + E + "Item1/Button");
        // The diamond button's label shows the same 330 as the top bar after the purchase.
        Assert.Equal(new[] { "25700", "330", "330" }, new[] { Play.Text("MainCameraUM/jinBi"), Play.Text("MainCameraUM/zuanShi"), Play.Text(E + "Diamond/Button/Text") });
        Assert.Equal(6, Play.Count("301"));
        Assert.Contains("消息: 该商品已经售完", o);
    }

    [Fact]
    public void CaptureWindowCountsDownOnlyWithinItsHours()
    {
        Play.Login();
        const string X = R + "XSBZUI/Explain/";
        AppGlobal.loginTime = "3600";   // 09:00 in UTC+8; the window is 8:00-10:30
        Play.Run("call ShowFuli.showFuliPanel 10");
        Assert.Equal("(每天8点00分—10点30分）", Play.Text(X + "leftTimeEx2/chongzhiTxt"));
        Assert.Equal("限时捕捉已经开始！本轮剩余时间：", Play.Text(X + "leftTimeEx3/chongzhiTxt"));
        Assert.Contains(">:</color>01<color=green>:</color>30<color=green>:</color>00", Play.Text(X + "leftTimeEx3/leftTime"));
        AppGlobal.loginTime = "82800";  // 07:00
        Play.Run("frames 60");
        Assert.Equal("活动尚未开始", Play.Text(X + "leftTimeEx3/chongzhiTxt"));
        Assert.False(On(X + "leftTimeEx3/leftTime"));
    }

    /// <summary>
    /// Row 0 has every material, so confirming spends them and adds item 720 with wpId 3002;
    /// afterwards row 0 also reads 材料不足.
    /// </summary>
    [Fact]
    public void MaterialsAreExchangedForEquipmentWhenAllAreThere()
    {
        Play.Login();
        const string C = R + "duiHuanPanel/GameObject/content/";
        Play.Run("call ShowFuli.showFuliPanel 13");
        Assert.Equal("材料不足", Play.Text(C + "#1/Button"));
        string o = Play.Run("press " + C + "#0/Button", Ok);
        Assert.Contains("对话框: 是否兑换装备，你将会失去所有兑换材料", o);
        Assert.Equal(new[] { 4, 1 }, new[] { Play.Count("303"), Play.Count("304") });
        Assert.Equal("3002", UserInfoJH.userWupinList["720"].wpId);
        Assert.Equal("材料不足", Play.Text(C + "#0/Button"));
    }

    /// <summary>
    /// signs_3 is refused as day 4, signs_2 is today's day 3 and gets claimed, and signs_1 is
    /// bought back for 20 diamonds after Ok, which closes the panel.
    /// </summary>
    [Fact]
    public void LaunchSignInTakesTodayAndBuysBackAMissedDay()
    {
        Play.Login();
        string o = Play.Run("call ShowFuli.showFuliPanel 12", "press " + K + "signs_3", "press " + K + "signs_2");
        Assert.Contains("消息: 签到还没有到第4天!", o);
        Assert.Equal(15, Play.Count("303"));
        Assert.Equal("已领取", Play.Text(K + "signs_2/#0"));
        o = Play.Run("press " + K + "signs_1", Ok);
        Assert.Contains("对话框: 是否花费20钻石补签!", o);
        Assert.Equal("340", Play.Text("MainCameraUM/zuanShi"));
        Assert.True(Play.Gone(K));
    }

    /// <summary>
    /// Day 4 is the first day not taken, and day 7 shows a double reward; signing closes the panel,
    /// and on reopening the marker is gone and a second sign is refused.
    /// </summary>
    [Fact]
    public void DailySignInIsTakenOnceADay()
    {
        Play.Login();
        const string S = "Window/dialog/SignSystem(Clone)";
        Play.Run("call ShowFuli.showFuliPanel 11");
        Assert.Equal("×2", Play.Text(S + "/days/day7/signedText"));
        Assert.True(On(S + "/days/day4/selectTf"));   // the marker on the first day not taken
        Play.Run("call SignSystem.sign");
        Assert.Equal(6, Play.Count("304"));
        Assert.True(Play.Gone(S));
        string o = Play.Run("call HuoDongCtrl.doClick 11", "call SignSystem.sign");
        Assert.False(On(S + "/days/day4/selectTf"));
        Assert.Contains("消息: 今天已经签到过了", o);
    }

    /// <summary>
    /// The launch-event panel has five buttons: row 0 shows text, row 1 an image with one cached,
    /// row 2 a failed download that falls back to the text page, and row 4 closes it and opens the
    /// welfare panel.
    /// </summary>
    [Fact]
    public void LaunchEventsShowTextAndImagesAndOpenTheWelfarePanel()
    {
        Play.Login();
        Play.Run("open " + A + " openServiceActivities", "press " + A + "btParent/#0");
        Assert.Equal(5, GameHost.Lookup(A + "btParent").transform.childCount);
        Assert.Equal("开服七天内食物链等级前十名可得稀有生物。", Play.Text(A + "textPage/Info"));
        Play.Run("press " + A + "btParent/#1");
        Assert.True(On(A + "imagePage") && !On(A + "textPage"));
        Assert.Single(AppGlobal.UM.openActivitiesImageDic);
        string o = Play.Run("press " + A + "btParent/#2");
        Assert.Contains("消息: 图片下载失败！", o);
        Assert.True(On(A + "textPage"));
        Play.Run("press " + A + "btParent/#4");
        Assert.True(Play.Gone(A) && !Play.Gone(F));
    }
}
