// The tribe: browse, found, run, build, shop, raid, salary, notice, storage, boss and the war map, each from the start.
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the tribe screen through Play.Run, each test starting from a fresh login. Open parents
/// new dialogs to Window/dialog and builds the tribe prefab, which shows the notBuluo panel for a
/// player with no tribe. Found types a name, picks race shouzu and calls createBl, which switches
/// the screen to the in-tribe panel; several tests then drive that panel with InBuLuo.click and a
/// tab index. Results come from the returned log, from labels under the B and In paths, and from
/// shared state in AppGlobal.UM and UserInfoJH.
/// </summary>
public class TribeTests
{
    /// <summary>
    /// B is the tribe panel's root and In its in-tribe subpanel; Ok presses the shared confirm
    /// dialog's button wherever an action asks first.
    /// </summary>
    const string B = "Window/dialog/buluo(Clone)/bg/", In = B + "inbuluo/", Ok = "press MainCameraUM/dialogisOK/okBt";

    // logs in and opens the tribe screen as the main screen's tribe button does
    static string Open() => Play.Login() + Play.Run("frames 100", "call UIUtilManager.setParent @Window/dialog", "call UIUtilManager.instenceGm dialog/buluo");

    // founds the tribe 探险者之家 (race 兽族), which shows the in-tribe panel
    static string Found() => Open() + Play.Run("type " + B + "notBuluo/blNameTxt 探险者之家",
        "call NotBuluo.zhongzuClick @" + B + "notBuluo/zhongzu/shouzu", "call NotBuluo.createBl");

    /// <summary>
    /// Row 1 is the second listed tribe; applying to it hides its apply button, and blClickAll then
    /// sends the bulk application.
    /// </summary>
    [Fact]
    public void TribesAreListedAndAnAppliedRowHidesItsButton()
    {
        Open();
        Assert.Equal("亡灵之城", Play.Text(B + "notBuluo/itemParent/#1/val1"));
        string o = Play.Run("press " + B + "notBuluo/itemParent/#1/val3", "call NotBuluo.blClickAll");
        Assert.Contains("消息: 申请已发送，请等待酋长审核", o);
        Assert.Contains("消息: 已向所有可加入的部落发送申请", o);
        Assert.False(GameHost.Lookup(B + "notBuluo/itemParent/#1/val3").activeSelf);
    }

    [Fact]
    public void FoundingChecksNameAndRaceThenCostsDiamondsAndLasts()
    {
        // 探险者之家大家庭 has eight characters and fails the length rule; 月光部落 passes it but no race is
        // chosen yet, so it fails on race.
        string o = Open() + Play.Run("type " + B + "notBuluo/blNameTxt 探险者之家大家庭", "call NotBuluo.createBl",
            "type " + B + "notBuluo/blNameTxt 月光部落", "call NotBuluo.createBl");
        Assert.Contains("消息: 部落的名字应该大于1个字符小于6位", o);
        Assert.Contains("消息: 请选择你部落的种族", o);
        Play.Run("call NotBuluo.zhongzuClick @" + B + "notBuluo/zhongzu/wangling", "call NotBuluo.createBl");
        // Founding leaves 160 diamonds, which is too few for the second founding below.
        Assert.Equal("160", Play.Text("MainCameraUM/zuanShi"));
        Assert.StartsWith("部落：月光部落\n酋长:探险家\n种族:亡灵", Play.Text(In + "dg/buLuoInfo/txt/info"));
        // the message poll keeps the player in the tribe: reopened, the screen shows the in-tribe panel
        Play.Run("call BuLuo.exit", "frames 600", "call UIUtilManager.instenceGm dialog/buluo");
        Assert.Equal("21", AppGlobal.UM.blId);
        Assert.True(GameHost.Lookup(In).activeSelf);
        // left, a second founding is refused for the 160 diamonds and the poll keeps the player out of any tribe
        Play.Run("call InBuLuo.exitBuLuo", "call BuLuo.exit", "call UIUtilManager.instenceGm dialog/buluo", "type " + B + "notBuluo/blNameTxt 狼牙部落",
            "call NotBuluo.zhongzuClick @" + B + "notBuluo/zhongzu/shouzu");
        Assert.Contains("消息: 钻石不足", Play.Run("call NotBuluo.createBl", "frames 600"));
        // blId "0" shows the refused founding left the player outside any tribe even after the
        // poll.
        Assert.Equal("0", AppGlobal.UM.blId);
    }

