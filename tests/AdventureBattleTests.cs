// Adventure maps and stages, the battle replay, capture, formation and the beginner guide.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test begins at Play.Login, or Play.NewPlayer for the guide, and drives the game with text
/// commands through Play.Run. The log that Play.Run returns is searched for the expected "消息:" and
/// "对话框:" texts and for request paths such as "/maoxian: ". Results are then read back from UI
/// text, live components or the UserInfoJH tables.
/// </summary>
public class AdventureBattleTests
{
    // a drag from the creature slot to a position, as the event system delivers it
    static string Drag(int slot, int position)
    {
        // The source is the "#0" child of the creature slot under selectMonsters, and the target
        // is the numbered position under postionParent. One frame runs after the drag before the
        // log comes back, so callers can join two drags, as in Drag(3, 4) + Drag(0, 5), and search
        // both logs at once.
        return Play.Run("drag Window/dialog/buZhens/bg/leftSelect/selectMonsters/#" + slot + "/#0 Window/dialog/buZhens/bg/pkPostion/postionParent/" + position, "frames 1");
    }

    /// <summary>
    /// The bare path is the first cloned reward row, and Row + "#1" is the next one.
    /// </summary>
    const string Row = "Window/Adventure/rewardPanel/GetRewardItem/content/getRewardItem(Clone)";

    [Fact]
    public void MapStarRewardsAreCountedAndClaimedForTheOpenedMap()
    {
        Play.Login();
        // Map 4 is refused with a message that names what unlocks it. Map 3 does open in the next
        // step.
        Assert.Contains("消息: 通关达拉然后开启", Play.Run("call Adventure.openLevel 4"));
        // The log must carry "mapId":"3", so the reward panel is filled for the map that was just
        // opened and not for another one.
        string o = Play.Run("call Adventure.openLevel 3", "press Window/Adventure/RewardBt");
        Assert.Contains("\"mapId\":\"3\"", o);
        Assert.Equal("14", Play.Text("Window/Adventure/daLaRan/AllStart"));
        // The header's AllStart and the panel's StarSum must show the same 14.
        Assert.Equal("14", Play.Text("Window/Adventure/rewardPanel/Bg/StarSum"));   // the same map's stars (stages 21-25)
        // With 14 stars, the second row's 20-star reward is refused. The first row, which needs
        // fewer, is claimed next.
        Assert.Contains("消息: 对不起，你的星级数不足20", Play.Run("press " + Row + "#1/GetBt"));
        o = Play.Run("press " + Row + "/GetBt", "show MainCameraUM/wuPinJLDig");
        Assert.Contains("wpGmItem(Clone)/name = 高级经验书", o);
        // Claiming the first row's reward raises bag item 305 to a count of 4.
        Assert.Equal(4, UserInfoJH.userWupinList["305"].count);
        Assert.Equal("已领取", Play.Text(Row + "/GetBt"));
    }

    [Fact]
    public void FirstClearOfTheNewestStageGivesStarsRewardAndTheNextStage()
    {
        Play.Login();
        Play.Run("call Adventure.openLevel 3");
        // Button 7 is refused because button 6, the newest stage, has not been cleared yet.
        Assert.Contains("消息: 年轻人，您前面关卡还未通过考验噢。", Play.Run("press Window/Adventure/daLaRan/7"));
        Play.Run("press Window/Adventure/daLaRan/6");
        // The flags are ORed on every frame because the damage numbers and skill names only exist
        // while they float. A single check after the loop could miss them.
        bool number = false, skill = false;   // damage numbers and the skill's name float up while it plays
        for (int i = 0; i < 1500; i++)
        {
            EngineHost.RunFrame();
            number |= GameHost.Live(typeof(Shanghai)) != null;
            skill |= GameHost.Live(typeof(SKillName)) != null;
        }
        Assert.True(number && skill);
        Assert.Equal("灵魂锁链×1", Play.Text("Window/PK/JL/wp/wpTxt"));
        MoveControl mc = AppGlobal.UM.PC.MC;
        Assert.Equal(0, mc.rightXueTiaos[4].value);     // 熔岩魔像 fell
        Assert.Equal(170, mc.leftXueTiaos[1].value);    // 疾风狼 after the burn's poison tick
        Assert.Empty(mc.lefts[1].GetComponent<BuffModel>().buffs);   // the two-round burn wore off
        Play.Run("call PKControl.ClosePk true");
        // Clearing stage 26 for the first time moves maoxianLevel on to 27 and records 3 stars.
        // AllStart then goes from 14 to 17 (14 + 3).
        Assert.Equal(27, AppGlobal.UM.maoxianLevel);
        Assert.Equal(3, UserInfoJH.userStarInfo["26"]);
        Assert.Equal("17", Play.Text("Window/Adventure/daLaRan/AllStart"));
        // The reward shown above lands in the bag under key 601, which the capture test later uses
        // up.
        Assert.True(UserInfoJH.userWupinList.ContainsKey("601"));
    }

