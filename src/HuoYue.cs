/*
 * Shows a daily task list fetched from the server, sums the points earned into a total, and lets
 * the player claim rewards for single tasks, for a main task row and for five chests unlocked
 * every 30 points. OnEnable starts the list request, and hu_resultHandler builds the rows, the
 * slider, the opened chest sprites and the values maxBoxNum and usLvNum that the chest methods
 * later read. Each claim posts a request, and its handler updates only the affected row or chest
 * state. A second panel builds shortcut rows from the red-point data held by the HttpGetMsg on
 * "Window/dialog/getMsg", and the same data drives the badge count.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;

public class HuoYue : MonoBehaviour {
	private GameObject riChangPanel;
	private GameObject rewardTipsPanel;
	[HideInInspector]
	public JsonData data = new JsonData();
	
	public Transform TipsList;
	public Transform canGetEffect;
	private Transform window;
	private HttpGetMsg HGM;
	
	
	private Transform boxParent;
	private JsonData boxDataList;//箱子数据
	private GameObject boxRewardShowPanel;//宝箱奖励展示面板
	private Transform rewardParent;//宝箱奖励父集
	public Button wpItem;
	private Text rewardText;//箱子奖励文本
	private Button getRewardBt;//领取奖励按钮
	/// <summary>
	/// Fixed at five slots and filled in Awake from the children of "heshuo"; refreshEffect parents
	/// canGetEffect to one of these slots.
	/// </summary>
	private Transform[] boxList = new Transform[5];//宝箱
	public Sprite[] opendedImgs;
	public Sprite[] notOpendedImgs;
	public GameObject item;
	public GameObject getRewardItem;
	public Text rewardNum;
	public Transform itemParent;
	public Slider sl;
	
	/// <summary>
	/// Indexed in parallel with opendedImgs and notOpendedImgs, so the three arrays need at least
	/// as many entries as the server's usLv can reach.
	/// </summary>
	public Button[] baoXiangs;
	/// <summary>
	/// Number of chest thresholds the current total reaches (total / 30), set only in
	/// hu_resultHandler.
	/// </summary>
	private int maxBoxNum;
	/// <summary>
	/// Number of chests already claimed, as reported by the server in usLv; it is also the index of
	/// the next chest that may be claimed.
	/// </summary>
	private int usLvNum;
	/// <summary>
	/// Row whose single-task claim is in flight; lqHuoYueSinger_resultHandler reads it when the
	/// response arrives.
	/// </summary>
	private Transform currentBt;
	/// <summary>
	/// One-shot flag: hu_resultHandler clears it after starting a guide step, so each guide step
	/// fires at most once per instance.
	/// </summary>
	public bool haveYinDao;
	public Sprite overImg;
	public Text titleTxt;

    //冒险提示图片
    public GameObject firendGm;
    public GameObject daoMuGm;
    public GameObject daTiGm;
    public GameObject huSongGm;
    public GameObject lingDiGm;
    public GameObject paiWeiGm;
    public GameObject qianCengTaGm;
    public GameObject ranshaoGm;
    public GameObject tongLingGm;
    public GameObject chuangZaoGm;
    public GameObject MapGm;
    public GameObject huSong;
	void Awake(){
		riChangPanel = GameObject.Find ("Window/dialog/riChang");
		rewardTipsPanel = transform.FindChild ("rewardTipsPanel").gameObject;
		window = GameObject.Find("Window").transform;
		boxParent = transform.FindChild("heshuo");
		HGM = GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>();
		//宝箱物品展示面板
		boxRewardShowPanel = transform.FindChild("BoxRewardShow").gameObject;
		rewardParent = boxRewardShowPanel.transform.FindChild("bg/content");
		rewardText = boxRewardShowPanel.transform.FindChild("bg/Tip").GetComponent<Text>();
		getRewardBt = boxRewardShowPanel.transform.FindChild("bg/close").GetComponent<Button>();
		// The index is copied into a local so each listener captures its own value; capturing i
		// directly would give every chest the final loop value.
		for(int i=0;i<boxParent.childCount;i++){
			boxList[i] = boxParent.GetChild(i);
			int index = i;
			boxList[i].GetComponent<Button>().onClick.AddListener(delegate() {
				openBox(index);
			});
		}
	}


	/// <summary>
	/// The list is rebuilt from the server on each enable, and the badge shows how many of the
	/// red-point conditions counted by ChackRewardNum hold, hiding its parent at zero.
	/// </summary>
	void OnEnable(){
		init ();
		rewardNum.text = ChackRewardNum().ToString();
		if(ChackRewardNum() <= 0){
			rewardNum.transform.parent.gameObject.SetActive(false);
		}else{
			rewardNum.transform.parent.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Rows are destroyed here so the rebuild in the next OnEnable does not add duplicates, and
	/// every chest goes back to its unopened sprite.
	/// </summary>
	void OnDisable () {
		for(int i=0;i<itemParent.childCount;i++){
			Destroy(itemParent.GetChild(i).gameObject);
		}
		for(int j=0;j<baoXiangs.Length;j++){
			baoXiangs[j].image.overrideSprite = notOpendedImgs[j];
		}
	}
	/// <summary>
	/// Posts an empty form, and the reply arrives in hu_resultHandler, which closes the loading
	/// indicator.
	/// </summary>
	private void init (){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil  http = new HtppUtil ();
		WWWForm form = new WWWForm ();
		
		http.resultHandler += hu_resultHandler;
		http.post(AppGlobal.SERVER_IP+ServerAction.getHuoYueList, form);
	}
	private void hu_resultHandler (WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		// A failed request or an unparsed reply hides the whole panel, while a reply with a state
		// other than "1" only shows its message and leaves the panel open and empty.
		if(www.error != null){
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			gameObject.SetActive(false);
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			gameObject.SetActive(false);
			return;
		}
		if(jd["state"].ToString() != "1"){
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		JsonData huoYueDatas = jd ["data"];
		JsonData lqDats = jd ["lqArrs"];
		
		int roubleSum = 0;
		List<Transform> overtypes = new List<Transform>();
		// Rows are created from the last entry to the first and then reordered: claimable rows
		// move to the top, and claimed rows move to the bottom after the loop.
		for(int j=huoYueDatas.Count-1;j >= 0 ;j --){
			Transform it = Instantiate(item).transform;
			it.SetParent(itemParent,false);
			
			it.FindChild("title").GetComponent<Text>().text = huoYueDatas[j]["des"].ToString();
			it.FindChild("jl/ct").GetComponent<Text>().text = "×"+huoYueDatas[j]["jinBi"].ToString();
			int leijiCt = JHJsonUtils.optionInt(huoYueDatas[j],"ct");
			int canLqCt = int.Parse(huoYueDatas[j]["maxCt"].ToString());
			// Each task adds its count times its per-count points. For example, ct 3 with
			// addHuoYue 10 plus ct 2 with addHuoYue 5 gives a total of 40.
			roubleSum += leijiCt * JHJsonUtils.optionInt(huoYueDatas[j],"addHuoYue"); 
			it.FindChild("jindu").GetComponent<Text>().text = huoYueDatas[j]["ct"]+"/"+huoYueDatas[j]["maxCt"];
			it.FindChild("addHuoYue").GetComponent<Text>().text = huoYueDatas[j]["addHuoYue"].ToString();
			string type = huoYueDatas[j]["evtName"].ToString();
			// An unfinished task gets a button that jumps to that task through goTask, keyed by
			// evtName.
			if(leijiCt < canLqCt){//表示还没有完成
				Button bt = it.FindChild("bt").GetComponent<Button>();
				bt.onClick.AddListener(delegate() { 
					goTask(type);  
				}); 
			}else{//可以领取
				//看看有没有领取id type
				bool haveQiD = false;
				// A finished task counts as already claimed only if lqArrs holds an entry whose
				// hyType equals this evtName.
				for(int z=0;z<lqDats.Count;z++){
					if(lqDats[z]["hyType"].ToString() == type){
						haveQiD = true;
						break;
					}
				}
				
				if(haveQiD){
					overtypes.Add(it);
					it.FindChild("bt").GetComponent<Button>().image.overrideSprite = overImg;
					it.FindChild("bt").GetChild(0).GetComponent<Text>().text = "已领取";
				}else{
					// Because the loop runs backwards, each claimable row moved first ends up
					// above the previous one, so claimable rows keep the data's original order.
					it.transform.SetAsFirstSibling();
					it.FindChild("bt").GetChild(0).GetComponent<Text>().text = "可领取";
					Button bt = it.FindChild("bt").GetComponent<Button>();
					bt.onClick.AddListener(delegate() { 
						lQhuoYue(type,it);   
					});
				}
			}
		}
		
		// Claimed rows are moved to the bottom only after every row exists, so later
		// SetAsFirstSibling calls cannot push them back up.
		for(int i=0;i<overtypes.Count;i++){
			overtypes[i].SetAsLastSibling();
		}
		// The main task row is inserted after the loop so it sits at child index 0, which
		// lqMainTaskJl_resultHandler relies on when it replaces that row.
		initMask (jd["taskData"]);
		sl.value = (float)roubleSum;
		titleTxt.text = "今日活跃:"+roubleSum;
		int usLv = int.Parse(jd["usLv"].ToString());
		
		boxDataList = jd["huoYueList"];
		
		for(int i=0;i<usLv;i++){
			baoXiangs[i].image.overrideSprite = opendedImgs[i];
		}
		// Integer division: a total of 95 gives 3 chests reached, and a total of 29 gives 0.
		maxBoxNum = roubleSum/30;
		usLvNum = usLv;
		refreshEffect (usLv,maxBoxNum);
		// The guide starts a step only when maoxianLevel is 12 or 14 and the flag is still set.
		if(AppGlobal.UM.maoxianLevel == 12 && haveYinDao){
			haveYinDao = false;
			AppGlobal.UM.newPlayerGuide.huoYueStart ();
		}
		
		if(AppGlobal.UM.maoxianLevel == 14 && haveYinDao){
			haveYinDao = false;
			AppGlobal.UM.newPlayerGuide.RenWu2Nd();
		}
	}
	/// <summary>
	/// A null taskData adds no row. The wp value is split on '*', with part 0 used as the item id
	/// for the icon and part 1 as the count.
	/// </summary>
	private void initMask (JsonData taskData){
		if(taskData != null){
			string[] wp = taskData["wp"].ToString().Split('*');
			Transform it = Instantiate(item).transform;
			it.SetParent(itemParent,false);
			it.SetAsFirstSibling();
			it.FindChild("jl").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wp[0],true);
			it.FindChild("jl/ct").GetComponent<Text>().text = "×"+wp[1];
			it.FindChild("title").GetComponent<Text>().text = "[主线]<color=#35FD50FF>"+taskData["tName"].ToString()+"</color>";
			it.FindChild("jindu").GetComponent<Text>().text = taskData["ct"]+"/"+taskData["needCt"];
			string cLq = taskData["canLq"].ToString();
			Button cloneName = it.FindChild("bt").GetComponent<Button>();
			// Only a canLq of "1" lets the button claim the reward. Any other value turns the
			// button into one that opens a dialog with des.
			if(cLq == "1"){
				cloneName.transform.GetChild(0).GetComponent<Text>().text = "可领取";
				cloneName.onClick.AddListener(lqMainTask);
			}else{
				string des = taskData["des"].ToString();
				cloneName.transform.GetChild(0).GetComponent<Text>().text = "说明";
				cloneName.onClick.AddListener(delegate() {
					AppGlobal.UM.dialogisOK.openDialog(des,"知道了","关闭",null,null);
				});
			}
		}
	}
	
	private void lqMainTask(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil  http = new HtppUtil ();
		WWWForm form = new WWWForm ();
		
		http.resultHandler += lqMainTaskJl_resultHandler;
		http.post (AppGlobal.SERVER_IP + ServerAction.lqMainTaskJl, form);
	}
	
	/// <summary>
	/// Unlike hu_resultHandler, failures here leave the panel open, and the server's msg is shown
	/// whether or not state is "1".
	/// </summary>
	private void lqMainTaskJl_resultHandler (WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error != null){
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
		if(jd["state"].ToString() != "1"){
			return;
		}
		AppGlobal.UM.wuPinJLDig.showWuPin (jd["wpData"]);
		// The old main task row is at index 0 because initMask put it there, and initMask then
		// adds the row for the next task from data.
		Destroy (itemParent.GetChild (0).gameObject);
		initMask (jd["data"]);
	}
	
	
	/// <summary>
	/// The row is stored before posting so the handler can restyle it, and the evtName is sent
	/// encrypted with AppGlobal.MMKey as typeId.
	/// </summary>
	private void lQhuoYue(string type,Transform t){
		currentBt = t;
		AppGlobal.UM.loding.showLoding ();
		HtppUtil  http = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("typeId", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
		
		http.resultHandler += lqHuoYueSinger_resultHandler;
		http.post(AppGlobal.SERVER_IP+ServerAction.lqHuoYueSinger, form);
	}
	private void lqHuoYueSinger_resultHandler (WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error != null){
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
		if(jd["state"].ToString() != "1"){
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_god,false);
		currentBt.FindChild("bt").GetComponent<Button>().image.overrideSprite = overImg;
		currentBt.FindChild("bt").GetChild(0).GetComponent<Text>().text = "已领取";
		currentBt.SetAsLastSibling ();
		// The gold display is updated locally by parsing its current text and adding adJb, with no
		// refetch.
		AppGlobal.UM.jinBi.text = (int.Parse(AppGlobal.UM.jinBi.text) + int.Parse(jd["adJb"].ToString())).ToString();
	}
	
	/// <summary>
	/// The panel is hidden first and the dialog parent is set before a target panel opens. A type
	/// with no matching case leaves the panel hidden and opens nothing.
	/// </summary>
	private void goTask(string type){
		gameObject.SetActive (false);
		AppGlobal.UM.setParent (GameObject.Find ("Window/dialog").transform);
		switch(type){
		case "daoMu":
			AppGlobal.UM.setActiveForAnim(daoMuGm,true,0,true);
			break;
		case "daTi":
			riChangPanel.GetComponent<RiChang>().openDaTi(daTiGm);
			break;
		case "huSong":
			riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
			break;
		case "lingDi":
			riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
			break;
		case "paiWei":
			riChangPanel.GetComponent<RiChang>().openPaiWei(paiWeiGm);
			break;
		case "qianCengTa":
			riChangPanel.GetComponent<RiChang>().openQianCeng(qianCengTaGm);
			break;
		case "ranShaoJunTuan":
			riChangPanel.GetComponent<RiChang>().opeRanShao(ranshaoGm);
			break;
		case "tongLing":
			riChangPanel.GetComponent<RiChang>().opeTongLing("dialog/tongling");
			break;
		case "yiYu":
			AppGlobal.UM.messageRect.showMessage ("每个整点会在随机地图刷新异域使者,击败他们即可获得奖励！");
			break;
		case "firendPk":
			AppGlobal.UM.setActiveForAnim(firendGm,true,0,true);
			break;
		case "chuangZao":
			AppGlobal.UM.setActiveForAnim(chuangZaoGm,true,0,true);
			break;
		case "maoXian":
			AppGlobal.UM.setActiveForAnim(MapGm,true,0,true);
			break;
		case "moShou":
			riChangPanel.GetComponent<RiChang>().opeMoShou("dialog/sgjuntuan");
			break;
		case "qiangHuSong":
			riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSong);
			break;
		case "qiangZiYuan":
			GameObject qiangzy = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
			qiangzy.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
			AppGlobal.UM.messageRect.showMessage("加入部落后,选择【资源攻占】，抢夺其他部落玩家！从而完成任务！");
			break;
		case "juanXian":
			GameObject bl2 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
			bl2.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
			AppGlobal.UM.messageRect.showMessage("加入部落后,选择【建设】，即可进入建设面板进行建设！从而完成任务！");
			break;
		case "blBoss":
			GameObject bl3 = Instantiate(Resources.Load<GameObject>("dialog/buluo"));
			bl3.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
			AppGlobal.UM.messageRect.showMessage("加入部落后,选择【部落BOSS】，挑战后！即可完成任务！");
			break;
		case "SmallGame":
			AppGlobal.UM.messageRect.showMessage("每个冒险地图都有一款特别游戏的小游戏，去试一试吧！");
			break;
		}
	}
	//2016-6-21新增 刷新特效
	private void refreshEffect(int haveLv,int maxLv){
		if(maxLv >= 5){
			maxLv = 5;
		}
		if(haveLv >= 5){
			haveLv = 5;
		}
		if(maxLv > haveLv){
			canGetEffect.gameObject.SetActive(true);
			canGetEffect.SetParent(boxList[haveLv],false);
		}else{
			canGetEffect.gameObject.SetActive(false);
		}
	}
	
	//=======2016/6/30 活跃度系统=======
	/// <summary>
	/// 打开宝箱奖励面板
	/// </summary>
	public void openBox(int num)
	{
		// The panel opens even when boxDataList is empty, but then it gets no rows and no claim
		// listener.
		boxRewardShowPanel.SetActive(true);
		if (boxDataList.Count > 0) {
			// The title shows the chest's threshold, so num 2 reads 90.
			rewardText.text = (num+1)*30+"活跃度宝箱奖励";
			JsonData wps = boxDataList[num];
			// The chest entry is read as a map from item id to count, and each pair becomes an
			// icon button that opens that item's info.
			IDictionary keys = wps as IDictionary;
			foreach(var obj in keys.Keys )
			{
				string wpid = obj.ToString();
				string ct = keys[obj].ToString();
				Button wuPin = Instantiate(wpItem) as Button;
				wuPin.transform.SetParent(rewardParent,false);
				wuPin.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpid, false);
				wuPin.transform.FindChild("Num").GetComponent<Text>().text = ct;
				wuPin.onClick.AddListener(delegate() { 
					AppGlobal.UM.zhuangBeiDes.openZbInfo(wpid);
				});
			}
			getRewardBt.onClick.RemoveAllListeners();//先移除所有监听事件，确保监听事件只有一个
			getRewardBt.onClick.AddListener(delegate() {
				GetBoxReward(num);
			});
		}
	}
	/// <summary>
	/// 领取宝箱奖励
	/// </summary>
	/// <param name="BoxNum">宝箱编号</param>
	
	private void GetBoxReward(int BoxNum)
	{
		// For example, with maxBoxNum 3 and usLvNum 1: box 3 has too few points, box 1 is claimed,
		// box 0 is already claimed, and box 2 must wait for box 1. Each branch closes the panel.
		if(BoxNum > maxBoxNum-1)
		{
			AppGlobal.UM.messageRect.showMessage("对不起，你的活跃度不足，赶紧去完成任务吧！");
			CloseBox();
			return;
		}
		if(BoxNum <= maxBoxNum-1 && BoxNum == usLvNum)//可以领取奖励
		{
			getHuoYueJl();
			CloseBox();
		}
		else if(BoxNum <= usLvNum-1)
		{
			AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取");
			CloseBox();
		}
		else if(BoxNum <= maxBoxNum-1 && BoxNum > usLvNum)
		{
			AppGlobal.UM.messageRect.showMessage("你前面的宝箱还没领取呢，快去领取吧！");
			CloseBox();
		}
	}
	/// <summary>
	/// 关闭宝箱奖励展示面板
	/// </summary>
	public void CloseBox()
	{
		// Reward icons are removed so the next openBox does not stack new rows onto old ones.
		for(int i = 0; i < rewardParent.childCount; i++ )
		{
			Destroy(rewardParent.GetChild(i).gameObject);
		}
		AppGlobal.UM.closeGmScritp.closeGM(boxRewardShowPanel);
	}
	
	/// <summary>
	/// No chest index is sent, and the server's reply decides which chest is granted.
	/// </summary>
	public void getHuoYueJl(){
		AppGlobal.UM.loding.showLoding ();
		HtppUtil  http = new HtppUtil ();
		WWWForm form = new WWWForm ();
		
		http.resultHandler += getHuoYueBaoXiang_resultHandler;
		http.post(AppGlobal.SERVER_IP+ServerAction.getHuoYueBaoXiang, form);
	}
	
	private void getHuoYueBaoXiang_resultHandler (WWW www,JsonData jd){
		AppGlobal.UM.loding.closeLoding ();
		if(www.error != null){
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if(jd["state"].ToString() != "1"){
			AppGlobal.UM.messageRect.showMessage (jd["msg"].ToString());
			return;
		}
		
		AppGlobal.UM.wuPinJLDig.showWuPin (jd["wps"]);
		// Only the claimed count is refreshed from the reply, and maxBoxNum keeps the value from
		// the last list load.
		int usLv = int.Parse(jd["usLv"].ToString());
		
		usLvNum = usLv;
		for(int i=0;i<usLv;i++){
			baoXiangs[i].image.overrideSprite = opendedImgs[i];
		}
		refreshEffect (usLv,maxBoxNum);
	}
	
	// 2016年7月13日 提示
	public void ShowRewardTipsPanel()
	{
		rewardNum.text = ChackRewardNum().ToString();
		if(ChackRewardNum() <= 0){
			rewardNum.transform.parent.gameObject.SetActive(false);
		}else{
			rewardNum.transform.parent.gameObject.SetActive(true);
		}
		for(int i=0;i<TipsList.childCount;i++){
			Destroy(TipsList.GetChild(i).gameObject);
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "cJResult") > 0) {
			Transform huDong = Instantiate(getRewardItem).transform;
			huDong.transform.SetParent(TipsList, false);
			huDong.FindChild ("Place").GetComponent<Text> ().text = "可领取成就奖励";
			huDong.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				AppGlobal.UM.showGmScritp.showGM (window.FindChild ("dialog/chengJiu").gameObject);
				RefreshReward ("cJResult");
			});
		}
		if (HGM.getRedPointData["hDResult"] != null && HGM.getRedPointData["hDResult"].Count > 0) {
			Transform huDong = Instantiate(getRewardItem).transform;
			huDong.transform.SetParent(TipsList, false);
			huDong.FindChild ("Place").GetComponent<Text> ().text = "可领取福利活动奖励";
			huDong.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
				RefreshReward ("hDResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "lDResult") > 0) {
			Transform lind = Instantiate(getRewardItem).transform;
			lind.transform.SetParent(TipsList, false);
			lind.FindChild ("Place").GetComponent<Text> ().text = "可领取领地奖励";
			lind.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				riChangPanel.GetComponent<RiChang>().openLingDi(lingDiGm);
				RefreshReward ("lDResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "hSResult") > 0) {
			Transform husGm = Instantiate(getRewardItem).transform;
			husGm.transform.SetParent(TipsList, false);
			husGm.FindChild ("Place").GetComponent<Text> ().text = "可领取护送财宝奖励";
			husGm.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				riChangPanel.GetComponent<RiChang>().openHuSongCaiBao(huSongGm);
				RefreshReward ("hSResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "xLResult") > 0) {
			Transform huDong = Instantiate(getRewardItem).transform;
			huDong.transform.SetParent(TipsList, false);
			huDong.FindChild ("Place").GetComponent<Text> ().text = "可领取新训练宠物";
			huDong.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				AppGlobal.UM.setParent (GameObject.Find ("Window/dialog").transform);
				AppGlobal.UM.instenceGm ("dialog/jiaoPei");
				RefreshReward ("xLResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "jYResult") > 0) {
			Transform IntelGm = Instantiate(getRewardItem).transform;
			IntelGm.transform.SetParent(TipsList, false);
			IntelGm.FindChild ("Place").GetComponent<Text> ().text = "可免费进行提取";
			IntelGm.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				AppGlobal.UM.setParent (GameObject.Find ("Window/dialog").transform);
				AppGlobal.UM.instenceGm ("dialog/jiYinTiQu");
				// Besides refreshing, this shortcut also calls DestoryTipsHas on the main screen's
				// "tiqu" item.
				AppGlobal.UM.DestoryTipsHas (GameObject.Find ("Window").transform.FindChild("ScenceWinowMain/itemScroll/tiqu"));
				RefreshReward ("jYResult");
			});
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0) {
			Transform gz = Instantiate(getRewardItem).transform;
			gz.transform.SetParent(TipsList, false);
			gz.FindChild ("Place").GetComponent<Text> ().text = "可领取部落工资";
			gz.FindChild ("ReceiveBt").GetComponent<Button> ().onClick.AddListener (delegate() {
				CloseHuoYue();
				AppGlobal.UM.setParent (GameObject.Find ("Window/dialog").transform);
				AppGlobal.UM.instenceGm ("dialog/buluo");
				AppGlobal.UM.DestoryTipsHas (GameObject.Find ("Window").transform.FindChild("ScenceWinowMain/itemScroll/buluo"));
			});
		}
		AppGlobal.UM.showGmScritp.showGM(rewardTipsPanel);
	}
	
	/// <summary>
	/// Clears the handled key so the next count skips it, then restarts the HttpGetMsg coroutine
	/// with a random int from 15 to 29, since the int overload of Random.Range excludes its upper
	/// bound.
	/// </summary>
	private void RefreshReward(string dataStr){
		int randNum = UnityEngine.Random.Range(15,30);
		HGM.getRedPointData[dataStr] = null;
		HGM.StopCoroutine(HGM.cortine);
		HGM.StartCoroutine(HGM.getRedPointMsg(randNum));
		AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/huoyue").transform);
	}
	
	/// <summary>
	/// Closes the shortcut panel without animation and this panel with animation, after clearing
	/// the shortcut rows.
	/// </summary>
	private void CloseHuoYue()
	{
		for(int i=0;i<TipsList.childCount;i++){
			Destroy(TipsList.GetChild(i).gameObject);
		}
		AppGlobal.UM.closeGmScritp.closeGmNotAnim(rewardTipsPanel);
		AppGlobal.UM.closeGmScritp.closeGM (gameObject);
	}
	
	/// <summary>
	/// Checks the same seven conditions that ShowRewardTipsPanel uses to add rows, so the badge
	/// number matches the number of shortcut rows.
	/// </summary>
	private int ChackRewardNum()
	{
		int num = 0;
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "cJResult") > 0) {
			num ++;
		}
		if (HGM.getRedPointData["hDResult"] != null && HGM.getRedPointData["hDResult"].Count > 0) {
			num ++;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "lDResult") > 0){
			num ++;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "hSResult") > 0) {
			num ++;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "xLResult") > 0) {
			num ++;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "jYResult") > 0) {
			num ++;
		}
		if (JHJsonUtils.optionInt(HGM.getRedPointData, "blgzResult") > 0) {
			num ++;
		}
		return num;
	}
}
