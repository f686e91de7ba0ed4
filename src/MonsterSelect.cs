using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using DG.Tweening;

public class MonsterSelect : MonoBehaviour {

	//生物选择列表
	public GameObject monsterItem;

	public Transform monsItemParent;
	//选中的生物
	public static string currentUserMosId = string.Empty;
	public string currentUserMosZhongzu = string.Empty;
	//父节点组件
	public UIUtilManager UM;

	//显示生物的信息Txt
	public Text pkValueTxt;


	/// <summary>
	/// Awake reads children 1 through 10 of this transform as the ten skill buttons, so child 0 is
	/// skipped and the parent needs at least eleven children.
	/// </summary>
	public Transform skParent;

	//生物属性文本容器
	public Text xingGe;
	//显示生物改名的页面
	public MonGaiMing MGM;

	//------------------此处是选中的生物信息data-----------



	[HideInInspector]
	public Text currentNameTxt;
	[HideInInspector]
	public Text currentLevelTxt;

	public Image head;
	public Text huigenTxt;
	public Text nameJh;
	public Text zhongzu;
	public Text level;
	public Text liliang;
	public Text moli;
	public Text minji;
	public Text ack;
	public Text shengMing;
	public Text huJia;
	public Text speed;
	public Text mofa;
	public Text teGong;
	//生物评级
	public Text mosPinZhi;


	//默认技能图标
	public Sprite defaultSkIcon;

	//==========改变性格==========
	public MonCanXingGe monCanXingGe;
	//=======================


	private int huiGenInt;


	public UnityEngine.Transform attParent;


	/// <summary>
	/// Index of the largest growth value: 0 for liliang, 1 for minjie, 2 for moli. It is computed
	/// in moSelect and used by tuiJianHuiGen for the recommended allocation.
	/// </summary>
	private int currentMaxIndex;

	//现实技能描述框
	public Image SkillDescription;

	//技能按钮
	private Button[] sksBt;



	/// <summary>
	/// Remembers the last skill slot clicked, so clicking the same slot again while its description
	/// is open closes the description.
	/// </summary>
	public int lastIndex;

	/// <summary>
	/// Uses a random duration between 0.3 and 0.8 seconds so images started together do not pulse
	/// in step. SetLoops(-1, Yoyo) makes the Y scale swing between its current value and 0.98
	/// forever.
	/// </summary>
	public void animAdle(RectTransform img){
		float ttime = Random.Range (0.3f, 0.8f);

		img.DOScaleY (0.98f, ttime).SetEase (DG.Tweening.Ease.InOutSine).SetLoops (-1, LoopType.Yoyo);

	}



	void Awake(){
		// Caches the ten skill buttons once so moSelect and skillClick can index them by slot 0 to
		// 9.
		sksBt = new Button[10];
		for (int i = 0; i < 10; i++) {
			sksBt [i] = skParent.GetChild (i + 1).GetComponent<Button> ();
		}
	}

	/// <summary>
	/// Iterates the dictionary values, so the first monster returned by that enumeration is the one
	/// auto-selected. If the dictionary is empty, nothing is selected and currentUserMosId keeps
	/// its previous value.
	/// </summary>
	private void initSelectMos(){
		bool isFirst = true;
		foreach (Monsters m in UserInfoJH.userMonsters.Values) {
			addMonsterItem (m, isFirst);
			isFirst = false;
		}
	}


	/// <summary>
	/// 变色
	/// </summary>
	public void bianseClick(){
		// If the required item is missing, shows a message and opens the exchange dialog for that
		// item id; otherwise asks for confirmation before calling bianse.
		if (!JHDataTools.checkWuPin ("2004")) {
		
			UM.messageRect.showMessage("改变颜色需要【彩虹之泪】");
			UM.diamondExchangeUICtrl.openDialog("2004",null,null);
			return;
		}
		UM.dialogisOK.openDialog ("确定消耗彩虹之泪来改变颜色？", "变色", "取消", bianse,null);
	}

	private void bianse(){
		UM.loding.showLoding();

		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("userMid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));
		httpUtil.resultHandler += bianSe_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.bianSe, f);
	}

