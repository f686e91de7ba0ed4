// The mini-games: launched from the start, played through their own handlers (touches and
// collisions as the engine would deliver them), scores uploaded.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class MiniGamesTests
{
    /// <summary>
    /// Windows that the mini-games open through the manager sit under this path, as the paths below
    /// use it.
    /// </summary>
    const string Dialog = "Window/dialog/";
    // a mini-game button outside the challenge (the adventure scene's), on a manager of its own
    const string Manager = "open Window/ScenceWinowMain/maoXian/gmManager OtherGameManager";

    /// <summary>
    /// Calls every method named message on the target's GameObject and passes the other object's
    /// BoxCollider2D, so a test can play a touch or a collision without physics; the other object
    /// needs a BoxCollider2D or the handler gets null.
    /// </summary>
    static void Hit(Component target, Component other, string message = "OnTriggerEnter2D") =>
        target.SendMessage(message, other.GetComponent<BoxCollider2D>());
    /// <summary>
    /// The cast throws InvalidCastException if the stick does not implement IDragHandler; the
    /// pointer position is given in screen coordinates.
    /// </summary>
    static void Drag(MonoBehaviour stick, float x, float y) =>
        ((IDragHandler)stick).OnDrag(new PointerEventData { position = new Vector2(x, y) });
    /// <summary>
    /// The tests call this right after BornEnemy and take the spawner's last child as the enemy it
    /// has just spawned.
    /// </summary>
    static Eat_EnemyControl Newest(Eat_Born b) => b.transform.GetChild(b.transform.childCount - 1).GetComponent<Eat_EnemyControl>();

    [Fact]
    public void LauncherOpensTheGamesAndUploadsAScoreOutsideTheChallenge()
    {
        Play.Login();
        // All three games open into one window, and each one's setup must have run for the asserts
        // below to pass.
        Play.Run("open Window/testGame TestOpenSmallGame", "call TestOpenSmallGame.ShowGame",
            "call TestOpenSmallGame.ShowFlyGame", "call TestOpenSmallGame.ShowTankeGame");
        Transform window = GameHost.Lookup("Window/testGame/window").transform;
        Assert.NotNull(window.Find("EatEnemy(Clone)").GetComponent<Eat_Mananger>().bornLeft);
        Assert.NotNull(window.Find("FlyGame(Clone)").GetComponent<FlyPlayerController>().enemyBorn);
        Assert.Equal("20/20", Play.Text("Window/testGame/window/TankGame(Clone)/baseHpText"));

        Play.Run(Manager);
        bool closed = false;
        // The callback only sets the flag, so the flag going true shows that the upload reply
        // reached it.
        Play.Live<OtherGameManager>().uploadScorce("120", "shiZhe", () => closed = true);
        // One frame is enough for the post and its reply to arrive.
        string o = Play.Run("frames 1");
        Assert.Contains("/postYXScore: ", o);
        Assert.Contains("消息: 分数提交成功", o);
        Assert.True(closed);
    }

    [Fact]
    public void ChallengeStartsTheDayGameAndSubmitsItsScore()
    {
        Play.Login();
        // Level 14 is one below the game's threshold of 15, so the first open only shows the
        // message.
        AppGlobal.UM.level.text = "14";
        string o = Play.Run("open Window/dialog/riChang RiChang", "call RiChang.opeMinGame \"dialog/everyDayGame\"");
        Assert.Contains("开启小游戏大挑战，需要食物链达到15段哦！", o);
        AppGlobal.UM.level.text = "25";
        o = Play.Run("open Window/dialog/riChang RiChang", "call RiChang.opeMinGame \"dialog/everyDayGame\"",
            "show everyDayGame(Clone)", "call RiskGame.risk");
        // Ranking rows show rank, name and score, and a row with no entry shows a dash, as item4
        // does.
        Assert.Contains("item1 = <size=30><color=#FFEB7FFF>1.海风</color></size>  <color=red>3280</color>", o);
        Assert.Contains("item4 = <size=30><color=#FFEB7FFF>4.</color></size>  -", o);
        Assert.Contains("消息: 挑战开始", o);
        Assert.Equal("次数:2次", Play.Text("everyDayGame(Clone)/leftTxt"));
        // The reference is taken before play so the test can later check that the game was
        // destroyed.
        FlyPlayerController fly = Play.Live<FlyPlayerController>();   // today's game 3: 穿越丛林
        Play.Run("press " + Dialog + "FlyGame(Clone)/startPanel/BeginButton", "call FlyPlayerController.Jump",
            "call FlyPlayerController.AddScore 100", "call FlyPlayerController.Death", "call FlyPlayerController.ToAgain");
        // After ToAgain, pressing begin in the challenge submits the score instead of starting a
        // new round.
        o = Play.Run("press " + Dialog + "FlyGame(Clone)/startPanel/BeginButton");
        Assert.Contains("/postYXScore: ", o);
        // Unity's == null is true for a destroyed object, so this checks that the game was torn
        // down after it submitted.
        Assert.True(fly == null);
        Assert.Equal(6, UserInfoJH.userWupinList["301"].count);   // the reward
    }

    [Fact]
    public void EatGameEatsSmallerEnemiesAndEndsWhenEaten()
    {
        Play.Login();
        Play.Run(Manager, "call OtherGameManager.openShiZheShengCun1", "press " + Dialog + "EatEnemy(Clone)/StartPanel/BeginBt");
        Eat_Mananger m = Eat_Mananger.Instance;
        Transform player = m.Player.transform;
        Drag(Play.Live<Eat_JoyStick>(), 0, 300);
        Drag(Play.Live<Eat_JoyStick>(), -300, 0);   // turns halfway each time: (1,0) -> (.5,.5) -> (-.25,.25), at speed 2
        Assert.Equal(new Vector2(-0.5f, 0.5f), player.GetComponent<Rigidbody2D>().velocity);
        // Moving left turns the player to face -1.
        Assert.Equal(-1, player.GetComponent<EatPlayer>().lookat);

        var small = new Eat_EnemyAttribute { Grade = 1, score = 100, sizeRatio = 0.5f, lookSide = 1 };
        m.bornLeft.BornEnemy(small);
        Hit(Newest(m.bornLeft), player);
        Assert.Equal("50", Play.Text(Dialog + "EatEnemy(Clone)/numValuePanel/SumScoreTemp"));   // half of 100

        var prop = new GameObject("prop").AddComponent<Eat_Props>();
        prop.propID = 7;   // 血脉细胞: grade +3 for a while
        Hit(prop, player);
        // Grade 4 would beat the player, but the grade prop lets the player eat it; half of 300
        // adds 150 to the earlier 50, giving 200.
        var big = new Eat_EnemyAttribute { Grade = 4, score = 300, sizeRatio = 1f, lookSide = -1 };
        m.bornRight.BornEnemy(big);
        Hit(Newest(m.bornRight), player);
        Assert.Equal("200", Play.Text(Dialog + "EatEnemy(Clone)/numValuePanel/SumScoreTemp"));

        Play.Run("frames 200");   // the grade prop has worn off: the same enemy now eats the player
        m.bornRight.BornEnemy(big);
        Hit(Newest(m.bornRight), player);
        Play.Run("frames 100");
        Assert.Equal("你坚持到了第1层食物链!\n总分为200", Play.Text(Dialog + "EatEnemy(Clone)/StartPanel/TipsText"));
        string o = Play.Run("press " + Dialog + "EatEnemy(Clone)/StartPanel/BeginBt");
        Assert.Contains("/postYXScore: ", o);
        // The manager is destroyed once the score is posted.
        Assert.True(m == null);
    }

    [Fact]
    public void FlyGameCoolsDownItsAttackAndScoresByRate()
    {
        Play.Login();
        Play.Run(Manager, "call OtherGameManager.openFlyGame1", "press " + Dialog + "FlyGame(Clone)/startPanel/BeginButton",
            "call FlyPlayerController.Jump");
        FlyPlayerController fly = FlyPlayerController.Instance;
        // Jump from the start panel puts the game into its Run state.
        Assert.Equal(GameStates.Run, fly.gameStates);
        fly.Attack();
        Assert.False(fly.attackBt.enabled);
        // The loop runs about 50 frames a second (6100 frames for 120 s, 500 for 10 s), so 210
        // frames is a little over the 4 s cooldown.
        Play.Run("frames 210");
        Assert.True(fly.attackBt.enabled);   // 4 s later
        fly.AddScore(50);                    // small scores add silently
        Assert.Equal("", fly.addScoreText.text);
        fly.Accelerate();                    // triple score for 5 s
        fly.AddScore(100);
        Assert.Equal("+300", fly.addScoreText.text);
        // Cancelling the exit dialog keeps the round going, so dying afterwards still ends it with
        // a score.
        string o = Play.Run("call FlyPlayerController.ExitFlyClick", "press MainCameraUM/dialogisOK/cancelBt",
            "call FlyPlayerController.Death", "call FlyPlayerController.ToAgain");
        Assert.Contains("对话框: 本次结果将不会上传", o);
        // 350 is the silent 50 plus the tripled 300.
        Assert.Equal("很遗憾,游戏结束,你的得分是\n350分", Play.Text(Dialog + "FlyGame(Clone)/startPanel/TipsText"));
        o = Play.Run("press " + Dialog + "FlyGame(Clone)/startPanel/BeginButton");
        Assert.Contains("/postYXScore: ", o);
    }

    [Fact]
    public void MatchThreeClearsALineAndSwapsBackOtherwise()
    {
        Play.Login();
        // The 100 frames let the board drop in before the colours are overwritten.
        Play.Run(Manager, "call OtherGameManager.openSanXiao1", "press " + Dialog + "SanXiao(Clone)/startAndExitBtn", "frames 100");
        GameControl g = GameControl.instance;
        // a board without lines, colour (r,c) = (c + 2r) % 6 + 1; then one move makes row 0 a line of 1s
        foreach (DiamondItem d in g.diamonds) d.setColor((d.colIndex + 2 * d.rowIndex) % 6 + 1);
        g.diamonds[1].setColor(1);
        g.diamonds[8].setColor(1);
        int before = int.Parse(g.scoreText.text);   // the random board may have cleared lines already
        // c (3,3) and e (3,4) hold colours 4 and 5, and swapping them makes no line.
        DiamondItem a = g.diamonds[2], b = g.diamonds[8], c = g.diamonds[21], e = g.diamonds[22];
        c.GetComponent<Button>().onClick.Invoke();
        e.GetComponent<Button>().onClick.Invoke();
        Play.Run("frames 30");
        // The tile is back at index 21, its place before the swap.
        Assert.Equal(21, c.rowIndex * 6 + c.colIndex);   // no line: swapped back
        Assert.Equal(before.ToString(), g.scoreText.text);
        a.GetComponent<Button>().onClick.Invoke();
        b.GetComponent<Button>().onClick.Invoke();
        Play.Run("frames 50");
        // The check uses at least 45, because tiles falling into the gap may clear more lines and
        // add more points.
        Assert.True(int.Parse(g.scoreText.text) >= before + 45, g.scoreText.text);   // 3 tiles x 15
        Assert.True(b == null);   // the line was cleared
        Play.Run("frames 6100");   // 120 s
        Assert.StartsWith("游戏结束，你的得分是", Play.Text(Dialog + "SanXiao(Clone)/startUI/TipsText"));
        string o = Play.Run("press " + Dialog + "SanXiao(Clone)/startAndExitBtn");
        Assert.Contains("/postYXScore: ", o);
    }

    [Fact]
    public void MatchThreeStartingBoardWithoutMovesIsRebuiltAndTheClockRunsOnce()
    {
        Play.Login();
        Play.Run(Manager, "call OtherGameManager.openSanXiao1", "press " + Dialog + "SanXiao(Clone)/startAndExitBtn");
        // while the board drops in: colour (r,c) = (c + 3r) % 6 + 1 leaves no move
        foreach (DiamondItem d in GameControl.instance.diamonds) d.setColor((d.colIndex + 3 * d.rowIndex) % 6 + 1);
        // A board with no move is rebuilt and gives 3 extra seconds.
        Assert.Contains("消息: 无细胞可消除,重组细胞!时间额外获得3秒", Play.Run("frames 100"));
        int left = int.Parse(Play.Text(Dialog + "SanXiao(Clone)/leftTimeShow"));
        Play.Run("frames 500");   // 10 s, one tick a second (two clocks would take 20)
        // The range allows one extra tick at the frame boundary.
        Assert.InRange(left - int.Parse(Play.Text(Dialog + "SanXiao(Clone)/leftTimeShow")), 10, 11);
    }

    [Fact]
    public void ShooterKillsWithItsOwnFireTakesPropsBeatsTheBossAndUploadsTheScore()
    {
        Play.Login();
        Play.Run(Manager, "call OtherGameManager.openYingXiongWuDi1", "press " + Dialog + "YingXiongWuDi(Clone)/startAndExitBtn");
        MonsterGameCtrl m = MonsterGameCtrl.instance;
        MonPlayerMove player = Play.Live<MonPlayerMove>();
        Drag(Play.Live<MEat_JoyStick>(), 0, 300);
        // Dragging straight up sets the player's direction to Up.
        Assert.Equal(MonDir.Up, player.m_dir);
        // 60 frames give the player time to fire on its own.
        Play.Run("frames 60");
        Transform bullet = m.bulletLayer.GetChild(0);
        Assert.True(bullet.position.y > player.transform.position.y + 30);   // fired upward from shootPos
        MEnemyCtrl first = m.enemys[0];
        // One hit from the player's own bullet kills the enemy, gives 10 points and removes it
        // from the list.
        Hit(first, bullet);
        Assert.Equal("10", m.socreText.text);
        Assert.DoesNotContain(first, m.enemys);
        // The prop prefab is not an enemy, so touching it leaves the blood full.
        Hit(player, m.propPre.transform);   // not an enemy
        Assert.Equal("10/10", m.bloodText.text);

        MProp[] props = m.bgEffLayer.GetComponentsInChildren<MProp>();
        // Setting the type makes the prop's effect fixed rather than random.
        props[0].SetType(MPropType.Shot);
        Hit(props[0], player);
        Assert.Equal("散射x10", m.shootText.text);
        int before = m.bulletLayer.childCount;
        player.SendMessage("shoot");
        Assert.Equal(before + 3, m.bulletLayer.childCount);   // a fan of three
        Assert.Equal("散射x9", m.shootText.text);

        Play.Run("frames 6000");   // the 30th enemy is the boss
        Assert.True(m.isInboss);
        // One bullet kills the boss, ends the boss phase and raises the level, and the score goes
        // from 10 to 110.
        Hit(m.enemys.Find(e => e is MEnemyBoss), m.bulletLayer.GetChild(0));
        Assert.False(m.isInboss);
        Assert.Equal("2", m.levelTxt.text);
        Assert.Equal("110", m.socreText.text);

        // The new prop is the last MProp found, so the test takes it from the end of the array.
        m.addPropAtPos(Vector3.zero);
        props = m.bgEffLayer.GetComponentsInChildren<MProp>();
        props[props.Length - 1].SetType(MPropType.SunShield);
        Hit(props[props.Length - 1], player);
        Assert.Equal("1", m.fangHuText.text);
        // The shield takes this enemy's touch, and the shield count drops from 1 to 0.
        Hit(player, m.enemys[0]);
        Assert.Equal("10/10", m.bloodText.text);   // the shield took it
        Assert.Equal("0", m.fangHuText.text);

        // Array.Find returns null when no collider has the EnemyBullet tag, and .transform would
        // then throw.
        Transform shot = System.Array.Find(m.gameLayer.GetComponentsInChildren<BoxCollider2D>(), c => c.tag == "EnemyBullet").transform;
        // An enemy bullet takes one point of blood.
        Hit(player, shot);
        Assert.Equal("9/10", m.bloodText.text);
        // Nine more enemy touches at one point each bring the blood from 9 to 0.
        for (int i = 0; i < 9; i++) Hit(player, m.enemys[0]);
        Assert.Equal("0/10", m.bloodText.text);
        // About 2 s pass before the end screen shows and firing stops.
        Play.Run("frames 110");
        Assert.Equal(0, m.bulletLayer.childCount);   // the dead player fires no more
        Assert.Equal("游戏结束，你的得分是110", Play.Text(Dialog + "YingXiongWuDi(Clone)/startUI/TipsText"));
        string o = Play.Run("press " + Dialog + "YingXiongWuDi(Clone)/startAndExitBtn");
        Assert.Contains("/postYXScore: ", o);
        Assert.Contains("消息: 分数提交成功", o);
    }

    [Fact]
    public void GuardianPicksUpPropsAndDies()
    {
        Play.Login();
        Play.Run(Manager, "call OtherGameManager.openShouHuGame1");
        string game = Dialog + "TankGame(Clone)/";
        PlayerInfo p = PlayerInfo.instance;
        Drag(Play.Live<Eat_JoyStick>(), 0, 300);
        // Dragging the stick up gives the guardian an upward speed.
        Assert.True(p.GetComponent<Rigidbody2D>().velocity.y > 0);
        p.hurt(6);
        Prop hp = GameHost.Lookup(game + "mapLayer/hp/prop").GetComponent<Prop>();
        // Each pickup is touched once in this order, and the hp pickup heals the 6 damage by 5.
        foreach (string prop in new[] { "penetrate", "shot", "multiple", "stone", "leaf", "hp", "speed", "baseHp" })
            Hit(GameHost.Lookup(game + "mapLayer/" + prop + "/prop").GetComponent<Prop>(), p);
        // The shot pickup's count shows on the attack button, and the stone and leaf pickups add 3
        // of each.
        Assert.Equal("1", Play.Text(game + "UILayer/AttackButton/ShotShoot/Text"));
        Assert.Equal("3", Play.Text(game + "stoneNumText"));
        Assert.Equal("3", Play.Text(game + "leafNumText"));
        Assert.Equal(9f, p.Hp);   // 10 - 6 + 5
        Assert.Equal("<color=blue>基地血量恢复！</color>", Play.Text(game + "warningText"));
        Play.Run("frames 2");
        Assert.True(hp == null);   // picked up once

        TK_CollisionDetection zone = Play.Live<TK_CollisionDetection>();
        Hit(zone, p);
        // The zone pushes the guardian back on enter and again while it stays, so its upward speed
        // turns to -1.
        Hit(zone, p, "OnTriggerStay2D");
        Assert.Equal(-1f, p.GetComponent<Rigidbody2D>().velocity.y);   // pushed back
        // 10 damage is more than the 9 blood left, so the guardian dies and the game ends.
        p.hurt(10);
        Assert.Equal("<color=red>守护者阵亡，游戏结束！</color>", Play.Text(game + "warningText"));
        Play.Run("frames 110");
        // About 2 s after the death, the guardian object is destroyed.
        Assert.True(p == null);
    }
}
