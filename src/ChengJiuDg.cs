/*
 * Queues entries from a JSON array and shows them one at a time in three text fields, each for two
 * seconds and then a half-second pause, through a coroutine on AppGlobal.UM that restarts itself
 * until the queue is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class ChengJiuDg : MonoBehaviour {

	private bool isGo;

	public Text cjValueTxt;
	public Text nameTxt;
	public Text desTxt;
	List<string[]> lis = new List<string[]> ();

	public void addChengJiuDg(JsonData chengJiuJh){		
		for (int i = 0; i < chengJiuJh.Count; i++) {
			print (chengJiuJh [i] ["name"].ToString());
			lis.Add (new string[]{ chengJiuJh [i] ["name"].ToString (), chengJiuJh [i] ["addCj"].ToString (), chengJiuJh [i] ["des"].ToString () });
		}
		gameObject.SetActive (true);
		AppGlobal.UM.StartCoroutine (goCj ());
	}

	IEnumerator goCj(){
		// isGo stops a second addChengJiuDg call from starting a parallel chain; its entries just
		// join lis and the running chain shows them.
		if (!isGo) {
			isGo = true;
			if (lis.Count > 0) {
				AppGlobal.UM.setActiveForAnim (this.gameObject, true);
				nameTxt.text = lis [0] [0];
				cjValueTxt.text = lis [0] [1];
				desTxt.text = lis [0] [2];
				lis.RemoveAt (0);
				Debug.Log (lis.Count);
				yield return new WaitForSeconds (2);
				AppGlobal.UM.setActiveForAnim (this.gameObject, false);
				yield return new WaitForSeconds (0.5f);
				isGo = false;
				AppGlobal.UM.StartCoroutine (goCj ());
			} else {
				isGo = false;
			}			
		}
	}
	

}
