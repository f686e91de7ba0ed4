/*
 * Runs an activity panel. After a short delay it requests the activity list and builds one left
 * button for each open activity, then opens one activity by default. Each button goes through
 * doClick to getRightInfoMessageByAcName. That method hides every child of rightMask, clears the
 * matching list, posts a request for that activity and shows one right panel; the result handler
 * then fills the panel with reward rows. A row's claim button posts a further request with an
 * encrypted id and, on success, greys the button and shows the rewards. The wish handlers share
 * several fields with the showTime coroutine, and the timed-capture handler feeds updateTime once
 * per second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using LitJson;
using DG.Tweening;

/// <summary>
/// Lives on the panel root. ExitPanel and several buttons destroy this whole GameObject, which also
/// stops the coroutines and InvokeRepeating timers started on this component.
/// </summary>
public class HuoDongCtrl : MonoBehaviour
{
    //公共组件----------------------------

    public Button panelColseButton;
    /// <summary>
    /// deleLeftPanels destroys every child here before the list is rebuilt, so this parent should
    /// hold only generated activity buttons.
    /// </summary>
    public Transform leftParent;                //左边活动
    /// <summary>
    /// HideRightPanels deactivates every direct child of this object, so each right panel has to
    /// sit under it. getWishResult also reparents rightWishUI here.
    /// </summary>
    public Transform rightMask;                 //右边显示mask物体

    public Transform rightLunchUI;              //右边午餐
    public Transform rightChargeUI;             //右边充值
    public Transform rightExchangeUI;           //右边兑换
    public Transform rightWishUI;               //愿望
    public Transform aggUI;                     //扶化蛋
    public Transform danBiUI;                   //单笔充值
    public Transform LJXHUI;                    //累计消耗
    public Transform SWLUI;                     //食物链
    public Transform MXUI;                      //冒险
    public Transform XSBZUI;                    //限时捕捉
    /// <summary>
    /// Its "GameObject/content" children are cleared both in the type "13" branch and again inside
    /// refreshBZUI.
    /// </summary>
    public Transform duiHuanPanel;              //兑换材料
    private AssetManager aManager;

    /// <summary>
    /// updateContent looks up the children "Text" and "Image" by name and reads a Button on the
    /// root, so this prefab must provide all three.
    /// </summary>
    public GameObject hd_leftButton;
    /// <summary>
    /// TotalChargeRightInfoResult expects children "Image" through "Image (4)", each with a Button
    /// (the first four also with a "num" Text), plus "czbg/Text" and "Button".
    /// </summary>
    public GameObject hd_rightChargeItem;
    public GameObject hd_DanBiCZItem;
    public GameObject hd_LJXHItem;
    public GameObject hd_SWLItem;
    public GameObject hd_MXItem;
    public GameObject hd_DuiHuanItem;

    /// <summary>
    /// Chooses the panel opened after the list loads. 0 opens the first open activity. Any other
    /// value is passed to doClick as a type string, so 6 opens the single-recharge panel.
    /// </summary>
    public int huoDongNum;
    /// <summary>
    /// Its CZJM object is switched on when a player is sent to recharge, just before this panel
    /// destroys itself. Its goldSp sprite marks exchange slots priced in gold.
    /// </summary>
    public ShowFuli showFuli;

    //圣诞许愿活动----------------------------
    private Image wishImage1;
    private Image wishImage2;

    /// <summary>
    /// Type ids of the open activities, in the order their buttons were created. Only index 0 is
    /// read, and only for the default selection.
    /// </summary>
    private List<string> huoDongIds = new List<string>();
    /// <summary>
    /// True when the wish button should make a free wish. False when a wish is running and the
    /// button offers a paid refresh.
    /// </summary>
    private bool isLingQu;
    /// <summary>
    /// These wish texts and the two wish images are assigned in getWishResult. DoWish,
    /// getWishPrizeResult and showTime write to them, so they rely on getWishResult having run
    /// first.
    /// </summary>
    private Text WishButtonText;
    private Text leftTimeText;
    private Text diamondNumText;

    /// <summary>
    /// Remaining wish wait in minutes. showTime decrements it once every 60 seconds.
    /// </summary>
    private int minute;
    /// <summary>
    /// Static, so its value outlives this panel. The first-visit guide talk plays at most once
    /// while the app runs, and only when maoxianLevel is 23.
    /// </summary>
    private static bool firstFuLi=true;

   
    /// <summary>
    /// Caches AssetManager.instance; initPanel builds content only when this reference is non-null.
    /// </summary>
    void Start()
    {
        aManager = AssetManager.instance;
        StartCoroutine(getActivity());
    }

    /// <summary>
    /// 显示内容
    /// </summary>
    /// <param name="jd"></param>
    private void show(JsonData jd) { StartCoroutine(initPanel(jd)); }

    /// <summary>
    /// Waits 0.5 seconds, shows the loading overlay and posts an empty form. The reply goes to
    /// activityMsg_resultHandler, which closes the overlay.
    /// </summary>
    private IEnumerator getActivity()
    {//获取活动列表
        yield return new WaitForSeconds(0.5f);
        HtppUtil activityMsg = new HtppUtil();
        activityMsg.resultHandler += new HtppUtil.ResultEvent(activityMsg_resultHandler);
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getActivity, wf);
    }
    /// <summary>
    /// Sets the reply pattern that the other handlers repeat: close the overlay before any early
    /// return, show a network message on a transport error, only log on a null body, treat state
    /// "1" as success, and otherwise show the server's msg.
    /// </summary>
    void activityMsg_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            show(jd);
        }
        else {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }

    /// <summary>
    /// The zero-second wait makes the build resume on a later frame instead of inside the callback.
    /// </summary>
    private IEnumerator initPanel(JsonData jd)
    {
        yield return new WaitForSeconds(0.0f);
        if (aManager != null)
        {
            updateContent(jd);
        }
    }
    /// <summary>
    /// Destroying the root also ends this component's coroutines and repeated invokes.
    /// </summary>
    public void ExitPanel() { Destroy(this.gameObject); }

    //要显示的内容json
    private void updateContent(JsonData jd)
    {
        // Clears old buttons so a second reply does not stack duplicates. Destroy takes effect at
        // the end of the frame.
        deleLeftPanels();
        JsonData jsonData = jd["data"];
        // Reads the new-reward tip list from an HttpGetMsg component at a fixed scene path. That
        // object must exist at this path when the list loads.
        JsonData newTipsData = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().HDRewardTipsData;
        for (int i = 0; i < jsonData.Count; i++)
        {
            JsonData data = jsonData[i];
            string huoDong = data["huodong"].ToString();
            string isOpen = data["isOpen"].ToString();
            string id = data["type"].ToString();
            // Only activities with isOpen "1" get a button. Closed ones are skipped and never
            // enter huoDongIds.
            if (isOpen.Equals("1"))
            {
                GameObject leftButton = Instantiate(hd_leftButton) as GameObject;
                leftButton.transform.SetParent(leftParent, false);
                Text text = leftButton.transform.FindChild("Text").GetComponent<Text>(); //活动名
                text.text = huoDong;
                Image icon = leftButton.transform.FindChild("Image").GetComponent<Image>(); //活动名图
                // The icon sprite is loaded from Resources by type, e.g. type "6" loads "Fuli/6".
                icon.overrideSprite = Resources.Load<Sprite>("Fuli/" + id);
                Button btn = leftButton.GetComponent<Button>(); 

                // tempName and id are declared inside the loop body, so each click lambda captures
                // its own activity rather than the last one.
                string tempName = huoDong;
                huoDongIds.Add(id);
                // Each button sends its own type id to doClick, which picks the right panel from
                // that string.
                btn.onClick.AddListener(() =>
                {
                    doClick(id);
                    print("ItName=" + tempName);
                });

                //添加活动的 新 铵 纽

                for (int x = 0; x < newTipsData.Count; x++)
                {
                    // When a tip entry's key equals this type, a "new" marker is drawn on the
                    // button at a fixed offset and 0.9 scale, and an extra listener removes it on
                    // click. Two matching entries add two markers and two listeners.
                    if (JHJsonUtils.optionString(newTipsData[x], "key") == id)
                    {
                        AppGlobal.UM.ShowTipsHas(leftButton.transform, 
                            new Vector3(114f, -24f, 0f), new Vector3(0.9f, 0.9f, 1));

                        //特别解决
                        btn.onClick.AddListener(() =>
                        {
                            AppGlobal.UM.DestoryTipsHas(btn.transform);
                        });
                    }
                }
            }
        }

        // Plays the first-visit guide talk only at adventure level 23, and only if the static flag
        // has not been cleared.
        if (AppGlobal.UM.maoxianLevel == 23 && firstFuLi == true)
        {
            AppGlobal.UM.newPlayerGuide.TalkInFistFuLi();
            firstFuLi = false;
        }

        // With huoDongNum 0 the first created button's type opens. Otherwise the number itself is
        // used as the type, e.g. 3 opens cumulative recharge.
        if (huoDongNum == 0)
        {
            doClick(huoDongIds[huoDongNum]);
        }
        else {
            doClick(huoDongNum.ToString());
        }
        
    }


    /// <summary>
    /// Public entry point for the buttons above. getWishPrizeResult also calls it with "2" to
    /// reload the wish panel.
    /// </summary>
    public void doClick(string hdId)
    {//根据点击不同的活动获取相应的数据
        getRightInfoMessageByAcName(hdId);
    }

    /// <summary>
    /// Shows the loading overlay before the switch and hides every right panel, so only the chosen
    /// panel ends up visible. Branches 5, 11 and 12 send no request and close the overlay
    /// themselves. The other branches rely on their result handler to close it.
    /// </summary>
    private void getRightInfoMessageByAcName(string hdId)
    {
        WWWForm wf =new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HtppUtil activityMsg = new HtppUtil();
        HideRightPanels();
        // Types from the server choose the panel: 1 lunch, 2 wish, 3 cumulative recharge, 4
        // exchange, 5 egg, 6 single recharge, 7 cumulative spend, 8 food chain, 9 adventure, 10
        // timed capture, 11 daily sign-in, 12 seven-day sign-in, 13 equipment exchange.
        switch (hdId)
        {
            case "3":   ///累计充值
                // Old rows are destroyed before posting, so the reply's rows do not stack on the
                // previous load. The panel is shown at once and filled when the reply arrives.
                Transform content = rightChargeUI.FindChild("scrollRect/content");
                foreach (Transform child in content)
                {
                    Destroy(child.gameObject);
                }
                activityMsg.resultHandler += new HtppUtil.ResultEvent(TotalChargeRightInfoResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getLJCZActivity,wf);
                rightChargeUI.gameObject.SetActive(true);
                break;
            case "4":  //兑换
                activityMsg.resultHandler += new HtppUtil.ResultEvent(ExchangInTimeRightInfoResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getExchangeActivity, wf);
                rightExchangeUI.gameObject.SetActive(true);
                break;
            //免费午餐
            case "1":
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getFreeLunchResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getLunchInfoUrl, wf);
                rightLunchUI.gameObject.SetActive(true);
                break;
            case "2":
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getWishResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getWishInfoUrl, wf);
                rightWishUI.gameObject.SetActive(true);
                break;
            case "5":
                //duang化蛋
                aggUI.gameObject.SetActive(true);
                AppGlobal.UM.loding.closeLoding();
                break;
            case "6":
                Transform content5 = danBiUI.FindChild("GameObject/content");//单笔充值
                foreach (Transform child in content5)
                {
                    Destroy(child.gameObject);
                }
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getDanBiResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZ, wf);
                danBiUI.gameObject.SetActive(true);
                break;
            case "7":
                Transform content6 = LJXHUI.FindChild("GameObject/content");//累计消耗
                foreach (Transform child in content6)
                {
                    Destroy(child.gameObject);
                }
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getLJXHResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzs, wf);
                LJXHUI.gameObject.SetActive(true);
                break;
            case "8":
                Transform content7 = SWLUI.FindChild("GameObject/content");//食物链
                foreach (Transform child in content7)
                {
                    Destroy(child.gameObject);
                }
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getSWLResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getSWL, wf);
                SWLUI.gameObject.SetActive(true);
                break;
            case "9":
                Transform content8 = MXUI.FindChild("GameObject/content");//冒险
                foreach (Transform child in content8)
                {
                    Destroy(child.gameObject);
                }
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getMXResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getMx, wf);
                MXUI.gameObject.SetActive(true);
                break;
            case "10":
                //限时捕捉
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getXSBZResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getXSBZ, wf);
                XSBZUI.gameObject.SetActive(true);
                break;
            case "11":
                //每日签到

                AppGlobal.UM.loding.closeLoding();
                // Instantiates the sign-in dialog from Resources and parents it under
                // Window/dialog, keeping its local layout. This panel stays open behind it.
                SignSystem signS = Instantiate<SignSystem>(Resources.Load<SignSystem>("dialog/SignSystem"));
                signS.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                signS.openSign(false);
                break;
            case "12":
                //开服七天签到

                AppGlobal.UM.loding.closeLoding();
                KaiFuSignSys signSK = Instantiate<KaiFuSignSys>(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
                signSK.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                signSK.openSign(false);
                break;
            case "13":

                // Cleared here as well as in refreshBZUI, so the panel looks empty while the
                // request is pending.
                Transform content9 = duiHuanPanel.FindChild("GameObject/content");//兑换装备
                foreach (Transform child in content9)
                {
                    Destroy(child.gameObject);
                }
                activityMsg.resultHandler += new HtppUtil.ResultEvent(getDuiHuanResult);
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getBzdhInfo, wf);
                duiHuanPanel.gameObject.SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 蛋 点击
    /// </summary>
    public void fuHuaEggClick() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        htpp.resultHandler += new HtppUtil.ResultEvent(agg_result);
        WWWForm wf = new WWWForm();
        htpp.post(AppGlobal.SERVER_IP + ServerAction.fuHuaAgg, wf);
    }

    void agg_result(WWW www, JsonData jd)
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

        // The server message is shown for any parsed reply, success or not. Only state "1" goes on
        // to add the returned newMos monsters through JHDataTools.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        JHDataTools.addUsMonster(jd["newMos"]);

    }

//累计充值result
    private void TotalChargeRightInfoResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Transform content = rightChargeUI.FindChild("scrollRect/content");
        // The total is parsed as a float and shown with F0 formatting, which rounds, e.g. 99.6
        // shows as "当前充值:100元".
        float totalRechargeMoney = float.Parse(jd["rechargeRMB"].ToString());
        Text chongzhiText = rightChargeUI.FindChild("Image/chongzhiTxt").GetComponent<Text>();
        chongzhiText.text = "当前充值:" + (string.Format("{0:F0}", totalRechargeMoney)) + "元";

        JsonData chargeDatas = jd["sumChongZhiData"];

        // Collects claimed rows, which are moved to the end after the loop so that claimable rows
        // stay on top.
        List<GameObject> endItems = new List<GameObject>();
        for (int i = 0; i < chargeDatas.Count; i++)
        {
            JsonData itemData = chargeDatas[i];
            int hdid = JHJsonUtils.optionInt(itemData, "id");
            float tagetRmb = float.Parse(itemData["tagetRmb"].ToString());
            // Every slot defaults to 0, and a 0 id hides that slot's icon further down.
            int jlIconId1=0, jlCount1=0, jlIconId2 = 0, jlCount2=0,
                jlIconId3 = 0, jlCount3 = 0, jlIconId4 =0, jlCount4 = 0;//jl1-4所有可能物品id和数量

            // A null from optionString is treated as an absent reward key. When present, the part
            // before '*' becomes the id and the part after it becomes the count.
            if (JHJsonUtils.optionString(itemData,"jl1") != null) {
                jlIconId1 = int.Parse(JHJsonUtils.optionString(itemData, "jl1").Split('*')[0]);
                jlCount1 = int.Parse(JHJsonUtils.optionString(itemData, "jl1").Split('*')[1]);
            }
            if (JHJsonUtils.optionString(itemData, "jl2") != null)
            {
                jlIconId2 = int.Parse(JHJsonUtils.optionString(itemData, "jl2").Split('*')[0]);
                jlCount2 = int.Parse(JHJsonUtils.optionString(itemData, "jl2").Split('*')[1]);
            }
            if (JHJsonUtils.optionString(itemData, "jl3") != null)
            {
                jlIconId3 = int.Parse(JHJsonUtils.optionString(itemData, "jl3").Split('*')[0]);
                jlCount3 = int.Parse(JHJsonUtils.optionString(itemData, "jl3").Split('*')[1]);
            }
            if (JHJsonUtils.optionString(itemData, "jl4") != null)
            {
                jlIconId4 = int.Parse(JHJsonUtils.optionString(itemData, "jl4").Split('*')[0]);
                jlCount4 = int.Parse(JHJsonUtils.optionString(itemData, "jl4").Split('*')[1]);
            }

            int jlIconId5 = 0;
            int isLq = JHJsonUtils.optionInt(itemData, "isLq");

            GameObject itemObj = Instantiate(hd_rightChargeItem) as GameObject;
            itemObj.transform.SetParent(content, false);
            Image icon1 = itemObj.transform.FindChild("Image").GetComponent<Image>();//奖励icon1
            if (jlIconId1 != 0)
            {
                icon1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1.ToString());//jlIcon1
                // jlIconId1 is declared inside the loop, so each row's icon opens its own item
                // info.
                icon1.GetComponent<Button>().onClick.AddListener(() =>
                {

                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1.ToString());
                });
                Text num1 = icon1.transform.Find("num").GetComponent<Text>();//奖励数量
                num1.text = "x" + jlCount1 + "";
            }
            else {
                icon1.gameObject.SetActive(false);
            }

            Image icon2 = itemObj.transform.FindChild("Image (1)").GetComponent<Image>();//奖励icon2
            if (jlIconId2 != 0)
            {
                icon2.overrideSprite = JhUtils.getWuPiIcon(jlIconId2.ToString());//jlIcon2
                icon2.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId2.ToString());
                });
                Text num2 = icon2.transform.Find("num").GetComponent<Text>();//奖励数量
                num2.text = "x" + jlCount2 + "";
            }
            else
            {
                icon2.gameObject.SetActive(false);
            }

            Image icon3= itemObj.transform.FindChild("Image (2)").GetComponent<Image>();//奖励icon3
            if (jlIconId3 != 0)
            {
                icon3.overrideSprite = JhUtils.getWuPiIcon(jlIconId3.ToString());//jlIcon3
                icon3.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId3.ToString());
                });
                Text num3 = icon3.transform.Find("num").GetComponent<Text>();//奖励数量
                num3.text = "x" + jlCount3 + "";
            }
            else
            {
                icon3.gameObject.SetActive(false);
            }
            Image icon4 = itemObj.transform.FindChild("Image (3)").GetComponent<Image>();//奖励icon4
            if (jlIconId4 != 0)
            {
                icon4.overrideSprite = JhUtils.getWuPiIcon(jlIconId4.ToString());//jlIcon4
                icon4.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId4.ToString());
                });
                Text num4 = icon4.transform.Find("num").GetComponent<Text>();//奖励数量
                num4.text = "x" + jlCount4 + "";
            }
            else
            {
                icon4.gameObject.SetActive(false);
            }

            Image icon5 = itemObj.transform.FindChild("Image (4)").GetComponent<Image>();//奖励icon5
            if (jlIconId5 != 0)
            {
                icon5.overrideSprite = JhUtils.getWuPiIcon(jlIconId5.ToString());//jlIcon5
                icon5.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId5.ToString());
                });
            }
            else
            {
                icon5.gameObject.SetActive(false);
            }

            Text jlNum = itemObj.transform.FindChild("czbg/Text").GetComponent<Text>();//领取所需充值总金额         
            jlNum.text = tagetRmb.ToString() + "元";

            Button czBtn = itemObj.transform.FindChild("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = itemObj.transform.FindChild("Button").GetComponent<Image>();
            // Target reached and isLq 0 gives "可领取". Target reached and isLq non-zero gives a grey
            // "已领取" and moves the row to the end. Target not reached leaves the prefab's button
            // text.
            if ((totalRechargeMoney >= tagetRmb) )
            {
              if(isLq == 0)  //是否可以领取
                {
                    btnDes.text = "可领取";
                }
              else
                {
                    btnDes.text = "已领取";
                    btnImg.color = Color.gray;
                    endItems.Add(itemObj);
                }
            }
            // The click re-checks the captured total and target. An unmet target opens the
            // recharge screen and destroys this panel. An already claimed row only logs.
            czBtn.onClick.AddListener(()=> {

                if (totalRechargeMoney >= tagetRmb)
                {

                    if (isLq == 0)  //是否可以领取
                    {
                       //领取该项
                        print("领取");
                      
                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        // Sends the row id, encrypted with AppGlobal.MMKey, as "hid". The reply is
                        // handled by the inline delegate below.
                        wf.AddField("hid", JHCodeUtil.Encrypt(hdid.ToString(),AppGlobal.MMKey));
                        HtppUtil activityMsg = new HtppUtil();
                        activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {

                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }
                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                                return;
                            }

                            // On success the rewards are shown, the button turns grey, and
                            // removing its listeners makes later clicks do nothing.
                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                            btnDes.text = "已领取";
                            btnImg.color = Color.gray;
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();

                        };
                        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getLqLJCZ, wf);
                    }
                    else
                    {
                        print("不能够领取");
                    }
                }
                else
                {
                    showFuli.CZJM.SetActive(true);
                    Destroy(this.gameObject);
                }

            });


        }
        // Runs after every row exists, so claimed rows end up after all unclaimed ones.
        foreach (GameObject  go in endItems)
        {
            go.transform.SetAsLastSibling();
        }
    }

    //兑换result
    void ExchangInTimeRightInfoResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        GameObject go = rightExchangeUI.gameObject;
        // Copies the global diamond and gold texts into the panel header.
        Text leftTopDiamondNum = go.transform.Find("Diamond/Button/Text").GetComponent<Text>();
        leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
        Text leftTopGoldNum = go.transform.Find("Gold/Button/Text").GetComponent<Text>(); ;
        leftTopGoldNum.text = AppGlobal.UM.jinBi.text;

        JsonData chargeDatas = jd["data"];
        //注意json返回数据的size 比活动物品数量多1 （用来获取钻石数量）
        for (int i = 1; i < chargeDatas.Count; i++) //注意，itemDat.size 比活动物品数量多1
        {
            string itemData = chargeDatas["w" + i].ToString();
            string itemIndex = string.Format("Item{0}", i);
            string diamondIndex = "diamondNum";
            string clDiamondIndex = itemIndex + "/" + diamondIndex;
            Text diamondTxt = go.transform.FindChild(clDiamondIndex).GetComponent<Text>();
            // "-1" marks a slot as sold out. Its text is set and the rest of its setup is skipped.
            if (itemData == "-1")
            {
                diamondTxt.text = "已经售完";
                continue;
            }
            // Each value has the form "id|price|type|limit", e.g. "1|998|price|10" is item 1
            // costing 998 with type "price" and limit 10.
            string[] singleItemData = itemData.Split('|'); //[0]是活动物品ID,[1]是所需物品价格,[2]是所需物品类型,[3]是活动物品的可兑换数量 "1|998|price|10"
            // The request id is the slot index i, not the item id.
            int itemId = i;
            string wpId = singleItemData[0];
            string needPrice = singleItemData[1];
            string priceType = singleItemData[2];
            string limitCount = singleItemData[3];

            string exChangeIndex = itemIndex + "/Button";
            Button exChangeBtn = go.transform.FindChild(exChangeIndex).GetComponent<Button>();
            // The slots are reused across replies. Clearing first keeps one request per click
            // instead of one per past refresh.
            exChangeBtn.onClick.RemoveAllListeners();
            exChangeBtn.onClick.AddListener(() =>
            {

                WWWForm wf = new WWWForm();
                AppGlobal.UM.loding.showLoding();
                wf.AddField("id", JHCodeUtil.Encrypt(itemId.ToString(),AppGlobal.MMKey));
                HtppUtil activityMsg = new HtppUtil();
                activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {
                    AppGlobal.UM.loding.closeLoding();
                    if (tempWWW.error != null)
                    {
                        AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                        return;
                    }
                    if (jd == null)
                    {
                        Debug.Log("json空的");
                        return;
                    }
                    if (tempJd["state"].ToString() != "1")
                    {
                        AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                        return;
                    }

                    // On success the slot shows sold out, and both the global and panel currency
                    // texts take zuanShi and jinbi from the reply.
                    diamondTxt.text = "已经售完";

                    AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                    AppGlobal.UM.zuanShi.text = tempJd["zuanShi"].ToString();
                    AppGlobal.UM.jinBi.text = tempJd["jinbi"].ToString();
                    leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
                    leftTopGoldNum.text = AppGlobal.UM.jinBi.text;

                };
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getExchangeUrl, wf);
            });

            string titleIndex = itemIndex + "/title";
            Text goodsTxt = go.transform.FindChild(titleIndex).GetComponent<Text>();
            // The title text shows the limit count field.
            goodsTxt.text = limitCount;


            string iiiIndex = itemIndex + "/diamond";
            Image priceIcon = go.transform.FindChild(iiiIndex).GetComponent<Image>();
            // Type "price" switches the icon to the gold sprite. Any other type keeps the prefab's
            // icon.
            if (priceType == "price")
            {
                priceIcon.overrideSprite = showFuli.goldSp;//金币
            }

            diamondTxt.text = needPrice;


            //icon
            string CLiconIndex = itemIndex + "/Image (2)";
            Image icon = go.transform.FindChild(CLiconIndex).GetComponent<Image>();
            icon.overrideSprite = JhUtils.getWuPiIcon(wpId);
            icon.GetComponent<Button>().onClick.RemoveAllListeners();
            icon.GetComponent<Button>().onClick.AddListener(() =>
            {

                AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
            });

        }
    }

//免费午餐result
    void getFreeLunchResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        int canEat = JHJsonUtils.optionInt(jd,"canEat");
        GameObject go = rightLunchUI.gameObject;
        Transform food = go.transform.Find("food").GetComponent<Transform>();
        
        // Starts an endless yoyo tween that moves food's Y scale between 0.99 and 1. Each step
        // takes a random time from 0.3 to 0.8 seconds.
        Sequence s = DOTween.Sequence();
        float time = UnityEngine.Random.Range(0.3f, 0.8f);
       
        s.Append(food.DOScaleY(0.99f, time));
        s.Append(food.DOScaleY(1f, time));
        s.SetLoops(-1, LoopType.Yoyo);
        s.Insert(1f, null);

        Button getLunch = go.transform.Find("GetLunch").GetComponent<Button>();
        // The lunch button is reused, so old listeners are removed before the new one is added.
        getLunch.onClick.RemoveAllListeners();
        if(canEat != 1){
            getLunch.GetComponentInChildren<Text>().text = "已经领取";
            getLunch.GetComponent<Image>().color = Color.gray;
        }else{
            getLunch.GetComponentInChildren<Text>().text = "领取食物";
            getLunch.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        }
       
        getLunch.onClick.AddListener(() =>
        {
            // The check uses canEat captured from this reply. When it is not 1, a message is shown
            // and no request is sent.
            if (canEat != 1)
            {
                AppGlobal.UM.messageRect.showMessage("你这个点已经领取过体力了噢！");
                return;
            }
          
            WWWForm wf = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HtppUtil activityMsg = new HtppUtil();
            activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd)
            {
                AppGlobal.UM.loding.closeLoding();
                if (tempWWW.error != null)
                {
                    AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                    return;
                }
                if (jd == null)
                {
                    Debug.Log("json空的");
                    return;
                }
                if (tempJd["state"].ToString() != "1")
                {
                    AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                    return;
                }

                getLunch.GetComponentInChildren<Text>().text = "已经领取";
                getLunch.GetComponent<Image>().color = Color.gray;

                // On success the stamina value comes from the reply's tiLi, and the server's msg
                // is shown in a dialog.
                AppGlobal.UM.TiLi = tempJd["tiLi"].ToString();
                AppGlobal.UM.dialogisOK.openDialog(tempJd["msg"].ToString(), "好的", "退出", null, null);
            };
            activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getLunch, wf);
        });
    }

//圣诞许愿result
    void getWishResult(WWW www, JsonData jd)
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

        GameObject go = rightWishUI.gameObject;
        // Reparents the wish panel under rightMask, keeping its local layout, so HideRightPanels
        // hides it along with the other panels.
        go.transform.SetParent(rightMask, false);
        // These lookups fill the shared fields that DoWish, getWishPrizeResult and showTime later
        // write to.
        diamondNumText = go.transform.FindChild("GetWishUI/info").GetComponent<Text>();//钻石数量或许愿花掉钻石数
        wishImage1 = go.transform.FindChild("GetWishUI/WishImage1").GetComponent<Image>();
        wishImage2 = go.transform.FindChild("GetWishUI/WishImage2").GetComponent<Image>();
        leftTimeText = go.transform.FindChild("GetWishUI/OutTime").GetComponent<Text>();
        Button wishButton = go.transform.FindChild("GetWishUI/WishButton").GetComponent<Button>();
        WishButtonText = wishButton.GetComponentInChildren<Text>();

        if (jd["state"].ToString() == "0")
        {
         
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        else if (jd["state"].ToString() == "1")
        {
            JsonData wpIds = jd["data"];

            string wpAr_1 = JHJsonUtils.optionString(wpIds, "wpId1");
            string wpAr_2 = JHJsonUtils.optionString(wpIds, "wpId2");
           
            wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr_1);
            wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
            wishImage1.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_1);
            });

            wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr_2);
            wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
            wishImage2.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_2);
            });


            // t is minutes remaining, e.g. t 125 makes showTime display 02时05分.
            leftTimeText.text = JHJsonUtils.optionInt(wpIds, "t").ToString();
            minute = JHJsonUtils.optionInt(wpIds, "t");
            isLingQu = false;
            WishButtonText.text = "刷新愿望";
            diamondNumText.text = "刷新愿望需花费20钻石";
            if (minute > 0)
            {
                // Stopping by name first keeps a single countdown running. The string form of
                // StartCoroutine is needed for StopCoroutine("showTime") to find it.
                StopCoroutine("showTime");
                StartCoroutine("showTime");
            }
            else
            {
                leftTimeText.text = string.Format("可以领取愿望了");
            }
            
        }
        else if (jd["state"].ToString() == "2")
        {
            isLingQu = true;
            WishButtonText.text = "立即许愿";
            leftTimeText.text = string.Format("剩余时间{0:D2}:{1:D2}", 0, 0);
            diamondNumText.text = "当前可以免费许愿";
            // Both wish slots show the default icon until a wish is made.
            wishImage1.overrideSprite = AppGlobal.UM.defaultSkIcon;
            wishImage2.overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
        
        // With isLingQu true the button posts the wish request directly. Otherwise it opens a
        // dialog whose confirm button calls refreshWish, which sends the same request. Both
        // replies go to DoWish.
        wishButton.onClick.RemoveAllListeners();
        wishButton.onClick.AddListener(() =>
        {//校验许愿总数

            if (isLingQu == true)
            {
                WWWForm wf = new WWWForm();
                AppGlobal.UM.loding.showLoding();
                HtppUtil activityMsg = new HtppUtil();
                activityMsg.resultHandler += DoWish;
                activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
            }
            else {
                AppGlobal.UM.dialogisOK.openDialog("正在许愿中,刷新许愿需要20钻石!", "刷新愿望", "取消",refreshWish,null);
            }
            
        });

        // The collect button posts without checking the countdown. getWishPrizeResult handles the
        // reply.
        Button getWishBtn = go.transform.FindChild("GetWishUI/GetWishButton").GetComponent<Button>();//领取许愿
        getWishBtn.onClick.RemoveAllListeners();
        getWishBtn.onClick.AddListener( () =>
       {          
            WWWForm wf = new WWWForm();
            AppGlobal.UM.loding.showLoding();
            HtppUtil activityMsg = new HtppUtil();
           activityMsg.resultHandler += getWishPrizeResult;
            activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getWishPrize, wf);
        });

    }
    
    /// <summary>
    /// Confirm callback of the refresh dialog. It sends the same request as a free wish and leaves
    /// the cost to the server.
    /// </summary>
    void refreshWish() {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        HtppUtil activityMsg = new HtppUtil();
        activityMsg.resultHandler += DoWish;
        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
    }
    /// <summary>
    /// Only state "0" counts as a failure. Any other state reads wpArr, which must hold at least
    /// two entries, then updates both icons, the diamond count, minute and the countdown.
    /// </summary>
    void DoWish(WWW tempWWW, JsonData tempJd) {
        AppGlobal.UM.loding.closeLoding();
        if (tempWWW.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (tempJd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (tempJd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
            return;
        }

        JsonData wpIds = tempJd["wpArr"];

        string wpAr1 = JHJsonUtils.optionString(wpIds[0], "wpId");
        string wpAr2 = JHJsonUtils.optionString(wpIds[1], "wpId");

        wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr1);
        wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
        wishImage1.GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr1);
        });

        wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr2);
        wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
        wishImage2.GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr2);
        });

        AppGlobal.UM.zuanShi.text = tempJd["zuanshi"].ToString();
        isLingQu = false;
        // The new wait comes from the reply's minute field, and the countdown below restarts from
        // that value.
        minute = JHJsonUtils.optionInt(tempJd, "minute");
        isLingQu = false;
        diamondNumText.text = "刷新愿望需花费20钻石";
        WishButtonText.text = "刷新许愿";
        StopCoroutine("showTime");
        StartCoroutine("showTime");
    }
    /// <summary>
    /// On a non-zero state the wpData rewards are shown and the panel returns to free-wish mode.
    /// doClick("2") then re-requests the wish info so the images and timer match the server.
    /// </summary>
    void getWishPrizeResult(WWW www, JsonData tempJd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (tempJd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (tempJd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
            return;
        }
        isLingQu = true;
        WishButtonText.text = "立即许愿";

        AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wpData"]);
        diamondNumText.text = "当前可以免费许愿";

        doClick("2");
    }


    /// <summary>
    /// Destroy is deferred to the end of the frame, so the old buttons remain children until then.
    /// </summary>
    private void deleLeftPanels()
    {
        foreach (Transform tran in leftParent)
        {
            Destroy(tran.gameObject);
        }
    }

    /// <summary>
    /// Only deactivates the panels. Each keeps its content until its next load clears or overwrites
    /// it.
    /// </summary>
    private void HideRightPanels()
    {
        foreach (Transform tran in rightMask)
        {
            tran.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Counts whole minutes: it shows the hours and minutes, waits 60 seconds, then decrements.
    /// With minute 2 it shows 00时02分, 00时01分 and 00时00分, then after 180 seconds the collect text.
    /// It does nothing if leftTimeText is missing.
    /// </summary>
    IEnumerator showTime()
    {
        if (leftTimeText)
        {
            while (minute >= 0)
            {
                int h = minute / 60;
                int min = minute % 60;
                leftTimeText.text = string.Format("领取愿望倒计时{0:D2}时{1:D2}分", h, min);

                yield return new WaitForSeconds(60);
                minute--;
            }
            leftTimeText.text = string.Format("可以领取愿望了");
        }
    }



    /// <summary>
    /// 单笔充值---------------------------------
    /// </summary>
    /// <param name="jd"></param>
    void getDanBiResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Transform content = danBiUI.FindChild("GameObject/content");

        // The date range is written only when timeData[0] has both keys. Each date is re-printed
        // as yyyy-MM-dd.
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null) {
            Text timeText = danBiUI.FindChild("Explain/shuom").GetComponent<Text>();
            timeText.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") + "日-"
            + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";
        }
       
        JsonData allData = jd["data1"];

        List<GameObject> endItems = new List<GameObject>();
        for (int i = 0; i < allData.Count; i++)
        {
            JsonData itemData = allData[i];
            int money = JHJsonUtils.optionInt(itemData, "money");
            // Each '|' part must contain '*'. Only the first five parts fill the five icon slots;
            // any further parts are not shown.
            string[] jlArr = JHJsonUtils.optionString(itemData, "czjl").Split('|');
            int userId = JHJsonUtils.optionInt(itemData, "user_id");
            int isLqcz = WhetherLqczByid(money, jd["data2"]);//是否领取过此充值奖励

            GameObject itemObj = Instantiate(hd_DanBiCZItem) as GameObject;
            itemObj.transform.SetParent(content, false);
            // Slots beyond the reward count are hidden. A reward id of 0 keeps its count text but
            // gets no icon or click.
            for (int index = 0; index < 5; index++)
            {

                Image icon = itemObj.transform.FindChild("Image" + (index + 1)).GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (index < jlArr.Length)
                {
                    string itemId = jlArr[index].Split('*')[0];
                    string count = jlArr[index].Split('*')[1];
                    int jlIconId = int.Parse(itemId);
                    num.text = "X" + count;
                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else {
                    icon.gameObject.SetActive(false);
                }

            }
            Text go_Money = itemObj.transform.Find("czbg/Text").GetComponent<Text>();
            go_Money.text = money + "元";
           
            Button czBtn = itemObj.transform.FindChild("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = itemObj.transform.FindChild("Button").GetComponent<Image>();
            // user_id 0 means this amount has not been recharged. The button opens the recharge
            // screen, destroys the panel and shows a message; Destroy is deferred, so the message
            // still appears.
            if (userId == 0)
            {
                btnDes.text = "充值";
                czBtn.onClick.AddListener(() =>
                {
                    showFuli.CZJM.SetActive(true);
                    Destroy(this.gameObject);
                    AppGlobal.UM.messageRect.showMessage("充值该笔订单才能领取奖励!");
                });
            }
            else
            {
                // Unclaimed recharged rows move to the top, and claimed ones are collected for the
                // end.
                if (isLqcz == 0)
                {
                    itemObj.transform.SetAsFirstSibling();
                    btnDes.text = "领取";
                    czBtn.onClick.AddListener(() =>
                    {
                       
                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        // The money amount itself is sent encrypted as "hid".
                        wf.AddField("hid", JHCodeUtil.Encrypt(money.ToString(), AppGlobal.MMKey));
                        HtppUtil activityMsg = new HtppUtil();
                        activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {

                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }
                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                                return;
                            }

                            btnDes.text = "已领取";
                            btnImg.color = Color.gray;
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();
                           

                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                        };
                        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZLq, wf);
                    });
                }
                else
                {
                    btnDes.text = "已领取";
                    btnImg.color = Color.gray;
                    endItems.Add(itemObj);
                }

            }

        }

        foreach (GameObject go in endItems)
        {
            go.transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// Linear scan: it returns 1 if any entry's czMoney equals the amount and 0 otherwise. An empty
    /// list gives 0.
    /// </summary>
    int WhetherLqczByid(int id, JsonData json)
    {
        if (json.Count <= 0)
        {
            return 0;
        }
        for (int i = 0; i < json.Count; i++)
        {
            JsonData data = json[i];
            if (JHJsonUtils.optionInt(data, "czMoney") == id)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 累计消耗----------------------------------------
    /// </summary>
    /// <param name="jd"></param>
    void getLJXHResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Transform content = LJXHUI.FindChild("GameObject/content");
        if(JHJsonUtils.optionString(jd["timeData"][0],"starttime") != null &&
            JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null){
            Text timeText = LJXHUI.FindChild("Explain/shuom").GetComponent<Text>();
            timeText.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") + "日-"
            + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";
        }

        JsonData allData = jd["data1"];
        // The absolute value is used, so a reply of -350 shows 350 and is compared as 350 against
        // each threshold.
        int xhMoney = Mathf.Abs(JHJsonUtils.optionInt(jd,"xiaoHao"));
        LJXHUI.FindChild("Explain/dia/Button/Text").GetComponent<Text>().text = xhMoney.ToString();

        List<GameObject> endItems = new List<GameObject>();
        for (int i = 0; i < allData.Count; i++)
        {
            JsonData itemData = allData[i];
            int id = JHJsonUtils.optionInt(itemData, "id");
            string[] jlArr = JHJsonUtils.optionString(itemData, "xhzsjl").Split('|');
            int xiaohaozuanshi = JHJsonUtils.optionInt(itemData, "xiaohaozuanshi");
            int iszl = WhetherLqxhByid(id, jd["data2"]);//是否领取
            GameObject itemObj = Instantiate(hd_LJXHItem) as GameObject;
            itemObj.transform.SetParent(content, false);
            for (int index = 0; index < 5; index++)
            {
                Image icon = itemObj.transform.FindChild("Image" + (index + 1)).GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (index < jlArr.Length)
                {
                    string itemId = jlArr[index].Split('*')[0];
                    string count = jlArr[index].Split('*')[1];
                    int jlIconId = int.Parse(itemId);
                    num.text = "X" + count;
                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }
            Text diaXH = itemObj.transform.Find("czbg/Text").GetComponent<Text>();
            diaXH.text = xiaohaozuanshi.ToString();

            Button czBtn = itemObj.transform.FindChild("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = itemObj.transform.FindChild("Button").GetComponent<Image>();
            // Below the threshold the button is grey with no listener, and the row keeps its
            // place. Otherwise unclaimed rows get a claim listener and claimed rows go to the end.
            if (xhMoney < xiaohaozuanshi)
            {
                btnDes.text = "消耗不够";
                btnImg.color = Color.gray;
            }
            else
            {

                if (iszl == 0)
                {
                    btnDes.text = "领取";
                    czBtn.onClick.AddListener(() =>
                    {                      
                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        // The row id is sent encrypted as "hid".
                        wf.AddField("hid", JHCodeUtil.Encrypt(id.ToString(), AppGlobal.MMKey));
                        HtppUtil activityMsg = new HtppUtil();
                        activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {
                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }
                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                                return;
                            }
                            btnDes.text = "已领取";
                            btnImg.color = Color.gray;
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();

                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
                            
                        };
                        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzsLq, wf);
                    });
                }
                else
                {
                    btnDes.text = "已领取";
                    btnImg.color = Color.gray;
                    endItems.Add(itemObj);
                }

            }


        }

        foreach (GameObject go in endItems)
        {
            go.transform.SetAsLastSibling();
        }
    }
    /// <summary>
    /// Same scan as WhetherLqczByid, but it matches each entry's "type" field against the row id.
    /// </summary>
    int WhetherLqxhByid(int id, JsonData json)
    {
        if (json.Count <= 0)
        {
            return 0;
        }
        for (int i = 0; i < json.Count; i++)
        {
            JsonData data = json[i];
            if (JHJsonUtils.optionInt(data, "type") == id)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// 食物链---------------------------------
    /// </summary>
    /// <param name="jd"></param>
    void getSWLResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Transform content = SWLUI.FindChild("GameObject/content");
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null &&
            JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
        {
            Text timeText = SWLUI.FindChild("Explain/shuom").GetComponent<Text>();
            timeText.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") + "日-"
            + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";
        }
        JsonData allData = jd["data1"];
        JsonData zyData = jd["data2"];
        int rechageRMB = (int)(float.Parse(jd["rechargeRMB"].ToString()));

        List<GameObject> endItems = new List<GameObject>();
        // Each lvType must appear only once in data2, because Dictionary.Add throws on a duplicate
        // key.
        Dictionary<string, int> levelToCount = new Dictionary<string, int>();
        for (int i = 0; i < zyData.Count; i++)
        {
            JsonData  tdata = zyData[i];
            string lvType = JHJsonUtils.optionString(tdata, "lvType");
            int ct = JHJsonUtils.optionInt(tdata, "ct");
            levelToCount.Add(lvType, ct);
        }
        for (int i = 0; i < allData.Count; i++)
        {
            JsonData itemData = allData[i];
            string[] allArkss = JHJsonUtils.optionString(itemData, "allJl").Split('|');
            string[] margeJL = JHJsonUtils.optionString(itemData, "jls").Split('|');
            int lqqm = JHJsonUtils.optionInt(itemData, "lqqm");
            int lqjz = JHJsonUtils.optionInt(itemData, "lqjz");
   
              GameObject itemObj = Instantiate(hd_SWLItem) as GameObject;
              itemObj.transform.SetParent(content, false);
              string  lv = JHJsonUtils.optionString(itemData, "lv");
              int maxC = JHJsonUtils.optionInt(itemData, "maxCt");
              Text levelText = itemObj.transform.Find("czbg/Text").GetComponent<Text>();
              levelText.text = lv;
              Text SWLLNumTxt = itemObj.transform.Find("num/Text").GetComponent<Text>();
              int tempCOunt;
              // A level missing from the dictionary counts as 0. The display is capped at maxC,
              // e.g. a count of 7 with maxC 5 shows "5/5".
              levelToCount.TryGetValue(lv, out tempCOunt);
              SWLLNumTxt.text = (tempCOunt > maxC  ? maxC : tempCOunt) + "/" + maxC;


              // Two all-player reward slots (qmjl, from allJl) are followed by two competitive
              // reward slots (jzjl, from jls), both as "id*count" parts.
              for(int index = 0; index < 2; index++)
              {
                  Image icon = itemObj.transform.FindChild("qmjl/Image" + (index + 1)).GetComponent<Image>();
                  Text num = icon.transform.Find("num").GetComponent<Text>();
                  num.text = "";
                  if (index < allArkss.Length)
                  {
                      string itemId = allArkss[index].Split('*')[0];
                      string count = allArkss[index].Split('*')[1];
                      int jlIconId = int.Parse(itemId);
                      num.text = "X" + count;
                      if (jlIconId != 0)
                      {
                          icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
                          icon.GetComponent<Button>().onClick.AddListener(() =>
                          {
                              AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                          });
                      }
                  }
                  else
                  {
                      icon.gameObject.SetActive(false);
                  }
              }

              for (int jindex = 0; jindex < 2; jindex++)
              {
                  Image icon = itemObj.transform.FindChild("jzjl/Image" + (jindex + 1)).GetComponent<Image>();
                  Text num = icon.transform.Find("num").GetComponent<Text>();
                  num.text = "";
                  if (jindex < margeJL.Length)
                  {
                      string itemId = margeJL[jindex].Split('*')[0];
                      string count = margeJL[jindex].Split('*')[1];
                      int jlIconId = int.Parse(itemId);
                      num.text = "X" + count;
                      if (jlIconId != 0)
                      {
                          icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
                          icon.GetComponent<Button>().onClick.AddListener(() =>
                          {
                              AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                          });
                      }
                  }
                  else
                  {
                      icon.gameObject.SetActive(false);
                  }
              }

              Button czBtn = itemObj.transform.FindChild("Button").GetComponent<Button>();
              Text btnDes = czBtn.GetComponentInChildren<Text>();
              Image btnImg = itemObj.transform.FindChild("Button").GetComponent<Image>();
              // The player's level is parsed from the header text. It and needLv are captured for
              // the click check below.
              int swlLv = int.Parse(AppGlobal.UM.level.text);
              int needLv = int.Parse(lv);
              // lqqm and lqjz both 0 means nothing has been claimed yet for this level. Either one
              // non-zero marks the row as claimed.
              if (lqqm == 0 && lqjz == 0)  //是否可以领取
              {
                  if (swlLv < needLv)
                  {
                      btnDes.text = "食物链不够";
                      btnImg.color = Color.gray;
                      endItems.Add(itemObj);
                  }
                  else
                  {
                      btnDes.text = "领取奖励";                     
                      czBtn.onClick.AddListener(() =>
                      {
                          if(swlLv < needLv){
                              AppGlobal.UM.messageRect.showMessage("食物链等级不够!");
                              return ;
                          }
                          // While competitive places remain, a player with any recharge claims
                          // directly. Otherwise a dialog offers the all-player claim or the
                          // recharge screen. With no places left the claim goes through directly.
                          if ((maxC - tempCOunt) > 0)
                          {
                              if (rechageRMB > 0)  //有竞争奖励，需要走充值系统.
                              {
                                  LQSWL(needLv,jd,btnDes,btnImg,czBtn,SWLLNumTxt,maxC,tempCOunt);
                              }
                              else {
                                  AppGlobal.UM.dialogisOK.openDialog("充值任意金额可以领取更好的竞争奖励,是否充值？",
                                  "领取全民奖励", "充值", () =>
                                  {
                                          LQSWL(needLv,jd,btnDes,btnImg,czBtn,SWLLNumTxt,maxC,tempCOunt);
                                      }, () => 
                                      {
                                          showFuli.CZJM.SetActive(true);
                                          Destroy(this.gameObject);
                                 });
                              }
                          }
                          else
                          {
                              LQSWL(needLv,jd,btnDes,btnImg,czBtn,SWLLNumTxt,maxC,tempCOunt);
                          }                         
                      });
                  }
              }
              else
              {
                  btnDes.text = "已领取";
                  btnImg.color = Color.gray;
                  endItems.Add(itemObj);
              }
            
        }

        foreach (GameObject go in endItems)
        {
            go.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Sends the level encrypted as "hid". On success, an isJz of "1" adds one to the counter text,
    /// e.g. 3/5 becomes 4/5. tempCOunt is a value copy, so the row's captured count does not
    /// change.
    /// </summary>
    private void LQSWL(int needLv, JsonData jd, Text btnDes, Image btnImg, Button czBtn, Text SWLLNumTxt, int maxC, int tempCOunt)
    {
        WWWForm wf = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        wf.AddField("hid", JHCodeUtil.Encrypt(needLv.ToString(), AppGlobal.MMKey));
        HtppUtil activityMsg = new HtppUtil();
        activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd)
        {
            AppGlobal.UM.loding.closeLoding();
            if (tempWWW.error != null)
            {
                AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                return;
            }
            if (jd == null)
            {
                Debug.Log("json空的");
                return;
            }
            if (tempJd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                return;
            }

            if (tempJd["isJz"].ToString().Equals("1"))
            {
                tempCOunt = tempCOunt + 1;
                SWLLNumTxt.text = tempCOunt + "/" + maxC;
            }
            btnDes.text = "已领取";
            btnImg.color = Color.gray;
            czBtn.transform.SetAsLastSibling();
            czBtn.onClick.RemoveAllListeners();
            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

        };
        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getSWLLq, wf);
    }

    /// <summary>
    /// 冒险-----------------------------------------
    /// </summary>
    /// <param name="jd"></param>
    void getMXResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Transform content = MXUI.FindChild("GameObject/content");
        if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null &&
            JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
        {
            Text timeText = MXUI.FindChild("Explain/shuom").GetComponent<Text>();
            timeText.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") + "日-"
            + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";
        }
        JsonData allData = jd["data"];


        List<GameObject> endItems = new List<GameObject>();
        for (int i = 0; i < allData.Count; i++)
        {
            JsonData itemData = allData[i];
            int mxLv = JHJsonUtils.optionInt(itemData,"mxLv");
            string[] allArkss = JHJsonUtils.optionString(itemData, "mxJl").Split('|');
            int uid = JHJsonUtils.optionInt(itemData, "uid");

            GameObject itemObj = Instantiate(hd_MXItem) as GameObject;
            itemObj.transform.SetParent(content, false);
            for (int index = 0; index < 5; index++)
            {
                Image icon = itemObj.transform.FindChild("Image" + (index + 1)).GetComponent<Image>();
                Text num = icon.transform.Find("num").GetComponent<Text>();
                num.text = "";
                if (index < allArkss.Length)
                {
                    string itemId = allArkss[index].Split('*')[0];
                    string count = allArkss[index].Split('*')[1];
                    int jlIconId = int.Parse(itemId);
                    num.text = "X" + count;
                    if (jlIconId != 0)
                    {
                        icon.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
                        icon.GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
                        });
                    }
                }
                else
                {
                    icon.gameObject.SetActive(false);
                }
            }

            Text levelText = itemObj.transform.Find("czbg/Text").GetComponent<Text>();
            levelText.text = mxLv.ToString();

            Button czBtn = itemObj.transform.FindChild("Button").GetComponent<Button>();
            Text btnDes = czBtn.GetComponentInChildren<Text>();
            Image btnImg = itemObj.transform.FindChild("Button").GetComponent<Image>();
            if (uid == 0)  //是否可以领取
            {
                if (AppGlobal.UM.maoxianLevel >= mxLv)
                {
                    btnDes.text = "领取奖励";
                    czBtn.onClick.AddListener(() =>
                    {                        
                        WWWForm wf = new WWWForm();
                        AppGlobal.UM.loding.showLoding();
                        // The level is sent encrypted as "hid".
                        wf.AddField("hid", JHCodeUtil.Encrypt(mxLv.ToString(), AppGlobal.MMKey));
                        HtppUtil activityMsg = new HtppUtil();
                        activityMsg.resultHandler += delegate(WWW tempWWW, JsonData tempJd) {
                            AppGlobal.UM.loding.closeLoding();
                            if (tempWWW.error != null)
                            {
                                AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
                                return;
                            }
                            if (jd == null)
                            {
                                Debug.Log("json空的");
                                return;
                            }
                            if (tempJd["state"].ToString() != "1")
                            {
                                AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
                                return;
                            }

                            btnDes.text = "已领取";
                            btnImg.color = Color.gray;
                            czBtn.transform.SetAsLastSibling();
                            czBtn.onClick.RemoveAllListeners();

                            AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);

                        };
                        activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getMxLq, wf);
                    });
                }
                else
                {
                    btnDes.text = "冒险不足";
                    btnImg.color = Color.gray;
                }
            }
            else
            {
                btnDes.text = "已领取";
                btnImg.color = Color.gray;
                endItems.Add(itemObj);
            }

            foreach (GameObject go in endItems)
            {
                go.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// 限时捕捉---------------------------------------
    /// </summary>
    /// <param name="jd"></param>
    void getXSBZResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Text starttime = XSBZUI.FindChild("Explain/leftTimeEx/chongzhiTxt").GetComponent<Text>();
        starttime.text = DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd") + 
            "日-"  + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";

        Text timeDuan = XSBZUI.FindChild("Explain/leftTimeEx2/chongzhiTxt").GetComponent<Text>();
        JsonData allData = jd["data"];
        st1 = float.Parse(allData["start1"].ToString());
        int st1_h = (int)st1; 
        int st1_m=(int)((st1-st1_h)*60);
        end1 = float.Parse(allData["end1"].ToString());
        int end1_h=(int)end1;
        int end1_m=(int)((end1-end1_h)*60);
        timeDuan.text = "(每天" + st1_h + "点" + st1_m.ToString("D2") + "分—" + end1_h + "点" + end1_m.ToString("D2") + "分）";

       
        // Stored in fields so that updateTime can write the status and the remaining time.
        XSBZShowTxt = XSBZUI.FindChild("Explain/leftTimeEx3/chongzhiTxt").GetComponent<Text>();
        XSBZShowTxt2 = XSBZUI.FindChild("Explain/leftTimeEx3/leftTime").GetComponent<Text>();
        
        Button joinMaoXian = XSBZUI.transform.FindChild("MXBtn").GetComponent<Button>();
        joinMaoXian.onClick.RemoveAllListeners();
        // This button only closes the panel.
        joinMaoXian.onClick.AddListener(()=> {
            Destroy(this.gameObject);
        });

        // Cancelling first keeps a single timer after repeated replies. updateTime runs
        // immediately and then every second until the panel is destroyed.
        CancelInvoke("updateTime");
        InvokeRepeating("updateTime", 0, 1);

    }
    /// <summary>
    /// Assigned only by getXSBZResult. updateTime does nothing while XSBZShowTxt2 is null.
    /// </summary>
    private Text XSBZShowTxt;
    private Text XSBZShowTxt2;
    private float st1;
    private float end1;
    /// <summary>
    /// Converts AppGlobal.loginTime, read as seconds, into seconds within a day and checks it
    /// against the window. With st1 20, end1 22 and 75600 seconds, the time is inside the window
    /// and 79200 - 75600 = 3600 leaves 01:00:00.
    /// </summary>
    void updateTime()
    {
        if (XSBZShowTxt2 != null)
        {
            long lNow = long.Parse(AppGlobal.loginTime);
            // Adds 28800 seconds (eight hours) before taking the value modulo 86400, the number of
            // seconds in a day.
            lNow += 28800;
            lNow = lNow % 86400;

            if (st1 * 3600 <= lNow && lNow <= end1 * 3600)
            {
                XSBZShowTxt.text = "限时捕捉已经开始！本轮剩余时间：";
                lNow = (long)(3600 * end1) - lNow;
                int h = (int)lNow / 3600;
                long m1 = lNow % 3600;
                int h2 = (int)m1 / 60;
                int s = (int)m1 % 60;
                if (XSBZShowTxt2.gameObject.activeSelf == false)
                {
                    XSBZShowTxt2.gameObject.SetActive(true);
                }
                string info = "本轮活动剩余时间<color=green>:</color>" + h.ToString("D2") + "<color=green>:</color>" + h2.ToString("D2") + "<color=green>:</color>" + s.ToString("D2");
                XSBZShowTxt2.text = info;
            }
            else
            {
                if (XSBZShowTxt2.gameObject.activeSelf == true)
                {
                    XSBZShowTxt2.gameObject.SetActive(false);
                }
                XSBZShowTxt.text = "活动尚未开始";
            }
        }
    }




    /// <summary>
    /// On success it simply rebuilds the list through refreshBZUI.
    /// </summary>
    void getDuiHuanResult(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        refreshBZUI(jd);
    }
    /// <summary>
    /// Rebuilds one row per entry in data. Each row has a target item tagWpid, a row id and up to
    /// four requirements wp1 to wp4 written as "id|count", which are checked against
    /// UserInfoJH.userWupinList.
    /// </summary>
    void refreshBZUI(JsonData jd)
    {
        Transform content = duiHuanPanel.FindChild("GameObject/content");
        foreach (Transform child in content)
        {
            Destroy(child.gameObject);
        }
        JsonData data = jd["data"];
        // Both lists are cleared for every row. Only lastWps.Count is used, as the number of
        // requirements.
        List<string> lastWps = new List<string>();
        List<string> counts = new List<string>();;
        for (int i = 0; i < data.Count; i++)
        {
            counts.Clear();
            lastWps.Clear();
            JsonData item = data[i];
            string targetObjectId = JHJsonUtils.optionString(item, "tagWpid");
            string id = JHJsonUtils.optionString(item, "id");
            GameObject duihuanItemGo = Instantiate(hd_DuiHuanItem) as GameObject;
            duihuanItemGo.transform.SetParent(content, false);
            Image targetIcon = duihuanItemGo.transform.FindChild("targetIcon").GetComponent<Image>();
            targetIcon.overrideSprite = JhUtils.getWuPiIcon(targetObjectId);
            targetIcon.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.zhuangBeiDes.openZbInfo(targetObjectId);
            });//目标物品

            // Fixed at four slots, so DemandObject may have at most four children.
            Image[] demanImgs = new Image[4];
            for (int k = 0; k < duihuanItemGo.transform.FindChild("DemandObject").childCount; k++)
            {
                demanImgs[k] = duihuanItemGo.transform.FindChild("DemandObject").GetChild(k).GetComponent<Image>();//需求物品
            }

            Button exchangeBtn = duihuanItemGo.transform.FindChild("Button").GetComponent<Button>();//兑换btn
            int curExchangeWpCount = 0;
            for (int j = 0; j < 4; j++)
            {
                string item_wp = JHJsonUtils.optionString(item, "wp" + (j + 1));
                if (item_wp != null)
                {
                    string[] wps = item_wp.Split('|');
                    if (wps.Length >= 2)
                    {
                        lastWps.Add(wps[0]);
                        counts.Add(wps[1]);
                        //icon
                        demanImgs[j].overrideSprite = JhUtils.getWuPiIcon(wps[0]);
                        demanImgs[j].GetComponent<Button>().onClick.AddListener(() =>
                        {
                            AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]);
                        });
                        // Each requirement is first drawn as missing its full count in grey. The
                        // first inventory entry with the same id then decides: enough turns it
                        // white with 满足 and counts it; otherwise it shows the shortfall, e.g. need
                        // 10 with 3 held shows 缺7.
                        demanImgs[j].gameObject.SetActive(true);

                        demanImgs[j].color = new Color(0.6f, 0.6f, 0.6f, 1);
                        demanImgs[j].transform.FindChild("num").GetComponent<Text>().text =
                            "<color=#F0FF00FF>缺" + wps[1] + "</color>";
                        foreach (WupinData data2 in UserInfoJH.userWupinList.Values)
                        {
                            if (data2.wpId == wps[0])
                            {
                                if (data2.count >= int.Parse(wps[1]))
                                {
                                    demanImgs[j].color = new Color(1, 1, 1, 1);
                                    demanImgs[j].transform.FindChild("num").GetComponent<Text>().text =
                                  "<color=#08FF00FF>满足" + int.Parse(wps[1]) + "个</color>";
                                    curExchangeWpCount++;     
                                }
                                else
                                {
                                    demanImgs[j].color = new Color(0.4f, 0.4f, 0.4f, 1);
                                    demanImgs[j].transform.FindChild("num").GetComponent<Text>().text =
                                        "<color=#F0FF00FF>缺" + (int.Parse(wps[1]) - data2.count) + "</color>";

                                }
                                break;
                            }

                        }

                    }
                }
            }

            int ALLExchangeWpCount = lastWps.Count;
            // The exchange listener is added only when every present requirement is met, e.g. 3 of
            // 3. A row with no requirements also qualifies, since 0 equals 0.
            if (curExchangeWpCount == ALLExchangeWpCount)
            {
              
                exchangeBtn.onClick.AddListener(() =>
                {
                    AppGlobal.UM.dialogisOK.openDialog("是否兑换装备，你将会失去所有兑换材料", "兑换", "不兑换", () =>
                    {
                        ExchangeObj(id);
                    }, null);

                });
            }
            else {
                exchangeBtn.GetComponentInChildren<Text>().text = "材料不足";
                // GetComponentInChildren looks at the button itself first, so this greys the first
                // Image found there.
                exchangeBtn.GetComponentInChildren<Image>().color = Color.gray;
            }
        }
    }


    /// <summary>
    /// Sends the row id encrypted as "id". The reply goes to maichu_resultHandler.
    /// </summary>
    private void ExchangeObj(string id)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm pForm = new WWWForm();
        pForm.AddField("id", JHCodeUtil.Encrypt(id.ToString(), AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(maichu_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.sureBzdh, pForm);
    }
    /// <summary>
    /// On success it removes each dele entry's count from the local inventory, shows the rewards,
    /// and rebuilds the rows from this same reply's data so the requirement states reflect the new
    /// inventory.
    /// </summary>
    private void maichu_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        //user_wupin_list转换
        JsonData dataDele = jd["dele"];
        for (int i = 0; i < dataDele.Count; i++)
        {
            string wpId = JHJsonUtils.optionString(dataDele[i], "id");
            int count = JHJsonUtils.optionInt(dataDele[i], "ct");
            JHDataTools.removeUserWuPin(wpId, count);
        }
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
        refreshBZUI(jd);
    }
}
