/*
 * Holds two static tables of scripted dialogue keyed by adventure level number. Each call builds a
 * fresh list of TalkContentModel entries. Most entries carry a speaker nickName, a headId and the
 * text; entries flagged isLeft have neither nickName nor headId. Levels without a case return
 * null. Content strings embed Unity rich-text tags such as color and size, which the display must
 * render as rich text.
 */
using System.Collections.Generic;

public class MaoXianTalkInit
{
    /// <summary>
    /// Returns the getTak dialogue for a level. Levels 1, 4, 5, 7, 9 to 14 and 17 to 20 have lines,
    /// and level 6 has an empty list. Any other level, including 2, 3, 8, 15 and 16, falls through
    /// to null.
    /// </summary>
    public static List<TalkContentModel> getTak(int level)
    {
        switch (level)
        {
            case 1:
                List<TalkContentModel> talkContents1 = new List<TalkContentModel>();
                // This is a line with isLeft set and no nickName or headId, unlike the guide's
                // lines that follow. Order within each list is the order the lines are added.
                talkContents1.Add(new TalkContentModel { content = "！！！这里是？曾经在古老的魔兽历史上见过这片大陆", isLeft = true });
                // The guide speaker always uses headId "2" in both tables; other speakers use
                // other ids.
                talkContents1.Add(new TalkContentModel { nickName = "指引者", content = "没错！欢迎来到<color=red>诺森德</color>，这里是你踏入进化岛的必经之路", headId = "2" });
                // Part of the text is wrapped in a yellow color tag, and the wrapped text itself
                // contains angle brackets.
                talkContents1.Add(new TalkContentModel { nickName = "指引者", content = "我先来教你如何在战斗中<color=yellow><进化></color>吧，得保证你在这里能生存下去", headId = "2" });
               
                return talkContents1;
            case 4:
                List<TalkContentModel> talkContents4 = new List<TalkContentModel>();
                // Level 4 has two guide lines, describing the variety of creatures and skills in
                // the world.
                talkContents4.Add(new TalkContentModel { nickName = "指引者", content = "这个世界，充满着无限的可能，目前已经发现300多种不同的生物！500多个技能", headId = "2" });
                talkContents4.Add(new TalkContentModel { nickName = "指引者", content = "你可以用在这里创造出无限的可能性！", headId = "2" });
                return talkContents4;
            case 5:
                List<TalkContentModel> talkContents5 = new List<TalkContentModel>();
                // Level 5 has two guide lines about items and equipment found during adventure.
                talkContents5.Add(new TalkContentModel { nickName = "指引者", content = "在冒险的道路上，可能会获得许多有趣的道具和装备噢！", headId = "2" });
                talkContents5.Add(new TalkContentModel { nickName = "指引者", content = "有意思的是，这个小岛上几乎不存在重样的装备！", headId = "2" });
                return talkContents5;
            case 6:
                // Level 6 returns an empty list rather than null, so a caller that checks for null
                // sees a dialogue with zero lines here.
                List<TalkContentModel> talkContents61 = new List<TalkContentModel>();
                return talkContents61;
            case 7:
                List<TalkContentModel> talkContents7 = new List<TalkContentModel>();
                // Level 7's text also appears, lengthened, in level 19's entry below.
                talkContents7.Add(new TalkContentModel { nickName = "指引者", content = "如果战斗失利，不妨去用创造或者直接购买新生物，培养起来，说不定就轻松过关了呢？", headId = "2" });
                return talkContents7;
            case 9:
                List<TalkContentModel> talkContents9 = new List<TalkContentModel>();
                talkContents9.Add(new TalkContentModel { nickName = "指引者", content = "其实，智慧比蛮力更重要！", headId = "2" });
                return talkContents9;
            case 10:
                List<TalkContentModel> talkContents10 = new List<TalkContentModel>();
                talkContents10.Add(new TalkContentModel { nickName = "指引者", content = "你给你的伙伴们穿上装备了吗？不然这里可是很危险的！", headId = "2" });
                return talkContents10;
            case 11:
                List<TalkContentModel> talkContents11 = new List<TalkContentModel>();
                // Level 11's speaker is not the guide and uses headId "4".
                talkContents11.Add(new TalkContentModel { nickName = "野人头领", content = "你看上去有些疲惫。你们一起上吧", headId = "4" });
                return talkContents11;
            case 12:
                List<TalkContentModel> talkContents12 = new List<TalkContentModel>();
                talkContents12.Add(new TalkContentModel { nickName = "指引者", content = "要记得给你的生物分配属性点噢，不然战斗力会差一大截的呢！", headId = "2" });
                return talkContents12;
            case 13:
                List<TalkContentModel> talkContents13 = new List<TalkContentModel>();
                talkContents13.Add(new TalkContentModel { nickName = "指引者", content = "学习天赋点，也是一个提升的非常好的办法！", headId = "2" });
                return talkContents13;
            case 14:
                List<TalkContentModel> talkContents14 = new List<TalkContentModel>();
                // Level 14's speaker uses headId "25".
                talkContents14.Add(new TalkContentModel { nickName = "掠夺者", content = "路过的朋友，现在开始我们做朋友吧。我给你友情，你给我金钱.", headId = "25" });
                return talkContents14;
            case 17:
                List<TalkContentModel> talkContents17 = new List<TalkContentModel>();
                // Levels 17 to 20 each have a single guide line, covering the shop, battle
                // formation, what to do after losing, and the leaderboard.
                talkContents17.Add(new TalkContentModel { nickName = "指引者", content = "商店可以买到各种神奇的细胞，也可以直接买到成品的生物噢", headId = "2" });
                return talkContents17;
            case 18:
                List<TalkContentModel> talkContents18 = new List<TalkContentModel>();
                talkContents18.Add(new TalkContentModel { nickName = "指引者", content = "注意观察战斗，找出敌人弱点，选择正确的阵型配置，比更强的属性更有用！", headId = "2" });
                return talkContents18;
            case 19:
                List<TalkContentModel> talkContents19 = new List<TalkContentModel>();
                talkContents19.Add(new TalkContentModel { nickName = "指引者", content = "如果战斗失利，先试着把等级提升起来。如果还是无法成功，不妨去用创造或者直接购买新生物，培养起来，说不定就轻松过关了呢？", headId = "2" });
                return talkContents19;
            case 20:
                List<TalkContentModel> talkContents20 = new List<TalkContentModel>();
                talkContents20.Add(new TalkContentModel { nickName = "指引者", content = "有没有打开过排行榜，看看自己是否榜上有名呢？", headId = "2" });
                return talkContents20;
        }
        // Reached for any level without a case above, so callers must handle null.
        return null;
    }

