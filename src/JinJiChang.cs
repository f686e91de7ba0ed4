/*
 * Drives the arena screen: on enable it checks the adventure-level gate, resumes the idle
 * animations and loads the ranking, which fills up to five opponent slots. Clicking an opponent
 * stores its nickname and posts a challenge. A successful reply lowers the remaining count, fills
 * the result panel and starts the fight through PC, whose callback reloads the ranking. Disabling
 * pauses the looping sequences kept in seqss and restores the default music.
 */
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class JinJiChang : MonoBehaviour {
	JinjiModel[] Direns;
	public Transform tiaoZhanParent;//挑战父类
	public AudioClip audioJingjiChang;
	public UIUtilManager UM;
	public PKControl PC;
	public GameObject isFirstGM;//第一个发光的
	public Text nickName;
	int TzCount;//挑战次数
	public bool haveYinDao;//是否加载引导 只有第一次的时候需要
	public Text pkCount,paiMingTxt;
	List<Sequence> seqss = new List<Sequence>();

	string direnNickName=string.Empty;

	void Awake() {
		// Children are stored in reverse, so child 0 lands in Direns[4] and child 4 in Direns[0];
		// tiaoZhanParent needs at least five children.
		Direns = new JinjiModel[5];
		for (int i = 0; i < 5; i++) {
			Direns[4 - i] = tiaoZhanParent.GetChild(i).GetComponent<JinjiModel>();
			Direns[4 - i].gameObject.SetActive(false);
			animAdle(Direns[4-i].headBt.image.rectTransform);
		}
	}



	//积分商城
	public void openShop() {
		JiFenShop ss = Resources.Load<JiFenShop>("dialog/jiFenShop");
		var gm = Instantiate(ss);
		gm.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
		gm.initShop();
	}

	/// <summary>
	/// Each call starts an endless squash loop with a random step time between 0.3 and 0.8 seconds
	/// and keeps it in seqss so OnDisable and OnEnable can pause and resume it.
	/// </summary>
	public void animAdle(RectTransform img) {
		Sequence seq = DOTween.Sequence();//创建序列
		float time = UnityEngine.Random.Range(0.3f, 0.8f);
		seq.Append(img.DOScale(new Vector3(1.0f, 0.98f, 1f), time));
		seq.Append(img.DOScale(new Vector3(1.0f, 1.0f, 1f), time));
		seq.SetLoops(-1);
		seq.Insert(1f, null);
		seqss.Add(seq);
	}

	void OnDisable() {
		UM.playBackMusic(UM.audioManager.bg_Default);
		for (int i = 0; i < seqss.Count; i++) {
			seqss[i].Pause();
		}
	}
	void OnEnable() {

		// Deactivating from inside OnEnable makes Unity call OnDisable, which restores the default
		// music before any arena setup runs.
		if (UM.maoxianLevel < 18) {
			UM.messageRect.showMessage("冒险通过18关后开启竞技场！");
			gameObject.SetActive(false);
			return;
		}

		for (int i = 0; i < seqss.Count; i++) {
			seqss[i].Play();
		}
		nickName.text = UM.nickName.text;
		UM.playBackMusic(audioJingjiChang);
		UM.loding.showLoding();
		loadPaiMing();
	}

	void loadPaiMing() {
		UM.loding.showLoding();
		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		ht.resultHandler += hu_resultHandler;
		ht.post(AppGlobal.SERVER_IP + ServerAction.getJinJiChangInfo, wf);
	}

	void hu_resultHandler(WWW www, JsonData jd) {
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			UM.setActiveForAnim(gameObject, false, 0f,true);
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			
			UM.setActiveForAnim(gameObject, false, 0f,true);
			return;
		}
		JsonData arrs = jd["data"];
		// Every slot is hidden first and only as many as the reply lists are shown again, so a
		// shorter list leaves the remaining slots hidden.
		for (int i = 0; i < Direns.Length; i++) {
			Direns[i].gameObject.SetActive(false);
		}

		TzCount = int.Parse(jd["pkCount"].ToString());
		pkCount.text = "本日剩余挑战次数：" + TzCount;
		paiMingTxt.text = "当前排名：" + jd["paiMin"].ToString();

		if (jd["paiMin"].ToString() == "1") {
			isFirstGM.SetActive(true);
		} else {
			isFirstGM.SetActive(false);
		}
		if (arrs == null) {
			return;
		}


		for (int i = 0; i < arrs.Count; i++) {
			// The ranking reloads after each fight, so old listeners are removed here to keep
			// click handlers from stacking.
			Direns[i].headBt.onClick.RemoveAllListeners();
			// bid and tempNickName are per-iteration locals, so each slot's listener captures its
			// own opponent.
			string bid = arrs[i]["uid"].ToString();
			Direns[i].headBt.image.overrideSprite = JhUtils.getMonseterModel(arrs[i]["headGid"].ToString());
			Direns[i].headBt.image.SetNativeSize();
			string tempNickName = arrs[i]["nickName"].ToString();
			Direns[i].nameTxt.text = tempNickName;
			Direns[i].shiWuLian.text = arrs[i]["level"].ToString();
			Direns[i].paiMing.text = "排名:" + arrs[i]["paiMin"].ToString();
			if (i == 4) {
				Direns[i].paiMing.text = Direns[i].paiMing.text + "(越级)";
			}
			Direns[i].gameObject.SetActive(true);
			Direns[i].headBt.onClick.AddListener(() => {
				direnNickName = tempNickName;
                goPK(bid); });

		}
		if (arrs.Count > 0) {
			if (UM.maoxianLevel == 19) {
				// The guide runs only at adventure level 19 and once per instance, since
				// haveYinDao is cleared before the talk starts.
				if (haveYinDao) {
					haveYinDao = false;
					List<TalkContentModel> tks = new List<TalkContentModel>();
					tks.Add(new TalkContentModel { nickName = "指引者", content = "在竞技场你可以挑战其他玩家的阵容，挑战胜利会有大量经验和积分奖励，失败也有部分经验和金币，每天<color=yellow>21点</color>会发送排名奖励，<color=yellow>排名越前奖励越丰厚</color>", headId = "2", isLeft = false });
					tks.Add(new TalkContentModel { nickName = "指引者", content = "接下来我们挑战一下其他造物者", headId = "2", isLeft = false });
					AppGlobal.UM.TK.startTk(tks, () => {
						// ev is declared before it is assigned so the handler can pass itself to
						// clearClick and detach after the first click on Direns[0].
						UnityEngine.Events.UnityAction ev = null;
						ev = () => {
							AppGlobal.UM.newPlayerGuide.clearClick(ev,false);
						};
						AppGlobal.UM.newPlayerGuide.addEvent2(this.Direns[0].headBt, ev,0.13f);
					});
				}
			}
		}
	}

	void goPK(string bid) {
		PC.currentMaoXianLv = -1;
		UM.loding.showLoding();
		HtppUtil ht = new HtppUtil();
		WWWForm wf = new WWWForm();
		wf.AddField("bid", JHCodeUtil.Encrypt(bid,AppGlobal.MMKey));
		ht.resultHandler += goPK_resultHandler;
		ht.post(AppGlobal.SERVER_IP + ServerAction.jinJiChangPk, wf);
	}

	void goPK_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null) {
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString()!="1") {
			UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		UM.pingBi.SetActive(true);
		// The local count is clamped at zero, so a reply that arrives when TzCount is already 0
		// still shows 0 rather than -1.
		TzCount--;
		if (TzCount < 0) {
			TzCount = 0;
		}
		pkCount.text = "本日剩余挑战次数：" + TzCount;
		// Player name first, then the opponent name stored by the clicked slot's listener just
		// before goPK ran.
		string[] s = new string[]{ 
		
		UM.nickName.text,direnNickName	
		};

        PC.JL.gameObject.SetActive(true);
		PC.updateMonExp(jd["newMos"]);
		UM.jinBi.text=jd["usJinBi"].ToString();
		PC.JL.expTxt.text="经验+"+jd["exp"].ToString();
		PC.JL.jinbiTxt.text="积分+"+jd["jf"].ToString();

		// The callback passed to PC.startPK calls loadPaiMing, so the ranking is fetched again
		// whenever PC invokes it.
		PC.startPK(jd, s,()=> {
			loadPaiMing();		
		}, -1, 0);

		// IeShowPaiMing turns pingBi off again after one second of scaled time.
		StartCoroutine(IeShowPaiMing());

	}

	System.Collections.IEnumerator IeShowPaiMing() {
		yield return new WaitForSeconds(1.0f);
		UM.pingBi.SetActive(false);
	}

	

	// Use this for initialization
	void Start () {
		 
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void showDefendUI(Transform t) {
		AppGlobal.UM.setParent(t);
		AppGlobal.UM.instenceGm("dialog/defendUI");
	}
}
