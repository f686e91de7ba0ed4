// Shops, draws and friends (issue 5): shop, creature market, diamond exchange, gene/equipment draw,
// points shop, red envelope, friends and private chat, chat channels, shared cards, profiles, invites,
// achievements — each from the start, with the checks their code makes.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopsFriendsTests
{
    const string S = "Window/dialog/shops/", Ok = "MainCameraUM/dialogisOK/okBt", Chat = "Window/Chat/";
    static string Text(string path) => GameHost.Lookup(path).GetComponent<Text>().text;
    static T Live<T>() where T : Component => (T)GameHost.Live(typeof(T));

    [Fact]
    public void ShopSellsForGoldAndARefusedDiamondBuyOpensTheRecharge()
    {
        Play.Login();
        string o = Play.Run("open Window/dialog/shops ShopManager", "press " + S + "itemContent/#0/bt",
            "type " + S + "wpCountTxt 101", "call ShopManager.goumai", "type " + S + "wpCountTxt 3", "call ShopManager.goumai");
        Assert.Contains("消息: 数量错误，应该在1-100", o);
        Assert.Contains("消息: 购买成功", o);
        Assert.Equal("25500", Text("MainCameraUM/jinBi"));
        Assert.Equal(8, UserInfoJH.userWupinList["301"].count);
        o = Play.Run("call ShopManager.select zuanshi", "press " + S + "itemContent/#2/bt", "type " + S + "wpCountTxt 10", "call ShopManager.goumai");
        Assert.Contains("消息: 钻石不足，请先充值", o);
        Assert.False(GameHost.Lookup("Window/dialog/shops").activeSelf);
        Assert.True(GameHost.Lookup(S + "chongZhiGm").activeSelf);
    }

    [Fact]
    public void MarketAsksAgainWhenThePriceChangedAndGivesAuctionCreaturesBackOnce()
    {
        Play.Login();
        string o = Play.Run("open Window/dialog/shops ShopManager", "call ShopManager.monsterItemClick",
            "press " + S + "itemContent/#2/bt", "call ShopManager.goumaiMon", "press " + Ok);
        Assert.Contains("对话框: 该生物的价格已变为200钻石，请确认后再购买", o);
        Assert.Equal("200", Text(S + "SMI/currentPriceTxt"));
        o = Play.Run("press " + Ok, "call ShopManager.goumaiMon", "press " + Ok);
        Assert.Contains("消息: 购买成功", o);
        Assert.True(UserInfoJH.userMonsters.ContainsKey("603"));
        Assert.Equal("160", Text("MainCameraUM/zuanShi"));
        o = Play.Run("call ShopManager.lingQuPaiMaiMonsters", "call ShopManager.lingQuPaiMaiMonsters");
        Assert.True(UserInfoJH.userMonsters.ContainsKey("251"));
        Assert.Contains("消息: 没有可以领取的生物", o);
    }

    [Fact]
    public void DiamondExchangeBuysAndSendsTooFewDiamondsToTheTopUp()
    {
        Play.Login();
        const string D = "MainCameraUM/diamondExchangeUICtrl/";
        string o = Play.Run("call DiamondExchangeUICtrl.openDialog 13", "type " + D + "inputTxt 0", "call DiamondExchangeUICtrl.queDing",
            "type " + D + "inputTxt 3", "call DiamondExchangeUICtrl.queDing");
        Assert.Contains("消息: 购买数量必须大于零!", o);
        Assert.Equal("300", Text("MainCameraUM/zuanShi"));
        Assert.Equal(5, UserInfoJH.userWupinList["307"].count);
        o = Play.Run("call DiamondExchangeUICtrl.openDialog 1100", "type " + D + "inputTxt 10", "call DiamondExchangeUICtrl.queDing");
        Assert.Contains("消息: 购买需要钻石：500,钻石不够,是否要充值走一波？!", o);
        Assert.True(GameHost.Lookup("Window/dialog/chongzhi").activeSelf);
        Assert.False(Live<DiamondExchangeUICtrl>().gameObject.activeSelf);
    }

    [Fact]
    public void DrawIsFreeOnceADayAndTooFewDiamondsOfferTheTopUp()
    {
        Play.Login();
        const string X = "jiYinTiQu(Clone)/";
        Play.Run("call UIUtilManager.instenceGm dialog/jiYinTiQu");
        Assert.Equal("本次免费", Text(X + "title1"));
        Assert.Equal("4小时后免费", Text(X + "title2"));
        Play.Run("call Extract.Open1Extract true", "frames 400");
        Assert.Contains("力量基因", Text(X + "resultTitleTxt"));
        Assert.Equal("24小时后免费", Text(X + "title1"));
        Assert.Equal("360", Text("MainCameraUM/zuanShi"));
        Play.Run("press " + X + "ok", "call Extract.Open10Extract true", "frames 600", "press " + X + "ok");
        Assert.Equal("90", Text("MainCameraUM/zuanShi"));
        Assert.True(UserInfoJH.userWupinList.ContainsKey("550"));
        string o = Play.Run("call Extract.Open10Extract false", "press " + Ok);
        Assert.Contains("对话框: 钻石不足，是否前往充值？", o);
        Assert.True(GameHost.Lookup("Window/dialog/chongzhi").activeSelf);
    }

    [Fact]
    public void PointsShopExchangesAndTheServerRefusesABadCountOrTooFewPoints()
    {
        Play.Login();
        const string J = "Window/dialog/jiFenShop(Clone)/";
        Play.Run("open Window/dialog/shops ShopManager", "call ShopManager.openJFShop");
        Assert.Equal("可用积分:850", Text(J + "keYonJiFenTxt"));
        string o = Play.Run("press " + J + "shopItemParent/#1", "type " + J + "wpCtTxt 2", "press " + J + "exchangeBt",
            "press " + J + "shopItemParent/#0", "type " + J + "wpCtTxt 0", "press " + J + "exchangeBt",
            "press " + J + "shopItemParent/#2", "press " + J + "exchangeBt");
        Assert.Equal("可用积分:450", Text(J + "keYonJiFenTxt"));
        Assert.Equal(4, UserInfoJH.userWupinList["305"].count);
        Assert.Contains("消息: 兑换数量错误", o);
        Assert.Contains("消息: 积分不足", o);
    }

    [Fact]
    public void RedEnvelopeCloses()
    {
        Play.Login();
        Play.Run("open Window/dialog/hongBao HongBaoJh", "call HongBaoJh.closeHb");
        Assert.Throws<System.ArgumentException>(() => GameHost.Lookup("Window/dialog/hongBao"));
    }

    static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    static void Row(FirendsControls fc, string nick) =>
        fc.firendItParent.gameObject.GetComponentsInChildren<FirendItem>().First(r => r.nickName.text == nick).bt.onClick.Invoke();

    [Fact]
    public void AddFriendByNicknameOrRecommendationAndTheServerRefusesRepeats()
    {
        Play.Login();
        const string A = "Window/firents/bg/selectFirendWindow";
        Play.Run("open " + A + " AddFriend");
        AddFriend af = Live<AddFriend>();
        for (int i = af.tJFriends.Count; i < 3; i++)   // the scene's recommendation slots
        {
            GameObject g = new GameObject("tj" + i);
            g.transform.SetParent(af.transform, false);
            af.tJFriends.Add(g.AddComponent<FirendItem>());
        }
        string o = Play.Run("call AddFriend.init", "call AddFriend.addTJ 0", "type " + A + "/nickNameTxt  月影 ", "call AddFriend.addFriend",
            "call AddFriend.addFriend", "type " + A + "/nickNameTxt   ", "call AddFriend.addFriend", "type " + A + "/nickNameTxt 无名氏", "call AddFriend.addFriend");
        Assert.True(UserInfoJH.friends.ContainsKey("905") && UserInfoJH.friends.ContainsKey("906"));
        Assert.Equal("石头", af.tJFriends[0].nickName.text);
        Assert.Contains("消息: 对方已经是你的好友", o);
        Assert.Contains("消息: 请输入好友昵称", o);
        Assert.Contains("消息: 该玩家不存在", o);
    }

    [Fact]
    public void FriendChatMarksUnreadAndKeepsEachFriendsHistory()
    {
        Directory.Delete(VersionUpdate.DataPath, true);
        Directory.CreateDirectory(VersionUpdate.DataPath);
        Play.Login();
        FirendsControls fc = GameHost.Lookup("Window/dialog/getMsg").GetComponent<HttpGetMsg>().FC;
        Play.Run("frames 500");   // 林间猎手's line comes with a poll
        Assert.True(fc.hasMsgListGms["901"].gameObject.activeSelf);
        Play.Run("open " + PathOf(fc.transform));
        fc.contxt.text = "在吗";
        Assert.Contains("消息: 请先选择聊天的好友", Play.Run("call FirendsControls.sendMsg"));
        Row(fc, "林间猎手");
        fc.contxt.text = "好啊";
        Assert.Contains("/sendMessage: ", Play.Run("call FirendsControls.sendMsg"));
        Assert.False(fc.hasMsgListGms["901"].gameObject.activeSelf);
        Row(fc, "海风");
        Play.Run("frames 1");
        Assert.Equal(0, fc.chatContent.childCount);
        Row(fc, "林间猎手");
        Play.Run("frames 1");
        Assert.Equal(new[] { "你好，一起去冒险吗？", "好啊" }, fc.chatContent.gameObject.GetComponentsInChildren<CharItem>().Select(c => c.content.text));
        Assert.Equal(2, fc.readContentWithUid("901").Count);
    }

    [Fact]
    public void ChatPollStartsWithTheMainWindowAndSendingKeepsItsRules()
    {
        Play.Login();
        ChatGetMessage chat = Live<ChatGetMessage>();
        string o = Play.Run("call ChatGetMessage.open", "type " + Chat + "contxt 大家好", "call ChatGetMessage.sendMessageJH",
            "type " + Chat + "contxt 还有人吗", "call ChatGetMessage.sendMessageJH", "frames 300", "type " + Chat + "contxt   ", "call ChatGetMessage.sendMessageJH",
            "type " + Chat + "contxt " + new string('话', 31), "call ChatGetMessage.sendMessageJH");
        Assert.DoesNotContain("尚未初始化", o);
        Assert.Equal(5, chat.content.childCount);   // four world lines polled since login, and the own one
        Assert.Contains("消息: 你说话太快了，休息5秒吧！", o);
        Assert.Contains("消息: 请输入聊天内容", o);
        Assert.Contains("消息: 最多只能输入30个字噢！", o);
        AppGlobal.UM.level.text = "19";
        Assert.Contains("消息: 食物链达到20级才可以发言噢！", Play.Run("type " + Chat + "contxt 你好", "call ChatGetMessage.sendMessageJH"));
        AppGlobal.UM.level.text = "25";
        for (int i = chat.btns.Count; i < 5; i++) chat.btns.Add(new GameObject("tab" + i).AddComponent<Button>());   // the scene's channel tabs
        o = Play.Run("call ChatGetMessage.leftClick @" + PathOf(chat.btns[2].transform), "call ChatGetMessage.leftClick @" + PathOf(chat.btns[3].transform),
            "call ChatGetMessage.leftClick @" + PathOf(chat.btns[4].transform), "call ChatGetMessage.sendMessageJH", "call ChatGetMessage.openMonster @Window/Chat");
        Assert.Contains("消息: 你尚未加入部落噢！快加加入组织吧！", o);
        Assert.Contains("消息: 你尚未加入队伍！快加邀请小伙伴攻陷副本吧！", o);
        Assert.Equal("恭喜玩家 海风 在基因提取中获得稀有基因【力量基因】！", Text(Chat + "content/#0/content"));
        Assert.Contains("消息: 该频道是无法发言的噢！", o);
        Assert.Contains("消息: 当前频道不能发送任何消息噢！", o);
    }

    [Fact]
    public void ChatSharesACreatureOrAnItemCardAndTheItemListIsBuiltOnce()
    {
        Play.Login();
        const string C = Chat + "chatSelectMos(Clone)/";
        Play.Run("call ChatGetMessage.open", "call ChatGetMessage.openMonster @Window/Chat", "press " + C + "bg/MOleft/content/#1", "call ChatSelectMos.sendMsg");
        Assert.Equal("<color=#2800FFFF>【骷髅战士】</color>", Text(Chat + "content/#0/content"));
        Play.Run("frames 300", "call ChatGetMessage.openMonster @Window/Chat", "press " + C + "bg/ShowWuPin", "press " + C + "bg/ShowMon", "press " + C + "bg/ShowWuPin");
        Assert.Equal(UserInfoJH.userWupinList.Count, GameHost.Lookup(C + "bg/WPleft/content").transform.childCount);
        Play.Run("press " + C + "bg/WPleft/content/#8", "call ChatSelectMos.sendMsg");
        Assert.Equal("<color=#2800FFFF>【青铜短剑】</color>", Text(Chat + "content/#0/content"));
    }

    [Fact]
    public void ProfileFromAChatHeadAddsAStrangerAndHidesTheButtonForFriends()
    {
        Play.Login();
        Play.Run("call ChatGetMessage.open", "press " + Chat + "content/chatItemOther(Clone)/head");
        Assert.Equal("海风", Text("MainCameraUM/SUI/nickNameTxt"));
        Assert.False(AppGlobal.UM.SUI.addFBt.activeSelf);
        Play.Run("press " + Chat + "content/chatItemOther(Clone)#3/head");
        Assert.Equal("部落:烈焰部落(酋长)", Text("MainCameraUM/SUI/buluoTxt"));
        Assert.True(AppGlobal.UM.SUI.addFBt.activeSelf);
        string o = Play.Run("call SeeUserInfo.addFriend", "press " + Chat + "content/chatItemOther(Clone)#3/head");
        Assert.Contains("消息: 添加好友成功", o);
        Assert.True(UserInfoJH.friends.ContainsKey("905"));
        Assert.False(AppGlobal.UM.SUI.addFBt.activeSelf);
    }

    [Fact]
    public void InviteCodeIsEnteredOnceAndChestsFollowTheInviteCount()
    {
        Play.Login();
        const string I = "Window/dialog/yaoQing/", Claim = "press " + I + "RewardShow/bg/close";
        GameObject p = new GameObject("yaoQing");
        p.SetActive(false);
        p.transform.SetParent(GameHost.Lookup("Window/dialog").transform, false);
        FriendInvitation fi = p.AddComponent<FriendInvitation>();
        for (int i = 1; i <= 5; i++) new GameObject("box" + i).transform.SetParent(fi.boxParent, false);   // the scene's chests
        AppGlobal.UM.level.text = "24";
        string o = Play.Run("open Window/dialog/yaoQing", "press " + I + "DownBlack/OK", "type " + I + "DownBlack/EnterNum HF8826", "press " + I + "DownBlack/OK");
        Assert.Equal("4", Text(I + "UpBlack/inviteNum"));
        Assert.Contains("消息: 邀请码不能为空", o);
        Assert.Contains("消息: 你未达到食物链25级，不能填写邀请码", o);
        AppGlobal.UM.level.text = "25";
        o = Play.Run("type " + I + "DownBlack/EnterNum TX1001", "press " + I + "DownBlack/OK", "press " + Ok,
            "type " + I + "DownBlack/EnterNum HF8826", "press " + I + "DownBlack/OK", "press " + Ok);
        Assert.Contains("消息: 不能填写自己的邀请码", o);
        Assert.Equal("填写完成", Text(I + "DownBlack/OK/Text"));
        o = Play.Run("call FriendInvitation.openBox 2", Claim, "call FriendInvitation.openBox 1", Claim, "call FriendInvitation.openBox 3", Claim,
            "press " + I + "DownBlack/getRewardBt", Claim, "press " + I + "DownBlack/getRewardBt", Claim);
        File.WriteAllText("/tmp/shops-inv.txt", o);
        Assert.Equal(2, o.Split("消息: 领取成功").Length - 1);
        Assert.Equal(2, o.Split("消息: 对不起，你已领取该宝箱物品，不能重复领取").Length - 1);
        Assert.Contains("消息: 对不起，你的邀请人数不足，赶紧去邀请好友吧！", o);
        Assert.DoesNotContain("Error", o);
    }

    [Fact]
    public void AchievementRewardIsClaimedOnceAndItsCategoryMarkerGoes()
    {
        Play.Login();
        const string C = "Window/dialog/chengJiu/";
        Play.Run("open Window/dialog/chengJiu ChengJiu");
        Assert.Equal("冒险家", Text(C + "itemParent/#0/name"));
        Assert.Equal(1, GameHost.Lookup(C + "parentLv/liCheng").transform.childCount);
        AppGlobal.UM.level.text = "4";
        Assert.Contains("消息: 请先通过食物链4", Play.Run("press " + C + "itemParent/#0/bt"));
        AppGlobal.UM.level.text = "25";
        Assert.Contains("消息: 领取成功", Play.Run("press " + C + "itemParent/#0/bt"));
        Assert.Equal(7, UserInfoJH.userWupinList["304"].count);
        Assert.Equal(0, GameHost.Lookup(C + "parentLv/liCheng").transform.childCount);
        Assert.Equal("冒险家", Text(C + "itemParent/#2/name"));   // claimed: last, without its button
    }
}
