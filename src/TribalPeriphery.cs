/*
 * Polls the tribe boss status every five seconds while the panel is active and draws the boss, its
 * remaining health, the player's remaining tries, a tribe ranking and contribution totals. Polling
 * is a self-rescheduling Invoke loop gated by canGet, started in OnEnable and stopped in
 * OnDisable, on close and before a fight. Challenging the boss posts a request, fills the reward
 * panel and starts the fight, whose completion callback restarts polling.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class TribalPeriphery : MonoBehaviour
{
    public Transform itemParent;
    public Text shengMing;
    public Text coldText;
    public Image modelImg;
    public GameObject promp;
    public Text gongxianText;
    public Text ziYuanText;
    public RectTransform shadow;
    /// <summary>
    /// Gate for rescheduling; cleared by cancelGetInfo so a reply that arrives after cancelling
    /// does not start a new cycle.
    /// </summary>
    private bool canGet;
    /// <summary>
    /// Only the first request after Awake shows the loading overlay, so the five-second polls do
    /// not flash it.
    /// </summary>
    private bool first = true;
    private Text[] paiItems;
    void Awake()
    {
        // One label per ranking row, in hierarchy order; the number of labels sets how many ranks
        // are shown.
        paiItems = itemParent.GetComponentsInChildren<Text>();
        first = true;
        canGet = true;
        float tiems = UnityEngine.Random.Range(0.6f, 1.2f);
        // Endless yoyo squash of the boss image to 98% height, with a random period from 0.6 to
        // 1.2 seconds per instance.
        modelImg.transform.DOScale(new Vector3(1f, 0.98f, 1f), tiems).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }
    void OnEnable()
    {
        goGetInfo();
    }

    void OnDisable()
    {
        cancelGetInfo();
    }

    void getBossInfo()
    {
        if (first)
        {
            AppGlobal.UM.loding.showLoding();
            first = false;
        }
        HtppUtil htpp = new HtppUtil();
        WWWForm wwf = new WWWForm();
        htpp.resultHandler += new HtppUtil.ResultEvent(getBossInfo_result);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.getBuLuoBossInfo, wwf);
    }

    void getBossInfo_result(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (canGet)
        {
            // The next poll is scheduled before the error checks, so polling keeps going after
            // network errors or failed states.
            Invoke("getBossInfo", 5f);
        }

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
        // Only state "0" counts as failure here; any other state is drawn.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        updateUI(jd);
    }

    void updateUI(JsonData jd)
    {
        // The view is first reset to the no-boss state; the boss is shown only if the first entry
        // has leftHp above zero.
        promp.SetActive(true);
        modelImg.overrideSprite = AppGlobal.UM.defaultSkIcon;
        shadow.gameObject.SetActive(false);
        shengMing.text = "当前生命值:0";
        shengMing.gameObject.SetActive(false);
        JsonData bossData = jd["bossData"];
        if (bossData.Count > 0)
        {
            int leftHp = JHJsonUtils.optionInt(bossData[0], "leftHp");
            int mid = JHJsonUtils.optionInt(bossData[0], "mid");
            if (leftHp > 0)
            {
                promp.SetActive(false);
                modelImg.overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                modelImg.SetNativeSize();
                shadow.gameObject.SetActive(true);
                // The shadow is 80% of the sprite's native width and 35 high, e.g. width 200 gives
                // 160.
                shadow.sizeDelta = new Vector2(modelImg.rectTransform.sizeDelta.x * 0.8f, 35);
                shengMing.text = "当前生命值:" + leftHp;
                shengMing.gameObject.SetActive(true);
            }
        }
        JsonData userData = jd["userData"];
        int times = 0;
        if (userData.Count > 0)
        {
            times = JHJsonUtils.optionInt(userData[0], "pkCount");
        }
        // One try per period: pkCount 1 shows 0, and missing user data shows 1.
        coldText.text = "可挑战次数：" + (1 - times);
        JsonData paiData = jd["buluoData"];
        for (int a = 0; a < paiItems.Length; a++)
        {
            // Labels beyond the returned ranking keep their rank number followed by a dash, e.g.
            // with 5 labels and 3 tribes, rows 4 and 5 show "-".
            if (a < paiData.Count)
            {
                paiItems[a].text = "<color=#FFC52EFF>" + (a + 1) + ". </color>" + paiData[a]["blName"] + "<color=red><size=25> " + paiData[a]["sh"] + "</size></color>";
            }
            else
            {
                paiItems[a].text = "<color=#FFC52EFF>" + (a + 1) + ".</color>  -";
            }
        }
        gongxianText.text = "个人贡献:" + JHJsonUtils.optionInt(jd["zyAndGx"][0], "canGongXian");
        ziYuanText.text = "部落资源:" + JHJsonUtils.optionInt(jd["zyAndGx"][0], "ziyuan");
    }

    void goGetInfo()
    {
        canGet = true;
        getBossInfo();
    }

    void cancelGetInfo()
    {
        canGet = false;
        CancelInvoke("getBossInfo");
    }
    //挑战boss
    public void tzBoss()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wwf = new WWWForm();
        htpp.resultHandler += new HtppUtil.ResultEvent(huPk_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.pkBlBoss, wwf);
    }

    void huPk_resultHandler(WWW www, JsonData jd)
    {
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
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Polling stops during the fight and is started again by the callback passed to startPK.
        cancelGetInfo();
        AppGlobal.UM.PC.JL.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.msgTxt.gameObject.SetActive(true);
        AppGlobal.UM.PC.JL.expTxt.text = "资源+" + jd["ziyuan"].ToString();
        AppGlobal.UM.PC.JL.jinbiTxt.text = "贡献+" + jd["gongxiang"].ToString();
        AppGlobal.UM.PC.JL.msgTxt.text = jd["msg"].ToString();

        string monsterName = jd["BOSSName"].ToString();
        string[] names = new string[] { AppGlobal.UM.nickName.text, monsterName };

        AppGlobal.UM.PC.currentMaoXianLv = -1;
        AppGlobal.UM.PC.startPK(jd, names, () =>
        {
            goGetInfo();
        }, 2, 0);
    }

    public void close()
    {
        cancelGetInfo();
        // Clears the "blzzResult" entry in the red-point data before the panel is destroyed.
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["blzzResult"] = null;
        Destroy(gameObject);
    }
}
