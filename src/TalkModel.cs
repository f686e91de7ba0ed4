/*
 * Holds the name text, dialogue text and portrait for one speaker side.
 */
using UnityEngine;
using UnityEngine.UI;

public class TalkModel : MonoBehaviour {

	public Text nickName,content;
	public Image imgModel;
}
