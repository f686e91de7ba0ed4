/*
 * Checks three rules by calling the game's code directly rather than through the host: a creature
 * built from JSON takes its personality's stat bonuses, the banned-word check refuses names, and
 * the score keeps a running total.
 */
using System.Collections.Generic;
using LitJson;
using Xunit;

// The rules that the jobs rest on.
public class RulesTests
{
    [Fact]
    public void CreatureStatsTakeTheirPersonality()
    {
        // Seeds the race name and personality 9 that getMonster reads. val1 acts as a rate and
        // val2 as a flat amount: speed 20 becomes 20 + 20×0.1 = 22, while shengming 300 becomes
        // 320.
        JhDataInfo.zhongzuDic["jingling"] = "精灵";
        UserInfoJH.XingGes["9"] = new Dictionary<string, string> { { "ziduan1", "speed" }, { "val1", "0.1" }, { "ziduan2", "shengming" }, { "val2", "20" } };
        JsonData jd = JsonMapper.ToObject("{\"id\":\"7\",\"mid\":\"1\",\"name\":\"狼\",\"zhongzu\":\"jingling\",\"level\":\"0\",\"Skills\":\"0\",\"xingGeId\":\"9\",\"pkPostion\":\"0\",\"huiGen\":\"0\",\"liliang\":\"0\",\"minjie\":\"0\",\"moli\":\"0\",\"liliangAdd\":\"0\",\"minjieAdd\":\"0\",\"moliAdd\":\"0\",\"sAttack\":\"0\",\"sHujia\":\"0\",\"sFakang\":\"0\",\"speed\":\"20\",\"shengming\":\"300\",\"mofa\":\"0\",\"exp\":\"0\",\"needExp\":\"1\",\"isBY\":\"0\",\"byColor\":\"0\",\"baoji\":\"0\",\"lingQi\":\"0\",\"teGong\":\"0\",\"akJhValue\":\"0\",\"pingJia\":\"0\",\"czLv\":\"1\",\"baojish\":\"0\",\"canJPCount\":\"1\",\"canRest\":\"0\",\"jinJie\":\"0\"}");
        Monsters m = JHDataTools.getMonster(jd);
        Assert.Equal(22, m.speed);        // +10%
        Assert.Equal(320, m.shengming);   // +20
        Assert.Equal(2, m.canJPCount);
    }

    [Fact]
    public void BannedWordsAreRefused()
    {
        Assert.Null(JhUtils.checkZString("小汤姆"));
        Assert.StartsWith("操作失败,含有违禁字:管理员", JhUtils.checkZString("我是管理员"));
    }

    [Fact]
    public void ScoreAddsTheLeadingNumber()
    {
        ScoreManager s = new ScoreManager();
        // Only the number before the bar counts, so "5|x" adds 5 and the later 7 brings the total
        // to 12.
        s.addScore("5|x");
        Assert.Equal(12, s.addScore("7"));
        Assert.Equal("12", s.getScore());
    }
}
