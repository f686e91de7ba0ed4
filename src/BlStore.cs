/*
 * Fetches stored entries for AppGlobal.UM.blId each time the object is enabled and shows their
 * icons on the blckItem slots found under ckParent. Clicking a slot records its wpid and ckid and
 * requests that item's details, which bInfo displays. showJlUI then closes that panel and fetches
 * a member list, building one row per entry under itemParent. Clicking a row records its uid and
 * opens a confirmation dialog that hands zengSong the three recorded ids to post. Every request
 * follows the same pattern: showLoding, a form of fields encrypted with AppGlobal.MMKey posted
 * through HtppUtil, and a handler that calls closeLoding before checking the error, empty JSON and
 * the state field.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;

public class BlStore : MonoBehaviour
{
    /// <summary>
    /// Each direct child must carry a blckItem. Awake collects them in child order, so that order
    /// decides which slot shows which result entry.
    /// </summary>
    public Transform ckParent;
    public BlwpInfo bInfo;
    public GameObject chengYuanUI;
    public Transform itemParent;
    public GameObject item;

    public List<blckItem> items = new List<blckItem>();

    /// <summary>
    /// "-1" means nothing is chosen. zengSong will not post while currentWpId still holds it, and
    /// resertId puts all three ids back to it after a successful request.
    /// </summary>
    private string currentWpId="-1";
    private string currentCkId="-1";
    private string currentUid = "-1";
    /// <summary>
    /// Set from the details response and shown in the confirmation dialog text. resertId does not
    /// clear it, so it keeps the name of the last item viewed.
    /// </summary>
    private string currentWpName = string.Empty;
    private void Awake()
    {
        foreach (Transform item in ckParent)
        {
            items.Add(item.GetComponent<blckItem>());
        }
    }
    /// <summary>
    /// Refetches on every enable, so reopening the panel shows the server's current list instead of
    /// the one from the last visit.
    /// </summary>
    void OnEnable()
    {
        getData();
    }
    /// <summary>
    /// Puts every slot back to the default icon and removes its click listeners. Slots past the new
    /// result count then look empty, and closures from an earlier list can no longer fire.
    /// </summary>
    void RecovoryItem()
    {
        foreach (blckItem item in items)
        {
            item.icon.overrideSprite = AppGlobal.UM.defaultSkIcon;
            item.btn.onClick.RemoveAllListeners();
        }
    }
    void getData()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));

        http.resultHandler += new HtppUtil.ResultEvent(data_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.getBlCkInfo, form);
    }

    /// <summary>
    /// closeLoding runs first so the loading indicator is hidden on every exit path, including the
    /// error and empty-JSON returns.
    /// </summary>
    void data_resultHandler(WWW www, JsonData jd)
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
        // Any state other than the string "1" counts as failure, and the server's msg is shown
        // instead of updating the slots.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        updateUI(jd);
    }
    void updateUI(JsonData jd)
    {
        RecovoryItem();

        JsonData jd1 = jd["result"];
        // Fills only as many slots as both the result array and the slot list allow. For example,
        // 12 entries with 8 slots fill 8, while 3 entries fill the first 3 and leave the rest as
        // RecovoryItem set them.
        int all = Mathf.Min(jd1.Count, items.Count);
        for (int i = 0; i < all; i++)
        {
            string wpid = JHJsonUtils.optionString(jd1[i], "wpid");
            string ckid = JHJsonUtils.optionString(jd1[i], "ckid");
            items[i].icon.overrideSprite = JhUtils.getWuPiIcon(wpid, false);
            // The lambda captures the loop-local wpid and ckid, so each slot keeps its own pair.
            // They become the current selection only when the slot is clicked.
            items[i].btn.onClick.AddListener(() =>
            {
                currentWpId = wpid;
                currentCkId = ckid;
                openZbInfo(currentWpId);
            });
        }
    }
    /// <summary>
    /// Destroys the whole GameObject instead of hiding it, so the slot list and selection are gone
    /// with it.
    /// </summary>
    public void exit()
    {
        GameObject.Destroy(this.gameObject);
    }

    /// <summary>
    /// Does not change currentWpId itself. Callers from outside the slot listeners leave the
    /// earlier selection in place.
    /// </summary>
    public void openZbInfo(string wpId)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(canUsInfo_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, form);
    }
    /// <summary>
    /// Turns the data object into the six strings bInfo.show takes: id, description, name, a
    /// quality value from getZhuangBeiPinJi, a type line and a price line.
    /// </summary>
    private void canUsInfo_resultHandler(WWW www, JsonData jd)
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
        if(jd["state"].ToString() == "1")
        {
            JsonData data = jd["data"];
            WupinData wpdata = JHDataTools.getWuPinObj(data);
            string wpId = data["id"].ToString();
            string description = string.Empty;
            string zhiBeiPinJiColor = JhDataInfo.getZhuangBeiPinJi(wpdata.wpLevel);

            // Logs the type at error level on every successful response.
            Debug.LogError("d.type=" + wpdata.type);

            string type = "类型:" + wpdata.type;

            string gouMaiJia = string.Empty;
            // A purchase price of 0 is shown as a dash instead of a number.
            if (wpdata.gouMaiGod == 0)
            {
                gouMaiJia = "购价:-";
            }
            else
            {
                gouMaiJia = "购价:" + wpdata.gouMaiGod;
            }
    
            // Appends the attribute text from getZhuangBeiShuXing to the item description, on a
            // new line wrapped in a rich-text color tag.
            description = wpdata.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(wpdata) + "</color>";
            // For this type, skils must hold at least one '|', and the part after the first one is
            // the skill id. For example, "a|42" gives "42". A value of "-1" adds nothing; any
            // other id must be a key in UserInfoJH.Skills, whose race and description are
            // appended.
            if (wpdata.type == "盘古石")
            {
                string skid = wpdata.skils.Split('|')[1];
                if(skid != "-1")
                {
                    description += "(" + UserInfoJH.Skills[skid].race + ")"
                        + "\n" + UserInfoJH.Skills[skid].description;
                }
            }
            // Stored so the member-row dialog can name this item later.
            currentWpName = data["name"].ToString();
            bInfo.show(wpId, description, currentWpName, zhiBeiPinJiColor, type, gouMaiJia);
        }else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
    }
    /// <summary>
    /// Closes the details panel first. The member list opens only after its request succeeds.
    /// </summary>
    public void showJlUI()
    {
        bInfo.close();
        getBuLuoChengYuan();
    }
    private void getBuLuoChengYuan()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(buLuoChengYuan_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.hGChengYuan, form);
    }
    private void buLuoChengYuan_resultHandler(WWW www, JsonData jd)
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
        AppGlobal.UM.showGmScritp.showGM(chengYuanUI);
        // Destroy is deferred until the end of the frame, so childCount and GetChild(i) stay
        // stable while this loop clears the old rows.
        for (int i = 0; i < itemParent.childCount; i++)
        {
            GameObject.Destroy(itemParent.GetChild(i).gameObject);
        }
        if(jd["state"].ToString() == "1")
        {
            JsonData jdData = jd["data"];
            for (int i = 0; i < jdData.Count; i++)
            {
                GameObject tem = GameObject.Instantiate< GameObject>(item);
                // Passing false keeps the prefab's local layout values instead of its world
                // position under the new parent.
                tem.transform.SetParent(itemParent, false);

                Text mingci = tem.transform.FindChild("mingci").GetComponent<Text>();
                mingci.text = jdData[i]["level"].ToString();
                Text val1 = tem.transform.FindChild("val1").GetComponent<Text>();
                string ncName = jdData[i]["nickName"].ToString();
                val1.text = ncName;
                // zhiweiLv must be integer text that is a valid index into InBuLuo.zhiweiLevel.
                // int.Parse throws on anything else.
                string Zhiwei = InBuLuo.zhiweiLevel[ int.Parse(jdData[i]["zhiweiLv"].ToString() )];
                Text val2 = tem.transform.FindChild("val2").GetComponent<Text>();
                val2.text = Zhiwei;
                Text val3 = tem.transform.FindChild("val3").GetComponent<Text>();
                val3.text = jdData[i]["gongxian"].ToString();
                Text val4= tem.transform.FindChild("val4").GetComponent<Text>();
                val4.text = jdData[i]["zhouGongXian"].ToString();
                Text val5= tem.transform.FindChild("val5").GetComponent<Text>();
                val5.text = jdData[i]["lastTime"].ToString();
                // Copied into a per-iteration local so each row's listener keeps its own uid and
                // name.
                string crurruid = jdData[i]["uid"].ToString();

                
                // A click only records the uid and opens the dialog, with zengSong passed as its
                // callback. Nothing is posted until that callback runs.
                tem.GetComponent<Button>().onClick.AddListener(() => {
                    currentUid = crurruid;
                    AppGlobal.UM.dialogisOK.openDialog("确定将<color=red>【" + currentWpName + "】</color>赠予<color=Yellow>"+ ncName + "</color>?"
                        , "确定", "取消",zengSong);
                });
            }

        }
    }


    /// <summary>
    /// Checks the selection before posting. With no item chosen it shows one prompt. currentUid is
    /// then parsed as an int, and any value of 0 or less, including the initial -1, shows another.
    /// The uid must be numeric text, or int.Parse throws.
    /// </summary>
    private void zengSong()
    {
        if(currentWpId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要赠送的物品!");
            return;
        }
        int cuid = int.Parse(currentUid);
        if(cuid<=0)
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要赠送的人!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("blId", JHCodeUtil.Encrypt(AppGlobal.UM.blId, AppGlobal.MMKey));
        form.AddField("zuid", JHCodeUtil.Encrypt(currentUid, AppGlobal.MMKey));
        form.AddField("zwpid", JHCodeUtil.Encrypt(currentWpId, AppGlobal.MMKey));
        form.AddField("ckid", JHCodeUtil.Encrypt(currentCkId, AppGlobal.MMKey));

        http.resultHandler += new HtppUtil.ResultEvent(zengSong_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.zengSongTCY, form);
    }

    /// <summary>
    /// Shows the server msg whatever the state. On state "1" it clears the ids, closes chengYuanUI
    /// and refills the slots from this response's result array through updateUI.
    /// </summary>
    private void zengSong_resultHandler(WWW www, JsonData jd)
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
            resertId();
            AppGlobal.UM.closeGmScritp.closeGM(chengYuanUI);
            updateUI(jd);
        }
    }

    /// <summary>
    /// Leaves currentWpName untouched.
    /// </summary>
    void resertId()
    {
        currentWpId = "-1";
        currentCkId = "-1";
        currentUid = "-1";
    }
}
