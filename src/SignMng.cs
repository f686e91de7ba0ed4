/*
 * Shows the daily sign-in panel: SignItem holds the UI parts of one day's slot, and SignSystem
 * fetches the sign-in list, fills those slots and posts the claim. openSign keeps the panel hidden
 * until the response decides whether to show it or close it. close destroys the panel and, when it
 * was opened during login, opens the KaiFuSignSys dialog next, so the list handler's failure paths
 * at login still move on to that dialog. AssistantItemInfo is a plain data holder.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Debug = UnityEngine.Debug;
/// <summary>
/// 签到场景中
/// </summary>
public class SignItem : MonoBehaviour
{
    public Image wupin;
    public Image maskImg;
    public Text signedText;
    public Text signedName;
    public Text signedTime;
	public GameObject yiXing;//异形标签
}

public class SignSystem : MonoBehaviour
{
	public List<SignItem> signItemLists;

    public Transform selectTf;
	private bool isLogin;
	/// <summary>
	/// At login, players whose level text parses below 3 get the panel destroyed with no request
	/// and no follow-up dialog; the loading overlay is shown only when the panel is opened outside
	/// login.
	/// </summary>
	public void openSign(bool isLogin)
	{
		if (isLogin)
		{
			if (int.Parse(AppGlobal.UM.level.text) < 3)
			{
                Destroy(this.gameObject);
                return;
            }
		}
        this.gameObject.SetActive(false);
        this.isLogin = isLogin;
		if (!isLogin)
		{
			AppGlobal.UM.loding.showLoding();
		}
		HtppUtil httpUtil = new HtppUtil();
		WWWForm form = new WWWForm();  
		httpUtil.resultHandler += this.getQianDaoList_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getQianDaoList, form);
	}

    private void getQianDaoList_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            close();
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            close();
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            close();
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        jd = jd["data"];

        JsonData userData = jd["userData"];
		string isLq = userData ["isLq"].ToString();

		// When already claimed, the selector is hidden; at login the panel closes and moves on to
		// the next dialog, otherwise the list is still shown.
		if (isLq == "1")//已经签到了
		{
            selectTf.gameObject.SetActive(false);         
            if (isLogin) {
                close();
                return;
            }
        }
        this.gameObject.SetActive(true);
        
            int qDay = int.Parse(userData ["qDay"].ToString());

            JsonData  list = jd["list"];
            bool sign = true;
            // The loop expects list to have at least as many entries as signItemLists. Slots below
            // qDay are masked, and the first slot at or past it receives the selector: with qDay
            // 3, slots 0 to 2 are masked and the selector goes to slot 3.
            for (int i = 0; i < signItemLists.Count; i++)
            {
                signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(list [i] ["wpId"].ToString(),false);
				// Kept in a local so each slot's click listener opens its own item.
				string wpIdS = list [i] ["wpId"].ToString();
				signItemLists [i].GetComponent<Button> ().onClick.AddListener (() => {  
					AppGlobal.UM.zhuangBeiDes.openZbInfo (wpIdS); 
				});
                signItemLists[i].signedText.text = "×"+ list[i]["wpCount"];
                if (i < qDay)
                {
                    signItemLists[i].maskImg.gameObject.SetActive(true);
                }
                else if (sign)
                {
                    sign = !sign;
                    selectTf.SetParent(signItemLists[i].transform, false);
                }
            }       
    }
    /// <summary>
    /// 关闭签到用，在游戏启动中避免ui冲突所用
    /// </summary>
	public void close()
	{
        // Destroy is deferred to the end of the frame, so the login follow-up below still runs.
        Destroy(this.gameObject);
        if (isLogin)
        {
            KaiFuSignSys item = Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem");
            KaiFuSignSys jsp = GameObject.Instantiate<KaiFuSignSys>(item);
            jsp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            jsp.openSign(true);
        }
    }
	public void sign()
	{
        sign1();   

    }
    private void sign1()
    {
        #region 领取筏法
        AppGlobal.UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        httpUtil.resultHandler += this.Dwon1_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getQianDaoJiangLi, form);
        #endregion


    }

    private void Dwon1_resultHandler(WWW www, JsonData jd)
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
        // Only a state of 1 shows the rewards and closes the panel; failures leave it open.
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        close();
    }
}
public class AssistantItemInfo
{
    public Sprite icon;
    public string Name;
    public int grade;
    public string path;
    public delegate void danTiaodelegate();
    public danTiaodelegate openDanTiaoEvt;
    public ResultEvent openRiChange;
    public bool isEvent; 
    public int special;
    /// <summary>
    /// 小助手奖励
    /// </summary>
    public int talkId;
    /// <summary>
    /// Starts as an empty list, so it is not null on a new instance.
    /// </summary>
    public List<GameObject> openGo = new List<GameObject>();
}
