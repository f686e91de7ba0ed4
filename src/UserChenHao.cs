/*
 * Shows the player's titles as toggles in one ToggleGroup, marks the one in use, and lets the
 * player switch to or drop the selected title. OnEnable finds UserScript under Window/dialog and
 * requests the list; the list reply and each successful use or cancel reply go to updateUI, which
 * rebuilds the toggles and writes the in-use title to UserScript's label and
 * AppGlobal.UM._selfChenHao. currentId keeps the selected id across rebuilds and disables, while
 * usingChId is cleared on each.
 */
using UnityEngine;
using System;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class UserChenHao : MonoBehaviour {

    public Transform leftChItemParent;
    public Toggle chItem;
    public Text explaintext;
    public Text sourcetext;
    public Text currentChtext;

    public GameObject chState;

    UserScript uScript;

    /// <summary>
    /// "-1" means nothing is selected; only toggle listeners change it and resetData leaves it
    /// alone, so a rebuild reselects the same title.
    /// </summary>
    string currentId = "-1";
    /// <summary>
    /// Id of the title the last list marked with isUse 1; useCh compares against it to refuse
    /// reselecting the current title.
    /// </summary>
    string usingChId = "-1";

    void resetData() {
        usingChId = "-1";
    }

    void OnEnable() {
        uScript = GameObject.Find("Window/dialog").transform.Find("userInfo").GetComponent<UserScript>();
        getCHInfo();
    }

    void OnDisable() {
        clearItems();
        resetData();
    }

    void clearItems() {
        // DestroyObject defers removal to the end of the frame, so the old toggles still exist
        // while updateUI adds new ones in the same frame.
        foreach (Transform item in leftChItemParent) {
            DestroyObject(item.gameObject);
        }
    }

    void getCHInfo() {
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        //发送http请求
        WWWForm form = new WWWForm();
        ht.resultHandler += new HtppUtil.ResultEvent(getCHInfo_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.getChInfo, form);
    }

    void getCHInfo_resultHandler(WWW www, JsonData jd)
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

        updateUI(jd);

    }

    void updateUI(JsonData jd)
    {
        clearItems();
        resetData();
        JsonData data = jd["data"];

        // Written before the loop, so this default stays only when no entry has both uid above 0
        // and isUse 1; an empty list instead shows chState.
        currentChtext.text = "未使用称号";
        uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";

        if (chState.activeSelf) {
            chState.gameObject.SetActive(false);
        }
        if (data.Count == 0) {
            chState.gameObject.SetActive(true);
            return;
        }

        for (int i = 0; i < data.Count; i++)
        {
            Toggle item = Instantiate<Toggle>(chItem);
            item.group = leftChItemParent.GetComponent<ToggleGroup>();
            Transform holder = item.transform;
            holder.SetParent(leftChItemParent, false);
            Image itemImage = holder.GetComponent<Image>();

            string id = data[i]["id"].ToString();
            string name = data[i]["name"].ToString();
            string des = data[i]["des"].ToString();
            string source = data[i]["source"].ToString();
            int uid = JHJsonUtils.optionInt(data[i], "uid");
            int isUse = JHJsonUtils.optionInt(data[i], "isUse");

            string value = name;
            string outTime = JHJsonUtils.optionString(data[i], "outTime");
            // When absent, outTime stays null and the description ends with the two line breaks
            // alone; otherwise it is reformatted to yyyy-MM-dd in a size-25 span.
            if (outTime != null) {
                outTime = DateTime.Parse(outTime).ToString("yyyy-MM-dd");
                outTime = "<size=25>(有效日期至" + outTime + ")</size>";
            }

            // uid above 0 is treated as owned; otherwise the label is greyed and its Outline
            // colour set to the same grey.
            if (uid > 0)
            {
                if (isUse == 1)
                {
                    name += "<color=yellow>(使用中)</color>";
                    currentChtext.text = value;
                    uScript.chenHaoTxt.text = "<color=#FFCC47FF>" + currentChtext.text + "</color>";
                    AppGlobal.UM._selfChenHao = currentChtext.text;

                    usingChId = id;
                    Text selectText = holder.FindChild("select").GetComponent<Text>();
                    selectText.text = name;
                }
                else
                {
                    Text selectText = holder.FindChild("select").GetComponent<Text>();
                    selectText.text = name;
                }
            }
            else
            {
                Text selectText = holder.FindChild("select").GetComponent<Text>();
                selectText.text = "<color=#949494FF>" + name + "(未获得)</color>";
                selectText.GetComponent<Outline>().effectColor = new Color32(0x94, 0x94, 0x94, 255);

            }
            // Each closure captures this iteration's id, des, source, outTime and itemImage.
            // Turning a toggle on selects its id, fills the detail texts and tints it white;
            // turning it off tints it grey, both over 0.3 s.
            item.GetComponent<Toggle>().onValueChanged.AddListener((bool sa) =>
            {

                if (sa)
                {
                    currentId = id;
                    explaintext.text = des + "\n\n" + outTime; 
                    sourcetext.text = source;
                    itemImage.DOColor(new Color(1, 1, 1), 0.3f);
                }
                else
                {
                    itemImage.DOColor(new Color32(0xB4, 0xB4, 0xB4, 255), 0.3f);
                }
            });

            // The listener is attached above, so setting isOn here fills the detail texts at once.
            // The first toggle is chosen only when nothing was selected; otherwise the one
            // matching currentId, and none if that id is no longer listed.
            if (i == 0 && currentId == "-1")
            {
                item.isOn = true;
            }
            else if (currentId == id)
            {
                item.isOn = true;
            }
        }
    }

    public void exit() {
        DestroyObject(this.gameObject);
    }

    /// <summary>
    /// Refuses when nothing is selected or the selection is already in use; otherwise sends the id
    /// encrypted with JHCodeUtil.Encrypt and AppGlobal.MMKey.
    /// </summary>
    public void useCh() {

        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("请先选择要使用的称号!");
            return;
        }

        if (currentId == usingChId)
        {
            AppGlobal.UM.messageRect.showMessage("你正在使用该称号!");
            return;
        }


        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        //发送http请求
        WWWForm form = new WWWForm();
        form.AddField("currentId", JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));
        ht.resultHandler += new HtppUtil.ResultEvent(useCh_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.useCh, form);
    }

    void useCh_resultHandler(WWW www, JsonData jd)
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

        // The server message is shown for every state; only state "1" rebuilds the list from this
        // reply, which therefore needs the same data field as the list reply.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        updateUI(jd);
    }

    public void cancelCh() {

        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        //发送http请求
        WWWForm form = new WWWForm();
        form.AddField("currentId", JHCodeUtil.Encrypt(currentId,AppGlobal.MMKey));

        ht.resultHandler += new HtppUtil.ResultEvent(cancelCh_resultHandler);
        ht.post(AppGlobal.SERVER_IP + ServerAction.cancelCh, form);
    }

    void cancelCh_resultHandler(WWW www, JsonData jd)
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

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        updateUI(jd);
        // Cleared after updateUI, which may have set it from the reply, so the global title ends
        // empty.
        AppGlobal.UM._selfChenHao = string.Empty;
    }
}
