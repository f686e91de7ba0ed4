/*
 * Shows player-written guides for one adventure level. openGl fetches the guide list for a level,
 * and its reply handler builds one button per guide from d1 then d2 and opens the first d1 entry.
 * itemClick fetches the chosen guide's text. doGood sends a like for the guide last opened,
 * through currentId. editGongLv and upGongLv let a player who has passed the level submit a guide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MaoXianGongLv : MonoBehaviour
{

    public Button maoXianItem;
    public Transform parentContent;
    public Text currentTxt;
    public Button goodBt;

    public GameObject editorGm;

    public InputField contentTxt;


    private int opLv = 1;
    /// <summary>
    /// Guide ids already turned into buttons. It is never cleared, so a later openGl on the same
    /// object skips ids it listed before.
    /// </summary>
    private List<string> dic = new List<string>();

    /// <summary>
    /// Ids liked on this object; itemClick hides the like button for them.
    /// </summary>
    private List<string> zanS = new List<string>();

    public void openGl(string lv)
    {
        // opLv is kept for the editor gate and the upload, while the raw string is what gets
        // encrypted and sent.
        opLv = int.Parse(lv);
        // The like button stays hidden until a guide is opened.
        goodBt.gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("lv", JHCodeUtil.Encrypt(lv, AppGlobal.MMKey));
        htppUtil.resultHandler += new HtppUtil.ResultEvent(getMaoXianGlv_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getMaoXianGlv, form);
    }

    private void getMaoXianGlv_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // A network error or empty reply destroys the whole panel. A refused state only shows the
        // message and keeps the panel open.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            Destroy(this.gameObject);
            return;
        }
        if (null == jd)
        {
            Destroy(this.gameObject);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Old buttons are destroyed before new ones are made. Destroy takes effect at frame end,
        // so the loop can still index the children while removing them.
        for (int i = 0; i < parentContent.childCount; i++)
        {
            Destroy(parentContent.GetChild(i).gameObject);
        }
        JsonData d1 = jd["d1"];
        // A duplicate id is skipped before the i == 0 check, so the first d1 entry is auto-opened
        // only if it is not already in dic.
        for (int i = 0; i < d1.Count; i++)
        {
            if (dic.Contains(d1[i]["id"].ToString()))
            {
                continue;
            }
            dic.Add(d1[i]["id"].ToString());
            Button maoObj = Instantiate(maoXianItem);
            maoObj.transform.FindChild("Text").GetComponent<Text>().text = d1[i]["nickName"].ToString();
            maoObj.transform.FindChild("good/zan").GetComponent<Text>().text = "×" + d1[i]["good"].ToString();
            maoObj.transform.SetParent(parentContent, false);
            // tId is declared inside the loop, so each button's listener opens its own guide.
            string tId = d1[i]["id"].ToString();
            if (i == 0)
            {
                itemClick(tId);
            }
            maoObj.onClick.AddListener(() =>
            {
                itemClick(tId);
            });
        }
        // d2 entries get the same duplicate check but are never auto-opened.
        JsonData d2 = jd["d2"];
        for (int i = 0; i < d2.Count; i++)
        {
            if (dic.Contains(d2[i]["id"].ToString()))
            {
                continue;
            }
            dic.Add(d2[i]["id"].ToString());
            Button maoObj = Instantiate(maoXianItem);
            maoObj.transform.FindChild("Text").GetComponent<Text>().text = d2[i]["nickName"].ToString();
            maoObj.transform.FindChild("good/zan").GetComponent<Text>().text = "×" +d2[i]["good"].ToString();
            maoObj.transform.SetParent(parentContent, false);
            string tId = d2[i]["id"].ToString();
            maoObj.onClick.AddListener(() =>
            {
                itemClick(tId);
            });
        }
    }

    private string currentId = "-1";

    private void itemClick(string id)
    {
        // The like button shows only for guides not yet liked here, and the editor text is cleared
        // on every switch.
        if (!zanS.Contains(id))
        {
            goodBt.gameObject.SetActive(true);
        }
        else {
            goodBt.gameObject.SetActive(false);
        }
        contentTxt.text = string.Empty;
        // currentId is the guide that doGood later likes.
        currentId = id;
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("id", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        htppUtil.resultHandler += new HtppUtil.ResultEvent(getMaoXianGlvInfo_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getMaoXianGlvInfo, form);
    }

    private void getMaoXianGlvInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        currentTxt.text = jd["des"].ToString();
    }

    public void close()
    {
        Destroy(this.gameObject);
    }

    public void doGood()
    {
        // The id is recorded and the button hidden before the request, so the guide counts as
        // liked here whatever the server replies.
        zanS.Add(currentId);
        AppGlobal.UM.loding.showLoding();
        goodBt.gameObject.SetActive(false);
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
        htppUtil.resultHandler += new HtppUtil.ResultEvent(doGood_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.doGood, form);
    }

    private void doGood_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
    }

    public void editGongLv()
    {
        // Writing needs maoxianLevel above the guide's level. For opLv 5, level 5 is refused and
        // level 6 opens the editor.
        if (AppGlobal.UM.maoxianLevel <= opLv)
        {
            AppGlobal.UM.messageRect.showMessage("通过本关卡，即可编写该关卡攻略！");
        }
        else
        {
            editorGm.SetActive(true);
        }
    }

    public void edCloseOk()
    {
        editorGm.SetActive(false);
    }

    public void upGongLv()
    {
        // A guide must have at least 10 characters after trimming and at most 388 counting
        // whitespace. "   abcdefgh" trims to 8 characters and is refused.
        if (contentTxt.text.Trim().Length < 10)
        {
            AppGlobal.UM.messageRect.showMessage("攻略最少10个字噢");
            return;
        }
        if (contentTxt.text.Length > 388)
        {
            AppGlobal.UM.messageRect.showMessage("攻略最高支持388个字符,当前：" + contentTxt.text.Length);
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        // Text and level are both sent encrypted with MMKey.
        form.AddField("txt", JHCodeUtil.Encrypt(contentTxt.text, AppGlobal.MMKey));
        form.AddField("lv", JHCodeUtil.Encrypt(opLv.ToString(), AppGlobal.MMKey));
        htppUtil.resultHandler += new HtppUtil.ResultEvent(upGongLv_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.upGongLv, form);
    }



    private void upGongLv_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        // The editor closes only on state "1"; on a refusal it stays open with the text kept.
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        editorGm.SetActive(false);
    }
}
