/*
 * Runs a points shop. initShop loads the item list and builds one button per entry under
 * shopItemParent. Clicking a button fills infoPanel with that entry's icon, cost and description,
 * and the exchange button posts the chosen exid with the amount from wpCtTxt. A failed load
 * destroys the shop, while a failed exchange only shows a message. A successful exchange shows the
 * item in the reward dialog and updates the available points.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class JiFenShop : MonoBehaviour {

	public GameObject infoPanel;
	public Image iconImage;
	public Text wuPinName;
	public Text wuPinDes;
	public Text exchangeIntegral;
	public Button exchangeBt;
	public GameObject shopItem;
	public InputField wpCtTxt;
	public Transform shopItemParent;
	public Text keYonJiFenTxt;
	/// <summary>
	/// Holds the exid of the entry last opened in clickWp, which the exchange button sends.
	/// </summary>
	private string currentItem;


	public void exit(){
		AppGlobal.UM.destroyGm (this.gameObject);
	}

	public void ExitInfo(){
		AppGlobal.UM.setActiveForAnim (infoPanel, false, 0f, true);
	}

	public void initShop(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htpp = new HtppUtil();
		WWWForm form = new WWWForm();
		htpp.resultHandler += new HtppUtil.ResultEvent (getDantiaoShopList_resultHandler);
		htpp.post (AppGlobal.SERVER_IP + ServerAction.getDantiaoShopList, form);
	}

	private void getDantiaoShopList_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		// Old buttons are cleared before the reply is checked, so loading again never duplicates
		// entries.
		clearShopItems ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");				
			Destroy (this.gameObject);
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");				
			Destroy (this.gameObject);
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString());							
			Destroy (this.gameObject);
			return;
		}
		JsonData list = jd ["data"];
		for (int i = 0; i < list.Count; i++) {
			Transform item = Instantiate (shopItem).transform;
			item.SetParent (shopItemParent, false);
			item.FindChild ("Image").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon(list[i]["wpId"].ToString(),false);
			item.FindChild ("name").GetComponent<Text> ().text = list[i]["name"].ToString();
			item.FindChild ("info").GetComponent<Text> ().text = (list[i]["jiFen"].ToString()) +"积分";
			// temp keeps a copy of i for each iteration, so each button's listener opens its own
			// entry rather than one at the final value of i.
			int temp = i;
			item.GetComponent<Button> ().onClick.AddListener (delegate() {				
				clickWp(list[temp]);
			});
		}	
		keYonJiFenTxt.text = "可用积分:"+jd["jf"];
	}

	public void clickWp(JsonData data){		
		// The amount field resets to 1 each time an entry is opened.
		wpCtTxt.text = "1";
		currentItem = data["exid"].ToString();
		string id = data["wpId"].ToString ();
		wuPinName.text = data["name"].ToString();
		exchangeIntegral.text = "消耗"+data["jiFen"].ToString()+"积分";

		string typeId = data["typeId"].ToString ();
		string skills = data["skils"].ToString ();
		// For typeId "gushu" the icon comes from the skill id, which is the second '|'-separated
		// part of skils; for example, "a|12" gives 12.
		if (typeId == "gushu") {
			string skillId = skills.Split ('|') [1];
			iconImage.overrideSprite = JhUtils.getSkillIcon (skillId);
		} else {
			iconImage.overrideSprite = JhUtils.getWuPiIcon (id, false);
		}
			
		string des = string.Empty;
		WupinData wpData = JHDataTools.getWuPinObj (data);
		// zhuangbei and jiyin entries show the attribute text under a small heading; other types
		// append it in colour directly after the description.
		if (typeId == "zhuangbei" || typeId == "jiyin") {			
			des += wpData.description + "<color=#0EFF00FF>\n<size=25>(基础属性)</size>\n" + JHDataTools.getZhuangBeiShuXing (wpData) + "</color>\n";
		} else {
			des += wpData.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing (wpData) + "</color>\n";
		}		
		wuPinDes.text = des;

		// A gushu entry with a real skill (id not "-1") has its description replaced by the
		// skill's race and description from UserInfoJH.Skills.
		if (typeId == "gushu") {			
			string skillId = skills.Split ('|') [1];
			if (skillId != "-1") {
				wuPinDes.text = wpData.description +"\n【"+ UserInfoJH.Skills[skillId].race + "】<color=#00AAFFFF>"+UserInfoJH.Skills[skillId].description+"</color>";
			}	
		}

		AppGlobal.UM.setActiveForAnim (infoPanel, true, 0f, true);
		// Old listeners are removed first; otherwise each opened entry would add another exchange
		// call to the same button.
		exchangeBt.onClick.RemoveAllListeners ();
		exchangeBt.onClick.AddListener (delegate() {
			exchange(currentItem);
			AppGlobal.UM.setActiveForAnim (infoPanel, false, 0f, true);
		});
	}

	private void exchange(string id){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil htpp = new HtppUtil();
		WWWForm form = new WWWForm();
		form.AddField ("id", JHCodeUtil.Encrypt (id, AppGlobal.MMKey));
		form.AddField ("ct", JHCodeUtil.Encrypt (wpCtTxt.text, AppGlobal.MMKey));
		htpp.resultHandler += new HtppUtil.ResultEvent (exchangeDantiao_resultHandler);
		htpp.post (AppGlobal.SERVER_IP + ServerAction.exchangeDantiao, form);
	}

	private void exchangeDantiao_resultHandler (WWW www, JsonData jd)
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
		// showWuPin takes a list, so the single wpData is wrapped in a new JsonData array.
		JsonData wpList = new JsonData ();
		wpList.Add (jd["wpData"]);
		AppGlobal.UM.wuPinJLDig.showWuPin (wpList);
		keYonJiFenTxt.text = "可用积分:"+jd["jiFen"].ToString ();
	}

	private void clearShopItems(){
		foreach (Transform item in shopItemParent) {
			Destroy (item.gameObject);
		}
	}
}