    /// <summary>
    /// Returns the getOverTak dialogue for a level. It is keyed independently from getTak: levels
    /// 2, 3, 4, 6, 11, 13, 15, 16, 17, 19 and 20 have lines, and every other level returns null. No
    /// level here returns an empty list.
    /// </summary>
    public static List<TalkContentModel> getOverTak(int level)
    {
        switch (level)
        {
            case 2:
                List<TalkContentModel> talkContents2 = new List<TalkContentModel>();
                // Level 2 has three lines: two from the guide about combining cells to create a
                // creature, then an isLeft reply.
                talkContents2.Add(new TalkContentModel { nickName = "指引者", content = "你获得了2个细胞，只要再获得1个细胞就可以组合<color=yellow>创造</color>出一只神奇的生物", headId = "2" });
                talkContents2.Add(new TalkContentModel { nickName = "指引者", content = "如果细胞搭配得当，还可能创造出万中无一的<color=yellow>【异形生物】</color>噢！（成长上限增加20%，额外获得一个随机技能）", headId = "2" });
                talkContents2.Add(new TalkContentModel { content = "这么神奇，我去试一试。", isLeft = true });
                return talkContents2;
            case 3:
                List<TalkContentModel> talkContents3 = new List<TalkContentModel>();
                // The text tells the player that each level-up grants 3 points to assign and where
                // to assign them.
                talkContents3.Add(new TalkContentModel { nickName = "指引者", content = "你的生物升级了，打开生物界面点击慧根旁边的加号，即可<color=yellow>分配属性</color>，每次升级生物可以获得<color=yellow>3点</color>慧根，好好把握吧！", headId = "2" });
                return talkContents3;
            case 4:
                // Level 4 in this table has its own two lines, listing seven races and pointing to
                // the collection screen.
                List<TalkContentModel> talkContents412 = new List<TalkContentModel>();
                talkContents412.Add(new TalkContentModel { nickName = "指引者", content = "这里有7大种族，分别为【普通】，【娜迦】，【巨岩】，【亡灵】，【兽族】，【精灵】和高贵的【龙族】", headId = "2" });
                talkContents412.Add(new TalkContentModel { nickName = "指引者", content = "想知道详细种族信息，可以点击<color=yellow>【图鉴】</color>进行查看。收集越多的生物图鉴，是造物者越强大的证明噢！", headId = "2" });

                return talkContents412;
            case 6:
                List<TalkContentModel> talkContents6 = new List<TalkContentModel>();
                // This line states that a creature's level cannot exceed twice the player's
                // food-chain level.
                talkContents6.Add(new TalkContentModel { nickName = "指引者", content = "觉得战斗比较吃力了么？生物的等级无法超过你食物链等级2倍，要及时提升食物链等级噢！", headId = "2" });
                return talkContents6;
            case 11:
                List<TalkContentModel> talkContents11 = new List<TalkContentModel>();
                // Level 11 has two guide lines about a special visitor that appears in a random
                // adventure level.
                talkContents11.Add(new TalkContentModel { nickName = "指引者", content = "进化岛每个<color=yellow>【整点】</color>都会在随机的冒险关卡中刷新<color=yellow>【异域使者】</color>", headId = "2" });
                talkContents11.Add(new TalkContentModel { nickName = "指引者", content = "挑战成功将获得非常丰厚的奖励噢！不过手速慢的肯定抢不到", headId = "2" });
                return talkContents11;
            case 13:
                List<TalkContentModel> talkContents13 = new List<TalkContentModel>();
                talkContents13.Add(new TalkContentModel { nickName = "指引者", content = "想要变强？那就去创造更强大的生物，赋予他们更适合的技能吧！", headId = "2" });
                // Level 13's second line points the player to the arena, with the name in a yellow
                // color tag.
                talkContents13.Add(new TalkContentModel { nickName = "指引者", content = "有一天你足够强大了，不妨去<color=yellow>【竞技场】</color>看一看，那里或许有你想要的东西！", headId = "2" });
                return talkContents13;
            case 15:
                List<TalkContentModel> talkContents15 = new List<TalkContentModel>();
                // Level 15's single line includes a literal number inside the text.
                talkContents15.Add(new TalkContentModel { nickName = "指引者", content = "这个世界没有最强的生物，只有最适合的。这是一个烧脑的世界。只有聪明的人才能通过！在你之前已经有985387人死在了这里", headId = "2" });
                return talkContents15;
            case 16:
                List<TalkContentModel> talkContents16 = new List<TalkContentModel>();
                // Level 16 is a three-line exchange: the guide announces a dropped item, an isLeft
                // line asks about it, and the guide explains that it teaches new skills.
                talkContents16.Add(new TalkContentModel { nickName = "指引者", content = "哇！恭喜掉落了一个【盘古石】呢", headId = "2" });
                talkContents16.Add(new TalkContentModel { content = "盘古石有什么作用呢？", isLeft = true });
                talkContents16.Add(new TalkContentModel { nickName = "指引者", content = "在这个世界里面，要生存下去就得学会<color=yellow>技能的媲美</color>，不同的技能直接可以相互克制。而使用盘古石就可以让你的生物学习到<color=yellow>新的技能</color>", headId = "2" });
                return talkContents16;
            case 17:
                List<TalkContentModel> talkContents17 = new List<TalkContentModel>();
                // Level 17's line suggests ways to progress when battles get hard.
                talkContents17.Add(new TalkContentModel { nickName = "指引者", content = "如果刷图吃力了，不妨去提升食物链等级，参加各种活动，可以获得大量金币，装备。寻找失落的传说碎片", headId = "2" });
                return talkContents17;
            case 19:
                List<TalkContentModel> talkContents19 = new List<TalkContentModel>();
                // Level 19's line describes dragons and a rarer creature type with higher growth
                // and an extra random skill.
                talkContents19.Add(new TalkContentModel { nickName = "指引者", content = "生物里面龙族为贵族象征，在生物之上还有【异形】的存在，异形三围成长上线会额外多20%，并且额外携带一个随机技能。可惜【异形】是可遇不可求啊！", headId = "2" });
                return talkContents19;
            case 20:
                List<TalkContentModel> talkContents20 = new List<TalkContentModel>();
                // Level 20's line gives a total count of creatures, stated as a literal number in
                // the text.
                talkContents20.Add(new TalkContentModel { nickName = "指引者", content = "这世界上你可以随意进化为328种生物，但是你必须得先获得他们的基因。商店里面只有最基础的基因而已", headId = "2" });
                return talkContents20;
        }
        // Reached for any level without a case above, so callers must handle null.
        return null;
    }
    
}
