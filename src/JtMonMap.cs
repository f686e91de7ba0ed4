/*
 * Draws monster buttons on a map for a group room and lets the room owner pick one as the battle
 * target. updateUI takes a server reply and clears the previous buttons. For each entry with a
 * positive state it clones the monBtn template at one of twenty fixed map points, labels it with
 * name and stars, lights the star icons and starts an endless pulse tween. Clicking a button calls
 * goPk, which checks ownership through the parent OldLegion and posts the room and target ids. The
 * reply either redraws the map or hides it and shows an overlay.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class JtMonMap : MonoBehaviour
{

    public Transform mapContent;
    /// <summary>
    /// Used by goPk for the owner check, the room id and the battle-start overlay.
    /// </summary>
    OldLegion oldLegion;
    public Button monBtn;
    void Awake()
    {
        // Requires an OldLegion two levels up the hierarchy.
        oldLegion = transform.parent.parent.GetComponent<OldLegion>();
    }

    /// <summary>
    /// Fixed anchored positions on the map, selected by each entry's pos field.
    /// </summary>
    private Vector3[] borthPoints = {
                                  new Vector3(-151.5f, -433.5f, 0),
                                  new Vector3(-1041.5f, -400.5f, 0),
                                  new Vector3(-1182.5f, 260.5f, 0),
                                  new Vector3(818.5f, -182.5f, 0),
                                  new Vector3(-472.5f, -377.5f, 0),
                                  new Vector3(1135.5f, -517.5f, 0),
                                  new Vector3(1197.5f, 202.5f, 0),
                                  new Vector3(320.5f, 190.5f, 0),
                                  new Vector3(637.5f, 374.5f, 0),
                                  new Vector3(-679.5f, 553.5f, 0),
                                  new Vector3(-976.5f, -615.5f, 0),
                                  new Vector3(-935.5f, 575.5f, 0),
                                  new Vector3(-863.5f, -89.5f, 0),
                                  new Vector3(-13.5f, 280.5f, 0),
                                  new Vector3(510.5f, -158.5f, 0),
                                  new Vector3(-237.5f, 616.5f, 0),
                                  new Vector3(1130.5f, 384.5f, 0),
                                  new Vector3(-1160.5f, -111.5f, 0),
                                  new Vector3(-593.5f, -769.5f, 0),
                                  new Vector3(152.5f, -322.5f, 0),
                                 };
    private void clearOldBtns()
    {
        foreach (Transform item in mapContent)
        {
            Destroy(item.gameObject);
        }
    }

    public void updateUI(JsonData jd)
    {
        clearOldBtns();

        foreach (Transform item in mapContent)
        {

            //动态的播放动画 Y轴播放放

            Sequence se = DOTween.Sequence();
            // Each step lasts a random 0.3 to 0.8 seconds, so buttons do not pulse in step.
            // SetLoops(-1) repeats the sequence forever, and Yoyo plays it back and forth.
            float dur = Random.Range(0.3f, 0.8f);
            Tweener branch1 = item.DOScaleY(0.98f, dur);
            se.Append(branch1);
            branch1 = item.DOScaleY(1f, dur);
            se.Append(branch1);
            se.SetLoops(-1, LoopType.Yoyo);
        }
        JsonData data = jd["data"];
        for (int i = 0; i < data.Count; i++)
        {
            JsonData item = data[i];
            string id = JHJsonUtils.optionString(item, "id");
            int state = JHJsonUtils.optionInt(item, "state");
            int star = JHJsonUtils.optionInt(item, "star");
            int pos = JHJsonUtils.optionInt(item, "pos");
            // Entries with a state of 0 or less get no button.
            if (state > 0)
            {
                // Passing false keeps the template's local layout under mapContent.
                GameObject monBtSObj = Instantiate(monBtn.gameObject, mapContent, false) as GameObject;
                string monName = JHJsonUtils.optionString(item, "name");
                int mid = JHJsonUtils.optionInt(item, "mid");
                monBtSObj.SetActive(true);
                monBtSObj.GetComponent<Image>().overrideSprite = JhUtils.getMonseterModel(mid.ToString());
                monBtSObj.GetComponent<Image>().SetNativeSize();

                // Halves the sprite's native size, e.g. 200x300 becomes 100x150.
                float mm = 0.5f;
                monBtSObj.GetComponent<Image>().rectTransform.sizeDelta = monBtSObj.GetComponent<Image>().rectTransform.sizeDelta * mm;

                // The label uses the star value before it is clamped below.
                monBtSObj.GetComponentInChildren<Text>().text = monName + "<color=yellow>(" + star + "星)</color>";
                // id is declared inside the loop, so each button keeps its own target.
                monBtSObj.GetComponent<Button>().onClick.AddListener(delegate { goPk(id); });
                Transform grades = monBtSObj.transform.FindChild("Grade");
                // Limits the lit icons to the Grade children that exist, e.g. 7 stars with 5
                // children lights 5 while the label still reads 7.
                star = Mathf.Min(star, grades.childCount);
                for (int j = 0; j < star; j++)
                {
                    GameObject go = grades.GetChild(j).gameObject;
                    if (!go.gameObject.activeSelf)
                    {
                        go.gameObject.SetActive(true);
                    }
                }
                Sequence se = DOTween.Sequence();
                float dur = Random.Range(0.3f, 0.8f);
                Tweener branch1 = monBtSObj.transform.DOScaleY(0.98f, dur);
                se.Append(branch1);
                branch1 = monBtSObj.transform.DOScaleY(1f, dur);
                se.Append(branch1);
                se.SetLoops(-1, LoopType.Yoyo);
                Vector3 pp = getBorthRect(pos);
                monBtSObj.GetComponent<RectTransform>().anchoredPosition = pp;
            }
        }
    }
    Vector3 getBorthRect(int pos)
    {
        // pos must be 0 to 19; any other value is outside the array.
        Vector3 result = borthPoints[pos];

        return result;
    }

    public void goPk(string id)
    {
        // Only the room owner may choose a target. Everyone else gets a message and no request is
        // sent.
        if (!oldLegion.isFangZhu())
        {
            AppGlobal.UM.messageRect.showMessage("你不是队长,无法进行该操作!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        // Both the room id and the target id are encrypted with the shared key.
        w.AddField("roomId", JHCodeUtil.Encrypt(oldLegion.getCurrentRoomId(), AppGlobal.MMKey));
        w.AddField("gwId", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        hu.resultHandler += goJTPK_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.goJTPK, w);
    }

    void goJTPK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");

        }
        else
        {
            // The server msg is shown for every state.
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // State 2 redraws the map from this reply. State 1 hides the map and shows the
            // battle-start overlay through OldLegion.
            if (jd["state"].ToString() == "2")
            {
                updateUI(jd);

            }
            else if (jd["state"].ToString() == "1")
            {
                this.gameObject.SetActive(false);
                oldLegion.zheZhao("队长选定目标,即将开始战斗!");
            }
        }

    }
}