	/// <summary>
	/// On success, consumes the item the server names in rWpId, replaces the stored monster with
	/// the one in newMons, and redraws through moSelect.
	/// </summary>
	private void bianSe_resultHandler (WWW www, JsonData jd){
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		// The server message is shown before the state check, so the player sees it on both
		// success and failure.
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () != "1") {
			//反馈显示信息
			return;
		}
		JHDataTools.removeUserWuPin (jd["rWpId"].ToString ());
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);
		Monsters m = JHDataTools.getMonster (jd ["newMons"]);
		// The entry is replaced under the same key, so the list button's click closure, which
		// looks the monster up by userMoId, still finds it.
		UserInfoJH.userMonsters [currentUserMosId] = m;
		moSelect(currentUserMosId);

	}

	/// <summary>
 	///献祭按钮
	/// </summary>
	public void xianjiMos(){
		
		// Confirmation comes first; the request itself is sent by goXianJi.
		UM.dialogisOK.openDialog ("确定献祭生物？", "献祭", "取消", goXianJi,null);
	}

	private void goXianJi(){
		UM.loding.showLoding();
		
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("userMid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));
		httpUtil.resultHandler += xinjiHttp_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.xianjiMos, f);

	}

	/// <summary>
	/// On success, updates UserInfoJH.ShuLianDus, removes the monster under the id the server
	/// returns, and rebuilds the whole list.
	/// </summary>
	private void xinjiHttp_resultHandler (WWW www, JsonData jd){
		
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () != "1") {
			//反馈显示信息
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);

		UserInfoJH.ShuLianDus = jd ["shulianArr"];

		UserInfoJH.userMonsters.Remove(jd["userMid"].ToString());
		// OnDisable destroys the list items and removes the tip; initSelectMos then rebuilds the
		// list and selects the first remaining monster.
		OnDisable();
		initSelectMos();

	}


	/// <summary>
	/// Creates one list button from the monsterItem prefab and fills its icon, name and level. The
	/// click listener captures this item's name and level labels, so selecting it later redirects
	/// currentNameTxt and currentLevelTxt to them.
	/// </summary>
	public void addMonsterItem(Monsters m,bool isFirst=false){
		Button tgm=Instantiate(monsterItem).GetComponent<Button>();

		MonsterItemScript script=tgm.gameObject.GetComponent<MonsterItemScript>();

		Sprite s = JhUtils.getMonseterIcon (m.mid);
		
		script.headImg.overrideSprite=s;
		script.nameTxt.text = m.name;

		Text ntxt = script.nameTxt;
		
		script.levelTxt.text = "等级:"+m.level;
		
		Text crLevelTxt = script.levelTxt;
		// A monster with pkPostion above zero is marked as in battle. If it also has unspent
		// huiGen and is not the first item, a tip is attached; clicking the button removes that
		// tip. The first item skips this because moSelect shows the tip on huigenTxt instead.
		if (m.pkPostion > 0) {
			script.isChuZhan.SetActive (true);

			if (m.huiGen > 0) {
				if (!isFirst) {
					//显示出tips
					AppGlobal.UM.ShowTipsHas(tgm.transform,new Vector3(-113.5f,30,0),new Vector3(0.9f,0.9f,1));
					tgm.onClick.AddListener (() => {
						AppGlobal.UM.DestoryTipsHas(tgm.transform);
					});
				}

			}

		}

		// worldPositionStays is false, so the item takes the parent's layout instead of keeping
		// the prefab's world position.
		tgm.transform.SetParent(monsItemParent,false);
		
		// The first item is selected immediately, without a click, so the detail panel is never
		// empty while the list has entries.
		if(isFirst){
			currentNameTxt = ntxt;
			currentLevelTxt = crLevelTxt;
			moSelect(m.userMoId);
		}
			
		tgm.onClick.AddListener (()=>{
			currentNameTxt = ntxt;
			currentLevelTxt = crLevelTxt;
			moSelect(m.userMoId);
		});
		
	}


	/// <summary>
	/// Destroy takes effect at the end of the frame, so childCount does not shrink during the loop
	/// and every child is visited. When the action handlers call this and then initSelectMos, the
	/// old items stay until the frame ends and the new ones are appended after them.
	/// </summary>
	private void OnDisable(){
		for (int i=0;i<monsItemParent.childCount;i++) {
			Destroy(monsItemParent.GetChild(i).gameObject);
		}
		// GameObject.Find needs this exact path to exist in the scene; otherwise the .transform
		// access fails.
		AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window/NamalTools/Tools/Monster").transform);
	}



	void OnEnable(){
		initSelectMos ();
	}

	// Use this for initialization
	void Start () {

		animAdle(head.rectTransform);

	}




	
	/// <summary>
	/// The rename needs the item checked here. The selected id and this component are handed to
	/// MGM.showGaiMing.
	/// </summary>
	public void gaiMingClick(){
		if (!JHDataTools.checkWuPin ("10")) {
			UM.messageRect.showMessage("生物改名需要生物忘情石!");
			UM.diamondExchangeUICtrl.openDialog("10",null,null);
			return;
		}
		MGM.showGaiMing (currentUserMosId, this);
	}
	
	/// <summary>
	/// 根据选中，改变属性显示
	/// </summary>
	/// <param name="usermMid">Usermm mid.</param>
	public void moSelect(string usermMid){		
		// When the skill panel is inactive, the yuanFen panel is hidden on every selection change.
		// skPanelGm itself is not re-enabled here.
		if (!skPanelGm.activeSelf) {
			yuanFenGm.SetActive (false);
		}
		// The lock marker is hidden first; checkSkillBd's result shows it again only if the new
		// monster has a bound skill.
		lockGm.SetActive (false);
		// The Dictionary indexer throws KeyNotFoundException if the id is not in userMonsters, so
		// callers must pass an id that is present.
		Monsters m = UserInfoJH.userMonsters [usermMid];
		SkillDescription.gameObject.SetActive (false);
		wpSelect.selectMonsterToZBChange (m.userMoId);

		Sprite s=JhUtils.getMonseterModel( m.mid );
		head.sprite = s;
		head.SetNativeSize();

		// When isBY is "1", child 0 of the name label is shown and JhDataInfo.setByColor is
		// applied to the model image. Otherwise the material is cleared so the previous monster's
		// coloring does not carry over.
		if (m.isBY == "1") {
			nameJh.transform.GetChild (0).gameObject.SetActive (true);
			JhDataInfo.setByColor (m.byColor, head);
		} else {
			nameJh.transform.GetChild (0).gameObject.SetActive (false);
			head.material=null;
		}
		
		nameJh.text = m.name;
		
		xingGe.text = UserInfoJH.XingGes [m.xingGeId] ["xname"];
		monCanXingGe.xinggeId = m.xingGeId;
		
		zhongzu.text = m.zhongzu;
		

		
		
		
		// For example, level 12 with exp 30 and needExp 100 shows "12" followed by a small grey
		// "(30/100)" using Unity rich text tags.
		level.text = m.level+"(<color=#AEAEAEFF><size=20>"+m.exp+"/"+m.needExp+"</size></color>)";


		// Each growth value is printed with one decimal, so 2.36 shows as "+2.4". The tag color
		// comes from getMonsterAttColor for that value.
		liliang.text = m.liliang+" (<color='#"+JhDataInfo.getMonsterAttColor(m.liliangAdd)+"'>+"+m.liliangAdd.ToString("f1")+"</color>)";
		moli.text = m.moli+" (<color='#"+JhDataInfo.getMonsterAttColor(m.moliAdd)+"'>+"+m.moliAdd.ToString("f1")+"</color>)";
		minji.text = m.minjie+" (<color='#"+JhDataInfo.getMonsterAttColor(m.minjieAdd)+"'>+"+m.minjieAdd.ToString("f1")+"</color>)";

		// The order here is liliang, minjie, moli, which differs from the display order above.
		// showSureRefresh and reloadAtt_resultHandler use this same order.
		currentSanWeis [0] = m.liliangAdd;
		currentSanWeis [1] = m.minjieAdd;
		currentSanWeis [2] = m.moliAdd;

		shengMing.text = m.shengming.ToString ();
		huJia.text = m.sHujia.ToString();
		mofa.text = m.mofa.ToString();
		ack.text = m.sAttack.ToString();
		speed.text = m.speed.ToString ();

		pkValueTxt.text = "战力:"+m.pkValue;
		

		// Comparisons are strict, so any tie falls back to 0. Values 3, 5, 4 give 1 (minjie).
		// Values 5, 5, 4 and 3, 5, 5 both give 0, because neither condition is met.
		currentMaxIndex=0;
		if (m.liliangAdd < m.minjieAdd && m.moliAdd < m.minjieAdd) {
			currentMaxIndex=1;
		}
		
		if (m.minjieAdd < m.moliAdd && m.liliangAdd < m.moliAdd) {
			currentMaxIndex=2;
		}
		
		// Stored before checkSkillBd runs at the end of this method, because that request sends
		// this id.
		currentUserMosId=m.userMoId;


		currentUserMosZhongzu = m.zhongzu;
		teGong.text = m.teGong.ToString ();



		// Each FindChild path must exist under attParent; a missing child makes GetComponent fail
		// on null.
		attParent.FindChild ("bg/fakang").GetComponent<Text> ().text = "法抗:" + m.sFakang.ToString();
		attParent.FindChild ("bg/lingqi").GetComponent<Text> ().text = "灵气:" + m.lingQi.ToString();
		attParent.FindChild ("bg/czLv").GetComponent<Text> ().text = "成长率:" + m.czLv.ToString();
		attParent.FindChild ("bg/baoji").GetComponent<Text> ().text = "暴击率:" + m.baoji.ToString()+"%";
		attParent.FindChild ("bg/baojiSh").GetComponent<Text> ().text = "暴击伤害:" + m.baojish.ToString();
		attParent.FindChild ("bg/wuXing").GetComponent<Text> ().text = "悟性:" + m.akJhValue.ToString();
		attParent.FindChild ("bg/canJPCount").GetComponent<Text> ().text = "可训练次数:" + m.canJPCount.ToString();
		attParent.FindChild ("bg/canShuaXin").GetComponent<Text> ().text = "可刷新次数:" + m.canRest;
		attParent.FindChild ("bg/jieWei").GetComponent<Text> ().text = "进阶:<color=red>"+m.jinJie+"</color>阶" ;
		huigenTxt.text = m.huiGen.ToString();
		// The tip appears only when the monster is in battle and has huiGen to spend; otherwise
		// any earlier tip on this label is removed.
		if(m.huiGen>0 && m.pkPostion>0){
			AppGlobal.UM.ShowTipsHas(huigenTxt.transform,new Vector3(98.5f,17,0),new Vector3(0.6f,0.6f,1));
		}else
			AppGlobal.UM.DestoryTipsHas(huigenTxt.transform);


		huiGenInt = m.huiGen;

		// Kept for bangDingSKillClick, which rebuilds the binding dialog from this string.
		currentSkills = m.Skills;

		// Element 0 is skipped, and elements 1 to 10 fill buttons 0 to 9. For example, "a|101|205"
		// puts 101 on button 0 and 205 on button 1, and leaves the other eight buttons on the
		// default icon with empty ids.
		string[] mskill = m.Skills.Split ('|');
		mosPinZhi.text = JhDataInfo.getPingJia (m.pingJia);
		// All ten slots are reset first so a monster with fewer skills does not keep the previous
		// monster's icons or ids.
		for (int i = 0; i < 10; i++) {
			sksBt [i].image.overrideSprite = defaultSkIcon;
			skillIds [i] = string.Empty;
		}
		if (mskill.Length > 1) {
			for (int i = 1; i < mskill.Length; i++) {
				if (i < 11) {
					sksBt [i - 1].image.overrideSprite = JhUtils.getSkillIcon (mskill [i]);
					skillIds [i - 1] = mskill [i];
				}
			}
		} 

		// Sends the request without waiting for it; the lock marker is placed later, when the
		// response arrives.
		checkSkillBd ();

	}

	
	
	
	public GameObject bgCloseGm;

	public Image zhongzuIconView;


	/// <summary>
	/// Clicking the open slot again closes the description. An empty slot (empty id) updates
	/// lastIndex but shows nothing.
	/// </summary>
	public void skillClick(int index){

		if(lastIndex==index && SkillDescription.IsActive()){
			SkillDescription.gameObject.SetActive(false);
			return;
		}
		lastIndex = index;
		if (skillIds[index] != string.Empty) {
			bgCloseGm.SetActive(true);
			SkilsData s = UserInfoJH.Skills [skillIds[index]];
			// The text combines the skill's name, isZhuDong, mp cost, jiLv percentage, shiji and
			// description with rich text tags.
			SkillDescription.transform.FindChild("Text").GetComponent<Text>().text="<b><color=#FF9900>"+s.name+"</color></b>(<color=#B3B3B3FF>"+s.isZhuDong+"</color>)<color=#0095FFFF>（"+s.mp+"mp）</color>\n<size=30><color=#33FF33>发动机率:<color=#00FFD4FF>"+s.jiLv+"%</color>\n发动时机:<color=#00FFD4FF>"+s.shiji+"</color></color></size>\n<size=28>\n"+s.description+"</size>";
			SkillDescription.transform.position=sksBt[index].transform.position;
			zhongzuIconView.overrideSprite = Resources.Load<Sprite>("zhongzu/"+s.zhongzu);


			// The panel is first moved onto the button's world position and then shifted by +140
			// and +210 in local space, so it opens up and to the right of the button.
			SkillDescription.rectTransform.localPosition=new Vector3 (SkillDescription.rectTransform.localPosition.x+140,SkillDescription.rectTransform.localPosition.y+210, SkillDescription.rectTransform.localPosition.z);
			SkillDescription.gameObject.SetActive(true);
		}

	}

	public GameObject huigenDia;
	public Text hgHuiGen;
	public Text hgMinJie;
	public Text ghMoLi;
	public Text hgLiLiang;

	/// <summary>
	/// These are read by index in maxHuiGen, huigenClickAdd and huigenClickJian, with 0 as liliang,
	/// 1 as minjie and 2 as moli. feiPeiClick reads hgMinJie, hgLiLiang and ghMoLi instead, so the
	/// Inspector has to assign the same labels to both sets for the clicked counts to be sent.
	/// </summary>
	public Text[] huiGenTxts;
	/// <summary>
	/// 绘根对话框初始化
	/// </summary>
	public void showHuiGenDia(){
		// Every label in this dialog uses "prefix:number" and is parsed by splitting on the ASCII
		// colon. The prefix must not contain another colon, and the pool starts at huiGenInt with
		// all three attributes at zero.
		hgHuiGen.text = "当前慧根:" + huiGenInt;
		hgLiLiang.text = "力量:0";
		hgMinJie.text = "敏捷:0";
		ghMoLi.text = "魔力:0";
		UM.setActiveForAnim(huigenDia,true,0f,true);
	}

	public void tuiJianHuiGen(){
		maxHuiGen (currentMaxIndex);
	}



	/// <summary>
	/// 推荐分配
	/// </summary>
	/// <param name="index">Index.0（力量），1（敏捷），2（魔力）</param>
	public void maxHuiGen(int index){
		// Gathers all points: the pool plus each attribute's current count. It zeroes everything,
		// then puts the total on the chosen attribute. For example, pool 2 with allocations 1, 0
		// and 2 gives a total of 5, so every label becomes 0 and index gets 5. A total below 1
		// returns with every label left at 0.
		int thnum = int.Parse (hgHuiGen.text.Split (':') [1]);
		for (int i = 0; i < 3; i++) {
			string[] str = huiGenTxts [i].text.Split (':');
			huiGenTxts [i].text = str [0] + ":0";
			thnum += int.Parse (str [1]);
		}
		hgHuiGen.text = "当前慧根:0";
		
		string[] st = huiGenTxts [index].text.Split (':');
		
		if (thnum < 1) {
			Debug.Log ("----回去了");
			return;
		}
		huiGenTxts [index].text = st [0] + ":" + thnum;
		
	}

	/// <summary>
	/// 加慧根
	/// </summary>
	public void huigenClickAdd(int index){
		// Each attribute is capped at huiGenInt and draws one point from the pool. With huiGenInt
		// 3, pool 1 and liliang 2, a click gives liliang 3 and pool 0, and further clicks stop at
		// the cap check.
		string[] str = huiGenTxts [index].text.Split (':');
		int snum = int.Parse (str [1]);
		if (snum >= huiGenInt) {
			return;
		}

		int thhugeId = int.Parse (hgHuiGen.text.Split (':') [1]);
		if (thhugeId < 1) {
			Debug.Log ("----回去了");
			return;
		}
		thhugeId--;

		hgHuiGen.text = "当前慧根:" + thhugeId;

		snum++;
		huiGenTxts [index].text = str [0] + ":" + snum;


	}

	/// <summary>
	/// 减慧根
	/// </summary>
	public void huigenClickJian (int index){
		// Returns one point from the attribute to the pool; an attribute already at 0 is left
		// unchanged.
		string[] str = huiGenTxts [index].text.Split (':');
		int snum = int.Parse (str [1]);
		if (snum < 1) {
			return;
		}
		int thnum = int.Parse (hgHuiGen.text.Split (':') [1]);
		thnum++;
		hgHuiGen.text = "当前慧根:" + thnum;

		snum--;
		huiGenTxts [index].text = str [0] + ":" + snum;

	}

	/// <summary>
	/// 慧根分配
	/// 
	/// </summary>
	public void feiPeiClick(){
		// The three counts are parsed to check that at least one point is allocated. The raw label
		// substrings are what is encrypted and sent.
		int minjieHugenId = int.Parse (hgMinJie.text.Split (':') [1]);
		int liliangHugenId = int.Parse (hgLiLiang.text.Split (':') [1]);
		int moliHugenId = int.Parse (ghMoLi.text.Split (':') [1]);

		if (minjieHugenId + liliangHugenId + moliHugenId < 1) {
			UM.messageRect.showMessage ("您还未分配属性");
			return;
		}

		UM.loding.showLoding();
		
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("mid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));
		f.AddField ("min", JHCodeUtil.Encrypt (hgMinJie.text.Split (':') [1], AppGlobal.MMKey));
		f.AddField ("li", JHCodeUtil.Encrypt (hgLiLiang.text.Split (':') [1], AppGlobal.MMKey));
		f.AddField ("mo", JHCodeUtil.Encrypt (ghMoLi.text.Split (':') [1], AppGlobal.MMKey));

		httpUtil.resultHandler += peiPeiClick_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.fenPeiShuXing, f);

	}

	private void peiPeiClick_resultHandler (WWW www, JsonData jd){
		// The dialog is closed before the error checks, so it closes on network failure as well as
		// on success.
		UM.setActiveForAnim (huigenDia, false, 0f, true);
		
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () == "1") {
			
			// The updated monster is the first element of the "mos" array. It is stored under its
			// own userMoId, and the current selection is then redrawn.
			Monsters m = JHDataTools.getMonster (jd ["mos"] [0]);
			UserInfoJH.userMonsters [m.userMoId] = m;

			
			moSelect(currentUserMosId);
			
		}
	}

	public void xingGeConvet(){

		// Needs the checked item. Unlike the other handlers, xingGeConvet_resultHandler shows the
		// server message only on failure, and builds its own success message from the new
		// xingGeId.
		if (!JHDataTools.checkWuPin ("2001")) {
			UM.messageRect.showMessage("转换性格需要【性格宝石】");
			UM.diamondExchangeUICtrl.openDialog("2001",null,null);
			return;
		}

		UM.dialogisOK.openDialog ("确定性格转换？", "转换", "取消", goConvertXingGe,null);
	}


	private void goConvertXingGe(){
		UM.loding.showLoding();
		
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));

		httpUtil.resultHandler += xingGeConvet_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.xingGeConver, f);
	}

	private void xingGeConvet_resultHandler (WWW www, JsonData jd){
		
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			//反馈显示信息
				UM.messageRect.showMessage(jd["msg"].ToString());
				return;
		}
		JHDataTools.removeUserWuPin (jd["rWpId"].ToString ());
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);
		Monsters m = JHDataTools.getMonster (jd ["newMons"]);

		UM.messageRect.showMessage ("成功转换为：【"+UserInfoJH.XingGes[m.xingGeId]["xname"]+"】性格");
		
		UserInfoJH.userMonsters [currentUserMosId] = m;
		
		
		moSelect(currentUserMosId);
	}

	public void zhuanSheng(){
		
		// Needs the checked item and a confirmation. On success the handler also writes level 1
		// into the selected list item's label, because moSelect only redraws the detail panel.
		if (!JHDataTools.checkWuPin ("2002")) {
			UM.messageRect.showMessage("转生需要【转生罗盘】");
			UM.diamondExchangeUICtrl.openDialog("2002",null,null);
			return;
		}
		
		UM.dialogisOK.openDialog ("确定重置生物等级？", "转生", "取消", goZhuanSheng,null);

	}


	private void goZhuanSheng(){
		UM.loding.showLoding();
		
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));
		
		httpUtil.resultHandler += zhuanSheng_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.zhuanSheng, f);
	}

	private void zhuanSheng_resultHandler (WWW www, JsonData jd){
		
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () != "1") {
			//反馈显示信息
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);
		JHDataTools.removeUserWuPin (jd["rWpId"].ToString ());
		currentLevelTxt.text = "等级:1";
		Monsters m = JHDataTools.getMonster (jd ["newMons"]);
		UserInfoJH.userMonsters [currentUserMosId] = m;
		moSelect(currentUserMosId);

	}

	private string currentSkills=string.Empty;
	public GameObject bangDingSkillDg;

	public GameObject lockGm;



	/// <summary>
	/// 绑定技能点击
	/// </summary>
	public void bangDingSKillClick(){
		// The dialog is opened only when the skill string has at least one entry after element 0.
		UnityEngine.Transform tempTrans = bangDingSkillDg.transform.FindChild ("bg/sks");
		string[] thSks = currentSkills.Split ('|');

		if (thSks.Length < 2) {
			UM.messageRect.showMessage("该生物没有技能可以绑定噢！");
			return;
		}

		bangDingSkillDg.SetActive (true);
		// Listeners are removed on every open, so reopening the dialog does not stack extra
		// confirm handlers on the same buttons.
		for (int i=0; i<tempTrans.childCount; i++) {
			Button tempBt = tempTrans.GetChild (i).GetComponent<Button> ();
			tempBt.onClick.RemoveAllListeners();
			tempBt.image.overrideSprite = defaultSkIcon;
			tempBt.GetComponent<PKCanMoInfoDown>().skid=null;

		}

		if (thSks.Length > 1) {
			for (int i = 1; i < thSks.Length; i++) {
				if (i < 11) {
					Button tempBt=tempTrans.GetChild (i - 1).GetComponent<Button> ();
					tempBt.image.overrideSprite = JhUtils.getSkillIcon (thSks [i]);
					tempBt.GetComponent<PKCanMoInfoDown>().skid=thSks[i];

					// Copies the loop values into locals, because a lambda inside a for loop would
					// otherwise capture the single shared i. tempIndex stays 1-based: slot 1 is
					// the first skill, matching the index checkMonSkilIsBd_resultHandler subtracts
					// one from.
					string skid = thSks[i];
					int tempIndex=i;
					tempBt.onClick.AddListener(()=>{
						UM.dialogisOK.openDialog("绑定技后下一次学习技能必定不会遗忘该技能(最多同时绑定一个)，是否确定绑定【"+UserInfoJH.Skills[skid].name+"】","绑定技能","取消",()=>{
							bangDingOk(tempIndex);
						},null);
					});
				}
			}
		} 


	}

	/// <summary>
	/// 检查技能是否绑定
	/// </summary>
	private void checkSkillBd(){
		
		// No loading overlay is opened here. The response can arrive after the player has selected
		// another monster, which is why the handler compares ids.
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));

		httpUtil.resultHandler += checkMonSkilIsBd_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.checkMonSkilIsBd, f);
	}

	private void checkMonSkilIsBd_resultHandler (WWW www, JsonData jd){
		
		UM.loding.closeLoding();
		if (www.error != null) {
			Debug.Log ("服务器连接失败,请检查网络，检查技能失败");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		if (jd ["state"].ToString () != "1") {
			//反馈显示信息
			return;
		}

		// Ignores answers for a monster that is no longer selected. An skIndex of -1 means no
		// bound skill, so the lock stays hidden.
		if(currentUserMosId==jd ["userMid"].ToString()){
			int tempIndex = int.Parse(jd ["skIndex"].ToString ());
			

			if (tempIndex != -1) {
				lockGm.SetActive(true);
				// Reparenting places the lock marker on the bound skill's button, converting the
				// 1-based index back to the button array's 0-based slot.
				lockGm.transform.SetParent(sksBt[tempIndex - 1].transform,false);
			}
		}
	
	}


	private void bangDingOk(int index){
		// The item is checked after the player confirms in the binding dialog, not before the
		// dialog opens.
		if (!JHDataTools.checkWuPin ("1013")) {
			UM.messageRect.showMessage("绑定技能需要【技能绑定石】");
			UM.diamondExchangeUICtrl.openDialog("1013",null,null);
			return;
		}

		UM.loding.showLoding();
		
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));
		f.AddField ("index", JHCodeUtil.Encrypt (index.ToString(), AppGlobal.MMKey));
		
		httpUtil.resultHandler += monSkBangDing_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.monSkBangDing, f);
		
	}

	private void monSkBangDing_resultHandler (WWW www, JsonData jd){
		
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () != "1") {
			//反馈显示信息
			return;
		}
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);
		JHDataTools.removeUserWuPin (jd["rWpId"].ToString ());

		bangDingSkillDg.SetActive (false);

		// Asks the server again so the lock marker moves to the newly bound skill.
		checkSkillBd ();

	}


	//属性成长刷新
	public GameObject sureRefreshObj;

	/// <summary>
	/// 点击刷新成长
	/// </summary>
	public void reloadAttClick(){
		UM.dialogisOK.openDialog("确定刷新成长？","刷新","取消",()=>{
			reloadAtt();
		},null);

	}


	/// <summary>
	/// 刷新属性成长,不改变原来的数据，只提示确认是否修改
	/// </summary>
	public void reloadAtt(){
		
		// Spends items to roll new growth values without applying them. Only doNewAttOk makes them
		// permanent, so userMonsters is not changed on this path.
		UM.loding.showLoding();
		
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));

		httpUtil.resultHandler += reloadAtt_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.reloadAtt, f);
	}

	private void reloadAtt_resultHandler (WWW www, JsonData jd){
		
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}

		UM.messageRect.showMessage(jd["msg"].ToString());
		// State "3" opens the exchange dialog for the item id given here instead of showing a
		// result.
		if (jd ["state"].ToString () == "3") {
			UM.diamondExchangeUICtrl.openDialog("2003",null,null);
			return;
		}
	
		if (jd ["state"].ToString () != "1") {
			return;
		}

		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_CLOSE);
		// Removes rWpCt units of the item, not just one.
		JHDataTools.removeUserWuPin (jd["rWpId"].ToString (), int.Parse(jd ["rWpCt"].ToString ()));

		// Built in the same liliang, minjie, moli order as currentSanWeis, so each position
		// compares the same attribute.
		float[] newSwans = {
			float.Parse (jd ["liliangAdd"].ToString ()),float.Parse (jd ["minjieAdd"].ToString ()),float.Parse (jd ["moliAdd"].ToString ())
		};


		showSureRefresh (currentSanWeis, newSwans);
	}


	private float[] currentSanWeis=new float[3];

	/// <summary>
	/// 让刷新值生效为新值，但继续判断是否能够 刷新
	/// </summary>
	public void doNewAtt(){
		
		// Confirms first, since the dialog text says each monster can take a new growth value only
		// once.
		UM.dialogisOK.openDialog("每只生物只能使用一次新的成长，请<color=red>慎重</color>选择!确定使用本成长值作为新成长？","刷新","取消",()=>{
			doNewAttOk();
		},null);
	}

	private void doNewAttOk(){
		UM.loding.showLoding();

		WWWForm f = new WWWForm();
		f.AddField("usermid",JHCodeUtil.Encrypt(currentUserMosId,AppGlobal.MMKey));

		HtppUtil httpUtil = new HtppUtil();
		httpUtil.resultHandler += reloadAttToOk_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP+ServerAction.reloadAttToOk,f);

	}

	/// <summary>
	/// On success, the stored monster is replaced with newMons, the panel is redrawn, and the
	/// comparison dialog is closed.
	/// </summary>
	private void reloadAttToOk_resultHandler(WWW www, JsonData jd){


		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		
		UM.messageRect.showMessage(jd["msg"].ToString());

		if (jd ["state"].ToString () != "1") {
			return;
		}

		Monsters m = JHDataTools.getMonster (jd ["newMons"]);
		UserInfoJH.userMonsters [currentUserMosId] = m;
		moSelect(currentUserMosId);

		sureRefreshObj.SetActive (false);
	}


	/// <summary>
	/// 确认刷新
	/// </summary>
	private void showSureRefresh(float[] origi,float[] changed){
		
		// Only opens with animation when the dialog is hidden, so a second refresh in a row just
		// rewrites the numbers.
		if (!sureRefreshObj.activeSelf) {
			UM.setActiveForAnim(sureRefreshObj, true, 0f, true);
		}

		sureRefreshObj.transform.FindChild ("bg/strengthInfo/strengthOri").GetComponent<Text> ().text = "<color=#" + JhDataInfo.getMonsterAttColor (origi [0]) + ">" + origi[0].ToString("F1") + "</color>";
		sureRefreshObj.transform.FindChild ("bg/quickInfo/quickInfoOri").GetComponent<Text> ().text = "<color=#" + JhDataInfo.getMonsterAttColor (origi [1]) + ">" + origi[1].ToString("F1") + "</color>";
		sureRefreshObj.transform.FindChild ("bg/magicInfo/magicOri").GetComponent<Text> ().text = "<color=#" + JhDataInfo.getMonsterAttColor (origi [2]) + ">" + origi[2].ToString("F1") + "</color>";

		//处理changed 
		Text tt = sureRefreshObj.transform.FindChild ("bg/strengthInfo/strengthChange").GetComponent<Text> ();
		tt.text = "<color=#" + JhDataInfo.getMonsterAttColor (changed [0]) + ">" + changed[0].ToString("F1") + "</color>";

		// A difference of zero counts as a rise. From 2.4 to 2.1 the difference is about -0.3,
		// which becomes "↓0.3" in red; from 2.1 to 2.4 it shows "↑0.3" in green.
		float thsub = changed [0] - origi [0];
		string tsub = string.Empty;
		if (thsub >= 0) {
			tsub = "(<color=#38F94AFF>↑" + thsub.ToString ("F1") + "</color>)";
		} else {//下降为负值
			thsub=Mathf.Abs(thsub);
			tsub = "(<color=#DF7171FF>↓" + thsub.ToString ("F1") + "</color>)";
		}
		tt.transform.parent.FindChild ("cg").GetComponent<Text> ().text = tsub;


		tt = sureRefreshObj.transform.FindChild ("bg/quickInfo/quickInfoChange").GetComponent<Text> ();
		tt.text = "<color=#" + JhDataInfo.getMonsterAttColor (changed [1]) + ">" + changed[1].ToString("F1") + "</color>";
		thsub = changed [1] - origi [1];
		tsub = string.Empty;
		if (thsub >= 0) {
			tsub = "(<color=#38F94AFF>↑" + thsub.ToString ("F1") + "</color>)";
		} else {//下降为负值
			thsub=Mathf.Abs(thsub);
			tsub = "(<color=#DF7171FF>↓" + thsub.ToString ("F1") + "</color>)";
		}
		tt.transform.parent.FindChild ("cg").GetComponent<Text> ().text = tsub;

		tt = sureRefreshObj.transform.FindChild ("bg/magicInfo/magicInfoChange").GetComponent<Text> ();
		tt.text = "<color=#" + JhDataInfo.getMonsterAttColor (changed [2]) + ">" + changed[2].ToString("F1") + "</color>";
		thsub = changed [2] - origi [2];
		tsub = string.Empty;
		if (thsub >= 0) {
			tsub = "(<color=#38F94AFF>↑" + thsub.ToString ("F1") + "</color>)";
		} else {//下降为负值
			thsub=Mathf.Abs(thsub);
			tsub = "(<color=#DF7171FF>↓" + thsub.ToString ("F1") + "</color>)";
		}
		tt.transform.parent.FindChild ("cg").GetComponent<Text> ().text = tsub;

	}


	public void totujianClick(){
		// The dialog warns that the monster disappears and its tujian is gained instead; toTuJian
		// sends the request.
		UM.dialogisOK.openDialog("转为图鉴后生物消失，你将获得该生物图鉴","转换","取消",toTuJian,null);
	}

	public void toTuJian()
	{
		UM.loding.showLoding();

		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));

		httpUtil.resultHandler += unlockMonsterTuJian_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.unlockMonsterTuJian, f);
	}

	private void unlockMonsterTuJian_resultHandler (WWW www, JsonData jd){

		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd ["state"].ToString () == "1") {
			AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi);
			// Removes the entry by the local selection id, unlike the xianji handler, which uses
			// the id the server returns, and then rebuilds the list.
			UserInfoJH.userMonsters.Remove(currentUserMosId);
			OnDisable();
			initSelectMos();
		}

	}



	//------------ yuanfen------------------//
	public GameObject yuanFenGm;

	/// <summary>
	/// 缘分信息查询按钮点击
	/// </summary>
	public void yuanFenClick(){
		// Loads the yuanFen entries for the selected monster; the handler switches from the skill
		// panel to the yuanFen panel.
		UM.loding.showLoding();
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));
		
		httpUtil.resultHandler += selectYuanFenInfo_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.selectYuanFenInfo, f);
	}

	public WupinSelect wpSelect;

	private void selectYuanFenInfo_resultHandler (WWW www, JsonData jd){
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {

			skPanelGm.SetActive(false);
			yuanFenGm.SetActive(true);

			// All children are hidden before the rows are filled, so rows left over from an
			// earlier, longer list do not stay visible.
			JsonData tempData = jd ["data"];
			//清空所有显示
			for (int i = 0; i < yuanFenGm.transform.childCount; i++) {
				yuanFenGm.transform.GetChild (i).gameObject.SetActive (false);
			}

			// For each entry, children i and i+1 are enabled and child i+1 receives the content.
			for (int i = 0; i < tempData.Count; i++) {
				yuanFenGm.transform.GetChild (i).gameObject.SetActive (true);
				yuanFenGm.transform.GetChild (i + 1).gameObject.SetActive (true);

				// Each entry splits on '|' into the attribute text [0], the description [1], the
				// kind [2] ("zb" or anything else) and an id [3].
				string[] str = tempData[i].ToString().Split ('|');
				Text des = yuanFenGm.transform.GetChild (i + 1).FindChild ("des").GetComponent<Text> ();
				Text att = yuanFenGm.transform.GetChild (i + 1).FindChild ("att").GetComponent<Text> ();
				if (str [2] == "zb") {
					yuanFenGm.transform.GetChild (i + 1).FindChild ("Image").GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (str [3]);
					bool isBd=false;
					// A "zb" row turns green when its id is one of the first three entries of
					// wpSelect.zbnums; otherwise it is white.
					for(int j=0;j<3;j++){
						if (wpSelect.zbnums[j]== str [3]){
							isBd=true;
							break;
						}
					}
					if(isBd){
						des.color=Color.green;
						att.color=Color.green;
					}else{
						des.color=Color.white;
						att.color=Color.white;
					}

				} else {
					yuanFenGm.transform.GetChild(i+1).FindChild ("Image").GetComponent<Image> ().overrideSprite = JhUtils.getMonseterIcon (str [3]);
					bool isPKL=false;
					//是否带团队
					foreach (Monsters m in UserInfoJH.userMonsters.Values) {
						if(m.mid==str[3] && m.pkPostion>0 && m.userMoId!=currentUserMosId){
							isPKL=true;
							break;
						}
					}
					if(isPKL){
						des.color=Color.green;
						att.color=Color.green;
					}else{
						des.color=Color.white;
						att.color=Color.white;
					}
				}

				des.text = str [1];
				att.text = str [0];
			}



		} else {
			UM.messageRect.showMessage(jd["msg"].ToString());
		}
	}

	/// <summary>
	/// 刷新缘分数据
	/// </summary>
	public void reloadYuanFenClick(){
		if (!JHDataTools.checkWuPin ("2005")) {
			UM.messageRect.showMessage("重置缘分需要【缘分结】");
			UM.diamondExchangeUICtrl.openDialog("2005",null,null);
			return;
		}
		UM.dialogisOK.openDialog("确定重置缘分？","刷新","取消",()=>{
			reloadYuanFen();
		},null);
	}

	private void reloadYuanFen(){
		UM.loding.showLoding();
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm f = new WWWForm ();
		f.AddField ("usermid", JHCodeUtil.Encrypt (currentUserMosId, AppGlobal.MMKey));

		httpUtil.resultHandler += reloadYuanFen_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.reloadYuanFen, f);
	}

	private void reloadYuanFen_resultHandler (WWW www, JsonData jd){
		// Reuses the display handler for drawing and for the error and null checks. The null check
		// here protects the state lookup that follows.
		selectYuanFenInfo_resultHandler (www, jd);

		if (jd != null && jd ["state"].ToString () == "1") {
			UM.messageRect.showMessage(jd["msg"].ToString());
			// Removes the item under rmusWpId, a different key from the rWpId the other handlers
			// read.
			JHDataTools.removeUserWuPin (jd ["rmusWpId"].ToString ());
		}
	}





	public GameObject skPanelGm;

	/// <summary>
	/// 关闭面板
	/// </summary>
	/// <param name="gm">Gm.</param>
	public void canClose(GameObject gm){
		// Hides the given object only after confirmation. The warning says leaving discards this
		// refresh result.
		AppGlobal.UM.dialogisOK.openDialog ("退出后视为<color=red>放弃</color>本次刷新结果！确定退出？","放弃","考虑一下",()=>{
			gm.SetActive(false);
		},null);
	}


	/// <summary>
	/// Filled by moSelect for slots 0 to 9 and read by skillClick. An empty string marks a slot
	/// with no skill.
	/// </summary>
	private string[] skillIds=new string[11];
}
