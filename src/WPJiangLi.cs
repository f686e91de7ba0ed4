/*
 * Shows a reward popup: each item in the JSON array is saved to the player's local items and shown
 * as a button with its icon and name that opens its details, and all of them are destroyed when
 * the popup is disabled.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

public class WPJiangLi : MonoBehaviour
{
	public Transform wpGmItem;
	public Transform wpParent;

	/// <summary>
	/// Null or empty data returns before any sound or popup.
	/// </summary>
	public void showWuPin (JsonData wpDatas)
	{
		//判断参数
		if (wpDatas == null || wpDatas.Count < 1) {
			return;
		}
		//播放音效
		AppGlobal.UM.playAudio (AppGlobal.UM.audioManager.b_jiangLi, false);
		AppGlobal.UM.setActiveForAnim (this.gameObject, true);
		for (int i = 0; i < wpDatas.Count; i++) {
			//保存ローカル
			JHDataTools.addUserWuPin (wpDatas [i]);
			//显示
			Transform t = Instantiate (wpGmItem);
			t.SetParent (wpParent, false);
			string wpId = wpDatas [i] ["wupinId"].ToString ();
			t.GetComponent<Image> ().overrideSprite = JhUtils.getWuPiIcon (wpId);
			t.FindChild ("name").GetComponent<Text> ().text = wpDatas [i] ["name"].ToString ();
			t.GetComponent<Button> ().onClick.AddListener (() => {
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
			});
		}

	}

	void OnDisable(){
		for (int i = 0; i < wpParent.childCount; i++) {
			Destroy (wpParent.GetChild (i).gameObject);
		}
	}
}
