/*
 * Shows the escort screen, where each player currently escorting walks across the view and can be
 * clicked to rob. init fetches the list; each entry instantiates item under parentContent with its
 * model sprite, a looping scale tween and an EscortPersonl walker given a random position, speed
 * and start delay. husong starts an escort at a level and getJiangLi claims its reward. qiangDuo
 * starts a robbery; its result plays through PC, and after one second IeShowPaiMing applies gold,
 * unblocks input and reloads the list. timeTxt reflects the "tm" minutes the server reports.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using System;

public class Escort : MonoBehaviour {
	public UIUtilManager UM;

	public Transform parentContent;

	public GameObject item;

	public Sprite[] xiangSprite;

	public Text timeTxt;

	/// <summary>
	/// Kept so the robbery result handler can name the opponent.
	/// </summary>
	private string clickNickName;

	public PKControl PC;

	/// <summary>
	/// Gold total to apply after the fight animation; null means the robbery was lost and gold
	/// stays as is.
	/// </summary>
	private string tempJinBi;

	void OnEnable(){
		UM.loding.showLoding ();
		init ();
	}

	void init(){
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm();
		sendHu.resultHandler += new HtppUtil.ResultEvent (hu_resultHandler);
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.getHuSongList, wForm);
	}

	void hu_resultHandler(WWW www,JsonData jd){
		UM.loding.closeLoding ();
		if(www.error!=null){
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}

		// Destroy is deferred to the end of the frame, so childCount stays fixed and the loop
		// reaches every old walker.
		for (int i = 0; i < parentContent.childCount; i++) {
			Destroy(parentContent.GetChild(i).gameObject);
		}

		JsonData userList = jd["data"];
		if(userList == null){
			return;
		}
		if (jd ["ishusong"].ToString () == "0") {
			timeTxt.text = "您还未开始护送";
		} else {
			int time = JHJsonUtils.optionInt(jd,"tm");
			// Sixty minutes or more means the reward can be claimed; for example 45 shows as a
			// running time.
			if (time >= 60) {
				timeTxt.text = "待领取奖励";
			} else {
				timeTxt.text = "护送时间:" + time + "分钟";
			}
		}

		for(int i = 0;i < userList.Count;i++){
			Transform gameObject = Instantiate(item).transform as Transform;
			gameObject.SetParent(parentContent,false);
			Button btn = gameObject.FindChild("model").GetComponent<Button>();
			btn.image.overrideSprite = JhUtils.getMonseterModel (userList[i]["headGid"].ToString());
			btn.image.SetNativeSize ();

			// Infinite yoyo pulse; a random duration per walker keeps them from pulsing in step.
			btn.image.rectTransform.DOScaleY (1.03f,UnityEngine.Random.Range (0.6f, 0.9f)).SetEase (Ease.InOutSine).SetLoops (-1,LoopType.Yoyo);

			// The shadow width is 60% of the model's native width, taken before the model itself
			// is shrunk below.
			gameObject.FindChild ("shadow").GetComponent<RectTransform>().sizeDelta = new Vector2 (btn.image.rectTransform.sizeDelta.x*0.6f, 15);

			float tmepNum = 0f ;

			// With 8 entries, Range(0, 8) < 3 holds with chance 3/8 and gives a delay in [2, 20)
			// seconds.
			if(UnityEngine.Random.Range (0, userList.Count) < userList.Count - 5){
				tmepNum = UnityEngine.Random.Range (2f, userList.Count*2.5f);
			}

			// With 5 or fewer entries, every walker starts at once.
			if(userList.Count <= 5){
				tmepNum = 0;
			}
			
			gameObject.GetComponent<EscortPersonl> ().init (new Vector2((float)UnityEngine.Random.Range (-509,509),(float)UnityEngine.Random.Range (-202,105)), UnityEngine.Random.Range (0.01f, 0.04f), tmepNum,userList.Count);

			btn.image.rectTransform.sizeDelta = new Vector2 (btn.image.rectTransform.sizeDelta.x*0.6f, btn.image.rectTransform.sizeDelta.y*0.6f);

			Text nameTxt = gameObject.FindChild("name").GetComponent<Text>();

				

			// hsLevel is 1-based, so hsLevel 1 picks xiangSprite[0].
			gameObject.FindChild("xiang").GetComponent<Image>().overrideSprite = xiangSprite[int.Parse(userList[i]["hsLevel"].ToString ())-1];

			// Per-iteration locals, so each click listener captures its own entry.
			string buid = userList[i]["uid"].ToString ();
			string nn = userList[i]["nickName"].ToString ();

			nameTxt.text = "[" + userList[i]["level"].ToString () + "]" + nn;

			btn.onClick.AddListener(delegate() {
				qiangDuo(buid,nn);
			});;
		}
	}



	void OnDisable(){
		for (int i = 0; i < parentContent.childCount; i++) {
			Destroy(parentContent.GetChild(i).gameObject);
		}
	}

	public void husong(int level){
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm();
		wForm.AddField ("level", JHCodeUtil.Encrypt (level.ToString(), AppGlobal.MMKey));
		sendHu.resultHandler += new HtppUtil.ResultEvent (husong_resultHandler);
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.huSong, wForm);
	}

	void husong_resultHandler(WWW www,JsonData jd){
		UM.loding.closeLoding ();
		if(www.error!=null){
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}

		if (jd ["state"].ToString () == "1") {
			// Success opens a confirm dialog and updates timeTxt with the same 60-minute rule as
			// the list.
			UM.dialogisOK.openDialog (jd ["msg"].ToString (),"确定","关闭",null,null);
			int time = JHJsonUtils.optionInt(jd,"tm");
			if (time >= 60) {
				timeTxt.text = "待领取奖励";
			} else {
				timeTxt.text = "护送时间:" + time + "分钟";
			}
		} else {
			UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}
	public void getJiangLi(){
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm();
		sendHu.resultHandler += new HtppUtil.ResultEvent (getJiangLi_resultHandler);
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.getHuSongJL, wForm);
	}
	void getJiangLi_resultHandler(WWW www,JsonData jd){
		UM.loding.closeLoding ();
		if(www.error!=null){
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		UM.messageRect.showMessage (jd ["msg"].ToString ());
		// States "3" and "1" both reset the status text; on "1" the reply's jinbi replaces the
		// displayed gold as a total rather than being added.
		if (jd ["state"].ToString () == "3") {
			timeTxt.text = "您还未开始护送";
		} else if (jd ["state"].ToString () == "1") {

			UM.jinBi.text = jd ["jinbi"].ToString ();

			timeTxt.text = "您还未开始护送";

			UM.playAudio(UM.audioManager.b_god,false);

			if(jd["wpData"] != null){
				JHDataTools.addUserWuPin(jd["wpData"]);
			}
		}else {
			// Any other state shows the current escort time.
			int time = JHJsonUtils.optionInt(jd,"tm");
			timeTxt.text = "护送时间:"+time+"分钟";
		}
	}


	public void qiangDuo(string quid,string cuNickName){

		clickNickName = cuNickName;
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm ();
		wForm.AddField ("quid",JHCodeUtil.Encrypt ( quid, AppGlobal.MMKey));
		sendHu.resultHandler += new HtppUtil.ResultEvent (qiangDuoHuSong_resultHandler);
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.qiangDuoHuSong, wForm);
	}

	void qiangDuoHuSong_resultHandler(WWW www,JsonData jd){
		UM.loding.closeLoding ();
		if(www.error!=null){
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if(jd["state"].ToString () != "1" ){
			UM.messageRect.showMessage(jd["msg"].ToString ());
			return ;
		}
		// pingBi blocks input during the fight until IeShowPaiMing turns it off.
		PC.currentMaoXianLv = -1;
		string[] names = {UM.nickName.text,clickNickName};
		UM.pingBi.SetActive (true);
		PC.startPK(jd,names,null,-1,0);
		UM.TiLi = jd["tiLi"].ToString ();
		tempJinBi = null;

		// On a win, the reward panel is filled at once, but the gold total waits for the
		// coroutine.
		if (jd ["shengli"].ToString () == "1") {
			PC.JL.gameObject.SetActive(true);
			tempJinBi = jd["usJinBi"].ToString();
			PC.JL.expTxt.text = "名望+"+jd["adMingWang"].ToString();
			UM.mingWang = jd["mingWang"].ToString ();
			PC.JL.jinbiTxt.text = "金币+"+jd["jinbi"].ToString ();
		}


		StartCoroutine (IeShowPaiMing ());
	}
	IEnumerator IeShowPaiMing(){
		yield return new WaitForSeconds (1f);
		if (tempJinBi != null) {
			UM.jinBi.text = tempJinBi;
		}
		UM.pingBi.SetActive (false);
		init ();
	}
}
