// Arena and defence, duel, ranked matches, food-chain rank, cross-server 3v3, escort.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game afresh through Play, opens its screen with typed host commands, lets
/// battles run by advancing frames, and then reads the printed output, the screen texts and the
/// AppGlobal.UM fields.
/// </summary>
public class PvpTests
{

    // the picker lists the creatures 201..204; picking one (and confirming where the screen asks)
    static string Pick(string screen, int i, bool confirm = false) =>
        Play.Run("press " + screen + "/selectMo(Clone)/moitemParent/#" + i) + (confirm ? Play.Run("press MainCameraUM/dialogisOK/okBt") : "");

    [Fact]
    public void ArenaChallengeShowsTheBattleAndCountsTriesUntilNoneAreLeft()
    {
        Play.Login();
        Play.Run("open Window/dialog/jingjichang JinJiChang");
        Assert.Equal("排名:101(越级)", Play.Text("Window/dialog/jingjichang/tiaoZhanParent/#0/paiMing"));
        // Pressing the head of row #1 starts the fight, and 1500 frames let it run to the result
        // panel, so the opponent's name and the points reward can be read from the battle window.
        string o = Play.Run("press Window/dialog/jingjichang/tiaoZhanParent/#1/headBt", "frames 1500");
        Assert.Contains("jinJiChangPk", o);
        Assert.Equal("林间猎手", Play.Text("Window/PK/nameTxts_1").Split('\n')[0]);
        Assert.Equal("积分+20", Play.Text("Window/PK/JL/jinbi/jinbiTxt"));
        // ClosePk true shuts the battle screen. A second challenge on row #0 uses the last try, so
        // the counter falls to 0 and the next press is refused with the tries-used-up message.
        Play.Run("call PKControl.ClosePk true", "press Window/dialog/jingjichang/tiaoZhanParent/#0/headBt", "call PKControl.ClosePk true");
        Assert.Equal("本日剩余挑战次数：0", Play.Text("Window/dialog/jingjichang/pkCount"));
        Assert.Contains("消息: 今日挑战次数已用完", Play.Run("press Window/dialog/jingjichang/tiaoZhanParent/#0/headBt"));

        Play.Run("call JinJiChang.openShop");
        Assert.NotNull(GameHost.Lookup("Window/dialog/jiFenShop(Clone)").GetComponent<JiFenShop>());
        // below adventure level 18 the arena closes at once
        AppGlobal.UM.maoxianLevel = 17;
        // The arena is hidden first, so the final assertion shows that the level check shut it
        // again rather than it simply staying as it was; no arena info request may go out either.
        GameHost.Lookup("Window/dialog/jingjichang").SetActive(false);
        o = Play.Run("open Window/dialog/jingjichang JinJiChang");
        Assert.Contains("消息: 冒险通过18关后开启竞技场！", o);
        Assert.DoesNotContain("getJinJiChangInfo", o);
        Assert.False(GameHost.Lookup("Window/dialog/jingjichang").activeSelf);
    }

    [Fact]
    public void DefenceLineUpPlacesReplacesTakesDownAndUsesAFormation()
    {
        Play.Login();
        Play.Run("open Window/dialog/jingjichang JinJiChang", "call JinJiChang.showDefendUI @Window/dialog");
        const string d = "Window/dialog/defendUI(Clone)";
        Assert.Equal("<22>疾风狼", Play.Text(d + "/room/2/name"));
        // Selecting empty slot 8 makes the choose button read 上阵 (place). An occupied slot such as
        // 5 makes it read 替换 (replace), and picking then swaps the creature in that slot.
        Play.Run("call JjDefend.battle 8", "call JjDefend.showChoose");
        Assert.Equal("上阵", Play.Text(d + "/shangHeTiHuan"));
        Assert.Contains("消息: 上阵成功", Pick(d, 2));
        Assert.Equal("<21>岩石巨人", Play.Text(d + "/room/8/name"));
        Play.Run("call JjDefend.battle 5", "call JjDefend.showChoose");
        Assert.Equal("替换", Play.Text(d + "/shangHeTiHuan"));
        Pick(d, 3);
        Assert.Equal("<18>森林精灵", Play.Text(d + "/room/5/name"));
        Play.Run("call JjDefend.battle 7", "call JjDefend.showChoose");
        Pick(d, 0);   // 疾风狼 moves from slot 2
        // The whole room is dumped once, so both the new slot 7 and the emptied slot 2, which
        // shows only the no-bonus label, can be checked.
        string room = Play.Run("show " + d + "/room");
        Assert.Contains(d + "/room/7/name = <22>疾风狼", room);
        Assert.Contains(d + "/room/2/name = <color=#7EFDE2FF><size=20>(无加成)</size></color>", room);

        // Taking slot 7 down succeeds once, and the repeated call finds the slot empty.
        // battleEnter with -1 means no creature is chosen.
        Assert.Contains("消息: 下阵成功", Play.Run("call JjDefend.battle 7", "call JjDefend.downBattleEnter"));
        Assert.Contains("消息: 该位置没有生物!", Play.Run("call JjDefend.downBattleEnter"));
        Assert.Contains("您还未选择出战生物", Play.Run("call JjDefend.battleEnter -1"));

        // Choosing formation #0 renames the formation label and adds each slot's bonus text:
        // attack on slot 2's name and speed on slot 8's description.
        Play.Run("call JjDefend.openComZfUI", "press " + d + "/zhenfaChoose(Clone)/zfItemParent/#0");
        Assert.Equal("锋矢阵\n(点击切换阵法)", Play.Text(d + "/zfText"));
        Assert.Equal("<size=20>(攻击+15%)</size>", Play.Text(d + "/room/2/name"));
        Assert.Equal("<size=20>(速度+10%)</size>", Play.Text(d + "/room/8/des"));
    }

