/*
 * Runs a monster training-pairing screen: it fetches the player's own posted monster plus a page
 * of candidates, lists them, and lets the player post a monster, pair with a candidate, collect
 * the result or take the monster back. Each action posts a form through HtppUtil and handles the
 * reply in its own result handler, which checks the network error and null JSON before branching
 * on the "state" string. Successful replies mostly go through updateUI, which resets the screen
 * and rebuilds it, so training-view changes must come after it. The countdown field cold is set by
 * handlers and ticked by updateTime.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using System.Collections.Generic;
using DG.Tweening;

public class JiaoPei : MonoBehaviour
{

    /// <summary>
    /// 玩家自己挂上来的生物
    /// </summary>
    Transform playerMon;

    /// <summary>
    /// 已经挂上生物，在交配
    /// </summary>
    bool haveHangUp;

    Text showLookText;
    /// <summary>
    /// Status title over the pairing picture; it reads empty, waiting or training depending on the
    /// last reply.
    /// </summary>
    Text stateText;
    /// <summary>
    /// Hint text inside the empty-list prompt; updateUI also reuses it for invite and training
    /// notices.
    /// </summary>
    Text listTips;

    /// <summary>
    /// 生物成功配对相关UI
    /// </summary>
    #region
    int currentPage = 0;

    /// <summary>
    /// Number of candidates in the last reply; nextPage reads it to decide whether another page
    /// exists.
    /// </summary>
    int currentCount = 0;

    GameObject jiaopeiUi;
    Image model1;
    Image model2;

    Image WaitModel;

    Text jpleftTime;
    /// <summary>
    /// Remaining training time in seconds, set from the reply's "second" field and lowered by
    /// updateTime once per second until it reaches zero.
    /// </summary>
    int cold;

    #endregion

    /// <summary>
    /// 自动挂上生物相关UI
    /// </summary>
    #region
    bool canShowdialog;

    /// <summary>
    /// 提示更换训练生物
    /// </summary>
    bool canShowSureJPUI;

    GameObject sureRefreshObj;
    Text jpShow;
    /// <summary>
    /// Looping pulse on the refresh result image, built paused in Awake and started by
    /// showSureRefresh.
    /// </summary>
    Sequence sq;
    #endregion

    /// <summary>
    /// 配对列表展示提示
    /// </summary>
    GameObject propt;
    /// <summary>
    /// Collect button, shown when the reply says the player's monster is training.
    /// </summary>
    Button lingQuBt;

    /// <summary>
    /// 配对列表项
    /// </summary>
    public Transform jiaoPeiItem;
    /// <summary>
    /// Container for list items; clear destroys its children before each rebuild.
    /// </summary>
    public Transform jpParent;

    /// <summary>
    /// Selection dialog from the last showSelect call; hangUpCW_resultHandler calls noClick on it
    /// after each reply that passes the error and null checks.
    /// </summary>
    CoMonSelectUI comSelectUI;

    /// <summary>
    /// Id picked in the selection dialog, or "-1" when none; the post handler removes this id from
    /// the local monster collection.
    /// </summary>
    string currentUserMid = "-1";

    /// <summary>
    /// Id of the player's monster currently shown as waiting, or "-1"; clickShowSelfMon passes it
    /// on as is.
    /// </summary>
    string currentShowMonId = "-1";
    // Use this for initialization
    void Awake ()
	{
		// All child lookups are path based, so renaming or moving these children in the prefab
		// makes Find return null and the following GetComponent call throw.
		playerMon = transform.Find ("bg/playerMon");
		showLookText = transform.Find ("bg/JPAndXZ/Text").GetComponent<Text> ();

        #region
        jiaopeiUi = transform.Find("bg/jiaopeitu").gameObject;
        jpleftTime = jiaopeiUi.transform.Find("Text").GetComponent<Text>();
        model1 = jiaopeiUi.transform.Find("Image/model1").GetComponent<Image>();
        model2 = jiaopeiUi.transform.Find("Image/model2").GetComponent<Image>();
        #endregion

        #region 
        jpShow = transform.Find("bg/jpShow").GetComponent<Text>();
        sureRefreshObj = transform.Find("SureRefresh").gameObject;
        propt = transform.Find ("bg/propt").gameObject;
        lingQuBt = transform.Find ("bg/lingQu").GetComponent<Button> ();
        stateText = transform.Find ("bg/jiaopeitu/title").GetComponent<Text> ();

        // WaitModel is the same image that updateUI later fills with the waiting monster's model.
        WaitModel = playerMon.FindChild ("img").GetComponent<Image> ();

		listTips = transform.FindChild ("bg/propt/jpShow").GetComponent<Text> ();

        Transform transimg = sureRefreshObj.transform.FindChild("bg/pan/Image");
        sq = DOTween.Sequence();
         // One random duration between 0.3 and 0.8 seconds is shared by the pulse and the idle
         // tweens below; for example 0.5 gives a one-second pulse cycle and a one-second half
         // swing for model1.
         var time=UnityEngine.Random.Range(0.3f,0.8f);
         var tw1 = transimg.DOScale(new Vector3(1f,0.98f,1f), time);
         var tw2=transimg.DOScale(new Vector3(1f,1f,1f), time);
         sq.Append(tw1);
         sq.Append(tw2);
         // Paused here so the pulse runs only once showSureRefresh calls Play; SetLoops(-1)
         // repeats it without end.
         sq.Pause();
         sq.SetLoops(-1);

         // Endless yoyo scaling on Y gives the models a breathing motion; the different durations
         // keep the two models out of step.
         model1.rectTransform.DOScaleY(0.98f,time+0.5f).SetLoops(-1,LoopType.Yoyo);
         model2.rectTransform.DOScaleY(0.97f,time+0.9f).SetLoops(-1,LoopType.Yoyo);
         WaitModel.rectTransform.DOScaleY(0.98f,time+0.5f).SetLoops(-1,LoopType.Yoyo);
        #endregion
    }

    /// <summary>
    /// Runs on every opening: re-arms the one-time no-monster dialog, goes back to the first page,
    /// restarts the countdown coroutine, which Unity stops when the object is disabled, and fetches
    /// fresh data.
    /// </summary>
    void OnEnable(){
		canShowdialog = true;
		canShowSureJPUI = true;
        currentPage = 0;
        StartCoroutine("updateTime");
        getMonInfo ();
	}

    public void close(){
        AppGlobal.UM.destroyGm(this.gameObject);
    }

    /// <summary>
    /// Refreshes the countdown text every second and never exits on its own; for example cold =
    /// 3725 shows 01时02分05秒, then 3724 a second later, and at zero it stays at 00时00分00秒.
    /// </summary>
    IEnumerator updateTime() {
        while (true)
        {
            int hour = cold / 3600;
            int min = cold % 3600 / 60;
            int sec = cold % 60;
            jpleftTime.text = "剩余时间\n" + hour.ToString("D2") + "时" + min.ToString("D2") + "分" + sec.ToString("D2") + "秒";
            yield return new WaitForSeconds(1);
            if (cold > 0) {
				cold -- ;
			}
        }
    }

	/// <summary>
	/// Requests the page in currentPage; the page number is passed through JHCodeUtil.Encrypt with
	/// AppGlobal.MMKey like the other request fields, and the loading indicator stays up until the
	/// handler closes it.
	/// </summary>
	void getMonInfo(){
        AppGlobal.UM.loding.showLoding ();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("page",JHCodeUtil.Encrypt(currentPage.ToString(),AppGlobal.MMKey));
        htppUtil.resultHandler += selectJiaoPeiInfo_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.selectJiaoPeiInfo,form);
	}

	/// <summary>
	/// Handles the page reply: updateUI rebuilds the screen first, then, if the player's monster
	/// has a nonzero isJp, the training view is laid on top with the countdown from "second" and
	/// both models showing that monster's image.
	/// </summary>
	void selectJiaoPeiInfo_resultHandler(WWW www, JsonData jd){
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
            updateUI(jd);
            JsonData arr = jd["data"];
            JsonData playerData = jd["playerData"];
            //如果自己的生物在训练
            if (playerData.Count > 0 && JHJsonUtils.optionInt(playerData[0],"isJp") != 0)
            {
                cold = JHJsonUtils.optionInt(jd, "second");
                stateText.text = "训练中";

                jpleftTime.gameObject.SetActive(true);
                model1.gameObject.SetActive(true);
                model2.gameObject.SetActive(true);
                model1.overrideSprite = JhUtils.getMonseterModel(playerData[0]["imageId"].ToString());
                model2.overrideSprite = JhUtils.getMonseterModel(playerData[0]["imageId"].ToString());
                model1.SetNativeSize();
                model2.SetNativeSize();
                lingQuBt.gameObject.SetActive(true);
            }
            // Asks at most once per opening whether to post a monster, since canShowdialog is
            // cleared here and only OnEnable sets it again.
            if (playerData.Count == 0 && canShowdialog)
            {
                canShowdialog = false;
                AppGlobal.UM.dialogisOK.openDialog("你暂未选择生物训练，是否挂上生物选择训练对象？", "确定", "取消", showSelect, null);
            }
            // The no-candidates notice appears only when the list is empty and the player's
            // monster is absent or not training.
            if (arr.Count == 0 && (playerData.Count == 0 || JHJsonUtils.optionInt(playerData[0],"isJp") == 0))
            {
                AppGlobal.UM.messageRect.showMessage("暂无合适的训练生物!");
            }
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
	}

	/// <summary>
	/// Resets each part of the screen to the empty state before applying the reply, so callers that
	/// want the training view must set it afterwards. Only playerData[0] is read: a nonzero agree
	/// shows the invite notice, an isJp of 0 shows the monster as waiting with its growth stats,
	/// and any other isJp locks the list and shows the collect button.
	/// </summary>
	void updateUI(JsonData jd){
		// Destroy is deferred to the end of the frame, so the old items still exist while the new
		// ones are added below.
		clear ();
		stateText.text = "空缺";

        jpleftTime.gameObject.SetActive(false);
        model1.gameObject.SetActive(false);
        model2.gameObject.SetActive(false);

        JsonData arr = jd["data"];
		JsonData playerData = jd["playerData"];
        
		playerMon.gameObject.SetActive (false);
        jpShow.gameObject.SetActive(true);

        showLookText.text = "发布训练生物";
		haveHangUp = false;
		currentShowMonId = "-1";
		listTips.text = "暂无合适生物";
		lingQuBt.gameObject.SetActive (false);
        //如果有记录，则代表有生物挂上来
        if (playerData.Count != 0)
        {
            haveHangUp = true;
            jpShow.gameObject.SetActive(false);
            if (JHJsonUtils.optionInt(playerData[0], "agree") != 0)
            {
                listTips.text = "正在发起训练邀请\n可选择取回取消邀请";
            }
            //如果该生物不在配对中
            if (JHJsonUtils.optionInt(playerData[0], "isJp") == 0)
            {
				stateText.text = "等待训练";
                string MonId = playerData[0]["MonId"].ToString();
                playerMon.gameObject.SetActive(true);
                playerMon.FindChild("img").GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(playerData[0]["imageId"].ToString());
                playerMon.FindChild("img").GetComponent<Image>().SetNativeSize();
                currentShowMonId = MonId;
                playerMon.FindChild("li").GetComponent<Text>().text = "力量成长:" + playerData[0]["liliangAdd"].ToString();
                playerMon.FindChild("min").GetComponent<Text>().text = "敏捷成长:" + playerData[0]["minjieAdd"].ToString();
                playerMon.FindChild("mo").GetComponent<Text>().text = "魔力成长:" + playerData[0]["moliAdd"].ToString();
                playerMon.FindChild("leftJpNum").GetComponent<Text>().text = "已训练次数:" + playerData[0]["canJPCount"].ToString();
            } else {
				listTips.text = "训练中，不能配对其他生物";
				lingQuBt.gameObject.SetActive (true);
			}
        }
        // Kept for nextPage, which treats fewer than 20 entries as the last page.
        currentCount = arr.Count;
        propt.SetActive(false);
        if (arr.Count == 0)
        {
            propt.SetActive(true);
        }

        for (int i = 0; i < arr.Count; i++)
        {
            Transform t = Instantiate(jiaoPeiItem);
            // MonId is declared inside the loop, so each button's lambda captures its own id
            // rather than the last one.
            string MonId = arr[i]["MonId"].ToString();
            t.SetParent(jpParent,false);
            t.FindChild("img").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(arr[i]["imageId"].ToString());
            // Clicking the item body opens the monster's details; the separate jiaoPei button
            // sends the pairing request.
            t.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.canMonsterInfo.getMonsterInfo(MonId);
            });
            t.FindChild("name").GetComponent<Text>().text = arr[i]["nickName"].ToString();
            t.FindChild("li").GetComponent<Text>().text = arr[i]["liliangAdd"].ToString();
            t.FindChild("min").GetComponent<Text>().text = arr[i]["minjieAdd"].ToString();
            t.FindChild("mo").GetComponent<Text>().text = arr[i]["moliAdd"].ToString();
            t.FindChild("jiaoPei").GetComponent<Button>().onClick.AddListener(()=>
            {
                jpWithMonId(MonId);
            });

        }
	}

	void clear(){
		foreach (Transform t in jpParent) {
			Destroy (t.gameObject);
		}
	}
	
	//用于玩家招募生物
	public void JPAndXZ(){
        showSelect();
    }

    /// <summary>
    /// Opens a new selection dialog loaded from Resources on each call, parented under this screen,
    /// passing hangUpJpCW and closeSelectMons as its callbacks.
    /// </summary>
    void showSelect(){
        currentUserMid = "-1";
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(hangUpJpCW, closeSelectMons, "请选择生物");
    }
    public void closeSelectMons() {
        currentUserMid = "-1";
    }

    /// <summary>
    /// Posts the chosen monster to the pairing board; an id of "-1" means nothing was picked and
    /// stops before any request.
    /// </summary>
    public void hangUpJpCW(string id) {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择训练生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("MonId", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        htppUtil.resultHandler += hangUpCW_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.hangUpJPCW, form);
    }

    /// <summary>
    /// State "1" means the monster was posted, so it leaves the local collection; state "2" also
    /// removes it but then adds the monster returned in "mos" under its userMoId. Both go back to
    /// the first page after updateUI has redrawn.
    /// </summary>
    void hangUpCW_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());

		//如果成功
        if (jd ["state"].ToString () == "1") {
			updateUI (jd);
            UserInfoJH.userMonsters.Remove(currentUserMid);
            currentPage = 0;
		}
		//加入到振兴生物中
		if (jd ["state"].ToString () == "2") {
			updateUI (jd);
			UserInfoJH.userMonsters.Remove (currentUserMid);
            Monsters mons = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mons.userMoId, mons);
            currentPage = 0;
        }
        // Runs for any state once the error and null checks pass, and needs comSelectUI set by an
        // earlier showSelect.
        comSelectUI.noClick();
    }

    //下一页记录
    public void nextPage() {
        // Example: on page 2 with 20 entries shown, this asks for page 3; with 12 entries shown
        // the page goes back to 0, the end notice appears, and the first page is fetched again.
        currentPage++;
        if (currentCount<20)
        {
            currentPage = 0;
            AppGlobal.UM.messageRect.showMessage("已经没有更多了");
        }
        getMonInfo();
    }

    //配对
    void jpWithMonId(string monId) {
        // Sends a pairing request carrying the chosen candidate's id, encrypted like the other
        // requests.
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("MonId", JHCodeUtil.Encrypt(monId, AppGlobal.MMKey));
        htppUtil.resultHandler += JpCWInfo_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.QQJp, form);
    }

    void JpCWInfo_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        // updateUI runs first because it hides the timer and models and resets the status; the
        // lines after it switch those back to the training view, with both models using the image
        // of playerData[0].
        if (jd["state"].ToString() == "1")
        {
            listTips.text = "正在训练中";
            currentPage = 0;
            JsonData arr = jd["playerData"];
            updateUI(jd);
            cold = JHJsonUtils.optionInt(jd, "second");
            stateText.text = "训练中";

            jpleftTime.gameObject.SetActive(true);
            model1.gameObject.SetActive(true);
            model2.gameObject.SetActive(true);
            model1.overrideSprite = JhUtils.getMonseterModel(arr[0]["imageId"].ToString());
            model2.overrideSprite = JhUtils.getMonseterModel(arr[0]["imageId"].ToString());
            model1.SetNativeSize();
            model2.SetNativeSize();
            lingQuBt.gameObject.SetActive(true);
        }
    }

	//領取生物
	public void lQSW(){
		if (!haveHangUp) {
			AppGlobal.UM.messageRect.showMessage ("没有发布生物,无法领取生物!");
			return;
		}
        goLQSW();
	}

    void goLQSW(int type = 0) {
        // type 0 is the normal collect; any other type pays diamonds, and the 50 check parses the
        // displayed diamond text, so int.Parse throws unless it holds a plain integer.
        if (type != 0 && int.Parse(AppGlobal.UM.zuanShi.text.ToString()) < 50)
        {
            AppGlobal.UM.messageRect.showMessage("你身上的钻石不足50,无法快速领取,可以充值购买钻石!");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("zuanShi", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        htppUtil.resultHandler += lQSW_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.lQSW, form);
    }

	//領取生物回调
	void lQSW_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}

		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
        
        // State "2" means the wait is not over; the value in msg is split by 60 into hours and
        // minutes, so 135 reads as 2时15分 and 45 as 45分 with the hour part left out. Confirming
        // calls goLQSW(1) to pay and collect at once.
        if (jd["state"].ToString() == "2") {
            int sec = JHJsonUtils.optionInt(jd, "msg");
            int hour = sec / 60;
            int min = sec % 60;
            string tips = "还差";
            if (hour!=0)
            {
                tips = tips + hour + "时";
            }
            tips = tips + min + "分才能领取新生物,是否花费50钻石立即领取生物!";
            AppGlobal.UM.dialogisOK.openDialog(tips, "确定", "取消", () => {
                goLQSW(1);
            }, null);
            return;
        }
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		// States "1" and "3" both hand back a monster: it is added to the local collection, the
		// screen is rebuilt, and the comparison panel shows the three values from "ori" and
		// "change" in strength, quickness and magic order.
		if (jd ["state"].ToString () == "1" || jd ["state"].ToString () == "3") {
            Monsters mons = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mons.userMoId, mons);
			updateUI (jd);
			currentPage = 0;
            // Exactly three entries are read from each array, so a shorter array in the reply
            // throws here.
            float[] origi = { float.Parse(jd["ori"][0].ToString()), float.Parse(jd["ori"][1].ToString())
                , float.Parse(jd["ori"][2].ToString()) };
            float[] changed = { float.Parse(jd["change"][0].ToString()),
                 float.Parse(jd["change"][1].ToString()), float.Parse(jd["change"][2].ToString()) };

            string imageId = JHJsonUtils.optionString(jd,"imageId");
            string skillId =JHJsonUtils.optionString(jd, "ski");
            showSureRefresh(origi,changed, imageId,skillId);

            //如果是消耗钻石重造
            if (jd["state"].ToString() == "3") {
                // Only state "3" costs diamonds; the displayed count is lowered locally by the
                // server's cost, so 120 with a cost of 50 shows 70.
                int cost = JHJsonUtils.optionInt(jd, "cost");
                AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text.ToString()) - cost).ToString();
            }
		}
	}

    //重造回调
    void showSureRefresh(float[] origi,float[] changed,string monid ,string skId) {
        // The third parameter receives the image id from the reply, not a monster id, and picks
        // the model sprite.
        AppGlobal.UM.setActiveForAnim(sureRefreshObj,true);
        Image img = sureRefreshObj.transform.FindChild("bg/pan/Image").GetComponent<Image>();
        img.overrideSprite = JhUtils.getMonseterModel(monid);
        img.SetNativeSize();
        sq.Play();

        //技能
        sureRefreshObj.transform.FindChild("bg/ski").gameObject.SetActive(false);
        // skid is cleared first so a skill from an earlier showing is not kept when this reply has
        // "0", which leaves the skill slot hidden.
        PKCanMoInfoDown PkMInf = sureRefreshObj.transform.FindChild("bg/ski/border").GetComponent<PKCanMoInfoDown>();
        PkMInf.skid = null;
        if (skId != "0")
        {
            sureRefreshObj.transform.FindChild("bg/ski").gameObject.SetActive(true);
            img = sureRefreshObj.transform.FindChild("bg/ski/border/Image").GetComponent<Image>();
            PkMInf.skid = skId;
            img.overrideSprite = JhUtils.getSkillIcon(skId);

        }

        // Old values for strength, quickness and magic, each tinted by
        // JhDataInfo.getMonsterAttColor and shown with one decimal.
        sureRefreshObj.transform.FindChild("bg/strengthInfo/strengthOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[0]) + ">" + origi[0].ToString("F1") + "</color>";
        sureRefreshObj.transform.FindChild("bg/quickInfo/quickInfoOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[1]) + ">" + origi[1].ToString("F1") + "</color>";
        sureRefreshObj.transform.FindChild("bg/magicInfo/magicOri").GetComponent<Text>().text = "<color=#" + JhDataInfo.getMonsterAttColor(origi[2]) + ">" + origi[2].ToString("F1") + "</color>";

        Text cg1 = sureRefreshObj.transform.FindChild("bg/strengthInfo/strengthChange").GetComponent<Text>();
        cg1.text= "<color=#"+JhDataInfo.getMonsterAttColor(changed[0])+">" + changed[0].ToString("F1") + "</color>";
        // The difference picks the tag: zero shows the plain value, a gain an up arrow, a loss a
        // down arrow with the absolute value in a second color; 1.2 to 1.5 shows ↑0.3 and 1.5 to
        // 1.2 shows ↓0.3. The same steps repeat for quickness and magic below.
        float jg = changed[0] - origi[0];
        string tips = string.Empty;
        if (jg >= 0)
        {
            if (jg==0)
            {
                tips = "(<color=#38F94AFF>" + jg.ToString("F1") + "</color>)";
            }
            else
            {
                tips = "(<color=#38F94AFF>↑" + jg.ToString("F1") + "</color>)";
            }
        }
        else
        {
            jg=Math.Abs(jg);
            tips = "(<color=#DF7171FF>↓" + jg.ToString("F1") + "</color>)";
        }
        // The change tag goes into the cg text beside each changed value, found through the
        // value's parent.
        cg1.transform.parent.FindChild("cg").GetComponent<Text>().text = tips;


        cg1 = sureRefreshObj.transform.FindChild("bg/quickInfo/quickInfoChange").GetComponent<Text>();
        cg1.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[1]) + ">" + changed[1].ToString("F1") + "</color>";
        jg = changed[1] - origi[1];
        tips = string.Empty;
        if (jg >= 0)
        {
            if (jg == 0)
            {
                tips = "(<color=#38F94AFF>" + jg.ToString("F1") + "</color>)";
            }
            else
            {
                tips = "(<color=#38F94AFF>↑" + jg.ToString("F1") + "</color>)";
            }
        }
        else
        {
            jg = Math.Abs(jg);
            tips = "(<color=#DF7171FF>↓" + jg.ToString("F1") + "</color>)";
        }
        cg1.transform.parent.FindChild("cg").GetComponent<Text>().text = tips;


        cg1 = sureRefreshObj.transform.FindChild("bg/magicInfo/magicInfoChange").GetComponent<Text>();
        cg1.text = "<color=#" + JhDataInfo.getMonsterAttColor(changed[2]) + ">" + changed[2].ToString("F1") + "</color>";
        jg = changed[2] - origi[2];
        tips = string.Empty;
        if (jg >= 0)
        {
            if (jg == 0)
            {
                tips = "(<color=#38F94AFF>" + jg.ToString("F1") + "</color>)";
            }
            else
            {
                tips = "(<color=#38F94AFF>↑" + jg.ToString("F1") + "</color>)";
            }
        }
        else
        {
            jg = Math.Abs(jg);
            tips = "(<color=#DF7171FF>↓" + jg.ToString("F1") + "</color>)";
        }
        cg1.transform.parent.FindChild("cg").GetComponent<Text>().text = tips;
    }

    //取回生物
    public void getBackSW() {
        // Taking the monster back needs one posted, as collecting does; the request carries no
        // fields.
        if (!haveHangUp)
        {
            AppGlobal.UM.messageRect.showMessage("没有发布生物,无法取回生物!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += getBackSW_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getBackSW, form);
    }

    void getBackSW_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // On success the returned monster goes back into the local collection before the screen is
        // redrawn.
        if (jd["state"].ToString() == "1")
        {
            currentPage = 0;
            Monsters mons = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(mons.userMoId, mons);
            updateUI(jd);
        }
    }
    //显示自己的生物信息
    public void clickShowSelfMon() {
        // Passes "-1" when no waiting monster is shown, since updateUI resets the id on each call.
        AppGlobal.UM.canMonsterInfo.getMonsterInfo(currentShowMonId);
    }
}
