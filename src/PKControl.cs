/*
 * Plays back a battle whose whole course arrives as one JsonData, then shows the result and hands
 * control back. startPK checks and stores the data, picks the background and the skip threshold,
 * and starts loadResource, which places units on slots 1–9 of each side, preloads effect and buff
 * prefabs and then starts either the opening jianglin skills or the first step. From there
 * animOver is the step loop: MoveControl raises its animOver event after each action, and each
 * call plays the next entry of the current round from pkLogo, or runs ieHuiHeOver when the round
 * is spent, which advances huihe and calls animOver again. Once every round has played, or a skip
 * is pending, pkOver shows stars, capture and the win or loss view. ClosePk then either replays
 * the stored battle or clears it and raises pkClose.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PKControl : MonoBehaviour {

    public delegate void PkCloseHandle();
    /// <summary>
    /// startPK overwrites this with its pl argument, which drops earlier subscribers, and ClosePk
    /// raises it only on the close path, never on replay.
    /// </summary>
    public event PkCloseHandle pkClose;

    public UIUtilManager UM;

    public GameObject gongLvBt;
    public MoveControl MC;
    public GameObject pkView;
    public Transform maoxGuan;

    public Text huiheTxt;
    public GameObject PkResultDialog;
    /// <summary>
    /// Set from jd["shengli"] in loadResource; pkOver treats "1" as a win and any other value as a
    /// loss.
    /// </summary>
    public string shengliWoWPlayer;


    /// <summary>
    /// pk挑战 背景媒体资源
    /// </summary>
    public Sprite[] bgList;

    public Image bgView;


    //战斗星星获得
    private int starGrade;


    /// <summary>
    /// 是否是第一次。第一次播放战斗失败
    /// </summary>
    public bool isFirstAnimator;

    /// <summary>
    /// Set by tiaoGuo and cleared by startPK; while true, the next animOver call ends the battle at
    /// once instead of playing another action.
    /// </summary>
    private bool isTiaoGuo;
    public HttpGetMsg HG;

    public GameObject skipGm;
    public JiangLi JL;
    public AudioClip audioShengLi;
    public AudioClip audioShiBai;
    /// <summary>
    /// Keeps pkOver from running twice for one battle; startPK clears it.
    /// </summary>
    private bool pkOvering;

    public PKMonsterDescript moInfoGm;
    public GameObject skDesGm;
    public MonsterExtItemModel monsterExpItem;
    public Transform monsterExpItemParent;

    public Animator pkLoad;

    public Text[] nameTxts;
    /// <summary>
    /// Read from the optional "buzhuo" node in startPK; pkOver opens the capture dialog when it has
    /// entries and then nulls it, and each startPK call, replays included, reads it again.
    /// </summary>
    public JsonData buzhuaData;


    /// <summary>
    /// True from the end of loadResource until ClosePk; startPK refuses to start while it is set.
    /// </summary>
    [HideInInspector]
    public bool isPking;
    /// <summary>
    /// 当显示经验页面的时候。使用这些数据
    /// </summary>
    private JsonData lostJd;
    /// <summary>
    /// Together with lostJd, lostPl and lostBgIndex, holds startPK's arguments so ClosePk(false)
    /// can replay the same battle; the star count is not kept, so a replay runs with starGrade 0.
    /// </summary>
    private string[] lostPkName;
    private PkCloseHandle lostPl;
    private int lostBgIndex;

    /// <summary>
    /// Original parent of charsGm, saved when startPK moves charsGm under pkView and used by pkOver
    /// to move it back; both places test the same isFirstAnimator and UM.maoxianLevel condition.
    /// </summary>
    private Transform tempChatParent;

    public Transform charsGm;

    /// <summary>
    /// Keyed by slot 1–9 (pkPostion) and filled by addMonsToSence for canMonInfoClick; entries are
    /// overwritten per slot, not cleared between battles.
    /// </summary>
    [HideInInspector]
    public Dictionary<int, JsonData> monsterLeftList;
    [HideInInspector]
    public Dictionary<int, JsonData> monsterRightList;
    /// <summary>
    /// The optional "jianglin" list of opening skills played before round 1.
    /// </summary>
    private JsonData jianglinData;


    public GameObject shengjiGm;
    public GameObject shibaiGm;

    public Transform starPanel;
    /// <summary>
    /// 战斗过程数据
    /// </summary>
    private JsonData pkLogo;
    /// <summary>
    /// 回合结束战斗信息
    /// </summary>
    private JsonData huiHeOverInfo;


    /// <summary>
    /// Current round, starting at 1; its string form is the key into pkLogo and huiHeOverInfo.
    /// </summary>
    private int huihe;
    /// <summary>
    /// Index of the next entry to play in the current round's pkLogo list; reset to 0 at the start
    /// of each round.
    /// </summary>
    private int gjjc;

    /// <summary>
    /// 冒险通关档位
    /// </summary>
    public int currentMaoXianLv = -1;
    /// <summary>
    /// Copy of currentMaoXianLv taken at the start of startPK, because pkOver resets
    /// currentMaoXianLv to -1 before it reads the stage's star total with this key.
    /// </summary>
    private string maoXianGuanQia = "1";


    /// <summary>
    /// Called by loadResource before any unit is placed, so MC.init runs once per battle, replays
    /// included.
    /// </summary>
    public void init() {
        MC.init();
    }

    /// <summary>
    /// Set when animOver is called while isGoPkAnim is false; closeMosInfoGm clears it and makes
    /// the missed animOver call, so the paused step is not lost.
    /// </summary>
    public bool pkStop;

    /// <summary>
    /// Number of rounds that must pass before animOver shows skipGm; startPK lowers it from 4 by
    /// VIP level.
    /// </summary>
    private int needHuihe = 4;
    /// <summary>
    /// Hooks animOver to MoveControl's animOver event, which keeps the step loop going after each
    /// animated action.
    /// </summary>
    void Start() {
        MC.animOver += new MoveControl.animOvHandler(animOver);
    }

    /// <summary>
    /// Awake runs before Start, so both dictionaries exist before addMonsToSence or canMonInfoClick
    /// use them.
    /// </summary>
    private void Awake() {
        monsterLeftList = new Dictionary<int, JsonData>();
        monsterRightList = new Dictionary<int, JsonData>();
    }

    /// <summary>
    /// Skip button handler. It only flags the skip and speeds time up fivefold; the battle actually
    /// ends at the next animOver call, which sees isTiaoGuo and calls pkOver. It is refused while a
    /// skip is already pending or when currentMaoXianLv is -2.
    /// </summary>
    public void tiaoGuo() {
        if (isTiaoGuo) {
            UM.messageRect.showMessage("战斗结算中。");
            return;
        }
        if (currentMaoXianLv == -2) {
            UM.messageRect.showMessage("该战斗为即时战斗，无法跳过战斗噢！");
            return;
        }
        skipGm.SetActive(false);
        this.isTiaoGuo = true;
        CheckAccelerate.lastT = -1f;
        CheckAccelerate.pkCheck = false;
        HG.isGetMsg = false;
        // Raises timeScale only from normal speed, leaving any other timeScale alone; pkOver puts
        // it back to 1.
        if (Time.timeScale == 1) {
            Time.timeScale = 5;
        }
    }



    /// <summary>
    /// Ends the battle view: resets speed and flags, opens PkResultDialog, then handles capture,
    /// stars and the win or loss panel in that order.
    /// </summary>
    public void pkOver() {
        if (pkOvering) {
            Debug.LogError("重复OVerPk");
            return;
        }
        pkOvering = true;
        Time.timeScale = 1;
        CheckAccelerate.lastT = -1f;
        HG.isGetMsg = true;

        UM.pkEftList.Clear();
        // Because this is reset to -1 here, the star lookup below uses maoXianGuanQia and not
        // currentMaoXianLv.
        currentMaoXianLv = -1;
        isGoPkAnim = false;
        pkStop = false;
        UM.setActiveForAnim(PkResultDialog, true, 0f, true);

        if (buzhuaData != null && buzhuaData.Count > 0) {
            BuZhuo buzhua =
                (BuZhuo)GameObject.Instantiate(Resources.Load<BuZhuo>("dialog/buzhuaDG"));
            buzhua.transform.SetParent(pkView.transform, false);
            buzhua.init(buzhuaData);
        }
        buzhuaData = null;
        // Star grade 0 means no stage stars, so the panel is hidden. With grade 2, children 0 and
        // 1 fade to white from scale 5 and child 2 fades to grey from scale 2; the delays 0.4 + i
        // * 0.3 give 0.4, 0.7 and 1.0 seconds, so the stars land one after another.
        if (this.starGrade > 0) {
            starPanel.gameObject.SetActive(true);

            for (int i = 0; i < 3; i++) {
                if (i < starGrade) {
                    Image star1 = starPanel.GetChild(i).GetComponent<Image>();
                    star1.color = new Color(1, 1, 1, 0);
                    star1.rectTransform.localScale = new Vector3(5, 5, 5);
                    star1.DOColor(new Color(1, 1, 1, 1), 0.5f).SetDelay(0.4f + i * 0.3f);
                    star1.rectTransform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.4f + i * 0.3f).SetEase(Ease.OutSine);
                } else {
                    Image star2 = starPanel.GetChild(i).GetComponent<Image>();
                    star2.color = new Color(0.4f, 0.4f, 0.4f, 0);
                    star2.rectTransform.localScale = new Vector3(2, 2, 2);
                    star2.DOColor(new Color(0.4f, 0.4f, 0.4f, 1), 0.5f).SetDelay(0.4f + i * 0.3f);
                    star2.rectTransform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.4f + i * 0.3f).SetEase(Ease.OutSine);
                }
            }
            // Lights the first N stage-map star images, where N is the stored star total for this
            // stage; maoxGuan needs at least that many Image children.
            Image[] images = maoxGuan.GetComponentsInChildren<Image>();
            for (int j = 0; j < UserInfoJH.userStarInfo[maoXianGuanQia]; j++) {
                images[j].color = new Color(1, 1, 1, 1);
            }
            GameObject.Find("Window/Adventure").GetComponent<Adventure>().ReshMapSumStar();
        } else {
            this.starPanel.gameObject.SetActive(false);
        }

        // A win shows the win panel; any other result shows the loss panel with a hint text, and a
        // dialog as well when isFirstAnimator is false.
        if (shengliWoWPlayer == "1") {
            shibaiGm.SetActive(false);
            UM.playAudio(audioShengLi);
            UM.setActiveForAnim(shengjiGm, true);
        } else {
            if (!JL.msgTxt.gameObject.activeSelf) {
                JL.msgTxt.gameObject.SetActive(true);
                JL.msgTxt.text = "提升生物等级，创造新生物，升级天赋，提升种族熟练度，更换强力装备，调整布阵，再试试！";
            }


            UM.playAudio(audioShiBai);
            shengjiGm.SetActive(false);
            UM.setActiveForAnim(shibaiGm, true);
            // isFirstAnimator is cleared at the end of this method, so this test sees the value it
            // had when the battle ended.
            if (!isFirstAnimator) {
                List<TalkContentModel> arr = new List<TalkContentModel>();
                TalkContentModel talk = new TalkContentModel();
                talk.nickName = "伊泽拉";
                talk.content = "胜败乃小岛常事，快去<color=yellow>提升生物等级，升级天赋，提升种族熟练度，更换强力生物、装备或者给生物挑选一个好的站位</color>，再试试！";
                talk.headId = "65";
                talk.isLeft = false;
                arr.Add(talk);
                UM.TK.startTk(arr);
            }
        }

        // If the reward item is visible, it pops in from 5x scale back to 1 over one second.
        if (JL.wpImg.transform.parent.gameObject.activeSelf) {
            JL.wpImg.rectTransform.parent.localScale = new Vector3(5, 5, 5);
            JL.wpImg.rectTransform.parent.DOScale(1, 1);
        }


        // Moves charsGm back to the parent saved in startPK; this test has to match the one there,
        // or charsGm would go back under a stale or null parent.
        if (!isFirstAnimator && UM.maoxianLevel > 9) {
            charsGm.SetParent(this.tempChatParent);
        }

        isFirstAnimator = false;
    }

    /// <summary>
    /// Tears down the battle view in both cases; isClose true ends the battle and raises pkClose,
    /// false replays the stored battle straight away.
    /// </summary>
    public void ClosePk(bool isClose) {
        Time.timeScale = 1;
        JhDataInfo.clearAllGm(this.monsterExpItemParent);
        closeMosInfoGm();
        isPking = false;
        MC.pkDispose();
        JL.gameObject.SetActive(false);
        JL.msgTxt.gameObject.SetActive(false);
        JL.wpTxt.transform.parent.gameObject.SetActive(false);
        UM.audioSource.Stop();
        UM.playBackMusic(UM.audioManager.bg_Default);
        pkView.SetActive(false);

        // Done after the view is hidden, so assets that nothing still references can be unloaded
        // and memory collected.
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Replay path: isPking was cleared above, so startPK's guard passes. currentMaoXianLv is
        // set to 0 first, which feeds the skip-button check and maoXianGuanQia, and star stays at
        // its default 0.
        if (!isClose) {
            currentMaoXianLv = 0;
            startPK(lostJd, lostPkName, lostPl, lostBgIndex);
        } else {
            // Close path: drops the stored battle so nothing can replay it, then hands control to
            // the pkClose handler.
            lostJd = null;
            lostPkName = null;
            lostPl = null;
            huiHeOverInfo = null;
            pkLogo = null;
            lostBgIndex = -1;

            PkResultDialog.SetActive(false);
            if (pkClose != null) {
                pkClose();
            }
            CheckAccelerate.pkCheck = true;
        }
    }

    /// <summary>
    /// pk点击出战的卡牌
    /// </summary>
    public void canMonInfoClick(int index) {
        // index arrives 0-based across both sides: 0–8 are left slots and 9–17 are right slots.
        // After the increment, 1–9 read monsterLeftList and 10–18 drop by 9 into monsterRightList;
        // for example 12 becomes 13, which is right slot 4.
        index++;
        moInfoGm.gameObject.SetActive(true);
        UM.setActiveForAnim(moInfoGm.gameObject, true, 0, true);
        JsonData thisMon;
        if (index > 9) {
            index -= 9;
            thisMon = monsterRightList[index];
        } else {
            thisMon = monsterLeftList[index];
        }
        moInfoGm.setData(thisMon);
    }


    /// <summary>
    /// Hides the unit info panel and skill description; if the step loop paused while the panel was
    /// open, it resumes here.
    /// </summary>
    public void closeMosInfoGm() {
        UM.setActiveForAnim(moInfoGm.gameObject,false,0,true);
        skDesGm.SetActive(false);
        if (pkStop) {
            pkStop = false;
            Debug.Log("closeMonFinfo");
            animOver();
        }
    }

    void OnEnable() {
    }



    /// <summary>
    /// Opening activates pkLoad before firing the trigger so its Animator runs; closing only fires
    /// the trigger, and loadResource deactivates the object 0.8 seconds later.
    /// </summary>
    public void setPkLoad(bool b) {
        if (b) {
            this.pkLoad.gameObject.SetActive(true);
            pkLoad.SetTrigger("open");
        } else {
            pkLoad.SetTrigger("close");
        }
    }

    /// <summary>
    /// For each unit in jd, compares the stored Monsters record with the one built from jd, adds an
    /// exp row only when exp or level went up, and then stores the new record either way. For
    /// example, old level 5 exp 80 and new level 6 exp 10 shows a row with the slider at 10 of
    /// needExp and the level-up marker; the same level with more exp hides the marker.
    /// </summary>
    public void updateMonExp(JsonData jd) {
        JhDataInfo.clearAllGm(this.monsterExpItemParent);
        for (int i = 0; i < jd.Count; i++) {
            //原来信息
            Monsters monO = UserInfoJH.userMonsters[jd[i]["id"].ToString()];
            //升级之后信息
            Monsters monC = JHDataTools.getMonster(jd[i]);

            if (monC.exp > monO.exp || monC.level > monO.level) {
                MonsterExtItemModel gm = (MonsterExtItemModel)GameObject.Instantiate(monsterExpItem);
                gm.transform.SetParent(this.monsterExpItemParent, false);
                gm.head.overrideSprite = JhUtils.getMonseterIcon(monC.mid);
                gm.expSlider.maxValue = monC.needExp;
                gm.expSlider.value = monC.exp;
                if (monC.level <= monO.level) {
                    gm.upLevelGm.SetActive(false);
                }
                gm.lv.text = monC.level.ToString();
                gm.mName.text = monC.name;
            }
            // Written back even when nothing rose, so UserInfoJH.userMonsters matches jd after
            // this call.
            UserInfoJH.userMonsters[jd[i]["id"].ToString()] = monC;
        }
    }

    /// <summary>
    /// When false, animOver stops the loop by setting pkStop; startPK sets it true and pkOver sets
    /// it false.
    /// </summary>
    public bool isGoPkAnim=true;
    /// <summary>
    /// Entry point for a battle. It does nothing while isPking is set and aborts when jd["notMos"]
    /// is "1"; otherwise it stores the arguments, sets up the view and leaves the loading to
    /// loadResource.
    /// </summary>
    public void startPK(JsonData jd, string[] PkNames, PkCloseHandle pl, int bgIndex = -1, int star=0) {
        maoXianGuanQia = currentMaoXianLv.ToString();
        if (isPking) {
            UM.messageRect.showMessage("战斗中，请勿多次操作");
            return;
        }
        pkOvering = false;
        isTiaoGuo = false;
        // The skip button starts visible only when currentMaoXianLv is below UM.maoxianLevel and
        // not -1; otherwise animOver can still show it once huihe passes needHuihe.
        if (currentMaoXianLv >= UM.maoxianLevel || currentMaoXianLv == -1) {
            skipGm.SetActive(false);
        } else {
            skipGm.SetActive(true);
        }

        // Rejected after the skip flags are reset but before any state is stored or the view is
        // shown.
        string k = jd["notMos"].ToString();
        if (k == "1") {
            UM.messageRect.showMessage("数据异常，战斗失败！");
            return;
        }

        // bgIndex -1 picks a random background; any other value indexes bgList directly.
        if (bgIndex == -1) {
            bgView.overrideSprite = bgList[UnityEngine.Random.Range(0, bgList.Length)];
        } else {
            bgView.overrideSprite = bgList[bgIndex];
        }
        // needHuihe drops by one at each VIP threshold of 4, 8, 12 and 15: VIP 0–3 gives 4, 4–7
        // gives 3, 8–11 gives 2, 12–14 gives 1 and 15 or more gives 0. With needHuihe 2, skipGm
        // appears during round 3.
        needHuihe = 4;
        if (AppGlobal.UM.vipLevel >= 4) {
            needHuihe = needHuihe - 1;
        }
        if (AppGlobal.UM.vipLevel >= 8) {
            needHuihe = needHuihe - 1;
        }
        if (AppGlobal.UM.vipLevel >= 12) {
            needHuihe = needHuihe - 1;
        }
        if (AppGlobal.UM.vipLevel >= 15) {
            needHuihe = needHuihe - 1;
        }
        // Kept so ClosePk(false) can call startPK again with the same data.
        lostJd = jd;
        lostPkName = PkNames;
        lostPl = pl;
        lostBgIndex = bgIndex;
        starGrade = star;
        UM.playBackMusic(UM.audioManager.bg_pk);
        this.pkClose = null;
        this.pkClose = pl;

        Time.timeScale = 1;
        isGoPkAnim = true;
        pkStop = false;
        // Each side's label is its name followed by its formation name from zhenFa1 or zhenFa2.
        nameTxts[0].text = PkNames[0] + "\n<color=#A1FFBDFF><size=24>(" + jd["zhenFa1"] + "</size></color>)";
        nameTxts[1].text = PkNames[1] + "\n<color=#A1FFBDFF><size=24>(" + jd["zhenFa2"] + ")</size></color>";


        this.huihe = 1;
        huiheTxt.text = "第 " + huihe + " 回合";


        // pingBi and the loading animation stay up until loadResource finishes.
        UM.pingBi.SetActive(true);
        setPkLoad(true);

        buzhuaData = JHJsonUtils.optionJson(jd,"buzhuo");
        StartCoroutine(loadResource(jd));

        // The guide button is offered only from stage level 25 upward.
        if (currentMaoXianLv >= 25) {
            gongLvBt.SetActive(true);
        } else {
            gongLvBt.SetActive(false);
        }

        // Moves charsGm into the battle view for the fight; pkOver moves it back under the same
        // condition.
        if (!isFirstAnimator && UM.maoxianLevel > 9) {
            tempChatParent = charsGm.parent;
            charsGm.SetParent(this.pkView.transform);
        }
    }


    /// <summary>
    /// 加载战斗卡牌及技能特效资源
    /// </summary>
    public IEnumerator loadResource(JsonData jd) {

        // Waits 0.6 seconds for the loading animation before showing the field; effect and buff
        // preloading are then separated by single-frame yields.
        yield return new WaitForSeconds(0.6f);

        /*******开始战斗动画部分！*******/

        pkView.SetActive(true);
        init();


        //怪物列表信息
        JsonData guaiWuInfo = jd["guaiWuInfo"];
        // Places every unit listed in guaiWuInfo on its slot before any effect is loaded.
        for (int i = 0; i < guaiWuInfo.Count; i++) {
            addMonsToSence(guaiWuInfo[i]);
        }

        this.shengliWoWPlayer = jd["shengli"].ToString();
        pkLogo = jd["pkLogo"];
        huiHeOverInfo = jd["huiHeOverInfo"];

        //加载特效sprite
        MC.tempEffectRes.Add("jh", Resources.Load<PkEffect>("share/jh"));
        // Dictionary.Add throws if the key is already present, so these fixed effect keys must be
        // absent from MC.tempEffectRes when this runs; the skill effects below are added only when
        // missing.
        MC.tempEffectRes.Add("namalAttick", Resources.Load<PkEffect>("share/namalAttick"));
        MC.tempEffectRes.Add("guiJi", Resources.Load<PkEffect>("share/guiJi"));
        MC.tempEffectRes.Add("beiDong", Resources.Load<PkEffect>("share/beiDong"));
        MC.tempEffectRes.Add("qiTiao", Resources.Load<PkEffect>("share/qiTiao"));
        MC.tempEffectRes.Add("reXue", Resources.Load<PkEffect>("share/reXue"));
        MC.tempEffectRes.Add("lengJing", Resources.Load<PkEffect>("share/lengJing"));
        MC.tempEffectRes.Add("XuLiEffect", Resources.Load<PkEffect>("share/XuLiEffect"));
        JsonData effResArrs = jd["effResArrs"];

        for (int i = 0; i < effResArrs.Count; i++) {
            if (!MC.tempEffectRes.ContainsKey(effResArrs[i].ToString())) {
                MC.tempEffectRes.Add(effResArrs[i].ToString(), Resources.Load<PkEffect>("Skills/" + effResArrs[i].ToString()));
            }
        }

        // Prewarms each effect by instantiating a copy far off-screen at 1000,1000,1000 and
        // destroying it after one second. Resources.Load returns null for a missing path, and such
        // entries are logged and skipped.
        foreach (PkEffect gm in MC.tempEffectRes.Values) {
            //得门出现问题会报NullReferrence，应为前台没有找到effect
            if (gm == null) {
                Debug.LogWarning("skeffectError");
                continue;
            }
            PkEffect gm1 = (PkEffect)GameObject.Instantiate(gm);

            gm1.transform.transform.localPosition = new Vector3(1000, 1000, 1000);
            Destroy(gm1.gameObject, 1);
        }

        yield return 0;

        //预加载buff
        JsonData tempBuffRes = jd["buffResArrs"];
        // Buff prefabs are cached under their names only when missing, then prewarmed off-screen
        // the same way as effects.
        for (int i = 0; i < tempBuffRes.Count; i++) {
            if (!MC.tempBuffRes.ContainsKey(tempBuffRes[i].ToString())) {
                MC.tempBuffRes.Add(tempBuffRes[i].ToString(), Resources.Load<GameObject>("buff/" + tempBuffRes[i].ToString()));
            }
        }

        foreach (GameObject gm in MC.tempBuffRes.Values) {
            if (gm == null) {
                Debug.LogWarning("bufferror");
                continue;
            }
            GameObject gm1 = (GameObject)GameObject.Instantiate(gm);

            gm1.transform.transform.localPosition = new Vector3(1000, 1000, 1000);
            Destroy(gm1, 1);
        }

        yield return 0;


        setPkLoad(false);



        //战场渐显完了之后出现，等待0.8秒
        if (((IDictionary)jd).Contains("jianglin")) {

            // JsonData is read as IDictionary to test for the optional "jianglin" key. With it,
            // the opening skills start after 0.8 seconds and goJianglin restarts the loop itself;
            // without it, waitGoPkForT starts round 1 after the same delay.
            yield return new WaitForSeconds(0.8f);



            //进入将临逻辑
            jianglinData = jd["jianglin"];
            goJianglin();
        } else {
            // gjjc is zeroed so round 1 starts at its first entry.
            gjjc = 0;
            StartCoroutine(waitGoPkForT(0.8f));
        }
        // Both branches then wait 0.8 seconds before hiding the loader and marking the battle as
        // running; in the branch without jianglin, this wait and the first step run side by side.
        yield return new WaitForSeconds(0.8f);
        pkLoad.gameObject.SetActive(false);
        UM.pingBi.SetActive(false);
        isPking = true;
    }

    /// <summary>
    /// 初始怪物加到场景中。在这个方法中是给怪物添加血条
    /// </summary>
    public void addMonsToSence(JsonData guaiWuInfo) {
        //pkPostion对应是UI位置1-9

        string mid = guaiWuInfo["mid"].ToString();
        string wuqi;
        // wuQi is optional; a unit without it gets the weapon name "zhuang".
        if(JHJsonUtils.optionJson(guaiWuInfo, "wuQi")==null) {
            wuqi = "zhuang";
        } else {
            wuqi = guaiWuInfo["wuQi"].ToString();
        }
        string zz = guaiWuInfo["zhongzu"].ToString();
        // pkPostion is a 1-based slot from 1 to 9, so every slot array below is read at index - 1.
        int index = int.Parse(guaiWuInfo["pkPostion"].ToString());
        string player = guaiWuInfo["p"].ToString();


        Image img = null;
        Slider xtSlider = null;
        Slider mfSlider = null;
		Sequence seque;

        // Any side value other than "2" counts as the left side.
        if (player != "2") {
            MC.LeftsWuQi[index - 1] = wuqi;
            img = MC.lefts[index - 1];
            xtSlider = MC.leftXueTiaos[index - 1];
            mfSlider = MC.leftMoTiaos[index - 1];
            monsterLeftList[index] = guaiWuInfo;

			seque = MC.leftAdleList[index-1];
        } else {
            MC.RightsWuQi[index - 1] = wuqi;
            monsterRightList[index] = guaiWuInfo;

            img = MC.rights[index - 1];
            xtSlider = MC.rightXueTiaos[index - 1];
            mfSlider = MC.rightMoTiaos[index - 1];


			seque = MC.rightAdleList[index-1];
        }
		seque.Play();
        img.gameObject.SetActive(true);
        Sprite monModle = JhUtils.getMonseterModel(mid);
        // Records which model sits on this image so MoveControl can look it up by image.
        MC.lostModles[img] = mid;
        img.overrideSprite = monModle;
        // SetNativeSize, then a factor of 0.8: a 200 x 300 sprite ends at 160 x 240.
        img.SetNativeSize();
        RectTransform imgRect = img.rectTransform;
        imgRect.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.8f,
            img.rectTransform.sizeDelta.y * 0.8f);


        // Slot images are reused between battles, so buffs left on this slot are released and
        // cleared before the new unit takes it.
        BuffModel bm = img.GetComponent<BuffModel>();
        foreach (BuffData data in bm.buffs.Values) {
            data.deleteRes();
        }
        bm.buffs.Clear();
        // The shadow reuses the unit sprite, flipped vertically, 0.7 of the unit width and 23
        // high, in black at alpha 50/255.
        RectTransform shadow = (RectTransform)img.transform.FindChild("Shadow").GetComponent<RectTransform>();
        shadow.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid);
        shadow.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.7f, 23);
        shadow.localScale = new Vector3(1, -1, 1);
        shadow.GetComponent<Image>().color = new Color(0, 0, 0, 50.0f / 255);


        // isBY "1" applies the unit's colour variant; otherwise the material is reset to null so a
        // tint from an earlier unit on this slot does not carry over.
        if (guaiWuInfo["isBY"].ToString() == "1") {
            //异色
            JhDataInfo.setByColor(guaiWuInfo["byColor"].ToString(), img);
        } else {
            img.material = null;
        }

        xtSlider.gameObject.SetActive(true);
        mfSlider.gameObject.SetActive(true);
        shadow.gameObject.SetActive(true);

        // Health and mana bars start full: value and maxValue both take the unit's starting
        // figure.
        xtSlider.value = xtSlider.maxValue =
            int.Parse(guaiWuInfo["shengming"].ToString());

        xtSlider.transform.FindChild("jh").GetChild(0).GetComponent<Text>().text = guaiWuInfo["jh"].ToString();
        mfSlider.value = mfSlider.maxValue =
            int.Parse(guaiWuInfo["mofa"].ToString());
        PKNameIcon icon = ((RectTransform)mfSlider.transform.parent.FindChild("info")).GetComponent<PKNameIcon>();
        icon.icon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + JhDataInfo.getZhongzu(zz));
        icon.nameTxt.text = guaiWuInfo["name"].ToString();
    }

    /// <summary>
    /// Shows one unit's opening skills in order, one every 0.8 seconds.
    /// </summary>
    private IEnumerator goJianglin(JsonData skData, int pkPostion, bool isLeft) {
        for (int i = 0; i < skData.Count; i++) {

            MC.showJiangLin(pkPostion, skData[i], isLeft);
            //基础停留0.8秒
            yield return new WaitForSeconds(0.8f);


        }
    }



    /// <summary>
    /// Starts one coroutine per unit so they all run at once, then schedules the end from the
    /// longest list; lists of 2 and 3 skills end after 3 * 0.8 = 2.4 seconds.
    /// </summary>
    public void goJianglin() {
        int maxCount = 0;
        for (int i = 0; i < jianglinData.Count; i++) {
            //技能发起位置
            int skPostion = int.Parse(jianglinData[i]["pkPostion"].ToString());
            bool isLeft = true;
            if (jianglinData[i]["p"].ToString() == "2") {
                isLeft = false;
            }
            StartCoroutine(goJianglin(jianglinData[i]["sk"], skPostion, isLeft));
            if (maxCount < jianglinData[i]["sk"].Count) {
                maxCount = jianglinData[i]["sk"].Count;
            }
        }
        StartCoroutine(jianglinOverForTime(maxCount * 0.8f));
    }

    /// <summary>
    /// After the opening skills, starts round 1 from entry 0 through animOver.
    /// </summary>
    private IEnumerator jianglinOverForTime(float t) {
        yield return new WaitForSeconds(t);

        huihe = 1;
        gjjc = 0;
        animOver();
    }


    /// <summary>
    /// 用户挑战计数器
    /// </summary>
    /// <param name="bgjData">被攻击者数据</param>
    public void goPking(JsonData bgjData, bool isPlayer2, JsonData gjData, int gjP) {
        // Forwards one attack to MC.startAttack with its arguments reordered; the next step is
        // triggered through MC's animOver event.
        MC.startAttack(gjP, gjData, bgjData, isPlayer2);
    }


    /// <summary>
    /// 一个招式动画结束回调这个方法
    /// </summary>
    public void animOver() {
        // Each call plays at most one pkLogo entry and returns; the next call comes from MC's
        // animOver event, closeMosInfoGm or ieHuiHeOver. A pending skip ends the battle here.
        if (isTiaoGuo) {
            pkOver();
            return;
        }
        if (isGoPkAnim == false) {
            pkStop = true;
            return;
        }
        // Rounds run from 1 to pkLogo.Count, so the battle ends once huihe reaches Count + 1; with
        // 3 rounds, huihe 4 calls pkOver through a one-second Invoke.
        if (huihe >= pkLogo.Count + 1) {
            Invoke("pkOver", 1.0f);
            return;
        }

        if (huihe > needHuihe) {
            skipGm.SetActive(true);
        }

        // pkLogo is keyed by the round number as a string, and each value is that round's ordered
        // list of actions.
        if (gjjc < pkLogo[huihe + ""].Count) {
            JsonData skillInfo = pkLogo[huihe + ""][gjjc];
            string canAttact = skillInfo["canAttact"].ToString();
            // Entries whose canAttact is not "1" are skipped by recursing straight to the next
            // entry, with no animation.
            if (canAttact != "1") {
                gjjc++;
                animOver();
                return;
            }
            string action = skillInfo["action"].ToString();
            //这个值是不是有招唤物，不是为0，是则为id
            int isjh = JHJsonUtils.optionInt(skillInfo, "isjh");
            //是左还是右放人,显示坐标,是不是玩家2的
            bool isP2 = false;
            if (skillInfo["p"].ToString() == "2") {
                isP2 = true;
            }
            int gjP = int.Parse(skillInfo["gjP"].ToString());
            // gjjc advances before the animation starts, so the callback that follows reads the
            // next entry.
            gjjc++;

            // A summon uses changeGw when isjh holds an id and zhaohuanSkilss when it is 0;
            // attacks split the same way below.
            if (action == "zhaohuan") {
                if (isjh != 0) {
                    //召唤角色
                    StartCoroutine(MC.changeGw(gjP, isjh, null, isP2, skillInfo, true));
                } else {
                    StartCoroutine(MC.zhaohuanSkilss(gjP, isP2, skillInfo));
                }
            } else {
                JsonData bgjData = JHJsonUtils.optionJson(skillInfo, "bgjData");
                // An attack entry without bgjData cannot be played, so the battle ends at once.
                if (bgjData == null) {
                    pkOver();
                    return;
                }
                if (isjh != 0) {
                    StartCoroutine(MC.changeGw(gjP, isjh, bgjData, isP2, skillInfo));
                } else {
                    goPking(bgjData, isP2, skillInfo, gjP);                                     //招攻击主动技能
                }
            }
        } else {
            // With the round's entries spent, round-end processing takes over and later calls
            // animOver again.
            StartCoroutine(ieHuiHeOver());
        }
    }

    /// <summary>
    /// Shows skill names at one position, one every 0.8 seconds; ieHuiHeOver runs one of these per
    /// unit in parallel.
    /// </summary>
    private IEnumerator noSyinShowSkills(JsonData skills, Vector3 ver3) {
        for (int i = 0; i < skills.Count; i++) {
            Debug.Log(skills.ToJson());
            MC.showSkilName(skills[i]["skName"].ToString(), skills[i]["skId"].ToString(), ver3);
            //基础停留0.8秒
            yield return new WaitForSeconds(0.8f);
        }
    }

    /// <summary>
    /// 回合数结束显示结算信息，如果小于pkLogo数组式没显示
    /// </summary>
    private IEnumerator ieHuiHeOver() {
        // Round-end data is looked up with the same string key as pkLogo and may be missing.
        JsonData huiHeData = JHJsonUtils.optionJson(huiHeOverInfo, huihe + "");
        if (huihe < pkLogo.Count || huiHeData != null) {
            //显示回合技能
            //一下是显示回合技能的代码
            JsonData huiHeSkillInfo = huiHeData["huiHeSkillInfo"];
            // Waits 0.8 seconds per skill of the longest list so that every unit's round-end
            // skills finish first.
            int maxCt = 0;
            for (int i = 0; i < huiHeSkillInfo.Count; i++) {
                if (huiHeSkillInfo[i]["sk"].Count > maxCt) {
                    maxCt = huiHeSkillInfo[i]["sk"].Count;
                }
                if (huiHeSkillInfo[i]["p"].ToString() == "1") {
                    StartCoroutine(noSyinShowSkills(huiHeSkillInfo[i]["sk"], MC.lefts[int.Parse(huiHeSkillInfo[i]["pkPostion"].ToString()) - 1].transform.position));
                } else {
                    StartCoroutine(noSyinShowSkills(huiHeSkillInfo[i]["sk"], MC.rights[int.Parse(huiHeSkillInfo[i]["pkPostion"].ToString()) - 1].transform.position));
                }
            }
            yield return new WaitForSeconds(0.8f * maxCt);



            //移除BUFF
            JsonData needDeleteBf = huiHeOverInfo[huihe + ""]["needDeleteBf"];
            // Buffs named for removal get a count of 1 here and are not removed; removal from the
            // dictionaries happens only in the checkBuff sweep below.
            for (int i = 0; i < needDeleteBf.Count; i++) {
                if (needDeleteBf[i]["p"].ToString() == "1") {
                    MC.lefts[int.Parse(needDeleteBf[i]["pkPostion"].ToString()) - 1].GetComponent<BuffModel>().buffs[needDeleteBf[i]["bfName"].ToString()].bfCcount = 1;
                } else {
                    MC.rights[int.Parse(needDeleteBf[i]["pkPostion"].ToString()) - 1].GetComponent<BuffModel>().buffs[needDeleteBf[i]["bfName"].ToString()].bfCcount = 1;
                }
            }
            //d毒



            JsonData duArr = huiHeOverInfo[huihe + ""]["duArr"];
            // Each duArr item is a list of per-slot health and mana updates handled by zhongdu.
            for (int i = 0; i < duArr.Count; i++) {
                zhongdu(duArr[i]);
            }
        }


        //显示BUFF。 
        //如果这个方法在回合数结束之前设置执行那么这个回合开始时候的BUFF数值是显示的是上一个回合的
        //所以这个方法放在回合数结束之后进行

        //显示BUFF过程执行到这里是计算这个回合buff出发部分以及完成所以需要清除掉副作用为1的BUFF
        //需删除删除副作用为1的BUFF
        for (int i = 0; i < 9; i++) {
            // Candidates are collected first and removed afterwards, because removing from a
            // Dictionary while enumerating its Values throws InvalidOperationException.
            Dictionary<string, BuffData> te = MC.lefts[i].GetComponent<BuffModel>().buffs;
            List<string> leftNeedD = new List<string>();
            List<string> rightNeedD = new List<string>();
            foreach (BuffData bd in te.Values) {
                if (bd.checkBuff()) {
                    leftNeedD.Add(bd.buffName);
                }
            }
            for (int j = 0; j < leftNeedD.Count; j++) {
                te.Remove(leftNeedD[j]);
            }
            te = MC.rights[i].GetComponent<BuffModel>().buffs;
            foreach (BuffData bd in te.Values) {
                if (bd.checkBuff()) {
                    rightNeedD.Add(bd.buffName);
                }
            }
            for (int j = 0; j < rightNeedD.Count; j++) {
                te.Remove(rightNeedD[j]);
            }
        }

        // Advances the round and restarts at entry 0; the round label grows in from 3x scale over
        // one second, and animOver continues after that same second.
        huihe++;
        gjjc = 0;
        huiheTxt.text = "第 " + huihe + " 回合";
        huiheTxt.transform.DOScale(3, 1).From();
        yield return new WaitForSeconds(1);

        animOver();
    }

    /// <summary>
    /// Delays the first animOver call; loadResource uses it with 0.8 seconds when there are no
    /// opening skills.
    /// </summary>
    public IEnumerator waitGoPkForT(float waitT = 0.6f) {
        yield return new WaitForSeconds(waitT);
        animOver();
    }



    /// <summary>
    /// zhongdu显示
    /// </summary>
    public void zhongdu(JsonData huiHeOver) {
        // Each entry updates one slot: p 1 is the left side, anything else the right, and
        // pkPostion is 1-based. Mana is set directly, and health goes through showShanghai.
        if (huiHeOver != null && huiHeOver.Count > 0) {
            for (int i = 0; i < huiHeOver.Count; i++) {
                JsonData zd = huiHeOver[i];
                int index = int.Parse(zd["pkPostion"].ToString());
                int player = int.Parse(zd["p"].ToString());
                int shengming = int.Parse(zd["shengming"].ToString());
                int mofa = int.Parse(zd["mofa"].ToString());
                string sh = zd["sh"].ToString();
                int isZhaoHuan = JHJsonUtils.optionInt(zd, "isZhaoHuan");

                Image mon;
                Slider ss;
                Slider sm;

                bool isWoPlayer2 = false;
                if (player == 1) {
                    ss = MC.leftXueTiaos[index - 1];
                    sm = MC.leftMoTiaos[index - 1];
                    mon = MC.lefts[index - 1];
                } else {
                    isWoPlayer2 = true;
                    ss = MC.rightXueTiaos[index - 1];
                    sm = MC.rightMoTiaos[index - 1];
                    mon = MC.rights[index - 1];
                }


                sm.value = mofa;

                if (zd["act"].ToString().Equals("zhongdu")) {
                    // Poison entries pass different showShanghai flags and can kill, since health
                    // below 1 calls MC.setDeath. Entries are staggered by 0.2 seconds each, so the
                    // third starts 0.4 seconds in.
                    MC.showShanghai(isWoPlayer2, sh, mon.rectTransform, ss, shengming, false, true, 0.2f * i, false, false, 0f, true);
                    if (shengming < 1) {
                        MC.setDeath(ss, sm, mon, isZhaoHuan, 0.5f, index, isWoPlayer2);
                    }
                } else {
                    MC.showShanghai(isWoPlayer2, sh, mon.rectTransform, ss, shengming, false, false, 0.2f * i, false, false, 0f, false);
                }
            }
        }
    }

    /// <summary>
    /// Opens the stage guide dialog over pkView, passing the current currentMaoXianLv as a string.
    /// </summary>
    public void openGongLv() {
        MaoXianGongLv gongLv =
            Resources.Load<MaoXianGongLv>("dialog/maoXianGongLv");
        MaoXianGongLv gongGm =
            (MaoXianGongLv)GameObject.Instantiate(gongLv);

        gongGm.transform.SetParent(pkView.transform, false);
        gongGm.openGl(currentMaoXianLv.ToString());
    }
}