    [Fact]
    public void DuelPicksAFighterFightsAndRefusesWhenNoTriesAreLeft()
    {
        Play.Login();
        // The duel screen is cloned at the root as DanTiao(Clone) and starts with two tries left
        // and two win points.
        Play.Run("open Window/dialog/riChang RiChang", "call RiChang.opeDanTiao dialog/DanTiao");
        Assert.Equal("今日剩余:2(胜点:2)", Play.Text("DanTiao(Clone)/shengyuTxt"));
        Assert.Contains("您还未选择出战生物", Play.Run("call DanTiao.enterSelect -1"));
        Play.Run("call DanTiao.modelClick");
        Pick("DanTiao(Clone)", 0);
        Assert.Equal("疾风狼", Play.Text("DanTiao(Clone)/modelInfo/moName"));
        // A won duel shows 15 points and one item. Afterwards the counter drops to one try while
        // the win points rise from 2 to 3.
        Play.Run("call DanTiao.Fight", "frames 1500");
        Assert.Equal("积分+15", Play.Text("Window/PK/JL/jinbi/jinbiTxt"));
        Assert.Equal("地精的金币×1", Play.Text("Window/PK/JL/wp/wpTxt"));
        Play.Run("call PKControl.ClosePk true");
        Assert.Equal("今日剩余:1(胜点:3)", Play.Text("DanTiao(Clone)/shengyuTxt"));
        // The second fight is closed without running frames, yet it still uses the last try, so a
        // third Fight is refused.
        Play.Run("call DanTiao.Fight", "call PKControl.ClosePk true");
        Assert.Contains("消息: 今日挑战次数已用完", Play.Run("call DanTiao.Fight"));
    }

    [Fact]
    public void RankedMatchSetsCreaturesWinsAndClaimsTheTierRewardOnce()
    {
        Play.Login();
        Play.Run("open Window/dialog/riChang RiChang", "call RiChang.openPaiWei @Window/dialog/paiwei");
        Assert.Equal("当前段位:白银3", Play.Text("Window/dialog/paiwei/duanWeiTxt"));
        Assert.Equal("胜率:66%", Play.Text("Window/dialog/paiwei/shengLvTxt"));
        Play.Run("call PaiWei.modelClick 2");
        Pick("Window/dialog/paiwei", 1);
        Assert.Equal("骷髅战士", Play.Text("Window/dialog/paiwei/pa2/moName"));
        Assert.Contains("您还未选择出战生物", Play.Run("call PaiWei.enterSelect -1"));

        // piPei finds a match and 1500 frames play it out. The 500 gold reward moves gold from the
        // 25800 shown at login to 26300.
        Play.Run("call PaiWei.piPei", "frames 1500");
        Assert.Equal("26300", AppGlobal.UM.jinBi.text);
        Assert.Equal("金币+500", Play.Text("Window/PK/JL/jinbi/jinbiTxt"));
        Play.Run("call PKControl.ClosePk true");
        // After closing, the win lifts the tier from silver 3 to silver 2 and the rate to 75%.
        Assert.Equal("当前段位:白银2", Play.Text("Window/dialog/paiwei/duanWeiTxt"));
        Assert.Equal("胜率:75%", Play.Text("Window/dialog/paiwei/shengLvTxt"));

        // The tier reward is claimed once: diamonds go from 360 to 410, and a second claim is
        // refused and leaves them at 410.
        Play.Run("call PaiWei.lingQuJLClick");
        Assert.Equal("410", AppGlobal.UM.zuanShi.text);
        Assert.Contains("消息: 本段位奖励已领取", Play.Run("call PaiWei.lingQuJLClick"));
        Assert.Equal("410", AppGlobal.UM.zuanShi.text);
    }