    [Fact]
    public void StageGatesStaminaEnvoyAndStoryTalk()
    {
        Play.Login();
        string o = Play.Run("open Window/maps", "call Adventure.openLevel 3", "press Window/Adventure/daLaRan/3");
        // Pressing stage 3 without enough stamina both shows the message and opens the diamond
        // exchange offering 体力药水.
        Assert.Contains("消息: 体力不足，请补充体力", o);
        Assert.Equal("体力药水", Play.Text("MainCameraUM/diamondExchangeUICtrl/exchangeImgName"));
        string list = "Window/Adventure/ChoiceYiYu/Bg/scrollRect/content/shiZheItem(Clone)";
        // Button 4 opens the envoy list. The second envoy is busy and the first one accepts. The
        // 1000 frames let that fight end so its 800 exp can be read.
        o = Play.Run("press Window/Adventure/daLaRan/4", "press " + list + "#1/GetBt", "press " + list + "/GetBt", "frames 1000");
        Assert.Contains("消息: 该使者正在与其他冒险者战斗，请选择其他使者", o);
        Assert.Contains("消息: 异域挑战者接受了你单挑的申请", o);
        Assert.Equal("经验+800", Play.Text("Window/PK/JL/exp/expTxt"));
        Assert.Contains("/getYiYuPos: ", Play.Run("call PKControl.ClosePk true"));

        // Only the rank text changes here. Stage 26 is the newest stage and is above 14, so a rank
        // of 10 gets the advice dialog instead of a plain start.
        AppGlobal.UM.level.text = "10";   // a low rank at the newest stage above 14 is warned
        Assert.Contains("对话框: 当前关卡为:26  建议你的<color=yellow>食物链</color>达到【16】段再挑战", Play.Run("press Window/Adventure/daLaRan/6"));
        AppGlobal.UM.maoxianLevel = 3;
        AppGlobal.UM.level.text = "1";
        // With maoxianLevel 3 and rank 1, stage 3 on the first map needs food-chain rank 1 passed
        // first.
        Assert.Contains("消息: 年轻人，你需要先通过食物链1噢", Play.Run("press Window/Adventure/luosende/3"));
        AppGlobal.UM.maoxianLevel = 4;
        AppGlobal.UM.level.text = "5";
        // At maoxianLevel 4 with rank 5, pressing stage 4 shows the guide's talk. The log has no
        // "/maoxian: " request, because the battle waits for the talk to end.
        o = Play.Run("press Window/Adventure/luosende/4", "show MainCameraUM/TK");
        Assert.DoesNotContain("/maoxian: ", o);             // the story talk comes first
        Assert.Contains("rightModel/nickName = 指引者", o);
    }

    [Fact]
    public void WorldMapMarksTheCurrentAreaAndTheEnvoy()
    {
        Play.Login();
        string o = Play.Run("open Window/maps");
        // The map logs the player's current stage as MaoX=3. The marker prefab is placed under
        // that area's node, and the envoy image is placed under stage button "3".
        Assert.Contains("MaoX=3", o);
        Assert.Equal("daLaRan", GameObject.Find("Window/maps/daLaRan/currentLevParPre(Clone)").transform.parent.name);
        Assert.Equal("3", Play.Live<MapControl>().exoticImage.parent.name);   // stage 23
    }

