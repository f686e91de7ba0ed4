/*
 * Polls the server in the background for chat and system messages and for red-dot indicators on
 * main-screen buttons. RecMsg starts three coroutines: getMsg posts a message request,
 * readNewMessage loads unread friend messages saved on disk, and getRedPointMsg posts a red-point
 * request. Each poll reschedules itself from its result handler, so the chains keep running after
 * failures. Message results update UM's user fields, route system and friend messages to JF or FC,
 * buffer unread friend messages in msgNewList and mirror them to one file per sender, which
 * clearNewMsgByKey empties. Red-point results show or remove tip markers on buttons found in
 * Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HttpGetMsg : MonoBehaviour
{
    public JHnotify JF;
    /// <summary>
    /// Seconds between the end of one message poll and the next.
    /// </summary>
    public float waitTime = 8f;
    /// <summary>
    /// While false, getMsg sends nothing and only reschedules itself.
    /// </summary>
    public bool isGetMsg;
    /// <summary>
    /// Unread friend messages keyed by sender uid, mirrored to disk by saveNewMessage and refilled
    /// from disk by readNewMessage.
    /// </summary>
    public Dictionary<string, List<JsonData>> msgNewList = new Dictionary<string, List<JsonData>>();
    public FirendsControls FC;
    /// <summary>
    /// Each entry is {msg, createTime, wpInfo, id}; huGetMsg_resultHandler trims the list once it
    /// passes 40.
    /// </summary>
    public List<string[]> sysMessages = new List<string[]>();
    /// <summary>
    /// Taken from syslastId in each response and sent back, encrypted, as msgId on the next poll.
    /// </summary>
    public int sysMessageId;
    /// <summary>
    /// Both HtppUtil instances are reused for every poll, and their handlers are subscribed once in
    /// Awake, so repeated posts do not add further subscriptions.
    /// </summary>
    private HtppUtil huGetMsg = new HtppUtil();
    private Transform chengJiuBt;
    private Transform jiYinTiQuBt;
    private Transform huoYueBt;
    private Transform shengWuBt;
    private Transform riChangBt;
    private Transform buLuoBt;
    /// <summary>
    /// Replaced each time the red-point chain reschedules, so it always refers to the latest
    /// red-point coroutine.
    /// </summary>
    public Coroutine cortine;
    private HtppUtil huGetRedPointMsg = new HtppUtil();
    public UIUtilManager UM;
    public JsonData HDRewardTipsData;
    public JsonData getRedPointData;

    [HideInInspector]
    public bool isFirst = true;
    /// <summary>
    /// wait delays the first message and red-point requests; readNewMessage starts regardless of
    /// it.
    /// </summary>
    public void RecMsg(int wait = 0)
    {
        isGetMsg = true;
        StartCoroutine(getMsg(wait));
        StartCoroutine(readNewMessage());

        cortine = StartCoroutine(getRedPointMsg(wait));
    }
    /// <summary>
    /// Buttons are found by path under the object named Window; clicking the tiqu or Monster button
    /// removes its own tip marker.
    /// </summary>
    void Awake()
    {
        huGetMsg.resultHandler += huGetMsg_resultHandler;
        huGetRedPointMsg.resultHandler += getRedPoint_resultHandler;

        chengJiuBt = GameObject.Find("Window").transform.FindChild("ScenceWinowMain/chengJiu").transform;

        jiYinTiQuBt = GameObject.Find("Window").transform.FindChild("ScenceWinowMain/itemScroll/tiqu").transform;
        jiYinTiQuBt.GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.DestoryTipsHas(jiYinTiQuBt);
        });


        riChangBt = GameObject.Find("Window").transform.FindChild("ScenceWinowMain/richang").transform;
        buLuoBt = GameObject.Find("Window").transform.FindChild("ScenceWinowMain/itemScroll/buluo").transform;

        huoYueBt = GameObject.Find("Window").transform.FindChild("NamalTools/Tools/huoyue").transform;

        shengWuBt = GameObject.Find("Window").transform.FindChild("NamalTools/Tools/Monster").transform;
        shengWuBt.GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.DestoryTipsHas(shengWuBt);
            });
    }
    public IEnumerator getMsg(float wait)
    {
        yield return new WaitForSeconds(wait);
        if (isGetMsg)
        {
            WWWForm huGetMsgWf = new WWWForm();
            huGetMsgWf.AddField("msgId", JHCodeUtil.Encrypt(sysMessageId.ToString(), AppGlobal.MMKey));
            huGetMsg.post(AppGlobal.SERVER_IP + ServerAction.getFirendMessage, huGetMsgWf);
        }
        else
        {
            StartCoroutine(getMsg(waitTime));
        }
    }
    void huGetMsg_resultHandler(WWW www, JsonData jd)
    {
        // Rescheduled before any checks, so polling continues after network errors or failed
        // responses.
        StartCoroutine(getMsg(waitTime));
        if (www.error != null)
        {
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            Debug.Log("失败");
            return;
        }

        JsonData msgs = jd["msgs"];
        JsonData userInfo = jd["userInfo"];
        if (userInfo != null)
        {
            UM.jinBi.text = userInfo["jinbi"].ToString();
            UM.zuanShi.text = userInfo["zuanshi"].ToString();
            UM.vipLevel = int.Parse(userInfo["vipLevel"].ToString());
            UM.vipText.text = "VIP" + UM.vipLevel;
            // Derived from the VIP level rather than read from the response: VIP 3 gives 40 + 30 =
            // "70".
            UM.maxTiLi = (40 + UM.vipLevel * 10).ToString();
            UM.TiLi = userInfo["tiLi"].ToString();
            UM.blId = userInfo["blId"].ToString();
            UM.mingWang = userInfo["mingWang"].ToString();
            // Parsed as float and truncated, so "12.9" becomes 12.
            UM.chongzhiRMB =(int) float.Parse(userInfo["rechargeRMB"].ToString());
        }
        sysMessageId = int.Parse(jd["syslastId"].ToString());

        // msgs is walked from last to first.
        for (int count = msgs.Count - 1; count >= 0; count--)
        {
            if (msgs[count]["jhType"].ToString() == "sys")
            {
                // isNotify "1" sends the message to JF's notice queue and keeps it out of
                // sysMessages; all other system messages go to the list.
                if (msgs[count]["isNotify"].ToString() == "1")
                {
                    if (!isFirst)
                        StartCoroutine(JF.addMes(msgs[count]["msg"].ToString(), msgs[count]["waitTime"].ToString(), msgs[count]["wpInfo"].ToString()));
                }
                else
                {
                    if (!FC.gameObject.activeSelf)
                    {
                        FC.noftyButGm.SetActive(true);
                    }
                    // Above 40 entries the oldest nine are dropped: 41 entries shrink to 32 and
                    // become 33 after the add.
                    if (sysMessages.Count > 40)
                    {
                        sysMessages.RemoveRange(0, 9);
                    }
                    string[] msg = new string[] { msgs[count]["msg"].ToString(), msgs[count]["createTime"].ToString(), msgs[count]["wpInfo"].ToString(), msgs[count]["id"].ToString() };
                    sysMessages.Add(msg);
                    // A currentFid of "-1" means the system channel is open, so the message is
                    // added straight to it; otherwise only the sysTishi marker is shown.
                    if (FC.currentFid == "-1")
                    {
                        FC.addSysMesg(msg.Length - 1, msg[0], msg[1], msg[2], msg[3]);
                    }
                    else
                    {
                        FC.sysTishi.gameObject.SetActive(true);
                    }
                }

            }
            else
            {
                print("friendNotice=" + msgs[count]);
                if (!FC.gameObject.activeSelf)
                {
                    FC.noftyButGm.SetActive(true);
                }
                string fid = msgs[count]["uid"].ToString();
                // A message from the friend whose chat is open is appended to that friend's stored
                // history and displayed, and never enters msgNewList.
                if (FC.currentFid == fid)
                {
                    List<JsonData> temp = FC.readContentWithUid(fid);
                    temp.Add(msgs[count]);
                    FC.addMeg(msgs[count]["uid"].ToString(), FC.currentNickName, msgs[count]["content"].ToString()
                        , msgs[count]["headGid"].ToString(), msgs[count]["createTime"].ToString());
                    FC.saveContentWithUid(fid, temp);
                }
                else if (msgNewList.ContainsKey(fid))
                {
                    msgNewList[fid].Add(msgs[count]);
                }
                else
                {
                    List<JsonData> temp = new List<JsonData>();
                    temp.Add(msgs[count]);
                    msgNewList.Add(fid, temp);
                }

            }
        }
        // Every buffered sender, not only those in this response, gets a list entry built from its
        // first buffered message if none exists, is moved to sibling index 1 and is made visible.
        foreach (string key in msgNewList.Keys)
        {
            if (!FC.hasMsgListGms.ContainsKey(key))
            {
                FC.addFirendView(key, msgNewList[key][0]["nickName"].ToString(), msgNewList[key][0]["headGid"].ToString()
                    , msgNewList[key][0]["level"].ToString(), msgNewList[key][0]["vipLevel"].ToString(), false);
            }
            FC.hasMsgListGms[key].rectTransform.parent.SetSiblingIndex(1);
            FC.hasMsgListGms[key].gameObject.SetActive(true);
        }
        saveNewMessage();
        isFirst = false;
    }
    /// <summary>
    /// Writes each sender's buffer as a JSON array to a file named by uid, replacing earlier
    /// contents; two messages produce "[{...},{...}]" from their ToJson strings.
    /// </summary>
    void saveNewMessage()
    {
        string dir = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg";
        foreach (string key in msgNewList.Keys)
        {
            List<JsonData> jds = msgNewList[key];
            string content = "[";
            for (int count = 0; count < jds.Count; count++)
            {
                JsonData jd = jds[count];
                string temp = jd.ToJson();
                content += temp;
                if (count != jds.Count - 1)
                {
                    content += ",";
                }
            }
            content += "]";
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            // The file is created if absent; the StreamWriter opened with append false then
            // truncates and rewrites it.
            if (!File.Exists(dir + "/" + key))
            {
                FileStream temp1 = new FileStream(dir + "/" + key, FileMode.CreateNew);
                temp1.Close();
            }
            StreamWriter sw = new StreamWriter(dir + "/" + key, false);
            sw.Write(content);
            sw.Flush();
            sw.Close();
        }
    }
    /// <summary>
    /// Waits one frame, then loads each non-.meta file in newMsg, using the file name as the uid
    /// key. Empty files, as left by clearNewMsgByKey, are skipped. headGid and nickName are
    /// replaced from UserInfoJH.friends when that uid is known, and messages are appended to any
    /// entries already buffered.
    /// </summary>
    IEnumerator readNewMessage()
    {
        yield return new WaitForSeconds(0);
        string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg";
        if (Directory.Exists(path))
        {
            string[] names = Directory.GetFiles(path);
            foreach (string filename in names)
            {
                string ext = Path.GetExtension(filename);
                if (ext.Equals(".meta"))
                {
                    continue;
                }
                string file = filename.Replace('\\', '/');
                string text = File.ReadAllText(file, Encoding.UTF8);
                string[] split = file.Split('/');
                string key = split[split.Length - 1];
                if (!text.Equals(string.Empty))
                {
                    List<JsonData> data = new List<JsonData>();
                    JsonData json = JHJsonUtils.getJson(text);
                    for (int count = 0; count < json.Count; count++)
                    {
                        JsonData jd = json[count];
                        if (UserInfoJH.friends.ContainsKey(key))
                        {
                            FriendInfo fInfo = UserInfoJH.friends[key];
                            jd["headGid"] = fInfo.headId;
                            jd["nickName"] = fInfo.nickName;

                        }
                        data.Add(jd);
                    }
                    if (msgNewList.ContainsKey(key))
                    {
                        foreach (JsonData jd in data)
                        {
                            msgNewList[key].Add(jd);
                        }
                    }
                    else
                    {
                        msgNewList.Add(key, data);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Empties the sender's file but keeps it, so readNewMessage later skips it as empty text.
    /// </summary>
    public void clearNewMsgByKey(string key)
    {
        if (File.Exists(VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg/" + key))
        {
            StreamWriter sw = new StreamWriter(VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg/" + key, false);
            sw.Write(string.Empty);
            sw.Flush();
            sw.Close();
        }
    }
    /// <summary>
    /// Waits wait + 1 seconds. Below maoxianLevel 10 the handler is first called with nulls, which
    /// returns at once; the request is posted in either case.
    /// </summary>
    public IEnumerator getRedPointMsg(float wait)
    {
        Debug.Log("开始接受红点消息");
        yield return new WaitForSeconds(wait + 1);

        if (AppGlobal.UM.maoxianLevel < 10)
        {
            getRedPoint_resultHandler(null,null);
        }
        WWWForm getRedPointMsgWf = new WWWForm();
        huGetRedPointMsg.post(AppGlobal.SERVER_IP + ServerAction.getRedPointMsg, getRedPointMsgWf);
    }

    void getRedPoint_resultHandler(WWW www, JsonData jd)
    {
        // A null www comes only from that direct call, and returning before the reschedule keeps
        // it from starting a second polling chain.
        if (www == null)
        {
            Debug.Log("等级不够");
            return;
        }
        // The integer overload of Range excludes 60, so the next request goes out 31 to 60 seconds
        // later, adding getRedPointMsg's extra second.
        int waitTime = UnityEngine.Random.Range(30, 60);
        cortine = StartCoroutine(getRedPointMsg(waitTime));

        if (www.error != null)
        {
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            Debug.Log("失败");
            return;
        }
        // The latest data and hDResult are kept in public fields; the rest of this method turns
        // counts into markers.
        JsonData data = jd["data"];
        getRedPointData = data;

        // For each indicator, a positive count shows the marker at the given offset and scale, and
        // otherwise the marker is removed.
        int CJValue = JHJsonUtils.optionInt(data, "cJResult");

        if (CJValue > 0)
        {
            AppGlobal.UM.ShowTipsHas(chengJiuBt, new Vector3(50.4f, 4.5f, 0), new Vector3(0.9f, 0.9f, 1f));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(chengJiuBt);
        }

        JsonData HDRewardTip = jd["data"]["hDResult"];
        HDRewardTipsData = HDRewardTip;

        int jyValue = JHJsonUtils.optionInt(data, "jYResult");
        if (jyValue > 0)
        {
            AppGlobal.UM.ShowTipsHas(jiYinTiQuBt, new Vector3(37f, -104f,0), new Vector3(1, 1, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(jiYinTiQuBt);
        }
        // The Monster marker is shown when any monster has both pkPostion and huiGen above 0; this
        // method never removes it, only the button's own click does.
        foreach (Monsters mons in UserInfoJH.userMonsters.Values)
        {
            if (mons.pkPostion > 0 && mons.huiGen > 0)
            {
                AppGlobal.UM.ShowTipsHas(shengWuBt, new Vector3(40.5f, 39, 0), new Vector3(0.9f, 0.9f, 1));
                break;
            }
        }
        // The huoyue marker appears if any of these counts is positive.
        if (CJValue > 0 || jyValue > 0
            || JHJsonUtils.optionInt(data, "lDResult") > 0
            || JHJsonUtils.optionInt(data, "hSResult") > 0
            || JHJsonUtils.optionInt(data, "xLResult") > 0
            || JHJsonUtils.optionInt(data, "jYResult") > 0
            || JHJsonUtils.optionInt(data, "blgzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(huoYueBt, new Vector3(40.5f, 39, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(huoYueBt);
        }

        // The richang marker depends on xyxResult and zlldResult.
        if (JHJsonUtils.optionInt(data, "xyxResult") > 0 || JHJsonUtils.optionInt(data, "zlldResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(riChangBt, new Vector3(50.5f, 48, 1), new Vector3(0.9f, 0.9f, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(riChangBt);
        }
        // The buluo marker depends on the three bl* counts; blgzResult also feeds the huoyue
        // marker above.
        if (JHJsonUtils.optionInt(data, "blzzResult") > 0 || JHJsonUtils.optionInt(data, "blbsResult") > 0 || JHJsonUtils.optionInt(data, "blgzResult") > 0)
        {
            AppGlobal.UM.ShowTipsHas(buLuoBt, new Vector3(45, -44.5f, 1), new Vector3(1, 1, 1));
        }
        else
        {
            AppGlobal.UM.DestoryTipsHas(buLuoBt);
        }
    }
}
