/*
 * Fills a reward popup: each setter writes a labelled value and activates its text's parent row,
 * so rows never set keep their prefab state. setWp also makes the item icon open that item's
 * details.
 */
using UnityEngine;
using UnityEngine.UI;

public class JiangLi : MonoBehaviour {

	public Text expTxt;
	public Text jinbiTxt;
	public Text wpTxt;
	public Text mingWangTxt;
	public Text msgTxt;
	public Image wpImg;
	public void setWp(string wpId ,string wpName,string wpCount){
		wpImg.overrideSprite = JhUtils.getWuPiIcon(wpId,false);
		wpTxt.text = wpName+"×"+wpCount;
		wpTxt.transform.parent.gameObject.SetActive(true);

		//因为有道具需要查看所以注册一个点击事件
		string wpidd = wpId;
		Button button = wpImg.GetComponent <Button>();
		if(button != null){
			// Clearing listeners first means a repeated setWp on the same popup opens only the
			// latest item; wpidd is the captured copy.
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(delegate() {
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpidd);
			});
		}
	}
	public void setExp(string exp){
		expTxt.text = "生物经验+"+exp;
		expTxt.transform.parent.gameObject.SetActive(true);
	}
	public void setJinBi(string jinbi){
		jinbiTxt.text = "金币+"+jinbi;
		jinbiTxt.transform.parent.gameObject.SetActive(true);
	}
	public void setMingWang(string mw){
		mingWangTxt.text = "名望+"+mw;
		mingWangTxt.transform.parent.gameObject.SetActive(true);
	}

}
