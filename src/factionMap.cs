/*
 * Draws the faction battle map as animated monster buttons placed at random points from a fixed
 * table of 20 positions. updateUI takes the server's own-side rooms and opposing rooms, joins each
 * with a head count by roomId, and gives own-side rooms a challenge action and opposing rooms a
 * busy message. Challenging is allowed only for the room captain and posts both room ids; the
 * reply either redraws the map from the same data shape or hides the map and hands the message to
 * the parent FightOfFaction.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;
public class factionMap : MonoBehaviour
{
    public Transform mapContent;
    /// <summary>
    /// Parent controller found in Awake; it supplies the captain check, the current room id and the
    /// result message display.
    /// </summary>
    private FightOfFaction fac;
    public Button facMonBtn;
    void Awake()
    {
        fac = BuZhenDragMe.FindInParents<FightOfFaction>(gameObject);
    }

    /// <summary>
    /// Spawn positions in map content coordinates; getBorthRect draws without repeats from this
    /// table, so at most 20 buttons can be placed.
    /// </summary>
    private Vector3[] borthPoins = new Vector3[] { new Vector3(-690.5f, -673.5f, 0), 
        new Vector3(609.5f, -521.5f, 0),
        new Vector3(-1240.5f,452.5f,0),
        new Vector3(766.5f,181.5f,0),
        new Vector3(-283.5f,-422.5f,0),
        new Vector3(1030.5f,-725.5f,0),
        new Vector3(1078.5f,-354.5f,0),
        new Vector3(531.5f,633.5f,0),
        new Vector3(-412.5f,57.5f,0),
        new Vector3(1177.5f,523.5f,0),
        new Vector3(126.5f,-200.5f,0),
        new Vector3(-844.5f,-339.5f,0), 
        new Vector3(-293.5f,619.5f,0),
        new Vector3(220.5f,175.5f,0),
        new Vector3(-1151.5f,-47.5f,0),
        new Vector3(415.5f,8.5f,0),
        new Vector3(-928.5f,-119.8f,0),
        new Vector3(976.5f,89.5f,0),
        new Vector3(190.5f,642.5f,0),
        new Vector3(-992.5f,567.5f,0)
    };

    private void clearOldBtns()
    {
        foreach (Transform mapC in mapContent)
        {
            Destroy(mapC.gameObject);
        }
    }
    private static UnityEngine.Events.UnityAction sj;
    public void updateUI(JsonData jd)
    {
        clearOldBtns();
        JsonData mapInfo = jd["mapInfo"]["info"];
        JsonData mapOtherinfo = jd["mapOther"]["info"];
        // Points are taken for both lists together; e.g. 15 own and 10 other rooms give 20 points,
        // own rooms use indices 0 to 14, and other rooms get 15 to 19 for their first five
        // entries.
        List<Vector3> rectList = getBorthRect(mapInfo.Count + mapOtherinfo.Count);

        Dictionary<string, string> roomRenShu = new Dictionary<string, string>();
        JsonData renshuInfo = JHJsonUtils.optionJson(jd["mapInfo"], "renshuInfo");
        if (renshuInfo != null)
        {
            for (int a = 0; a < renshuInfo.Count; a++)
            {
                string roomId = JHJsonUtils.optionString(renshuInfo[a], "roomId");
                string count = JHJsonUtils.optionString(renshuInfo[a], "ct");
                // Dictionary.Add throws on a roomId that is already present.
                roomRenShu.Add(roomId, count);
            }
        }

        Dictionary<string, string> roomOtherRenShu = new Dictionary<string, string>();
        JsonData renshuOtherInfo = JHJsonUtils.optionJson(jd["mapOther"], "renshuInfo");
        if (renshuOtherInfo != null)
        {
            for (int a = 0; a < renshuOtherInfo.Count; a++)
            {
                string roomId = JHJsonUtils.optionString(renshuOtherInfo[a], "roomId");
                string count = JHJsonUtils.optionString(renshuOtherInfo[a], "ct");
                roomOtherRenShu.Add(roomId, count);
            }
        }

        for (int a = 0; a < mapInfo.Count; a++)
        {
            JsonData temp = mapInfo[a];
            int monsterId = JHJsonUtils.optionInt(temp, "mid");
            // Skipped entries still use their index a, so their spawn point stays unused.
            if (monsterId <= 0)
            {
                continue;
            }
            string id = JHJsonUtils.optionString(temp, "roomId");
            int zhiweiLv = JHJsonUtils.optionInt(temp, "zhiweiLv");
            string blName = JHJsonUtils.optionString(temp, "blName");
            // Only rooms that also have a head count entry and a free spawn point get a button.
            if (roomRenShu.ContainsKey(id) && a < rectList.Count)
            {
                string count = roomRenShu[id];
                GameObject itemObj = Instantiate(facMonBtn.gameObject, mapContent, false) as GameObject;
                itemObj.SetActive(true);
                itemObj.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(monsterId.ToString());
                itemObj.GetComponent<Image>().SetNativeSize();
                // Buttons are shown at 60% of the sprite's native size.
                float perAdd = 0.6f;
                itemObj.GetComponent<Image>().rectTransform.sizeDelta = itemObj.GetComponent<Image>().rectTransform.sizeDelta * perAdd;
                itemObj.GetComponentInChildren<Text>().text = blName + "(" + InBuLuo.zhiweiLevel[zhiweiLv] + ")" + "\n<color=yellow>(" + count + "人队伍)</color>";
                itemObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    goPk(id);
                });
                // Each button gets an endless pulse in height with a random step time of 0.3 to
                // 0.8 seconds.
                Sequence seq = DOTween.Sequence();
                float time = UnityEngine.Random.Range(0.3f, 0.8f);
                Tweener t1 = itemObj.transform.DOScaleY(0.98f, time);
                seq.Append(t1);
                Tweener t2 = itemObj.transform.DOScaleY(1f, time);
                seq.Append(t2);
                seq.SetLoops(-1, LoopType.Yoyo);
                // With more than 20 entries, rectList has only 20 items, so entries past its end
                // are not drawn.
                itemObj.GetComponent<RectTransform>().anchoredPosition = rectList[a];
            }
        }

        for (int a = 0; a < mapOtherinfo.Count; a++)
        {
            JsonData temp = mapOtherinfo[a];
            string id = JHJsonUtils.optionString(temp, "roomId");
            int zhiweiLv = JHJsonUtils.optionInt(temp, "zhiweiLv");
            string blName = JHJsonUtils.optionString(temp, "blName");
            string monsterId = JHJsonUtils.optionString(temp, "mid");
            // Opposing rooms take the spawn points after all own-side entries and are shown as
            // busy instead of challengeable.
            if (roomOtherRenShu.ContainsKey(id) && a + mapInfo.Count < rectList.Count)
            {
                string count = roomOtherRenShu[id];
                GameObject itemObj = Instantiate(facMonBtn.gameObject, mapContent, false) as GameObject;
                itemObj.SetActive(true);
                itemObj.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(monsterId.ToString());
                itemObj.GetComponent<Image>().SetNativeSize();
                float perAdd = 0.6f;
                itemObj.GetComponent<Image>().rectTransform.sizeDelta = itemObj.GetComponent<Image>().rectTransform.sizeDelta * perAdd;
                itemObj.GetComponentInChildren<Text>().text = blName + "(" + InBuLuo.zhiweiLevel[zhiweiLv] + ")" + "\n<color=yellow>(" + count + "人队伍)</color>";
                itemObj.GetComponent<Button>().onClick.AddListener(() =>
                {
                    AppGlobal.UM.messageRect.showMessage("该队伍正在战斗中,无法挑战!");
                });
                // The child named "Image" is switched on only for opposing rooms, marking them
                // apart from challengeable ones.
                itemObj.transform.Find("Image").gameObject.SetActive(true);
                Sequence seq = DOTween.Sequence();
                float time = UnityEngine.Random.Range(0.3f, 0.8f);
                Tweener t1 = itemObj.transform.DOScaleY(0.98f, time);
                seq.Append(t1);
                Tweener t2 = itemObj.transform.DOScaleY(1f, time);
                seq.Append(t2);
                seq.SetLoops(-1, LoopType.Yoyo);
                itemObj.GetComponent<RectTransform>().anchoredPosition = rectList[a + mapInfo.Count];
            }
        }

        roomRenShu.Clear();
        roomRenShu = null;
        roomOtherRenShu.Clear();
        roomOtherRenShu = null;
        rectList.Clear();
        rectList = null;
    }

    /// <summary>
    /// Copies the table and removes each chosen point, so the result has min(number, 20) distinct
    /// points in random order.
    /// </summary>
    private List<Vector3> getBorthRect(int number)
    {
        List<Vector3> temp = new List<Vector3>();
        foreach (Vector3 poin in borthPoins)
        {
            temp.Add(poin);
        }
        List<Vector3> retList = new List<Vector3>();
        number = Mathf.Min(number, temp.Count);
        for (int a = 0; a < number; a++)
        {
            // The point is held as a Vector2 and converted back for Remove; every table entry has
            // z 0, so the converted value still equals the table entry.
            Vector2 poin = temp[UnityEngine.Random.Range(0, temp.Count)];
            retList.Add(poin);
            temp.Remove(poin);
        }
        return retList;
    }

    public void goPk(string id)
    {
        // Only the room captain may start a challenge; others get a message and no request is
        // sent.
        if (!fac.isFangZhu())
        {
            AppGlobal.UM.messageRect.showMessage("你不是队长,无法进行该操作!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wmf = new WWWForm();
        wmf.AddField("roomId", JHCodeUtil.Encrypt(fac.getCurrentRoomId(), AppGlobal.MMKey));
        wmf.AddField("otherRoomId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        htpp.resultHandler += new HtppUtil.ResultEvent(goBlPK_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.goBlPK, wmf);
    }

    void goBlPK_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown before the state check, on every parsed reply.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        // State "2" carries new map data in the same shape as updateUI expects; state "1" ends the
        // map view.
        if (jd["state"].ToString() == "2")
        {
            updateUI(jd);
        }
        else if (jd["state"].ToString() == "1")
        {
            gameObject.SetActive(false);
            fac.showBtnMsg(jd["msg"].ToString());
        }
    }
}
