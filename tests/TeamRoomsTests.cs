// Team rooms — tribe battle rooms (FightOfFaction), the legion hunt (OldLegion + JtMonMap), the TongLing dungeon.
using UnityEngine;
using Xunit;

/// <summary>
/// Drives three team-room screens through Play.Run command scripts: each test logs in, builds its
/// panel under Window/dialog, then issues call, press and frames commands and checks the returned
/// log and the UI labels. Open parents new dialogs to Window/dialog before the daily panel's opener
/// builds the prefab, and TakeSlot chains battle, showChoose and a press on a picker row so a slot
/// is filled the way a player fills it. The frame counts let the room's polls and the fight
/// playback run before the next assertion reads what they wrote.
/// </summary>
public class TeamRoomsTests
{
    /// <summary>
    /// Roots of the cloned tribe-battle, legion and TongLing panels; every lookup here is built by
    /// appending to one of them.
    /// </summary>
    const string Bl = "Window/dialog/banpaiFight(Clone)", Jt = "Window/dialog/sgjuntuan(Clone)", Tl = "Window/dialog/tongling(Clone)";

    // the panel as the game makes it from the daily panel's button
    static string Open(string prefab, string opener) => Play.Run("call UIUtilManager.setParent @Window/dialog",
        "open Window/dialog/riChang RiChang", "call RiChang." + opener + " " + prefab);

    // slot p taken with the picker's i-th creature (201 疾风狼, 202 骷髅战士, …)
    static string TakeSlot(string screen, string type, int p, int i) =>
        Play.Run("call " + type + ".battle " + p, "call " + type + ".showChoose", "press " + screen + "/selectMo(Clone)/moitemParent/#" + i);

    /// <summary>
    /// Walks a tribe room from creation through a kick, a map challenge and closing; slot names and
    /// the score are what the polls and the fight result wrote back.
    /// </summary>
    [Fact]
    public void TribeBattleRoomFillsItsSlotsPatrolsAndFightsAnotherTribe()
    {
        Play.Login();
        // setParent comes first so the new dialog lands under Window/dialog, where Bl points.
        Play.Run("call UIUtilManager.setParent @Window/dialog", "call UIUtilManager.instenceGm dialog/banpaiFight");   // as InBuLuo.click(6) makes it
        Play.Run("call FightOfFaction.createRoom");
        // Slot 1 taken with picker row 1 gives the player's own [25]探险家 entry checked below.
        Assert.Contains("消息: 出战成功", TakeSlot(Bl, "FightOfFaction", 1, 1));
        Play.Run("frames 400");   // two polls: 星辰 takes slot 2, 月影 slot 3
        Assert.Equal("[25]探险家", Play.Text(Bl + "/fightRoom/RoomContent/1/name"));
        Assert.Equal("[24]星辰", Play.Text(Bl + "/fightRoom/RoomContent/2/name"));
        // battle 2 selects slot 2, so TRen acts on that occupant and the slot's name label
        // empties.
        Assert.Contains("消息: 已将该队员踢出房间", Play.Run("call FightOfFaction.battle 2", "call FightOfFaction.TRen"));
        Assert.Equal("", Play.Text(Bl + "/fightRoom/RoomContent/2/name"));

        // Map row 0 is challenged, and the 450 frames let the fight start, which is when goBlPK
        // appears in the log.
        string o = Play.Run("call FightOfFaction.OpenMap", "press " + Bl + "/facMap/mapContent/#0", "frames 450");
        Assert.Contains("goBlPK", o);
        Assert.Equal("狼牙部落", Play.Text("Window/PK/nameTxts_1").Split('\n')[0]);
        Assert.Equal("贡献+20", Play.Text("Window/PK/JL/exp/expTxt"));
        // After 1500 frames of playback, ClosePk true returns to the room, whose tribe score label
        // then reads 10.
        Play.Run("frames 1500", "call PKControl.ClosePk true");
        Assert.Equal("部落积分:10", Play.Text(Bl + "/bljf"));
        // closeRoomClick only asks; the Ok press is what leaves the room and hides fightRoom.
        Assert.Contains("消息: 退出房间成功", Play.Run("call FightOfFaction.closeRoomClick", "press MainCameraUM/dialogisOK/okBt"));
        Assert.False(GameHost.Lookup(Bl + "/fightRoom").activeSelf);
    }

    /// <summary>
    /// Leader flow of the legion hunt: create, fill and ready a slot, apply a formation, pick a
    /// beast and collect gold after the fight.
    /// </summary>
    [Fact]
    public void LegionHuntLeaderPicksABeastWithAFormationAndTheWinPaysGold()
    {
        Play.Login();
        Open("dialog/sgjuntuan", "opeMoShou");
        Play.Run("call OldLegion.createJT");
        TakeSlot(Jt, "OldLegion", 1, 0);
        Assert.Contains("消息: 准备成功", Play.Run("call OldLegion.ready"));
        // Formation row 1 is applied to slot 1, and its bonus shows in that slot's des label.
        Play.Run("call OldLegion.openComZfUI", "press " + Jt + "/zhenfaChoose(Clone)/zfItemParent/#1");
        Assert.Equal("<size=25>(护甲+20%)</size>", Play.Text(Jt + "/roomGm/RoomContent/1/des"));
        Play.Run("call OldLegion.openMap");
        Assert.Equal(2, GameHost.Lookup(Jt + "/roomGm/monMap/mapContent").transform.childCount);   // the beaten beast is not placed

        string o = Play.Run("press " + Jt + "/roomGm/monMap/mapContent/#0", "frames 200");
        // The announcement follows the leader's press, and the 200 frames move the room into the
        // state that refuses leaving.
        Assert.Contains("消息: 队长选定目标,即将开始战斗!", o);
        // once the fight is announced nobody leaves the team
        Assert.Contains("消息: 队伍马上开始战斗,无法退出队伍!", Play.Run("call OldLegion.goToCloseMap"));
        Play.Run("frames 300");
        Assert.Equal("远古巨龙", Play.Text("Window/PK/nameTxts_1").Split('\n')[0]);
        Assert.Equal("元宝+800", Play.Text("Window/PK/JL/jinbi/jinbiTxt"));
        Assert.Equal("26600", AppGlobal.UM.jinBi.text);
        Play.Run("frames 1500", "call PKControl.ClosePk true", "frames 50");
        // The 50 frames after closing the fight let the panel redraw its remaining reward count.
        Assert.Equal("剩余奖励次数:2", Play.Text(Jt + "/leftCountTxt"));
    }

