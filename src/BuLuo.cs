/*
 * Tribe panel that, each time it is enabled, shows either notBuluo or inbuluo depending on
 * UM.blId.
 */
using UnityEngine;

public class BuLuo : MonoBehaviour {
	private UIUtilManager UM;
	public GameObject inbuluo,notBuluo;
	void Awake () {
		UM=GameObject.Find("MainCameraUM").GetComponent<UIUtilManager>();
	}
	

	void OnEnable () {
		// A blId of "0" selects notBuluo.
		if(UM.blId=="0"){
			notBuluo.SetActive(true);
		}
		else{
			inbuluo.SetActive(true);
		}
	}
	
	public void closeGm(GameObject gm){
		UM.closeGmScritp.closeGM(gm);
	}
	public void openGm(GameObject gm){
		UM.showGmScritp.showGM(gm);
	}
	public void exit(){
		UM.destroyGm(gameObject);
		
	}
}
