/*
 * Two view-holder components with no behaviour, whose fields are wired in the editor: CharItem for
 * one post row and FirendItem for one friend or recommendation row.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;


#region 说说
public class CharItem : MonoBehaviour {
	public Image head;
	public Text content;
	public Text nickName;
	public Text vipTxt;
	public Text timeTxt;
	public Text chengHaoText;
	public Text level;
	public Button btn;
	public Image wpIcon;
	public Button contentBtn;
}
#endregion
#region 朋友

public class FirendItem : MonoBehaviour{
	public Text lv;
	public Text nickName;
	public Text vipIt;

	public Button headImg;

	public Button bt;

	public Image hasMsg;
}

#endregion
