using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LitJson;
using System;
using System.Collections;
using DG.Tweening;

public class OldLegion : MonoBehaviour
{
    /// <summary>
    /// Static, so its value is shared by every instance and outlives this component. It starts at
    /// "-1", the leave handlers set it to "0", and isFangZhu parses it as an int and needs it above
    /// 0 for leader status.
    /// </summary>
    static public string currentRoomId = "-1";
    /// <summary>
    /// Creature id picked for a fight. It is reset to "-1" when a slot is tapped and when the
    /// picker opens or closes, and battleEnter refuses to post while it is "-1".
    /// </summary>
    string currentUserMid = "-1";
    /// <summary>
    /// The chat button's "chats" object. It is moved under roomGm while the player is in a room and
    /// back under tempChatParent on leaving.
    /// </summary>
    private Transform charsGm;
    private Transform tempChatParent;
    private PKControl PC;
    public Text roomTitle;
    public GameObject roomGm;
    /// <summary>
    /// Gates the polling loop: tlReLoad_resultHandler schedules the next reLoad only while this is
    /// true.
    /// </summary>
    private bool isRelod = false;
    public Transform RoomContent;
    public Text leftCountTxt;
    public Text readyText;
    /// <summary>
    /// Leader nickname from the latest server reply. battle and isFangZhu compare it with the
    /// player's shown nickname to unlock leader-only actions.
    /// </summary>
    string fangZhuNickName;

    public JtMonMap monMap;

    public Button seletRoomTtem;
    public Transform seleltRoomParent;

    /// <summary>
    /// Id passed to inRooming, held until the join reply arrives, so that currentRoomId changes
    /// only when that reply has state "1".
    /// </summary>
    string tempFid;
    /// <summary>
    /// 1-based slot number chosen in battle; the matching RoomContent child index is currentP - 1,
    /// and TRen sends it as the kick target.
    /// </summary>
    int currentP;
    public GameObject battleOrTR;
    public GameObject tRBtn;
    CoMonSelectUI comSelectUI;

    /// <summary>
    /// Set when a poll reports state "3" and cleared in the startPK callback; closeMap refuses to
    /// leave the team while it is true.
    /// </summary>
    bool isGoToPk = false;

    void Awake()
    {
        UserInfoJH.canFirendPk = false;
        // Finds the chat object by its full scene path, so Awake throws if that path is not in the
        // scene.
        this.charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;
        this.tempChatParent = this.charsGm.transform.parent;
        this.PC = AppGlobal.UM.PC;
        // Each slot model gets an endless two-step squash, scale y to 0.98 and back to 1. Each
        // step lasts a random 0.8 to 1.2 seconds, so the slots breathe out of step with each
        // other.
        for (int i = 0; i < this.RoomContent.childCount; i++)
        {
            Transform modelGm = this.RoomContent.GetChild(i).FindChild("model").GetComponent<Image>().transform;
            Sequence seq = DOTween.Sequence();
            float time = UnityEngine.Random.Range(0.8f, 1.2f);
            seq.Append(modelGm.DOScale(new Vector3(1f, 0.98f, 1), time));
            seq.Append(modelGm.DOScale(new Vector3(1f, 1f, 1), time));
            seq.SetLoops(-1);
        }
    }
    void OnEnable()
    {
        // Refreshes the room list every time the panel becomes active.
        selectRoom();
    }

    void OnDisable()
    {
        // Restores friend PK, which Awake switched off while this panel exists.
        UserInfoJH.canFirendPk = true;
    }