    [Fact]
    public void StageGuidesAreReadLikedAndWrittenOnlyForClearedStages()
    {
        Play.Login();
        // The guide panel is opened from the battle of the cleared stage behind button 5.
        string o = Play.Run("call Adventure.openLevel 3", "press Window/Adventure/daLaRan/5", "call PKControl.openGongLv", "show Window/PK/pkView");
        const string gl = "Window/PK/pkView/maoXianGongLv(Clone)/";
        Assert.Contains("maoXianItem(Clone)#2/Text = 岩之守望", o);   // d1 and d2, the guide in both once
        Assert.DoesNotContain("maoXianItem(Clone)#3", o);
        Assert.StartsWith("熔岩魔像怕魔法", Play.Text(gl + "currentTxt"));
        // Liking a guide hides goodBt. Selecting the same guide again keeps it hidden, so the like
        // is remembered per guide.
        o = Play.Run("press " + gl + "parentContent/maoXianItem(Clone)#2", "call MaoXianGongLv.doGood");
        Assert.Contains("消息: 点赞成功", o);
        Assert.False(GameHost.Lookup(gl + "goodBt").activeSelf);
        Play.Run("press " + gl + "parentContent/maoXianItem(Clone)#2");
        Assert.False(GameHost.Lookup(gl + "goodBt").activeSelf);   // liked already
        Play.Run("call MaoXianGongLv.editGongLv");
        // The trailing spaces push the raw length past 10, but the text is still refused. Padding
        // therefore does not count toward the 10-character minimum.
        Assert.Contains("消息: 攻略最少10个字噢", Play.Run("type " + gl + "contentTxt 太简单了          ", "call MaoXianGongLv.upGongLv"));
        // A 389-character guide is refused, and the message reports the current count, 389.
        Assert.Contains("当前：389", Play.Run("type " + gl + "contentTxt " + new string('详', 389), "call MaoXianGongLv.upGongLv"));
        // A valid guide posts "/upGongLv: " and closes the editor.
        Assert.Contains("/upGongLv: ", Play.Run("type " + gl + "contentTxt 先打沼泽巨龟再集火熔岩魔像", "call MaoXianGongLv.upGongLv"));
        Assert.False(GameHost.Lookup(gl + "editorGm").activeSelf);
        // The 1500 frames let the open battle finish before it is closed. Stage 6 is then entered
        // while still uncleared, so writing its guide is refused.
        Play.Run("call MaoXianGongLv.close", "frames 1500", "call PKControl.ClosePk true", "press Window/Adventure/daLaRan/6", "call PKControl.openGongLv");
        Assert.Contains("消息: 通过本关卡，即可编写该关卡攻略！", Play.Run("call MaoXianGongLv.editGongLv"));
    }

