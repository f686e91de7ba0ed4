/*
 * Runs a diamond purchase dialog for one item. openDialog fetches the item's diamond price and
 * details from the server, and the dialog is shown only once that request succeeds. queDing checks
 * the entered count against the player's displayed diamonds and posts the purchase, and quXiao
 * closes the dialog. The item id and unit price are kept between these calls, so openDialog must
 * finish before queDing is used. The confirm and cancel callbacks passed to openDialog fire after
 * a successful purchase or on cancel.
 */
using UnityEngine.UI;
using UnityEngine;
using System;
using LitJson;

public class DiamondExchangeUICtrl : MonoBehaviour {

	public delegate void DiamondExchangeUICtrlDelegate();
	public event DiamondExchangeUICtrlDelegate sureClick;
	public event DiamondExchangeUICtrlDelegate cancelClick;
	public UnityEngine.UI.Image exchangeImg;//物品图片
	public UnityEngine.UI.Text exchangeImgName;//物品名字
	public UnityEngine.UI.Text exchangeImgDes;//物品介绍
	public UnityEngine.UI.Text priceTxt;
	public InputField inputTxt;
	string WpID;
	int needPrice;
	void Start () {
	}
	/// <summary>
	/// Assigning the events replaces any callbacks from an earlier opening instead of adding to
	/// them, and the count box is reset to 1 on every opening.
	/// </summary>
	public void openDialog(string wuPinId,DiamondExchangeUICtrlDelegate result=null,DiamondExchangeUICtrlDelegate cenClick=null){
		inputTxt.text="1";
		WpID=wuPinId;
		this.sureClick=result;
		cancelClick=cenClick;
		AppGlobal.UM.loding.showLoding ();
		HtppUtil hu=new HtppUtil();
		WWWForm myWWWForm=new WWWForm();
		hu.resultHandler+=new HtppUtil.ResultEvent(ExchangeStartResult);
		myWWWForm.AddField("wpId",JHCodeUtil.Encrypt(WpID,AppGlobal.MMKey));
		hu.post(AppGlobal.SERVER_IP+ServerAction.getPriceZuanShi,myWWWForm);
		// The icon is shown from the requested id at once; UpdateUIByJsonData later replaces it
		// with the icon for the id the server returns.
		exchangeImg.overrideSprite=JhUtils.getWuPiIcon(WpID,false);
	}
	void ExchangeStartResult(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error!=null){
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		// On any failure up to here the dialog stays hidden; it becomes visible only after this
		// check passes.
		if (!jd["state"].ToString().Equals("1")) {
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		AppGlobal.UM.setActiveForAnim(gameObject,true,0.0f,true);
		UpdateUIByJsonData(jd["data"]);
	}
	void UpdateUIByJsonData(JsonData jd){
		priceTxt.text=jd["zuanShi"].ToString();
		// The unit price is kept for queDing's total, and the price text and this number come from
		// the same field.
		needPrice=int.Parse(jd["zuanShi"].ToString());
		exchangeImg.overrideSprite=JhUtils.getWuPiIcon(jd["id"].ToString(),false);
		exchangeImgName.text=jd["name"].ToString();
		exchangeImgDes.text=jd["description"].ToString();
	}
	public void queDing(){
		int afterInput=1;
		// An empty count box counts as buying one.
		if(!inputTxt.text.Equals(string.Empty)){
			afterInput=int.Parse(inputTxt.text);
		}
		if(afterInput<=0){
			AppGlobal.UM.messageRect.showMessage("购买数量必须大于零!");
			inputTxt.text="1";
			return;
		}
		// The total is unit price × count, e.g. 30 diamonds × 4 = 120, which is compared with the
		// diamond figure shown in the global UI text.
		float price=needPrice*afterInput;
		if(float.Parse(AppGlobal.UM.zuanShi.text)<price){
			AppGlobal.UM.messageRect.showMessage("购买需要钻石："+price+",钻石不够,是否要充值走一波？!");
			AppGlobal.UM.setActiveForAnim(gameObject,false,0.0f,true);
			// When diamonds are short, this dialog closes and the "chongzhi" panel under
			// Window/dialog opens in its place.
			AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog").transform.FindChild("chongzhi").gameObject,true,0.0f,true);
			return;
		}
		AppGlobal.UM.loding.showLoding ();
		HtppUtil hu=new HtppUtil();
		WWWForm myWWWForm=new WWWForm();
		myWWWForm.AddField("id",JHCodeUtil.Encrypt(WpID,AppGlobal.MMKey));
		myWWWForm.AddField("gmCount",JHCodeUtil.Encrypt(afterInput.ToString(),AppGlobal.MMKey));
		hu.resultHandler+=new HtppUtil.ResultEvent(goumai_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.gouMaiForZuanShi,myWWWForm);
	}
	void goumai_resultHandler(WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error!=null){
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		if (!jd["state"].ToString().Equals("1")) {
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		AppGlobal.UM.setActiveForAnim(gameObject,false,0.0f,true);
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_god, false);
		// The server's new balance replaces the shown diamond count, which the next queDing check
		// reads.
		AppGlobal.UM.zuanShi.text=jd["zuanshi"].ToString();
		JsonData wuPin=new JsonData();
		// The single item is wrapped in a JSON array before it is passed to the reward dialog.
		wuPin.Add(jd["wpInfo"]);
		AppGlobal.UM.wuPinJLDig.showWuPin(wuPin);
		if (sureClick!=null) {
			sureClick();
		}
	}
	public void quXiao(){
		if (cancelClick!=null) {
			cancelClick();
		}
		AppGlobal.UM.setActiveForAnim(gameObject,false,0.0f,true);
	}
	void Update () {
	}
}
