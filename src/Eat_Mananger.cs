/*
 * Runs one round of the game as a singleton. Its gameStates (Stop, Run, Pause) gates the player's
 * input, enemy movement and spawning. Grade, round score, next-level threshold and total score are
 * kept as "number|" strings; getInt parses them, and each setter refreshes its UI text. The Score
 * setter triggers levelling up, which pauses play, steps the threshold and reschedules both
 * spawners. StopGame, reached when the player is eaten, records the total, shows the panel whose
 * button then uploads and exits, and resets all state.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Eat_Mananger : MonoBehaviour {


    /// <summary>
    /// Set in Awake; the player, enemies and spawners read it in later callbacks.
    /// </summary>
    public static Eat_Mananger Instance = null;


    public GameObject Player;
    public GameObject StartPanel;
    Button btn;
    public GameObject evolutionEffect;
    public GameObject numValuePanel;
    Text scoreText;
    Text upGradeScoreText;
    Text gradeTempText;
    Text sumScoreText;

    public bool isPropsUpGrade;
    private string playerGrade = "1|";
    /// <summary>
    /// The grade used for eat checks. It equals PlayerGrade except during the prop boost, when it
    /// is 3 higher.
    /// </summary>
    public int PKGrade = 1;
    private string score = "0|";
    private string upGradeScore = "1000|";
    private string sumScore = "0|";

    public Eat_Born bornLeft;
    public Eat_Born bornRight;
    public Eat_JoyStick joyStick;
    /// <summary>
    /// Stays Stop until Begin; Pause is used for the level-up pause and while the player is being
    /// eaten.
    /// </summary>
    public GameStates gameStates = GameStates.Stop;
    public Sprite[] modelList;
    ScoreManager scoreManager;

    [HideInInspector]
    public OtherGameManager otherGameManager;

    public AudioSource audioSource;
    public AudioSource BgSource;
    public AudioClip audioEating;
    public AudioClip audioPaoXiao;
    public AudioClip audioGradeUp;
    public AudioClip audioLose;

    public int[] enemyNumberList;
    public string PlayerGrade
    {
        set
        {
            // PKGrade is overwritten here as well, so a level-up during a prop boost drops the +3.
            playerGrade = value;
            PKGrade = getInt(playerGrade);
            gradeTempText.text = getInt(playerGrade).ToString();
        }
        get
        {
            return playerGrade;
        }
    }
    public int getInt(string Grade)
    {
        // Takes the text before the first '|'; "12|" gives 12, and non-numeric text throws.
        return int.Parse(Grade.Split('|')[0]);
    }
    public string getString(int temp)
    {
        return temp + "|";
    }
    public string Score
    {
        get
        {
            return score;
        }
        set
        {
            // Stores the score before CheckPlayerGrade, which may set Score to "0|" again. The
            // text written afterwards reads the final value, so a level-up shows 0.
            score = value;
            CheckPlayerGrade();

            scoreText.text = getInt(score).ToString();
        }
    }
    public string UpGradeScore
    {
        get
        {
            return upGradeScore;
        }
        set
        {
            upGradeScore = value;
            upGradeScoreText.text = getInt(upGradeScore).ToString();
        }
    }
    public string SumScore
    {
        get
        {
            return sumScore;
        }
        set
        {
            sumScore = value;
            sumScoreText.text = getInt(sumScore).ToString();
        }
    }
    void Awake()
    {
        Instance = this;
    }
    public Image jiChuXiBaoTipsImage;
    public Image jiaSuXiBaoTipsImage;
    public Image xueMaiXiBaoTipsImage;
    void Start()
    {
        scoreText = numValuePanel.transform.FindChild("ScoreTemp").GetComponent<Text>();
        upGradeScoreText = numValuePanel.transform.FindChild("NextScoreTemp").GetComponent<Text>();
        gradeTempText = numValuePanel.transform.FindChild("GradeTemp").GetComponent<Text>();
        sumScoreText = numValuePanel.transform.FindChild("SumScoreTemp").GetComponent<Text>();
        btn = StartPanel.transform.FindChild("BeginBt").GetComponent<Button>();
        jiChuXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("1", false);
        jiaSuXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("4", false);
        xueMaiXiBaoTipsImage.overrideSprite = JhUtils.getWuPiIcon("7", false);

        // The first press starts play; Begin removes this listener, and ShowStartPanel later wires
        // the button to upload instead.
        btn.onClick.AddListener(() =>
        {
            Begin();
            AppGlobal.UM.setActiveForAnim(StartPanel, false, 0f, true);
        });
        // Fills modelList before any spawner can index it.
        GetMonseterModel();
        AppGlobal.UM.loding.closeLoding();
    }

    void Update()
    {

    }

    public void Begin()
    {
        scoreManager = new ScoreManager();
        gameStates = GameStates.Run;
        bornLeft.BeginBorn();
        bornRight.BeginBorn();
        joyStick.joyEnable = true;
        btn.onClick.RemoveAllListeners();
        StartPanel.SetActive(false);
    }

    void CheckPlayerGrade()
    {
        // The threshold starts at 1000 and rises by 500 per level. The round score resets to zero,
        // so points past the threshold are dropped (1040 becomes 0).
        if (getInt(Score) >= getInt(UpGradeScore))
        {
            PlayerGrade = getString(getInt(PlayerGrade) + 1);
            Score = "0|";
            UpGradeScore = getString(getInt(UpGradeScore) + 500);
            ShowEvolutionEffect();
            // The 2 s pause covers the spawners' 1.5 s restart from UpdateEnemyBorn.
            UpGradePause(2f);
            UpdateEnemyBorn();
            playAudio(audioGradeUp);
        }
    }
    void CleanPlayerGrade()
    {
        PlayerGrade = "1|";
        Score = "0|";
        UpGradeScore = "1000|";
        SumScore = "0|";
    }
    public void StopGame()
    {
        gameStates = GameStates.Stop;
        // Recording and the panel text both read grade and total before CleanPlayerGrade resets
        // them.
        scoreManager.addScore(SumScore);
        ShowStartPanel();
        CleanPlayerGrade();
        StopEnemyBorn();
        Player.GetComponent<EatPlayer>().ReturnZero();
        joyStick.joyEnable = false;
    }
    void upLoadScore()
    {
        // GameExit runs as the upload callback.
        otherGameManager.uploadScorce(scoreManager.getScore(), "shiZhe", GameExit);
    }
    void ShowStartPanel()
    {
        playAudio(audioLose);
        Text tipsText = StartPanel.transform.FindChild("TipsText").GetComponent<Text>();
        Text beginBtnText = StartPanel.transform.FindChild("BeginBt").GetComponentInChildren<Text>();
        tipsText.text = "你坚持到了第" + getInt(PlayerGrade) + "层食物链!\n" + "总分为" + getInt(SumScore);
        beginBtnText.text = "退出";
        StartPanel.SetActive(true);
        btn.onClick.RemoveAllListeners();
        btn.onClick.AddListener(upLoadScore);
    }
    void GameExit()
    {
        Destroy(this.gameObject);
    }
    void UpdateEnemyBorn()
    {
        bornLeft.NextBornGrade();
        bornRight.NextBornGrade();
    }
    void StopEnemyBorn()
    {
        bornLeft.StopBorn();
        bornRight.StopBorn();
    }

    /// <summary>
    /// The round score gets full points and the total gets half, by integer division: 25 adds 12.
    /// </summary>
    public void AddScore(int score)
    {
        Score = getString(getInt(Score) + score);
        SumScore = getString(getInt(SumScore) + score / 2);
        playAudio(audioEating);
    }

    public void ShowEvolutionEffect()
    {
        evolutionEffect.SetActive(true);
        Invoke("StopEvolutionEffect", 2.3f);
    }
    void StopEvolutionEffect()
    {
        evolutionEffect.SetActive(false);
    }
    void UpGradePause(float PauseTime)
    {
        gameStates = GameStates.Pause;
        Invoke("RunGame", PauseTime);
    }
    void RunGame()
    {
        gameStates = GameStates.Run;
    }

    /// <summary>
    /// Raises the eat grade for 3.5 s while the player's growth and shrink, set to 2.7 s, play out.
    /// </summary>
    public void PropsUpGrade()
    {
        PKGrade = PKGrade + 3;
        isPropsUpGrade = true;
        Player.GetComponent<EatPlayer>().PropsAddSize();
        playAudio(audioPaoXiao);
        Invoke("RestoreGrade", 3.5f);
    }
    void RestoreGrade()
    {
        PKGrade = getInt(PlayerGrade);
        isPropsUpGrade = false;
    }

    public void playAudio(AudioClip ap, bool isStop = false)
    {
        if (isStop)
        {
            audioSource.Stop();
        }

        audioSource.PlayOneShot(ap);
    }

    public void ExitEatClick()
    {
        // Confirming exits through GameExit without uploading.
        AppGlobal.UM.dialogisOK.openDialog("本次结果将不会上传，确定要退出游戏吗？", "确定", "取消", GameExit);
    }
    void GetMonseterModel()
    {
        // Fixed at 50 slots, indexed by enemy Grade in Eat_Born.BornEnemy, so enemyNumberList must
        // not be longer than 50.
        modelList = new Sprite[50];
        for (int i = 0; i < enemyNumberList.Length; i++)
        {
            modelList[i] = JhUtils.getMonseterModel(enemyNumberList[i] + "");
        }
    }
}
