/*
 * Runs the player side of a flying minigame. Awake and Start cache child objects, size the sprite
 * and collider, and wire the start button to Begin. Update handles keyboard shortcuts, counts down
 * the attack cooldown and shield time, and raises difficulty through enemyBorn on a timer. The
 * state moves from Stop to Run on the first Jump. Death sets Pause and ToAgain sets Stop and calls
 * LoseGame, which stores the score and turns the start panel into a result panel. That panel's
 * button uploads the score and then destroys the game object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class FlyPlayerController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; FlyWarning and MapMove read gameStates through it every frame.
    /// </summary>
    public static FlyPlayerController Instance;
    public GameObject startPanel;
    private Button BeginBt;
    public GameObject player;
    public EnemyBorn enemyBorn;
    public Transform buttonPanel;
    private Image jumpBtImage;
    private Image downBtImage;
    private GameObject attackGo;
    private Image attackMask;
    public Button attackBt;
    /// <summary>
    /// Cooldown length in seconds. attackColdTimer counts down from it while isColdAttack is set
    /// and is reset to it when the cooldown ends.
    /// </summary>
    private float attackColdTimes = 4f;
    private bool isColdAttack;
    private float attackColdTimer = 4f;
    public Button protectBt;
    private Image protectMask;
    private bool isUseProtect;
    private GameObject protectGo;
    private Text protectShowTime;
    /// <summary>
    /// Counts up from 0 to protectKeepTimes while the shield is active.
    /// </summary>
    private float protectKeepTimer;
    private float protectKeepTimes = 3f;
    public float jumpSpeed;
    private Vector3 beginPs;
    public GameObject tipsText;
    private Text resultText;
    public GameObject downBt;
    /// <summary>
    /// Seconds spent in Run since the last difficulty step.
    /// </summary>
    private float runTime = 0;
    public float ChangeDifficultyTime = 10f;
    private Image playerImage;
    private Sprite playerOldImage;
    public ParticleSystem eatPropEffect;
    private Rigidbody rig;
    public GameStates gameStates = GameStates.Stop;
    private bool inStopPanel;

    //score
    public Text scoreText;
    public Text addScoreText;
    /// <summary>
    /// The score is kept as integer text followed by '|'. getInt reads the part before the first
    /// '|', and getString appends the bar.
    /// </summary>
    private string score = "0|";
    /// <summary>
    /// Multiplier used by AddScore; CleanScoreRate sets it back to 1.
    /// </summary>
    private float scoreRate = 1;
    public float scoreAddRate = 3;

    public string Score
    {
        get { return score; }
        // Assigning also refreshes scoreText with the parsed number, so all score changes should
        // go through this setter.
        set
        {
            score = value;
            scoreText.text = getInt(score).ToString();
        }
    }

    //audio
    public AudioClip audioFlying;
    public AudioClip audioAttack;
    public AudioClip audioBeHit;
    public AudioClip audioLose;
    public AudioClip audioGetProtect;
    public AudioClip audioGetScore;
    public AudioClip audioCloud;
    public AudioClip audioProtect;
    public AudioClip audioGetAccelerate;
    public AudioClip audioAgainBt;

    private Tween downBtTween;
    private Text exitBtText;
    public Sprite deathImage;
    [HideInInspector] public OtherGameManager otherGameManager;
    private ScoreManager scoreManager;
    public AudioSource audioSource;
    public Image scoreTipsImage;
    public Image protectTipsImage2;
    public Image accelerateTipsImage;
    /// <summary>
    /// For example, "240|" splits into "240" and "", giving 240. int.Parse throws if the first part
    /// is not an integer.
    /// </summary>
    public int getInt(string Grade)
    {
        return int.Parse(Grade.Split('|')[0]);
    }

    /// <summary>
    /// Inverse of getInt: 240 becomes "240|".
    /// </summary>
    public string getString(int temp)
    {
        return temp + "|";
    }

    void Awake()
    {
        Instance = this;
		attackGo = player.transform.FindChild ("Attack").gameObject;
		protectGo = player.transform.FindChild ("fanghuzhao").gameObject;
		attackMask = attackBt.transform.FindChild ("mask").gameObject.GetComponent<Image> ();
		protectMask = protectBt.transform.FindChild ("mask").gameObject.GetComponent<Image> ();
		protectShowTime = protectBt.transform.FindChild ("Text").gameObject.GetComponent<Text> ();
		playerImage = player.transform.FindChild ("image").GetComponent<Image> ();
		resultText = startPanel.transform.FindChild ("TipsText").GetComponent<Text> ();
		BeginBt = startPanel.transform.FindChild ("BeginButton")
			.GetComponent<Button> ();
    }

    void Start()
    {
        InitializeImage();
        beginPs = player.transform.localPosition;
        rig = player.GetComponent<Rigidbody>();
        // Kinematic so the player stays still until the first Jump switches physics on.
        rig.isKinematic = true;
        playerImage.overrideSprite = JhUtils.getMonseterModel(AppGlobal.UM.HeadId);
        
        playerImage.SetNativeSize();
        // The sprite is shrunk to 70% of its native size, and the collider to 80% of that. For
        // example, a native 200x100 sprite becomes 140x70, with a 112x56 collider of depth 10.
        playerImage.rectTransform.sizeDelta = new Vector2(playerImage.rectTransform.sizeDelta.x*0.7f,playerImage.rectTransform.sizeDelta.y*0.7f);
        player.GetComponent<BoxCollider>().size = new Vector3(playerImage.rectTransform.sizeDelta.x*0.8f, playerImage.rectTransform.sizeDelta.y*0.8f, 10);
        
        BeginBt.onClick.AddListener(Begin);
        // Closes the loading overlay that TestOpenSmallGame opened when it instantiated the game
        // prefab.
        AppGlobal.UM.loding.closeLoding();
    }

    void Update()
    {
        // While the result panel is shown, input and timers are frozen.
        if (inStopPanel)
        {
            return;
        }
        if (gameStates == GameStates.Run)
        {
            runTime += Time.deltaTime;
            // With the default 10, enemyBorn is sped up after every 10 seconds of running. runTime
            // is set back to 0, so any overshoot within that frame is dropped.
            if (runTime >= ChangeDifficultyTime)
            {
                enemyBorn.ChangeSpeed();
                enemyBorn.AgainIEC();
                runTime = 0;
            }
        }
        // Keyboard shortcuts only work while the matching button is visible.
        if (Input.GetKeyDown(KeyCode.K) && attackBt.gameObject.activeSelf)
        {
            Attack();
        }
        if (Input.GetKeyDown(KeyCode.J) && protectBt.gameObject.activeSelf)
        {
            UseProtect();
        }

        if (Input.GetKeyDown(KeyCode.W) && jumpBtImage.gameObject.activeSelf)
        {
            Jump();
        }
        if (Input.GetKeyDown(KeyCode.D) && downBt.activeSelf)
        {
            Down();
        }
        if (isColdAttack)
        {
            attackColdTimer -= Time.deltaTime;
            // The mask drains from 1 to 0. For example, 1 second into a 4 second cooldown the
            // timer is 3 and the fill is 0.75.
            attackMask.fillAmount = attackColdTimer/attackColdTimes;

            if (attackColdTimer <= 0)
            {
                isColdAttack = false;
                attackBt.enabled = true;
                attackColdTimer = attackColdTimes;
            }
        }
        if (isUseProtect)
        {
            protectKeepTimer += Time.deltaTime;
            protectMask.fillAmount = protectKeepTimer/protectKeepTimes;
            // The countdown shows whole seconds left plus one. At 0.5 of 3 seconds, (int)(3.5 - 1
            // + 1) gives 3; at 2.1 seconds, 1.9 gives 1.
            protectShowTime.text = ((int) (protectKeepTimes - protectKeepTimer + 1)).ToString();
            if (protectKeepTimer >= protectKeepTimes)
            {
                protectGo.SetActive(false);
                isUseProtect = false;
                protectShowTime.text = " ";
                // The shield is single use: its button stays hidden until GetProtect shows it
                // again.
                protectBt.gameObject.SetActive(false);
            }
        }
    }
    private void InitializeImage()
    {
        jumpBtImage = buttonPanel.transform.FindChild("Jump").GetComponent<Image>();
        downBtImage = buttonPanel.transform.FindChild("Down").GetComponent<Image>();
        
        scoreTipsImage.overrideSprite= JhUtils.getWuPiIcon("1",false);
        protectTipsImage2.overrideSprite= JhUtils.getWuPiIcon("5",false);
        accelerateTipsImage.overrideSprite= JhUtils.getWuPiIcon("4",false);
    }
    public void Jump()
    {
        // The first jump from Stop starts the run, then falls through to the Run branch in the
        // same call, so it also jumps.
        if (gameStates == GameStates.Stop)
        {
            gameStates = GameStates.Run;
            enemyBorn.RunBegin();
            tipsText.SetActive(false);
            rig.isKinematic = false;
            player.transform.FindChild ("lengJing").gameObject.SetActive (true);
        }
        if (gameStates == GameStates.Run)
        {
            rig.velocity = Vector3.up * jumpSpeed;
            playerImage.rectTransform.DOScaleY(1.2f, 0.2f);
            playerImage.rectTransform.DOScaleX(1f, 0f);
            Invoke("ImageSizeReturn", 0.2f);
            // The previous fade is killed so the new one starts from alpha 140/255. The down
            // button fades over 0.6 seconds after a 0.2 second delay and is hidden at 0.8 seconds.
            // CancelInvoke makes every jump restart that window.
            downBtTween.Kill();
            downBt.SetActive(true);
            downBtImage.color=new Color(1,1,1,140/255f);
            downBtTween = downBtImage.DOColor(new Color(1,1,1,0), 0.6f).SetDelay(0.2f);
            CancelInvoke("CloseDown");
            Invoke("CloseDown", 0.8f);
            playAudio (audioFlying, false);
        }
    }

    public void Down()
    {
        if (gameStates == GameStates.Run)
        {
            // Pushes down at 70% of jump speed, and the down button hides until the next jump.
            rig.velocity = -Vector3.up * (jumpSpeed * 0.7f);
            playerImage.rectTransform.DOScaleY(0.85f, 0.2f);
            Invoke("ImageSizeReturn", 0.2f);
            playAudio (audioFlying, false);
            downBt.SetActive(false);
        }
    }

    void CloseDown()
    {
        downBt.SetActive(false);
    }

    void ImageSizeReturn()
    {
        playerImage.rectTransform.DOScaleY(1f, 0.3f);
    }

    //攻击
    public void Attack()
    {
        // The hitbox is active for 0.27 seconds. The button stays disabled until the cooldown in
        // Update finishes.
        if (gameStates == GameStates.Run&&!isColdAttack)
        {
            attackGo.SetActive(true);
            StartCoroutine(HideAttack());
            playAudio (audioAttack, false);
            attackBt.enabled = false;
            isColdAttack = true;
        }
    }

    IEnumerator HideAttack()
    {
        yield return new WaitForSeconds(0.27f);
        attackGo.SetActive(false);
    }

    //道具
    public void GetProtect()
    {
        // The listener added here is removed by UseProtect.
        protectBt.gameObject.SetActive(true);
        protectBt.onClick.AddListener(UseProtect);
        protectMask.fillAmount = 0;
        // The effect object is deactivated, recoloured and reactivated; AddScore and Accelerate
        // use the same pattern with their own colours.
        eatPropEffect.gameObject.SetActive (false);
        eatPropEffect.startColor = new Color(1, 100/255f, 0, 180/255f);
		eatPropEffect.gameObject.SetActive (true);
        playAudio(audioGetProtect, false);
    }

    public void UseProtect()
    {
        // Ignored in Stop or while a shield is already running; Pause is not checked.
        if (gameStates == GameStates.Stop || isUseProtect)
        {
            return;
        }

        protectGo.SetActive(true);
        isUseProtect = true;
        protectKeepTimer = 0;
        protectBt.onClick.RemoveListener(UseProtect);
        playAudio(audioProtect, false);
    }

    public void ShowStopPanel()
    {
        // Rewires the panel button from Begin to upLoadScore, so after a loss it leaves instead of
        // restarting.
        BeginBt.onClick.RemoveAllListeners();
        BeginBt.onClick.AddListener(upLoadScore);
        resultText.text = "很遗憾,游戏结束,你的得分是\n" + getInt(Score).ToString() + "分";
        exitBtText= BeginBt.transform.FindChild("Text").GetComponent<Text>();
        exitBtText.text = "离开游戏";
        startPanel.SetActive(true);
        rig.isKinematic = true;
        inStopPanel = true;
        player.transform.eulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Pausing stops the difficulty timer. Death then clears the shield and cooldown, knocks the
    /// player up 9 and left 3, and swaps to the death sprite after 0.5 seconds.
    /// </summary>
    public IEnumerator Death()
    {
        gameStates = GameStates.Pause;
        RefreshProtect();
        RefreshAttack();
        ShowHitEffect();
        rig.velocity = (Vector3.up * 9);
//击飞
        rig.velocity += (Vector3.left * 3);
        playAudio(audioBeHit, false);
        player.transform.FindChild("lengJing").gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);
        playerImage.overrideSprite = deathImage;
    }

    /// <summary>
    /// Setting Stop here also makes every FlyWarning destroy itself on its next Update.
    /// </summary>
    public IEnumerator ToAgain()
    {
        yield return new WaitForSeconds(0.1f);
        gameStates = GameStates.Stop;
        LoseGame();
        playAudio(audioLose, false);
    }

    public void Begin()
    {
        // A fresh ScoreManager for each round. LoseGame uses it, so Begin must run before a loss.
        scoreManager = new ScoreManager();
        player.transform.localPosition = beginPs;
        inStopPanel = false;
        tipsText.SetActive(true);
        CleanScroe();
        attackBt.gameObject.SetActive(true);
        jumpBtImage.gameObject.SetActive(true);
        runTime = 0;
        startPanel.SetActive(false);
        playAudio(audioAgainBt, false);
    }

    public void LoseGame()
    {
        scoreManager.addScore(Score);
        ShowStopPanel();
    }

    private void upLoadScore() {
        // "congLin" is passed as it stands, and ExitGame runs as the callback.
        this.otherGameManager.uploadScorce (scoreManager.getScore (),"congLin", ExitGame);
    }

    public void ExitGame()
    {
        // Level 11 triggers an extra guide step before the game object is destroyed.
        if (AppGlobal.UM.maoxianLevel == 11)
        {
            AppGlobal.UM.newPlayerGuide.OverLuoSenDeGround();
        }
        Destroy(gameObject);
    }

    /// <summary>
    /// With isStop set, anything playing on the source is cut off before the one-shot.
    /// </summary>
    public void playAudio(AudioClip ap, bool isStop = false)
    {
        if (isStop)
        {
            audioSource.Stop();
        }
        audioSource.PlayOneShot(ap);
    }

    void RefreshAttack() {
        isColdAttack = false;
        attackMask.fillAmount = 0;
        attackBt.enabled=true;
        attackColdTimer = attackColdTimes;
    }

    void RefreshProtect() {
        isUseProtect= false;
        protectGo.SetActive(false);
        protectKeepTimer = 0;
        protectShowTime.text=" ";
        protectBt.gameObject.SetActive(false);
    }

    public void ShowHitEffect()
    {
        GameObject hit = player.transform.FindChild("Hit").gameObject;
        hit.SetActive(true);
        StartCoroutine(CloseHitEffect(hit));
    }

    IEnumerator CloseHitEffect(GameObject go)
    {
        yield return new WaitForSeconds(0.8f);
        go.SetActive(false);
    }

    /// <summary>
    /// For example, value 100 at rate 3 adds 300 and shows "+300". Values under 90, such as the
    /// default 80, are added silently. The threshold tests the raw value, not the multiplied one.
    /// </summary>
    public void AddScore(int value = 80)
    {
        Score = getString(getInt(Score) + (int) (value * scoreRate));
        if (value<90)
        {
            return;
        }
        addScoreText.text = "+" + value * scoreRate;
        playAudio(audioGetScore, false);
        // Fades the text in to alpha 0.8 over 0.2 seconds; ScoreReturnColor fades it out 0.8
        // seconds later.
        addScoreText.DOColor(new Color(1, 250/255f, 77/255f, 0.8f),0.2f);
        Invoke("ScoreReturnColor", 0.8f);
        eatPropEffect.gameObject.SetActive (false);
        eatPropEffect.startColor=new Color(230/255f, 220/255f, 170/255f, 180/255f);
        eatPropEffect.gameObject.SetActive (true);
    }

    void ScoreReturnColor()
    {
        addScoreText.DOColor(new Color(1, 250/255f, 77/255f, 0f), 0.5f);
    }

    /// <summary>
    /// Each call starts its own reset coroutine, so the first to finish sets the rate back to 1.
    /// </summary>
    public void ChangeScoreRate(float rate,float keepTime)
    {
        scoreRate = rate;
        StartCoroutine(CleanScoreRate(keepTime));
    }

    IEnumerator CleanScoreRate(float keepTime)
    {
        yield return new WaitForSeconds(keepTime);
        scoreRate = 1;
    }

    public void CleanScroe()
    {
        Score = "0|";
    }

    public void Accelerate()
    {
        enemyBorn.EatAccelerate();
        // Score gains are multiplied by scoreAddRate for as long as enemyBorn keeps its speed
        // boost.
        ChangeScoreRate(scoreAddRate,enemyBorn.accelerateKeepTime);
        eatPropEffect.gameObject.SetActive (false);
        eatPropEffect.startColor =new Color(75/255f, 200/255f, 150/255f, 180/255f);
        eatPropEffect.gameObject.SetActive(true);
        playAudio(audioGetAccelerate, false);
        playAudio(audioCloud, false);
    }

    public void ExitFlyClick()
    {
        // On confirm, ExitGame runs directly, skipping the upload.
        AppGlobal.UM.dialogisOK.openDialog("本次结果将不会上传，确定要退出游戏吗？","确定","取消",ExitGame);
    }
}