    [Fact]
    public void BattleIsInspectedSkippedAndReplayed()
    {
        Play.Login();
        Play.Run("call Adventure.openLevel 3", "press Window/Adventure/daLaRan/2", "frames 150");
        // Stage 2 is already cleared, so after 150 frames the skip button is active.
        Assert.True(GameHost.Lookup("Window/PK/skipGm").activeSelf);   // a cleared stage can be skipped
        // Creature index 13 is selected for the info panel. A pointer-down on its first skill then
        // fills that skill's description.
        Play.Run("call PKControl.canMonInfoClick 13", "call Window/PK/moInfoGm/skills/1:PKCanMoInfoDown.OnPointerDown 0,0");
        Assert.Equal("熔岩魔像 Lv.26", Play.Text("Window/PK/moInfoGm/nameTxt"));
        Assert.StartsWith("<b><color=#FF9900>龙息</color>", Play.Text("Window/PK/moInfoGm/skills/1/descriptionGm"));
        // The first tiaoGuo skips the battle. The second one lands while results are being settled
        // and only gets the settling message. Skipping also clears CheckAccelerate.pkCheck.
        string o = Play.Run("call PKControl.closeMosInfoGm", "call PKControl.tiaoGuo", "call PKControl.tiaoGuo");
        Assert.Contains("消息: 战斗结算中。", o);
        Assert.False(CheckAccelerate.pkCheck);
        Assert.True(GameHost.Lookup("Window/PK/PkResultDialog").activeSelf);
        Assert.True(GameHost.Lookup("Window/PK/shengjiGm").activeSelf);
        // Closing with false replays the battle from round 1. After another 1500 frames the round
        // text reads round 3.
        Play.Run("call PKControl.ClosePk false", "frames 100");
        Assert.Equal("第 1 回合", Play.Text("Window/PK/huiheTxt"));   // watched again
        Play.Run("frames 1500");
        Assert.Equal("第 3 回合", Play.Text("Window/PK/huiheTxt"));

        PKControl pc = AppGlobal.UM.PC;
        // A currentMaoXianLv of -2 marks a live battle. Skipping it is refused, and pkCheck is
        // left set.
        pc.currentMaoXianLv = -2;
        Assert.Contains("消息: 该战斗为即时战斗，无法跳过战斗噢！", Play.Run("call PKControl.ClosePk true", "call PKControl.tiaoGuo"));
        Assert.True(CheckAccelerate.pkCheck);
        // startPK is called directly with data carrying notMos. It ends with the data-error
        // message, which Play.Capture collects from the call.
        Assert.Contains("消息: 数据异常，战斗失败！", Play.Capture(() => pc.startPK(LitJson.JsonMapper.ToObject("{\"notMos\":\"1\"}"), new[] { "a", "b" }, null)));
    }

    [Fact]
    public void CaptureEscapesWithoutTheChainAndSucceedsWithIt()
    {
        Play.Login();
        Play.Run("call Adventure.openLevel 3", "press Window/Adventure/daLaRan/6", "frames 1500");
        Assert.Contains("对话框: 是否使用一个灵魂锁链(提升捕捉成功率) [使用/不使用]", Play.Run("call BuZhuo.buzhuo"));
        // Cancelling the chain dialog tries the capture without the chain. After 400 frames it has
        // failed, and no creature 261 is added.
        string o = Play.Run("press MainCameraUM/dialogisOK/cancelBt", "frames 400");
        Assert.Contains("对话框: 很遗憾，沼泽巨龟挣脱了束缚逃走了", o);
        Assert.False(UserInfoJH.userMonsters.ContainsKey("261"));
        // The first okBt dismisses the escape dialog. The battle is then replayed, and the second
        // capture uses the chain.
        o = Play.Run("press MainCameraUM/dialogisOK/okBt", "call PKControl.ClosePk false", "frames 1500", "call BuZhuo.buzhuo", "press MainCameraUM/dialogisOK/okBt", "frames 400");
        Assert.Contains("对话框: 恭喜你捕抓成功", o);
        Assert.Equal("沼泽巨龟", UserInfoJH.userMonsters["261"].name);
        Assert.False(UserInfoJH.userWupinList.ContainsKey("601"));   // the chain is used up
    }

