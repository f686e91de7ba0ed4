/*
 * Drives a panel that loads daily status from the server each time it is enabled, lets the player
 * choose a creature, and starts a server-decided fight. Each request posts through HtppUtil behind
 * a loading indicator, and each handler checks for a network error, null JSON and state other than
 * "1" before using the reply. currentUserMid carries the chosen creature from enterSelect to its
 * reply handler. initP fills the PaiWeiModel from UserInfoJH.userMonsters. After a fight the
 * callback refreshes the remaining-count text and reruns init.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DanTiao : MonoBehaviour {

	public GameObject firstLayer;

	public Text shengyuTxt;
	public Text zhongzuTxt;
	private CoMonSelectUI comSelectUI;
	public PaiWeiModel modelInfo;
	public Sprite wenhaoIcon;
	private string currentUserMid = "-1";
	/// <summary>
	/// Static, so the guide step in initP fires at most once per run of the app, across every
	/// instance of this panel.
	/// </summary>
	private static bool haveYinDao = false;

	void OnEnable(){
		init ();
	}

	private void init(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htpp = new HtppUtil();
		WWWForm form = new WWWForm();
		htpp.resultHandler += new HtppUtil.ResultEvent (getDanTiaoZhiWangInfo_resultHandler);
		htpp.post (AppGlobal.SERVER_IP + ServerAction.getDanTiaoZhiWangInfo, form);
	}

	private void getDanTiaoZhiWangInfo_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		// Only this load handler closes the panel on failure; the later handlers leave it open.
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");				
			exit ();
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");		
			exit ();
			return;
		}
		if (jd ["state"].ToString () != "1") {
			exit ();
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());							
			return;
		}
		shengyuTxt.text = "今日剩余:" + jd ["pkCt"]+"(胜点:"+jd ["shenliCt"]+")";
		initP (jd["mid"].ToString (), modelInfo);
		zhongzuTxt.text = "今日种族:"+jd["zhongzu"].ToString();
		zhongzuTxt.transform.FindChild ("icon").GetComponent<Image> ().overrideSprite = Resources.Load<Sprite> ("zhongzu/" + jd ["zhongzu"].ToString ());
	}

	public void openShop(){
		JiFenShop prefab = Resources.Load<JiFenShop> ("dialog/jiFenShop");
		JiFenShop shop = Instantiate (prefab);		
		shop.transform.SetParent (GameObject.Find ("Window/dialog").transform, false);
		shop.initShop ();
	}

	public void ExitDanTiao(){
		Destroy (this.gameObject);
	}

	/// <summary>
	/// Clearing currentUserMid here has no lasting effect, because showChoose sets it to "-1"
	/// straight away.
	/// </summary>
	public void modelClick(){
		currentUserMid = null;
		showChoose ();
	}

	public void showChoose(){
		currentUserMid = "-1";
		comSelectUI = Instantiate (Resources.Load<CoMonSelectUI> ("dialog/selectMo"));
		comSelectUI.transform.SetParent (this.transform, false);
		comSelectUI.showComSelectUI (enterSelect, modelSelectClose,"请选择生物");
	}

	public void modelSelectClose(){
		currentUserMid = "-1";
	}

	/// <summary>
	/// The selection dialog calls this with the picked id. "-1" means nothing was picked, and no
	/// request is sent. Otherwise the id is encrypted with AppGlobal.MMKey before posting.
	/// </summary>
	public void enterSelect(string id){
		currentUserMid = id;
		if (currentUserMid == "-1") {			
			AppGlobal.UM.messageRect.showMessage ("您还未选择出战生物！");
			return;
		}
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htpp = new HtppUtil();
		WWWForm form = new WWWForm();
		form.AddField ("userMid", JHCodeUtil.Encrypt (currentUserMid, AppGlobal.MMKey).ToString ());
		htpp.resultHandler += new HtppUtil.ResultEvent (topMonsterForDanTiao_resultHandler);
		htpp.post (AppGlobal.SERVER_IP + ServerAction.topMonsterForDanTiao, form);
	}

	private void topMonsterForDanTiao_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");				
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");				
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());							
			return;
		}
		// Uses the id stored by enterSelect, so the model shows the creature the server just
		// accepted.
		initP (currentUserMid, modelInfo);
		comSelectUI.noClick ();
	}

	/// <summary>
	/// A mid missing from userMonsters, such as "-1", shows wenhaoIcon and leaves the name and lv
	/// texts as they were. Creatures with isBY "1" get a colour through setByColor; the rest have
	/// their material reset to null.
	/// </summary>
	private void initP(string mid ,PaiWeiModel pai){
		if (UserInfoJH.userMonsters.ContainsKey (mid)) {			
			Monsters moInfo = UserInfoJH.userMonsters [mid];
			pai.moName.text = moInfo.name;
			pai.model.overrideSprite = JhUtils.getMonseterModel (moInfo.mid);
			pai.model.SetNativeSize ();
			if (moInfo.isBY == "1") {
				JhDataInfo.setByColor (moInfo.byColor, pai.model);
			} else {
				pai.model.material = null;
			}
			pai.lv.text = "性格:"+UserInfoJH.XingGes[moInfo.xingGeId]["xname"] +" 评分:"+ moInfo.pingJia;
		} else {
			pai.model.overrideSprite = wenhaoIcon;
			pai.model.SetNativeSize ();
		}
		// The guide step runs only when the level text reads exactly "22".
		if (AppGlobal.UM.level.text == "22" && !haveYinDao) {
			haveYinDao = true;
			AppGlobal.UM.newPlayerGuide.DantiaoClick_Click1 (pai);
		}
	}

	public void Fight(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htpp = new HtppUtil();
		WWWForm form = new WWWForm();
		htpp.resultHandler += new HtppUtil.ResultEvent (danTiaoPk_resultHandler);
		htpp.post (AppGlobal.SERVER_IP + ServerAction.danTiaoPk, form);
	}

	private void danTiaoPk_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");				
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");				
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());							
			return;
		}
		string[] playerName = {
			AppGlobal.UM.nickName.text,
			jd["tnickName"].ToString()
		};
		AppGlobal.UM.PC.currentMaoXianLv = -1;
		string shengli =jd["shengli"].ToString();

		// The reward panel JL is filled before startPK runs. An item appears only on a win
		// (shengli "1"), and the item row is hidden when wpData is null.
		AppGlobal.UM.PC.JL.gameObject.SetActive (true);
		AppGlobal.UM.PC.JL.expTxt.text = "经验+0" ;
		AppGlobal.UM.PC.JL.jinbiTxt.text = "积分+"+ jd ["jf"].ToString ();
		if (shengli== "1") {
			JsonData  wpData = jd ["wpData"];
			if (wpData == null) {
				AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive (false);
			} else if(wpData != null) {
				JHDataTools.addUserWuPin (wpData);
				AppGlobal.UM.PC.JL.setWp (wpData ["wupinId"].ToString (), wpData ["name"].ToString (), wpData ["wpCount"].ToString ());
			}
		}
		// ct is read now so that the callback shows this reply's count; shenliCt is also read from
		// this same jd when the callback runs.
		string ct = jd ["pkct"].ToString ();
		AppGlobal.UM.PC.startPK (jd, playerName, ()=>{
			shengyuTxt.text = "今日剩余:"+ct+"(胜点:"+jd ["shenliCt"]+")";
			init ();
		});
	}

	public void exit(){
		AppGlobal.UM.destroyGm (this.gameObject);
	}
}
