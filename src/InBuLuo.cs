/*
 * Runs a tribe screen in which a tab switcher shows one panel at a time, and most tabs load their
 * contents from the server when opened. The other public methods are button handlers for removing
 * members, appointments, building, approving applications, shop exchanges, raids, salary and the
 * tribe notice. Every request follows one pattern: show the loading overlay, encrypt each form
 * field with JHCodeUtil.Encrypt and AppGlobal.MMKey, subscribe a handler on a new HtppUtil, then
 * post to AppGlobal.SERVER_IP plus a ServerAction path. Each handler closes the overlay, stops on
 * a WWW error or null JSON, and treats a "state" of "1" as success. Row clicks store ids in fields
 * such as currentBlUid, which the later dialog actions read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using UnityEngine.EventSystems;
/**
 * 部落界面逻辑处理
 * */
public class InBuLuo : MonoBehaviour {
    /// <summary>
    /// Receives the race sprite loaded from the "zhongzu/" resource folder in
    /// buLuoInfo_resultHandler.
    /// </summary>
    public Image zhongZuIcon;
    /// <summary>
    /// Salary button found in Awake. It is shown when the info response has isLq "0" and hidden
    /// again after a successful claim in lqxs_resultHandler.
    /// </summary>
    private GameObject lqgzGameObj;
    /// <summary>
    /// Rank labels indexed by a member's numeric zhiweiLv, so the server must send 0 to 4; any
    /// other value throws IndexOutOfRangeException while the member rows are being built.
    /// </summary>
    public static readonly string[] zhiweiLevel = new string[] {
        "无",
        "酋长",
        "小酋长",
        "勇者",
        "村民"
    };
    /// <summary>
    /// Notice exactly as last received, including the "∮" separator and the appended signature;
    /// bianJiNotice edits only the part before the first "∮".
    /// </summary>
    private string ggTxt = string.Empty;
    /// <summary>
    /// Although serialized, this reference is replaced in Awake by the InputField found under
    /// noticeText.
    /// </summary>
    [SerializeField]
    private InputField inputField;
    [SerializeField]
    private Text noticeText;

    //活动图标显示控制
    private HttpGetMsg HGM;

    /// <summary>
    /// Sibling object named "nociteUI" under this object's parent; it holds the notice text, the
    /// editor and the edit buttons.
    /// </summary>
    private GameObject noticeUI;

    /// <summary>
    /// Notice edit buttons, made visible in buLuoInfo_resultHandler only when the player's zhiweiLv
    /// is 1 or 2.
    /// </summary>
    private GameObject btns;

    public GameObject chengyuanGm;
    public GameObject jianSheGm;
    public GameObject shenQingGm;
    public GameObject shopGm;
    public GameObject ziyuanQiangDuo;
    /// <summary>
    /// Panel currently shown by click; click hides it before switching, and OnDisable hides it as
    /// well.
    /// </summary>
    private GameObject currentGm;
    public Text buLuoInfoTxt;
    public Text blNameTxt;

    /// <summary>
    /// Caches UI references once, before OnEnable first runs and fires its requests.
    /// </summary>
    void Awake()
    {
        UM = AppGlobal.UM;
        HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        var o = currentGongXianTxt.transform.parent.Find("content");
        // Item ids, assigned in order to the children of the shop's "content" node; that node must
        // have no more than eight children, or index runs past the array.
        string[] itemMingz = { "2003", "21", "25", "28", "12", "1004", "7100", "2001" };
        int index = 0;
        foreach (Transform d in o)
        {
            d.Find("Image").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(itemMingz[index], false);
            index++;
        }

        lqgzGameObj = transform.Find("dg/buLuoInfo/Button").gameObject;

        // noticeText and inputField are reassigned here from the hierarchy, which overrides any
        // values set in the inspector.
        noticeUI = transform.parent.Find("nociteUI").gameObject;
        noticeText = noticeUI.transform.Find("notice").GetComponent<Text>();
        inputField = noticeText.transform.Find("InputField").GetComponent<InputField>();
        btns = noticeUI.transform.Find("btns").gameObject;
        
    }
    //显示王者扩容页面
    public void showWZCK(Transform t)
    {
        // Sets the manager's parent to t before instantiating the "dialog/blck" prefab through
        // that same manager.
        AppGlobal.UM.setParent(t);
        AppGlobal.UM.instenceGm("dialog/blck");
    }
    