    /// <summary>
    /// 创建组队房间
    /// </summary>
    public void createJT()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(createJTRoom_resultHandler);
        // The form carries no fields.
        http.post(AppGlobal.SERVER_IP + ServerAction.createJTRoom, form);
    }

    /// <summary>
    /// On state "1" this fills the room from the reply and starts polling; any other state only
    /// shows msg. A negative pkCount is clamped, so -3 shows as 0. isRelod is set before the first
    /// reLoad so that its reply re-arms the loop.
    /// </summary>
    void createJTRoom_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.duiWuType = "魔兽";
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTitle.text = "队长:" + fangZhuNickName;
        int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
        if (pkCount <= 0)
        {
            pkCount = 0;
        }
        leftCountTxt.text = "剩余奖励次数:" + pkCount;
        JsonData monArrs = jd["monArrs"];
        /////////初始化宠物
        initMons(monArrs);
        // Unlike the join path, the room id here comes from the reply itself.
        currentRoomId = (jd["roomId"].ToString());

        this.roomGm.SetActive(true);
        this.charsGm.transform.SetParent(this.roomGm.transform);

        ////启动监听
        if (monMap.gameObject.activeSelf)
        {
            // Hides a map left open from an earlier room before polling can show it again.
            monMap.gameObject.SetActive(false);
        }
        isRelod = true;
        reLoad();
    }
    /// <summary>
    /// 初始化宠物展示
    /// </summary>
    /// <param name="monArrs"></param>
    void initMons(JsonData monArrs)
    {
        // First pass resets every slot to empty: title on, description and ready mark off, default
        // icon. Slots missing from monArrs therefore stay empty after the second pass.
        for (int i = 0; i < this.RoomContent.childCount; i++)
        {
            this.RoomContent.GetChild(i).FindChild("name").GetComponent<Text>().text = string.Empty;
            this.RoomContent.GetChild(i).FindChild("title").gameObject.SetActive(true);
            this.RoomContent.GetChild(i).FindChild("des").gameObject.SetActive(false);
            this.RoomContent.GetChild(i).FindChild("ready").gameObject.SetActive(false);
            this.RoomContent.GetChild(i).FindChild("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }
        for (int i = 0; i < monArrs.Count; i++)
        {
            // pkPosition is 1-based, so position 3 maps to child index 2; a value of 0 or above
            // childCount throws.
            int p = int.Parse(monArrs[i]["pkPosition"].ToString());
            Transform tt = RoomContent.GetChild(p - 1);
            tt.transform.FindChild("title").gameObject.SetActive(false);
            tt.transform.FindChild("des").gameObject.SetActive(true);
            var mimage = tt.FindChild("model").GetComponent<Image>();
            mimage.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["imageId"].ToString());
            mimage.SetNativeSize();
            // Any non-zero isReady shows the slot's ready mark.
            int isReady = int.Parse(monArrs[i]["isReady"].ToString());
            if (isReady != 0)
            {
                tt.FindChild("ready").gameObject.SetActive(true);
            }
            string uid = monArrs[i]["uid"].ToString();
            // readyText changes only for the entry whose uid matches the player; if the player has
            // no entry, the text keeps its old value.
            if (uid == AppGlobal.USER_ID)
            {
                if (isReady == 1)
                {
                    readyText.text = "已准备";
                }
                else
                {
                    readyText.text = "请准备";
                }
            }
            // When isBY is not "1" the material is cleared, so a reused slot does not keep a tint
            // from an earlier occupant.
            if (monArrs[i]["isBY"].ToString() == "1")
            {
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), mimage);
            }
            else
            {
                mimage.material = null;
            }
            // Label reads level then nickname, e.g. lv 12 and nick "abc" give "[12]abc".
            tt.transform.FindChild("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];
        }
    }
    /// <summary>
    /// 关闭房间
    /// </summary>
    public void closeRoomClick()
    {
        // closeRoom runs only when the player confirms.
        AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", closeRoom, null);
    }
    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(exitJTRoom_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.jtExitRoom, form);
    }

    /// <summary>
    /// Only state "1" acts; any other state is ignored without a message.
    /// </summary>
    void exitJTRoom_resultHandler(WWW www, JsonData jd)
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
            AppGlobal.duiWuType = "";
            // Setting "0" makes isFangZhu return false from now on.
            currentRoomId = "0";
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            roomGm.SetActive(false);
            this.charsGm.transform.SetParent(this.tempChatParent);
            // Both steps are needed: clearing isRelod stops a poll already in flight from
            // rescheduling, and CancelInvoke removes one already queued.
            isRelod = false;
            this.CancelInvoke("reLoad");
            closeBtn();
            // Reloads the list so the player can pick another room straight away.
            selectRoom();
        }
    }
    //刷新组队房间
    public void selectRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(selectJTRoom_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.selectJTRoom, form);
    }

    void selectJTRoom_resultHandler(WWW www, JsonData jd)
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
            // Destroy is deferred to the end of the frame, so childCount stays stable while this
            // loop runs.
            clearSelectItems();
            JsonData tuiliPoint = jd["data"];
            for (int i = 0; i < tuiliPoint.Count; i++)
            {
                createSelectRoomItem(tuiliPoint[i]);
            }
        }
    }
    //清理列表
    void clearSelectItems()
    {
        for (int i = 0; i < seleltRoomParent.childCount; i++)
        {
            Destroy(seleltRoomParent.GetChild(i).gameObject);
        }
    }

    void createSelectRoomItem(JsonData data)
    {
        Button item = Instantiate(seletRoomTtem);
        item.transform.SetParent(seleltRoomParent, false);
        item.transform.FindChild("name").GetComponent<Text>().text = data["tgName"].ToString();
        // Shows occupants out of five, e.g. ct 3 gives "3/5".
        item.transform.FindChild("coutn").GetComponent<Text>().text = data["ct"].ToString() + "/5";
        // Copied into a local so that each item's click handler joins its own room.
        string id = data["roomId"].ToString();
        item.onClick.AddListener(() =>
        {
            this.inRooming(id);
        }
        );
    }
    //加入房间
    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(inJTRoom_resultHandler);
        // The id is encrypted with AppGlobal.MMKey before sending.
        form.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtinRoom, form);
    }

    void inJTRoom_resultHandler(WWW www, JsonData jd)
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
        // State "2" means the join did not happen: the message is shown and the room list is
        // rebuilt from "data".
        if (jd["state"].ToString() == "2")
        {
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData tuiliPoint = jd["data"];
            for (int i = 0; i < tuiliPoint.Count; i++)
            {
                createSelectRoomItem(tuiliPoint[i]);
            }
        }
        else if (jd["state"].ToString() == "1")
        {
            // Only here does the pending id become the current room.
            currentRoomId = tempFid;
            AppGlobal.duiWuType = "魔兽";
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);

            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            this.roomGm.SetActive(true);
            this.charsGm.transform.SetParent(this.roomGm.transform);
            isRelod = true;
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0)
            {
                pkCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + pkCount;
            if (monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(false);
            }
            // isRelod is already true, so this first poll's reply keeps the loop going.
            reLoad();
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }
    /// <summary>
    /// 出战宠物
    /// </summary>
    /// <param name="p"></param>
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);
        Transform tt = RoomContent.GetChild(currentP - 1);
        var mimage = tt.FindChild("model").GetComponent<Image>();

        // The kick button appears only for the leader and only when the slot's model is not the
        // default icon, meaning the slot is taken; the sprite is compared by reference.
        if (AppGlobal.UM.nickName.text == fangZhuNickName && mimage.overrideSprite != AppGlobal.UM.defaultSkIcon)
        {
            //对方还在房间并且位置上是有怪物的
            //显示踢人
            tRBtn.SetActive(true);
        }
    }

    public void showChoose()
    {
        currentUserMid = "-1";

        // The picker calls battleEnter with the chosen id and closeSelectMons when it closes.
        comSelectUI = GameObject.Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));

        comSelectUI.transform.SetParent(this.transform, false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons,"请选择生物");
    }
    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }
    public void battleEnter(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(battle_resultHandler);
        // Slot, room and creature ids are each encrypted separately.
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        form.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtBattle, form);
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
        // The message is shown and the picker's noClick is called for every reply that parses;
        // only state "0" skips the slot redraw.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        comSelectUI.noClick();
        if (jd["state"].ToString() != "0")
        {
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);
        }
    }

    public void ready()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(ready_resultHandler);
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtReady, form);
    }
    /// <summary>
    /// 准备好
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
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
        // States "1" and "2" both redraw the slots from the reply; other states only show the
        // message.
        if (jd["state"].ToString() == "1")
        {
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);
        }
    }
    /// <summary>
    /// 踢出房间
    /// </summary>
    public void TRen()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        // Uses currentP from the most recent battle call as the slot to kick.
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(JTRoom_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.jtTRRoom, form);
    }

    void JTRoom_resultHandler(WWW www, JsonData jd)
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
        JsonData monArrs = jd["monArrs"];
        // Redraws from monArrs whatever the state is.
        initMons(monArrs);
    }

    //4秒请求
    public void reLoad()
    {
        // Unlike the other requests, this opens no loading overlay, because it runs in the
        // background every 4 seconds.
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(tlReLoad_resultHandler);
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtReLoad, form);
    }

    void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // Rescheduling comes before the error checks, so a network failure or empty reply does not
        // stop the loop.
        if (isRelod)
        {
            this.Invoke("reLoad", 4);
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
        if (jd["state"].ToString() == "0")
        {
            // State "0" shows the blocking overlay, whose click runs closeRoom; showBtn also stops
            // polling.
            showBtn(jd["msg"].ToString(), closeRoom);
        }
        else if (jd["state"].ToString() == "1")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0)
            {
                pkCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + pkCount;
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);
            refreshZfUI(jd);
            monMap.updateUI(jd);
        }
        else if (jd["state"].ToString() == "2")
        {
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            int pkCount = JHJsonUtils.optionInt(jd, "pkCount");
            if (pkCount <= 0)
            {
                pkCount = 0;
            }
            leftCountTxt.text = "剩余奖励次数:" + pkCount;
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);
            refreshZfUI(jd);
            monMap.updateUI(jd);
            //////////进入地图 根据是否有地图判断
            int inMap = JHJsonUtils.optionInt(jd, "inMap");
            // The map opens only when inMap and isReady are both 1. If inMap is not 1 an open map
            // is closed; if inMap is 1 but not ready the map keeps its current state.
            if (inMap == 1)
            {
                int isMapReady = JHJsonUtils.optionInt(jd, "isReady");
                //队长打开地图 显示地图 并且没开启
                if (!monMap.gameObject.activeSelf && isMapReady == 1)
                {
                    monMap.gameObject.SetActive(true);
                }
            }
            else if (monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(false);
            }
        }
        else if (jd["state"].ToString() == "3")
        {
            ////战斗
            isGoToPk = true;
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
            roomTitle.text = "队长:" + fangZhuNickName;
            JsonData monArrs = jd["monArrs"];
            /////////初始化宠物
            initMons(monArrs);
            refreshZfUI(jd);
            monMap.updateUI(jd);
            // Own side first, then the enemy side, in the order startPK receives them.
            string[] names = { jd["result"]["wofang"].ToString(), jd["result"]["difang"].ToString() };
            StartCoroutine(gotoPk(jd, names));
        }
    }
    /// <summary>
    /// 打开副本地图
    /// </summary>
    public void openMap()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(openMap_resultHandler);
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtOpenMap, form);
    }

    void openMap_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() == "1")
        {
            // The map contents are updated before it is shown.
            monMap.updateUI(jd);
            if (!monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 准备出发前关闭地图
    /// </summary>
    public void goToCloseMap()
    {
        // The leader closes without a prompt; a member must first confirm leaving the team.
        if (isFangZhu())
        {
            closeMap();
        }
        else
        {
            AppGlobal.UM.dialogisOK.openDialog("队伍正在寻找魔兽,你要退出队伍吗？", "确定", "取消", closeMap, null);
        }
    }

    /// <summary>
    /// 队员历练中退出 退出该房间休息 并且关闭地图
    /// </summary>
    void closeMap()
    {
        if (isGoToPk)
        {
            AppGlobal.UM.messageRect.showMessage("队伍马上开始战斗,无法退出队伍!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        http.resultHandler += new HtppUtil.ResultEvent(closeMap_resultHandler);
        form.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        http.post(AppGlobal.SERVER_IP + ServerAction.jtCloseMap, form);
    }

    void closeMap_resultHandler(WWW www, JsonData jd)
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
        // State "1" only hides the map. State "2" runs the same teardown as leaving the room but
        // does not reload the room list.
        if (jd["state"].ToString() == "1")
        {
            if (monMap.gameObject.activeSelf)
            {
                monMap.gameObject.SetActive(false);
            }
        }
        else if (jd["state"].ToString() == "2")
        {
            ////关闭房间
            AppGlobal.duiWuType = "";
            currentRoomId = "0";
            roomGm.SetActive(false);
            this.charsGm.transform.SetParent(this.tempChatParent);
            isRelod = false;
            this.CancelInvoke("reLoad");
            closeBtn();
        }
    }
    //是否是队长
    public bool isFangZhu()
    {
        // int.Parse throws on a non-numeric id. After leaving, "0" makes this false even if the
        // nicknames match.
        int id = int.Parse(currentRoomId);
        if (AppGlobal.UM.nickName.text == fangZhuNickName && id > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public string getCurrentRoomId()
    {
      
        return currentRoomId;
    }
    public void exit()
    {
        // Destroying the panel leaves the static currentRoomId as it was.
        Destroy(this.gameObject);
    }

    public void showFriends()
    {
        GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
    }

    /// <summary>
    /// 去打仗
    /// </summary>
    /// <returns></returns>
    IEnumerator gotoPk(JsonData jd, string[] names)
    {
        // Polling is stopped for the length of the countdown and the battle.
        this.CancelInvoke("reLoad");
        isRelod = false;
        ///////////////提示打仗
        pingBiBtnGm.SetActive(true);
        // The overlay's text child at index 1 carries the countdown; each step waits one second,
        // about four seconds in all.
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = "3秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = "3秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = "2秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = "1秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        pingBiBtnGm.SetActive(false);
        // Set before startPK so the battle controller starts with this value.
        this.PC.currentMaoXianLv = -2;
        // Read before startPK so the completion callback can choose whether to show the chest.
        string sl = jd["result"]["shengli"].ToString();
        this.PC.startPK(jd["result"], names, () =>
        {
            isGoToPk = false;
            if (JHJsonUtils.optionInt(jd, "pkCount") <= 0)
            {
                leftCountTxt.text = "剩余奖励次数:" + 0;
            }
            // At the end of the battle polling restarts at once; isRelod is set again so the reply
            // keeps the loop alive.
            Invoke("reLoad", 0);
            isRelod = true;
            if (sl == "1")
            {
                AppGlobal.UM.baoXiang.showBaoXiang();
            }
        }, -1, 0);
        // The reward panel is filled right after startPK returns, from the per-player entry of
        // "result" keyed by USER_ID.
        if (jd["result"]["shengli"].ToString() == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "积分+" + jd["result"][AppGlobal.USER_ID]["jifen"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "元宝+" + jd["result"][AppGlobal.USER_ID]["jinbi"].ToString();

            //////////如果有元素改变 重写刷新元宝和积分
            if (jd["result"][AppGlobal.USER_ID]["usJinBi"] != null)
            {
                AppGlobal.UM.jinBi.text = jd["result"][AppGlobal.USER_ID]["usJinBi"].ToString();
            }
        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }
    }

    public void zheZhao(string msg = "")
    {
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = msg;
        pingBiBtnGm.gameObject.SetActive(true);
        Button bt = pingBiBtnGm.GetComponent<Button>();
        // Leaves the overlay with no click action, so it only blocks input.
        bt.onClick.RemoveAllListeners();
    }
    void showBtn(string msg, UnityAction ev)
    {
        pingBiBtnGm.gameObject.SetActive(true);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = msg;
        Button bt = pingBiBtnGm.GetComponent<Button>();
        // Old listeners are removed first, so a repeated state "0" does not stack closeRoom calls.
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(ev);
        this.CancelInvoke("reLoad");
        // Any message shown this way also stops polling.
        isRelod = false;
    }
    void closeBtn()
    {
        pingBiBtnGm.gameObject.SetActive(false);
        pingBiBtnGm.transform.GetChild(1).GetComponent<Text>().text = string.Empty;
        Button bt = pingBiBtnGm.GetComponent<Button>();
        bt.onClick.RemoveAllListeners();
    }

    public GameObject pingBiBtnGm;
    //////////////////////////////////阵法

    public Text zfText;

    //打开阵法
    public void openComZfUI()
    {
        ComZfChoose zfuiZz = GameObject.Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        zfuiZz.transform.SetParent(this.transform, false);
        // "ms" names the mode for the formation picker, and refreshZfUI is passed so that the
        // picker's result redraws the slot labels.
        zfuiZz.openZfComUI("ms", currentRoomId, refreshZfUI);
    }
    //刷新阵法显示
    void refreshZfUI(JsonData jd)
    {
        JsonData attrArr = jd["zfInfo"];
        // Default label, used when zfInfo is empty.
        zfText.text = "普通阵\n(点击切换阵法)";
        if (attrArr.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(attrArr[0], "zName") + "\n(点击切换阵法)";
        }
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            if (attrArr.Count > 0)
            {
                // Only the first zfInfo entry is read, with keys "p1", "p2" and so on per slot.
                string tempZfid = JHJsonUtils.optionString(attrArr[0], "p" + (i + 1));
                // "-1" marks a slot with no bonus.
                if (tempZfid.Equals("-1"))
                {
                    RoomContent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=25>(无加成)</size></color>";
                    RoomContent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=25>(无加成)</size>";

                }
                else
                {
                        // Otherwise the value is "attribute|fraction", e.g. "x|0.15" gives 15 and
                        // "+15%". The int cast truncates, so 0.155 also gives 15.
                        string skingAttr = tempZfid.Split('|')[0];
                        int tempskillzhuanghao = (int)(float.Parse(tempZfid.Split('|')[1]) * 100);
                        string zhkh = "+" + tempskillzhuanghao;
                        if (tempskillzhuanghao < 0)
                        {
                            zhkh = "+" + Mathf.Abs(tempskillzhuanghao);
                        }
                        // The attribute key is looked up in UserInfoJH.allSkillCanshu; an unknown
                        // key throws.
                        RoomContent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=25>(" + UserInfoJH.allSkillCanshu[skingAttr] + (zhkh) + "%)</size></color>";
                        RoomContent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=25>(" + UserInfoJH.allSkillCanshu[skingAttr] + (zhkh) + "%)</size>";
                }

            }
            else
            {
                RoomContent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n<color=#7EFDE2FF><size=25>(无加成)</size></color>";
                RoomContent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=25>(无加成)</size>";

            }
        }
    }
}
