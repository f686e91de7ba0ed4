/*
 * Runs a daily quiz panel: enabling it fetches the current question, and huida posts the encrypted
 * question id and chosen answer. The server returns a running count num, which decides between
 * showing the next question and showing datiOver. currentTid holds the question on screen;
 * OnDisable clears it, so huida refuses to send until a question loads again. A correct reply adds
 * gold to the displayed total and spawns a JiangLi popup that lives for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class DaTi : MonoBehaviour {
	public UIUtilManager UM;
	public Text timu;
	public Text d1;
	public Text d2;
	public Text d3;
	public Text tiCount;
	/// <summary>
	/// Null means no question is loaded; huida checks this before sending.
	/// </summary>
	public string currentTid;
	public GameObject datiOver;
	//奖励
	public JiangLi jiangLiPreFab;

	void OnEnable(){
		
		getTiMu();
	}

	void getTiMu(){
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm ();
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.getToDayTiMus, wForm);
		sendHu.resultHandler += new HtppUtil.ResultEvent (sendHu_resultHandler);
	}

	void sendHu_resultHandler (WWW www, JsonData jd) {
		UM.loding.closeLoding ();
		// Each failure closes the panel, which through OnDisable also clears currentTid.
		if (www.error!=null) {
			this.gameObject.SetActive(false);
			return;
		}
		if (jd == null) {
			this.gameObject.SetActive(false);
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString () == "1") {
			int num = int.Parse(jd["num"].ToString ());
			// num is the question's position, so 3 shows "3/10"; any value above 10 means the quiz
			// is finished.
			if(num > 10){
				datiOver.SetActive(true);
				return;
			}
			initTimu(jd["data"],jd["num"].ToString ());
		}else {
			UM.messageRect.showMessage(jd["msg"].ToString());
			this.gameObject.SetActive (false);
		}
	}

	void OnDisable(){
		currentTid = null;
		datiOver.SetActive (false);
	}

	/// <summary>
	/// jd is one question object carrying content, the three options d1 to d3, and its id.
	/// </summary>
	void initTimu(JsonData jd,string currentTi){
		timu.text = jd["content"].ToString ();
		d1.text = jd["d1"].ToString ();
		d2.text = jd["d2"].ToString ();
		d3.text = jd["d3"].ToString ();
		currentTid = jd["id"].ToString ();
		tiCount.text = currentTi+"/10";
	}
	public void huida(string selectItem){
		if (currentTid == null) {
			UM.messageRect.showMessage("请重新进入答题界面");
			this.gameObject.SetActive(false);
			return;
		}
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm ();
		wForm.AddField ("tid",JHCodeUtil.Encrypt (currentTid, AppGlobal.MMKey));
		wForm.AddField ("daan",JHCodeUtil.Encrypt (selectItem, AppGlobal.MMKey));
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.daTiMu, wForm);
		sendHu.resultHandler += new HtppUtil.ResultEvent (dati_resultHandler);
	}
	
	void dati_resultHandler (WWW www, JsonData jd) {
		
		UM.loding.closeLoding ();
		if (www.error!=null) {
			this.gameObject.SetActive(false);
			return;
		}
		if (jd == null) {
			this.gameObject.SetActive(false);
			Debug.Log("json空的");
			return;
		}
		// The server's msg is shown for both right and wrong answers.
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd["state"].ToString () == "1") {

			// Gold is added to the displayed text, e.g. "120" plus "15" gives "135"; int.Parse
			// throws if either value is not an integer.
			int s1 = int.Parse(UM.jinBi.text) + int.Parse(jd["jinbi"].ToString ());
			UM.jinBi.text = s1.ToString();

			//奖励
			JiangLi jl =  Object.Instantiate(jiangLiPreFab) as JiangLi;
			jl.transform.SetParent(this.transform,false);
			int exp = int.Parse(jd["exp"].ToString ());
			jl.setExp(exp.ToString ());
			jl.setJinBi(jd["jinbi"].ToString ());

			// wpData is optional; when present the item is added to the inventory and shown with a
			// count of "1".
			JsonData wpJData = JHJsonUtils.optionJson(jd,"wpData");
			if(wpJData != null){
				JHDataTools.addUserWuPin(wpJData);
				jl.setWp(wpJData["wupinId"].ToString (),wpJData["name"].ToString (),"1");
			}

			// Reputation is shown only when the reply carries a positive mingWang.
			int mw = JHJsonUtils.optionInt(jd,"mingWang");
			if(mw > 0 ){
				jl.setMingWang(mw.ToString ());
			}

			JHDataTools.updateMonExp(jd["newMos"]);

			Object.Destroy(jl.gameObject,2f);
			int num = int.Parse(jd["num"].ToString ());
			// After the tenth answer the server returns 11, which shows datiOver instead of a new
			// question.
			if(num < 11){
				initTimu(jd["data"],jd["num"].ToString ());
			}else {
				datiOver.SetActive(true);
			}
			if(jd["isOk"].ToString() == "1"){
			}
		}
	}
}
