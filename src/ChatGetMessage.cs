/*
 * Runs the in-game chat panel by polling the server for messages on the selected channel, showing
 * them as cloned rows, and sending the player's own messages. getMsg posts a request on the shared
 * huGetMsg with the highest id seen. The reply handler starts the next getMsg while isGetMsg is
 * set, adds one row per message through addMeg, and feeds a two-line preview to ScrollDialog. The
 * isRuning and finish flags keep tab switches (leftClick, btInit) from overlapping a poll in
 * flight. Sending shows the line at once and the poll skips the player's own messages afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using LitJson;

public class ChatGetMessage :MonoBehaviour
{
	private List<GameObject > itemList=new List<GameObject>() ;
	public UIUtilManager UM;
	public bool isGetMsg;
	public InputField contxt;
	public HtppUtil huGetMsg=new HtppUtil();
	/// <summary>
	/// Seconds between polls; OnEnable and OnDisable overwrite it depending on maoxianLevel.
	/// </summary>
	public int waitTime=8;

	private bool canSend=true;
	private bool isFirst = true;
	private bool isRuning = false;
	private int MessageId = 0;
	private bool first=true;
	public Transform content;
	public CharItem chatItemMe;
	public CharItem chatItemOther;
	public ScrollDialog scrollDialog;
	public Coroutine currentCor;

	public List< Button> btns=new List<Button>();
	private string currentMsgType="全部";
	public SeeUserInfo SUI;
	public Sprite appIcon;
	/// <summary>
	/// Three-part messages such as "¤id¤【name】¤SW" are turned into clickable links by addMeg, so
	/// typed '¤' is replaced with a space; otherwise a typed message could fake a link.
	/// </summary>
	private static Dictionary<string,int> qx,qy;
	public ZhuangBeiDes SZBD;
	bool finish;

	public void open(){
		if(isFirst){
			UM.messageRect.showMessage("尚未初始化");
			return ;
		}
		AppGlobal.UM.showGmScritp.showGM (gameObject);
	}
		


	public void sendMessageJH(){
		if(currentMsgType=="系统"){
			UM.messageRect.showMessage("该频道是无法发言的噢！");
			return ;
		}
		if(int.Parse(AppGlobal.UM.level.text)<20){
			UM.messageRect.showMessage("食物链达到20级才可以发言噢！");
			return;
		}

		string a = this.contxt.text.Trim();
		//判空

		if (a.Length < 1) {
			UM.messageRect.showMessage("请输入聊天内容");
			return;

		}
		//判长

		if (a.Length > 30) {
			UM.messageRect.showMessage("最多只能输入30个字噢！");
			return;
		} 

		a = a.Replace ('¤',' ');
		string b=JhUtils.checkZString(a);

		if(b!=null){
			UM.messageRect.showMessage(b);
			return ;
		}
		if(!canSend){
			UM.messageRect.showMessage("你说话太快了，休息5秒吧！");
			return ;
		}
		contxt.text=string.Empty;
		UM.StartCoroutine(ieSend(a));
	}
	void waitTimeSend(){
		canSend=true;
	}
	IEnumerator ieSend(string msg){

		sendMsgJh(msg);
		yield return 0;
	}

	public void sendMsgJh(string contentTxt){
		if(!canSend){
			UM.messageRect.showMessage("你说话太快了，休息5秒吧！");
			return ;
		}
		canSend=false;
		// The cooldown starts before the ban and level checks, so even a refused attempt blocks
		// sending for five seconds until waitTimeSend clears canSend.
		Invoke("waitTimeSend",5);

		// jinState holds "flag|text"; flag "1" means the player may not speak, and the text part
		// is shown instead.
		if(AppGlobal.UM.jinState.Split('|')[0]=="1"){
			AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
			return ;
		}
		if(int.Parse(AppGlobal.UM.level.text)<20){
			UM.messageRect.showMessage("食物链达到20级才可以发言噢！");
			return;
		}
		string type=this.currentMsgType;
		if(type=="全部"){
			type="世界";
		}	
		string chenHao=string.Empty;
		if(string.IsNullOrEmpty(AppGlobal.UM._selfChenHao)){
			chenHao=string.Empty;
		}else{
			chenHao=AppGlobal.UM._selfChenHao;
		}
		// The channel tag is the first two characters of the type, e.g. "部落12" gives "部落".
		string ty= type.Substring(0,2);

		string nickName="<color=white>["+ty+"]</color>"+UM.nickName.text;




		// The row is added locally before the post; huGetMsg_resultHandler skips this user's
		// messages after the first load, so it is not shown twice.
		addMeg(nickName,contentTxt,AppGlobal.USER_ID,UM.level.text,UM.HeadId,UM.vipLevel.ToString(),DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),chenHao);

		HtppUtil sendHu=new HtppUtil();

		WWWForm sengWf=new WWWForm ();
		sengWf.AddField ("content",JHCodeUtil.Encrypt(contentTxt,AppGlobal.MMKey));
		sengWf.AddField ("type",JHCodeUtil.Encrypt(type,AppGlobal.MMKey));
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.sendMessage, sengWf);
		sendHu.resultHandler+=new HtppUtil.ResultEvent(sendHu_resultHandler);
	}

	void sendHu_resultHandler (WWW www, LitJson.JsonData jd)
	{
		Debug.Log("已经发送");
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("消息发送失败,请检查网络");
		}else{
			if (jd == null) {
				Debug.Log ("json空的");
				return;
			}
			// State "2" means the server refused the message; storing jinState makes later
			// sendMsgJh calls refuse locally.
			if (jd ["state"].ToString () == "2") {
				AppGlobal.UM.jinState=jd["jinState"].ToString();
				AppGlobal.UM.messageRect.showMessage(AppGlobal.UM.jinState.Split('|')[1]);
				return;
			} 
		}
	}
	/// <summary>
	/// With isGetMgT true the request goes out at once and continuous polling is switched on;
	/// otherwise it waits waitTime seconds first. With isOne true only the trimming and handler
	/// setup run, and no request is sent.
	/// </summary>
	public IEnumerator getMsg(bool isGetMgT=false,bool isOne=false){

		if(!isRuning){
			if(isGetMgT){
				isGetMsg=isGetMgT;
			}else{
				yield return new WaitForSeconds(waitTime);	
			}

			// Over 100 rows the oldest are removed down to 80; with 105 rows, indices 0 to 24 are
			// destroyed.
			if(itemList.Count>100){
				List<GameObject> needDelete=new List<GameObject>();
				for(int i=0;i<itemList.Count-80;i++){
					needDelete.Add(itemList[i]);
				}
				for(int i=0;i<needDelete.Count;i++){
					itemList.Remove(needDelete[i]);
					Destroy(needDelete[i]);
				}
			}

			// huGetMsg is reused, so its handler is subscribed only once; clearing isFirst also
			// lets open() proceed.
			if(isFirst){
				huGetMsg.resultHandler+=new HtppUtil.ResultEvent(huGetMsg_resultHandler);
				isFirst = false;
			}
			if(!isOne){
				isRuning = true;
				updateRoomd();
				WWWForm huGetMsgWf=new WWWForm();
				// MessageId is the highest id seen, so the server can return only newer messages;
				// btInit resets it to 0.
				huGetMsgWf.AddField("msgId",JHCodeUtil.Encrypt( MessageId.ToString(),AppGlobal.MMKey));
				huGetMsgWf.AddField("type",JHCodeUtil.Encrypt( currentMsgType,AppGlobal.MMKey));
				huGetMsgWf.AddField("blId",JHCodeUtil.Encrypt( UM.blId,AppGlobal.MMKey));
				huGetMsgWf.AddField("roomId",JHCodeUtil.Encrypt( room_id,AppGlobal.MMKey));

				huGetMsg.post(AppGlobal.SERVER_IP + ServerAction.getMessage,huGetMsgWf);
			}


		}else{
			Debug.Log("运行中");
		}

	}

	void huGetMsg_resultHandler (WWW www, LitJson.JsonData jd)
	{
		isRuning = false;
		finish = true;
		// The next poll is scheduled before the error checks, so a failed request still keeps
		// polling.
		if(isGetMsg){
			
			currentCor=UM.StartCoroutine(getMsg());
		}
		if(www.error!=null){
			return;
		}
		if(null==jd){
			Debug.Log("json空的");
			return;
		}
		JsonData jsData2=jd["msgs"];
		// Messages are walked from last to first; indices 1 and 0 are the ones passed to the
		// preview, which keeps two lines.
		for(int i=jsData2.Count-1;i>=0;i--){
			string contentTxt=jsData2 [i] ["content"].ToString();
			int mId=int.Parse(jsData2 [i] ["id"].ToString());
			if(i<2){
				scrollDialog.addMeg(jsData2 [i] ["nickName"].ToString(),contentTxt);
			}
			if(MessageId<mId){MessageId=mId;}

			string uid=jsData2 [i] ["uid"].ToString();
			// Own messages are shown only on the first load after a reset; later they were already
			// echoed by sendMsgJh.
			if(AppGlobal.USER_ID==uid&&!first)
				continue;

			string vip=jsData2[i]["vipLevel"].ToString();
			string cName = JHJsonUtils.optionString (jsData2 [i], "name");
			if(string.IsNullOrEmpty(cName)){
				cName=string.Empty;
			}
			string nickName=string.Empty;
			if(AppGlobal.USER_ID!=uid)
			{
				nickName=jsData2 [i] ["nickName"].ToString()+"<color=white>["+jsData2 [i] ["type"].ToString().Substring(0,2)+"]</color>" ;
			}else{
				nickName = "<color=white>["+jsData2 [i] ["type"].ToString().Substring(0,2)+"]</color>"+jsData2 [i] ["nickName"].ToString();
			}

			addMeg(nickName,contentTxt,uid,jsData2 [i] ["level"].ToString(),jsData2 [i] ["headGid"].ToString()
				,vip,jsData2 [i] ["time"].ToString(),cName);
		}
		first = false;
		scrollDialog.reloadMsg();
	
	}

	public void openMonster(Transform parent){
		if(currentMsgType=="系统"){
			UM.messageRect.showMessage("当前频道不能发送任何消息噢！");
			return ;
		}
		GameObject g=(GameObject)GameObject.Instantiate(Resources.Load<GameObject>("dialog/chatSelectMos"));
		g.transform.SetParent(parent,false);
		g.GetComponent<ChatSelectMos>().isWorldChat=true;
	}

	public void addMeg(string nickName,string contentTxt,string uid,string level,string headGid,string vip,string date,string chenHao=""){

		// Own messages use the chatItemMe template, others chatItemOther; SetAsFirstSibling puts
		// the newest row at the top.
		CharItem ci=chatItemOther;
		if(uid==AppGlobal.USER_ID){
			ci=chatItemMe;
		} 
		CharItem item=(CharItem)Instantiate(ci);
		item.transform.SetParent(this.content,false);
		item.transform.SetAsFirstSibling();
		if(vip!="0"){
			item.vipTxt.text="VIP"+vip;
			item.vipTxt.gameObject.SetActive(true);
		}

		item.nickName.text=nickName;
		item.timeTxt.text=date;
		item.level.text="食物链:"+level;
		if(headGid!="-1"){
			item.head.overrideSprite=JhUtils.getMonseterIcon(headGid);
		}else{
			item.head.overrideSprite=appIcon;
		}
		if(chenHao!="未显示称号"&&chenHao!=string.Empty){
			item.chengHaoText.transform.parent.gameObject.SetActive(true);
			item.chengHaoText.text=chenHao;
		}
		// uid "-1" marks system entries, which get no profile click.
		if(uid!="-1"){
			string suid=uid;
			item.head.GetComponent<Button>().onClick.AddListener(()=>{SUI.showUsInfo(suid);});
		}

		string[] mid=contentTxt.Split('¤');
		// A link message splits into four parts: empty, id, display name, kind; "SW" opens monster
		// info, "WP" opens item info with mid[1].
		if(mid.Length==4){
			item.content.text="<color=#2800FFFF>"+mid[2]+"</color>";
			switch (mid[3]){
			case "SW":
				item.btn.onClick.AddListener(()=>{UM.canMonsterInfo.getMonsterInfo(mid[1]);});
				break;
			case "WP":
				item.btn.onClick.AddListener(()=>{SZBD.openRealZbInfo(mid[1]);});
				break;
			}


		}else{
			item.content.text=contentTxt;
		}
		itemList.Add(item.gameObject);
	}
	void OnEnable(){
		// A shorter poll interval is used while the panel is visible than when hidden.
		if(AppGlobal.UM.maoxianLevel>25){
			waitTime=5;
		}else{
			waitTime=25;
		}
	}
	void OnDisable(){
		if(AppGlobal.UM.maoxianLevel>25){
			waitTime=8;
		}else{
			waitTime=30;
		}
	}
	public void leftClick(Button btn){
		// Clicks are ignored until the current channel has had its first reply and no poll is in
		// flight.
		if(!finish||isRuning){
			Debug.Log("获取中2！"+finish+":"+isRuning);
			return ;
		}
		for(int i=0;i<btns.Count;i++){
			if(btns[i]==btn){
				// The button's index in btns selects the channel: all, world, tribe, team room,
				// then system notices fetched once.
				switch (i){
				case 0:
					currentMsgType="全部";
					btInit();
					currentCor=UM.StartCoroutine(getMsg(true));
					break;
				case 1:
					currentMsgType="世界";
					btInit();
					currentCor=UM.StartCoroutine(getMsg(true));
					break;
				case 2:
					if(UM.blId=="0"){
						UM.messageRect.showMessage("你尚未加入部落噢！快加加入组织吧！");
						return ;
					}
					btInit();
					currentMsgType="部落"+UM.blId;
					currentCor=UM.StartCoroutine(getMsg(true));
					break;
				case 3:
					if(string.IsNullOrEmpty(AppGlobal.duiWuType)){
						string dwType=AppGlobal.duiWuType;
						if(dwType=="部争"){dwType="部落之争";}
						UM.messageRect.showMessage("你尚未加入"+dwType+"队伍！快加邀请小伙伴攻陷副本吧！");
						return ;
					}
					
					btInit();
					currentMsgType=room_id;
					currentCor=UM.StartCoroutine(getMsg(true));
					break;
				case 4:
					currentMsgType="系统";
					btInit();
					getNotFityMsg();
					break;
				}
			}
		}

		// The chosen tab is disabled after btInit re-enabled all of them, so it cannot be clicked
		// again; early returns leave it enabled.
		btn.interactable=false;
	}
	void getNotFityMsg(){
		UM.loding.showLoding();
		HtppUtil huNotFityMsg=new HtppUtil();

		WWWForm huGetMsgWf=new WWWForm();
		huGetMsgWf.AddField("msgId",JHCodeUtil.Encrypt( MessageId.ToString(),AppGlobal.MMKey));
		huGetMsgWf.AddField("type",JHCodeUtil.Encrypt( currentMsgType,AppGlobal.MMKey));
		huNotFityMsg.resultHandler+=new HtppUtil.ResultEvent(getNotFityMessage_resultHandler);

		huNotFityMsg.post(AppGlobal.SERVER_IP + ServerAction.getNotFityMessage,huGetMsgWf);
	}
	/// <summary>
	/// System notices get a fixed sender name, uid and head "-1" (app icon, no profile click), VIP
	/// "0" and level "99".
	/// </summary>
	void getNotFityMessage_resultHandler (WWW www, JsonData jd)
	{
		finish=true;
		UM.loding.closeLoding();
		if(www.error!=null){
			return;
		}
		if(null==jd){
			Debug.Log("json空的");
			return;
		}
		// 系统信息显示
		JsonData jsSystemData=jd["data"];

		for(int i=jsSystemData.Count-1;i>=0;i--){
			addMeg("传闻",jsSystemData [i]["msg"].ToString(),"-1","99","-1","0",jsSystemData[i]["createTime"].ToString());
		}

	}
	/// <summary>
	/// Stops the poll coroutine, clears rows, and resets MessageId, first and finish so the next
	/// fetch starts a fresh channel.
	/// </summary>
	void btInit(){
		isRuning=false;
		if(null!=currentCor){
			UM.StopCoroutine(currentCor);
		}
		for(int i=0;i<itemList.Count;i++){
			Destroy(itemList[i].gameObject);
		}
		itemList.Clear();
		MessageId=0;
		first=true;
		finish=false;
		updateRoomd();
		for(int i=0;i<btns.Count;i++){
			btns[i].interactable=true;
		}
	}
	string room_id="-1";
	/// <summary>
	/// The room id is the team type followed by that mode's current room id, or "-1" when the type
	/// matches none of the three.
	/// </summary>
	void updateRoomd(){
		room_id="-1";
		switch (AppGlobal.duiWuType){
		case "通灵":
			room_id=AppGlobal.duiWuType+TongLing.currentRoomId;
			break;
		case "部争":
			room_id=AppGlobal.duiWuType+ FightOfFaction.currentRoomId;
			break;
		case "魔兽":
			room_id=AppGlobal.duiWuType+OldLegion.currentRoomId;
			break;
		}
	}

}