    [Fact]
    public void FoodChainChallengeNeedsFameAndTheStageButPractiseAlwaysPlays()
    {
        Play.Login();
        // The food-chain rank is the UM level text, 25 at login. Rising to 26 needs 5000 fame and
        // the player has 1200, so the challenge is refused and the fame tips panel opens.
        Play.Run("open Window/dialog/shiWuLian ShiWuLian");
        Assert.Equal("名望不足 无法挑战\n1200/5000", Play.Text("Window/dialog/shiWuLian/MWNSlider/MingWangText"));
        Assert.Contains("消息: 名望不足5000，无法挑战食物链26段", Play.Run("call ShiWuLian.tiaoZhan"));
        Assert.True(GameHost.Lookup("Window/dialog/shiWuLian/FameTipsPanel").activeSelf);
        // Practice skips the fame check: it fights a level 25 opponent and leaves the rank at 25.
        Play.Run("call ShiWuLian.shiwulianStudy", "frames 1500");
        Assert.Equal("食物链Lv25", Play.Text("Window/PK/nameTxts_1").Split('\n')[0]);
        Play.Run("call PKControl.ClosePk true");
        Assert.Equal("25", AppGlobal.UM.level.text);

        // rank 1 waits for adventure stage 2
        AppGlobal.UM.level.text = "1";
        AppGlobal.UM.maoxianLevel = 2;
        string o = Play.Run("call ShiWuLian.tiaoZhan");
        Assert.Contains("消息: 请先通过冒险关卡2", o);
        // No food-chain fight request is sent when the stage check refuses.
        Assert.DoesNotContain("shiWuLianPk", o);
    }

    [Fact]
    public void FoodChainWinRaisesTheRankAndReportsIt()
    {
        Play.NewPlayer("chain01");
        // The same taps and frame runs as the opening test step through the guide's lines and the
        // first battle; then the animation is skipped and a nickname set, which puts the player in
        // the main window.
        Play.Run("frames 200", "call Talk.nextTk", "call Talk.nextTk", "call Talk.nextTk", "call Talk.nextTk", "frames 2000",   // the opening's battle
            "call Talk.nextTk", "call Talk.nextTk", "call Talk.nextTk", "frames 500", "call PKControl.ClosePk true", "call FirstAnimOne.SkipStartAni", "type Window/login/selectRole/nickNameTxt 链上人", "call FirstLogin.submitNickName");
        AppGlobal.UM.maoxianLevel = 3;   // stages 1 and 2 cleared, as the beginner guide plays them
        string o = Play.Run("open Window/dialog/shiWuLian ShiWuLian", "call ShiWuLian.tiaoZhan", "frames 1500", "call PKControl.ClosePk true", "frames 50");
        // Substring starts at the fight's own request output, so the report must come after it. If
        // the request is absent, IndexOf returns -1 and Substring throws.
        Assert.Contains("doSetDataJHD:", o.Substring(o.IndexOf("/shiWuLianPk: ")));   // the rank-up's SDK report
        Assert.Contains("对话框: 恭喜你，成功达到食物链:2 ", o);
        Assert.StartsWith("当前食物链:<color=yellow>2</color>段", Play.Text("Window/dialog/shiWuLian/currentShiwuLeve"));
    }

