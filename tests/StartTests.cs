// The start and the login jobs: server list and notices, register, log in, the channel SDK's
// callbacks, the opening, creating a character and the main window's background service.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// True only when the object and all its parents are active; Lookup throws ArgumentException
    /// when nothing is at the path.
    /// </summary>
    static bool Active(string path) => GameHost.Lookup(path).activeInHierarchy;

    [Fact]
    public void StartListsTheServersLastChosenFirstWithNoticesAndMusic()
    {
        // The start prints the maintenance notice, fills the notice text and plays the login
        // music.
        string o = Play.Start();
        Assert.Contains("公告: 维护说明", o);
        Assert.StartsWith("<color=yellow>开服公告</color>", Play.Text("Window/gongGao/contentTxt"));
        Assert.NotNull(AppGlobal.UM.audioSource.clip);
        Assert.Same(AppGlobal.UM.audioManager.bg_login, AppGlobal.UM.audioSource.clip);

        string second = Play.Text("Window/selectServer/selectRect/#1/Text");
        // Choosing the second server stores its id under oldServer, sets SERVER_IP to the
        // GameHost.Server address and switches to the login window.
        Play.Run("press Window/selectServer/selectRect/#1");
        Assert.Equal(second, AppGlobal.serverId + "-" + AppGlobal.serverName);
        Assert.Equal(AppGlobal.serverId, PlayerPrefs.GetString("oldServer"));
        Assert.Equal(GameHost.Server.BaseUrl, AppGlobal.SERVER_IP);
        Assert.True(Active("Window/login"));
        Assert.False(Active("Window/selectServer"));

        // After a restart the stored server is listed first.
        Play.Start();
        Assert.Equal(second, Play.Text("Window/selectServer/selectRect/#0/Text"));
    }

    [Fact]
    public void RegisterChecksEachFieldThenCreatesTheAccountOnce()
    {
        Play.Start();
        string[] steps =
        {
            "管理员 secret01 secret01", "操作失败,含有违禁字:管理员",
            "newbie01 secret01 secret02", "2次密码输入不一致",
            "a secret01 secret01", "账号只能是字母和数字(2-15位)",
            "newbie01 abc abc", "密码只能是字母或数字(6-15位)",
            "newbie01 secret01 secret01", "注册成功",
            "newbie01 secret01 secret01", "账号已存在",
        };
        // steps holds pairs of input and expected message, so i moves by 2. Each round reopens the
        // register window and types all three fields.
        for (int i = 0; i < steps.Length; i += 2)
        {
            string[] f = steps[i].Split(' ');
            string o = Play.Run("open Window/register", "type Window/register/uname " + f[0], "type Window/register/pwd1 " + f[1],
                "type Window/register/pwd2 " + f[2], "call Register.submit");
            Assert.Contains("消息: " + steps[i + 1], o);
        }
        // The successful registration left its account name in PlayerPrefs.
        Assert.Equal("newbie01", PlayerPrefs.GetString("uName"));
        Assert.Contains("OpenURL: https://shop.example/item?id=100000", Play.Run("call Register.gouMaiCode"));
    }

    [Fact]
    public void LoginRefusesEmptyAndWrongThenShowsThePlayer()
    {
        Play.Start();
        Play.Run("press Window/selectServer/selectRect/#0", "type Window/login/uname demo");
        // The login checks run in order: an empty password, then a wrong one, then the right one.
        Assert.Contains("消息: 请输入账号密码", Play.Run("type Window/login/pwd ", "call Login.LoginGo"));
        Assert.Contains("消息: 账号或密码错误", Play.Run("type Window/login/pwd wrong1", "call Login.LoginGo"));
        string o = Play.Run("type Window/login/pwd demo123", "call Login.LoginGo", "show MainCameraUM");
        foreach (string label in new[] { "nickName = 探险家", "level = 25", "jinBi = 25800", "zuanShi = 360", "vipText = VIP0", "tiLiText = 40/40" })
        {
            // Carriage returns are dropped and a newline must follow each label, so a value is
            // matched whole; for example, level = 25 would not match level = 250.
            Assert.Contains("MainCameraUM/" + label + "\n", o.Replace("\r", ""));
        }
        Assert.Contains("消息: 欢迎回来,探险家", o);
        Assert.True(Active("Window/ScenceWinowMain"));
        Assert.Equal(4, UserInfoJH.userMonsters.Count);
        Assert.Equal(2, UserInfoJH.friends.Count);
        Assert.Equal(16, AppGlobal.MMKey.Length);
        Assert.False(PlayerPrefs.HasKey("pwd"));
    }

    [Fact]
    public void ChannelLoginChecksTheTokenAndFollowsTheSdkCallbacks()
    {
        Play.Start();
        const string user = "{\"result\":\"1\",\"userinfo\":{\"id\":\"88001\",\"channelid\":\"{4ff036a1-3254af03}\",\"channeluserid\":\"UID\",\"username\":\"qd\",\"token\":\"TOKEN\",\"productcode\":\"p-jh-01\"}}";
        // Fills the UID and TOKEN placeholders of the user JSON and passes it to the SDK login
        // callback.
        string Login(string uid, string token) => Play.Run("call JHAndroidCallBack.LoginResult " + user.Replace("UID", uid).Replace("TOKEN", token));
        Play.Run("press Window/selectServer/selectRect/#0");
        // Result 2 prints the failure line, and an empty token fails verification. A real token
        // sends the YiJie login request and finishes the login, and a second user id counts as
        // switching accounts.
        Assert.Contains("-------------失败", Play.Run("call JHAndroidCallBack.LoginResult {\"result\":\"2\"}"));
        Assert.Contains("消息: 账号验证失败!", Login("qd7001", ""));
        string o = Login("qd7001", "tk-5f2a9c");
        Assert.Contains("/sdk/yijie/YiJie/login: ", o);
        Assert.Contains("登录完成", o);
        Assert.Contains("跳转main", Login("qd7002", "tk-5f2a9c"));   // account switched in the SDK
        // Result 0 on the login callback prints the notices and sets currentQDSid to -1.
        Assert.Contains("公告: 开服公告", Play.Run("call JHAndroidCallBack.LoginResult {\"result\":\"0\"}"));
        Assert.Equal("-1", JhSDKUtils.currentQDSid);
        Assert.Contains("支付成功", Play.Run("call JHAndroidCallBack.PayResult {\"result\":\"0\"}"));
        // Exit result 1 sets GameHost.Quitting, and the finally block resets it so later tests in
        // the same process don't see a quitting host.
        try
        {
            Play.Run("call JHAndroidCallBack.ExitResult {\"result\":\"1\"}");
            Assert.True(GameHost.Quitting);
        }
        finally
        {
            GameHost.Quitting = false;
        }
    }

    [Fact]
    public void OpeningPlaysTheFirstBattleAndTheStoryThenCharacterCreation()
    {
        string o = Play.NewPlayer("opener01");
        Assert.Contains("/getFirstPkLogo: ", o);
        Assert.Equal("初来乍到", AppGlobal.UM.chengJiuDg.nameTxt.text);   // the reply's chengJiuJh
        string[] tap = Enumerable.Repeat("call Talk.nextTk", 4).ToArray();
        Play.Run("frames 200");
        Play.Run(tap);                  // the guide's four lines before the battle
        Play.Run("frames 2000");
        Play.Run(tap.Skip(1).ToArray()); // the three lines after it, then the battle is skipped
        Play.Run("frames 500", "call PKControl.ClosePk true", "frames 200");
        Assert.Contains("重现于世，我也被选中", Play.Text("Window/login/firstSelectRole/diaLog/Walk"));
        // Ten presses of the dialog button, each followed by 300 frames, step through the story
        // until character selection appears.
        for (int i = 0; i < 10; i++)
        {
            Play.Run("press Window/login/firstSelectRole/diaLogBt", "frames 300");
        }
        Assert.True(Active("Window/login/selectRole"));
        Assert.Null(GameHost.Live(typeof(FirstAnimOne)));   // the opening is destroyed
    }

    [Fact]
    public void NewPlayerSkipsTheOpeningAndNamesTheCharacter()
    {
        Play.NewPlayer("skipper01");
        Play.Run("call FirstAnimOne.SkipStartAni");
        Assert.True(Active("Window/login/selectRole"));
        // selectMon 4 picks the race shown as 精灵. Names must be more than 2 and fewer than 6
        // characters, so the blank one is refused, and a banned word is refused too.
        Play.Run("call FirstLogin.selectMon 4", "frames 50");
        Assert.Equal("精灵", Play.Text("Window/login/selectRole/raceText"));
        Assert.Contains("消息: 勇士，你的名字应该大于2个字符小于6位", Play.Run("type Window/login/selectRole/nickNameTxt  ", "call FirstLogin.submitNickName"));
        Assert.Contains("消息: 操作失败,含有违禁字:管理员", Play.Run("type Window/login/selectRole/nickNameTxt 管理员", "call FirstLogin.submitNickName"));
        string o = Play.Run("type Window/login/selectRole/nickNameTxt 小绿叶", "call FirstLogin.submitNickName");
        Assert.Contains("消息: 创建角色成功", o);
        Assert.Equal("小绿叶", AppGlobal.UM.nickName.text);
        Assert.Equal("50", AppGlobal.UM.HeadId);
        Assert.True(Active("Window/ScenceWinowMain"));
    }

    [Fact]
    public void BackgroundServiceKeepsUnreadMessagesAndShowsNotices()
    {
        Play.Login();
        // After 800 frames the poller has shown the system notice.
        Assert.Contains("Window/dialog/getMsg/JF/msgTxt = 恭喜玩家 海风 创造出传说生物！", Play.Run("frames 800", "show Window/dialog/getMsg"));
        HttpGetMsg hg = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        Assert.Equal("你好，一起去冒险吗？", hg.msgNewList["901"][0]["content"].ToString());
        Assert.Single(hg.sysMessages);
        // Unread messages are stored per server and per user, one file per sender id, here 901.
        string file = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg/901";
        Assert.Contains("\"uid\":\"901\"", File.ReadAllText(file));
        Assert.NotNull(hg.getRedPointData);
    }

    [Fact]
    public void AnExpiredSessionSendsThePlayerBackToLoading()
    {
        Play.Login();
        // With a session id the server does not recognise, the next poll within 500 frames reports
        // the timeout and returns to server selection, leaving ErrorInfo null.
        AppGlobal.COOKIE = "PHPSESSID=" + new string('x', 26);
        string o = Play.Run("frames 500");
        Assert.Contains("登录超时: 账号在其他地方登录", o);
        Assert.True(Active("Window/selectServer"));
        Assert.Null(AppGlobal.ErrorInfo);
    }
}
