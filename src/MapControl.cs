/*
 * Highlights the current adventure region on the map and places a marker on the exotic level the
 * server reports. Awake collects the region buttons, skipping the first and last child, and gives
 * each a paused scale tween. OnEnable works out the region from maoxianLevel, plays only that
 * region's tween, parents a marker prefab to it and dims the later regions. Above level 12, it
 * asks getYiYuPos for the exotic level both on enable and on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class MapControl : MonoBehaviour {
		
	public GameObject currentLevParPre;
	private GameObject currentLevPar;
	public Transform exoticImage;
	private Dictionary<string,Image> mapBtns = new Dictionary<string, Image>();
	private Dictionary<string,Tween> mapBtnAnis = new Dictionary<string, Tween>();
	private  List<GameObject> levelList;
	void Awake () {
	
		// Buttons are keyed by GameObject name, which must match the names returned by
		// getKeyByLevel.
		for(int i = 1; i < transform.childCount - 1; i++) { //去掉背景以及判断是否为最后更新的物品的
			RectTransform t = transform.GetChild(i).GetComponent<RectTransform>();
			mapBtns.Add(t.gameObject.name,t.GetComponent<Image>());
			doAni(t.gameObject.name,t);
		}
	
		levelList=GameObject.Find("Window").transform.FindChild("Adventure").GetComponent<Adventure>().levelList;
	}
	
	void doAni(string name,RectTransform t){
		// Scales to 0.9 over 1.3 s and back, looping forever; it is created paused so OnEnable can
		// choose which tween runs.
		Tweener tweener=t.DOScale(0.9f,1.3f).SetEase(Ease.InOutSine).SetLoops(-1,LoopType.Yoyo);
		tweener.Pause();
		mapBtnAnis.Add(name,tweener);
	}
	
	void OnDisable(){
		if(AppGlobal.UM.maoxianLevel > 12){
			ShowExoticImage();
		}
	}
	
	
	
	void OnEnable(){
	
	// Ten levels per region: levels 1–10 give 1 and level 25 gives 3, capped at the button count.
	int levelIndex = (AppGlobal.UM.maoxianLevel - 1) / 10 + 1;
	Debug.Log("MaoX="+levelIndex);
	
	Debug.Log("MX="+AppGlobal.UM.maoxianLevel);
	
	levelIndex = Mathf.Min(levelIndex,mapBtns.Count);          //绘制当前冒险关卡      
	
		// Destroys the marker from the previous enable so that only one exists.
		if(currentLevPar !=null){
					Destroy(currentLevPar);
		}
		if(AppGlobal.UM.maoxianLevel>12){		//绘制异域冒险关卡
			ShowExoticImage();
		}
	for(int i = 1; i <= mapBtns.Count; i++){
			string key = getKeyByLevel(i);
			mapBtnAnis[key].Pause();
			Image img = mapBtns[key];
			img.color = new Color(1f,1f,1f);
			if(i == levelIndex){
				
				mapBtnAnis[key].Play();
				currentLevPar = Instantiate(currentLevParPre) as GameObject;
				currentLevPar.transform.SetParent(img.transform,false);
			}
			else if(i >= levelIndex) {
				img.color = new Color(0.35f,0.35f,0.35f);
			}
		}
	}
	
	/// <summary>
	/// Maps a 1-based region number to its button name. Numbers past the button count show an error
	/// and return "null"; numbers past 7 return an empty string.
	/// </summary>
	string getKeyByLevel(int level){
		if(level > mapBtns.Count){
			AppGlobal.UM.messageRect.showMessage("关卡错误！");
			return "null";
		}
		string retKey = string.Empty;
		switch(level){
			case 1: retKey = "luoSenDe"; break;
			case 2: retKey = "baiYangGu"; break;
			case 3: retKey = "daLaRan"; break;
			case 4: retKey = "bianYuan"; break;
			case 5: retKey = "heiSe"; break;
			case 6: retKey = "hanYu"; break;
			case 7: retKey = "chengHai"; break;
		}
		return retKey;
	}
	
	public void  ShowExoticImage(){
		
		HtppUtil getGoldHtpp = new HtppUtil();
		WWWForm getGoldwwwForm = new WWWForm();
		getGoldHtpp.resultHandler+=Exotic_resultHandler;
		getGoldHtpp.post(AppGlobal.SERVER_IP+ServerAction.getYiYuPos,getGoldwwwForm);
	
	}
private void Exotic_resultHandler(WWW www,JsonData jd){
		if(www.error != null) {//请求http错误 
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if(jd==null){
			Debug.Log("json空的");
			return;
		}
		if(jd["state"].ToString()=="1"){
			if(jd["canFignt"].ToString()=="1"){
				int level=int.Parse(jd["level"].ToString());
				exoticImage.gameObject.SetActive(true);
				// Converts the 1-based level into a levelList entry and a child slot. Level 23
				// gives levelList[2], child 2; level 20 gives levelList[1], child 9, the tenth
				// slot.
				exoticImage.SetParent(levelList[level%10==0?level/10-1:level/10].transform.GetChild(level%10!=0?level%10-1:9),false);
			}
			else{
				exoticImage.gameObject.SetActive(false);
			}
		}
		else if (jd["state"].ToString()=="0"){
			exoticImage.gameObject.SetActive(false);
		}
	}
	
}
