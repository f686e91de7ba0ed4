/*
 * Shows the talent panel. Each time the panel is enabled it requests talent data and fills every
 * child row of itemParent with its level, bonus and gold cost. upLv asks the server to raise one
 * talent, then redraws all rows from the reply and updates the shown gold. At adventure level 9 it
 * also plays two guide lines and then points the newbie guide at the first row's button.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;

public class TalentSystem : MonoBehaviour {

	public Transform itemParent;

	void OnEnable(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil hu=new HtppUtil();
		WWWForm myWWWForm=new WWWForm();
		hu.resultHandler+=new HtppUtil.ResultEvent(hu_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.getTianFuInfo,myWWWForm);
	}
	void hu_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error!=null){
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			// A network failure or an empty reply closes the panel, while a rejected state below
			// only shows the message and leaves the panel open.
			gameObject.SetActive(false);
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			gameObject.SetActive(false);
			return;
		}
		if (!jd["state"].ToString().Equals("1")) {
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		JsonData dataInfo=jd["data"];
		initItem (dataInfo);
		if (AppGlobal.UM.maoxianLevel==9) {
			List<TalkContentModel> tks=new List<TalkContentModel>();
			tks.Add(new TalkContentModel{nickName="指引者",content="天赋系统可以让冒险者通过天赋属性升级，给宝宝们添加天赋属性加成，<color=yellow>天赋最高等级为冒险者食物链等级的2倍</color>",headId="2",isLeft=false});
			tks.Add(new TalkContentModel{nickName="指引者",content="食物链等级越高，天赋等级上限也越高，冒险者记得提升食物链等级！",headId="2",isLeft=false});
			AppGlobal.UM.TK.startTk(tks,()=>{
				AppGlobal.UM.newPlayerGuide.addEvent(itemParent.GetChild(0).Find("Button").GetComponent<Button>(),AppGlobal.UM.newPlayerGuide.clickAtkTF1,0.13f,string.Empty,null);
			});
		}
	}
	public void upLv(int index){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil hu=new HtppUtil();
		WWWForm myWWWForm=new WWWForm();
		myWWWForm.AddField("index",JHCodeUtil.Encrypt(index.ToString(),AppGlobal.MMKey));
		hu.resultHandler+=new HtppUtil.ResultEvent(upTianFu_resultHandler);
		hu.post(AppGlobal.SERVER_IP+ServerAction.upTianFu,myWWWForm);
	}
	void upTianFu_resultHandler(WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error!=null){
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		// The server message is shown for both success and refusal.
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if (!jd["state"].ToString().Equals("1")) {
			return;
		}
		AppGlobal.UM.jinBi.text=jd["jinbi"].ToString();
	
		JsonData dataInfo=jd["data"];
		initItem (dataInfo);
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_ding, false);
	}

	void initItem(JsonData data){

		JsonData dataTianFu=data["tianfu"];
		for (int i = 0; i < itemParent.childCount; i++) {
			ItemModel ftr=itemParent.GetChild(i).GetComponent<ItemModel>();
			// ItemModel.itemFd names both the level field in data and the per-level bonus field in
			// data["tianfu"].
			int currentLv=JHJsonUtils.optionInt(data,ftr.itemFd);
			ftr.lvTxt.text="Lv"+currentLv;//等级号
			// The bonus is level × per-level value, e.g. level 3 with 5 per level shows "+15".
			int num=currentLv*int.Parse(dataTianFu[ftr.itemFd].ToString());
			ftr.desTxt.text=ftr.itemName+"+"+num;//描述

			// Gold cost for level 5 is (5*20+100)*5*0.1 + 20 = 120; the integer division below
			// adds 2000 for each full 20 levels, so level 20 costs 1020 + 2000 = 3020.
			int exp=(int)(((currentLv*20)+100)*currentLv*0.1f)+20;

			exp=exp+(currentLv/20)*2000;//升级经验

			ftr.expText.text="所需金币:"+exp;
		}

	}


}
