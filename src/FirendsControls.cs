/*
 * Friend list and private chat panel. Enabling it adds a row for each friend in
 * UserInfoJH.friends, and hasMsgListGms records which rows exist while also holding each row's
 * unread marker. Opening a chat merges the locally saved history with the unread messages held by
 * HttpGetMsg, saves the result and renders it. Sending adds the message to the local file and the
 * view first, then posts the encrypted text; the server reply is used only to report errors or a
 * mute. Each history is stored as a JSON array per server, account and friend.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 好友与私聊面板：好友列表、未读提示、系统消息，聊天记录按好友保存在本地
/// </summary>
public class FirendsControls : MonoBehaviour
{
    public Transform firendItParent;//好友列表
    public FirendItem firendItem;//好友条目模板
    public Transform chatContent;//聊天内容
    public CharItem chatItemMe;
    public CharItem chatItemOther;
    public InputField contxt;
    public Text chatTitle;
    public Image sysTishi;//系统消息提示
    public GameObject noftyButGm;//主界面好友按钮上的提示
    public Sprite appIcon;//系统消息头像

    //好友id -> 未读提示
    public Dictionary<string, Image> hasMsgListGms = new Dictionary<string, Image>();
    //当前聊天对象, "-1" 为系统消息, "0" 为未选择
    [HideInInspector]
    public string currentFid = "0";
    /// <summary>
    /// Set together with currentFid; the system view uses a fixed title instead of a friend's name.
    /// </summary>
    [HideInInspector]
    public string currentNickName = string.Empty;
    /// <summary>
    /// One-shot flag: the next openChat clears it and hands control to
    /// newPlayerGuide.goTochallengeClick.
    /// </summary>
    [HideInInspector]
    public bool haveYinDao;

    void OnEnable()
    {
        // The main-screen friend notice is hidden whenever this panel opens.
        noftyButGm.SetActive(false);
        // addFirendView skips ids that already have a row, so enabling the panel again does not
        // duplicate entries.
        foreach (FriendInfo f in UserInfoJH.friends.Values)
        {
            addFirendView(f.userId, f.nickName, f.headId, f.level, f.vipLevel, true);
        }
    }

    public void addFirendView(string fuid, string nickName, string headGid, string level, string vipLevel, bool isFriend)
    {
        // The friend is added to the shared UserInfoJH.friends only when isFriend is true and the
        // id is new; the row itself is built regardless of isFriend.
        if (isFriend && !UserInfoJH.friends.ContainsKey(fuid))
        {
            UserInfoJH.friends.Add(fuid, new FriendInfo() { userId = fuid, nickName = nickName, isFriend = true, headId = headGid, level = level, vipLevel = vipLevel });
        }
        if (hasMsgListGms.ContainsKey(fuid))
        {
            return;
        }
        FirendItem item = Instantiate(firendItem);
        item.transform.SetParent(firendItParent, false);
        item.gameObject.SetActive(true);
        item.transform.Find("head").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(headGid);
        item.nickName.text = nickName;
        item.lv.text = level;
        // A vipLevel of "0" hides the VIP label, although its text is still set, to "vip0" for
        // example.
        item.vipIt.gameObject.SetActive(vipLevel != "0");
        item.vipIt.text = "vip" + vipLevel;
        item.hasMsg.gameObject.SetActive(false);
        hasMsgListGms.Add(fuid, item.hasMsg);
        // Each lambda captures this row's own fuid and nickName, so every button opens its own
        // chat.
        item.bt.onClick.AddListener(() => { openChat(fuid, nickName); });
        item.headImg.onClick.AddListener(() => { AppGlobal.UM.SUI.showUsInfo(fuid); });
    }

    /// <summary>
    /// 打开与好友的聊天：本地记录加上未读消息，未读消息转入记录后清除
    /// </summary>
    void openChat(string fid, string nickName)
    {
        currentFid = fid;
        currentNickName = nickName;
        chatTitle.text = nickName;
        JhDataInfo.clearAllGm(chatContent);
        List<JsonData> content = readContentWithUid(fid);
        HttpGetMsg HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
        // The merged list is saved and the entry is removed from msgNewList, so the next open
        // reads these messages from the file instead of adding them a second time.
        if (HGM.msgNewList.ContainsKey(fid))
        {
            content.AddRange(HGM.msgNewList[fid]);
            HGM.msgNewList.Remove(fid);
            HGM.clearNewMsgByKey(fid);
            saveContentWithUid(fid, content);
        }
        // openChat is called only from a row button, so hasMsgListGms already holds fid here.
        hasMsgListGms[fid].gameObject.SetActive(false);
        foreach (JsonData jd in content)
        {
            string uid = jd["uid"].ToString();
            // Entries whose uid is the current user show the user's own nickname from the main UI;
            // all other entries show the friend's name.
            addMeg(uid, uid == AppGlobal.USER_ID ? AppGlobal.UM.nickName.text : nickName, jd["content"].ToString(), jd["headGid"].ToString(), jd["createTime"].ToString());
        }
        if (haveYinDao)
        {
            haveYinDao = false;
            AppGlobal.UM.newPlayerGuide.goTochallengeClick(this);
        }
    }

    /// <summary>
    /// 打开系统消息
    /// </summary>
    void openSys()
    {
        // "-1" marks the system view, and sendMsgByMOS refuses to post while it is selected.
        currentFid = "-1";
        currentNickName = "系统";
        chatTitle.text = currentNickName;
        JhDataInfo.clearAllGm(chatContent);
        List<string[]> msgs = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().sysMessages;
        for (int i = 0; i < msgs.Count; i++)
        {
            // Each entry is read by position as message, time, item info and id.
            addSysMesg(i, msgs[i][0], msgs[i][1], msgs[i][2], msgs[i][3]);
        }
        sysTishi.gameObject.SetActive(false);
    }

    public void addMeg(string uid, string nickName, string content, string headGid, string createTime)
    {
        // Messages from the current user use the chatItemMe template, and all others use
        // chatItemOther.
        CharItem item = Instantiate(uid == AppGlobal.USER_ID ? chatItemMe : chatItemOther);
        item.transform.SetParent(chatContent, false);
        item.gameObject.SetActive(true);
        item.nickName.text = nickName;
        item.timeTxt.text = createTime;
        item.head.overrideSprite = JhUtils.getMonseterIcon(headGid);
        //展示卡片 "¤id¤【名字】¤SW/WP"
        string[] card = content.Split('¤');
        // Exactly four parts marks a card. For "¤12¤[name]¤SW" the parts are an empty string,
        // "12", "[name]" and "SW"; the name is shown in blue.
        if (card.Length == 4)
        {
            item.content.text = "<color=#2800FFFF>" + card[2] + "</color>";
            // SW links to canMonsterInfo.getMonsterInfo and WP to zhuangBeiDes.openRealZbInfo,
            // each with the id part; a card of any other kind shows its name without a link.
            if (card[3] == "SW")
            {
                item.btn.onClick.AddListener(() => { AppGlobal.UM.canMonsterInfo.getMonsterInfo(card[1]); });
            }
            else if (card[3] == "WP")
            {
                item.btn.onClick.AddListener(() => { AppGlobal.UM.zhuangBeiDes.openRealZbInfo(card[1]); });
            }
        }
        else
        {
            item.content.text = content;
        }
    }

    public void addSysMesg(int count, string msg, string createTime, string wpInfo, string id)
    {
        CharItem item = Instantiate(chatItemOther);
        item.transform.SetParent(chatContent, false);
        item.gameObject.SetActive(true);
        item.nickName.text = "系统";
        item.timeTxt.text = createTime;
        item.head.overrideSprite = appIcon;
        item.content.text = msg;
    }

    string chatPath(string fid)
    {
        // The path contains the server id, the user id and the friend id, so each account on each
        // server keeps a separate history for each friend.
        return VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/msg/" + fid;
    }

    public List<JsonData> readContentWithUid(string fid)
    {
        List<JsonData> content = new List<JsonData>();
        string path = chatPath(fid);
        // A missing file gives an empty list, and so does an empty file, because empty text is not
        // parsed.
        if (!File.Exists(path))
        {
            return content;
        }
        string text = File.ReadAllText(path, Encoding.UTF8);
        JsonData jd = text.Length > 0 ? JHJsonUtils.getJson(text) : null;
        if (jd != null)
        {
            // The stored JSON is read as an array, and its elements are appended in order.
            for (int i = 0; i < jd.Count; i++)
            {
                content.Add(jd[i]);
            }
        }
        return content;
    }

    public void saveContentWithUid(string fid, List<JsonData> content)
    {
        JsonData jds = new JsonData();
        // The type is set to array before anything is added, so the saved text is a JSON array
        // that readContentWithUid can index.
        jds.SetJsonType(JsonType.Array);
        foreach (JsonData jd in content)
        {
            jds.Add(jd);
        }
        string path = chatPath(fid);
        // The msg folder is created on the first save; CreateDirectory does nothing when the
        // folder already exists.
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, jds.ToJson(), Encoding.UTF8);
    }

    //发送按钮
    void sendMsg()
    {
        string msg = contxt.text.Trim();
        if (msg.Length < 1)
        {
            AppGlobal.UM.messageRect.showMessage("请输入聊天内容");
            return;
        }
        // The card separator is replaced with a space, so typed text cannot be parsed as a card by
        // addMeg.
        msg = msg.Replace('¤', ' ');
        // checkZString returns null for acceptable text, and otherwise the message to show.
        string error = JhUtils.checkZString(msg);
        if (error != null)
        {
            AppGlobal.UM.messageRect.showMessage(error);
            return;
        }
        // The input is cleared only after the checks pass, so rejected text stays in the field for
        // editing.
        contxt.text = string.Empty;
        sendMsgByMOS(msg);
    }

    //展示生物或物品
    void openMonster()
    {
        // The chatSelectMos dialog prefab is loaded from Resources and parented under this panel.
        GameObject g = Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
        g.transform.SetParent(transform, false);
    }

    /// <summary>
    /// 给当前好友发送私聊，先显示并保存到本地记录
    /// </summary>
    public void sendMsgByMOS(string msg)
    {
        // "0" means no friend is selected and "-1" means the system view; neither can receive a
        // private message.
        if (currentFid == "0" || currentFid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择聊天的好友");
            return;
        }
        // Local clock time, to the second, stored as text.
        string time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        JsonData jd = new JsonData();
        jd["uid"] = AppGlobal.USER_ID;
        jd["content"] = msg;
        jd["headGid"] = AppGlobal.UM.HeadId;
        jd["createTime"] = time;
        // The message is saved and displayed before the post, so it stays in the local history
        // even if sending fails.
        List<JsonData> content = readContentWithUid(currentFid);
        content.Add(jd);
        saveContentWithUid(currentFid, content);
        addMeg(AppGlobal.USER_ID, AppGlobal.UM.nickName.text, msg, AppGlobal.UM.HeadId, time);

        HtppUtil sendHu = new HtppUtil();
        WWWForm wf = new WWWForm();
        // All three fields are encrypted with AppGlobal.MMKey, and the type field is a fixed
        // private-chat label.
        wf.AddField("content", JHCodeUtil.Encrypt(msg, AppGlobal.MMKey));
        wf.AddField("type", JHCodeUtil.Encrypt("私聊", AppGlobal.MMKey));
        wf.AddField("fuid", JHCodeUtil.Encrypt(currentFid, AppGlobal.MMKey));
        // A new HtppUtil is created for each send, with this handler attached.
        sendHu.resultHandler += new HtppUtil.ResultEvent(sendHu_resultHandler);
        sendHu.post(AppGlobal.SERVER_IP + ServerAction.sendMessage, wf);
    }

    void sendHu_resultHandler(WWW www, JsonData jd)
    {
        // A network error is reported to the user, while a null reply is only logged.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("消息发送失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        //禁言
        if (jd["state"].ToString() == "2")
        {
            // jinState is read as '|'-separated parts, and the second part is the text shown to
            // the user.
            AppGlobal.UM.jinState = jd["jinState"].ToString();
            AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
        }
        else if (jd["state"].ToString() != "1")
        {
            // Any state other than 1 or 2 shows the server's msg; state 1 shows nothing, because
            // the message is already on screen.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }
}