    [Fact]
    public void CrossServerThreeVsThreeChecksPlacesMatchesAndPlaysTheRounds()
    {
        Play.Login();
        // setParent on MainCameraUM's UIUtilManager makes the next instantiation land under
        // Window/dialog, which is where the 3v3 screen is then found.
        Play.Run("open Window/dialog/riChang RiChang", "call MainCameraUM:UIUtilManager.setParent @Window/dialog",
            "call RiChang.opPk3V3 dialog/kofFifger");
        const string k = "Window/dialog/kofFifger(Clone)";
        Assert.Equal("剩余 4 次", Play.Text(k + "/firstLayer/fightBtn/RemainingNumber"));
        // Matching is refused while no slot is filled.
        Assert.Contains("至少需要上阵1个生物才能开始匹配!", Play.Run("call KofFifger.ClickMatch"));
        Play.Run("call KofFifger.modelClick 1");
        Assert.Contains("上阵后今日内该位置不能更换生物", Pick(k, 0));
        Assert.Contains("消息: 上阵成功", Play.Run("press MainCameraUM/dialogisOK/okBt"));
        Assert.Equal("[22]疾风狼", Play.Text(k + "/room/1/name"));
        // The rules are then tried one by one: slot 1 is now fixed, picker row #0 is already
        // placed, slot 4 is refused as a position, and with the level text at 10 row #2 needs
        // food-chain level 11.
        Play.Run("call KofFifger.modelClick 1");
        Assert.Contains("上阵完毕后不能更换生物", Pick(k, 1, true));
        Play.Run("call KofFifger.modelClick 2");
        Assert.Contains("该生物已经出战!", Pick(k, 0, true));
        Play.Run("call KofFifger.modelClick 4");
        Assert.Contains("位置异常！", Pick(k, 1, true));
        AppGlobal.UM.level.text = "10";
        Play.Run("call KofFifger.modelClick 2");
        Assert.Contains("需要食物链等级：11", Pick(k, 2, true));
        AppGlobal.UM.level.text = "25";
        Play.Run("call KofFifger.modelClick 2");
        Pick(k, 1, true);
        Assert.Equal("[20]骷髅战士", Play.Text(k + "/room/2/name"));

        // 350 frames after matching, the opponent 星辰 is shown. The following frame runs and the
        // close play the match through to the reward panel.
        string o = Play.Run("call KofFifger.ClickMatch", "frames 350");
        Assert.Contains("消息: 正在等待对手准备…", o);
        Assert.Equal("星辰", Play.Text("Window/PK/nameTxts_1").Split('\n')[0]);
        Play.Run("frames 1500", "call PKControl.ClosePk true", "frames 350", "frames 1500");
        Assert.Equal("积分+30", Play.Text("Window/PK/JL/exp/expTxt"));
        Assert.Equal("体力药水×1", Play.Text("Window/PK/JL/wp/wpTxt"));
        // Closing the last battle reports the win and uses one of the four tries.
        Assert.Contains("消息: 本场胜利，积分+30", Play.Run("call PKControl.ClosePk true"));
        Assert.Equal("剩余 3 次", Play.Text(k + "/firstLayer/fightBtn/RemainingNumber"));
    }

    [Fact]
    public void EscortCollectsStartsAndRobsOthers()
    {
        Play.Login();
        Play.Run("open Window/dialog/escort Escort");
        Assert.Equal("[23]石头", Play.Text("Window/dialog/escort/parentContent/#2/name"));
        Assert.Equal("待领取奖励", Play.Text("Window/dialog/escort/timeTxt"));
        // The waiting reward is collected, taking gold from 25800 to 28800. With nothing running,
        // a second claim says no escort has started.
        Play.Run("call Escort.getJiangLi");
        Assert.Equal("28800", AppGlobal.UM.jinBi.text);
        Assert.Contains("消息: 您还未开始护送", Play.Run("call Escort.getJiangLi"));
        // The top chest needs VIP3 while the player is VIP0. Chest 2 starts after the confirm
        // dialog, and claiming before it ends is refused.
        Assert.Contains("消息: VIP3才能护送至尊宝箱", Play.Run("call Escort.husong 3"));
        Assert.Contains("对话框: 开始护送精良宝箱", Play.Run("call Escort.husong 2", "press MainCameraUM/dialogisOK/okBt"));
        Assert.Contains("消息: 护送还未完成，请耐心等待", Play.Run("call Escort.getJiangLi"));

        // Row #2 has been robbed three times today, so robbing it is refused. Robbing row #1 plays
        // a battle worth 20 fame and 1000 gold, taking gold from 28800 to 29800.
        Assert.Contains("消息: 该玩家今天已被抢夺3次", Play.Run("press Window/dialog/escort/parentContent/#2/model"));
        Play.Run("press Window/dialog/escort/parentContent/#1/model", "frames 1500");
        Assert.Equal("名望+20", Play.Text("Window/PK/JL/exp/expTxt"));
        Assert.Equal("29800", AppGlobal.UM.jinBi.text);
        Assert.Equal("护送时间:0分钟", Play.Text("Window/dialog/escort/timeTxt"));
    }
}
