/*
 * Holds one talent row's texts, display name and JSON field key.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemModel : MonoBehaviour {

	public Text lvTxt;
	public Text expText;
	public Text desTxt;
	public string itemName;
	public string itemFd;
}
