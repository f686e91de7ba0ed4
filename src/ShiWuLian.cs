/*
 * Drives a level-challenge panel. On enable it switches the background music and fills the preview
 * labels and a progress slider from the text of UM.level and a reputation value; on disable it
 * restores the default music and hides the result line. tiaoZhan checks a few maoxianLevel gates,
 * then posts a request whose reply handler updates the level and slot fields, starts a fight
 * through PC.startPK with pkOver passed as a callback, and fires guide steps. isSl carries the win
 * flag from that handler to pkOver, which refreshes the labels and, after a win, opens a
 * congratulation dialog and a guide step chosen by the new level.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class ShiWuLian : MonoBehaviour
{

    public UIUtilManager UM;
    public Text currentShiwuLeve;

    public Text shiwulianTxt;

    public Slider MWNSlider;

    public GameObject FameTipsPanel;
    /// <summary>
    /// SetFameTieps wires indexes 0, 1 and 2, so the array needs at least three buttons; each of
    /// them also hides FameTipsPanel.
    /// </summary>
    public Button[] getFameList;

    public PKControl PC;

    public Text PkReslutTxt;

    /// <summary>
    /// Cleared and then set from the reply's shengli field in goPK_resultHandler; pkOver reads it
    /// to decide whether to show the dialog and guide steps.
    /// </summary>
    public bool isSl = false;

    public Talk TK;

    public GameObject buZhenGm;
    public InitScenceWindowMain ISWM;

    /// <summary>
    /// Listeners are added here rather than in OnEnable so that reopening the panel does not stack
    /// duplicate click handlers.
    /// </summary>
    void Start()
    {
        SetFameTieps();
    }
    void OnEnable()
    {

        UM.playBackMusic(UM.audioManager.bg_shiWuLian);
        initShiSwuLianTxt();
    }
    void OnDisable()
    {

        UM.playBackMusic(UM.audioManager.bg_Default);
        PkReslutTxt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the next-tier preview from the integer in UM.level.text. For level 3: creature cap
    /// 3*2+2 = 8, slot count "3", talent cap (3+1)*2 = 8, proficiency cap (3+1)/2+1 = 3 with
    /// integer division, so levels 3 and 4 both give 3.
    /// </summary>
    void initShiSwuLianTxt()
    {
        int cLvInt = int.Parse(UM.level.text);
        string msZongling = "1";
        // Levels 1, 3, 10 and 19 map to fixed slot counts "2" to "5"; every other level shows the
        // current UM.maxShangZhen unchanged.
        if (cLvInt == 1)
        {
            msZongling = "2";
        }
        else if (cLvInt == 3)
        {
            msZongling = "3";
        }
        else if (cLvInt == 10)
        {
            msZongling = "4";
        }
        else if (cLvInt == 19)
        {
            msZongling = "5";
        }else{
            msZongling = UM.maxShangZhen;
        }

        currentShiwuLeve.text = "当前食物链:<color=yellow>" + UM.level.text + "</color>段\n下一段生物等级上限:" + (cLvInt * 2 + 2) + "\n下一段最大上阵数:" + msZongling
            + "\n下一级天赋等级上限:" + ((cLvInt + 1) * 2) + "\n下一级熟练度上限:" + (((cLvInt + 1) / 2) + 1);
        shiwulianTxt.text = UM.level.text;
        int userMWNumber = int.Parse(AppGlobal.UM.mingWang);
        // The required reputation is looked up by the current level, while the owned amount comes
        // from AppGlobal.UM.mingWang rather than the UM field.
        float needLevelMW = UserInfoJH.mingWangNeed[int.Parse(UM.level.text)];

        //设置当前拥有的名望 占所需名望的进度
        MWNSlider.value = (float)userMWNumber / (float)needLevelMW;

        //名望满足
        if (userMWNumber >= needLevelMW)
        {
            // Owned and required reputation are shown as a fraction, e.g. 300/600 puts the slider
            // at 0.5; meeting or exceeding the requirement switches to the "allowed" wording.
            MWNSlider.transform.FindChild("MingWangText").GetComponent<Text>().text = "名望满足 允许挑战" + "\n" + userMWNumber + "/" + needLevelMW;
        }
        else
        {
            MWNSlider.transform.FindChild("MingWangText").GetComponent<Text>().text = "名望不足 无法挑战"+ "\n" +userMWNumber+"/"+needLevelMW;
        }
    }

    private void MaoXianWarning(int lv)
    {
        AppGlobal.UM.messageRect.showMessage("请先通过冒险关卡" + lv);
    }

    void SetFameTieps()
    {
        getFameList[0].onClick.AddListener(() =>
        {
            AppGlobal.UM.closeGmScritp.closeGM(gameObject);
            FameTipsPanel.SetActive(false);
            AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window").transform.FindChild("maps").gameObject);
        });
        getFameList[1].onClick.AddListener(() =>
        {

            AppGlobal.UM.closeGmScritp.closeGM(gameObject);
            FameTipsPanel.SetActive(false);
            AppGlobal.UM.showGmScritp.showGM(GameObject.Find("Window/dialog").transform.FindChild("huoyue").gameObject);

        });
        // Loads the JiFenShop prefab from Resources, parents it under Window/dialog with
        // worldPositionStays false so it keeps its prefab layout, and only then calls initShop.
        getFameList[2].onClick.AddListener(() =>
        {
            FameTipsPanel.SetActive(false);
            JiFenShop jifenShopObj = Resources.Load<JiFenShop>("dialog/jiFenShop");
            JiFenShop jifenShop = GameObject.Instantiate(jifenShopObj);
            jifenShop.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            jifenShop.initShop();

        });
    }

    /// <summary>
    /// Gates apply only to levels "1", "2", "5" and "6": each needs maoxianLevel one above the
    /// stage named in the warning, e.g. level "1" needs 3 and names stage 2. Other levels go
    /// straight to the request, whose form is empty.
    /// </summary>
    public void tiaoZhan()
    {
        switch (UM.level.text)
        {
            case "1":
                if (AppGlobal.UM.maoxianLevel < 3)
                {
                    MaoXianWarning(2);
                    return;
                }
                break;
            case "2":
                if (AppGlobal.UM.maoxianLevel < 5)
                {
                    MaoXianWarning(4);
                    return;
                }
                break;
            case "5":
                if (AppGlobal.UM.maoxianLevel < 8)
                {
                    MaoXianWarning(7);
                    return;
                }
                break;
            case "6":
                if (AppGlobal.UM.maoxianLevel < 9)
                {
                    MaoXianWarning(8);
                    return;
                }
                break;
        }
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        //发送http请求
        WWWForm form = new WWWForm();

        ht.resultHandler += new HtppUtil.ResultEvent(goPK_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.shiWuLianPk, form);
    }

    /// <summary>
    /// Closes the loading overlay first so every exit path hides it. State "3" shows the message
    /// and opens FameTipsPanel; any other state except "1" opens exchange dialog "1004" and shows
    /// the message.
    /// </summary>
    void goPK_resultHandler(WWW www, JsonData jd)
    {


        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "3")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            FameTipsPanel.SetActive(true);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.diamondExchangeUICtrl.openDialog("1004", null, null);

            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        UM.TiLi = jd["tili"].ToString();

        // Built before the level may change below, so the opponent label shows the level that was
        // fought, e.g. Lv2 even after a win raises it to 3.
        string[] monName = new string[] { UM.nickName.text, "食物链Lv" + UM.level.text };
        isSl = false;
        if (jd["shengli"].ToString() == "1")
        {
            isSl = true;
            UM.level.text = jd["shiwuLevel"].ToString();
            PkReslutTxt.gameObject.SetActive(true);
            PkReslutTxt.text = "生物等级上限+2   ";
            // A value of "0" leaves UM.maxShangZhen as it was; anything else replaces it and is
            // appended to the result line.
            if (jd["addPkCount"].ToString() != "0")
            {
                UM.maxShangZhen = jd["addPkCount"].ToString();
                PkReslutTxt.text += "生物出战数+1,可以上阵<color=yellow>" + UM.maxShangZhen + "</color>只生物拉";
            }
            JhSDKUtils.doSetData("levelup");

        }
        else
        {
            PkReslutTxt.gameObject.SetActive(false);
        }
        PC.currentMaoXianLv = -1;

        PC.startPK(jd, monName, pkOver, -1, 0);


        // These checks use the level after any win update and run right after startPK is called,
        // so a win from 2 to 3 triggers TalkInShiWuLian2Begin, and so does a loss while already at
        // 3.
        if (int.Parse(UM.level.text) == 3)
        {
            AppGlobal.UM.newPlayerGuide.TalkInShiWuLian2Begin();
        }
        //食物链3
        if (int.Parse(UM.level.text) == 4)
        {
            AppGlobal.UM.newPlayerGuide.TalkInShiWuLian3Begin();
        }

        //食物链4
        if (int.Parse(UM.level.text) == 5)
        {
            AppGlobal.UM.newPlayerGuide.TalkInShiWuLian4Begin();
        }
        if (int.Parse(UM.level.text) == 6)
        {
            AppGlobal.UM.newPlayerGuide.InShiWuLian5Begin();
        }
    }

    /// <summary>
    /// Refreshes the labels first so they reflect a level raised by the reply. On a win the dialog
    /// repeats PkReslutTxt, and at most one guide step runs, picked by the new level; levels such
    /// as 9, 11, 13 or 17 have none.
    /// </summary>
    public void pkOver()
    {
        initShiSwuLianTxt();

        if (isSl)
        {
            AppGlobal.UM.dialogisOK.openDialog("恭喜你，成功达到食物链:" + UM.level.text +" ,"+ PkReslutTxt.text, "确定", "取消", null, null);

            if (UM.level.text == "2")
            {
                AppGlobal.UM.newPlayerGuide.firstOverShiWuLian();
            }
            if (UM.level.text == "3")
            {
                AppGlobal.UM.newPlayerGuide.Over2ToShiWuLian3();
            }
            if (UM.level.text == "4")
            {
                AppGlobal.UM.newPlayerGuide.Over3ToShiWuLian4();
            }

            if (UM.level.text == "5")
            {
                AppGlobal.UM.newPlayerGuide.OverShiWuLian4();
            }

            if (UM.level.text == "6")
            {
                AppGlobal.UM.newPlayerGuide.OverShiWuLian5();
            }

            if (UM.level.text == "7")
            {
                AppGlobal.UM.newPlayerGuide.huSongCaiBao();
            }

            if (UM.level.text == "8")
            {
                AppGlobal.UM.newPlayerGuide.ReadyToBuLuo();
            }

            if (UM.level.text == "10")
            {
                AppGlobal.UM.newPlayerGuide.DaTi();
            }

            if (UM.level.text == "12")
            {
                AppGlobal.UM.newPlayerGuide.tongLing();
            }

            if (UM.level.text == "14")
            {
                AppGlobal.UM.newPlayerGuide.lingdiZhiZheng();
            }
            if (UM.level.text == "15")
            {
                AppGlobal.UM.newPlayerGuide.ChallengeGoodFreind();
            }
            if (UM.level.text == "16")
            {
                AppGlobal.UM.newPlayerGuide.paiWei();
            }

            if (UM.level.text == "18")
            {
                AppGlobal.UM.newPlayerGuide.qianCengTa();
            }
            if (UM.level.text == "20")
            {
                AppGlobal.UM.newPlayerGuide.ranShaoJunTuan();
            }
            if (UM.level.text == "21")
            {
                AppGlobal.UM.newPlayerGuide.zhanDouDaoDi();
            }
            if (UM.level.text == "22")
            {
                AppGlobal.UM.newPlayerGuide.DanTiaoZhiWang();
            }
            if (UM.level.text == "25")
            {
                AppGlobal.UM.newPlayerGuide.ShangGuMoShou();
            }
        }
    }
    //进入食物链学习
    public void shiwulianStudy()
    {
        // Posts an empty form; the reply starts a fight with no callback, so pkOver does not run
        // and isSl is left unchanged.
        UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        //发送http请求
        WWWForm form = new WWWForm();

        ht.resultHandler += new HtppUtil.ResultEvent(shiwulianStudy_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.shiwulianStudy, form);
    }

    void shiwulianStudy_resultHandler(WWW www, JsonData jd)
    {


        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }


        // The opponent name comes from the reply's bNickName, and PC.currentMaoXianLv is set to 0
        // here where the challenge fight uses -1.
        string[] monName = new string[] { jd["bNickName"].ToString(), "食物链Lv" + UM.level.text };

        PC.currentMaoXianLv = 0;
        PC.startPK(jd, monName, null, -1, 0);



    }

}
