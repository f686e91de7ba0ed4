/*
 * Shows the list of tribes the player can apply to, sends join applications, and creates a new
 * tribe from a typed name and a chosen race. Each server call builds a new HtppUtil, subscribes
 * one result handler and posts a form, and every handler closes the loading overlay that its
 * request opened. Enabling the component reloads the list, which rebuilds one row per tribe. A
 * successful creation stores the new tribe id and diamond count in the shared UIUtilManager, then
 * swaps this panel for the in-tribe panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class NotBuluo : MonoBehaviour
{
    /// <summary>
    /// Shared UI manager found by object name in Awake; OnEnable runs after it, so init can use it
    /// straight away.
    /// </summary>
    private UIUtilManager UM;
    public Transform itemParent;
    public GameObject item;
    public Transform selectZhongzu;
    private string currentZhongzu;
    public InputField blNameTxt;
    /// <summary>
    /// Static, so the tribe-application guide step is queued at most once per run, even across
    /// several instances of this panel.
    /// </summary>
    static bool haveYinDao = false;
    public GameObject inBuLuo;
    void Awake()
    {
        UM = GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
    }
    void OnEnable()
    {
        // Runs each time the panel is shown, so the tribe list is fetched again on every reopen.
        init();
    }
    public void init()
    {
        UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wf = new WWWForm();
        htpp.resultHandler += new HtppUtil.ResultEvent(pkDwon_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.buLuoList, wf);
    }
    void pkDwon_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Destroy only takes effect at the end of the frame, so childCount stays the same during
        // this loop and every old row is removed.
        for (int a = 0; a < itemParent.childCount; a++)
        {
            Destroy(itemParent.GetChild(a).gameObject);
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData blData = jd["data"];
            for (int a = 0; a < blData.Count; a++)
            {
                GameObject itemObj = (GameObject)Instantiate(item);
                itemObj.transform.SetParent(itemParent, false);
                Text t1 = itemObj.transform.FindChild("mingci").GetComponent<Text>();
                t1.text = JhDataInfo.getZhongzu(blData[a]["zhongzu"].ToString());
                Text t2 = itemObj.transform.FindChild("val1").GetComponent<Text>();
                t2.text = blData[a]["blName"].ToString();
                Text t3 = itemObj.transform.FindChild("val2").GetComponent<Text>();
                t3.text = blData[a]["lv"].ToString();
                string blid = blData[a]["id"].ToString();
                Button shenqin = itemObj.transform.FindChild("val3").GetComponent<Button>();
                // blid and shenqin are declared inside the loop, so each button's listener applies
                // for its own tribe and hides only its own button, which stops a second click on
                // it.
                shenqin.onClick.AddListener(() =>
                {
                    shenqin.gameObject.SetActive(false);
                    blClick(blid);
                });
            }
            // The guide only starts when the list has at least one tribe and the level label reads
            // exactly "8".
            if (blData.Count > 0 && UM.level.text == "8" && !haveYinDao)
            {
                haveYinDao = true;
                AppGlobal.UM.newPlayerGuide.addEvent(transform.Find("yijianshenqing").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.shenQingBuLuo, 0.13f);
            }
        }
    }

    void blClick(string blId)
    {
        UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blId", JHCodeUtil.Encrypt(blId, AppGlobal.MMKey));
        htpp.resultHandler += new HtppUtil.ResultEvent(shenQinBl_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, wf);
    }

    void shenQinBl_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown for both success and failure.
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
    }
    public void zhongzuClick(Transform clickT)
    {
        selectZhongzu.gameObject.SetActive(true);
        selectZhongzu.localPosition = clickT.localPosition;
        // The clicked transform's name is the race value later sent to the server; null until a
        // race is picked, which createBl rejects.
        currentZhongzu = clickT.name;
    }
    public void createBl()
    {
        blNameTxt.text = blNameTxt.text.Trim();
        // The length is checked after trimming, so the accepted range is 1 to 6 characters
        // inclusive, and a name of only spaces is rejected.
        if (blNameTxt.text.Length < 1 || blNameTxt.text.Length > 6)
        {
            UM.messageRect.showMessage("部落的名字应该大于1个字符小于6位");
            return;
        }
        if (currentZhongzu == null)
        {
            UM.messageRect.showMessage("请选择你部落的种族");
            return;
        }
        UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("blName", JHCodeUtil.Encrypt(blNameTxt.text, AppGlobal.MMKey));
        wf.AddField("zhongzu", JHCodeUtil.Encrypt(currentZhongzu, AppGlobal.MMKey));
        htpp.resultHandler += new HtppUtil.ResultEvent(createBl_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.createBl, wf);
    }

    void createBl_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // These fields are read only after state "1", so failed creations leave the stored tribe
        // id and diamond count unchanged.
        UM.blId = jd["blId"].ToString();
        UM.zuanShi.text = jd["zuanshi"].ToString();
        gameObject.SetActive(false);
        inBuLuo.SetActive(true); 
    }

    public void blClickAll()
    {
        UM.loding.showLoding();
        HtppUtil htpp = new HtppUtil();
        WWWForm wf = new WWWForm();
        // The same application action is posted with no blId field and shares the result handler
        // of the single application.
        htpp.resultHandler += new HtppUtil.ResultEvent(shenQinBl_resultHandler);
        htpp.post(AppGlobal.SERVER_IP + ServerAction.shenQingBuLuo, wf);
    }
}
