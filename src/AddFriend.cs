/*
 * Lets the player add a friend by nickname, either typed in or taken from a list of recommended
 * players. A nickname is encrypted and posted to the server. On success the recommendation list is
 * reloaded and the new friend is passed to FC for display. Each time the object is enabled, init
 * requests recommendations and fills the pooled tJFriends slots. When the level text reads "15"
 * and haveYinDao is set, both result handlers register new-player guide steps on a button.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class AddFriend : MonoBehaviour {

	/// <summary>
	/// Holds the nickname being added; addFriendForNcikName writes the chosen name back here so
	/// hu_resultHandler can pass it to FC.addFirendView.
	/// </summary>
	public InputField nickNameTxt;

	public UIUtilManager UM;
	public FirendsControls FC;

	public Text tJTitle;

	public bool haveYinDao;

	/// <summary>
	/// Pooled recommendation slots; the pool size caps how many recommendations can be shown.
	/// </summary>
	public List<FirendItem> tJFriends = new List<FirendItem>();

	public void addFriend () {
		// Trimming first makes whitespace-only input empty, so the length check below rejects it.
		nickNameTxt.text = nickNameTxt.text.Trim ();
		addFriendForNcikName (nickNameTxt.text);
	}

	public void addFriendForNcikName (string nickName) {
		print (nickName+"----");
		// An empty name shows a prompt and sends nothing, so the loading overlay is never opened
		// for it.
		if (nickName.Length < 1) {
			UM.messageRect.showMessage("请输入好友昵称");
			return;
		}
		nickNameTxt.text = nickName;
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm ();
		wForm.AddField ("nickName", JHCodeUtil.Encrypt (nickName,AppGlobal.MMKey));
		sendHu.resultHandler += new HtppUtil.ResultEvent (hu_resultHandler);
		sendHu.post (AppGlobal.SERVER_IP + ServerAction.addFirend, wForm);
	}
	
	/// <summary>
	/// Closes the overlay on every outcome; a network error returns without a message, while any
	/// parsed reply shows the server's msg whatever its state.
	/// </summary>
	void hu_resultHandler (WWW www, JsonData jd) {
		
		UM.loding.closeLoding ();
		if (www.error != null) {
			return ;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		UM.messageRect.showMessage(jd["msg"].ToString ());
		if (jd ["state"].ToString () == "1") {
			init();
			// Reads the nickname from the input field rather than the reply, so the field must not
			// change while the request is pending.
			FC.addFirendView(jd["fuid"].ToString (),nickNameTxt.text,jd["headGid"].ToString (),jd["level"].ToString (),jd["vipLevel"].ToString (),true);

			if(UM.level.text == "15" && haveYinDao){
					this.gameObject.SetActive(false);
				if(UserInfoJH.friends.Count > 0){
						haveYinDao = false;//因为是按钮 会调用2 次
						UnityEngine.Events.UnityAction ev = null;
						ev = delegate() {
						AppGlobal.UM.newPlayerGuide.clearClick3(ev);
						AppGlobal.UM.newPlayerGuide.goTochallengeClick(FC);
						};
						// The guide step targets the head button of the FirendItem at child index
						// 1 of FC.firendItParent; ev captures itself so it can unregister before
						// moving to the challenge step.
						AppGlobal.UM.newPlayerGuide.addEvent3(FC.firendItParent.GetChild(1).GetComponent<FirendItem>().headImg,ev,0);
				}
			}
		}
	}

	void OnEnable () {
		init ();
	}
	
	void init(){
		// Hides every slot before the request, so stale entries from an earlier opening disappear
		// when fewer come back.
		foreach (FirendItem item in tJFriends) {
			item.gameObject.SetActive(false);
		}
		UM.loding.showLoding ();
		HtppUtil sendHu = new HtppUtil ();
		WWWForm wForm = new WWWForm ();
		sendHu.resultHandler += new HtppUtil.ResultEvent (hu_resultHandler2);
		sendHu.post (AppGlobal.SERVER_IP + "jhd/index.php/Chat/getTJFriendsTwo", wForm);
	}
	
	void hu_resultHandler2 (WWW www, JsonData jd) {
		UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		
		if (jd ["state"].ToString () != "1") {
			UM.messageRect.showMessage(JHJsonUtils.optionString(jd,"msg"));
			return;
		}
		// Example: the server returns 8 entries and the pool has 5, so 5 are shown; with 2
		// entries, slots 2 to 4 stay hidden from init.
		int num = jd["data"].Count;
		num = Mathf.Min(tJFriends.Count,num);
		if (num <= 0) {
			tJTitle.text = "暂无合适推荐的好友！";
			// At level "15" with no recommendations, the newPlayer guide object under "Window" is
			// hidden.
			if(AppGlobal.UM.level.text == "15"){
				GameObject.Find("Window").transform.FindChild("newPlayer").gameObject.SetActive(false);
			}
			return;
		}
		for (int i=0; i<num; i++) {
			JsonData tempJd  = jd["data"][i];
			tJFriends[i].gameObject.SetActive(true);
			string headGid = JHJsonUtils.optionString(tempJd,"headGid");
			string nickName = JHJsonUtils.optionString(tempJd,"nickName");
			string level = JHJsonUtils.optionString(tempJd,"level");
			string vipLevel = JHJsonUtils.optionString(tempJd,"vipLevel");
			//图片
			tJFriends[i].transform.Find("head").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon (headGid);
			tJFriends[i].nickName.text = nickName;
			tJFriends[i].lv.text = level;
			// Slots are reused, so the VIP badge is reset each time and shown only when vipLevel
			// is not "0".
			tJFriends[i].vipIt.gameObject.SetActive(false);
			if(vipLevel != "0"){
				tJFriends[i].vipIt.text = "vip"+vipLevel;
				tJFriends[i].vipIt.gameObject.SetActive(true);
			}
		}
		// Registers a one-shot guide step on the first slot's Button; ev removes itself through
		// clearClick3 when fired.
		if(UM.level.text == "15" && haveYinDao){
			UnityEngine.Events.UnityAction ev = null;
			ev = delegate() {
				AppGlobal.UM.newPlayerGuide.clearClick3(ev);
			};
			AppGlobal.UM.newPlayerGuide.addEvent3(tJFriends[0].transform.Find("Button").GetComponent<Button>(),ev,0.32f);
		}
	}

	/// <summary>
	/// index is a slot position; the slot's displayed nickname is what gets sent.
	/// </summary>
	public void addTJ(int index ){
		addFriendForNcikName(tJFriends[index].nickName.text);
	}
}