    /// <summary>
    /// Runs TongLing from the difficulty gate to the final chest: a room is readied, a joiner who
    /// is not ready is kicked, then three stage fights run in a loop.
    /// </summary>
    [Fact]
    public void TongLingClearsThreeStagesAndOpensTheFinalChest()
    {
        Play.Login();
        Open("dialog/tongling", "opeTongLing");
        // Difficulty 3 is refused until the hard level is cleared, so the room is made at
        // difficulty 1.
        Assert.Contains("消息: 请先通关困难难度", Play.Run("call TongLing.createTl 3"));
        Play.Run("call TongLing.createTl 1");
        TakeSlot(Tl, "TongLing", 1, 0);
        Play.Run("call TongLing.ready", "frames 400", "call TongLing.battle 3", "call TongLing.TRen");   // 海风 joined but never got ready
        // Each pass starts the next stage with gotlPk and closes it; the fight title carries stage
        // 1, 2 and 3 in order.
        for (int stage = 1; stage <= 3; stage++)
        {
            Assert.Contains("tlPk", Play.Run("call TongLing.gotlPk", "frames 400"));
            Assert.Equal("通灵神殿-" + stage, Play.Text("Window/PK/nameTxts_1").Split('\n')[0]);
            Play.Run("frames 1500", "call PKControl.ClosePk true");
        }
        // After the third close, the title switches to the cleared message and no reward runs
        // remain.
        Assert.Equal("您已经通关，领取终极宝箱后会自动退出副本！", Play.Text(Tl + "/roomTitle"));
        Assert.Equal("1290", AppGlobal.UM.mingWang);   // three stages' fame, kept by the polls
        Assert.Equal("剩余奖励次数:0", Play.Text(Tl + "/leftCountTxt"));
        Assert.Equal(11, UserInfoJH.userWupinList["303"].count);   // the stage rewards: 初级经验书 +1, 名望徽章 +1
        Assert.Equal(4, UserInfoJH.userWupinList["302"].count);
        // Opening the chest is what brings item 341 to a count of 2.
        Play.Run("call TongLing.openBaoXiang");
        Assert.Equal(2, UserInfoJH.userWupinList["341"].count);
        Assert.Contains("消息: 退出房间成功", Play.Run("press " + Tl + "/bgClose"));
    }

    /// <summary>
    /// Member side of the legion: a full room refuses entry and the list refreshes; a joined member
    /// cannot kick, pick a target or fight without a creature, but can leave after confirming.
    /// </summary>
    [Fact]
    public void MembersCannotLeadAndAFullRoomRefreshesTheList()
    {
        Play.Login();
        Open("dialog/sgjuntuan", "opeMoShou");
        string o = Play.Run("press " + Jt + "/seleltRoomParent/#1");
        Assert.Contains("消息: 房间已满", o);
        // Two frames let the refreshed list replace the rows, leaving one room.
        Play.Run("frames 2");
        Assert.Equal(1, GameHost.Lookup(Jt + "/seleltRoomParent").transform.childCount);

        Play.Run("press " + Jt + "/seleltRoomParent/#0", "frames 250");   // 星辰's room; he is on the map
        Assert.Equal("队长:星辰", Play.Text(Jt + "/roomTitle"));
        Play.Run("call OldLegion.battle 1");
        Assert.False(GameHost.Lookup(Jt + "/battleOrTR/tRBtn").activeSelf);   // no kick for a member
        o = Play.Run("press " + Jt + "/roomGm/monMap/mapContent/#0");
        Assert.Contains("消息: 你不是队长,无法进行该操作!", o);
        Assert.DoesNotContain("goJTPK", o);
        // With -1 the call is refused with the no-creature message and no jtBattle appears in the
        // log.
        o = Play.Run("call OldLegion.battleEnter -1");
        Assert.Contains("消息: 您还未选择出战生物！", o);
        Assert.DoesNotContain("jtBattle", o);
        // While the team searches, leaving goes through a dialog; confirming it resets
        // currentRoomId to "0".
        Assert.Contains("对话框: 队伍正在寻找魔兽,你要退出队伍吗？", Play.Run("call OldLegion.goToCloseMap"));
        Assert.Contains("消息: 你已退出队伍", Play.Run("press MainCameraUM/dialogisOK/okBt"));
        Assert.Equal("0", OldLegion.currentRoomId);
    }
}
