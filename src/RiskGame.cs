/*
 * Shows the current mini game's title, icon, remaining count and top-ten scores, fetching them
 * from the server each time the panel is enabled. risk posts a play request; on state 1 it
 * consumes the item named in usWpId and opens, through managerBtn, the game whose id came with the
 * latest ranking data. tjScore posts a score and stores a callback that runs once the server
 * accepts it, after which the ranking and reward items are shown. Every successful reply goes
 * through updatePaiHang, which also sets the currentGameId that goGame reads.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class RiskGame : MonoBehaviour
{
    public Transform itemParent;
    /// <summary>
    /// Filled once in Awake from itemParent's Text children. updatePaiHang writes indices 0 to 9,
    /// so at least ten are needed.
    /// </summary>
    Text[] paiItems;
    public Text title;
    public Sprite[] gameIcons;
    public Image showIconImage;
    public OtherGameManager managerBtn;
    public Text leftTxt;


    /// <summary>
    /// Callback from the latest tjScore. It is cleared after it runs, so it fires at most once per
    /// call.
    /// </summary>
    OtherGameManager.needCloseFun fun;
    /// <summary>
    /// Stays "-1" until ranking data arrives. goGame does nothing for ids outside "1" to "7".
    /// </summary>
    string currentGameId = "-1";
    void Awake()
    {
        paiItems = itemParent.GetComponentsInChildren<Text>();
    }
    /// <summary>
    /// The ranking is refetched every time the panel is enabled.
    /// </summary>
    void OnEnable()
    {
        getYXInfo();
    }

    void getYXInfo()
    {
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(getYXInfo_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.getYXInfo, form);
        AppGlobal.UM.loding.showLoding();
    }

    void getYXInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                // Any state other than "1" shows the server message and leaves the ranking as it
                // was.
                if (jd["state"].ToString() != "1")
                {
                    AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                }
                else
                {
                    updatePaiHang(jd);
                }
            }
        }
    }

    void updatePaiHang(JsonData jd)
    {
        // Only the first entry of data1 is used, as the current game.
        currentGameId = jd["data1"][0]["id"].ToString();
        title.text = jd["data1"][0]["name"].ToString();
        // The title text is matched against icons 0 to 5; an unmatched title keeps the previous
        // icon.
        switch (title.text)
        {
            case "守护战争": showIconImage.overrideSprite = gameIcons[0]; break;
            case "穿越丛林": showIconImage.overrideSprite = gameIcons[1]; break;
            case "适者生存": showIconImage.overrideSprite = gameIcons[2]; break;
            case "兵器之争": showIconImage.overrideSprite = gameIcons[3]; break;
            case "贪吃蛇": showIconImage.overrideSprite = gameIcons[4]; break;
            case "进化消除": showIconImage.overrideSprite = gameIcons[5]; break;
        }
        leftTxt.text = "次数:" + jd["leftCount"].ToString() + "次";

        JsonData data2 = jd["data2"];
        // Writes all ten rows. For example, data2 with 3 entries gives rows 1 to 3 with nickname
        // and score in red, and rows 4 to 10 with just the rank and a dash.
        for (int i = 0; i < 10; i++)
        {
            if (i < data2.Count)
            {
                paiItems[i].text = "<size=30><color=#FFEB7FFF>" + (i + 1) + "." + data2[i]["nickName"] + "</color></size>  <color=red>" + data2[i]["maxScore"] + "</color>";
            }
            else
            {
                paiItems[i].text = "<size=30><color=#FFEB7FFF>" + (i + 1) + ".</color></size>  -";
            }
        }
    }

    public void risk()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(risk_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.riskGame, form);
    }

    /// <summary>
    /// The message is shown for every JSON reply. State 0 stops there; any other state refreshes
    /// the ranking, and only state 1 also consumes an item and starts the game.
    /// </summary>
    void risk_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                if (jd["state"].ToString() == "0")
                {

                }
                else
                {
                    updatePaiHang(jd);
                    if (jd["state"].ToString() == "1")
                    {
                        JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);
                        // goGame runs after updatePaiHang, so it uses the game id from this same
                        // reply.
                        goGame();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Loads the jiFenShop prefab from Resources on each call and parents it under Window/dialog,
    /// keeping local layout.
    /// </summary>
    public void openShop()
    {
        JiFenShop prefab = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop tempLieuDialog = Instantiate(prefab);
        tempLieuDialog.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        tempLieuDialog.initShop();
    }

    void goGame()
    {
        switch (currentGameId)
        {
            case "1": managerBtn.openShouHuGame1(); break;
            case "2": managerBtn.openShiZheShengCun1(); break;
            case "3": managerBtn.openFlyGame1(); break;
            case "4": managerBtn.openYingXiongWuDi1(); break;
            case "5": managerBtn.openSanXiao1(); break;
            case "6": managerBtn.openTanChiShe1(); break;
            case "7": managerBtn.openBom1(); break;
        }
    }
    /// <summary>
    /// f is stored before posting so the reply handler can invoke it. score and type are each
    /// encrypted with AppGlobal.MMKey.
    /// </summary>
    public void tjScore(string score, string type, OtherGameManager.needCloseFun f)
    {
        fun = f;
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("gameScore", JHCodeUtil.Encrypt(score, AppGlobal.MMKey));
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(hu_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.postYXScore, form);
    }

    /// <summary>
    /// On a network error nothing is shown and fun stays stored.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                if (jd["state"].ToString() == "1")
                {
                    // fun runs before the ranking update and the reward display, and is then
                    // cleared.
                    if (fun != null)
                    {
                        fun();
                        fun = null;
                    }
                    updatePaiHang(jd);
                    AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
                }
            }
        }
    }
    public void exit()
    {
        AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.FindChild("ScenceWinowMain/richang").transform);
        // Clears the richang tip and sets xyxResult to null in the red-point data of the
        // HttpGetMsg at Window/dialog/getMsg, so later reads of that key no longer see the old
        // value.
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["xyxResult"] = null;
        Object.Destroy(gameObject);
    }
}
