/*
 * Runs an intro cutscene as a chain of click-driven dialogue steps, after first fetching a
 * first-battle payload from the server and handing it to AppGlobal.UM.PC.startPK. Start caches
 * child objects and builds looping enemy tweens, then goFirstPk posts the request. On success
 * getFirstPkLogo_resultHandler passes StartFirstAn as the callback that opens Lv1. Each LvN
 * coroutine shows a line through ChangeTalk, plays its animation, then after a delay subscribes
 * StartLv(N+1) to diaLogBt and shows clickEffect. Each StartLvN unsubscribes itself before
 * starting the next coroutine. EndFirstAnim or SkipStartAni destroys this object and activates
 * selectRoleGm.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using System;

public class FirstAnimOne : MonoBehaviour {
    public GameObject diaLog;
    private Image talkBg;
    private Text talkText;
    /// <summary>
    /// Two speaker portraits cross-faded by ChangeTalk: index 0 is shown when isHand is true, index
    /// 1 when it is false.
    /// </summary>
    public Image[] manImage;
    public Image[] bgImage;
    public Sprite[] bgSprite;
    public Image enemyInWater,enemyUp,enemyLoong;
    public Button diaLogBt;
    /// <summary>
    /// Kept so Lv1 and Lv4 can call PlayForward on them and Lv7 can pause them once their images
    /// have faded out.
    /// </summary>
    Tween enemyInWaterTween;
    Tween enemyUpTween;
    Tween enemyloongTween;
    public GameObject chain;

    GameObject clickEffect;
    public LoginInit loginInit;
    public Transform pyramidPanel;
    Transform pyramid1TF,pyramid2TF,pyramid3TF,pyramid4TF;
    Image pyramid1Img, pyramid2Img,pyramid3Img, pyramid4Img;
    public Transform newLv2_3;
    Transform skillGroundTF;
    Image skillGroundImg;
    /// <summary>
    /// Indexed directly up to 8 by MonsInit, XiBaoToMon, Fuse and ShowCampSkill, so it needs at
    /// least nine entries.
    /// </summary>
    public Image[] Mons;
    public GameObject chuangZaoEffect;
    public GameObject fuseEffect;
    GameObject passEffect;
    Transform lineGroup;
    GameObject fireEffect;
    GameObject heiLong, guiLong, yanLong;
    Image heiLongImage, guiLongImage, yanLongImage;
    Image heiLongRing, guiLongRing, yanLongRing;
    GameObject arrow1, arrow2;
    Image guiLongXiBao, yanLongXiBao;
    Image arrowImage1, arrowImage2;
    Image startEffect;
    public GameObject selectRoleGm;
    public GameObject pkReLoadClickGm;
    public Button skipBtn;
    /// <summary>
    /// The Find lookups in ChainInIt and PyramidInit fill fields that later steps use without null
    /// checks.
    /// </summary>
    void Start () {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_shiWuLian);

        // Moves to x = -800 over 25 s with a linear ease, looping forever; the other two instead
        // go back and forth (Yoyo), enemyUp over 30 s and enemyLoong over 10 s.
        enemyInWaterTween = enemyInWater.rectTransform.DOLocalMoveX(-800, 25).SetEase(Ease.Linear).SetLoops(-1);
        enemyUpTween = enemyUp.rectTransform.DOLocalMoveY(350, 30).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        enemyloongTween = enemyLoong.rectTransform.DOLocalMoveY(40, 10).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        talkBg = diaLog.transform.FindChild("whiteBg").GetComponent<Image>();
        talkText = diaLog.transform.FindChild("Walk").GetComponent<Text>();
        clickEffect = diaLog.transform.FindChild("ClickEffect").gameObject;
        // Only the first two backgrounds are set here; Lv7 later puts bgSprite[2] on bgImage[0],
        // so bgSprite needs at least three entries.
        bgImage[0].overrideSprite = bgSprite[0];
        bgImage[1].overrideSprite = bgSprite[1];
        ChainInIt();
        // The request is asynchronous, so PyramidInit still runs right after it; the dialogue only
        // starts when startPK invokes the callback set in getFirstPkLogo_resultHandler.
        goFirstPk();
        PyramidInit();
    }

    /// <summary>
    /// Caches the ring, creature, arrow and effect images under chain so ShowChainEffect,
    /// CloseChain and Hidechain can tween them.
    /// </summary>
    void ChainInIt() {
        heiLong = chain.transform.FindChild("HeiLongRing").gameObject;
        guiLong = chain.transform.FindChild("GuiLongRing").gameObject;
        yanLong = chain.transform.FindChild("YanLongRing").gameObject;
        heiLongImage = heiLong.transform.FindChild("HeiLong").GetComponent<Image>();
        guiLongImage = guiLong.transform.FindChild("GuiLong").GetComponent<Image>();
        yanLongImage = yanLong.transform.FindChild("YanLong").GetComponent<Image>();
        heiLongRing = heiLong.GetComponent<Image>();
        guiLongRing = guiLong.GetComponent<Image>();
        yanLongRing = yanLong.GetComponent<Image>();
        arrow1 = chain.transform.FindChild("Arrow1").gameObject;
        arrow2 = chain.transform.FindChild("Arrow2").gameObject;
        guiLongXiBao = arrow1.transform.FindChild("GuiLongXiBao").GetComponent<Image>();
        yanLongXiBao = arrow2.transform.FindChild("YanLongXiBao").GetComponent<Image>();
        arrowImage1 = arrow1.GetComponent<Image>();
        arrowImage2 = arrow2.GetComponent<Image>();
        startEffect = chain.transform.FindChild("StartEffect").GetComponent<Image>();
    }

    /// <summary>
    /// Caches the four pyramid layers and the SkillGround, passEffect and FireEffect children under
    /// newLv2_3.
    /// </summary>
    void PyramidInit() {
        pyramid1TF = pyramidPanel.FindChild("1");
        pyramid2TF = pyramidPanel.FindChild("2");
        pyramid3TF = pyramidPanel.FindChild("3");
        pyramid4TF = pyramidPanel.FindChild("4");
        pyramid4Img = pyramid4TF.GetComponent<Image>();
        pyramid3Img = pyramid3TF.GetComponent<Image>();
        pyramid2Img = pyramid2TF.GetComponent<Image>();
        pyramid1Img = pyramid1TF.GetComponent<Image>();
        skillGroundTF = newLv2_3.FindChild("SkillGround");
        passEffect = newLv2_3.FindChild("passEffect").gameObject;
        fireEffect = newLv2_3.FindChild("FireEffect").gameObject;
        skillGroundImg = skillGroundTF.GetComponent<Image>();

        lineGroup = transform.FindChild("Anim/ManeyMon/LineGroup");
        // Each line image under LineGroup fades toward alpha 0.4 over 0.4 s and back, forever,
        // whether or not the group is active.
        for (int i = 0; i < lineGroup.childCount; i++) {
            lineGroup.GetChild(i).GetComponent<Image>().DOFade(0.4f,0.4f).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        }
    }

    /// <summary>
    /// Swaps the nine creature images to model sprites looked up by id; XiBaoToMon calls this after
    /// hiding them, so the swap happens out of sight.
    /// </summary>
    void MonsInit() {
        Mons[0].overrideSprite = JhUtils.getMonseterModel("93");
        Mons[1].overrideSprite = JhUtils.getMonseterModel("96");
        Mons[2].overrideSprite = JhUtils.getMonseterModel("114");
        Mons[3].overrideSprite = JhUtils.getMonseterModel("53");
        Mons[4].overrideSprite = JhUtils.getMonseterModel("100");
        Mons[5].overrideSprite = JhUtils.getMonseterModel("98");
        Mons[6].overrideSprite = JhUtils.getMonseterModel("95");
        Mons[7].overrideSprite = JhUtils.getMonseterModel("131");
        Mons[8].overrideSprite = JhUtils.getMonseterModel("103");
    }
    void StartFirstAn() {
        StartCoroutine(Lv1());
    }


    /// <summary>
    /// Fades in the first portrait and the first background, and starts the looping enemyLoong
    /// tween. The click listener is added 1.5 s after the line so the text has finished fading in.
    /// </summary>
    IEnumerator Lv1() {
        yield return new WaitForSeconds(1.0f);
        manImage[0].DOColor(new Color(1, 1, 1, 1), 1.5f);
        yield return new WaitForSeconds(0.5f);
        ChangeTalk(ShowTalk(1),true);

        bgImage[0].gameObject.SetActive(true);
        bgImage[0].DOColor(new Color(1, 1, 1, 1), 2f);
        enemyLoong.gameObject.SetActive(true);
        enemyLoong.DOColor(new Color(1, 1, 1, 1), 2f);
        enemyloongTween.PlayForward();
        yield return new WaitForSeconds(1.5f);
        diaLogBt.onClick.AddListener(StartLv2);
        clickEffect.SetActive(true);
    }
    


    /// <summary>
    /// Removing the listener before starting the coroutine keeps repeated clicks from starting Lv2
    /// more than once. Every StartLvN repeats this pattern.
    /// </summary>
    public void StartLv2() {
        diaLogBt.onClick.RemoveListener(StartLv2);
        StartCoroutine(Lv2());
        clickEffect.SetActive(false);
    }

    IEnumerator Lv2() {
        yield return new WaitForSeconds(0.5f);       
        ChangeTalk(ShowTalk(2),false);
        yield return new WaitForSeconds(1.0f);
        diaLogBt.onClick.AddListener(StartLv3);
        clickEffect.SetActive(true);
    }

    void StartLv3() {
        diaLogBt.onClick.RemoveListener(StartLv3);
        StartCoroutine(Lv3());
        clickEffect.SetActive(false);
    }

    IEnumerator Lv3() {
        yield return new WaitForSeconds(0.5f);

        ChangeTalk(ShowTalk(3), true);
        yield return new WaitForSeconds(2f);
       
        diaLogBt.onClick.AddListener(StartLv4);
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// Reveals the chain in three timed stages: the first ring and its creature over 3 s, then both
    /// arrows over 1 s, then the two remaining rings and the start effect over 1 s.
    /// </summary>
    IEnumerator ShowChainEffect() {
        chain.gameObject.SetActive(true);
        chain.transform.DOLocalMoveY(140, 3f);
        heiLong.gameObject.SetActive(true);
        heiLongImage.gameObject.SetActive(true);
        heiLongImage.DOColor(new Color(1, 1, 1, 1), 3f);
        heiLongRing.DOColor(new Color(1, 1, 1, 1), 3f);
        yield return new WaitForSeconds(3f);
        arrow1.gameObject.SetActive(true);
        arrow2.gameObject.SetActive(true);
        guiLongXiBao.gameObject.SetActive(true);
        yanLongXiBao.gameObject.SetActive(true);
        arrow1.transform.DOLocalMove(new Vector3(-10, 25, 0), 1f);
        arrow2.transform.DOLocalMove(new Vector3(15, -50, 0), 1f);
        arrowImage1.DOColor(new Color(1, 1, 1, 1), 1f);
        arrowImage2.DOColor(new Color(1, 1, 1, 1), 1f);
        guiLongXiBao.DOColor(new Color(1, 1, 1, 1), 1f);
        yanLongXiBao.DOColor(new Color(1, 1, 1, 1), 1f);
        yield return new WaitForSeconds(1f);
        guiLong.gameObject.SetActive(true);
        yanLong.gameObject.SetActive(true);
        guiLongImage.gameObject.SetActive(true);
        yanLongImage.gameObject.SetActive(true);
        guiLong.transform.DOLocalMove(new Vector3(-160, 25, 0), 1f);
        yanLong.transform.DOLocalMove(new Vector3(-160, -192, 0), 1f);
        guiLongImage.DOColor(new Color(1, 1, 1, 1), 1f);
        yanLongImage.DOColor(new Color(1, 1, 1, 1), 1f);
        guiLongRing.DOColor(new Color(1, 1, 1, 1), 1f);
        yanLongRing.DOColor(new Color(1, 1, 1, 1), 1f);
        yield return new WaitForSeconds(1f);
        startEffect.gameObject.SetActive(true);
        startEffect.DOColor(new Color(1, 1, 1, 1), 1f);
    }

    /// <summary>
    /// Fades every chain image to alpha 0 over 2 s; Hidechain runs at 2.1 s so the objects are
    /// deactivated only after the fades end.
    /// </summary>
    void CloseChain() {
        heiLongImage.DOColor(new Color(1, 1, 1, 0), 2f);
        heiLongRing.DOColor(new Color(1, 1, 1, 0), 2f);
        arrowImage1.DOColor(new Color(1, 1, 1, 0), 2f);
        arrowImage2.DOColor(new Color(1, 1, 1, 0), 2f);
        guiLongXiBao.DOColor(new Color(1, 1, 1, 0), 2f);
        yanLongXiBao.DOColor(new Color(1, 1, 1, 0), 2f);
        guiLongImage.DOColor(new Color(1, 1, 1, 0), 2f);
        yanLongImage.DOColor(new Color(1, 1, 1, 0), 2f);
        guiLongRing.DOColor(new Color(1, 1, 1, 0), 2f);
        yanLongRing.DOColor(new Color(1, 1, 1, 0), 2f);
        startEffect.DOColor(new Color(1, 1, 1, 0), 2f);
        Invoke("Hidechain", 2.1f);
    }


    /// <summary>
    /// Sends the arrows, rings and chain back toward their off-screen start positions and
    /// deactivates them all, so ShowChainEffect can play again from there.
    /// </summary>
    void Hidechain() {

        arrow1.transform.DOLocalMove(new Vector3(80, 25, 0), 1f);
        arrow2.transform.DOLocalMove(new Vector3(90, -11, 0), 1f);
        guiLong.transform.DOLocalMove(new Vector3(-200, 25, 0), 1f);
        yanLong.transform.DOLocalMove(new Vector3(-200, -192, 0), 1f);
        chain.transform.DOLocalMove(new Vector3(-190, 700, 0), 1f);
        heiLong.gameObject.SetActive(false);
        heiLongImage.gameObject.SetActive(false);
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        guiLongXiBao.gameObject.SetActive(false);
        yanLongXiBao.gameObject.SetActive(false);
        guiLong.gameObject.SetActive(false);
        yanLong.gameObject.SetActive(false);
        guiLongImage.gameObject.SetActive(false);
        yanLongImage.gameObject.SetActive(false);
        startEffect.gameObject.SetActive(false);
        chain.gameObject.SetActive(false);
    }

    void StartLv4() {
        diaLogBt.onClick.RemoveListener(StartLv4);
        StartCoroutine(Lv4());
        clickEffect.SetActive(false);
    }

    /// <summary>
    /// Cross-fades from background 0 to background 1 and swaps the single dragon enemy for the two
    /// moving ones. enemyLoong is deactivated only in the fade's OnComplete so it stays visible
    /// until it reaches alpha 0.
    /// </summary>
    IEnumerator Lv4() {
        yield return new WaitForSeconds(0.1f);

        bgImage[0].DOColor(new Color(1, 1, 1, 0), 1.6f);
        bgImage[1].gameObject.SetActive(true);
        bgImage[1].DOColor(new Color(1, 1, 1, 1), 1.6f);
        enemyLoong.DOColor(new Color(1, 1, 1, 0), 1f).OnComplete(delegate () {
            enemyLoong.gameObject.SetActive(false);
        });
        enemyInWater.gameObject.SetActive(true);
        enemyUp.gameObject.SetActive(true);
        enemyInWater.DOColor(new Color(1, 1, 1, 1), 2f);
        enemyUp.DOColor(new Color(1, 1, 1, 1), 2f);
        enemyInWaterTween.PlayForward();
        enemyUpTween.PlayForward();


        yield return new WaitForSeconds(0.5f);
        ChangeTalk(ShowTalk(4), false);
        // Runs alongside this coroutine; the 4 s wait below leaves time for the 1.5 s descent plus
        // the 0.6 s spread before the next click is taken.
        StartCoroutine(XiBaoToMon());

        yield return new WaitForSeconds(4f);

        diaLogBt.onClick.AddListener(StartLv5);
        clickEffect.SetActive(true);
    }

    void StartLv5() {
        diaLogBt.onClick.RemoveListener(StartLv5);
        StartCoroutine(Lv5());
        clickEffect.SetActive(false);
    }

    /// <summary>
    /// ShowCampSkill starts 0.5 s after the line, and skipBtn first appears at this step.
    /// </summary>
    IEnumerator Lv5() {
        yield return new WaitForSeconds(0.5f);

        ChangeTalk(ShowTalk(5), true);
        yield return new WaitForSeconds(0.5f);
        ShowCampSkill();
        skipBtn.gameObject.SetActive(true);

        yield return new WaitForSeconds(3f);

        diaLogBt.onClick.AddListener(StartLv6);
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// All nine creatures drop 360 units over 1.3 s and start an endless vertical pulse to 1.03
    /// scale. Each pulse has a random 0.8–1.2 s period, so the creatures do not throb in sync.
    /// </summary>
    IEnumerator XiBaoToMon() {
        Mons[8].transform.DOLocalMoveY(Mons[8].transform.localPosition.y - 360, 1.3f);
        Mons[8].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[7].transform.DOLocalMoveY(Mons[7].transform.localPosition.y - 360, 1.3f);
        Mons[7].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[6].transform.DOLocalMoveY(Mons[6].transform.localPosition.y - 360, 1.3f);
        Mons[6].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[5].transform.DOLocalMoveY(Mons[5].transform.localPosition.y - 360, 1.3f);
        Mons[5].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[4].transform.DOLocalMoveY(Mons[4].transform.localPosition.y - 360, 1.3f);
        Mons[4].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[3].transform.DOLocalMoveY(Mons[3].transform.localPosition.y - 360, 1.3f);
        Mons[3].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[2].transform.DOLocalMoveY(Mons[2].transform.localPosition.y - 360, 1.3f);
        Mons[2].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[1].transform.DOLocalMoveY(Mons[1].transform.localPosition.y - 360, 1.3f);
        Mons[1].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        Mons[0].transform.DOLocalMoveY(Mons[0].transform.localPosition.y - 360, 1.3f);
        Mons[0].transform.DOScaleY(1.03f, UnityEngine.Random.Range(0.8f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        // The 1.5 s wait lets the 1.3 s descent finish before the spawn effects are placed at the
        // creatures' final positions.
        yield return new WaitForSeconds(1.5f);
        for (int i = 0;i< Mons.Length;i++) {
            GameObject CZEffect = Instantiate(chuangZaoEffect);
            CZEffect.transform.SetParent(Mons[i].transform.parent, false);
            // Uses world position, so the 0.7 offset is in world units, not canvas units.
            CZEffect.transform.position = Mons[i].transform.position + new Vector3(0,0.7f,0);
            // Hiding each image before MonsInit swaps its sprite keeps the change unseen; the
            // fades below bring the new sprites back in.
            Mons[i].color = new Color(1,1,1,0);
        }
        MonsInit();
        // Creatures are laid out in mirrored pairs, odd indices to the left and even to the right
        // (8/7 at ±400 down to 2/1 at ±100); index 0 stays centred and only moves to y = 11. Each
        // sizeDelta is a fixed size for the sprite set in MonsInit.
        Mons[8].transform.DOLocalMoveX(400, 0.5f).SetDelay(0.1f);
        Mons[8].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[8].rectTransform.sizeDelta = new Vector2(134.4f, 144);
        Mons[7].transform.DOLocalMoveX(-400, 0.5f).SetDelay(0.1f);
        Mons[7].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[7].rectTransform.sizeDelta = new Vector2(134.4f, 147.2f);
        Mons[6].transform.DOLocalMoveX(300, 0.5f).SetDelay(0.1f);
        Mons[6].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[6].rectTransform.sizeDelta =new Vector2(195.2f, 150.4f);
        Mons[5].transform.DOLocalMoveX(-300, 0.5f).SetDelay(0.1f);
        Mons[5].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[5].rectTransform.sizeDelta = new Vector2(192, 156.8f);
        Mons[4].transform.DOLocalMoveX(200, 0.5f).SetDelay(0.1f);
        Mons[4].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[4].rectTransform.sizeDelta = new Vector2(195.2f, 156.8f);
        Mons[3].transform.DOLocalMoveX(-200, 0.5f).SetDelay(0.1f);
        Mons[3].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[3].rectTransform.sizeDelta = new Vector2(160, 150.4f);
        Mons[2].transform.DOLocalMoveX(100, 0.5f).SetDelay(0.1f);
        Mons[2].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[2].rectTransform.sizeDelta = new Vector2(182.4f, 198.4f);
        Mons[1].transform.DOLocalMoveX(-100, 0.5f).SetDelay(0.1f);
        Mons[1].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[1].rectTransform.sizeDelta = new Vector2(153.6f, 192);
        Mons[0].transform.DOLocalMoveY(11, 0.5f).SetDelay(0.1f);
        Mons[0].DOFade(1, 0.5f).SetDelay(0.1f);
        Mons[0].rectTransform.sizeDelta =new Vector2(260, 244);
        
    }

    /// <summary>
    /// Indices 1 and 6 stay visible because Fuse merges exactly those two next.
    /// </summary>
    void HideMons() {
        for (int i=0;i< Mons.Length;i++) {
            if (i ==1||i==6) {
                continue;
            }
            Mons[i].DOFade(0,0.3f);
        }
        lineGroup.gameObject.SetActive(false);
        skillGroundImg.DOFade(0, 0.3f);
        skillGroundTF.FindChild("Effect").gameObject.SetActive(false);
    }

    /// <summary>
    /// Layers drop in one after another, 0.1 s apart from bottom (4) to top (1). When each drop
    /// ends, that layer starts bobbing 5 units up and back forever, at a random 0.9–1.1 s period.
    /// For example, layer 4 lands at -137 and then loops between -137 and -132.
    /// </summary>
    void ShowPyramid() {
        pyramid4TF.DOLocalMoveY(-137, 0.5f).OnComplete(delegate() {
            pyramid4TF.DOLocalMoveY(-132,UnityEngine.Random.Range(0.9f,1.1f)).SetEase(Ease.Linear).SetLoops(-1,LoopType.Yoyo);
        });
        pyramid4Img.DOFade(0.95f,0.5f);
        pyramid3TF.DOLocalMoveY(-47,0.5f).SetDelay(0.1f).OnComplete(delegate () {
            pyramid3TF.DOLocalMoveY(-42, UnityEngine.Random.Range(0.9f, 1.1f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
        pyramid3Img.DOFade(0.95f,0.5f).SetDelay(0.1f);
        pyramid2TF.DOLocalMoveY(34,0.5f).SetDelay(0.2f).OnComplete(delegate () {
            pyramid2TF.DOLocalMoveY(29, UnityEngine.Random.Range(0.9f, 1.1f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
        pyramid2Img.DOFade(0.95f,0.5f).SetDelay(0.2f);
        pyramid1TF.DOLocalMoveY(160,0.5f).SetDelay(0.3f).OnComplete(delegate () {
            pyramid1TF.DOLocalMoveY(155, UnityEngine.Random.Range(0.9f, 1.1f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
        // The top layer's child is only shown once that layer has fully faded in.
        pyramid1Img.DOFade(0.95f,0.5f).SetDelay(0.3f).OnComplete(delegate () {
            pyramid1TF.GetChild(0).gameObject.SetActive(true);
        });

    }

    /// <summary>
    /// Fades the layers to 0 and hides the top layer's child.
    /// </summary>
    void HidePyramid() {
        pyramid4Img.DOFade(0, 0.3f);
        pyramid3Img.DOFade(0, 0.3f);
        pyramid2Img.DOFade(0, 0.3f);
        pyramid1Img.DOFade(0, 0.3f);
        pyramid1TF.GetChild(0).gameObject.SetActive(false);
    }


    /// <summary>
    /// HideMons runs right on the click, before the 0.5 s wait in Lv6, so the other creatures are
    /// gone by the time Fuse starts.
    /// </summary>
    void StartLv6() {
        diaLogBt.onClick.RemoveListener(StartLv6);
        HideMons();
        StartCoroutine(Lv6());
        clickEffect.SetActive(false);
    }

    IEnumerator Lv6() {
        yield return new WaitForSeconds(0.5f);
        
        ChangeTalk(ShowTalk(6), false);
        Fuse();
        yield return new WaitForSeconds(3.5f);
        diaLogBt.onClick.AddListener(StartLv7);
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// Timeline: 0–0.4 s the two creatures pull apart to x = ±290 and the fuse effect spawns
    /// between them; 0.45–0.95 s both accelerate (InSine) into x = 0. At that point Mons[6]
    /// vanishes and Mons[1] is faded back in.
    /// </summary>
    void Fuse() {
        
        Mons[1].rectTransform.DOLocalMoveX(-290,0.4f);
        Mons[6].rectTransform.DOLocalMoveX(290, 0.4f).OnComplete(delegate() {
            GameObject ronghe = Instantiate(fuseEffect);
            ronghe.transform.SetParent(Mons[6].transform.parent, false);
            ronghe.transform.localPosition = new Vector3(0, -5, 0);
        });
        Mons[1].rectTransform.DOLocalMoveX(0, 0.5f).SetDelay(0.45f).SetEase(Ease.InSine);
        // Both tweens end together, so hooking only Mons[6]'s completion is enough to start the
        // merge result.
        Mons[6].rectTransform.DOLocalMoveX(0, 0.5f).SetDelay(0.45f).SetEase(Ease.InSine).OnComplete(delegate() {
            Mons[6].DOFade(0,0.1f);
            Mons[1].color = new Color(0, 0, 0, 0);
            // Mons[1] is made fully transparent before SetNativeSize, so the size jump is not
            // visible.
            Mons[1].SetNativeSize();
            Mons[1].DOFade(1, 0.7f).OnComplete(delegate () {
                Mons[1].transform.GetChild(0).gameObject.SetActive(true);
            });
        });
    }

    /// <summary>
    /// Reverses the visible result of Fuse: fades Mons[1] out and hides the child that Fuse turned
    /// on.
    /// </summary>
    void HideFuse() {
        Mons[1].DOFade(0, 0.3f);
        Mons[1].transform.GetChild(0).gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Moves eight creatures into a fixed two-column grid and shrinks each to 80% of its current
    /// sizeDelta, which is read when the tween is created. For example, Mons[8] at 134.4×144 ends
    /// at 107.52×115.2. Mons[0] fades out while rising 100 units.
    /// </summary>
    void ShowCampSkill() {
        Mons[0].DOFade(0, 0.4f);
        Mons[0].rectTransform.DOLocalMoveY(Mons[0].rectTransform.localPosition.y +100, 0.4f);

        Mons[8].rectTransform.DOLocalMove(new Vector3(211, -225, 0), 0.7f).SetEase(Ease.Linear);
        Mons[8].rectTransform.DOSizeDelta(Mons[8].rectTransform.sizeDelta * 0.8f, 0.7f);
        Mons[7].rectTransform.DOLocalMove(new Vector3(-392, -225, 0), 0.7f).SetEase(Ease.Linear);
        Mons[7].rectTransform.DOSizeDelta(Mons[7].rectTransform.sizeDelta * 0.8f, 0.7f);
        Mons[6].rectTransform.DOLocalMove(new Vector3(211, -95, 0), 0.7f).SetEase(Ease.Linear);
        Mons[6].rectTransform.DOSizeDelta(Mons[6].rectTransform.sizeDelta * 0.8f, 0.7f);
        Mons[5].rectTransform.DOLocalMove(new Vector3(-375, -95, 0), 0.7f).SetEase(Ease.Linear);
        Mons[5].rectTransform.DOSizeDelta(Mons[5].rectTransform.sizeDelta * 0.8f, 0.7f);
        Mons[4].rectTransform.DOLocalMove(new Vector3(211, 48, 0), 0.7f).SetEase(Ease.Linear);
        Mons[4].rectTransform.DOSizeDelta(Mons[4].rectTransform.sizeDelta * 0.8f, 0.7f);
        Mons[3].rectTransform.DOLocalMove(new Vector3(-375, 48, 0), 0.7f).SetEase(Ease.Linear);
        Mons[3].rectTransform.DOSizeDelta(Mons[3].rectTransform.sizeDelta * 0.8f, 0.7f);
        Mons[2].rectTransform.DOLocalMove(new Vector3(441, -100, 0), 0.7f).SetEase(Ease.Linear);
        Mons[2].rectTransform.DOSizeDelta(Mons[2].rectTransform.sizeDelta * 0.8f, 0.7f);
        // The skill lines and ground appear only once Mons[1] reaches its slot; all the moves
        // share the same 0.7 s linear timing.
        Mons[1].rectTransform.DOLocalMove(new Vector3(-110, -100, 0), 0.7f).SetEase(Ease.Linear).OnComplete(delegate() {
            lineGroup.gameObject.SetActive(true);
            skillGroundTF.GetChild(0).gameObject.SetActive(true);
            skillGroundImg.DOFade(1, 0.8f);
        });
        Mons[1].rectTransform.DOSizeDelta(Mons[1].rectTransform.sizeDelta * 0.8f, 0.7f);
    }

    /// <summary>
    /// Clears the fused creature before the scene change in Lv7.
    /// </summary>
    void StartLv7() {
        diaLogBt.onClick.RemoveListener(StartLv7);
        HideFuse();
        clickEffect.SetActive(false);
        StartCoroutine(Lv7());
    }

    IEnumerator Lv7() {
        yield return new WaitForSeconds(0.1f);
        // bgImage[0] has been transparent since Lv4, so its sprite can be swapped here unseen
        // before it fades back in over bgImage[1].
        bgImage[0].overrideSprite = bgSprite[2];
        bgImage[1].DOFade(0, 1.5f);
        bgImage[0].DOFade(1, 1.5f);
        // The looping tweens are paused only after the fade completes, so the enemies keep moving
        // while they disappear.
        enemyInWater.DOFade(0, 1.5f).OnComplete(delegate() {
            enemyInWater.gameObject.SetActive(false);
            enemyInWaterTween.Pause();
        });
        enemyUp.DOFade(0, 1.5f).OnComplete(delegate () {
            enemyUp.gameObject.SetActive(false);
            enemyUpTween.Pause();
        });
        
        yield return new WaitForSeconds(0.8f);

        ChangeTalk(ShowTalk(7), true);
        passEffect.SetActive(true);
        yield return new WaitForSeconds(2f);
        diaLogBt.onClick.AddListener(StartLv8);
        clickEffect.SetActive(true);
    }
    

    void StartLv8() {
        diaLogBt.onClick.RemoveListener(StartLv8);
        StartCoroutine(Lv8());
        clickEffect.SetActive(false);
    }

    IEnumerator Lv8() {
        yield return new WaitForSeconds(0.5f);
        ChangeTalk(ShowTalk(8), false);
        fireEffect.SetActive(true);
        yield return new WaitForSeconds(2.0f);
        diaLogBt.onClick.AddListener(StartLv9);
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// The fire effect shown in Lv8 is turned off on this click.
    /// </summary>
    void StartLv9() {
        diaLogBt.onClick.RemoveListener(StartLv9);
        StartCoroutine(Lv9());
        fireEffect.SetActive(false);
        clickEffect.SetActive(false);
    }

    IEnumerator Lv9() {
        yield return new WaitForSeconds(0.5f);
        ChangeTalk(ShowTalk(9),false);
        ShowPyramid();
        yield return new WaitForSeconds(2.5f);
        diaLogBt.onClick.AddListener(StartLv10);
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// The pyramid is faded out on the click, before Lv10's line appears.
    /// </summary>
    void StartLv10() {
        diaLogBt.onClick.RemoveListener(StartLv10);
        HidePyramid();
        StartCoroutine(Lv10());
        clickEffect.SetActive(false);
    }



    IEnumerator Lv10() {
        yield return new WaitForSeconds(0.5f);
        ChangeTalk(ShowTalk(10), true);
        yield return new WaitForSeconds(2.2f);
        diaLogBt.onClick.AddListener(EndFirstAnim);
        clickEffect.SetActive(true);
    }

    /// <summary>
    /// This handler is never removed from diaLogBt; the OnComplete below destroys this object once
    /// the text has faded out.
    /// </summary>
    void EndFirstAnim() {
        clickEffect.SetActive(false);

        bgImage[0].DOFade(0, 0.7f);
        manImage[0].DOFade( 0, 0.7f);
        talkBg.DOFade(0, 0.7f);
        passEffect.SetActive(false);
        skipBtn.gameObject.SetActive(false);
        // The 0.7 s text fade is timed to match the other fades, so destroying here happens after
        // they all finish.
        talkText.DOFade(0, 0.7f).OnComplete(delegate () {
            Destroy(this.gameObject);
            AppGlobal.UM.setActiveForAnim(selectRoleGm,true,0,true);
        });
    }





    void HideTalk(float bgValue,float textValue, float showTime) {
        talkBg.DOColor(new Color(1f, 1f, 1f, textValue), showTime);
        talkText.DOColor(new Color(220f / 255f, 220f / 255f, 220f / 255f, textValue), showTime);
    }

    /// <summary>
    /// Brings the text (RGB 220/255) and the bubble back to full alpha.
    /// </summary>
    void DisPlayTalk(float showTime) {
        talkText.DOColor(new Color(220f / 255f, 220f / 255f, 220f / 255f, 1f), showTime);
        talkBg.DOColor(new Color(1f, 1f, 1f, 1f), showTime);
    }








    /// <summary>
    /// Maps step numbers 1–10 to their dialogue lines; any other number returns String.Empty.
    /// </summary>
    string ShowTalk(int frameNum) {
        String stringTalk = String.Empty;
        switch (frameNum) {
            case 1:
                stringTalk = "于是，达尔文进化岛重现于世，我也被选中，作为‘造物者’参与对决炎魔之王的残酷战争。";
                break;
            case 2:
                stringTalk = "炎魔之王大肆杀戮，造成生灵涂炭，幸亏我们‘造物者’及时加入，才抵御住它的疯狂攻击。";
                break;
            case 3:
                stringTalk = "你一定很好奇，为什么我们能抗衡炎魔之王，因为‘造物者’对进化岛的生物拥有着卓越的驾驭能力。";
                break;
            case 4:
                stringTalk = "我们‘造物者’可以直接融合细胞创造出进化岛中上千种的生物，并让他们快速成长，这些生物绝对忠诚于我们。是战斗之路上的绝佳伙伴。";
                break;
            case 5:
                stringTalk = "越强大的‘造物者’对生物与生物技能的搭配越是精妙绝伦，对战斗阵容的调度越是灵活多变。";
                break;
            case 6:
                stringTalk = "甚至有强者可以融合两只生物新生出不可思议的传说中的生灵。因此，强大的‘造物者’在进化岛中拥有崇高的地位。";
                break;
            case 7:
                stringTalk = "精灵女王一直忌惮着我们的能力，可是苦于炎魔之王的威胁，最终选择打开通道向我们求助。我们也得以来到这一个神奇的世界。";
                break;
            case 8:
                stringTalk = "炎魔之王又准备开始新一轮的进攻，可我已经老了。你是我这么多年来见过天赋最高的‘造物者’。";
                break;
            case 9:
                stringTalk = "进化岛自古以来是物竞天择，适者生存的世界，这里崇尚丛林法则，相信未来的你会成为其中的佼佼者，站在<食物链>顶端。";
                break;
            case 10:
                stringTalk = "去吧，进入进化岛世界，寻找自己的生物伙伴，在弱肉强食中成长为独当一面的强者吧！！";
                break;
        }
        return stringTalk;
    }
    #region "第一次通关"
    /// <summary>
    /// Public so it can be run again after a failed request; the handler reactivates
    /// pkReLoadClickGm on network errors.
    /// </summary>
    public void goFirstPk() {
        pkReLoadClickGm.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm www = new WWWForm();
        httpUtil.resultHandler += new HtppUtil.ResultEvent(getFirstPkLogo_resultHandler);
        // Posts an empty form; the reply is handled by getFirstPkLogo_resultHandler.
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getFirstPkLogo, www);
    }
    /// <summary>
    /// Scheduled 3 s after startPK. isGoPkAnim is cleared during the guide callback and set again
    /// when it finishes. The closing talk is only scheduled, 31 s later, when pkStop was set at
    /// that moment.
    /// </summary>
    void waitGoTk()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        AppGlobal.UM.newPlayerGuide.firstPk(delegate () {
            AppGlobal.UM.PC.isGoPkAnim = true;
            if (AppGlobal.UM.PC.pkStop)
            {
                AppGlobal.UM.PC.pkStop = false;
                AppGlobal.UM.PC.animOver();
                GameObject.Find("Window/PK/title/right/left").GetComponent<Text>().text = "炎魔之王";
                GameObject.Find("Window/PK/right/5/gw/info/name").GetComponent<Text>().text = "炎魔之王";
                // FirstPkOverTalk runs by name via Invoke, so renaming that method must be matched
                // in this string.
                Invoke("FirstPkOverTalk", 31);
            }
        });
    }    
    /// <summary>
    /// Clears isGoPkAnim, then opens the closing talk 1.5 s later.
    /// </summary>
    public void FirstPkOverTalk()
    {
        AppGlobal.UM.PC.isGoPkAnim = false;
        Invoke("TalkTime", 1.5f);
    }
    /// <summary>
    /// Builds three scripted lines: the first two on the right (isLeft false, head "32") and the
    /// last on the left (head "114"). Then passes them to TK.startTk with ClosePk as the completion
    /// callback.
    /// </summary>
    private void TalkTime()
    {
        List<TalkContentModel> tcml = new List<TalkContentModel>();
        TalkContentModel tcm = new TalkContentModel();

        tcm.nickName = "炎魔之王";
        tcm.content = "啊啊啊啊！原来这就是强大的感觉，你们该为能成为新王诞生的祭品而感到荣耀！";
        tcm.headId = "32";
        tcm.isLeft = false;
        tcml.Add(tcm);

        // A fresh model is needed for each entry; reusing tcm would add the same object three
        // times, each showing the last content.
        tcm = new TalkContentModel();
        tcm.nickName = "炎魔之王";
        tcm.content = "精灵之主，去告诉进化岛上所有的生物，准备好迎接王的降临，哈哈哈哈！";
        tcm.headId = "32";
        tcm.isLeft = false;
        tcml.Add(tcm);

        tcm = new TalkContentModel();
        tcm.nickName = "精灵之主";
        tcm.content = "炎魔之王诞生，一切平衡将被打破，我需要新的力量来维持平衡。求助‘造物者’吗……";
        tcm.headId = "114";
        tcm.isLeft = true;
        tcml.Add(tcm);
        
        AppGlobal.UM.TK.startTk(tcml, delegate () {
            ClosePk();
        });
    }
    /// <summary>
    /// Mirrors the end of waitGoTk's callback, and also calls tiaoGuo first.
    /// </summary>
    private void ClosePk()
    {
        AppGlobal.UM.PC.tiaoGuo();
        AppGlobal.UM.PC.isGoPkAnim = true;
        if (AppGlobal.UM.PC.pkStop)
        {
            AppGlobal.UM.PC.pkStop = false;
            AppGlobal.UM.PC.animOver();
        }
    }
    /// <summary>
    /// Checks run in order: transport error, then a null JSON body, then a "state" other than "1".
    /// Each shows or logs a message and stops before the battle starts.
    /// </summary>
    void getFirstPkLogo_resultHandler(WWW www, JsonData jd) {

        AppGlobal.UM.loding.closeLoding();
        // Only this failure path shows the reload object, so goFirstPk can be retried.
        if (www.error != null) {
            pkReLoadClickGm.SetActive(true);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        string[] lists = { "精灵部落", "纳斯" };
        // Scheduled before startPK is called, so the 3 s count starts from this response.
        Invoke("waitGoTk", 3.0f);
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        AppGlobal.UM.PC.isFirstAnimator = true;
        // StartFirstAn, and with it the whole Lv1–Lv10 chain, begins only when startPK invokes
        // this callback.
        AppGlobal.UM.PC.startPK(jd , lists, delegate () {
            StartFirstAn();
        });
    }

    /// <summary>
    /// Same end state as EndFirstAnim but without the fades; activating selectRoleGm comes before
    /// Destroy, which takes effect at the end of the frame.
    /// </summary>
    public void SkipStartAni() {
        AppGlobal.UM.setActiveForAnim(selectRoleGm, true, 0, true);
        GameObject.Destroy(this.gameObject);
    }

    #endregion

    #region 切换对话框
    /// <summary>
    /// Tracks which portrait ChangeTalk last showed; it starts false, so the first call with isHand
    /// true, made by Lv1, cross-fades to manImage[0].
    /// </summary>
    bool isShowHandIng;
    string newTalks;
    /// <summary>
    /// Cross-fades the portraits only when the side changes. For example, Lv2 (false) switches to
    /// manImage[1], while Lv3 (true) switches back. The text then dims for 0.5 s and is replaced
    /// when ShowNewTalk fires.
    /// </summary>
    void ChangeTalk(string tk,bool isHand) {
        if (isShowHandIng!= isHand) {
            if (isHand) {
                manImage[0].DOColor(new Color(1, 1, 1, 1), 1.0f);
                manImage[1].DOColor(new Color(1, 1, 1, 0), 1.0f);
            } else {
                manImage[0].DOColor(new Color(1, 1, 1, 0), 1.0f);
                manImage[1].DOColor(new Color(1, 1, 1, 1), 1.0f);
            }
            isShowHandIng = isHand;
        }

        
        FadeTalk(true);
        // Stored in a field because Invoke cannot pass arguments; ShowNewTalk shows whatever this
        // holds when it fires.
        newTalks = tk;
        Invoke("ShowNewTalk", 0.5f);
    }
    void ShowNewTalk() {
        talkText.text = newTalks;
        FadeTalk(false);
    }

    /// <summary>
    /// Dimming keeps the bubble and text at alpha 0.2 rather than 0, so the swap happens on a faint
    /// but visible bubble.
    /// </summary>
    void FadeTalk(bool isFade) {
        if (isFade) {
            talkBg.DOColor(new Color(1, 1, 1, 0.2f), 0.5f);
            talkText.DOColor(new Color(220f / 255f, 220f / 255f, 220f / 255f, 0.2f), 0.5f);
        } else {
            talkBg.DOColor(Color.white, 0.5f);
            talkText.DOColor(new Color(220f / 255f, 220f / 255f, 220f / 255f, 1f), 0.5f);
        }
    }
    #endregion

    delegate void mHandle();
}
