/*
 * Picks a formation in two server exchanges: openZfComUI stores mode, roomId and the callback,
 * then posts the first two through JHCodeUtil.Encrypt with AppGlobal.MMKey to fetch the list, and
 * its handler builds one button per entry. A click posts the same fields plus the entry's id; on
 * state "1" the whole reply goes to onChosen and the dialog is destroyed. Each request shows the
 * loading overlay, and its handler closes it first.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 阵法选择对话框：mode 为玩法（bl 部落之争 / jj 竞技场防守 / ms 魔兽 / tl 通灵），
/// 列表和选择都由服务器处理，选择成功后把服务器返回（含 zfInfo）回调给调用者
/// </summary>
public class ComZfChoose : MonoBehaviour
{
    public Transform zfItemParent;
    public GameObject zfItem;//阵法条目模板（子物体 name / des）

    private string mode;
    private string roomId;
    private Action<JsonData> onChosen;

    public void openZfComUI(string mode, string roomId, Action<JsonData> onChosen)
    {
        // Kept for useZhenFa, which resends them with the chosen id.
        this.mode = mode;
        this.roomId = roomId;
        this.onChosen = onChosen;
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("mode", JHCodeUtil.Encrypt(mode, AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(roomId, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(getZhenFa_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getZhenFaList, wf);
    }

    void getZhenFa_resultHandler(WWW www, JsonData jd)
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
        // Any state other than "1" shows the server's msg and builds no items.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        JsonData data = jd["data"];
        for (int i = 0; i < data.Count; i++)
        {
            Transform item = Instantiate(zfItem).transform;
            item.FindChild("name").GetComponent<Text>().text = data[i]["zName"].ToString();
            // des is read through optionString, while zName and id are read directly from each
            // entry.
            item.FindChild("des").GetComponent<Text>().text = JHJsonUtils.optionString(data[i], "des");
            // A local copy, so each button's lambda posts its own entry's id.
            string zfId = data[i]["id"].ToString();
            item.GetComponent<Button>().onClick.AddListener(() => { useZhenFa(zfId); });
            item.SetParent(zfItemParent, false);
        }
    }

    void useZhenFa(string zfId)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("mode", JHCodeUtil.Encrypt(mode, AppGlobal.MMKey));
        wf.AddField("roomId", JHCodeUtil.Encrypt(roomId, AppGlobal.MMKey));
        wf.AddField("zfId", JHCodeUtil.Encrypt(zfId, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(useZhenFa_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.useZhenFa, wf);
    }

    void useZhenFa_resultHandler(WWW www, JsonData jd)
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
        // msg is shown whether or not the choice succeeded.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // The callback runs before the dialog is destroyed.
            onChosen(jd);
            closeClick();
        }
    }

    //关闭
    void closeClick()
    {
        Destroy(gameObject);
    }
}
