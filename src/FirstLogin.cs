/*
 * Runs the first-time role setup screen. On enable it queues three guide dialogue lines. The
 * player then picks one of five starter creatures and submits a nickname. Start fills the five
 * large images and five choice buttons with sprites and starts a looping "breathing" scale tween
 * on the centred creature. selectMon swaps the centred creature with animations, records the
 * chosen slot index and slides in the matching race description, and isMoving blocks further picks
 * until the move ends. submitNickName validates the name and posts the encrypted slot index and
 * name; hu_resultHandler loads the returned monsters and opens the scene window.
 */
using UnityEngine;
using System;
using DG.Tweening;
using LitJson;
using UnityEngine.UI;

public class FirstLogin : MonoBehaviour
{
    public InputField nickNameTxt;
    public Image[] selectItemGms;
    private Image currentImg;
    private RectTransform comeMon;
    private RectTransform returnMon;
    public GameObject scenceWindow;
    public GameObject loginGm;
    public GameObject enSurePanel;
    private Transform infoPanel;

    /// <summary>
    /// Looping scale tween on whichever creature is centred; it is killed at the start of each swap
    /// and recreated on the incoming creature when its move completes.
    /// </summary>
    Tween huXiT;

    public GameObject comeEffect;
    /// <summary>
    /// True from the start of a swap until the incoming creature reaches ShowMonPlace; selectMon
    /// ignores calls while it is set.
    /// </summary>
    bool isMoving = false;
    public AudioClip[] moSounds;
    /// <summary>
    /// Slot index sent as selectId by submitNickName; it starts at 1 to match the creature centred
    /// by default.
    /// </summary>
    private int currentIndexMo = 1;
    public Image[] choiceBtList;

    /// <summary>
    /// Choice buttons being dimmed (old) and highlighted (new) in the current swap; newChoiceBt
    /// carries over as the next swap's old button.
    /// </summary>
    private RectTransform oldChoiceBt;
    private RectTransform newChoiceBt;

    //最终显示的位置
    public Vector3 ShowMonPlace;
    //上一个缩小的显示的位置
    public Vector3 oldMonPlace = new Vector3(94f, 60f, 0f);
    private int nowMon = 1;//当前显示的精灵Index


