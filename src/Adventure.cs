/*
 * Runs the adventure map screen: openLevel checks the player's progress before showing one map's
 * level panel, shows that map's star total and points the reward button at that map. Pressing the
 * button posts the encrypted 1-based map number to the server; on success refreshUI rebuilds three
 * reward tiers at 10, 20 and 30 stars from the reply. Claiming a tier posts the map and tier
 * index, and a successful reply rebuilds the panel again and shows the items. Star totals are
 * summed locally from UserInfoJH.userStarInfo over the ten stages that belong to a map.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using System.Collections.Generic;
public class Adventure : MonoBehaviour
{
	public GameObject maps;
	public static string[] MAPS = {
		"诺森德",
		"白杨谷",
		"达拉然",
		"边缘之地",
		"黑色城堡",
		"寒域","沉海遗迹"
	};

	public Button RewardBt;
	public GameObject rewardPanel;
	public GameObject getRewardItem;
	int openMap;//当前开启的地图 从0开始

	[HideInInspector]
	public
	GameObject currentLevel;
	public List<GameObject> levelList;

	public void openLevel (int level)
	{ 
		// The caller passes a 1-based map number; from here on level is 0-based, matching
		// levelList and openMap.
		level--;
		// tongGuan is the highest 0-based map index that is open. An exact non-zero multiple of
		// ten counts one map lower: maoxianLevel 20 gives 2-1=1, so maps 0 and 1 are open; 23
		// gives 2, so map 2 is also open.
		int tongGuan = AppGlobal.UM.maoxianLevel / 10;
		if (AppGlobal.UM.maoxianLevel > 0 && AppGlobal.UM.maoxianLevel % 10 == 0) {
			tongGuan--;
		}
		if (tongGuan < level) {
			// The blocking message names the map before the one requested. That is the map that
			// must be cleared first.
			AppGlobal.UM.messageRect.showMessage ("通关" + MAPS [level - 1] + "后开启");
			return;
		}
		if (currentLevel != null) {
			currentLevel.SetActive (false);					 
		}
		this.gameObject.SetActive (true);
		currentLevel = levelList [level];
		openMap = level;
		ReshMapSumStar ();
		AppGlobal.UM.setActiveForAnim (currentLevel, true, 0, true);
		AppGlobal.UM.setActiveForAnim (maps, false, 0, true);
		// Clearing the listeners first keeps exactly one handler per open. Without it, every call
		// would stack another reward request for an earlier map.
		RewardBt.onClick.RemoveAllListeners ();
		RewardBt.onClick.AddListener (() => {
			// Rewards are requested with the 1-based map number, the one GetSumStar counts.
			RewardForMap (level + 1);
		});
	}

	public void openMaps ()
	{
		maps.SetActive (true);
		if (currentLevel != null) {
			AppGlobal.UM.setActiveForAnim (currentLevel, false, 0, true);
		}
	}

	void RewardForMap (int mapNum)
	{
		WWWForm wf = new WWWForm ();
		AppGlobal.UM.loding.showLoding ();
		HtppUtil ht = new HtppUtil ();
		wf.AddField ("mapId", JHCodeUtil.Encrypt (mapNum.ToString (), AppGlobal.MMKey));
		ht.resultHandler += GetStarRewardResult;
		ht.post (AppGlobal.SERVER_IP + ServerAction.getMapStarJlInfo, wf);
	} 

	private void GetStarRewardResult (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		};
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {
			refreshUI (jd);
			rewardPanel.SetActive (true);
		} else {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}

	/// <summary>
	/// Rebuilds the reward list from the reply's "data" object. Old entries are destroyed first so
	/// repeated refreshes don't pile up.
	/// </summary>
	void refreshUI (JsonData jd)
	{
		JsonData data = jd ["data"];
		Transform tf = rewardPanel.transform.FindChild ("GetRewardItem/content");
		foreach (Transform item in tf) {
			UnityEngine.Object.Destroy (item.gameObject);
		}
		string mapID = JHJsonUtils.optionString (data, "mapId");
		Text tx = rewardPanel.transform.FindChild ("Bg/StarSum").GetComponent<Text> ();
		int value = GetSumStar (int.Parse (mapID));
		tx.text = value.ToString ();
		// Three tiers, i = 10, 20, 30, each with up to four reward icons.
		for (int i = 10; i <= 30; i+=10) {
			GameObject go = (GameObject)GameObject.Instantiate (getRewardItem);
			go.transform.SetParent (tf, false);
			Image[] tImg = new Image[4];
			for (int j = 0; j < go.transform.FindChild ("RewardImagePanel").childCount; j++) {
				tImg [j] = go.transform.FindChild ("RewardImagePanel").GetChild (j).GetComponent<Image> ();
				tImg [j].gameObject.SetActive (false);
			}
			Button btn = go.transform.FindChild ("GetBt").GetComponent<Button> ();
			go.transform.FindChild ("TipsBlack/tips").GetComponent<Text> ().text = "总星级达到" + i + "可领取";
			// Tier rewards arrive as "id*count" pairs joined by '|'. For example "itemA*3|itemB*1"
			// shows two icons labelled X3 and X1. Pairs without a '*' leave their slot hidden.
			string wpData = JHJsonUtils.optionString (data, "star" + i);
			if (wpData != null) {
				string[] wps = wpData.Split (new char[]{ '|' });
				for (int k = 0,l=Mathf.Min(tImg.Length,wps.Length); k < l; k++) {
					// wp is declared inside the loop, so each icon's click closure keeps its own
					// item id.
					string[] wp = wps [k].Split (new char[]{ '*' });
					if (wp.Length >= 2) {
						tImg [k].overrideSprite = JhUtils.getWuPiIcon (wp [0], false);
						tImg [k].GetComponent<Button> ().onClick.AddListener (() => {
							AppGlobal.UM.zhuangBeiDes.openZbInfo (wp [0]);
						});
						tImg [k].transform.FindChild ("Text").GetComponent<Text> ().text = "X" + wp [1];
						tImg [k].gameObject.SetActive (true);
					} 
				}
			}
			int lq = JHJsonUtils.optionInt (data, "lq" + i);
			// lq 0 means the tier is unclaimed. Any other value greys the button as already
			// claimed.
			if (lq == 0) {
				// The tier index (1 to 3) is copied into a local because the for variable i is
				// shared by all closures and ends at 40.
				int tt_t = i / 10;
				btn.onClick.AddListener (() => {
					if (GetSumStar (int.Parse (mapID)) >= tt_t*10) {
						WWWForm wf1 = new WWWForm ();
						AppGlobal.UM.loding.showLoding ();
						HtppUtil ht1 = new HtppUtil ();
						wf1.AddField ("map", JHCodeUtil.Encrypt (mapID.ToString (), AppGlobal.MMKey));
						wf1.AddField ("hid", JHCodeUtil.Encrypt (tt_t.ToString (), AppGlobal.MMKey));
						ht1.resultHandler += GetRewardOk;
						ht1.post (AppGlobal.SERVER_IP + ServerAction.sureStarLq, wf1);
					} else {
						AppGlobal.UM.messageRect.showMessage ("对不起，你的星级数不足"+tt_t*10);
					}
				});
			} else {
				btn.GetComponentInChildren<Text> ().text = "已领取";
				btn.GetComponentInChildren<Image> ().color = Color.gray;
			}
		}
	}

	void GetRewardOk (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		};
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () == "1") {
			// A successful claim reply is expected to carry the same "data" shape, so the panel is
			// redrawn with updated claim flags.
			refreshUI (jd);
			AppGlobal.UM.wuPinJLDig.showWuPin (jd ["wuPins"]);
		} else {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		}
	}

	/// <summary>
	/// Map n covers stage keys (n-1)*10+1 through n*10; for example, map 2 sums stages 11 to 20. A
	/// missing stage counts as 0 stars.
	/// </summary>
	int GetSumStar (int map)
	{
		int start = (map - 1) * 10;
		int end = map * 10;
		int allValue = 0;
		for (int i = start + 1; i <= end; i++) {
			int value = 0;
			if (UserInfoJH.userStarInfo.ContainsKey (i.ToString ())) {
				value = UserInfoJH.userStarInfo [i.ToString ()];
			}
			allValue = allValue + value;
		}
		return allValue;
	}

	/// <summary>
	/// Needs currentLevel, which openLevel assigns before calling this.
	/// </summary>
	public void ReshMapSumStar ()
	{ 
		Text tt = currentLevel.transform.FindChild ("AllStart").GetComponent<Text> ();
		tt.text = GetSumStar (openMap + 1).ToString ();
	}
}
