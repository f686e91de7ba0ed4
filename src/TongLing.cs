/*
 * Runs a shared room screen: the player lists open rooms, creates or joins one, puts a creature in
 * a numbered slot, readies up and waits for a battle that the server starts. Each action posts an
 * encrypted form through HtppUtil, and the matching result handler redraws the UI from the
 * returned JSON, mostly by branching on the "state" string. Inside a room, reLoad polls the
 * server, and its handler schedules the next poll 4 seconds later while isRelod is true; showBtn
 * and a successful exit stop that loop. The static currentRoomId is set on create or join, reset
 * to "0" on exit, and sent with every room request. When a poll returns state 3, a coroutine
 * counts down, passes the result to PC.startPK, and its callback restarts polling and shows reward
 * or chest info.
 */
using LitJson;
using System.Collections;
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TongLing : MonoBehaviour
{
    /// <summary>
    /// Cached from AppGlobal.UM in Awake; other methods reach the same manager through AppGlobal.UM
    /// directly.
    /// </summary>
    UIUtilManager UM;
    public GameObject roomGm;
    /// <summary>
    /// Parent the chat object had before entering a room, so that leaving the room can put it back.
    /// </summary>
    Transform tempChatParent;
    /// <summary>
    /// Chat object found by scene path in Awake; it is moved under roomGm while the player is
    /// inside a room.
    /// </summary>
    GameObject charsGm;
    public AudioClip tongtianAudio;
    public GameObject bgClose;
    public Button seletRoomTtem;
    public Transform seleltRoomParent;
    /// <summary>
    /// Room id kept by inRooming until the join reply arrives, and copied into currentRoomId only
    /// when that reply has state 1.
    /// </summary>
    string tempFid;
    public Text roomTitle;
    /// <summary>
    /// Static, so every instance shares it; "0" marks that no room is joined.
    /// </summary>
    public static string currentRoomId = "0";
    /// <summary>
    /// One-based slot number chosen through battle(p); it picks child currentP - 1 and is sent as
    /// "p" to the battle and kick requests.
    /// </summary>
    int currentP;
    public GameObject battleOrTR;
    public GameObject tRBtn;
    /// <summary>
    /// Compared with the player's own nickname to decide whether the kick button appears, and with
    /// each poll's nickname to announce an owner change.
    /// </summary>
    string fangZhuNickName;
    /// <summary>
    /// "-1" means no creature has been picked yet.
    /// </summary>
    private string currentUserMid = "-1";
    CoMonSelectUI comSelectUI;
    public Transform selectRoomParent;
    /// <summary>
    /// Gate checked when each poll reply arrives; only while it is true is the next reLoad
    /// scheduled.
    /// </summary>
    bool isRelod = false;
    /// <summary>
    /// Indexed by the server's nandu value minus one, so values 1 to 3 pick the three labels and
    /// any other value throws.
    /// </summary>
    string[] nandus = { "普通", "困难", "噩梦" };
    PKControl PC;
    public Sprite defaultBaoxiangIcon;
    public Image baoxiang;

    public Text readyText;
    public Text leftCountTxt;
    public Text roomOwner;

    public Text zfText;
    //初始化
    void Awake()
    {
        UM = AppGlobal.UM;
        PC = AppGlobal.UM.PC;
        // GameObject.Find returns null if that path is absent when Awake runs, and the next line
        // then throws.
        charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats");
        tempChatParent = charsGm.transform.parent;
        // Friend PK stays off while this screen exists; OnDisable turns it back on.
        UserInfoJH.canFirendPk = false;
    }

    //创建通灵房间
    public void createTl(int nandu)
    {
        // The loading overlay stays up until createTLRoom_resultHandler closes it.
        UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();

        wf.AddField("nandu", JHCodeUtil.Encrypt(nandu.ToString(), AppGlobal.MMKey));

        postDate.resultHandler += createTLRoom_resultHandler;
        postDate.post(AppGlobal.SERVER_IP + ServerAction.createTLRoom, wf);
    }

    void createTLRoom_resultHandler(WWW www, JsonData jd)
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
        // Any state other than "1" shows the server message and leaves the player outside a room.
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomOwner.text = "房主:" + fangZhuNickName;
        int jlCount = JHJsonUtils.optionInt(jd, "jlCount");
        // Negative counts from the server are shown as 0.
        if (jlCount <= 0) { jlCount = 0; }
        leftCountTxt.text = "剩余奖励次数:" + jlCount;
        // With lv 2 and nandu 3 the title uses level 2 and the third entry of nandus.
        roomTitle.text = "当前第" + jd["lv"] + "关(" + nandus[int.Parse(jd["nandu"].ToString()) - 1] + ")";
        JsonData mons = jd["monArrs"];
        initMons(mons);
        currentRoomId = jd["roomId"].ToString();


        // The chest and its border stay hidden until waitShowInfo finds a cleared run.
        baoxiang.gameObject.SetActive(false);
        baoxiang.transform.FindChild("border").gameObject.SetActive(false);
        roomGm.SetActive(true);
        // The chat object moves into the room view; exit moves it back to tempChatParent.
        charsGm.transform.SetParent(roomGm.transform);

        // isRelod must be true before the first reLoad, or its reply would not schedule the next
        // poll.
        isRelod = true;

        AppGlobal.duiWuType = "通灵";
        reLoad();
    }

    void OnEnable()
    {
        // Each time the screen is shown, the room music plays and the room list is fetched again.
        AppGlobal.UM.playBackMusic(tongtianAudio);
        selectRoom();
    }
    void OnDisable()
    {
        UserInfoJH.canFirendPk = true;
        AppGlobal.UM.playBackMusic(AppGlobal.UM.audioManager.bg_Default);
        closeSelectRoom();
    }

    public void closeRoomClick()
    {
        // Only the confirm button leads to closeRoom; cancel passes null and does nothing.
        AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", () =>
        {
            closeRoom();
        }, null);
        
    }



    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        // The exit request sends an empty form, with no room id.
        WWWForm wf = new WWWForm();
        postDate.resultHandler += exitTLRoom_resultHandler;
        postDate.post(AppGlobal.SERVER_IP + ServerAction.exitTLRoom, wf);
    }
    void exitTLRoom_resultHandler(WWW www, JsonData jd)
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
        // Only state "1" tears the room down; other replies change nothing and show no message.
        if (jd["state"].ToString() == "1")
        {
            // Reloads the room list, which selectRoom clears first.
            selectRoom();
            currentRoomId = "0";
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            roomGm.SetActive(false);
            charsGm.transform.SetParent(tempChatParent);

            // Clearing isRelod stops any poll reply still in flight from scheduling another, and
            // CancelInvoke drops a poll that is already scheduled.
            isRelod = false;
            bgClose.SetActive(false);
            AppGlobal.duiWuType = string.Empty;

            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    //选择房间
    public void selectRoom()
    {
        // Clears old list items first, so repeated calls do not stack duplicates.
        closeSelectRoom();
        AppGlobal.UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        postDate.resultHandler += selectTLRoom_resultHandler;
        postDate.post(AppGlobal.SERVER_IP + ServerAction.selectTLRoom, wf);
    }
    void selectTLRoom_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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
        // States other than "1" are ignored without a message; each entry in data becomes one list
        // button.
        if (jd["state"].ToString() == "1")
        {
            JsonData datas = jd["data"];
            for (int i = 0; i < datas.Count; i++)
            {
                createSelectRoomItem(datas[i]);
            }
        }
    }



    public void closeSelectRoom()
    {
        // Destroy takes effect at the end of the frame, so childCount and GetChild(i) stay valid
        // for every index in this loop.
        for (int i = 0; i < seleltRoomParent.childCount; i++)
        {
            Destroy(seleltRoomParent.GetChild(i).gameObject);
        }
    }

    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        postDate.resultHandler += inTLRoom_resultHandler;

        wf.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));

        postDate.post(AppGlobal.SERVER_IP + ServerAction.inTLRoom, wf);
    }
    void inTLRoom_resultHandler(WWW www, JsonData jd)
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

        // State "2" swaps the list for the returned data and shows the message, without entering a
        // room.
        if (jd["state"].ToString() == "2")
        {
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData datas = jd["data"];
            for (int i = 0; i < datas.Count; i++)
            {
                createSelectRoomItem(datas[i]);
            }
        }
        else
        {
            if (jd["state"].ToString() != "1")
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                return;
            }
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;
            int jlCount = JHJsonUtils.optionInt(jd, "jlCount");
            if (jlCount <= 0 ) { jlCount = 0; }
            leftCountTxt.text = "剩余奖励次数:" + jlCount;
            // The room id comes from tempFid, because the join reply carries no roomId.
            currentRoomId = tempFid;
            roomTitle.text = "当前第" + jd["lv"] + "关(" + nandus[int.Parse(jd["nandu"].ToString()) - 1] + ")";
            JsonData mons = jd["monArrs"];
            initMons(mons);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // The room list is cleared once the player is inside.
            closeSelectRoom();

            baoxiang.gameObject.SetActive(false);
            roomGm.SetActive(true);
            charsGm.transform.SetParent(roomGm.transform);

            AppGlobal.duiWuType = "通灵";

            // As in create, isRelod is set before the first poll so that the loop keeps going.
            isRelod = true;
            reLoad();
        }
    }

    //创建选择房间的子项
    void createSelectRoomItem(JsonData data)
    {
        Button temp = Instantiate(seletRoomTtem);
        // Passing false keeps the prefab's local layout values under the list parent.
        temp.transform.SetParent(seleltRoomParent, false);
        int nandu = int.Parse(data["nandu"].ToString()) - 1;
        temp.transform.FindChild("name").GetComponent<Text>().text = data["tgName"].ToString();
        temp.transform.FindChild("nandu").GetComponent<Text>().text = nandus[nandu];
        // The player count ct is shown out of 5, for example "3/5".
        temp.transform.FindChild("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";
        // Copied into a local so that each button's closure keeps its own room id.
        string id = data["id"].ToString();

        temp.onClick.AddListener(delegate
        {
            inRooming(id);
        });


    }

    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);
        // Slot p maps to child p - 1, so p = 1 is the first slot.
        Transform t = selectRoomParent.GetChild(currentP - 1);
        Image modeImage = t.FindChild("model").GetComponent<Image>();
        // The kick button shows only for the room owner and only on a slot whose sprite is not the
        // default icon that initMons gives empty slots.
        if (AppGlobal.UM.nickName.text == fangZhuNickName && modeImage.overrideSprite!=AppGlobal.UM.defaultSkIcon)
        {
            tRBtn.SetActive(true);
        }
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        // The selection dialog is loaded from Resources each time; a pick calls battleEnter, and
        // closing it calls closeSelectMons.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "请选择生物");
    }

    public void battleEnter(string id)
    {
        currentUserMid = id;
        // An id of "-1" means nothing was picked, so no request is sent.
        if (currentUserMid == "-1")
        {
            UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        postDate.resultHandler += battle_resultHandler;

        // The slot, room and creature ids are each encrypted with MMKey before posting.
        wf.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        wf.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));

        postDate.post(AppGlobal.SERVER_IP + ServerAction.tlBattle, wf);
    }

    void battle_resultHandler(WWW www, JsonData jd)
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
        // Uses the dialog made in showChoose, and runs before the state check, so it is called on
        // failure too.
        comSelectUI.noClick();
        // On state "0" the slots are not redrawn.
        if (jd["state"].ToString() == "0")
        {
            return;
        }

        JsonData mons = jd["monArrs"];
        initMons(mons);

    }


    /// <summary>
    /// Two passes: the first resets every slot to the empty look, the second fills only the slots
    /// named in monArrs, so slots absent from monArrs stay empty.
    /// </summary>
    void initMons(JsonData monArrs)
    {
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "空缺";
            selectRoomParent.GetChild(i).FindChild("title").gameObject.SetActive(true);
            selectRoomParent.GetChild(i).FindChild("des").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).FindChild("ready").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).FindChild("model").GetComponent<Image>().overrideSprite = UM.defaultSkIcon;
        }
        for (int i = 0; i < monArrs.Count; i++)
        {
            // pkPostion is one-based; a value of 2 fills child 1.
            int p = int.Parse(monArrs[i]["pkPostion"].ToString());
            Transform t = selectRoomParent.GetChild(p - 1);
            t.transform.FindChild("title").gameObject.SetActive(false);
            t.transform.FindChild("des").gameObject.SetActive(true);
            Image mm = t.FindChild("model").GetComponent<Image>();
            mm.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["sourceMid"].ToString());
            // Any isReady other than "0" shows the ready marker.
            if (monArrs[i]["isReady"].ToString() != "0")
            {
                t.FindChild("ready").gameObject.SetActive(true);
            }

            string uid = monArrs[i]["uid"].ToString();
            // readyText changes only for the player's own entry; if the player has no entry, the
            // previous text stays.
            if (uid == AppGlobal.USER_ID)
            {
                if (monArrs[i]["isReady"].ToString() == "1")
                {//自己已准备
                    readyText.text = "已准备";
                }
               else
                {
                    readyText.text = "请准备";
                }
            }

            mm.SetNativeSize();
            // The sprite is drawn at its native size, then scaled to 70%: 200x300 becomes 140x210.
            mm.rectTransform.sizeDelta = new Vector2(mm.rectTransform.sizeDelta.x * 0.7f, mm.rectTransform.sizeDelta.y*0.7f);
            if (monArrs[i]["isBY"].ToString() == "1")
            {
                // If isBY is not "1", the material is cleared, so a reused slot image loses any
                // earlier colour effect.
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), mm);
            }
            else
            {
                mm.material = null;
            }
            t.transform.FindChild("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];
        }
    }

    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    public void reLoad()
    {
        // Unlike the other requests it shows no loading overlay, because it runs repeatedly in the
        // background.
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        postDate.resultHandler += tlReLoad_resultHandler;

        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));

        postDate.post(AppGlobal.SERVER_IP + ServerAction.tlReLoad, wf);
    }

    void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // The next poll is scheduled before the error and null checks, so failed or empty replies
        // still retry after 4 seconds.
        if (isRelod)
        {
            Invoke("reLoad", 4);
        }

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
        if (jd["state"].ToString() == "0")
        {
            // showBtn also stops polling; a click on the overlay then leaves the room.
            showBtn(jd["msg"].ToString(), () =>
            {
                closeRoom();
            });
            return;
        }

        // Compared before fangZhuNickName is updated below, so the change is announced once.
        if (fangZhuNickName != JHJsonUtils.optionString(jd, "nickName"))
        {
            AppGlobal.UM.messageRect.showMessage("房主变更为" + JHJsonUtils.optionString(jd, "nickName"));
        }
         // The formation labels are redrawn for every state except "0".
         refreshZfUI(jd);
        if (jd["state"].ToString() == "1" || jd["state"].ToString() == "2")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;
            int jlCount = JHJsonUtils.optionInt(jd, "jlCount");
            if (jlCount <= 0) { jlCount = 0; }
            leftCountTxt.text = "剩余奖励次数:" + jlCount;
            JsonData mons = jd["monArrs"];
            initMons(mons);
        }
        else if (jd["state"].ToString() == "3")
        {//战斗
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomOwner.text = "房主:" + fangZhuNickName;
            JsonData mons = jd["monArrs"];
            initMons(mons);

            // The countdown coroutine calls showBtn, which stops polling until the battle callback
            // restarts it.
            StartCoroutine(gotoLoadPk(jd));
        }

    }

    IEnumerator gotoLoadPk(JsonData jd)
    {
        // Each showBtn call passes a null callback, so clicking the overlay during the countdown
        // does nothing.
        showBtn("3秒后开始战斗!", null);
        yield return new WaitForSeconds(1);
        showBtn("2秒后开始战斗!", null);
        yield return new WaitForSeconds(1);
        showBtn("1秒后开始战斗!", null);
        yield return new WaitForSeconds(1);
        closeBtn();
        AppGlobal.UM.PC.currentMaoXianLv = -2;
        // sl is later compared with "1" to choose between filling and hiding the reward panel.
        string sl = jd["result"]["shengli"].ToString();
        int lv = int.Parse(jd["result"]["lv"].ToString());
        // Two labels built from the result are passed to startPK.
        string[] names = { "【通灵挑战者】", "通灵神殿-"+ jd["result"]["showlv"] };
        PC.currentMaoXianLv = -2;
        string nandu = nandus[int.Parse(jd["result"]["nandu"].ToString())-1];
        // The callback given to startPK resets the reward count text, restarts polling with
        // isRelod set, and passes this player's isJiangLi to waitShowInfo.
        PC.startPK(jd["result"], names, () =>
        {
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0) { pkCount = 0; }
            leftCountTxt.text = "剩余奖励次数:" + pkCount;
            isRelod = true;
            reLoad();
            waitShowInfo(lv, nandu, sl, jd["result"][AppGlobal.USER_ID]["isJiangLi"].ToString());
        }, -1, 0);

        // This block runs right after startPK returns, before its callback, filling the reward
        // panel from this player's entry in result.
        if (sl == "1")
        {
            PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "名望+" + jd["result"][AppGlobal.USER_ID]["adMw"];
            AppGlobal.UM.mingWang = jd["result"][AppGlobal.USER_ID]["mingWang"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "金币+" + jd["result"][AppGlobal.USER_ID]["jbJiangLi"];
            AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();
            JsonData wpData = jd["result"][AppGlobal.USER_ID]["wpData"];
            // A null wpData hides the item slot of the reward panel; otherwise the item is added
            // to the player's items and shown.
            if (wpData == null)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (wpData != null)
            {
                JHDataTools.addUserWuPin(wpData);
                AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
            }
        }
        else
        {
            PC.JL.gameObject.SetActive(false);
        }

    }

    public void gotlPk()
    {
        UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        postDate.resultHandler += tlPk_resultHandler;
        postDate.post(AppGlobal.SERVER_IP + ServerAction.tlPk, wf);
    }

    void tlPk_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // On state "1" the message stays on the overlay with no click action, and polling is left
        // running.
        if (jd["state"].ToString() == "1")
        {
            showMsg(jd["msg"].ToString());
        }

    }

    void waitShowInfo(int lv, string nandu, string shengli,string isJiangLi)
    {
        // Without a reward this round the level is capped at 3 for the title, and the chest is
        // never shown.
        if (isJiangLi!="1")
        {
            if (lv > 3)
            {
                lv = 3;
            }
            roomTitle.text = "当前第" + lv + "关(" + nandu + ")";
            UM.messageRect.showMessage("您今天奖励次数已满，无法再获得物品奖励！获得名望奖励");
            return;
        }


        // A level above 3 means the last stage is cleared: for example, lv 4 with isJiangLi "1"
        // shows the chest and the finish text.
        if (lv > 3)//关卡大于3表示通关
        {
            baoxiang.gameObject.SetActive(true);
            roomTitle.text = "您已经通关，领取终极宝箱后会自动退出副本！";
        }
        else
        {
            roomTitle.text = "当前第" + lv + "关(" + nandu + ")";
        }
        // On a win the chest returns to its default look, without its border, before showBaoXiang
        // runs.
        if (shengli == "1")
        {
            baoxiang.transform.FindChild("border").gameObject.SetActive(false);
            baoxiang.overrideSprite = defaultBaoxiangIcon;
            UM.baoXiang.showBaoXiang();
        }
    }

    public void openBaoXiang() {
        // The unlock sound plays before the request, whatever the reply turns out to be.
        UM.playAudio(UM.baoXiang.kaisuoAudio, false);
        UM.loding.showLoding();
        HtppUtil baxiang = new HtppUtil();
        WWWForm fomr = new WWWForm();
        baxiang.resultHandler += openBaoXiang_resultHandler;
        baxiang.post(AppGlobal.SERVER_IP + ServerAction.openZhongJiBaoXiang, fomr);
    }

    void openBaoXiang_resultHandler(WWW www, JsonData jd) {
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
        JsonData wpData = jd["wpData"];

        // showBtn stops polling, and clicking anywhere on the overlay then leaves the room.
        showBtn("你已领取终极宝箱,点击任意地方,离开房间!", () =>
        {
            closeRoom();
        });

        // The chest shows the border and the icon of the item received, and the item is added to
        // the player's items.
        baoxiang.transform.FindChild("border").gameObject.SetActive(true);
        baoxiang.overrideSprite = JhUtils.getWuPiIcon(wpData["wupinId"].ToString(), false);
        JHDataTools.addUserWuPin(wpData);
    }

    public void TRen()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        // Uses the slot chosen in battle, so battle must run first to set currentP.
        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        wf.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        postDate.resultHandler += TLRoom_resultHandler;
        postDate.post(AppGlobal.SERVER_IP + ServerAction.tlTRRoom, wf);
    }

    void TLRoom_resultHandler(WWW www, JsonData jd)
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
        // The slots are redrawn from monArrs after the message, whatever the state.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        JsonData mons = jd["monArrs"];
        initMons(mons);
    }

    public void ready()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil postDate = new HtppUtil();
        WWWForm wf = new WWWForm();
        postDate.resultHandler += ready_resultHandler;

        wf.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));

        postDate.post(AppGlobal.SERVER_IP + ServerAction.tlReady, wf);
    }

    void ready_resultHandler(WWW www, JsonData jd)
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
        // States "1" and "2" both redraw the slots; other states only show the message.
        if (jd["state"].ToString() == "1")
        {
            JsonData mons = jd["monArrs"];
            initMons(mons);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData mons = jd["monArrs"];
            initMons(mons);
        }
    }

    //提示信息和任意关闭点
    void showBtn(string msg, UnityEngine.Events.UnityAction ev)
    {
        // Shares the bgClose overlay with closeBtn and showMsg; old listeners are removed so only
        // the latest callback fires.
        bgClose.gameObject.SetActive(true);
        bgClose.transform.GetComponentInChildren<Text>().text = msg;
        Button btn = bgClose.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
        if (ev != null)
        {
            btn.onClick.AddListener(ev);
        }
        // Every call stops polling; the code restarts it only by setting isRelod and calling
        // reLoad, as the battle callback does.
        CancelInvoke("reLoad");
        isRelod = false;
    }

    void closeBtn()
    {
        bgClose.gameObject.SetActive(false);
        bgClose.transform.GetComponentInChildren<Text>().text = string.Empty;
        Button btn = bgClose.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
    }

    public void closeTongLing()
    {
        // Destroying the object runs OnDisable, which turns friend PK back on and restores the
        // default music.
        Destroy(gameObject);
    }

    /// <summary>
    /// Same overlay as showBtn, but with no click action and without stopping polling.
    /// </summary>
    void showMsg(string msg)
    {
        bgClose.gameObject.SetActive(true);
        bgClose.transform.GetComponentInChildren<Text>().text = msg;
        Button btn = bgClose.GetComponent<Button>();
        btn.onClick.RemoveAllListeners();
    }


    public void openComZfUI()
    {
        ComZfChoose zhenfaChoos = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        zhenfaChoos.transform.SetParent(transform, false);
        // The dialog gets the "tl" tag and the current room, and calls refreshZfUI with its reply.
        zhenfaChoos.openZfComUI("tl",currentRoomId, refreshZfUI);
        
    }


    /// <summary>
    /// Only the first zfInfo entry is read; when zfInfo is empty, every slot gets the default
    /// label.
    /// </summary>
    void refreshZfUI(JsonData jd)
    {
        JsonData zfInfo = jd["zfInfo"];
        zfText.text = "普通阵\n(点击切换阵法)";
        if (zfInfo.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(zfInfo[0], "zName") + "\n(点击切换阵法)";
        }


        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            if (zfInfo.Count > 0)
            {
                // Each slot reads the key "p" plus its one-based number, so slot index 0 reads
                // "p1".
                string pValue = JHJsonUtils.optionString(zfInfo[0], "p"+(i+1));
                // "-1" marks a slot that has no bonus.
                if (pValue.Equals("-1"))
                {
                    selectRoomParent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=20>(无加成)</size></color>";
                    selectRoomParent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=20>(无加成)</size>";
                    continue;
                }
                // The value has the form key|ratio; for "k|0.15" the key is "k" and fu is 15,
                // shown as "+15%". The int cast truncates, so 0.159 also gives 15.
                string fuKey = pValue.Split('|')[0];
                float bl = float.Parse(pValue.Split('|')[1]);
                int fu = (int)(bl * 100);
                string fh = ("+" + fu);
                if (fu <0)
                {
                    fh = "+" + Mathf.Abs(fu);
                }
                // The key is looked up in UserInfoJH.allSkillCanshu, and the title and des texts
                // get the same bonus text.
                selectRoomParent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=20>(" + UserInfoJH.allSkillCanshu[fuKey] + fh + "%)</size></color>";
                selectRoomParent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=20>(" + UserInfoJH.allSkillCanshu[fuKey] + fh + "%)</size>";
            }
            else
            {
                selectRoomParent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=20>(无加成)</size></color>";
                selectRoomParent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=20>(无加成)</size>";
            }
        }
    }






}