    /// <summary>
    /// Kick, hand-over and application handling each need a row pressed first; two renMing taps 100
    /// frames apart send no renMingBuLuo, while a tap right after the last one hands the chief role
    /// over.
    /// </summary>
    [Fact]
    public void ChiefKicksAfterChoosingHandsOverOnASecondQuickTapAndHandlesApplications()
    {
        Found();
        // tiChuBuLuo with no row pressed reports nothing chosen; the second call comes after row
        // 1, 海风's row, is pressed.
        string o = Play.Run("call InBuLuo.click 1", "call InBuLuo.tiChuBuLuo", "press " + In + "itemParent/#1", "call InBuLuo.tiChuBuLuo");
        Assert.Contains("消息: 你还未选择", o);
        Assert.Equal("海风", Play.Text(In + "itemParent/#1/val1"));
        o = Play.Run("press " + In + "itemParent/#1", "call InBuLuo.renMing 1", "frames 100", "call InBuLuo.renMing 1");
        Assert.DoesNotContain("renMingBuLuo", o);
        Assert.Contains("消息: 酋长之位已转让", Play.Run("call InBuLuo.renMing 1"));
        // Tab 4 keeps the same rule: optShenQing needs an application row pressed first.
        o = Play.Run("call InBuLuo.click 4", "call InBuLuo.optShenQing 1", "press " + In + "addItemParent/#0", "call InBuLuo.optShenQing 1");
        Assert.Contains("消息: 你还未选择", o);
        Assert.Equal("月影", Play.Text(In + "addItemParent/#0/val1"));
        Play.Run("call InBuLuo.clearAllSq");
        Assert.Equal(0, GameHost.Lookup(In + "addItemParent").transform.childCount);
        // Leaving the tribe resets blId to "0".
        Play.Run("call InBuLuo.exitBuLuo");
        Assert.Equal("0", AppGlobal.UM.blId);
    }

    /// <summary>
    /// Tab 2 building: option 0 costs gold and raises the race's shuliandu, while option 1 costs
    /// diamonds.
    /// </summary>
    [Fact]
    public void BuildingCostsGoldOrDiamondsAndRaisesTheRace()
    {
        Found();
        Play.Run("call InBuLuo.click 2", "call InBuLuo.jianShe 0", "call InBuLuo.goJianShe shouzu");
        Assert.Equal("24800", Play.Text("MainCameraUM/jinBi"));
        Assert.Equal("4", UserInfoJH.ShuLianDus[0]["shuliandu"].ToString());
        // Two diamond builds in a row: the founding left 160, one build brings it to 60, and the
        // next is refused for too few diamonds.
        string o = Play.Run("call InBuLuo.jianShe 1", "call InBuLuo.goJianShe shouzu", "call InBuLuo.goJianShe shouzu");
        Assert.Contains("消息: 钻石不足", o);
        Assert.Equal("60", Play.Text("MainCameraUM/zuanShi"));
    }

    /// <summary>
    /// Tab 3 shop: buyGoods 4 goes through only once Ok confirms, leaving 70 contribution, and item
    /// 0 then costs more than that.
    /// </summary>
    [Fact]
    public void ShopExchangesContributionForItemsAfterConfirming()
    {
        Found();
        Play.Run("call InBuLuo.click 3", "call InBuLuo.buyGoods 4", Ok);
        Assert.Equal("当前可用贡献度：70", Play.Text(In + "currentGongXianTxt"));
        Assert.Equal(6, UserInfoJH.userWupinList["301"].count);
        Assert.Contains("消息: 贡献度不足", Play.Run("call InBuLuo.buyGoods 0", Ok));
    }

    /// <summary>
    /// Tab 5 raid list: row 1's tribe is already under raid and is refused, so the row-0 press is
    /// the fight whose spoils show after 1500 frames.
    /// </summary>
    [Fact]
    public void RaidFightsAnotherTribesPlayerAndShowsTheSpoils()
    {
        Found();
        string o = Play.Run("call InBuLuo.click 5", "press " + In + "qiangduoItemParent/#1/val3", "press " + In + "qiangduoItemParent/#0/val3", "frames 1500");
        Assert.Contains("消息: 该部落正在被抢夺，请稍后再来", o);
        Assert.Equal("贡献+20", Play.Text("Window/PK/JL/exp/expTxt"));
        Assert.Equal("资源+80", Play.Text("Window/PK/JL/jinbi/jinbiTxt"));
    }

    /// <summary>
    /// lqxs confirms through Ok and hides the claim button; calling lqxsOk again the same day is
    /// refused.
    /// </summary>
    [Fact]
    public void SalaryIsClaimedOnceADay()
    {
        Found();
        Play.Run("call InBuLuo.lqxs", Ok);
        Assert.Equal("27800", Play.Text("MainCameraUM/jinBi"));
        Assert.False(GameHost.Lookup(In + "dg/buLuoInfo/Button").activeSelf);
        Assert.Contains("消息: 今日工资已领取", Play.Run("call InBuLuo.lqxsOk"));
    }

