/*
 * Runs the faction battle room screen: creating, listing, joining and leaving rooms, choosing
 * slots, readying, kicking, patrolling the map and starting the faction fight. Each action posts
 * an encrypted form through HtppUtil, and a matching result handler redraws the five slots through
 * initMons. Once a room is created or joined, reLoad polls the server and reschedules itself with
 * Invoke while isRelod is true; a state "3" reply stops polling and runs the gotoPk countdown. The
 * static currentRoomId, the owner nickname and the cold cooldown are shared by all handlers. Slot,
 * ready, kick and map calls need currentRoomId to be set by a create or join first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class FightOfFaction : MonoBehaviour
{
    public GameObject fightRoom;
    public Transform RoomContent;
    /// <summary>
    /// Chat panel that is moved under the room while the player is inside it and put back under
    /// tempChatParent on leaving.
    /// </summary>
    Transform charsGm;
    Transform tempChatParent;
    public Text roomTxt;
    /// <summary>
    /// Compared with the local nickname to grant owner rights (kick button, isFangZhu) and to
    /// detect an owner change during polling.
    /// </summary>
    string fangZhuNickName;
    public factionMap facMap;
    /// <summary>
    /// 1-based slot index picked in battle(), later sent by battleEnter and TRen.
    /// </summary>
    int currentP;
    public GameObject battleOrTR;
    public GameObject tRBtn;
    CoMonSelectUI comSelectUI;
    public GameObject selectRoomGm;
    public Button seletRoomTtem;
    public Transform seleltRoomParent;
    /// <summary>
    /// Room id from inRooming, held until the join reply confirms it, because the handler does not
    /// receive the id.
    /// </summary>
    string tempFid;
    /// <summary>
    /// Gates the polling loop: tlReLoad_resultHandler schedules the next reLoad only while this is
    /// true.
    /// </summary>
    bool isRelod;
    public Text leftTimeText;
    public Text leftPkCountText;
    public Text readyText;
    public Text blzyText;
    public Text bljf;
    public GameObject daoshiji;
    public Text daoshijiText;

    [HideInInspector]
    public string buluoId="0";
    [HideInInspector]
    public string buluoName=string.Empty;
    public Text buluoNameText;
    public Text zfText;
    /// <summary>
    /// Static, so every instance shares it; "-1" at start and "0" after leaving, and isFangZhu
    /// treats only values above zero as a room.
    /// </summary>
    public static string currentRoomId="-1";
    /// <summary>
    /// "-1" means no creature chosen yet; battleEnter refuses to send in that case.
    /// </summary>
    string currentUserMid="-1";
    /// <summary>
    /// Cooldown in seconds, set from server replies and counted down once per second by updateTime.
    /// </summary>
    int cold;
    int tempCount;
    /// <summary>
    /// Polling interval in seconds: 4 normally, switched to 8 while the server reports the team is
    /// on the map.
    /// </summary>
    float reloadTime = 4f;

    void Start()
    {
        // Friend PK is blocked while this screen exists; OnDisable turns it back on.
        UserInfoJH.canFirendPk = false;
        charsGm = GameObject.Find("Window/NamalTools/chatBtn/chats").transform;
        tempChatParent = charsGm.transform.parent;
        buluoNameText.text = buluoName;
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            // Gives each slot model an endless breathing loop (scale Y to 0.98 and back); the
            // random 0.8–1.1 s phase length keeps the slots out of step with each other.
            Transform modelTran = RoomContent.GetChild(i).FindChild("model").transform;
            Sequence mSequence = DOTween.Sequence();
            float timeX = UnityEngine.Random.Range(0.8f, 1.1f);
            Tweener t1 = modelTran.DOScale(new Vector3(1f, 0.98f, 1f), timeX);
            mSequence.Append(t1);
            Tweener t2 = modelTran.DOScale(new Vector3(1f, 1f, 1f), timeX);
            mSequence.Append(t2);
            mSequence.SetLoops(-1);
        }
    }


    /// <summary>
    /// 退出房间
    /// </summary>
    public void closeRoomClick()
    {
        // closeRoom runs only on confirm; cancel passes null and does nothing.
        AppGlobal.UM.dialogisOK.openDialog("确定退出房间？", "确定", "取消", closeRoom, null);
    }
    public void closeRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHtppUtil.resultHandler += exitTLRoom_resultHandler;
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blExitRoom, mWWWForm);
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
        // Only state "1" tears the room down; any other state leaves the room as it is and shows
        // nothing.
        if (jd["state"].ToString() == "1")
        {
            // Both the flag and the pending Invoke are cleared further down so that no later poll
            // can reopen or redraw the room.
            currentRoomId = "0";
            AppGlobal.duiWuType = string.Empty;
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            fightRoom.SetActive(false);
            charsGm.SetParent(tempChatParent);
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    public void createRoom()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += createRoom_resultHandler;
        // The form is empty; the server is expected to know the player from the session.
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blCreateFactionRoom, mWWWForm);
    }
    void createRoom_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding(); if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Any state other than "1" just shows the server message and leaves the room closed.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData monArrs = jd["monArrs"];
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTxt.text = "队长:"+ fangZhuNickName;
        initMons(monArrs);
        fightRoom.SetActive(true);
        currentRoomId = jd["roomId"].ToString();
        // isRelod must be true before the first reLoad so that its reply schedules the next poll.
        charsGm.SetParent(fightRoom.transform);
        isRelod = true;
        leftPkCountText.text = "挑战失败次数:"+ JHJsonUtils.optionInt(jd,"pkCount");
        bljf.text = "部落积分:"+ JHJsonUtils.optionInt(jd, "jf");
        AppGlobal.duiWuType = "部争";
        reLoad();
        // A newly created room starts off the map, so a map left open from earlier is hidden.
        if (facMap.gameObject.activeSelf)
        {
            facMap.gameObject.SetActive(false);
        }

    }

    /// <summary>
    /// Redraws all slots from the server list: first every slot is reset to empty (title shown,
    /// default icon), then only the listed slots are filled, so a player who left disappears on the
    /// next call.
    /// </summary>
    void initMons(JsonData monArrs) {
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RoomContent.GetChild(i).FindChild("name").GetComponent<Text>().text = string.Empty;
            RoomContent.GetChild(i).FindChild("title").gameObject.SetActive(true);
            RoomContent.GetChild(i).FindChild("des").gameObject.SetActive(false);
            RoomContent.GetChild(i).FindChild("ready").gameObject.SetActive(false);
            RoomContent.GetChild(i).FindChild("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }

        for (int i = 0; i < monArrs.Count; i++)
        {
            // pkPosition is 1-based: position 1 maps to child 0, and a value outside 1..childCount
            // throws.
            int p = int.Parse(monArrs[i]["pkPosition"].ToString());
            Transform t = RoomContent.GetChild(p - 1);
            t.transform.FindChild("title").gameObject.SetActive(false);
            t.transform.FindChild("des").gameObject.SetActive(true);
            Image image = t.FindChild("model").GetComponent<Image>();
            image.overrideSprite = JhUtils.getMonseterModel(monArrs[i]["imageId"].ToString());
            image.SetNativeSize();
            int ready = int.Parse(monArrs[i]["isReady"].ToString());
            // Any nonzero isReady shows the tick, but the local player's label reads "已准备" only
            // for exactly 1.
            if (ready != 0)
            {
                t.FindChild("ready").gameObject.SetActive(true);
            }
            string mid = monArrs[i]["uid"].ToString();
            if (mid == AppGlobal.USER_ID)
            {
                if (ready == 1)
                {
                    readyText.text = "已准备";
                }
                else
                {
                    readyText.text = "请准备";
                }
            }
            if (monArrs[i]["isBY"].ToString() == "1")
            {
                JhDataInfo.setByColor(monArrs[i]["byColor"].ToString(), image);
            }
            else
            {
                // Clearing the material stops a slot from keeping the color of a previous
                // occupant.
                image.material = null;
            }
            t.transform.FindChild("name").GetComponent<Text>().text = "[" + monArrs[i]["lv"] + "]" + monArrs[i]["nickName"];

        }
    }

    /// <summary>
    /// Opens the battle-or-kick choice for slot p; the kick button is added only for the owner and
    /// only on an occupied slot, detected by the model not showing the default icon that initMons
    /// puts on empty slots.
    /// </summary>
    public void battle(int p)
    {
        currentUserMid = "-1";
        currentP = p;
        battleOrTR.SetActive(true);
        tRBtn.SetActive(false);
        Transform t = RoomContent.GetChild(currentP - 1);
        Image image = t.FindChild("model").GetComponent<Image>();
        if (AppGlobal.UM.nickName.text == fangZhuNickName && image.overrideSprite != AppGlobal.UM.defaultSkIcon)
        {
            tRBtn.SetActive(true);
        }
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        // The selection dialog is created here, so battle_resultHandler needs showChoose to have
        // run before it, since it closes comSelectUI.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "请选择生物");
    }

    public void battleEnter(string id)
    {
        currentUserMid = id;
        // "-1" is the no-choice marker set by showChoose and closeSelectMons.
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += battle_resultHandler;
        mWWWForm.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mWWWForm.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blBattle, mWWWForm);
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
        // The message and dialog close happen for every reply; only states "1" and "2" redraw the
        // slots, and "2" also resets the cooldown.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        comSelectUI.noClick();
        if (jd["state"].ToString() == "2")
        {
            cold = JHJsonUtils.optionInt(jd, "coldTime");
            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
        }
        else if (jd["state"].ToString() == "1")
        {
            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
        }
    }

    public void closeSelectMons()
    {
        currentUserMid = "-1";
    }

    /// <summary>
    /// Kicks whoever sits in slot currentP; only offered to the owner by battle().
    /// </summary>
    public void TRen()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += TRRoom_resultHandler;
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mWWWForm.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blTRRoom, mWWWForm);
    }
    void TRRoom_resultHandler(WWW www, JsonData jd)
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
        // Redraws the slots for every reply that parses, whatever its state.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        JsonData monArrs = jd["monArrs"];
        initMons(monArrs);
    }

    public void selectRoom() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += selectTLRoom_resultHandler;
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blselectRoom, mWWWForm);
    }

    void selectTLRoom_resultHandler(WWW www, JsonData jd) {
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
            JsonData data = jd["data"];
            // Destroy is deferred to the end of the frame, so counting children while destroying
            // them still visits every old item.
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            for (int i = 0; i < data.Count; i++)
            {
                createSelectRoomItem(data[i]);
            }
            selectRoomGm.SetActive(true);
        }
    }

    /// <summary>
    /// Pairs with Start, which blocked friend PK while the screen is shown.
    /// </summary>
    void OnDisable()
    {
        UserInfoJH.canFirendPk = true;
    }

    void createSelectRoomItem(JsonData data) {
        Button button = Instantiate(seletRoomTtem);
        button.transform.SetParent(seleltRoomParent , false);
        button.transform.FindChild("name").GetComponent<Text>().text = data["roomOwnerName"].ToString();
        // Shows occupancy out of five slots, e.g. ct 3 gives "3/5".
        button.transform.FindChild("coutn").GetComponent<Text>().text = data["ct"].ToString() +"/5";
        // fid is a fresh local per item, so each button's delegate joins its own room.
        string fid = data["roomId"].ToString();
     
        button.onClick.AddListener(delegate {
            inRooming(fid);
        });
    }
    public void closeSelectRoom() {
        AppGlobal.UM.setActiveForAnim(selectRoomGm, false, 0, true);
    }

    public void inRooming(string fid)
    {
        tempFid = fid;
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += inTLRoom_resultHandler;
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(fid, AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blinRoom, mWWWForm);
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
        // State "2" means joining failed but the server sent a fresh list; the picker is rebuilt
        // and stays open.
        if (jd["state"].ToString() == "2")
        {
            for (int i = 0; i < seleltRoomParent.childCount; i++)
            {
                Destroy(seleltRoomParent.GetChild(i).gameObject);
            }
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData data = jd["data"];
            for (int i = 0; i < data.Count; i++)
            {
                createSelectRoomItem(data[i]);
            }
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Only now is the pending id committed as the current room.
        currentRoomId = tempFid;
        AppGlobal.duiWuType = "部争";
        cold = JHJsonUtils.optionInt(jd, "coldTime");
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        roomTxt.text = "队长:" + fangZhuNickName;
        JsonData monArrs = jd["monArrs"];
        initMons(monArrs);
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        closeSelectRoom();
        fightRoom.SetActive(true);
        charsGm.SetParent(fightRoom.transform);
        // Set before reLoad so the first poll reply keeps the loop running.
        isRelod = true;
        leftPkCountText.text = "剩余失败次数:" + JHJsonUtils.optionInt(jd, "pkCount");
        bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");
        reLoad();
        if (facMap.gameObject.activeSelf)
        {
            facMap.gameObject.SetActive(false);
        }
    }

    public string getCurrentRoomId() {
        return currentRoomId;
    }

    /// <summary>
    /// 巡逻
    /// </summary>
    public void OpenMap()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += blOpenMap_resultHandler;
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blOpenMap, mWWWForm);
    }
    void blOpenMap_resultHandler(WWW www, JsonData jd) {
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
            facMap.updateUI(jd);
            if (!facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 战斗中询问
    /// </summary>
    public void goToCloseMap()
    {
        // The owner ends the patrol at once; other members must first confirm, and closeMap is
        // then sent for them.
        if (isFangZhu())
        {
            closeMap();
        }
        else
        {
            AppGlobal.UM.dialogisOK.openDialog("队长正在寻找对手,你要退出队伍吗？", "确定", "取消", closeMap, null);
        }
    }

    public bool isFangZhu()
    {
        // int.Parse throws if currentRoomId is not numeric; "-1" and "0" both give false.
        int roid = int.Parse(currentRoomId);
        if (AppGlobal.UM.nickName.text == fangZhuNickName && roid > 0)
        {
            return true;
        }
        else
        { return false; }

    }

    /// <summary>
    /// 结束巡逻
    /// </summary>
    void closeMap()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += blCloseMap_resultHandler;
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blCloseMap, mWWWForm);
    }
    void blCloseMap_resultHandler(WWW www, JsonData jd)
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
        // State "1" only hides the map; state "2" also tears the room down the same way as leaving
        // it.
        if (jd["state"].ToString() == "1")
        {
            if (facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(false);
            }
        }
        if (jd["state"].ToString() == "2")
        {
            if (facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(false);
            }
            currentRoomId = "0";
            AppGlobal.duiWuType = string.Empty;
            fightRoom.SetActive(false);
            charsGm.SetParent(tempChatParent);
            isRelod = false;
            CancelInvoke("reLoad");
            closeBtn();
        }
    }

    /// <summary>
    /// Background poll with no loading overlay; it is started by create, join and goReload.
    /// </summary>
    public void reLoad()
    {
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += tlReLoad_resultHandler;
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blReLoad, mWWWForm);
    }

    void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // Rescheduled before any checks, so polling goes on through network errors and empty
        // replies; gotoPk and showBtn cancel this pending call when they take over.
        if (isRelod)
        {
            Invoke("reLoad", reloadTime);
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
        // State "0" ends the loop: the overlay shows the message and clicking it leaves the room.
        if (jd["state"].ToString() == "0")
        {
            showBtn(jd["msg"].ToString(), closeRoom);
            return;
        }
        JsonData monArrs = jd["monArrs"];
        initMons(monArrs);
        refreshZfUI(jd);
        fangZhuNickName = JHJsonUtils.optionString(jd, "nickName");
        // An owner change is detected by the old caption not containing the new name; the cooldown
        // is then refreshed from the reply.
        if (!roomTxt.text.Contains(fangZhuNickName))
        {
            AppGlobal.UM.messageRect.showMessage("房主更换为："+ fangZhuNickName);
            cold = JHJsonUtils.optionInt(jd, "coldTime");
        }
        roomTxt.text = "队长:" + fangZhuNickName;
        facMap.updateUI(jd);
        if (jd["state"].ToString() == "1")
        {
            tempCount = JHJsonUtils.optionInt(jd, "pkCount");
            leftPkCountText.text = "挑战失败次数:"+ tempCount;
            bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");
            blzyText.text = "部落资源:" + JHJsonUtils.optionInt(jd, "ziyuan");
        }
        if (jd["state"].ToString() == "2")
        {
            tempCount = JHJsonUtils.optionInt(jd, "pkCount");
            leftPkCountText.text = "挑战失败次数:" + tempCount;
            bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");
            blzyText.text = "部落资源:" + JHJsonUtils.optionInt(jd, "ziyuan");
            // inMap 1 shows the map and slows polling to 8 s; any other value hides it and goes
            // back to 4 s.
            int inMap = JHJsonUtils.optionInt(jd, "inMap");
            if (inMap == 1)
            {
                if (!facMap.gameObject.activeSelf)
                {
                    facMap.gameObject.SetActive(true);
                }
                reloadTime = 8f;
            }
            else
            {
                if (facMap.gameObject.activeSelf)
                {
                    facMap.gameObject.SetActive(false);
                }
                reloadTime = 4f;
            }
        }
        // State "3" means an opponent was found; the map is hidden and the countdown coroutine
        // takes over.
        if (jd["state"].ToString() == "3")
        {
            if (facMap.gameObject.activeSelf)
            {
                facMap.gameObject.SetActive(false);
            }
            cold = JHJsonUtils.optionInt(jd, "coldTime");
            StartCoroutine(gotoPk(jd));
        }

    }
	/// <summary>
	/// Resumes polling after a fight; called from the startPK callback in gotoPk.
	/// </summary>
	void goReload() {
        isRelod = true;
        reLoad();
    }

    /// <summary>
    /// 匹配对手成功
    /// </summary>
    IEnumerator gotoPk(JsonData jd)
    {
        // Cancels the poll already scheduled by the handler that started this coroutine, so no
        // redraw happens during the fight.
        CancelInvoke("reLoad");
        isRelod = false;
        daoshiji.gameObject.SetActive(true);
        daoshijiText.text = "匹配对手成功,资源加载完毕!";
        // Four one-second steps, about 4 s from match to fight.
        yield return new WaitForSeconds(1f);
        daoshijiText.text = "3秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        daoshijiText.text = "2秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        daoshijiText.text = "1秒后开始战斗!";
        yield return new WaitForSeconds(1f);
        daoshiji.gameObject.SetActive(false);
        AppGlobal.UM.PC.currentMaoXianLv = -2;
        string nickNames1 = JHJsonUtils.optionString(jd["result"]["buluos"][0], "blName");
        string nickNames2 = JHJsonUtils.optionString(jd["result"]["buluos"][1], "blName");
        // Marks the result as a win when the winning room id equals this room, e.g. shengLiRid
        // "12" with currentRoomId "12" gives "1".
        string shengliId = JHJsonUtils.optionString(jd["result"], "shengLiRid");
        if (shengliId == currentRoomId)
        {
            jd["result"]["shengli"] = "1";
        }
        else
        { jd["result"]["shengli"] = "0"; }
        string[] names = new string[2] { nickNames1, nickNames2 };
        // The callback runs after the fight; it fills the counters from this same pre-fight reply,
        // restarts polling and shows the chest.
        AppGlobal.UM.PC.startPK(jd["result"], names, delegate
        {
            tempCount = JHJsonUtils.optionInt(jd, "pkCount");
            leftPkCountText.text = "挑战失败次数:" + tempCount;
            bljf.text = "部落积分:" + JHJsonUtils.optionInt(jd, "jf");
            blzyText.text = "部落资源:" + JHJsonUtils.optionInt(jd, "ziyuan");
            goReload();
            AppGlobal.UM.baoXiang.showBaoXiang();
        }, -1, 0);
        // The reward panel is filled right after startPK is called: a win shows gongxiangMax and
        // ziyuan, a loss shows gongxiangMin and zero resources.
        if (jd["result"]["shengli"].ToString() == "1")
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "贡献+" + jd["result"]["gongxiangMax"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "资源+" + jd["result"]["ziyuan"].ToString();
        }
        else
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "贡献+" + jd["result"]["gongxiangMin"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "资源+" + 0.ToString();
        }
    }

    void OnEnable()
    {
        // Started by name, so it can be stopped by the same string.
        StartCoroutine("updateTime");
    }
    void Disable()
    {
        StopCoroutine("updateTime");
    }
    /// <summary>
    /// Shows cold as minutes and seconds once a second, e.g. 125 gives "02分05秒"; the value is shown
    /// before it is decremented, and it never drops below zero.
    /// </summary>
    IEnumerator updateTime()
    {
        while (true)
        {
            if (cold <= 0)
            {
                cold = 0;
            }
            int min = cold / 60;
            int sec = cold % 60;
            leftTimeText.text = "战斗冷却：" + min.ToString("D2") + ("分")
                + sec.ToString("D2") + ("秒");
            yield return new WaitForSeconds(1);
            if (cold > 0)
            {
                cold--;
            }
        }
    }

    /// <summary>
    /// 离开部落
    /// </summary>
    public void exitFaction()
    {
        // Removes the tribe tip marker and clears the "blzzResult" red-point entry before
        // destroying this screen.
        Transform tips = GameObject.Find("Window").transform.FindChild("ScenceWinowMain/itemScroll/buluo");
        AppGlobal.UM.DestoryTipsHas(tips.transform);
        GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["blzzResult"] = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 显示好友
    /// </summary>
    public void showFriends()
    {
        GameObject.Find("Window").transform.Find("firents").gameObject.SetActive(true);
    }


    /// <summary>
    /// Reuses the countdown overlay as a clickable notice; old listeners are removed so ev is the
    /// only click action, and polling is stopped.
    /// </summary>
    void showBtn(string msg , UnityEngine.Events.UnityAction ev ) {
        daoshiji.gameObject.SetActive(true);
        daoshijiText.text = msg;
        Button button = daoshiji.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(ev);
        CancelInvoke("reLoad");
        isRelod = false;
    }
    /// <summary>
    /// Same overlay as a plain notice, with no click action and no change to polling.
    /// </summary>
    public void showBtnMsg(string msg) {
        daoshiji.gameObject.SetActive(true);
        daoshijiText.text = msg;
        Button button = daoshiji.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Hides the overlay and drops its click action; called when leaving the room.
    /// </summary>
    void closeBtn() {
        daoshiji.gameObject.SetActive(false);
        daoshijiText.text = string.Empty;
        Button button = daoshiji.GetComponent<Button>();
        button.onClick.RemoveAllListeners();
    }

    /// <summary>
    /// 准备
    /// </summary>
    public void ready() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mWWWForm = new WWWForm();
        mHtppUtil.resultHandler += ready_resultHandler;
        mWWWForm.AddField("roomId", JHCodeUtil.Encrypt(currentRoomId, AppGlobal.MMKey));
        mHtppUtil.post(AppGlobal.SERVER_IP + ServerAction.blReady, mWWWForm);
    }
    void ready_resultHandler(WWW www, JsonData jd) {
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
        // Only states "1" and "2" redraw the slots; the message is shown either way.
        if (jd["state"].ToString() == "1")
        {
            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
        }
        else if (jd["state"].ToString() == "2")
        {
            JsonData monArrs = jd["monArrs"];
            initMons(monArrs);
        }

    }


    /// <summary>
    /// 打开阵法选择
    /// </summary>
    public void openComZfUI()
    {
        ComZfChoose mZfChoose = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        mZfChoose.transform.SetParent(transform, false);
        // refreshZfUI is passed as the callback so that the slot bonus text updates after a
        // formation is picked.
        mZfChoose.openZfComUI("bl", currentRoomId, refreshZfUI);
    }

    /// <summary>
    /// Writes the formation bonus text on every slot: with no formation all slots read "无加成";
    /// otherwise slot i reads key "p(i+1)" of the first formation, where "-1" means no bonus.
    /// </summary>
    private void refreshZfUI(JsonData jd)
    {
        JsonData zfInfo = jd["zfInfo"];
        zfText.text = "普通阵\n(点击切换阵法)";
        if (zfInfo.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(zfInfo[0], "zName") + "\n(点击切换阵法)";
        }
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            if (zfInfo.Count > 0)
            {
                Debug.LogError("1");
                string iscCanshu = JHJsonUtils.optionString(zfInfo[0], "p" + (i + 1));
                Debug.LogError("des=" + iscCanshu);
                if (iscCanshu.Equals("-1"))
                {
                    RoomContent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i+1) + "</size>\n" + "<color=#7EFDE2FF><size=30>(无加成)</size></color>";
                    RoomContent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=30>(无加成)</size>";
                    continue;
                }
                string fuhao = iscCanshu.Split('|')[0];
                // The entry has the form "key|fraction": "x|0.15" gives value 15 and the text
                // "+15%"; the cast truncates, so 0.155 gives 15.
                int value = (int)(float.Parse(iscCanshu.Split('|')[1]) * 100);
                UnityEngine.Debug.LogError(value);
                string num = ("+" + value);
                // A negative fraction is shown by its absolute value after "+", e.g. -0.1 gives
                // "+10".
                if (value < 0)
                {
                    num = ("+" + Mathf.Abs(value));
                }
                RoomContent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n" +
                "<color=#7EFDE2FF><size=30>(" + UserInfoJH.allSkillCanshu[fuhao] + (num + "%)</size></color>");
                RoomContent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=30>(" + UserInfoJH.allSkillCanshu[fuhao] + num + "%)</size>";
            }
            else
            {
                RoomContent.GetChild(i).FindChild("title").GetComponent<Text>().text = "<size=40>" + (i + 1) + "</size>\n" + "<color=#7EFDE2FF><size=30>(无加成)</size></color>";
                RoomContent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=30>(无加成)</size>";
            }

        }
    }
}