    [Fact]
    public void FormationIsArrangedByDragAndDrop()
    {
        Play.Login();
        // Creature 3's info panel lists its two skills, and one page covers every creature.
        Play.Run("open Window/dialog/buZhens", "call BuZhenSelectMonster.showMonsterInfo 3");
        Assert.Equal("治愈之光 潮汐 ", Play.Text("Window/dialog/buZhens/bg/leftSelect/skills"));
        Assert.Equal("1/1", Play.Text("Window/dialog/buZhens/bg/leftSelect/pageTxt"));
        Assert.Contains("消息: 布阵成功", Drag(3, 4) + Drag(0, 5));   // 森林精灵 to 4, then 疾风狼 to 5 where 骷髅战士 stood
        // After both drags, 204 is at position 4 and 202 is left at position 0.
        Assert.Equal(4, UserInfoJH.userMonsters["204"].pkPostion);
        Assert.Equal(0, UserInfoJH.userMonsters["202"].pkPostion);
        const string pos = "Window/dialog/buZhens/bg/pkPostion/postionParent/";
        Assert.Equal("疾风狼(22)", Play.Text(pos + "5/name"));
        // Position 2 shows no head.
        Assert.False(GameHost.Lookup(pos + "2/head").activeSelf);
        string o = Drag(6, 1);
        // Slot 6 holds no creature, so the drop is refused locally and no "addPkPostion" request
        // goes out.
        Assert.Contains("该位置没有怪物", o);
        Assert.DoesNotContain("addPkPostion", o);

        // Only creature 201 is placed, at position 2, so one creature is on the field.
        foreach (Monsters m in UserInfoJH.userMonsters.Values) m.pkPostion = m.userMoId == "201" ? 2 : 0;
        AppGlobal.UM.level.text = "2";   // the guide keeps a new player here until two are placed
        // At rank 2 closing needs two creatures placed. The panel stays open.
        Assert.Contains("消息: 请先上阵2只生物噢！", Play.Run("call BuZhenSelectMonster.closeBuZhen @Window/dialog/buZhens"));
        Assert.True(GameHost.Lookup("Window/dialog/buZhens").activeSelf);
    }

    [Fact]
    public void BeginnerGuideLeadsFromTheFirstStage()
    {
        const string tap = "call Talk.nextTk";
        // A fresh account starts in the opening talk. The taps and frames below play the intro
        // battle, skip the start animation, pick creature 1 and submit a nickname.
        Play.NewPlayer("novice01");
        Play.Run("frames 200");
        Play.Run(tap, tap, tap, tap, "frames 2000", tap, tap, tap, "frames 500", "call PKControl.ClosePk true", "frames 200",
            "call FirstAnimOne.SkipStartAni", "call FirstLogin.selectMon 1", "type Window/login/selectRole/nickNameTxt 新手01", "call FirstLogin.submitNickName");
        Assert.Equal(1, AppGlobal.UM.maoxianLevel);
        // Stage 2 is refused before stage 1 is cleared. Stage 1 then opens with its story talk.
        string o = Play.Run("call Adventure.openLevel 1", "press Window/Adventure/luosende/2", "press Window/Adventure/luosende/1", "show MainCameraUM/TK");
        Assert.Contains("消息: 年轻人，您前面关卡还未通过考验噢。", o);
        Assert.Contains("leftModel/content = ！！！这里是？", o);   // the stage's story first
        Play.Run(tap, tap, tap, "frames 600");
        // After the talk the battle has not started its entry animation. The guide's text about
        // actions is showing instead.
        Assert.False(AppGlobal.UM.PC.isGoPkAnim);   // the guide holds the battle to explain evolution
        Assert.StartsWith("你的生物每一次行动", Play.Text("MainCameraUM/TK/rightModel/content"));
        Play.Run(tap, tap, "frames 1500", "call PKControl.ClosePk true", "frames 50");
        // Clearing stage 1 moves maoxianLevel to 2.
        Assert.Equal(2, AppGlobal.UM.maoxianLevel);
        // The first map's node has 10 children here, counting stage 2's button lifted onto the
        // guide's layer.
        Assert.Equal(10, GameHost.Lookup("Window/Adventure/luosende").transform.childCount);   // stage 2's button is lifted onto the guide's layer
        GameHost.Lookup("MainCameraUM/newPlayerView/2");
        // The next stage is entered through the guide's copy of the button under newPlayerView.
        // Clearing it moves maoxianLevel to 3.
        Play.Run("press MainCameraUM/newPlayerView/2", "frames 1500", "call PKControl.ClosePk true", "show MainCameraUM/TK");
        Assert.Equal(3, AppGlobal.UM.maoxianLevel);
        Assert.StartsWith("你获得了2个细胞", Play.Text("MainCameraUM/TK/rightModel/content"));
        // After the talk, stage 3 still needs food-chain rank 1.
        Assert.Contains("消息: 年轻人，你需要先通过食物链1噢", Play.Run(tap, tap, tap, "press Window/Adventure/luosende/3"));
    }
}