    /// <summary>
    /// Submitting before any edit is refused, 128 characters are refused as too long, and a short
    /// text is saved into the notice label.
    /// </summary>
    [Fact]
    public void NoticeIsEditedFirstAndKeptShort()
    {
        Found();
        const string F = B + "nociteUI/notice/InputField";
        string o = Play.Run("call InBuLuo.tiJiaoNotice", "type " + F + " " + new string('长', 128), "call InBuLuo.tiJiaoNotice");
        Assert.Contains("消息: 请先编辑公告！", o);
        Assert.Contains("消息: 不能超过128个字符", o);
        Assert.Contains("消息: 公告修改成功", Play.Run("type " + F + " 周六部落战", "call InBuLuo.tiJiaoNotice"));
        Assert.Equal("周六部落战", Play.Text(B + "nociteUI/notice"));
    }

    [Fact]
    public void StorageGiftsTheChosenItemToAMember()
    {
        Found();
        const string S = "Window/dialog/blck(Clone)/";
        // The storage panel is built under Window/dialog; with no member's button pressed first,
        // choosing an item and confirming is refused.
        string o = Play.Run("call InBuLuo.showWZCK @Window/dialog", "call BlStore.showJlUI", "press " + S + "itemParent/#1", Ok);
        Assert.Contains("消息: 请先选择要赠送的物品!", o);
        // Pressing member row 1's button picks 海风 as the receiver, so the confirm dialog names
        // both the item and the member.
        o = Play.Run("press " + S + "ckParent/1/btn", "call BlStore.showJlUI", "press " + S + "itemParent/#2", Ok);
        Assert.Contains("对话框: 确定将<color=red>【青铜短剑】</color>赠予<color=Yellow>海风</color>?", o);
        Assert.Contains("消息: 赠送成功", o);
        Play.Run("press " + S + "ckParent/1/btn");
        Assert.Equal("盘古石·利爪", Play.Text(S + "bInfo/_name"));
    }

    /// <summary>
    /// Tab 7 boss: one challenge a day; 46800 is the life left after the 1200 damage shown in the
    /// fight panel.
    /// </summary>
    [Fact]
    public void BossIsChallengedOnceAndThePanelRefreshes()
    {
        Found();
        const string P = In + "buluoboss(Clone)/";
        Play.Run("call InBuLuo.click 7");
        Assert.Equal("可挑战次数：1", Play.Text(P + "coldText"));
        // hidden and shown again, the panel keeps one poll every 5 seconds
        Play.Run("call UIUtilManager.setActiveForAnim @" + B + "inbuluo false 0 false", "open " + B + "inbuluo");
        // A single getBuLuoBossInfo in 300 frames shows the hide-and-reopen did not start a second
        // poll.
        Assert.Single(Regex.Matches(Play.Run("frames 300"), "getBuLuoBossInfo"));
        Play.Run("call TribalPeriphery.tzBoss", "frames 1500");
        Assert.Equal("对boss造成了1200点伤害", Play.Text("Window/PK/JL/msgTxt"));
        Play.Run("call PKControl.ClosePk true");
        Assert.Equal("当前生命值:46800", Play.Text(P + "shengMing"));
        Assert.Equal("可挑战次数：0", Play.Text(P + "coldText"));
        Assert.Contains("消息: 今日挑战次数已用完", Play.Run("call TribalPeriphery.tzBoss"));
    }

    /// <summary>
    /// Tab 6 opens the tribe-war room; map row 2 is already fighting and is refused, and
    /// challenging row 0 closes the map while the reply is awaited.
    /// </summary>
    [Fact]
    public void WarMapChallengesAFreeTeamButNotOneInBattle()
    {
        Found();
        const string F = "Window/dialog/banpaiFight(Clone)/";
        Play.Run("call InBuLuo.click 6", "call FightOfFaction.createRoom", "call FightOfFaction.OpenMap");
        Assert.StartsWith("狼牙部落(酋长)", Play.Text(F + "facMap/mapContent/#0"));
        Assert.Contains("消息: 该队伍正在战斗中,无法挑战!", Play.Run("press " + F + "facMap/mapContent/#2"));
        Assert.Contains("消息: 已向对方发起挑战，等待对方迎战", Play.Run("press " + F + "facMap/mapContent/#0"));
        Assert.False(GameHost.Lookup(F + "facMap").activeSelf);
    }
}
