// Shops, draws and friends, each from the start with the checks its code makes.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShopsFriendsTests
{
    const string S = "Window/dialog/shops/", Ok = "press MainCameraUM/dialogisOK/okBt", Chat = "Window/Chat/", Type = "type Window/Chat/contxt ";
    /// <summary>
    /// Builds the slash-separated path from the scene root down to t by recursing through the
    /// parents; this is the form the typed commands use.
    /// </summary>
    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

    [Fact]
    public void ShopSellsForGoldAndARefusedDiamondBuyOpensTheRecharge()
    {
        Play.Login();
        // A count of 101 is refused by the 1-100 range check. Then 3 are bought for gold, 25800
        // down to 25500, so 100 each, and the bag count of 301 reaches 8.
        string o = Play.Run("open Window/dialog/shops ShopManager", "show " + S + "itemContent", "press " + S + "itemContent/#0/bt",
            "type " + S + "wpCountTxt 101", "call ShopManager.goumai", "type " + S + "wpCountTxt 3", "call ShopManager.goumai");
        Assert.Contains(S + "itemContent/shopItem2(Clone)/nameTxt = 体力药水", o);
        Assert.Contains("消息: 数量错误，应该在1-100", o);
        Assert.Equal("25500", Play.Text("MainCameraUM/jinBi"));
        Assert.Equal(8, Play.Count("301"));
        // On the diamond tab, buying ten of item #2 is refused as not enough diamonds. The refusal
        // hides the shop and shows the recharge object.
        o = Play.Run("call ShopManager.select zuanshi", "press " + S + "itemContent/#2/bt", "type " + S + "wpCountTxt 10", "call ShopManager.goumai");
        Assert.Contains("消息: 钻石不足，请先充值", o);
        Assert.False(GameHost.Lookup("Window/dialog/shops").activeSelf);
        Assert.True(GameHost.Lookup(S + "chongZhiGm").activeSelf);
    }

    [Fact]
    public void MarketAsksAgainWhenThePriceChangedAndGivesAuctionCreaturesBackOnce()
    {
        Play.Login();
        // Buying market row #2 first brings up a dialog saying the price has changed to 200
        // diamonds.
        string o = Play.Run("open Window/dialog/shops ShopManager", "call ShopManager.monsterItemClick", "show " + S + "itemContent",
            "press " + S + "itemContent/#2/bt", "call ShopManager.goumaiMon", Ok);
        Assert.Contains(S + "itemContent/shopItem2(Clone)#1/nameTxt = 骷髅战士(25)", o);
        Assert.Contains("对话框: 该生物的价格已变为200钻石，请确认后再购买", o);
        // After the new price is confirmed, the creature is bought for 200 diamonds, 360 down to
        // 160. The auction creatures can be claimed only once: the repeat finds none.
        o = Play.Run(Ok, "call ShopManager.goumaiMon", Ok, "call ShopManager.lingQuPaiMaiMonsters", "call ShopManager.lingQuPaiMaiMonsters");
        Assert.True(UserInfoJH.userMonsters.ContainsKey("603") && UserInfoJH.userMonsters.ContainsKey("251"));
        Assert.Equal("160", Play.Text("MainCameraUM/zuanShi"));
        Assert.Contains("消息: 没有可以领取的生物", o);
    }

    [Fact]
    public void DiamondExchangeBuysAndSendsTooFewDiamondsToTheTopUp()
    {
        Play.Login();
        const string D = "type MainCameraUM/diamondExchangeUICtrl/inputTxt ", Buy = "call DiamondExchangeUICtrl.queDing";
        // A count of 0 is refused. Then 3 units cost 60 diamonds, 360 down to 300, and the bag
        // count of 307 reaches 5.
        string o = Play.Run("call DiamondExchangeUICtrl.openDialog 13", D + "0", Buy, D + "3", Buy);
        Assert.Contains("消息: 购买数量必须大于零!", o);
        Assert.Equal("300", Play.Text("MainCameraUM/zuanShi"));
        Assert.Equal(5, Play.Count("307"));
        // Ten units of the second offer need 500 diamonds against the 300 left, so the refusal
        // opens the recharge dialog.
        o = Play.Run("call DiamondExchangeUICtrl.openDialog 1100", D + "10", Buy);
        Assert.Contains("消息: 购买需要钻石：500,钻石不够,是否要充值走一波？!", o);
        Assert.True(GameHost.Lookup("Window/dialog/chongzhi").activeSelf);
    }

    [Fact]
    public void DrawIsFreeOnceADayAndTooFewDiamondsOfferTheTopUp()
    {
        Play.Login();
        const string X = "Window/dialog/jiYinTiQu(Clone)/";
        Play.Run("call UIUtilManager.setParent @Window/dialog", "call UIUtilManager.instenceGm dialog/jiYinTiQu");
        Assert.Equal("本次免费", Play.Text(X + "title1"));
        // The first single draw is free, and its title switches to the 24-hour wait. The ten-draw
        // leaves 90 of the 360 diamonds, so it cost 270.
        Play.Run("call Extract.Open1Extract true", "frames 400");
        Assert.Equal("24小时后免费", Play.Text(X + "title1"));
        Play.Run("press " + X + "ok", "call Extract.Open10Extract true", "frames 600", "press " + X + "ok");
        Assert.Equal("90", Play.Text("MainCameraUM/zuanShi"));
        string o = Play.Run("call Extract.Open10Extract false", Ok);
        Assert.Contains("对话框: 钻石不足，是否前往充值？", o);
    }

    [Fact]
    public void PointsShopExchangesAndTheServerRefusesABadCountOrTooFewPoints()
    {
        Play.Login();
        const string J = "Window/dialog/jiFenShop(Clone)/", Ex = "press " + J + "exchangeBt";
        Play.Run("open Window/dialog/shops ShopManager", "call ShopManager.openJFShop");
        Assert.Equal("可用积分:850", Play.Text(J + "keYonJiFenTxt"));
        // Two of row #1 cost 400 points, 850 down to 450, and the bag count of 305 reaches 4. A
        // count of 0 on row #0 and row #2 against the remaining points are both refused.
        string o = Play.Run("press " + J + "shopItemParent/#1", "type " + J + "wpCtTxt 2", Ex,
            "press " + J + "shopItemParent/#0", "type " + J + "wpCtTxt 0", Ex, "press " + J + "shopItemParent/#2", Ex);
        Assert.Equal("可用积分:450", Play.Text(J + "keYonJiFenTxt"));
        Assert.Equal(4, Play.Count("305"));
        Assert.Contains("消息: 兑换数量错误", o);
        Assert.Contains("消息: 积分不足", o);
    }

    [Fact]
    public void RedEnvelopeCloses()
    {
        Play.Login();
        Play.Run("open Window/dialog/hongBao HongBaoJh", "call HongBaoJh.closeHb");
        // Closing removes the red-envelope object, so looking up its path throws.
        Assert.Throws<System.ArgumentException>(() => GameHost.Lookup("Window/dialog/hongBao"));
    }

    [Fact]
    public void AddFriendByNicknameOrRecommendationAndTheServerRefusesRepeats()
    {
        Play.Login();
        const string A = "type Window/firents/bg/selectFirendWindow/nickNameTxt ", Add = "call AddFriend.addFriend";
        Play.Run("open Window/firents/bg/selectFirendWindow AddFriend");
        AddFriend af = Play.Live<AddFriend>();
        // init fills the recommendations and addTJ 0 adds one of them. The name with spaces around
        // it still finds 月影, adding 月影 again is refused, a blank name asks for input and an
        // unknown name is reported as missing.
        string o = Play.Run("call AddFriend.init", "call AddFriend.addTJ 0", A + " 月影 ", Add, Add, A + "  ", Add, A + "无名氏", Add);
        string list = Play.Run("show Window/firents/firendItParent");
        Assert.Contains("firendItParent/firendItem(Clone)#2/nickName = 星辰", list);
        Assert.Contains("firendItParent/firendItem(Clone)#3/nickName = 月影", list);
        Assert.Equal("石头", af.tJFriends[0].nickName.text);
        Assert.Contains("消息: 对方已经是你的好友", o);
        Assert.Contains("消息: 请输入好友昵称", o);
        Assert.Contains("消息: 该玩家不存在", o);
    }

    [Fact]
    public void FriendChatMarksUnreadAndKeepsEachFriendsHistory()
    {
        // The stored chat files are wiped, so the unread marker and the history come only from
        // this run's poll and send.
        Directory.Delete(VersionUpdate.DataPath, true);
        Directory.CreateDirectory(VersionUpdate.DataPath);
        Play.Login();
        FirendsControls fc = GameHost.Lookup("Window/dialog/getMsg").GetComponent<HttpGetMsg>().FC;
        Play.Run("frames 500");   // 林间猎手's line comes with a poll
        Assert.True(fc.hasMsgListGms["901"].gameObject.activeSelf);
        Play.Run("open " + PathOf(fc.transform));
        // Invokes the button of the first friend row with the given nickname, as a click would;
        // First throws if no row matches.
        System.Action<string> row = nick => fc.firendItParent.gameObject.GetComponentsInChildren<FirendItem>().First(r => r.nickName.text == nick).bt.onClick.Invoke();
        fc.contxt.text = "在吗";
        // Sending before a friend is chosen is refused. Choosing 林间猎手 and sending posts the
        // message and clears that friend's unread marker.
        Assert.Contains("消息: 请先选择聊天的好友", Play.Run("call FirendsControls.sendMsg"));
        row("林间猎手");
        fc.contxt.text = "好啊";
        Assert.Contains("/sendMessage: ", Play.Run("call FirendsControls.sendMsg"));
        Assert.False(fc.hasMsgListGms["901"].gameObject.activeSelf);
        // Switching to 海风 and waiting one frame shows an empty history. Switching back shows the
        // polled line and then the sent one.
        row("海风");
        Play.Run("frames 1");
        Assert.Equal(0, fc.chatContent.childCount);
        row("林间猎手");
        Play.Run("frames 1");
        Assert.Equal(new[] { "你好，一起去冒险吗？", "好啊" }, fc.chatContent.gameObject.GetComponentsInChildren<CharItem>().Select(c => c.content.text));
    }

    [Fact]
    public void ChatPollStartsWithTheMainWindowAndSendingKeepsItsRules()
    {
        Play.Login();
        ChatGetMessage chat = Play.Live<ChatGetMessage>();
        const string Send = "call ChatGetMessage.sendMessageJH";
        // Within one run, a first line is sent, a second one sent at once is refused as too fast,
        // after 300 frames a blank line is refused, and 31 characters exceed the 30-character
        // limit.
        string o = Play.Run("call ChatGetMessage.open", Type + "大家好", Send, Type + "还有人吗", Send, "frames 300", Type + "  ", Send,
            Type + new string('话', 31), Send);
        Assert.DoesNotContain("尚未初始化", o);
        Assert.Equal(5, chat.content.childCount);   // the four world lines polled since login, and the own one
        Assert.Contains("/content = 出售盘古石，私聊", Play.Run("show " + Chat + "content"));   // a world line without a title
        Assert.Contains("消息: 你说话太快了，休息5秒吧！", o);
        Assert.Contains("消息: 请输入聊天内容", o);
        Assert.Contains("消息: 最多只能输入30个字噢！", o);
        // Speaking depends on the food-chain level text: 19 is refused, and the message names 20
        // as the minimum.
        AppGlobal.UM.level.text = "19";
        Assert.Contains("消息: 食物链达到20级才可以发言噢！", Play.Run(Type + "你好", Send));
        AppGlobal.UM.level.text = "25";
        // Each tab button is clicked through its own path, so leftClick receives that button's
        // object.
        string[] tab = chat.btns.Select(b => "call ChatGetMessage.leftClick @" + PathOf(b.transform)).ToArray();
        // Tabs 2 to 4, a send and a creature share on the last tab produce the refusals checked
        // below, and they leave the system line shown in the content.
        o = Play.Run(tab[2], tab[3], tab[4], Send, "call ChatGetMessage.openMonster @Window/Chat");
        Assert.Contains("消息: 你尚未加入部落噢！快加加入组织吧！", o);
        Assert.Contains("消息: 你尚未加入队伍！快加邀请小伙伴攻陷副本吧！", o);
        Assert.Contains(Chat + "content/chatItemOther(Clone)/content = 恭喜玩家 海风 在基因提取中获得稀有基因【力量基因】！", Play.Run("show " + Chat + "content"));
        Assert.Contains("消息: 该频道是无法发言的噢！", o);
        Assert.Contains("消息: 当前频道不能发送任何消息噢！", o);
    }

    [Fact]
    public void ChatSharesACreatureOrAnItemCardAndTheItemListIsBuiltOnce()
    {
        Play.Login();
        const string C = "press " + Chat + "chatSelectMos(Clone)/bg/", Open = "call ChatGetMessage.openMonster @Window/Chat", Send = "call ChatSelectMos.sendMsg";
        // Sharing creature row #1 posts its name as a coloured card in the first content row.
        Play.Run("call ChatGetMessage.open", Open, C + "MOleft/content/#1", Send);
        Assert.Equal("<color=#2800FFFF>【骷髅战士】</color>", Play.Text(Chat + "content/#0/content"));
        // The item tab is shown twice with the creature tab in between, yet the item list still
        // has exactly one row per bag entry.
        Play.Run("frames 300", Open, C + "ShowWuPin", C + "ShowMon", C + "ShowWuPin");
        Assert.Equal(UserInfoJH.userWupinList.Count, GameHost.Lookup(Chat + "chatSelectMos(Clone)/bg/WPleft/content").transform.childCount);
        Play.Run(C + "WPleft/content/#8", Send);
        Assert.Equal("<color=#2800FFFF>【青铜短剑】</color>", Play.Text(Chat + "content/#0/content"));
    }

    [Fact]
    public void ProfileFromAChatHeadAddsAStrangerAndHidesTheButtonForFriends()
    {
        Play.Login();
        const string Stranger = "press " + Chat + "content/chatItemOther(Clone)#3/head";
        // Pressing the head of 海风's chat line opens the profile card with its title row. The
        // add-friend button stays hidden for this friend.
        string card = Play.Run("call ChatGetMessage.open", "press " + Chat + "content/chatItemOther(Clone)/head", "show MainCameraUM/SUI");
        Assert.Contains("MainCameraUM/SUI/nickNameTxt = 海风", card);
        Assert.Contains("MainCameraUM/SUI/chengHao/chengHaoTxt = 海洋之子", card);
        Assert.False(AppGlobal.UM.SUI.addFBt.activeSelf);
        card = Play.Run("call SeeUserInfo.showUsInfo 906", "show MainCameraUM/SUI");   // 月影 has no title: the card stays open without its row
        Assert.Contains("MainCameraUM/SUI/nickNameTxt = 月影", card);
        Assert.DoesNotContain("chengHao", card);
        // The fourth line from another player belongs to a stranger, so that card shows the add
        // button. After adding, 905 is among the friends and reopening the card hides the button.
        Play.Run(Stranger);
        Assert.True(AppGlobal.UM.SUI.addFBt.activeSelf);
        Assert.Contains("消息: 添加好友成功", Play.Run("call SeeUserInfo.addFriend", Stranger));
        Assert.True(UserInfoJH.friends.ContainsKey("905"));
        Assert.False(AppGlobal.UM.SUI.addFBt.activeSelf);
    }

    [Fact]
    public void InviteCodeIsEnteredOnceAndChestsFollowTheInviteCount()
    {
        Play.Login();
        const string I = "Window/dialog/yaoQing/", OK = "press " + I + "DownBlack/OK", Code = "type " + I + "DownBlack/EnterNum ",
            Claim = "press " + I + "RewardShow/bg/close", Box6 = "press " + I + "DownBlack/getRewardBt";
        AppGlobal.UM.level.text = "24";
        // At level 24 an empty code is refused first, and then a filled code is refused as below
        // level 25.
        string o = Play.Run("open Window/dialog/yaoQing", OK, Code + "HF8826", OK);
        Assert.Contains("消息: 邀请码不能为空", o);
        Assert.Contains("消息: 你未达到食物链25级，不能填写邀请码", o);
        AppGlobal.UM.level.text = "25";
        // At level 25 the player's own code is refused and HF8826 is accepted. The chest opens
        // that follow are expected to give two repeat refusals and one not-enough-invites refusal.
        o = Play.Run(Code + "TX1001", OK, Ok, Code + "HF8826", OK, Ok, "call FriendInvitation.openBox 2", Claim, "call FriendInvitation.openBox 1", Claim,
            "call FriendInvitation.openBox 3", Claim, Box6, Claim, Box6, Claim);
        Assert.Contains("消息: 不能填写自己的邀请码", o);
        Assert.Equal("填写完成", Play.Text(I + "DownBlack/OK/Text"));
        Assert.Equal(new[] { 3, 8 }, new[] { Play.Count("307"), Play.Count("301") });   // chests 2 and 6
        // Splitting on the message gives one more piece than it has occurrences, so Length - 1
        // counts the repeat refusals.
        Assert.Equal(2, o.Split("消息: 对不起，你已领取该宝箱物品，不能重复领取").Length - 1);
        Assert.Contains("消息: 对不起，你的邀请人数不足，赶紧去邀请好友吧！", o);
        Assert.DoesNotContain("Error", o);
    }

    [Fact]
    public void AchievementRewardIsClaimedOnceAndItsCategoryMarkerGoes()
    {
        Play.Login();
        const string C = "Window/dialog/chengJiu/", Claim = "press " + C + "itemParent/#0/bt";
        Play.Run("open Window/dialog/chengJiu ChengJiu");
        Assert.Equal(1, GameHost.Lookup(C + "parentLv/liCheng").transform.childCount);
        AppGlobal.UM.level.text = "4";
        // A claim with the food-chain level at 4 is refused. At 25 it succeeds, the bag count of
        // 304 reaches 7 and the category marker disappears.
        Assert.Contains("消息: 请先通过食物链4", Play.Run(Claim));
        AppGlobal.UM.level.text = "25";
        Assert.Contains("消息: 领取成功", Play.Run(Claim));
        Assert.Equal(7, Play.Count("304"));
        Assert.Equal(0, GameHost.Lookup(C + "parentLv/liCheng").transform.childCount);
        Assert.Equal("冒险家", Play.Text(C + "itemParent/#2/name"));   // claimed: last, without its button
    }
}