    void OnEnable()
    {
        // Points currentGm at the info panel before calling click(0), because click first calls
        // SetActive(false) on currentGm and would throw if the field were still null on the first
        // enable.
        currentGm = buLuoInfoTxt.transform.parent.parent.gameObject;
        click(0);

        // The notice is fetched again on every enable, alongside the info request that click(0)
        // sends.
        startShowNotice();
        // Each of the three badges follows one rule: a positive count under its key in the shared
        // red-point data shows the badge on its button, and anything else removes it.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blzzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.FindChild("blPk"), new Vector3(78, 0, 1), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.FindChild("blPk"));
        }
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blbsResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.FindChild("blBoss"), new Vector3(78, 0, 1), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.FindChild("blBoss"));
        }
        
        // The salary badge is also removed, and its key cleared, in lqxs_resultHandler after a
        // successful claim.
        if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(transform.FindChild("dg/buLuoInfo/Button"), new Vector3(70, 16, 1), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(transform.FindChild("dg/buLuoInfo/Button"));
        }
    }
    /// <summary>
    /// Assigned from AppGlobal.UM in Awake; some methods use AppGlobal.UM directly instead, which
    /// refers to the same object.
    /// </summary>
    private UIUtilManager UM;
    /*
        *  按钮点击选项 0基本信息 1成员列表 2建设信息 3店铺 4申请信息 5抢夺 6部落战 7部落boss
    */
    public void click(int typeId)
    {
        // Cases 0 to 5 swap the visible panel and, except for case 2, request its data. Cases 6
        // and 7 open dialogs without touching currentGm, and any other value does nothing.
        switch (typeId)
        {
            case 0:
                currentGm.SetActive(false);
                currentGm = buLuoInfoTxt.transform.parent.parent.gameObject;
                currentGm.SetActive(true);
                getBuLuoInFo();
                break;
            case 1:
                currentGm.SetActive(false);
                currentGm = chengyuanGm;
                currentGm.SetActive(true);
                getBuLuoChengYuan();
                break;
            case 2:
                currentGm.SetActive(false);
                currentGm = jianSheGm;
                currentGm.SetActive(true);
                break;
            case 3:
                currentGm.SetActive(false);
                currentGm = shopGm;
                currentGm.SetActive(true);
                selectCanGongXian();
                break;
            case 4:
                currentGm.SetActive(false);
                currentGm = shenQingGm;
                currentGm.SetActive(true);
                getShenQing();
                break;
            case 5:
                currentGm.SetActive(false);
                currentGm = ziyuanQiangDuo;
                currentGm.SetActive(true);
                getQiangDuoList();
                break;
            case 6:
                // Opens the fight dialog under Window/dialog and passes it the tribe id and name.
                // The name is only filled in after the info request has returned. Unity delays
                // Destroy until the end of the frame, so destroying this screen's grandparent last
                // does not cut the assignments short.
                GameObject di = GameObject.Instantiate(Resources.Load<GameObject>("dialog/banpaiFight"));
                di.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
                FightOfFaction bpF = di.GetComponent<FightOfFaction>();
                bpF.buluoId = UM.blId;
                bpF.buluoName = blNameTxt.text;
                GameObject.Destroy(this.transform.parent.parent.gameObject);
                break;
            case 7:
                // The boss dialog is parented to this screen, so it is destroyed together with the
                // screen.
                GameObject boss = GameObject.Instantiate(Resources.Load<GameObject>("dialog/buluoboss"));
                boss.transform.SetParent(this.transform, false);
                break;
        }
    }
    void OnDisable()
    {
        // Hiding the active panel means the next OnEnable starts cleanly from the info panel.
        currentGm.SetActive(false);
    }
    /**
     * 获取部落基本信息
     * */
    private void getBuLuoInFo()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        gh.resultHandler += buLuoInfo_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.buLuoInfo, form);
    }
    /// <summary>
    /// Builds the info text, the race icon and the salary and notice-button visibility from the
    /// response.
    /// </summary>
    void buLuoInfo_resultHandler(WWW www, JsonData jd)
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

        var jiacheng =  jd["jiachengArr"];
        
        jd = jd["data"];
        // The race code is mapped to a name, which is used both as the sprite resource name and in
        // the info text.
        string zhonghzu = JhDataInfo.getZhongzu(jd["zhongzu"].ToString());
        zhongZuIcon.overrideSprite = Resources.Load<Sprite>("zhongzu/" + zhonghzu);
        blNameTxt.text = jd["blName"].ToString();

        int lv = int.Parse(jd["lv"].ToString());
        // Member cap grows by 10 per level from 40, so level 1 allows 40 members and level 3
        // allows 60.
        int mlv = 40 + (lv - 1) * 10;

        // The bonus is level times vals, and ranks 1 and 2 get one extra step. With vals 0.5 at
        // level 4, a villager sees 2 and a chief sees 2.5.
        float size = float.Parse(jiacheng["vals"].ToString());
        int maxLeveL = int.Parse(jd["zhiweiLv"].ToString());
        float currentSize = lv * size;
        if (maxLeveL == 1 || maxLeveL == 2)
        {
            currentSize += size;
            
            btns.SetActive(true);
        }
        else
        {
            btns.SetActive(false);
        }
        // This only ever shows the salary button; for any other isLq value it keeps whatever
        // visibility it already had.
        if (jd["isLq"].ToString() == "0")
        {
            
            lqgzGameObj.SetActive(true);
        }
        // The JsonData values are concatenated through their ToString, so numbers appear as the
        // server sent them.
        buLuoInfoTxt.text = "部落：" + jd["blName"] + "\n酋长:" + jd["nickName"] + "\n种族:" + zhonghzu + "\n等级:" + lv + "(" + jd["exp"] + "/" + jd["needExp"] + ")\n成员数量:" + jd["ct"] + "/" + mlv + "\n当前加成：" + jiacheng["name"] + "+" + currentSize + "\n资源:" + jd["ziyuan"];
    }
    /// <summary>
    /// Uid of the member row clicked last; it stays null until a row is clicked and is read by
    /// tiChuBuLuo, renMing and chengyuanInfoClcik.
    /// </summary>
    private string currentBlUid;
     /**
     * 获取部落成员
     * */
    private void getBuLuoChengYuan()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        gh.resultHandler += buLuoChengYuan_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.buLuoChengYuan, form);
    }
    public Transform itemParent;
    public GameObject item;
    /// <summary>
    /// Rebuilds the member list from the "data" array, one instantiated item per member.
    /// </summary>
    void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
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
        // Destroy is deferred until the end of the frame, so childCount and the child indices stay
        // stable while this loop runs, and the old rows vanish before the new ones render.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            Destroy(itemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData chengyuan = jd["data"]; ;
            for (int i = 0; i < chengyuan.Count; i++)
            {
                GameObject go = GameObject.Instantiate(item);
                go.transform.SetParent(itemParent, false);
                Text mingci = go.transform.FindChild("mingci").GetComponent<Text>();
                mingci.text = chengyuan[i]["level"].ToString();
                Text ncName = go.transform.FindChild("val1").GetComponent<Text>();
                string ncNamen = chengyuan[i]["nickName"].ToString();
                ncName.text = ncNamen;

                // Maps the numeric rank to its label through zhiweiLevel; for example, 1 shows
                // "酋长".
                string zhiweiLv = zhiweiLevel[int.Parse(chengyuan[i]["zhiweiLv"].ToString())];
                Text zhiwei = go.transform.FindChild("val2").GetComponent<Text>();
                zhiwei.text = zhiweiLv;

                Text gxd = go.transform.FindChild("val3").GetComponent<Text>();
                gxd.text = chengyuan[i]["gongxian"].ToString();

                Text zhougx = go.transform.FindChild("val4").GetComponent<Text>();
                zhougx.text = chengyuan[i]["zhouGongXian"].ToString();

                Text zuijinup = go.transform.FindChild("val5").GetComponent<Text>();
                zuijinup.text = chengyuan[i]["lastTime"].ToString();

                // The uid and the name are copied into per-iteration locals so that each row's
                // click closure captures its own member, not the last one.
                string crurruid = chengyuan[i]["uid"].ToString();
                go.GetComponent<Button>().onClick.AddListener(delegate
                {
                    currentBlUid = crurruid;
                    zhuChuText.text = ncNamen;
                    // Opens the member action dialog, from which removal, appointment and the info
                    // view all act on currentBlUid.
                    UM.setActiveForAnim(zhuChuGM, true, 0, true);
                });
            }
        }

    }
    /// <summary>
    /// Shows the notice panel and then fetches its text; OnEnable calls this on every enable.
    /// </summary>
    public void startShowNotice()
    {
        AppGlobal.UM.showGmScritp.showGM(noticeUI);
        getNotice();
    }
    #region 踢出部落
    public GameObject zhuChuGM;
    public Text zhuChuText;
    /// <summary>
    /// Closes the member dialog first, so it is dismissed even when no member has been selected.
    /// </summary>
    public void tiChuBuLuo()
    {
        UM.setActiveForAnim(zhuChuGM, false, 0, true);
        if (currentBlUid == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("tiChuUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        gh.resultHandler += tiChuBuLuo_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.tiChuBuLuo, form);
    }
    /// <summary>
    /// The server message is shown on success and on failure alike; only success closes the dialog
    /// and reloads the member list through click(1).
    /// </summary>
    void tiChuBuLuo_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        zhuChuGM.SetActive(false);
        click(1);

    }
    #endregion
    #region 部落建设
    public GameObject shuLianDuGm;
    /// <summary>
    /// Stores the build type for goJianShe and opens the dialog that calls it with a race string.
    /// </summary>
    public void jianShe(int jianSheType)
    {
        currentJianSheType = jianSheType;
        UM.setActiveForAnim(shuLianDuGm, true, 0, true);
    }
    /// <summary>
    /// Only build type 0 closes the dialog before posting; for other types it stays open. The type
    /// is sent as its decimal string.
    /// </summary>
    public void goJianShe(string zhongzu)
    {
        if (currentJianSheType == 0)
        {
            UM.setActiveForAnim(shuLianDuGm, false, 0, true);
        }
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("jianSheType", JHCodeUtil.Encrypt(currentJianSheType + "", AppGlobal.MMKey));
        form.AddField("zhongzu", JHCodeUtil.Encrypt(zhongzu, AppGlobal.MMKey));
        gh.resultHandler += jianShe_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.jianShe, form);
    }
    /// <summary>
    /// On success, refreshes the gold and diamond labels and replaces UserInfoJH.ShuLianDus with
    /// the response's shulianArr.
    /// </summary>
    void jianShe_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        UM.jinBi.text = jd["jinbi"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();

        UserInfoJH.ShuLianDus = jd["shulianArr"];
    }

    #endregion

    #region 审批申请
    public Transform addItemParent;
    public GameObject shenQingItem;
    public GameObject shenQingDig;
    public Text shenQingItemTitle;
    /// <summary>
    /// Requests pending join applications for the current tribe.
    /// </summary>
    void getShenQing()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        gh.resultHandler += buLuoShenQing_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.buLuoShenQing, form);
    }
    /// <summary>
    /// Rebuilds the application list in the same way as the member list. Here val2 shows the
    /// applicant's vipLevel and val3 shows mingWang.
    /// </summary>
    void buLuoShenQing_resultHandler(WWW www, JsonData jd)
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
        for (int i = 0; i < addItemParent.childCount; i++)
        {
            Destroy(addItemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData chengyuan = jd["data"]; ;
            for (int i = 0; i < chengyuan.Count; i++)
            {
                GameObject go = GameObject.Instantiate(shenQingItem);
                go.transform.SetParent(addItemParent, false);
                Text mingci = go.transform.FindChild("mingci").GetComponent<Text>();
                mingci.text = chengyuan[i]["level"].ToString();
                Text ncName = go.transform.FindChild("val1").GetComponent<Text>();
                string ncNamen = chengyuan[i]["nickName"].ToString();
                ncName.text = ncNamen;

                string vipLv = chengyuan[i]["vipLevel"].ToString();
                Text zhiwei = go.transform.FindChild("val2").GetComponent<Text>();
                zhiwei.text = vipLv;

                Text gxd = go.transform.FindChild("val3").GetComponent<Text>();
                gxd.text = chengyuan[i]["mingWang"].ToString();

                // The applicant uid and tribe id are captured per row and stored on click for
                // optShenQing to use.
                string crurruid = chengyuan[i]["uid"].ToString();
                string cbid = chengyuan[i]["blid"].ToString();
                go.GetComponent<Button>().onClick.AddListener(delegate
                {
                    currentShenQinUid = crurruid;
                    currentBlId = cbid;
                    shenQingItemTitle.text = ncNamen;
                    UM.setActiveForAnim(shenQingDig, true, 0, true);

                });
            }
        }
    }
    /// <summary>
    /// currentShenQinUid and currentBlId are set by application row clicks, and both must be
    /// non-null before optShenQing posts.
    /// </summary>
    private string currentShenQinUid;
    private string currentBlId;
    /// <summary>
    /// Set by jianShe and read by goJianShe.
    /// </summary>
    private int currentJianSheType;
    /// <summary>
    /// Armed by the first chief-transfer click and cleared by wtime after 1.2 seconds.
    /// </summary>
    private bool isZhuanQiuZHang;
    /// <summary>
    /// Closes the application dialog, then sends the chosen applicant, tribe id and opType.
    /// </summary>
    public void optShenQing(int opType)
    {
        UM.setActiveForAnim(shenQingDig, false, 0, true);
        if (currentShenQinUid == null || currentBlId == null)
        {
            UM.messageRect.showMessage("你还未选择");
            return;
        }
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("sqUid", JHCodeUtil.Encrypt(currentShenQinUid, AppGlobal.MMKey));
        form.AddField("blId", JHCodeUtil.Encrypt(currentBlId, AppGlobal.MMKey));
        form.AddField("opType", JHCodeUtil.Encrypt(opType + "", AppGlobal.MMKey));
        gh.resultHandler += optShenQing_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.optShenQing, form);
    }
    /// <summary>
    /// The application list is reloaded through click(4) whatever the state, so the list refreshes
    /// after both accepted and rejected operations.
    /// </summary>
    void optShenQing_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }
    #endregion
    #region 退出部落
    /// <summary>
    /// Asks for confirmation and calls exitBuLuo only when the player confirms.
    /// </summary>
    private void exitBuLuoClick() {
        UM.dialogisOK.openDialog("确定退出部落？", "确定", "取消", exitBuLuo, null);
    }
    /// <summary>
    /// Posts an empty form.
    /// </summary>
    public void exitBuLuo()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        gh.resultHandler += exitBuLuo_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.exitBuLuo, form);
    }
    void exitBuLuo_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // On success, marks the player as having no tribe by setting blId to "0", then destroys
        // the whole screen through its grandparent.
        UM.blId = "0";
        GameObject.Destroy(transform.parent.parent.gameObject);
    }
    #endregion

    #region 任命
    public GameObject renMingP1;
    public GameObject renMingP2;
    /// <summary>
    /// Closes the confirmation window for the chief transfer 1.2 seconds after it opens.
    /// </summary>
    IEnumerator wtime()
    {
        yield return new WaitForSeconds(1.2f);
        isZhuanQiuZHang = false;
    }
    /// <summary>
    /// Type 1 needs two clicks within 1.2 seconds: the first arms isZhuanQiuZHang and shows the
    /// warning, and a second click while the flag is still set posts the request. Any other type
    /// posts at once, targeting currentBlUid.
    /// </summary>
    public void renMing(int type)
    {
        if (type == 1 && !isZhuanQiuZHang)
        {
            isZhuanQiuZHang = true;
            StartCoroutine(wtime());
            UM.messageRect.showMessage("你确定要转让酋长之位？，在1秒内再次点击以确定");
            return;
        }
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("type", JHCodeUtil.Encrypt(type + "", AppGlobal.MMKey));
        form.AddField("taUid", JHCodeUtil.Encrypt(currentBlUid, AppGlobal.MMKey));
        gh.resultHandler += renMingBuLuo_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.renMingBuLuo, form);

    }
    /// <summary>
    /// On success, hides the appointment dialog, resets which of its two pages shows, and reloads
    /// the member list.
    /// </summary>
    void renMingBuLuo_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        renMingP2.transform.parent.gameObject.SetActive(false);
        renMingP1.SetActive(true);
        renMingP2.SetActive(false);

        click(1);
    }
    #endregion

    #region 部落商店
    /// <summary>
    /// Also used in Awake as the anchor for finding the shop's "content" item list.
    /// </summary>
    public Text currentGongXianTxt;
    /**
     * 获取可用贡献度
     * 
     * */
    public void selectCanGongXian()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        gh.resultHandler += selectCanGongXian_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.selectCanGongXian, form);
    }
    void selectCanGongXian_resultHandler(WWW www, JsonData jd)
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
        currentGongXianTxt.text = "当前可用贡献度：" + jd["canGongXian"].ToString();
    }

    /// <summary>
    /// Asks for confirmation first; the lambda captures type so ExchangeGood receives the value of
    /// the button that was clicked.
    /// </summary>
    public void buyGoods(int type)
    {
        AppGlobal.UM.dialogisOK.openDialog("是否确定兑换该物品?", "确定", "取消", delegate
        {
            ExchangeGood(type);
        }, null);
    }
    private void ExchangeGood(int type)
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("type", JHCodeUtil.Encrypt(type + "", AppGlobal.MMKey));
        gh.resultHandler += buyGoods_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.buyGoods, form);
    }
    /// <summary>
    /// On success, adds the received items from the full response, plays a sound and shows the
    /// remaining contribution returned as "gongxian".
    /// </summary>
    void buyGoods_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        JHDataTools.addUserWuPin(jd);
        UM.playAudio(UM.audioManager.b_god, false);
        currentGongXianTxt.text = "当前可用贡献度：" + jd["gongxian"].ToString();
    }
    #endregion

    #region 部落战

    private Transform currentZhanGongBg;
    public Transform qiangduoItemParent;
    public GameObject qiangduoItem;
    public Text blQiangTitleTxt;
    /**
     * 获取可以抢夺的列表
     * */
    public void getQiangDuoList()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        gh.resultHandler += getQiangDuoList_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.getQiangDuoList, form);
    }
    /// <summary>
    /// Shows the tribe's own resources in the title, then builds one row per target; each row's
    /// val3 button raids that row's id.
    /// </summary>
    void getQiangDuoList_resultHandler(WWW www, JsonData jd)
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
        for (int i = 0; i < qiangduoItemParent.childCount; i++)
        {
            Destroy(qiangduoItemParent.GetChild(i).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            blQiangTitleTxt.text = "当前部落资源:" + jd["ziyuan"].ToString();
            JsonData chengyuan = jd["data"];
            for (int i = 0; i < chengyuan.Count; i++)
            {
                GameObject go = GameObject.Instantiate(qiangduoItem);
                go.transform.SetParent(qiangduoItemParent, false);
                Text ncName = go.transform.FindChild("nickName").GetComponent<Text>();
                ncName.text = chengyuan[i]["nickName"].ToString();
                Text blName = go.transform.FindChild("val1").GetComponent<Text>();
                blName.text = chengyuan[i]["blName"].ToString();
                Text lvtxt = go.transform.FindChild("val2").GetComponent<Text>();
                lvtxt.text = chengyuan[i]["level"].ToString();
                Button btn = go.transform.FindChild("val3").GetComponent<Button>();
                // The target id is copied per iteration so each button's closure raids its own
                // row.
                string tuid = chengyuan[i]["id"].ToString();
                btn.onClick.AddListener(
                    delegate
                    {
                        blQiangDuo(tuid);
                    });
            }
        }

    }
    /**
     * 抢夺
     * */
    public void blQiangDuo(string tuid)
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("tuid", JHCodeUtil.Encrypt(tuid, AppGlobal.MMKey));
        gh.resultHandler += blQiangDuo_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.blQiangDuo, form);
    }
    /// <summary>
    /// Starts the fight replay with the names [own nickname, opponent nickname]. currentMaoXianLv
    /// is set to -1 just before startPK, and the callback passed to it reloads the raid list.
    /// </summary>
    void blQiangDuo_resultHandler(WWW www, JsonData jd)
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
        var xx = new string[] { UM.nickName.text, jd["nickName"].ToString() };
        UM.PC.currentMaoXianLv = -1;
        UM.PC.startPK(jd, xx, delegate {
            getQiangDuoList();
        }, -1, 0);
        // On a win ("shengli" of "1"), the reward panel is activated right after startPK and shows
        // the gained contribution and resources.
        if (jd["shengli"].ToString() == "1")
        {

            UM.PC.JL.gameObject.SetActive(true);


            UM.PC.JL.expTxt.text = "贡献+" + jd["gongxian"].ToString();
            UM.PC.JL.jinbiTxt.text = "资源+" + jd["ziyuan"].ToString();

        }
    }
    #endregion

    #region 查看成员信息
    /// <summary>
    /// Opens the profile of the member selected last; currentBlUid is null if no row has been
    /// clicked.
    /// </summary>
    public void chengyuanInfoClcik()
    {
        UM.SUI.showUsInfo(currentBlUid);
    }
    #endregion

    #region 清空所有申请
    /// <summary>
    /// Posts an empty form; the handler reloads the application list through click(4) whatever the
    /// outcome.
    /// </summary>
    public void clearAllSq()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        gh.resultHandler += clearsq_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.clearAllSq, form);
    }
    void clearsq_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        click(4);
        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }

  
    #endregion

    /// <summary>
    /// Confirms the salary claim and calls lqxsOk only if the player accepts.
    /// </summary>
    public void lqxs()
    {
        
        UM.dialogisOK.openDialog("确定领取今日工资？(建议在21:00后领取,部落资源越多薪水越高噢！)", "领取", "取消", lqxsOk, null);
    }
    public void lqxsOk()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        gh.resultHandler += lqxs_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.lqblgz, form);
    }
    /// <summary>
    /// On success, updates gold, hides the claim button, plays the sound, removes the badge and
    /// clears "blgzResult" in the red-point data that OnEnable checks.
    /// </summary>
    void lqxs_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();

            lqgzGameObj.SetActive(false);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_god, false);
            AppGlobal.UM.DestoryTipsHas(transform.FindChild("dg/buLuoInfo/Button"));
            GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["blgzResult"] = null;
        }
    }
    #region 获取公告
    void getNotice()
    {
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        gh.resultHandler += getNotice_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.getNotice, form);
    }
    /// <summary>
    /// Keeps the raw notice in ggTxt and displays it with every "∮" removed, so "Hi\n∮  -Ann" shows
    /// as "Hi\n  -Ann".
    /// </summary>
    void getNotice_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            ggTxt = jd["notice"].ToString();
            noticeText.text = ggTxt.Replace("∮","");
        }
        else
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }

    }
    /**
     * 编辑公告
     * */
    public void bianJiNotice()
    {
        noticeText.enabled = false;
        inputField.gameObject.SetActive(true);
        inputField.text = ggTxt.Split('∮')[0].Replace("\n","");
    }
    /// <summary>
    /// If the editor is closed, this opens it and asks the player to edit first. The typed text may
    /// hold at most 127 characters. Any "∮" typed is turned into "*" so the appended signature
    /// separator stays the only one, and then the newline, "∮", padding and the player's nickname
    /// are added.
    /// </summary>
    public void tiJiaoNotice()
    {
        if (!inputField.gameObject.activeSelf)
        {
            bianJiNotice();
            AppGlobal.UM.messageRect.showMessage("请先编辑公告！");
            return;
        }
        if (inputField.text.Length >= 128)
        {
            AppGlobal.UM.messageRect.showMessage("不能超过128个字符");
            return;
        }
        string noticeStr = inputField.text.Replace("∮","*");
        noticeStr = noticeStr + "\n∮             -" + AppGlobal.UM.nickName.text;
        UM.loding.showLoding();
        HtppUtil gh = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("notice", JHCodeUtil.Encrypt(noticeStr, AppGlobal.MMKey));
        form.AddField("blId", JHCodeUtil.Encrypt(UM.blId, AppGlobal.MMKey));
        gh.resultHandler += tjnotice_resultHandler;
        gh.post(AppGlobal.SERVER_IP + ServerAction.tjBlNotice, form);
    }
    /// <summary>
    /// On success, ggTxt holds only the typed text, without the signature, until the next getNotice
    /// replaces it. The label shows the input up to any "∮", and the editor closes.
    /// </summary>
    void tjnotice_resultHandler(WWW www, JsonData jd)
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
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString()=="1")
        {
            ggTxt = inputField.text;
            noticeText.text = inputField.text.Split('∮')[0];
            noticeText.enabled = true;
            inputField.gameObject.SetActive(false);
        }
    }
    #endregion
}