    //------简介相关
    public Text raceText;
    public Text desOfRaceText;
    public Image raceImg;
    public Sprite[] raceImgSprites;
    void OnEnable()
    {
        //仙境介绍对话
        System.Collections.Generic.List<TalkContentModel> tks = new System.Collections.Generic.List<TalkContentModel>();
        tks.Add(new TalkContentModel()
        {
            nickName = "指引者",
            content = "年轻的造物者，你好！我是你的引导者。精灵女王为防止新加入的‘造物者’被过早淘汰，派遣我来引导你。",
            headId = "2",
            isLeft = false
        });
        tks.Add(new TalkContentModel()
        {
            nickName = "指引者",
            content = "一旦进入达尔文进化岛，就会开始面临无尽的战斗，所以首先你需要选择一位初始的战斗伙伴。",
            headId = "2",
            isLeft = false
        });
        tks.Add(new TalkContentModel()
        {
            nickName = "指引者",
            content = "确定伙伴后我将带你通过通道，进入真正的达尔文进化岛世界。",
            headId = "2",
            isLeft = false
        });
        AppGlobal.UM.TK.startTk(tks, null);
    }
    void Awake()
    {
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_login);
        // Slot 1 is the initial selection; nowMon, currentIndexMo, updateDes(1) and newChoiceBt in
        // Start all assume the same slot.
        currentImg = selectItemGms[1];
        updateDes(1);
        // The "info" child of the confirm panel is the description panel that selectMon slides out
        // and back in.
        infoPanel = enSurePanel.transform.FindChild("info");
    }
    void Start()
    {
        // GameObject.Find returns null when nothing matches that absolute hierarchy path, and
        // reading .gameObject on null then throws.
        GameObject.Find("Window/login/background/bg/Image/flower/Particle System").gameObject.SetActive(false);
        // The order of these sprite ids defines which creature lives in each slot; selectMon and
        // the server receive the slot index 0–4, not these ids.
        selectItemGms[0].overrideSprite = JhUtils.getMonseterModel("1");
        selectItemGms[1].overrideSprite = JhUtils.getMonseterModel("10");
        selectItemGms[2].overrideSprite = JhUtils.getMonseterModel("8");
        selectItemGms[3].overrideSprite = JhUtils.getMonseterModel("14");
        selectItemGms[4].overrideSprite = JhUtils.getMonseterModel("50");
        //选择的头像
        choiceBtList[0].overrideSprite = JhUtils.getMonseterIcon("1");
        choiceBtList[1].overrideSprite = JhUtils.getMonseterIcon("10");
        choiceBtList[2].overrideSprite = JhUtils.getMonseterIcon("8");
        choiceBtList[3].overrideSprite = JhUtils.getMonseterIcon("14");
        choiceBtList[4].overrideSprite = JhUtils.getMonseterIcon("50");

        // Scales y toward 1.23 and back once per second forever (-1 loops, Yoyo), keeping the
        // current x scale.
        huXiT = currentImg.rectTransform.DOScale(new Vector3(currentImg.rectTransform.localScale.x, 1.23f, 1), 1).SetLoops(-1, LoopType.Yoyo);
        newChoiceBt = choiceBtList[1].rectTransform;
        //当前显示的位置
        ShowMonPlace = selectItemGms[1].rectTransform.position;
    }

    public void selectMon(int index)
    {
        // Reselecting the centred slot, or selecting during a swap, does nothing.
        if (index == nowMon || isMoving == true)
        {
            return;
        }
        isMoving = true;
        // Turning the effect off and on again restarts it even if it is still playing from the
        // previous swap.
        comeEffect.SetActive(false);
        comeEffect.SetActive(true);
        AudioSource audioS = this.gameObject.GetComponent<AudioSource>();
        audioS.Stop();
        audioS.clip = moSounds[index];
        audioS.Play();

        currentIndexMo = index;
        nowMon = index;
        oldChoiceBt = newChoiceBt;
        newChoiceBt = choiceBtList[index].GetComponent<RectTransform>();
        // Kill(false) stops the breathing loop where it is instead of snapping to its end value,
        // so the shrink below starts from the current scale.
        huXiT.Kill(false);
        // The previous button and its child "Image" fade to grey (130/255) and shrink to 0.8 over
        // 0.2 s; the new button returns to white and full size.
        oldChoiceBt.GetComponent<Image>().DOColor(new Color(130f / 255f, 130f / 255f, 130f / 255f, 1f), 0.2f);
        oldChoiceBt.FindChild("Image").GetComponent<Image>().DOColor(new Color(130f / 255f, 130f / 255f, 130f / 255f, 1f), 0.2f);
        oldChoiceBt.DOScale(new Vector3(0.8f, 0.8f, 0.8f), 0.2f);

        newChoiceBt.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);
        newChoiceBt.FindChild("Image").GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.2f);
        newChoiceBt.DOScale(new Vector3(1f, 1f, 1f), 0.2f);

        comeMon = selectItemGms[index].rectTransform;
        returnMon = currentImg.rectTransform;
        // The outgoing creature goes to oldMonPlace, and oldMonPlace then takes the incoming
        // creature's old local position, so each creature returns to the slot it came from. For
        // example, selecting slot 3 sends slot 1 to (94, 60) and stores slot 3's spot. Selecting
        // slot 2 next sends slot 3 back to that stored spot.
        returnMon.DOLocalMove(oldMonPlace, 0.4f);
        returnMon.GetComponent<Image>().DOColor(new Color(110f / 255f, 110f / 255f, 110f / 255f, 1f), 0.4f);
        // Outgoing x is multiplied by 0.25 and incoming x by 4, so a creature that is shrunk and
        // later recalled regains its x scale (0.25 × 4 = 1); y is set directly to 0.3 or 1.2.
        returnMon.DOScale(new Vector3(returnMon.localScale.x * 0.25f, 0.3f, 1), 0.4f);
        returnMon.FindChild("Text").gameObject.SetActive(false);
        oldMonPlace = comeMon.localPosition;
        // currentImg and isMoving change only when this 0.4 s move completes, so the swap cannot
        // be interrupted halfway.
        comeMon.DOMove(ShowMonPlace, 0.4f).OnComplete(() =>
        {
            currentImg = selectItemGms[index];
            isMoving = false;
            huXiT = comeMon.DOScale(new Vector3(comeMon.localScale.x, 1.23f, 1), 1).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        });
        comeMon.DOScale(new Vector3(comeMon.localScale.x * 4, 1.2f, 1), 0.4f);
        comeMon.GetComponent<Image>().DOColor(new Color(1f, 1f, 1f, 1f), 0.4f);
        comeMon.FindChild("Text").gameObject.SetActive(true);
        // The info panel slides to x −900 in 0.2 s, the text is swapped at that point, then it
        // slides back to −450 in 0.2 s, matching the 0.4 s creature move.
        Sequence seq = DOTween.Sequence();
        seq.Append(infoPanel.DOLocalMoveX(-900, 0.2f).SetEase(Ease.InSine)
         .OnComplete(() => 
         {
             updateDes(index);
         }));

        seq.Append(infoPanel.DOLocalMoveX(-450, 0.2f).SetEase(Ease.OutSine));
    }

    public void submitNickName()
    {
        // The trimmed text is written back to the field, so both the length check and the name
        // sent and later displayed exclude outer spaces.
        nickNameTxt.text = nickNameTxt.text.Trim();
        // After trimming, 2 to 6 characters pass.
        if (nickNameTxt.text.Length < 2 || nickNameTxt.text.Length > 6)
        {
            AppGlobal.UM.messageRect.showMessage("勇士，你的名字应该大于2个字符小于6位");
            return;
        }
        // checkZString returns null for an acceptable string and otherwise the message to show.
        string messa = JhUtils.checkZString(nickNameTxt.text);
        if (messa != null)
        {
            AppGlobal.UM.messageRect.showMessage(messa);
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        // Both values are encrypted with MMKey, which Login.sysnInit derives from the session
        // cookie, so this needs a completed login first.
        form.AddField("selectId", JHCodeUtil.Encrypt(currentIndexMo.ToString(), AppGlobal.MMKey));
        form.AddField("nickName", JHCodeUtil.Encrypt(nickNameTxt.text, AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.setNickName, form);
    }
    void hu_resultHandler(WWW www, JsonData jd)
    {
        // The loading overlay is closed before any branch, so it never stays open after a
        // response.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown whether or not the request succeeded.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // State "1" is success. The returned "mos" replaces the monster data, and the nickname
        // shown comes from the input field, not from the response.
        if (jd["state"].ToString() == "1")
        {
            JsonData mos = jd["mos"];
            JHDataTools.initAllMonsters(mos);
            AppGlobal.UM.nickName.text = nickNameTxt.text;
            AppGlobal.UM.HeadId = jd["headGid"].ToString();
            AppGlobal.UM.messageRect.showMessage("欢迎回来," + AppGlobal.UM.nickName.text);
            AppGlobal.UM.setActiveForAnim(scenceWindow, true, 0f, true);
            JhSDKUtils.doSetData("createrole");
            // The login object is destroyed 2 seconds later rather than at once.
            Destroy(loginGm, 2f);
        }
    }

    void updateDes(int index)
    {
        // index must be within raceImgSprites; 0–3 have their own cases and 4 (or any other value)
        // falls to default.
        raceImg.overrideSprite = raceImgSprites[index];
        switch (index)
        {
            case 0:
                raceText.text = "兽族";
                desOfRaceText.text = "兽族战士技能偏重物理能力,有前排的肉也有攻击较高的物理输出,适合新人。\n\n<color=#22D700FF>特点：<color=yellow>额外暴击+3%;\n</color>简单，暴力，脑力需求值较低</color>";
                break;
            case 1:
                raceText.text = "亡灵";
                desOfRaceText.text = "亡灵偏会使用毒,切后排,魔法攻击,擅长各种减益BUFF，制造混乱，反间计等！强大的【不死尸魂】使得他们不会轻易的死亡。\n\n<color=#22D700FF>特点：<color=yellow>额外魔法值+15;</color>\n技能套路多，搭配需求高，脑子需求值极高</color>";
                break;
            case 2:
                raceText.text = "巨岩";
                desOfRaceText.text = "巨岩偏重物理防守，属于肉盾类型,输出一般,前排的佼佼者，但是特别该种族大多的生物都惧怕魔法攻击。\n\n<color=#22D700FF>特点：<color=yellow>额外生命值10%;</color>\n简单，坚硬，脑力需求值较低</color>";
                break;
            case 3:
                raceText.text = "娜迦";
                desOfRaceText.text = "娜迦种族偏重魔法输出,大部分魔法输出,面对高护甲的敌人物理输出打不动的时候，娜迦种族的魔法技能就是他们的克星。\n\n<color=#22D700FF>特点：<color=yellow>额外特攻+5%;</color>\n极高的魔法伤害能力，但这往往需要冒险者们更强健的大脑去搭配她们！</color>";
                break;
            default:
                raceText.text = "精灵";
                desOfRaceText.text = "精灵偏重辅助，大部分技能是辅助技能，加血,加攻击各种增益buff让他们非常强大的后排辅助。\n\n<color=#22D700FF>特点：<color=yellow>额外触发率+5%;</color>\n好的辅助在脑力值到120的玩家手里就是一个纵横天下，搭配需求高。智力过低的玩家请勿选择</color>";
                break;
        }
        
    }

}
