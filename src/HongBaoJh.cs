/*
 * Holds two text fields and removes its own object when closed.
 */
using UnityEngine;
using UnityEngine.UI;

public class HongBaoJh : MonoBehaviour {
	public Text textHb;
	public Text zuanShiTxt;
	public void closeHb(){
		AppGlobal.UM.destroyGm (this.gameObject);
	}


}
