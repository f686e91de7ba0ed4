/*
 * Dialog that lets the player pick one of their monsters or items and send it as a link message to
 * world chat or to friends chat. Awake caches child widgets by path and finds the chat and friends
 * components under "Window". Each tab switch (ShowMon, ShowWP) rebuilds the list through init, and
 * clicking a row fills the detail view and records currentMid and currentName. sendMsg then builds
 * the "¤id¤【name】¤SW/WP" text that ChatGetMessage.addMeg turns back into a clickable link.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;


public class ChatSelectMos : MonoBehaviour {
	
	Text PanelName;
	Button showMonBt,showWPBt;
	Image showMonImage,showWPImage;
	GameObject monInfo,wpInfo,OkBt,CloseBt;
	Image currentWpIcon;
	Text currentWPName,currentWPDes,currentWpType,currentWpGrade;
	ChatGetMessage CGM;
	FirendsControls FC;
	public List<Image>skils=new List<Image>();

	/// <summary>
	/// Id of the monster or item last shown in detail; sendMsg puts it into the link.
	/// </summary>
	string currentMid="-1";
	[HideInInspector]
	public string currentName;

	public Transform skParent;
	public GameObject moItem;
	public Transform moitemParent;
	private Transform wpItemParent;
	/// <summary>
	/// Chooses the target in sendMsg: ChatGetMessage when true, FirendsControls otherwise;
	/// ChatGetMessage.openMonster sets it to true.
	/// </summary>
	public bool isWorldChat;
	GameObject monBg,wpBg;

	public Text pinzhi,lingqi,tegong,nameJh,zhongzu,level,liliang,moli,minji;
	public Text ack,shengMing,huJia,faKang,speed,mofa;

	void Awake(){
		for(int i=0;i<skParent.childCount;i++){
			skils.Add(skParent.GetChild(i).GetChild(0).GetComponent<Image>());
		}
		PanelName=transform.FindChild("bg/PanelName").GetComponent<Text>();
		showMonBt=transform.FindChild("bg/ShowMon").GetComponent<Button>();
		showWPBt=transform.FindChild("bg/ShowWuPin").GetComponent<Button>();
		showMonImage=showMonBt.GetComponent<Image>();
		showWPImage=showWPBt.GetComponent<Image>();
		wpItemParent=transform.FindChild("bg/WPleft/content");
		monInfo=transform.FindChild("bg/mos").gameObject;
		wpInfo=transform.FindChild("bg/WpInfo").gameObject;
		OkBt=transform.FindChild("bg/ok").gameObject;
		CloseBt=transform.FindChild("bg/no").gameObject;
		showMonBt.onClick.AddListener(ShowMon);
		showWPBt.onClick.AddListener(ShowWP);
		currentWpIcon=transform.FindChild("bg/WpInfo/Icon").GetComponent<Image>();
		currentWPName=transform.FindChild("bg/WpInfo/Name").GetComponent<Text>();
		currentWPDes=transform.FindChild("bg/WpInfo/Des").GetComponent<Text>();
		currentWpType=transform.FindChild("bg/WpInfo/Type").GetComponent<Text>();
		currentWpGrade=transform.FindChild("bg/WpInfo/Name/PingJia").GetComponent<Text>();
		monBg=transform.FindChild("bg/BlackLeft").gameObject;
		wpBg=transform.FindChild("bg/BlackLeftWP").gameObject;
		CGM=GameObject.Find("Window").transform.Find("Chat").GetComponent<ChatGetMessage>();
		FC=GameObject.Find("Window").transform.Find("firents").GetComponent<FirendsControls>();
	}
	private bool isShowMon=true;

	void ShowMon(){
		isShowMon =true;
		PanelName.text="展示生物";
		// The selected tab grows to height 220 in full white while the other shrinks to 200 in
		// grey, over 0.3 seconds.
		DG.Tweening.ShortcutExtensions46.DOSizeDelta(showMonImage.rectTransform,new Vector2(70,220),0.3f);
		DG.Tweening.ShortcutExtensions46.DOColor(showMonImage,new Color(1,1,1,1),0.3f);
		DG.Tweening.ShortcutExtensions46.DOSizeDelta(showWPImage.rectTransform,new Vector2(70,200),0.3f);
		DG.Tweening.ShortcutExtensions46.DOColor(showWPImage,new Color(0.5098039f,0.5098039f,0.5098039f,1),0.3f);

		OkBt.SetActive(true);
		CloseBt.SetActive(true);
		moitemParent.parent.gameObject.SetActive(true);
		wpItemParent.parent.gameObject.SetActive(false);
		monBg.SetActive(true);
		wpBg.SetActive(false);
		init();
		monInfo.SetActive(true);
		wpInfo.SetActive(false);
		skParent.gameObject.SetActive(true);
	}
	void ShowWP(){
		isShowMon=false;
		PanelName.text="展示物品";
		DG.Tweening.ShortcutExtensions46.DOSizeDelta(showMonImage.rectTransform,new Vector2(70,200),0.3f);
		DG.Tweening.ShortcutExtensions46.DOColor(showMonImage,new Color(0.5098039f,0.5098039f,0.5098039f,1),0.3f);
		DG.Tweening.ShortcutExtensions46.DOSizeDelta(showWPImage.rectTransform,new Vector2(70,220),0.3f);
		DG.Tweening.ShortcutExtensions46.DOColor(showWPImage,new Color(1,1,1,1),0.3f);

		OkBt.SetActive(false);
		CloseBt.SetActive(false);
		moitemParent.parent.gameObject.SetActive(false);
		wpItemParent.parent.gameObject.SetActive(true);
		monBg.SetActive(false);
		wpBg.SetActive(true);
		init();
		monInfo.SetActive(false);
		skParent.gameObject.SetActive(false);
	}
	void OnEnable(){
		PanelName.text="展示生物";
		ShowMon();
	}
	public void closeSel(){
		StartCoroutine(closeing());
	}
	/// <summary>
	/// Destruction happens one frame after closeSel is called, at the end of that frame.
	/// </summary>
	IEnumerator closeing(){
		yield return null;
		Destroy(gameObject);
	}
	/// <summary>
	/// The rows of both lists are removed before the current list is built again.
	/// </summary>
	void init(){
		// Destroy is deferred to the end of the frame, so childCount stays the same and indexing
		// is stable during this loop.
		for(int i=0;i<moitemParent.childCount;i++){
			Destroy(moitemParent.GetChild(i).gameObject);
		}
		JhDataInfo.clearAllGm(wpItemParent);
		if(isShowMon){
			int am=0;
			foreach(var v in UserInfoJH.userMonsters.Values){
				Transform item=((GameObject)Instantiate(moItem)).transform;
				Button js=item.GetComponent<Button>();
				Image headIcon=item.FindChild("img").GetComponent<Image>();
				headIcon.overrideSprite=JhUtils.getMonseterIcon(v.mid);
				Text mosInfo=item.FindChild("nameAndLevel").GetComponent<Text>();
				Monsters mos=v;
				mosInfo.text=mos.name+"\n等级:"+mos.level;
				// The first monster in the list is shown in detail at once, so the panel never
				// opens empty; items have no such default.
				if(am==0){
					showInfo(mos);
				}
				js.onClick.AddListener(()=>{showInfo(mos);});
				am++;
				item.SetParent(moitemParent,false);
			}
		}else{
			foreach(var v in UserInfoJH.userWupinList.Values){
				Transform item=((GameObject)Instantiate(moItem)).transform;
				Button js=item.GetComponent<Button>();
				Image headIcon=item.FindChild("img").GetComponent<Image>();
				headIcon.overrideSprite =JhUtils.getWuPiIcon(v.wpId);
				Text mosInfo=item.FindChild("nameAndLevel").GetComponent<Text>();
				WupinData mos=v;
				mosInfo.text=mos.name;
				js.onClick.AddListener(()=>{ShowWpInfo(mos);});
				item.SetParent(wpItemParent,false);
			}
		}
	}
	private void ShowWpInfo(WupinData wpDate){
		wpInfo.SetActive(true);
		currentMid=wpDate.uWpId;
		currentName=wpDate.name;
		// 显示物品的
		currentWpIcon.overrideSprite=JhUtils.getWuPiIcon(wpDate.wpId);
		currentWPName.text=wpDate.name;
		currentWpType.text="类型: "+wpDate.type;

		string zbInfo= JHDataTools.getZhuangBeiShuXing(wpDate);
		currentWPDes.text=wpDate.description+"\n<color=#0EFF00FF>"+zbInfo+"</color>";
		if(wpDate.type=="盘古石"){
			// For this type the skils field is "x|skillId"; "-1" in the second part means no
			// skill, otherwise its race and description from UserInfoJH.Skills are appended.
			string skidP=wpDate.skils.Split('|')[1];
			if(skidP!="-1"){
				currentWPDes.text+="("+UserInfoJH.Skills[skidP].race+")\n<color=#A3A3A3FF>"+UserInfoJH.Skills[skidP].description+"</color>";
			}

		}

		if(wpDate.type=="装备" ){
			currentWpGrade.gameObject.SetActive(true);
			currentWpGrade.text=JhDataInfo.getZhuangBeiPinJi(wpDate.wpLevel);
		}else{
			currentWpGrade.gameObject.SetActive(false);
		}

	}

	void showInfo(Monsters mos){

		currentMid=mos.userMoId;
		currentName=mos.name;
		// All slots are reset to the default icon first, so slots left over from the previous
		// monster do not keep their icons.
		for(int i=0;i<skils.Count;i++){
			skils[i].overrideSprite=AppGlobal.UM.defaultSkIcon;
		}

		zhongzu.text="种族:"+mos.zhongzu;
		level.text="等级:"+mos.level+"("+mos.exp+"/"+mos.needExp+")";
		liliang.text="力量:"+mos.liliang+" (<color='#"+ JhDataInfo.getMonsterAttColor(mos.liliangAdd)+"'>+"+mos.liliangAdd.ToString("f1")+"</color>)";
		moli.text="魔力:"+mos.moli+" (<color='#"+ JhDataInfo.getMonsterAttColor(mos.moliAdd)+"'>+"+mos.moliAdd.ToString("f1")+"</color>)";
		minji.text="敏捷:"+mos.minjie+" (<color='#"+ JhDataInfo.getMonsterAttColor(mos.minjieAdd)+"'>+"+mos.minjieAdd.ToString("f1")+"</color>)";


		lingqi.text="灵气:"+mos.lingQi.ToString();
		tegong.text="特攻:"+mos.teGong.ToString();
		shengMing.text="生命:"+mos.shengming.ToString();
		huJia.text="护甲:"+mos.sHujia.ToString();
		faKang.text="法抗:"+mos.sFakang.ToString();
		mofa.text="魔法:"+mos.mofa.ToString();
		ack.text="攻击:"+mos.sAttack.ToString();
		speed.text="速度:"+mos.speed.ToString();
		string[] sks=mos.Skills.Split('|');
		nameJh.text=mos.name;
		pinzhi.text=JhDataInfo.getPingJia(mos.pingJia);
		if(mos.isBY=="1"){
			nameJh.transform.GetChild(0).gameObject.SetActive(true);
		}else{
			nameJh.transform.GetChild(0).gameObject.SetActive(false);
		}

		// Entry 0 of the '|'-split skill list is skipped; entries 1 to 10 fill slots 0 to 9, e.g.
		// "a|s1|s2" fills slots 0 and 1.
		if(sks.Length>1){
			for(int i=1;i<sks.Length;i++){
				if(i>10)break;
				skils[i-1].overrideSprite =JhUtils.getSkillIcon(UserInfoJH.Skills[sks[i]].id);
			}
		}
	}

	public void sendMsg(){
		// Destroy is deferred by closeing, so the fields below are still readable after this call.
		closeSel();

		if(isWorldChat){
			if(isShowMon){
				// Empty first part, id, bracketed name and kind "SW" or "WP" form the four '¤'
				// parts that addMeg expects.
				CGM.sendMsgJh("¤"+currentMid+"¤【"+currentName+"】¤SW");
			}else{
				CGM.sendMsgJh("¤"+currentMid+"¤【"+currentName+"】¤WP");
				wpInfo.SetActive(false);
			}
		}else{
			if(isShowMon){
				FC.sendMsgByMOS("¤"+currentMid+"¤【"+currentName+"】¤SW");
			}else{
				FC.sendMsgByMOS("¤"+currentMid+"¤【"+currentName+"】¤WP");
				wpInfo.SetActive(false);
			}
		}
	}
}
