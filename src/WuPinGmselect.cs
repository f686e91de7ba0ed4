/*
 * One backpack slot view; usWpId is the key of the item shown, or null when the slot is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class WuPinGmselect : MonoBehaviour {
	public Button wpBt;
	public Text wpNum;
	public Text jYname;
	public Text wpName;
	public int inNum;
	public Image selected;
	[HideInInspector]
	public string usWpId;
	
}
