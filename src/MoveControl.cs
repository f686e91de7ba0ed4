/*
 * Animates a turn-based battle between two 3x3 grids of nine monster images, one on the left and
 * one on the right, with slots numbered 1 to 9 and stored at index slot-1. init caches each slot's
 * image, home position, health and mana sliders and a paused idle tween, and pkDispose tears that
 * per-battle state down again. startAttack reads one attack record and its list of victims, shows
 * passive skill names, and passes control to goAkAnim, which picks the movement (stay, move to
 * centre, or dash to the target) and the weapon animation. When that animation completes, animAk
 * applies damage numbers, buffs, counters, deaths and revives, sends the attacker home and raises
 * animOver through waitAnimOver. changeGw (evolution) and zhaohuanSkilss (summon) are separate
 * coroutines that end either in a further attack or in animOver.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class MoveControl : MonoBehaviour {

    /// <summary>
    /// 布局父物体
    /// </summary>
    public Transform leftParent, rightParent;
    /// <summary>
    /// Template image that GetMoveImg clones when its pool is empty, and that ShowMoveShadow copies
    /// for each afterimage.
    /// </summary>
    public Image skillMoveImage;
    /// <summary>
    /// The attacker is reparented here for the length of an attack and mirrored with a -1 x scale
    /// when it attacks from the right, so forward local moves point toward the enemy on both sides.
    /// Its position is also the centre point for attacks that are not dashes.
    /// </summary>
    public Transform animView;
	/// <summary>
	/// Victims are moved under this transform by ShowBlackGround so they stay visible above the
	/// darkened backdrop. Its x scale is set from the victim's side.
	/// </summary>
	public Transform beAttackView;
	public Image te;
	/// <summary>
	/// Prefab with a Shanghai component. IEshowShanghai creates one copy for each floating number.
	/// </summary>
	public GameObject shanghaiTxt;
	/// <summary>
	/// Common parent for short-lived effects, skill names and numbers. pkDispose destroys all of
	/// its children.
	/// </summary>
	public Transform skillsView;
	/// <summary>
	/// Sprite that setDeathIE shows in place of a dead monster.
	/// </summary>
	public Sprite deathIcon;
	/// <summary>
	/// 技能名称公用预制
	/// </summary>
	public GameObject skillNameGm;
	
	/// <summary>
	/// 我的阵营对象
	/// </summary>
	public List<Image> lefts = new List<Image>();
    /// <summary>
    /// 敌对阵营对象
    /// </summary>
    public List<Image> rights = new List<Image>();
	/// <summary>
	/// 保存左边战阵的武器数组
	/// </summary>
	private string[] leftsWuQi = new string[9];
	/// <summary>
	/// 保存右边战阵武器的数组
	/// </summary>
	private string[] rightsWuQi = new string[9];
    /// <summary>
    /// 复用战斗怪物数组
    /// </summary>
    public List<Image> moveImgs = new List<Image>();
	public PKControl PC;
	public ShangNumber SN;
	/// <summary>
	/// Weapon and hit-effect prefabs cloned by the Nomall*Attack methods. The weapon copies are
	/// attached to the attacker and the *Effect copies are placed near the target, and each copy is
	/// destroyed a fraction of a second later.
	/// </summary>
	public RectTransform RenEffect;
	public RectTransform Bang;
	public RectTransform bangEffect;
	public RectTransform fuTou;
	public RectTransform fuTouEffect;
	public RectTransform qiang;
	public RectTransform qiangEffect;
	public RectTransform concrete;
	public RectTransform concreteEffect;
	public RectTransform dao;
	public RectTransform daoEffect;
	public RectTransform quan;
	public RectTransform moBang;
	public RectTransform moLiBall;
	public RectTransform gongJian;
	public RectTransform jianEffect;
	/// <summary>
	/// Parents of slot 5 (index 4, the middle of each grid), set once in init. startAttack passes
	/// the one on the victim's side on as the centre target for area effects.
	/// </summary>
	private RectTransform leftCenterImg;
	private RectTransform rightCentImg;
	/// <summary>
	/// 左边战阵血条
	/// </summary>
	public List<Slider> leftXueTiaos = new List<Slider> ();
	/// <summary>
	/// 左边战阵魔条
	/// </summary>
	public List<Slider> leftMoTiaos = new List<Slider> ();
	/// <summary>
	/// 右边战阵血条
	/// </summary>
	public List<Slider> rightXueTiaos = new List<Slider> ();
	/// <summary>
	/// 右边战阵魔条
	/// </summary>
	public List<Slider> rightMoTiaos = new List<Slider> ();
	/// <summary>
	/// 左边战阵待机动画列表
	/// </summary>
	public List<Sequence> leftAdleList = new List<Sequence>();
	/// <summary>
	/// 右边战阵待机动画列表
	/// </summary>
	public List<Sequence> rightAdleList = new List<Sequence>();
	/// <summary>
	/// 战阵图片原始位置
	/// </summary>
	Dictionary<Image, Vector3> pkPostion = new Dictionary<Image, Vector3>();
	/// <summary>
	/// 化圣时每个怪的原始模型
	/// </summary>
	public Dictionary<Image,string> lostModles = new Dictionary<Image,string> ();
	/// <summary>
	/// 中部加几种公用技能特效预制
	/// </summary>
	public Dictionary<string, PkEffect> tempEffectRes = new Dictionary<string, PkEffect>();
	/// <summary>
	/// Buff prefabs keyed by the buffEff string from battle data and read by addBuff. A key that is
	/// not present throws there, and a stored null makes addBuff skip the buff silently.
	/// </summary>
	public Dictionary<string, GameObject> tempBuffRes = new Dictionary<string, GameObject> ();
    /// <summary>
    /// Backdrop that ShowBlackGround darkens to 60% black and waitAnimOver fades back to
    /// transparent.
    /// </summary>
    public Image backBg;
	/// <summary>
	/// 第一次加载战阵
	/// </summary>
	bool isFirst = true;
	/// <summary>
	/// 动画攻防结束
	/// </summary>
	public delegate void animOvHandler();
	/// <summary>
	/// Raised with no null check by waitAnimOver and zhaohuanSkilss, so a handler must be attached
	/// before any attack or summon finishes.
	/// </summary>
	public event animOvHandler animOver;
	/// <summary>
	/// Weapon key per left slot (index = slot-1). startAttack reads it to choose the melee
	/// animation, and changeGw overwrites it when an evolution record carries wuQi.
	/// </summary>
	public string[] LeftsWuQi
	{
		get { return leftsWuQi; }
		set { leftsWuQi = value; }
	}
	public string[] RightsWuQi
	{
		get { return rightsWuQi; }
		set { rightsWuQi = value; }
	}
	/// <summary>
	/// Pool lookup: takes the first image from moveImgs, reactivates it and removes it from the
	/// list. When the list is empty, a new clone of skillMoveImage is made under animView.
	/// </summary>
	public Image GetMoveImg()
	{
		if(moveImgs.Count>0)
		{
			Image img = moveImgs[0];
            img.gameObject.SetActive(true);
			moveImgs.RemoveAt(0);
			return img;
		}
		else
		{
			GameObject go = Instantiate(skillMoveImage.gameObject);
			go.transform.SetParent(animView, false);
            go.SetActive(true);
            Image  gImage = go.GetComponent<Image>();
			return gImage;
	
		}
	}
	/// <summary>
	/// The first call builds every cached list. Every call, the first included, then resets all 18
	/// images to a bottom-centre pivot at their recorded home position and hides them. It requires
	/// each layout parent to have at least nine children, each holding an Image with "shengming"
	/// and "mofa" slider children.
	/// </summary>
	public void init()
	{
		if(isFirst)
		{
			isFirst=false;
			/// 初始化左右战阵和待机动画
			for (int i = 0; i < 9; i++)
			{
				// GetComponentInChildren returns the first Image on the slot object or its
				// descendants, so the monster image must be the first Image found there.
				Image img = leftParent.GetChild (i).GetComponentInChildren<Image> ();
				lefts.Add(img);
				// Home positions are captured once, in world space. init and goFuHuo return images
				// to these positions, so moving the layout parents afterwards leaves them stale.
				pkPostion.Add (img, img.rectTransform.position);
				
				img = rightParent.GetChild (i).GetComponentInChildren<Image> ();
				rights.Add(img);
				pkPostion.Add (img, img.rectTransform.position);
				
				// animAdle appends to the idle lists, and because this loop runs in slot order,
				// leftAdleList[i] and rightAdleList[i] always belong to lefts[i] and rights[i].
				animAdle (lefts[i].rectTransform, true);
				animAdle (rights[i].rectTransform, false);
				leftXueTiaos.Add (lefts[i].rectTransform.Find ("shengming").GetComponent<Slider>());
				leftMoTiaos.Add (lefts[i].rectTransform.Find ("mofa").GetComponent<Slider>());
				rightXueTiaos.Add (rights[i].rectTransform.Find ("shengming").GetComponent<Slider>());
				rightMoTiaos.Add (rights[i].rectTransform.Find ("mofa").GetComponent<Slider>());
			}
			leftCenterImg = lefts [4].rectTransform.parent as RectTransform;
			rightCentImg = rights [4].rectTransform.parent as RectTransform;
		}

		foreach (Image key in pkPostion.Keys) {
			// A bottom-centre pivot makes the idle Y squash and the attack scaling grow from the
			// monster's feet. It also means the stored positions refer to the feet.
			key.rectTransform.pivot = new Vector2 (0.5f, 0.0f);
			key.rectTransform.position = pkPostion [key];
		}
		for (int i = 0; i < 9; i++) {
			lefts[i].gameObject.SetActive(false);
			rights[i].gameObject.SetActive (false);
		}
	}
	/// <summary>
	/// 停止待机动画
	/// </summary>
	public void pkDispose()
	{
		// Needs init to have run, since it indexes nine entries in each idle list and each side
		// list. Destroy is deferred to the end of the frame, so removing skillsView children by
		// index inside the loop does not change childCount while the loop runs.
		for (int i = 0; i < 9; i++) {
			leftAdleList[i].Pause();
			rightAdleList[i].Pause();
		}

		for (int i = 0; i < skillsView.transform.childCount; i++) {
			Destroy(skillsView.transform.GetChild(i).gameObject);
		}
		for (int i = 0; i < 9; i++) {
			// Every slot image must carry a BuffModel. Each buff releases its own resources
			// through deleteRes before the dictionaries are emptied, so no buff object is left
			// behind when the next battle starts.
			Dictionary<string,BuffData> tempBf = lefts [i].GetComponent<BuffModel> ().buffs;
			Dictionary<string,BuffData> tempBf2 = rights [i].GetComponent<BuffModel> ().buffs;
			foreach (var item in tempBf.Values) {
				item.deleteRes();
			}
			foreach (var item in tempBf2.Values) {
				item.deleteRes();
			}
			tempBf.Clear();
			tempBf2.Clear();
		}
		lostModles.Clear ();
		tempEffectRes.Clear ();
		tempBuffRes.Clear ();
		PC.monsterLeftList.Clear ();
		PC.monsterRightList.Clear ();
		// Runs after the effect and buff dictionaries are cleared, so the prefabs they referenced
		// are no longer held by this component when unused assets are unloaded.
		Resources.UnloadUnusedAssets ();
	}
	/// <summary>
	/// 摆放战阵显示并设置它们待机动画，一次性的
	/// </summary>
	public void animAdle(RectTransform img,bool isLeft)
	{
		// Builds a looping breathing tween: scale Y down to 0.98, then back to 1, each half taking
		// a random 0.7–1.1 s so slots do not move in step (for example, a speed of 0.9 gives a 1.8
		// s cycle). It is created paused, and goAkAnim plays it again once an attack animation
		// finishes.
		Sequence adle = DOTween.Sequence();
		float speed = UnityEngine.Random.Range (0.7f, 1.1f);
		Tweener tween = img.DOScaleY (0.98f, speed).SetEase(Ease.InOutSine);
		adle.Append (tween);
		tween = img.DOScaleY (1f, speed);
		adle.Append (tween);
		adle.SetLoops(-1,LoopType.Yoyo).Insert (1f, null);
		if (isLeft) {
			leftAdleList.Add (adle);
		}
		else
		{
			rightAdleList.Add(adle);
		}
		adle.Pause();
	}
	/// <summary>
	/// 技能掠阵(被动技能)
	/// </summary>
	/// <param name="p"></param>
	/// <param name="jd"></param>
	/// <param name="isLeft"></param>
	public void showJiangLin(int p,JsonData jd ,bool isLeft )
	{
		// p is the 1-based slot and isLeft picks the side. The mana slider drops by needMofa, so a
		// value of 50 with needMofa 20 becomes 30, and Unity's Slider clamps the result to its
		// range. The skill name and the beiDong effect then appear at the monster.
		Image img = null;
		Slider sl;
		if (isLeft) {
			img = lefts [p-1];
			sl = leftMoTiaos[p-1];
		}
		else {
			sl = rightMoTiaos[p-1];
			img = rights [p-1];
		}
		sl.value -= int.Parse(jd ["needMofa"].ToString ());
		Vector3 temp = img.transform.position;
		showSkilName (jd ["skname"].ToString (), jd ["skId"].ToString (), temp);
		BeiDongEffect (img.rectTransform);
	}
	/// <summary>
	/// Creates a skill-name label under skillsView, 2.5 world units above the given point, and
	/// hands the name and id to SKillName.showSkNmae.
	/// </summary>
	public void showSkilName(string name,string skId,Vector3 mubiao)
	{
		GameObject go = Instantiate (skillNameGm);
		SKillName sN = go.GetComponent<SKillName> ();
		go.transform.SetParent (skillsView, false);
		go.transform.position = new Vector3 (mubiao.x, mubiao.y + 2.5f, mubiao.z);
		sN.showSkNmae (name, skId);
	}
	/// <summary>
	/// Delayed form of showSkilName. Callers stagger several names by 0.8 s times the index so they
	/// do not overlap.
	/// </summary>
	public IEnumerator showSkNameTool(float waitTime,Vector3 tagImg,string name,string id)
	{
		yield return new WaitForSeconds (waitTime);
		this.showSkilName (name, id, tagImg);
	}

    /// <summary>
    /// Evolution coroutine. It overlays a copy of the old sprite (Image2) on the slot and a copy of
    /// the new model (Image3) under skillsView, cross-fades the two with a blinking sequence while
    /// the real image is hidden, shows a rising "jhAttUp" marker, then swaps the slot to the new
    /// model. After showing any evolution passives, it goes on to the summon animation or to
    /// PC.goPking. gwP is 1-based, and isPlayer2 chooses the right side.
    /// </summary>
    public IEnumerator changeGw(int gwP, int gwId, JsonData bgjData, bool isPlayer2, JsonData gjData, bool isZhaoHuan = false) {
		Image gw = null;
		if (!isPlayer2)
		{
			gw = lefts[gwP - 1];
		}
		else
		{
			gw = rights [gwP - 1];
		}
		string oldImageNum=gw.overrideSprite.name;
        Vector2 vOld = new Vector2(gw.overrideSprite.texture.width, gw.overrideSprite.texture.height);

        // Go serves only as an empty template for the two overlay objects and is destroyed with
        // them at the end.
        GameObject Go = new GameObject();
        GameObject Image2 = Instantiate(Go);
        GameObject Image3 = Instantiate(Go);
        Image2.transform.SetParent(gw.transform, false); Image2.name = "进化2图";
        Image3.transform.SetParent(skillsView, false); Image3.name = "进化3图";

        Image gw2 = Image2.AddComponent<Image>();
		Image gw3= Image3.AddComponent<Image>();
		// The old model is reloaded through JhUtils.getMonseterModel using the current sprite's
		// name, so slot sprites must be named by their model id.
		gw2.overrideSprite = JhUtils.getMonseterModel(oldImageNum);
		gw2.rectTransform.sizeDelta = gw.rectTransform.sizeDelta;

		#region 进化时阵亡怪物上增加进化特效
		showDianEffects (gw.rectTransform, "jh", isPlayer2);
		showSkilName ("进化", "0", gw.rectTransform.position);
		Sprite tempSprite;
		tempSprite = gw.overrideSprite;
		// Only a positive gwId changes the model (and can replace the slot's weapon). With 0 or
		// less, the animation replays the current sprite.
		if (gwId > 0)
		{
			tempSprite = JhUtils.getMonseterModel(gwId.ToString());
			if (JHJsonUtils.optionJson (gjData, "wuQi") != null) {
				if (!isPlayer2) {
					leftsWuQi[gwP-1] = gjData ["wuQi"].ToString ();
				} else {
					rightsWuQi[gwP-1] = gjData ["wuQi"].ToString ();
				}
			}
		}
		// If the new model cannot be loaded, the current sprite is used instead so the sizes read
		// from its texture below are still available.
		if (tempSprite == null) {
			Debug.Log (gwId + "    --------");
			tempSprite = gw.overrideSprite;
		}
		
		#endregion
		Vector2 vNew = new Vector2(tempSprite.texture.width, tempSprite.texture.height);
		gw3.overrideSprite = tempSprite;
		gw3.rectTransform.sizeDelta=vNew;
		RectTransform RT3 = gw3.GetComponent<RectTransform>();
		RT3.pivot = new Vector2(0.5f, 0.0f);
		RT3.anchoredPosition = new Vector2(RT3.anchoredPosition.x, RT3.anchoredPosition.y - RT3.sizeDelta.y / 2f);
		if (isPlayer2) {
			RT3.localScale = new Vector3 (-1f, 1f, 1f);
		}
        gw2.color = new Color(1f, 1f, 1f, 1f);
		// The real image is hidden while the two overlays animate, and is enabled again once the
		// swap is done.
		gw.enabled = false;
		gw3.color = new Color (1f, 1f, 1f, 0f);
		gw3.transform.position = gw.transform.position;


		// Timeline: a 0.2 s lift-and-shrink of the old copy, then 0.2 s in which the old copy
		// fades as the new one grows to 1.6x its texture size, then four 0.14 s blinks, then 0.2 s
		// to settle at the slot at native size, about 1.16 s in all.
		Sequence sq = DOTween.Sequence();
		Tweener t = gw2.rectTransform.DOLocalMoveY (gw2.transform.localPosition.y + 50, 0.2f);
		sq.Append (t);
		t = gw2.rectTransform.DOSizeDelta (new Vector2 (vOld.x * 0.8f, vOld.y * 0.8f), 0.2f);
		sq.Join (t);
		t = gw2.DOColor (new Color (1f, 1f, 1f, 0.1f), 0.2f);
		sq.Append (t);
		t = gw3.rectTransform.DOSizeDelta (new Vector2 (vNew.x * 1.6f, vNew.y * 1.6f), 0.2f);
		sq.Join (t);
		t = gw3.DOColor (new Color (1f, 1f, 1f, 0.9f), 0.2f);
		sq.Join (t);

		t = gw2.DOColor (new Color (1f, 1f, 1f, 0.9f), 0.14f);
		sq.Append (t);
		t = gw3.DOColor (new Color (1f, 1f, 1f, 0.5f), 0.14f);
		sq.Join (t);
		// Each shake target is computed from Image3's local x at build time rather than from where
		// the previous step left it, so the blinks swing between start+5 and start-5 and the 0.07
		// s step returns exactly to the start.
		t = gw3.rectTransform.DOLocalMoveX (gw3.rectTransform.localPosition.x + 5f, 0.14f);
		sq.Join (t);

		t = gw2.DOColor (new Color (1f, 1f, 1f, 0.1f), 0.14f);
		sq.Append (t);
		t = gw3.DOColor (new Color (1f, 1f, 1f, 0.9f), 0.14f);
		sq.Join (t);
		t = gw3.rectTransform.DOLocalMoveX (gw3.rectTransform.localPosition.x - 5f, 0.14f);
		sq.Join (t);

		t = gw2.DOColor (new Color (1f, 1f, 1f, 0.9f), 0.14f);
		sq.Append (t);
		t = gw3.DOColor (new Color (1f, 1f, 1f, 0.5f), 0.14f);
		sq.Join (t);
		t = gw3.rectTransform.DOLocalMoveX (gw3.rectTransform.localPosition.x + 5f, 0.14f);
		sq.Join (t);

		t = gw2.DOColor (new Color (1f, 1f, 1f, 0.1f), 0.14f);
		sq.Append (t);
		t = gw3.DOColor (new Color (1f, 1f, 1f, 0.9f), 0.14f);
		sq.Join (t);
		t = gw3.rectTransform.DOLocalMoveX (gw3.rectTransform.localPosition.x, 0.07f);
		sq.Join (t);
		
		t = gw3.rectTransform.DOMove (gw.transform.position, 0.2f);
		sq.Append (t);
		t = gw3.rectTransform.DOSizeDelta (new Vector2 (vNew.x * 1, vNew.y * 1), 0.2f);
		sq.Join (t);



		yield return new WaitForSeconds (0.5f);
		
		// The marker starts at 3x scale and shrinks to normal, begins rising 4 units at 0.5 s, and
		// is destroyed after 2 s whatever the state of its tween.
		Transform jhAttUp = Instantiate(Resources.Load<Transform>("share/jhAttUp"));
		jhAttUp.SetParent(skillsView, false);
		jhAttUp.position = new Vector3(gw.transform.position.x,gw.transform.position.y+1.5f,gw.transform.position.z);
		jhAttUp.DOScale(3, 0.3f).From();
		jhAttUp.DOMoveY(gw.transform.position.y + 4, 2).SetDelay(0.5f);
		Destroy(jhAttUp.gameObject,2);

		yield return new WaitForSeconds (0.5f);

		Image shadowImage = gw.transform.FindChild ("Shadow").GetComponent<Image> ();
		gw.enabled = true;
		if (gwId > 0)
		{
			// Records the evolved model so fuhuoAtTime and goFuHuo restore this sprite, not the
			// original, when the monster is revived.
			lostModles [gw] = gwId.ToString ();
			gw.overrideSprite = tempSprite;
			shadowImage.overrideSprite = tempSprite;
		}
		gw.rectTransform.sizeDelta = vNew;
		gw.color = new Color (1f, 1f, 1f, 1f);
		// The shadow is resized to 70% of the new model's width and a fixed 23 units high.
		shadowImage.rectTransform.sizeDelta = new Vector2(vNew.x * 0.7f,23f);

		Destroy(Image2);
		Destroy(Image3, 0.3f);
		Destroy(Go);

        

        yield return new WaitForSeconds (0.8f);
		// Each evolution skill pays its mana and shows its name 0.8 s apart. The side is inverted
		// because showJiangLin takes isLeft rather than isPlayer2.
		if (gwId > 0) {
			JsonData jhSkills = JHJsonUtils.optionJson (gjData, "jhSkills");
			if (jhSkills != null) {
				for (int i = 0; i < jhSkills ["sk"].Count; i++) {
					showJiangLin (gwP, jhSkills ["sk"] [i], !isPlayer2);
					yield return new WaitForSeconds (0.8f);
				}
			}
		}
		// The coroutine either hands over to the summon animation, which later raises animOver
		// itself, or continues the turn through PC.goPking with the same record.
		if (isZhaoHuan) {
			StartCoroutine(zhaohuanSkilss(gwP,isPlayer2,gjData));
		}
		else {
			PC.goPking (bgjData, isPlayer2, gjData, gwP);
		}
    }
	
	/// <summary>
	/// Spawns the beiDong effect at the monster's position under skillsView. The key must exist in
	/// tempEffectRes.
	/// </summary>
	void BeiDongEffect(RectTransform RT)
	{
		PkEffect temp = tempEffectRes ["beiDong"];
		PkEffect effectGo = Instantiate (temp);
		effectGo.transform.SetParent (skillsView, false);
		effectGo.transform.position = RT.position;
	}
	/// <summary>
	/// 召唤弑将(替换着释放)
	/// </summary>
	/// <param name="gwP">使用怪物战阵</param>
	/// <param name="isPlayer2">从左出还是右出</param>
	/// <param name="gjData">数据模型</param>
	/// <returns></returns>
	public IEnumerator zhaohuanSkilss(int gwP, bool isPlayer2, JsonData gjData)
	{
		// neMonInfo.pkPostion is the 1-based slot, on the caster's own side, where the summon
		// appears; it shadows the pkPostion field within this method. The caster hops up 1.2
		// units, dips to 1.1, rises to 1.2 again and drops back to its local start, with every
		// target measured from the position at build time. The caster's mana is set to the
		// record's absolute mofa value before the new monster is added, and animOver fires 1 s
		// after that.
		Image gjGw=null;
		Image tagM=null;
		JsonData neMonInfo = gjData ["neMonInfo"];
		int pkPostion=int.Parse(neMonInfo["pkPostion"].ToString());
		Slider gjLan;
		if (!isPlayer2)
		{
			gjGw = lefts[gwP-1];
			tagM = lefts [pkPostion - 1];
			gjLan = leftMoTiaos[gwP-1];
		}
		else
		{
			gjGw=rights[gwP-1];
			tagM = rights[pkPostion -1];
			gjLan=rightMoTiaos[gwP-1];
		}
		PkEffect pgm = tempEffectRes["guiJi"];
		PkEffect gm = Instantiate(pgm);
		gm.transform.SetParent(gjGw.transform, false);
		gm.transform.position = gjGw.transform.position;
		gm.transform.FindChild("core").localScale = new Vector3((isPlayer2?-1:1),1,1);
		Sequence sq = DOTween.Sequence();
		Tweener t = gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.2f, 0.3f).SetEase(Ease.OutSine);
		sq.Append(t);
		t = gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.1f, 0.2f).SetEase(Ease.OutSine);
		sq.Append (t);
		t = gjGw.transform.DOMoveY(gjGw.transform.position.y + 1.2f, 0.2f).SetEase(Ease.OutSine);
		sq.Append (t);
		t = gjGw.transform.DOLocalMoveY (gjGw.transform.localPosition.y,0.2f).SetEase(Ease.OutSine);
		sq.Append (t);
		showSkilName (gjData ["skName"].ToString (), gjData ["skId"].ToString (), gjGw.rectTransform.position);
		showDianEffects (tagM.rectTransform, gjData ["effectField"].ToString (), isPlayer2);
		yield return new WaitForSeconds (0.8f);
		gjLan.value = int.Parse (gjData ["mofa"].ToString ());
		PC.addMonsToSence (neMonInfo);
		yield return new WaitForSeconds (1.0f);
		animOver ();
	}
	/// <summary>
	/// 进化怪物复活时，触发被动技能
	/// </summary>
	/// <param name="img"></param>
	/// <param name="skName"></param>
	/// <param name="skId"></param>
	/// <param name="xue"></param>
	/// <param name="bgjXue"></param>
	/// <param name="bgjLan"></param>
	/// <param name="mofa"></param>
	/// <param name="effectName"></param>
	/// <param name="isPlayer2"></param>
	/// <returns></returns>
	IEnumerator fuhuoAtTime(float time,Image img,string skName,string skId,string xue,Slider bgjXue,Slider bgjLan,string mofa,string effectName,bool isPlayer2,int pos)
	{
		// Rebirth: after the given delay, the bars and shadow reappear, the effect and skill name
		// play, mana and health are set to the supplied values, and the sprite returns to the
		// model stored in lostModles. That dictionary must hold an entry for this image, otherwise
		// the lookup throws. The heal number is shown with isDong false, so the monster does not
		// recoil.
		yield return new WaitForSeconds (time);
		img.transform.FindChild ("shengming").gameObject.SetActive (true);
		img.transform.FindChild ("mofa").gameObject.SetActive (true);
		img.transform.FindChild ("Shadow").gameObject.SetActive (true);

        showDianEffects(img.rectTransform, effectName, isPlayer2);
		showSkilName (skName, skId, img.rectTransform.position);
		bgjLan.value = int.Parse (mofa);
		Sprite tempSprite = JhUtils.getMonseterModel (lostModles [img]);
		showShanghai (isPlayer2, xue, img.rectTransform, bgjXue, int.Parse (xue), false, false);
        img.overrideSprite = tempSprite;
		img.gameObject.SetActive (true);
	}
	
	/// <summary>
	/// 单体攻击时目标动画显示
	/// </summary>
	/// <param name="atType"></param>
	/// <param name="img"></param>
	/// <param name="gjXue"></param>
	/// <param name="gjLan"></param>
	/// <param name="isRight"></param>
	/// <returns></returns>
	Sequence showSkAnim(int atType,ref RectTransform img,Slider gjXue,Slider gjLan,bool isRight)
	{
		// atType 2 gives a guiJi trail and a 0.4 s rise of 150 units with a 1.3x scale, then a 0.1
		// s return to 1x. Any other type grows to 2x, half transparent, tilts 10 degrees (the sign
		// is flipped for the right side), follows a CatmullRom curve through three points offset
		// from the start position, then settles back to full opacity, 1x scale and no tilt. The
		// path offsets are not mirrored because the image sits under animView, which is already
		// flipped for right-side attackers.
		Sequence seq = DOTween.Sequence();
		Tweener t;
		Image sprite = img.GetComponent<Image> ();
		int right = 1;
		if (isRight) {
			right = -1;
		}
		if (atType == 2)
		{
			PkEffect temp = tempEffectRes["guiJi"];
			PkEffect effectGo = Instantiate(temp);
			effectGo.transform.SetParent(img, false);
			effectGo.transform.position = img.position;
			effectGo.transform.FindChild("core").localScale = new Vector3((isRight ? -1 : 1), 1, 1);

			t = img.DOLocalMoveY (img.localPosition.y + 150, 0.4f).SetEase (Ease.OutSine);
			seq.Append (t);
			t = img.DOScale (new Vector3 (1.3f, 1.3f, 1f), 0.4f);
			seq.Join (t);
			t = img.DOScale (new Vector3 (1, 1, 1), 0.1f);
			seq.Append(t);

			return seq;
		}
		
		t = img.DOScale (new Vector3 (2, 2, 1), 0.2f).SetEase (Ease.OutSine);
		seq.Append (t);
		t = sprite.DOColor (new Color (1, 1, 1, 0.5f), 0.2f); 
		seq.Join (t);
		t = img.DORotate (new Vector3 (0f, 0f, 10 * right), 0.2f);
		seq.Join (t);
		Vector3 startPotion = img.localPosition;
		t = img.DOLocalPath (new Vector3[] { 
			new Vector3(startPotion.x + 300f,startPotion.y - 180f,0),
			new Vector3(startPotion.x + 350f,startPotion.y,0),
			new Vector3(startPotion.x + 270f,startPotion.y + 250f,0),
		}, 0.23f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase (Ease.Flash);
		seq.Append (t);
		t = img.DOScale (new Vector3 (1.6f, 1.6f, 1f), 0.1f).SetEase (Ease.Flash);
		seq.Join (t);
		t = sprite.DOColor (new Color (1, 1, 1, 0.7f), 0.1f);
		seq.Join (t);
		t = img.DORotate (new Vector3 (0f, 0f, 0f), 0.1f);
		seq.Join (t);
		t = img.DOScale (new Vector3 (1, 1, 1), 0.1f).SetDelay (0.08f).SetEase (Ease.Flash);
		seq.Join (t);
		t = sprite.DOColor (new Color (1, 1, 1, 1), 0.1f).SetDelay (0.08f);
		seq.Join (t);
        
        return seq;
	}
	/// <summary>
	/// 战阵状态赋能
	/// </summary>
	private void getSanghaiPoint(int bgjPlayer,bool isShanghai,int beigongji,ref Image tagImg,ref Slider bgjXue,ref Sequence sq,ref Slider bgjMofa)
	{
		// Resolves a 1-based victim slot into its image, health slider, mana slider and idle
		// sequence. bgjPlayer 2 means the right grid and any other value means the left, and the
		// results are written through the ref arguments.
		if (bgjPlayer == 2)
		{
			tagImg = rights [beigongji - 1];
			bgjXue = rightXueTiaos [beigongji - 1];
			bgjMofa = rightMoTiaos [beigongji - 1];
			sq = rightAdleList [beigongji - 1];
		}
		else
		{
			tagImg = lefts [beigongji - 1];
			bgjXue = leftXueTiaos [beigongji - 1];
			bgjMofa = leftMoTiaos [beigongji - 1];
			sq = leftAdleList [beigongji - 1];
		}
	}
	/// <summary>
	/// 战阵buff赋值
	/// </summary>
	private void addBuff(string skId,RectTransform tagetImage,string buffName,string buffEff,int bfCount,int pkPostion,float wait = 0.5f)
	{
       
		// When a buff with this name already exists on the target, it is refreshed in place
		// (count, position, init) and no second object is created. Otherwise the buff prefab is
		// cloned inactive under the target's "buffs" child, a BuffData is attached along with an
		// icon under "shengming/buffImgs", and both appear after the wait delay, which callers set
		// to 0.5 s plus the damage delay.
		Dictionary<string,BuffData> bfMap = tagetImage.GetComponent<BuffModel>().buffs;

		if (bfMap.ContainsKey (buffName))
		{
			bfMap [buffName].buffName = buffName;
			bfMap [buffName].bfCcount = bfCount;
			bfMap [buffName].pkPostion = pkPostion;
			bfMap[buffName].init();
		}
		else
		{
            // The dictionary indexer throws when buffEff is not a key, so the null check below
            // only covers a key whose stored value is null.
            GameObject temp = tempBuffRes [buffEff];

            if (temp != null)
            {
                GameObject buffGo = Instantiate(temp);
                buffGo.SetActive(false);
                buffGo.transform.SetParent(tagetImage.FindChild("buffs").transform, false);
                BuffData bfData = buffGo.AddComponent<BuffData>();
                bfData.buffName = buffName;
                bfData.bfCcount = bfCount;
                bfData.pkPostion = pkPostion;

                GameObject buffImg = bfData.initSkImg(skId, tagetImage.FindChild("shengming/buffImgs").transform);
                bfData.init();
                bfMap.Add(buffName, bfData);
                StartCoroutine(showGmforTime(buffGo, buffImg, wait));
            }
           
		}
	}
	IEnumerator showGmforTime(GameObject gm,GameObject buffImg,float wait)
	{
		yield return new WaitForSeconds (wait);
		// Unity's overloaded null test is also true for a destroyed object, so a buff deleted
		// during the wait is not switched back on.
		if (gm != null) {
			gm.SetActive (true);
			buffImg.SetActive (true);
		}
	}
	/// <summary>
	/// 战阵触发被动
	/// </summary>
	/// <param name="bgjArrSks"></param>
	/// <param name="gjlan"></param>
	/// <param name="img"></param>
	private void triggerBeiDong(Slider gjlan,JsonData bgjArrSks,RectTransform img,RectTransform tagImg,Slider bgjLan,Slider bgjjXue,Slider gjxue,ref bool gjIsDeath,ref bool isShowShangHai,int iszhaohuan,int bgjxueValue,bool isPlayer2,int pos,bool isNear,float offset)
	{
		// For each passive the victim triggers: its mana is set to the absolute mofa value, its
		// effect is played, and its name is shown at 0.8 s times the index. "fanji" shows counter
		// damage on the attacker at i+0.3 s and kills it at i+0.5 s when the new attacker health
		// is 0 or less. "shanbi" clears isShowShangHai, and "zhiliao" shows a heal on the victim.
		// With two passives, the names appear at 0 s and 0.8 s and the counter numbers at 0.3 s
		// and 1.3 s.
		if (bgjArrSks != null && bgjArrSks.Count > 0)
		{
			for (int i = 0; i < bgjArrSks.Count; i++)
			{
				int mofa = int.Parse (bgjArrSks [i]["mofa"].ToString ());
				int huiXueVal = int.Parse(bgjArrSks[i]["skillsVal"].ToString());
				string effectName = JHJsonUtils.optionString (bgjArrSks [i], "effectField");
				if(effectName != null)
				{
					showDianEffects (tagImg, effectName, isPlayer2);
				}
				bgjLan.value = mofa;
				StartCoroutine (showSkNameTool (0.8f * i, tagImg.position, bgjArrSks [i] ["skName"].ToString (), bgjArrSks [i] ["skId"].ToString ()));
				if (bgjArrSks[i]["action"].ToString() == "fanji")
				{
					string shval = bgjArrSks[i]["skillsVal"].ToString();
					int gjShengMing = int.Parse (bgjArrSks [i] ["gjShengMing"].ToString ());
					string shType=bgjArrSks[i]["shType"].ToString();
					bool iscrit=false;
					if(bgjArrSks[i]["skBaoJi"].ToString()=="1")
					{
						iscrit=true;
					}
					bool isMelee =false;
					if (isNear) {
						isMelee = true;
					} else {
						isMelee = false;
					}
					// gjShengMing is the attacker's health after the counter, not the damage, and
					// it becomes the slider value. A shType of "2" selects the magic digit set.
					showShanghai (isPlayer2, shval, img, gjxue, gjShengMing, iscrit, true, i+0.3f,false,isMelee,offset,(shType=="2"?true:false));
					if (gjShengMing <= 0)
					{
						Image temImg = img.GetComponent<Image> ();
						// The attacker dies on the opposite side from the victim flag, so
						// isPlayer2 is inverted into setDeath's isLeft.
						setDeath(gjxue, gjlan, temImg, iszhaohuan, (i * 1) + 0.5f,pos,(isPlayer2?false:true));
						gjIsDeath = true;
					}
				}
				if (bgjArrSks [i] ["action"].ToString () == "shanbi")
				{
					isShowShangHai = false;
				}
				if (bgjArrSks [i] ["action"].ToString () == "zhiliao") {
					showShanghai (isPlayer2, huiXueVal + "", tagImg, bgjjXue, bgjxueValue, false, false, 0.5f);
				}
			}
		}
	}
	/// <summary>
	/// 回到原位
	/// </summary>
	public Tweener gobackPostion(RectTransform img, Vector3 parent, float runTime = 0.2f)
	{
		// Moves in world space with InOutSine and returns the tweener so callers can add a delay
		// and a completion callback.
		return img.DOMove (parent, runTime).SetEase (Ease.InOutSine);
	}
	/// <summary>
	/// 显示伤害数字
	/// </summary>
	public void showShanghai(bool isPlayer2, string shNum, RectTransform img, Slider xueSlider, int sliderValue, bool isbaoji = false, bool isShanghai = true, float wait = 0, bool isDong = true, bool isNear = false, float offset = 0, bool ismf = false)
	{
		// Starts IEshowShanghai and returns at once. The number and the slider update arrive after
		// the wait delay.
		StartCoroutine (IEshowShanghai (isPlayer2, shNum, img, xueSlider, sliderValue, isbaoji, isShanghai, wait, isDong, isNear, offset, ismf));
	}
	IEnumerator IEshowShanghai(bool isPlayer2, string value, RectTransform img, Slider xueSlider, int xueValue, bool isbaoji = false, bool isShanghai = true, float wait = 0f, bool isDong = true, bool isNear = false, float Attackoffset = 0, bool ismf = false)
	{
		// Both the number anchor, 2.5 units above the target, and the recovery position are taken
		// before any recoil tween moves the target.
		Vector3 shanghPoint = new Vector3 (img.position.x, img.position.y + 2.5f, img.position.z);
		Vector3 yuanshi = img.position;
		Sequence sq = DOTween.Sequence ();
		Image sprite = img.GetComponent<Image> ();
		Tweener t;
		// Recoil is played only when both isDong and isShanghai are true. The target is pushed
		// away from the attacking side (+1 world unit when isPlayer2 is false, -1 otherwise),
		// tinted red, squashed to 0.85 width and tilted over 0.24 s.
		if (isDong) {
			float offset = -1f;
			if (!isPlayer2) {
				offset = 1f;
			}
			if (isShanghai) {
				t = img.DOLocalRotate (new Vector3 (0f, 0f, -15f), 0.11f);
				sq.Append (t);
				t = img.DOScaleX (0.85f, 0.11f);
				sq.Join (t);
				t = sprite.DOColor (new Color (1f, 0f, 0f, 1f), 0.11f);
				sq.Join (t);
				t = img.DOMoveX (img.position.x + offset * 0.7f, 0.11f);
				sq.Join (t);
				t = img.DOMoveY (img.position.y - 0.5f, 0.11f);
				sq.Join (t);
				t = img.DOMoveX (img.position.x + offset, 0.13f).SetEase (Ease.OutSine);
				sq.Append (t);
				t = img.DOLocalRotate (new Vector3 (0f, 0f, 20f), 0.13f).SetEase (Ease.OutSine);
				sq.Join (t);
				t = img.DOMoveY (img.position.y, 0.13f);
				sq.Join (t);
			}
		}
		yield return new WaitForSeconds (wait);
		// After the wait plus the 0.24 s of recoil, the tint, tilt and width are reset and the
		// target moves back to the position captured on entry.
		if (isDong && isShanghai) {
			yield return new WaitForSeconds (0.24f);
			t = img.DOMoveX (img.position.x + 0.5f, 0.1f);
			sq.Append (t);
			t = img.DOLocalRotate (new Vector3 (0f, 0f, 0f), 0.1f);
			sq.Join (t);
			t = sprite.DOColor (new Color (1f, 1f, 1f, 1f), 0.1f);
			sq.Join (t);
			t = img.DOScaleX (1f, 0.1f);
			sq.Join (t);
			t = img.DOMove (yuanshi, 0.12f).SetDelay (0.05f).SetEase (Ease.OutSine);
			sq.Append (t);
		}
		Shanghai txt = Instantiate (shanghaiTxt).GetComponent<Shanghai> ();
		// ismf switches the number and crit sprites to the magic set held by SN. The heal crit
		// sprite and the plain digit sets are shared by both.
		if (ismf) {
			txt.bjNumbers = SN.mfbjNumbers;
			txt.shNumbers = SN.mfshNumbers;
			txt.baojiGm = SN.mfBaoJiGm;
		} else {
			txt.bjNumbers = SN.bjNumbers;
			txt.shNumbers = SN.shNumbers;
			txt.baojiGm = SN.baojiGm;
		}
		txt.baojiGmJiaXue = SN.baojiGmJiaXue;
		txt.numImg = SN.numImg;
		txt.numbers = SN.numbers;
		txt.transform.SetParent (skillsView, false);
		// Melee numbers are moved sideways by 2.2 units plus the weapon offset from nomalActtick,
		// to the right when isPlayer2 is true and to the left otherwise. With the claw offset of
		// -1.5, the number sits 0.7 units from the target's x.
		if (isNear) {
			if (isPlayer2) {
				txt.transform.position = new Vector3 (shanghPoint.x + 2.2f + Attackoffset, shanghPoint.y, shanghPoint.z);
			} else {
				txt.transform.position = new Vector3 (shanghPoint.x - (2.2f + Attackoffset), shanghPoint.y, shanghPoint.z);
			}
		} else {
			txt.transform.position = shanghPoint;
		}
		// value must parse as an integer or int.Parse throws. The health slider is set to the
		// supplied absolute value at the moment the number appears.
		txt.setText (int.Parse (value), isbaoji, isShanghai);
		xueSlider.value = xueValue;
	}
	/// <summary>
	/// 闪现时的残影
	/// </summary>
	IEnumerator ShowMoveShadow(Image img, float waitTime = 0)
	{
		// Leaves ten half-transparent copies of the moving image, one every 0.025 s over 0.25 s.
		// Each lives 0.13 s, so at most six are on screen at once.
		yield return new WaitForSeconds (waitTime);
		int temp = 10;
		while (temp > 0) {
			Image shadowImg = Instantiate (skillMoveImage);
			shadowImg.transform.SetParent (animView, false);
			shadowImg.rectTransform.sizeDelta = img.rectTransform.sizeDelta;
			shadowImg.color = new Color (1f, 1f, 1f, 0.5f);
			shadowImg.transform.rotation = img.transform.rotation;
			shadowImg.transform.localScale = img.transform.localScale;
			shadowImg.overrideSprite = img.overrideSprite;
			shadowImg.transform.position = img.transform.position;
			shadowImg.DOColor (new Color (1f, 1f, 1f, 0.5f), 0.05f);
			StartCoroutine (MoveShadowBack (shadowImg));
			yield return new WaitForSeconds (0.025f);
			temp--;
		}
	}
	IEnumerator MoveShadowBack(Image shadowImage)
	{
		yield return new WaitForSeconds (0.13f);
		Destroy (shadowImage.gameObject);
	}
	/// <summary>
	/// 种族默认攻击动画
	/// </summary>
	/// <param name="img"></param>
	/// <param name="tagImg"></param>
	/// <param name="isRight"></param>
	/// <param name="shangHaiType"></param>
	/// <param name="wuQi"></param>
	/// <returns></returns>
	/// 
	public DG.Tweening.Sequence nomalActtick(RectTransform img, RectTransform tagImg, bool isRight,int shangHaiType,string wuQi,ref float offset)
	{
		// The qiTiao effect is spawned at the attacker and turned 180 degrees for a right-side
		// attacker. ro is -1 for a left attacker and +1 for a right one, and the weapon routines
		// use it only for world-space effect positions. Local moves need no sign because the
		// attacker sits under the mirrored animView.
		PkEffect temp = tempEffectRes["qiTiao"];
		PkEffect effectGo = Instantiate(temp);
		effectGo.transform.SetParent(skillsView, false);
		effectGo.transform.position = img.position;
		Image sprite = img.GetComponent<Image>();
		int ro = -1;
		if (isRight)
		{
			effectGo.transform.Rotate(new Vector3(0, 180, 0));
			ro = 1;
		}
		// Only a plain attack (shangHaiType 0) with a listed melee weapon uses a weapon routine.
		// Each routine sets offset, which animAk later passes to showShanghai to shift the melee
		// damage number. Skills, "zhuang" and unknown weapons fall through to the charge animation
		// below, with offset 1.2.
		if (shangHaiType == 0 && wuQi != "zhuang") {
			switch (wuQi) {
			case "zhua":
				offset = -1.5f;
				return NomallZhuaAttack(img,tagImg, ro);
			case "kandao":
				offset = -0.7f;
				return NomallDaoAttack(img,tagImg, ro);
			case "quantou":
				offset = -1.5f;
				return NomallQuanAttack (img,tagImg, ro);
			case "qiang":
				offset = -1.5f;
				return NomallQiangAttack (img,tagImg, ro);
			case "futou":
				offset = -0.7f;
				return NomallFuAttack (img,tagImg, ro);
			case "bangzi":
				offset = -0.9f;
				return NomallBangAttack (img,tagImg, ro);
			case "bishou":
				offset = 0.4f;
				return NomallRenAttack (img,sprite,tagImg, ro);
			default:
				break;
			}
		}
        DG.Tweening.Sequence seq = DOTween.Sequence();
        offset = 1.2f;

        Tweener t;

        // Charge animation: the XuLiEffect sits at half the attacker's height and its second child
        // turns 15 degrees. The attacker grows to 1.3x, then after a 0.3 s pause drops back,
        // shrinks to 1.1x and lunges 260 local units forward.
        PkEffect temp1 = tempEffectRes["XuLiEffect"];
        PkEffect mofaEffect = Instantiate(temp1);
        mofaEffect.transform.SetParent(img, false);
        mofaEffect.transform.localPosition = new Vector3(0, img.sizeDelta.y/2, 0);
        mofaEffect.transform.GetChild(1).DORotate(new Vector3(0f, 0f, 15), 0.35f).SetEase(Ease.Flash);
        
        
        t = img.DOLocalMoveY(img.localPosition.y+50, 0.08f);
        t = img.DOScale(new Vector3(1.3f, 1.3f, 1), 0.08f);
        seq.Join(t);
        seq.Append(t);
        t = img.DOLocalMoveY(img.localPosition.y,0.07f).SetDelay(0.3f).SetEase(Ease.InSine);
        seq.Append(t);
        t = img.DOScale(new Vector3(1.1f, 1.1f,1), 0.05f);
        seq.Join(t);
        t = img.DOLocalMoveX(img.localPosition.x+260, 0.1f).SetEase(Ease.InSine);
        seq.Join(t);
        return seq;
	}
	/// <summary>
	/// 匕首攻击
	/// </summary>
	/// <param name="img"></param>
	/// <param name="tagImg"></param>
	/// <param name="ro"></param>
	/// <returns></returns>
	
	private DG.Tweening.Sequence NomallRenAttack(RectTransform img,Image sprite,RectTransform tagImg,int ro)
	{
		// Dagger: over 0.11 s the attacker steps 40 forward, rises 25, grows to 1.5x and fades to
		// 60% opacity. It then dashes to +210 and dips 10 in 0.08 s. All targets are measured from
		// the start position at build time. A 0.01 s scale tween delayed 0.07 s spawns the slash
		// effect beside the target, facing by ro, and the effect is destroyed after 0.4 s.
		DG.Tweening.Sequence seq = DOTween.Sequence();
		
		Tweener t = img.DOLocalMoveX (img.localPosition.x + 40f, 0.11f);
		seq.Append (t);
		t = img.DOLocalMoveY (img.localPosition.y + 10f + 15f, 0.11f);
		seq.Join (t);
		t = img.DOScale (new Vector3 (1.5f, 1.5f, 1), 0.11f);
		seq.Join (t);
		t = sprite.DOColor (new Color (1, 1, 1, 0.6f), 0.11f); 
		seq.Join (t);
		
		
		t = img.DOLocalMoveX (img.localPosition.x + 90f + 120f, 0.08f);
		seq.Append (t);
		t = img.DOLocalMoveY (img.localPosition.y - 10, 0.08f);
		seq.Join (t);
		
		t = img.DOScale (new Vector3 (1.1f, 1.1f, 1.1f), 0.01f).SetDelay (0.07f).OnComplete (
			delegate() {
				RectTransform RenBi=Instantiate(RenEffect);
				RenBi.SetParent(skillsView,false);
				RenBi.position=new Vector3(tagImg.position.x-ro*0.2f,tagImg.position.y+0.7f,tagImg.position.z);
				RenBi.eulerAngles =new Vector3(0,(ro==-1?0:180),0);
				StartCoroutine(RenBi.GetComponent<PkEffect>().showAudio());
				Destroy(RenBi.gameObject,0.4f);
			}
		);
		seq.Join (t);
		return seq;
	}
	/// <summary>
	/// 部落棒棒锤
	/// </summary>
	private DG.Tweening.Sequence NomallBangAttack(RectTransform img,RectTransform tagImg,int ro)
	{
		// Club: the club is attached at half the attacker's width and 60 up, fades in and swings
		// 250 degrees (ro gives the direction) while the attacker rises 40 forward and 70 up. A
		// quick further 205-degree swing then spawns bangEffect 0.6 units off the target, and the
		// club is destroyed 0.2 s later as the attacker drops to +100 and -10.
		RectTransform bangGo=Instantiate(Bang);
		bangGo.SetParent(img,false);
		
		float imgWidth = img.sizeDelta.x / 2;
		bangGo.anchoredPosition=new Vector3(imgWidth,60,0);
		StartCoroutine(bangGo.GetComponent<PkEffect>().showAudio());
		Image bangSprite=bangGo.GetComponent<Image>();
		bangSprite.color=new Color(1,1,1,0);
		
		Sequence seq = DOTween.Sequence();
		Tweener t;
		
		t=bangGo.DORotate(new Vector3(0,0,ro*250),0.2f,RotateMode.WorldAxisAdd).SetEase(Ease.Flash);
		seq.Append(t);
		
		t=bangSprite.DOColor(new Color(1,1,1,1),0.15f);
		seq.Join(t);
		
		t=img.DOLocalMoveX(img.localPosition.x+40,0.2f).SetEase(Ease.OutSine);
		seq.Join(t);
		t=img.DOLocalMoveY(img.localPosition.y+70,0.2f).SetEase(Ease.OutSine);
		seq.Join(t);
		t=bangGo.DOScale(new Vector3(1.1f,1.1f,1.1f),0.2f);
		seq.Join(t);
		
		t=bangGo.DORotate(new Vector3(0,0,ro*205),0.05f,RotateMode.WorldAxisAdd).SetEase(Ease.InSine).OnComplete(
			delegate() {
				Destroy(bangGo.gameObject,0.2f);
				bangSprite.DOColor(new Color(1,1,1,0),0.1f).SetDelay(0.1f);
				RectTransform effect=Instantiate(bangEffect);
				effect.SetParent(skillsView,false);
				effect.position = new Vector3(tagImg.position.x-ro*0.6f,tagImg.position.y+0.7f,tagImg.position.z);
				effect.eulerAngles =new Vector3
					(
						effect.localEulerAngles.x, 
						effect.localEulerAngles.x + (ro == -1 ? 0 : 180),
						effect.localEulerAngles.z
					);
				StartCoroutine(effect.GetComponent<PkEffect>().showAudio());
				Destroy(effect.gameObject,0.55f);
			}
		);
		seq.Append(t);
		t=bangGo.DOScale(new Vector3(1.5f,1.5f,1.5f),0.05f);
		seq.Join(t);
		
		t=img.DOLocalMoveX(img.localPosition.x+100,0.06f).SetEase(Ease.InSine);
		seq.Join(t);
		t=img.DOLocalMoveY(img.localPosition.y-10,0.06f).SetEase(Ease.InSine);
		seq.Join(t);
		return seq;
	}
	/// <summary>
	/// 部落斧头
	/// </summary>
	private DG.Tweening.Sequence NomallFuAttack(RectTransform img,RectTransform tagImg,int ro)
	{
		// Axe: a 30-degree wind-up already spawns the axe hit effect 0.4 units off the target,
		// then the 0.07 s 175-degree chop fades the axe and destroys it 0.2 s later. Meanwhile the
		// attacker rises to +40 and +70, then moves to +120 at its starting height.
		RectTransform fuTouGo=Instantiate(fuTou);
		fuTouGo.SetParent(img,false);
		
		float imgWidth = img.sizeDelta.x / 2;
		fuTouGo.anchoredPosition=new Vector3(imgWidth,60,0);
		
		StartCoroutine(fuTouGo.GetComponent<PkEffect>().showAudio());
		Image fuTouSprite=fuTouGo.GetComponent<Image>();
		fuTouSprite.color=new Color(1,1,1,0);
		
		Sequence seq= DOTween.Sequence();
		Tweener t;
		
		t=fuTouGo.DORotate(new Vector3(0,0,-ro*30),0.15f,RotateMode.WorldAxisAdd).SetEase(Ease.OutSine).OnComplete(
			delegate() {
				RectTransform fuTouBi=Instantiate(fuTouEffect);
				fuTouBi.SetParent(skillsView,false);
				fuTouBi.position = new Vector3(tagImg.position.x-ro*0.4f,tagImg.position.y-0.15f,tagImg.position.z);
				StartCoroutine(fuTouBi.GetComponent<PkEffect>().showAudio());
				Destroy(fuTouBi.gameObject,0.65f);
			}
		);
		seq.Append(t);
		
		t=fuTouSprite.DOColor(new Color(1,1,1,0.7f),0.1f);
		seq.Join(t);
		
		t=img.DOLocalMoveX(img.localPosition.x + 40,0.2f).SetEase(Ease.OutSine);
		seq.Join(t);
		t=img.DOLocalMoveY(img.localPosition.y + 70,0.2f).SetEase(Ease.OutSine);
		seq.Join(t);
		t=fuTouGo.DOScale(new Vector3(1.4f,1.4f,14f),0.2f);
		seq.Join(t);
		
		t=fuTouGo.DORotate(new Vector3(0,0,ro*175),0.07f ,RotateMode.WorldAxisAdd).SetEase(Ease.InSine).OnComplete(
			delegate() {
				Destroy(fuTouGo.gameObject,0.2f);
				fuTouSprite.DOColor(new Color(1,1,1,0),0.1f).SetDelay(0.1f);
				
			}
		);
		seq.Append(t);
		
		t=fuTouSprite.DOColor(new Color(1,1,1,1),0.03f);
		seq.Join(t);
		t=img.DOLocalMoveX(img.localPosition.x + 120,0.06f).SetEase(Ease.InSine);
		seq.Join(t);
		t=img.DOLocalMoveY(img.localPosition.y,0.06f).SetEase(Ease.InSine);
		seq.Join(t);
		return seq;
	}
	/// <summary>
	/// 能族长枪
	/// </summary>
	private DG.Tweening.Sequence NomallQiangAttack(RectTransform img,RectTransform tagImg,int ro)
	{
		// Spear: the spear is attached at half the width and a third of the height. The attacker
		// steps back 40 while the spear spins a full turn and pulls 180 local units back. The hit
		// effect appears at the target's x with the spear's height, turned by ro. A 0.1 s 30-unit
		// lunge follows, and the spear is destroyed 0.2 s after it.
		RectTransform qiangGo=Instantiate(qiang);
		qiangGo.SetParent(img,false);
		float imgWidth = img.sizeDelta.x / 2;
		float imgHeight = img.sizeDelta.y / 3;
		qiangGo.anchoredPosition=new Vector3(imgWidth,imgHeight,0);
		Image qiangSprite=qiangGo.GetComponent<Image>();
		qiangSprite.color=new Color(1,1,1,0);
		StartCoroutine(qiangGo.GetComponent<PkEffect>().showAudio());
		
		Sequence seq=DOTween.Sequence();
		Tweener t;
		
		
		t=img.DOLocalMoveX(img.localPosition.x-40,0.25f);
		seq.Append(t);
		t=qiangGo.DORotate(new Vector3(0,0,ro*360),0.25f,RotateMode.LocalAxisAdd).SetEase(Ease.Flash);
		seq.Join(t);
		t=qiangSprite.DOColor(new Color(1,1,1,1),0.1f);
		seq.Join(t);
		
		t=qiangGo.DOLocalMoveX(qiangGo.localPosition.x-180,0.25f).OnComplete(
			delegate()
			{
				RectTransform qiangBi=Instantiate(qiangEffect);
				qiangBi.SetParent(skillsView,false);
				qiangBi.position = new Vector3(tagImg.position.x-ro*0.2f,qiangGo.position.y,tagImg.position.z);
				qiangBi.eulerAngles=new Vector3(0,(-ro*90),0);
				StartCoroutine(qiangBi.GetComponent<PkEffect>().showAudio());
				Destroy(qiangBi.gameObject,0.35f);
			}
		);
		seq.Join(t);
		t=img.DOLocalMoveX(img.localPosition.x + 30,0.1f);
		seq.Append(t);
		t=qiangGo.DOScale(new Vector3(1.2f,1.2f,1.2f),0.1f);
		seq.Join(t);
		
		t=qiangGo.DOLocalMoveX(qiangGo.localPosition.x-10,0.1f).OnComplete(
			delegate()
			{
				Destroy(qiangGo.gameObject,0.2f);
			}
		);
		seq.Join(t);
		return seq;
	}
	/// <summary>
	/// 抓族利爪
	/// </summary>
	private DG.Tweening.Sequence NomallZhuaAttack(RectTransform img,RectTransform tagImg,int conRoat)
	{
		// Claw: the claw image is created under skillsView at the target, not on the attacker. It
		// flies up 1 unit and sideways by 0.5 times conRoat while growing to 1.6x, then fades and
		// snaps back, and the hit effect it spawns is mirrored through its x scale. The attacker
		// moves to +150 and then to +50, since both targets come from the same build-time start.
		RectTransform concreteGo=Instantiate(concrete);
		concreteGo.SetParent(skillsView,false);
		concreteGo.position=new Vector3(tagImg.position.x,tagImg.position.y+0.4f,tagImg.position.z);
		concreteGo.eulerAngles = new Vector3(0,(conRoat==-1?0:180),1);
		
		Sequence seq=DOTween.Sequence();
		Image consSprite=concreteGo.GetComponent<Image>();
		Tweener t;

		t=img.DOLocalMoveX(img.localPosition.x+150,0.15f);
		seq.Append(t);

		t=consSprite.DOColor(new Color(1,1,1,0.9f),0.1f).SetEase(Ease.Flash);
		seq.Join(t);
		t=concreteGo.DOMove(new Vector3(tagImg.position.x-conRoat*0.5f,tagImg.position.y+1.4f,tagImg.position.z),0.15f).SetEase(Ease.OutSine);
		seq.Join(t);

		t=concreteGo.DOScale(new Vector3(1.6f,1.6f,1.6f),0.15f);
		seq.Join(t);

		t=consSprite.DOColor(new Color(1,1,1,0),0.02f).SetEase(Ease.Flash).SetDelay(0.06f);
		seq.Append(t);
		
		
		t=concreteGo.DOMove(new Vector3(tagImg.position.x,tagImg.position.y+0.4f,tagImg.position.z),0.08f).OnComplete(
			delegate() {
				RectTransform zhuaBi=Instantiate(concreteEffect);
				zhuaBi.SetParent(skillsView,false);
				zhuaBi.position = new Vector3(tagImg.position.x-conRoat*0.3f,tagImg.position.y+0.6f,tagImg.position.z);
				zhuaBi.localScale=new Vector3(conRoat,1,1);
				StartCoroutine(zhuaBi.GetComponent<PkEffect>().showAudio());
				Destroy(zhuaBi.gameObject,0.6f);
			}
		).SetEase(Ease.OutSine);
		seq.Join(t);
		t=concreteGo.DOScale(new Vector3(1,1,1),0.08f).OnComplete(
			delegate() {
				Destroy(concreteGo.gameObject,0.15f);
			});
		seq.Join(t);
		
		t=img.DOLocalMoveX(img.localPosition.x+50,0.08f).SetEase(Ease.InSine);
		seq.Join(t);
		return seq;
	}
	/// <summary>
	/// 持刀种族
	/// </summary>
	private DG.Tweening.Sequence NomallDaoAttack(RectTransform img,RectTransform tagImg,int ro)
	{
		// Knife: the same pattern as the axe, with a 40-degree wind-up that spawns the hit effect,
		// followed by a 145-degree slash. The knife is destroyed 0.2 s after the slash, and the
		// attacker ends 120 local units forward at its starting height.
		RectTransform daoGo=Instantiate(dao);
		daoGo.SetParent(img,false);
		
		float imgWidth = img.sizeDelta.x / 2;
		daoGo.anchoredPosition=new Vector3(imgWidth,60,0);
		Image daoSprite=daoGo.GetComponent<Image>();
		daoSprite.color=new Color(1,1,1,0);
		StartCoroutine(daoGo.GetComponent<PkEffect>().showAudio());
		
		Sequence seq= DOTween.Sequence();
		Tweener t;
		
		t=daoGo.DORotate(new Vector3(0,0,-ro*40),0.1f,RotateMode.WorldAxisAdd).SetEase(Ease.OutSine).OnComplete(
			delegate() {
				RectTransform daoBi=Instantiate(daoEffect);
				daoBi.SetParent(skillsView,false);
				daoBi.position = new Vector3(tagImg.position.x-ro*0.4f,tagImg.position.y-0.15f,daoGo.position.z);
				StartCoroutine(daoBi.GetComponent<PkEffect>().showAudio());
				Destroy(daoBi.gameObject,0.5f);
			}
		);
		seq.Append(t);
		
		t=daoSprite.DOColor(new Color(1,1,1,0.7f),0.1f);
		seq.Join(t);
		
		t=img.DOLocalMoveX(img.localPosition.x+40,0.1f).SetEase(Ease.OutSine);
		seq.Join(t);
		t=img.DOLocalMoveY(img.localPosition.y+60,0.1f).SetEase(Ease.OutSine);
		seq.Join(t);
		t=daoGo.DORotate(new Vector3(0,0,ro*145),0.06f ,RotateMode.WorldAxisAdd).SetEase(Ease.InSine).OnComplete(
			delegate() {
				Destroy(daoGo.gameObject,0.2f);
				daoSprite.DOColor(new Color(1,1,1,0),0.1f).SetDelay(0.08f);
				
			}
		);
		seq.Append(t);
		
		t=daoSprite.DOColor(new Color(1,1,1,1),0.04f);
		seq.Join(t);
		t=daoGo.DOScale(new Vector3(1.4f,1.4f,14f),0.06f);
		seq.Join(t);
		t=img.DOLocalMoveX(img.localPosition.x+120,0.06f).SetEase(Ease.InSine);
		seq.Join(t);
		t=img.DOLocalMoveY(img.localPosition.y,0.06f).SetEase(Ease.InSine);
		seq.Join(t);
		return seq;
	}
	/// <summary>
	/// 拳类
	/// </summary>
	private DG.Tweening.Sequence NomallQuanAttack(RectTransform img,RectTransform tagImg,int ro)
	{
		// Fist: a fist image appears 2 units beside (by ro) and 4 units above the target, tilted
		// -45 degrees, and fades in over 0.3 s. The attacker rises 1 world unit while tilting
		// back. Once the rise completes, the fist dives to 0.7 above the target in 0.1 s and is
		// destroyed 0.4 s later, while the attacker tips forward 30 degrees and shifts 0.5 units.
		RectTransform quanGo=Instantiate(quan);
		quanGo.SetParent(skillsView,false);
		quanGo.position=new Vector3(tagImg.position.x+2*ro,tagImg.position.y+4,tagImg.position.z);
		quanGo.eulerAngles = new Vector3(0,(ro==-1?0:180),-45);
		Image quanImage=quanGo.GetComponent<Image>();
		quanImage.DOColor(new Color (1,1,1,0.9f),0.3f);
		//非常驻技能音效
		StartCoroutine(quanGo.GetComponent<PkEffect>().showAudio());
		
		Sequence seq=DOTween.Sequence();
		Tweener t;
		
		t=img.DOMove(new Vector3(img.position.x,img.position.y+1,img.position.z),0.2f).OnComplete(
			delegate() {
				quanGo.DOMove(new Vector3(tagImg.position.x,tagImg.position.y+0.7f,tagImg.position.z),0.1f).SetEase(Ease.InSine).OnComplete(
					delegate() {
						quanImage.DOColor(new Color(1,1,1,0),0.1f).SetDelay(0.05f);
						Destroy(quanGo.gameObject,0.4f);
					}
				);
			}
		);
		seq.Append(t);
		
		t=img.DORotate(new Vector3(0,0,-ro*20),0.2f,RotateMode.WorldAxisAdd);
		seq.Join(t);
		t=img.DORotate(new Vector3(0,0,ro*30),0.1f,RotateMode.WorldAxisAdd).SetEase(Ease.InSine);
		seq.Append(t);

		t=img.DOMove(new Vector3(img.position.x+(-ro)*0.5f,img.position.y,img.position.z),0.1f).SetEase(Ease.InSine);
		seq.Join(t);

		return seq;
	}
	/// <summary>
	/// 魔法攻击
	/// </summary>
	private DG.Tweening.Sequence NomallMagicAttack(RectTransform img,RectTransform tagImg,bool isPlayer2, int shanghaiType)
	{
		RectTransform moBangGo=new RectTransform();
		RectTransform moLiBallGo=new RectTransform();
		Sequence seq= DOTween.Sequence();
		
		// Staff attack: ro here is +1 for the right side, the opposite of nomalActtick's
		// convention. The staff sits at the top of the attacker and rotates to absolute angles.
		// The first callback creates the ball at the staff's "point" child, and the second
		// detaches it and fires it at the target. The second callback relies on the first having
		// already run, since both share the captured ball variable. The staff is destroyed at the
		// end of the sequence and the ball 0.4 s later.
		moBangGo=Instantiate(moBang);
		moBangGo.SetParent(img,false);
		
		Tweener t;
		
		float h = img.sizeDelta.y;
		moBangGo.localPosition=new Vector3(0,h,0);
		Image sprite=moBangGo.GetComponent<Image>();
		sprite.color=new Color(1,1,1,0.5f);
		
		int ro=1;
		if(!isPlayer2)
		{ro=-1;}
		t=sprite.DOColor(new Color(1,1,1,1),0.1f); seq.Append(t);
		t=moBangGo.DORotate(new Vector3(0,0,-ro*50),0.25f).SetEase(Ease.OutSine).OnComplete(
			delegate() {
				StartCoroutine(moBangGo.GetComponent<PkEffect>().showAudio());
				moLiBallGo=Instantiate(moLiBall);
				moLiBallGo.SetParent(moBangGo.FindChild("point"),false);
				moLiBallGo.position=moBangGo.FindChild("point").position;
			}
		);
		seq.Join(t);
		t=moBangGo.DOLocalMoveY(moBangGo.localPosition.y-100,0.25f).SetEase(Ease.OutSine);
		seq.Join(t);
		
		t=moBangGo.DORotate(new Vector3(0,0,ro*10),0.1f).SetEase(Ease.InSine).OnComplete(
			delegate() {
				moLiBallGo.SetParent(skillsView,false);
				moLiBallGo.position=moBangGo.FindChild("point").position;
				moLiBallGo.DOMove(new Vector3(tagImg.position.x,tagImg.position.y+0.5f,tagImg.position.z),0.1f).SetEase(Ease.OutSine);
			}
		);
		seq.Append(t);
		t=moBangGo.DORotate(new Vector3(0,0,ro*100),0.1f).SetEase(Ease.OutSine);
		seq.Append(t);
		t=sprite.DOColor(new Color(1,1,1,0),0.1f).SetDelay(0.1f);
		seq.Join(t);
		
		t=img.DOMoveY(img.position.y,0.2f).SetEase(Ease.OutSine);
		seq.Join(t);
		img.DOMoveY(img.position.y + 0.1f,0.2f);
		seq.AppendCallback(
			delegate() {
				Destroy(moBangGo.gameObject);
				Destroy(moLiBallGo.gameObject,0.4f);
			}
		);
		return seq;
	}
	/// <summary>
	/// 弓箭攻击
	/// </summary>
	private DG.Tweening.Sequence NomallRowAttack(RectTransform img,RectTransform tagImg,bool isPlayer2, int shanghaiType,float runTime)
	{
		// Bow attack: the bow is placed at 0.8 of the attacker's width, hidden. seq1 is a separate
		// sequence that is not part of the returned one, so the caller's SetDelay does not apply
		// to it. The bow tilts 20 degrees by ro, the arrow draws to local x 0 and shows the string
		// lines, then after 0.4 s it shoots to x 80. The arrow object is then destroyed and
		// replaced by a jianEffect that flies to the target over runTime.
		RectTransform gongJianGo=Instantiate(gongJian);
		gongJianGo.SetParent(img,false);
		RectTransform jianGo=gongJianGo.FindChild("Jian").GetComponent<RectTransform>();
		Image jianSPrite = jianGo.GetComponent<Image> ();
		Image gongJianSprite=gongJianGo.GetComponent<Image>();
		Vector3 point=gongJianGo.FindChild("Point").position;
		GameObject xian1 = gongJianGo.FindChild("xian1").gameObject;
		GameObject xian2 = gongJianGo.FindChild ("xian2").gameObject;
		
		gongJianGo.anchoredPosition=new Vector3(img.sizeDelta.x*0.8f,0,0);
		gongJianSprite.color=new Color(1,1,1,0);
		jianSPrite.color=new Color(1,1,1,0);
		
		int ro=1;
		int jianRota=0;
		if(isPlayer2)
		{ro=-1;jianRota=180;}

		Sequence seq = DOTween.Sequence();
		Tweener t;
		
		Sequence seq1=DOTween.Sequence();
		t= gongJianGo.DOLocalMoveY(gongJianGo.localPosition.y - 30,0.2f);
		seq1.Append(t);
		t=gongJianSprite.DOColor(new Color(1,1,1,1),0.2f);
		seq1.Join(t);
		t=jianSPrite.DOColor(new Color(1,1,1,1),0.2f);
		seq1.Join(t);
		t=img.DOLocalMoveX(img.localPosition.x - 30,0.2f);
		seq1.Join(t);
		
		t=gongJianGo.DORotate(new Vector3(0,0,ro*20),0.3f).OnPlay(
			delegate() {
				StartCoroutine(gongJianGo.GetComponent<PkEffect>().showAudio());
			}
		);
		seq.Append(t);
		
		t=jianGo.DOLocalMoveX(0,0.3f).OnComplete(
			delegate() {
				xian1.SetActive(true);
				xian2.SetActive(true);
			}
		);
		seq.Join(t);
		
		t=jianGo.DOLocalMoveX(80,0.1f).SetDelay(0.4f).SetEase(Ease.InSine).OnComplete(
			delegate() {
				xian1.SetActive(false);
				xian2.SetActive(false);
				Destroy(jianGo.gameObject);
				RectTransform JianEffectGo=Instantiate(jianEffect);
				JianEffectGo.SetParent(skillsView,false);
				JianEffectGo.position=point;
				
				// The flight angle is folded into 0–90 degrees and made negative when the shot
				// starts above the target. For a start 3 units left of and 1 unit above the
				// target, Angle((-3,1), right) ≈ 161.6, which folds to 18.4 and becomes -18.4.
				// jianRota flips the effect for the right side.
				float jeijiao = Vector3.Angle(JianEffectGo.position-tagImg.position,Vector3.right);
				if(jeijiao > 90)
				{
					jeijiao = 180-jeijiao;
				}
				if(JianEffectGo.position.y > tagImg.position.y)
				{
					jeijiao = -jeijiao;
				}
				
				JianEffectGo.rotation=UnityEngine.Quaternion.Euler(0,jianRota,jeijiao);
				
				JianEffectGo.DOMove(new Vector3(tagImg.position.x,tagImg.position.y+0.5f,tagImg.position.z),runTime).OnComplete(
					delegate() {
						Destroy(JianEffectGo.gameObject,0.3f);
					}
				).SetEase(Ease.Flash);
				
			}
		);
		
		seq.Append(t);
		t=gongJianSprite.DOColor(new Color(1,1,1,0),0.15f).SetDelay(0.05f).OnComplete(
			delegate() {
				Destroy(gongJianGo.gameObject);
			}
		);
		seq.Append(t);

		t=img.DOLocalMoveX(img.localPosition.x,runTime);
		seq.Join(t);
		
		return seq;
		
	}
	/// <summary>
	/// 近战平a统一调用
	/// </summary>
	/// <param name="tagImg"></param>
	/// <param name="wait"></param>
	/// <param name="isRight"></param>
	public void showActtick(Vector3 tagImg,float wait,bool isRight)
	{
		// Spawns the shared namalAttick hit effect at the given world point with its sound, turned
		// 180 degrees when isRight is true. goAkAnim calls it for the "zhuang" weapon.
		PkEffect temp = tempEffectRes ["namalAttick"];
		PkEffect effectGo = Instantiate (temp);
		StartCoroutine (effectGo.showAudio ());
		effectGo.transform.SetParent(skillsView, false);
		effectGo.transform.position = tagImg;
		if (isRight) {
			effectGo.transform.Rotate (new Vector3 (0, 180, 0));
		}
	}
    /// <summary>
    /// 根据效果字段进行参数判断
    /// </summary>
    /// <param name="tagetImage">目标图片显示</param>
    /// <param name="effectName">效果字段</param>
    /// <param name="isRight">是否是右方目标显示</param>
    public void showDianEffects(RectTransform tagetImage, string effectName, bool isRight)
	{
		// Runs ieEffect as a coroutine, so the effect is created at once and the sound plays
		// through PkEffect.showAudio.
		StartCoroutine (ieEffect (tagetImage, effectName, isRight));
	}
	
	IEnumerator ieEffect(RectTransform tagetImage,string effectName,bool isRight)
	{
		// effectName must not be null, since Trim is called on it. A blank name logs a message and
		// spawns nothing. Any other name must be a key in tempEffectRes, because the indexer
		// throws for an absent key, while a stored null logs a warning.
		if (effectName.Trim () == string.Empty) {
			Debug.Log (effectName + "特效为空");
			yield return 0;
		}
		else
		{
			PkEffect temp = tempEffectRes [effectName];
			if (temp == null) {
				Debug.LogWarning ("effectError2make");
			}
			else
			{
				PkEffect effectGo = Instantiate (temp);
				StartCoroutine (effectGo.showAudio ());
				effectGo.transform.SetParent(skillsView, false);
				effectGo.transform.position = tagetImage.position;
				if (isRight) {
					effectGo.transform.Rotate (new Vector3 (0, 180, 0));
				}
			}
		}
		yield return null;
	}
	/// <summary>
	/// 根据站位计算所在层数，1~3
	/// </summary>
	private int attackLayerNum(int place)
	{
		// Maps a slot to its row group: any value up to 3 (0 and negatives included) gives 1, 4–6
		// gives 2, and 7 and above gives 3.
		if(place <= 3)
		{
			return 1;
		}
		else if(place > 3 && place <= 6)
		{
			return 2;
		}
		else if(place > 6)
		{
			return 3;
		}
		return 0;
	}
	/// <summary>
	/// 动画移动设置
	/// </summary>
	private void goAkAnim(float huiheTime,Transform defaultParent,int shanghaiType,RectTransform img,JsonData skills,int atType,Slider gjLan,Slider gjXue,float shTime,JsonData gjData,RectTransform centerImg,JsonData bgjdata,bool isPlayer2,bool isShanghai,Image tagImg,Slider bgjXue,Slider bgjMofa,int gongJi,string wuQi)
	{
		// Only the first victim decides the travel time. When attacker and first victim are on the
		// same side, the time depends on the attacker's row alone: 0.1, 0.15 or 0.2 s. Across
		// sides it is 0.1 + 0.025 times the sum of both row numbers, so an attacker in slot 8 (row
		// 3) hitting slot 2 (row 1) gives 4, which means 0.175 s.
		string ishunluan = JHJsonUtils.optionString (gjData, "ishunluan");
		int bgjP = int.Parse (bgjdata [0] ["bgjP"].ToString ());
		int bgjPlayer = int.Parse (bgjdata [0] ["bgjPlayer"].ToString ());
		int layerNum=attackLayerNum(bgjP)+attackLayerNum(gongJi);
		float runTime=0.1f;
		
		//跑动时间计算
		if(((isPlayer2&&bgjPlayer!=1)||(!isPlayer2&&bgjPlayer==1)))
		{
			if(attackLayerNum(gongJi)==1)
			{
				runTime=0.1f;
			}
			if(attackLayerNum(gongJi)==2)
			{
				runTime=0.15f;
			}
			if(attackLayerNum(gongJi)==3)
			{
				runTime=0.2f;
			}
		}
		else
		{
			switch(layerNum)
			{
			case 2:
				runTime=0.125f;
				break;
			case 3:
				runTime=0.15f;
				break;
			case 4:
				runTime=0.175f;
				break;
			case 5:
				runTime=0.2f;
				break;
			case 6:
				runTime=0.225f;
				break;
			}
		}
		
		// atType 3 is a dash: the attacker stops 2.5 units short of the target on its own side
		// (-2.5 when attacking from the left), or 1.5 units when gjData has ishunluan. Its idle
		// tween is paused until the attack ends.
		if (atType == 3)
		{
			float offset = 2.5f;
			if (!isPlayer2) {
				offset = -2.5f;
				leftAdleList[gongJi-1].Pause ();
			} else {
				rightAdleList[gongJi-1].Pause ();
			}
			if (ishunluan != null) {
				if (isPlayer2)
				{
					offset = 1.5f;
				}
				else
				{
					offset = -1.5f;
				}
			}
			Vector3 potion = new Vector3 (tagImg.rectTransform.position.x + offset, tagImg.rectTransform.position.y, tagImg.rectTransform.position.z);
			//闪现技能时，怪物动态收缩效果
			int time = 0;
			// Skills (any shanghaiType other than 0) add 1 s to the start delay, darken the scene
			// around the victims and trail afterimages. The start delay is always 0.8 s per entry
			// in skills, plus time and huiheTime, so the move begins after every skill name queued
			// by startAttack has appeared.
			if (shanghaiType != 0)
			{
				time = 1;
				ShowBlackGround (isPlayer2, bgjdata, gongJi);
				StartCoroutine (ShowMoveShadow (img.GetComponent<Image> (), skills.Count * 0.8f + time + huiheTime));
			}
			if (shanghaiType == 0) {
				// Staff and bow attackers do not move. They animate in place and go on to animAk
				// with isNear false, so damage numbers appear at the target without the melee
				// sideways offset.
				switch (wuQi) {
				case "fazhang":
					#region 法师攻击
					img.transform.FindChild ("Shadow").gameObject.SetActive (false);
					NomallMagicAttack (img, tagImg.rectTransform,isPlayer2,shanghaiType).SetEase(Ease.Flash).SetDelay (skills.Count * 0.8f + time + huiheTime).OnComplete (
						delegate() {
						if (isPlayer2) {
							rightAdleList [gongJi - 1].Play ();
						} else {
							leftAdleList [gongJi - 1].Play ();
						}
						animAk (shanghaiType, ishunluan, defaultParent,atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue,gjLan, img,shTime,gongJi,false,runTime);
					});
					#endregion
					return;
				case "gongjian":
					#region 弓箭攻击
					NomallRowAttack (img, tagImg.rectTransform,isPlayer2,shanghaiType,runTime).SetEase(Ease.Flash).SetDelay (skills.Count * 0.8f + time + huiheTime).OnComplete (
						delegate() {
						if (isPlayer2) {
							rightAdleList [gongJi - 1].Play ();
						} else {
							leftAdleList [gongJi - 1].Play ();
						}
						animAk (shanghaiType, ishunluan, defaultParent,atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue,gjLan, img,shTime,gongJi,false,runTime);
					});
					#endregion
					return;
				default:
					break;
				}
			}
			#region 近战默认攻击
			// reXue fires at the moment the dash starts. The weapon animation runs once the
			// attacker reaches the target, and the damage phase starts only when the weapon
			// animation completes.
			StartCoroutine (AttackEffect (skills.Count * 0.8f + time + huiheTime, img, false));
			//近战攻击目标移动到被攻击的目标，并还原，攻击动画
			img.DOMove (potion, runTime).SetDelay (skills.Count * 0.8f + time + huiheTime).SetEase (Ease.OutSine).OnComplete (
				delegate () {
					float nomallAttaackOffset = 0.0f;
					img.transform.FindChild ("Shadow").gameObject.SetActive (false);
					if (shanghaiType == 0 && wuQi == "zhuang") {
						showActtick (tagImg.rectTransform.position, 0,isPlayer2);
					}
					// nowPos is taken after the dash, so the recovery tween below returns the
					// attacker to the dash point beside the target. The trip back to its home slot
					// is the delayed gobackPostion in animAk.
					Vector3 nowPos = img.transform.localPosition;
					nomalActtick (img, tagImg.rectTransform, isPlayer2, shanghaiType, wuQi, ref nomallAttaackOffset).SetEase(Ease.Flash).OnComplete (
						delegate() {
						if (isPlayer2) {
							rightAdleList [gongJi - 1].Play ();
						} else {
							leftAdleList [gongJi - 1].Play ();
						}
						animAk (shanghaiType, ishunluan, defaultParent,atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue,gjLan, img,shTime,gongJi,true,runTime,nomallAttaackOffset);
						Sequence seq = DOTween.Sequence ();
						Image sprite = img.GetComponent<Image> ();
						Tweener t;
						t=img.DOLocalMoveX (img.localPosition.x - 10f, 0.1f).SetEase (Ease.Flash);
						seq.Append (t);
						t=img.DOScale (new Vector3 (1, 1, 1), 0.1f);
						seq.Join (t);
						t=sprite.DOColor (new Color (1, 1, 1, 1), 0.1f); 
						seq.Join (t);
						t=img.DORotate (new Vector3 (0f, 0f, 0f), 0.1f);
						seq.Join (t);
						t=img.DOLocalMoveX (nowPos.x, 0.1f).SetEase (Ease.Flash);
						seq.Append (t);
						t=img.DOLocalMoveY (nowPos.y, 0.1f).SetEase (Ease.Flash);
						seq.Join (t);
					});
				});
			#endregion
		}
		else
		{
			// Moving attacks (atType 1 or 2) travel to 1.5 units below the centre of animView
			// after 1 s plus the queued skill names. atType 2 uses the lengJing effect and the
			// other types use reXue.
			Vector3 potion = new Vector3 (animView.position.x, animView.position.y - 1.5f, animView.position.z);
			if (!isPlayer2) {
				leftAdleList [gongJi-1].Pause ();
			} else {
				rightAdleList [gongJi-1].Pause ();
			}
			StartCoroutine(AttackEffect(1.0f + skills.Count * 0.8f + huiheTime, img, atType == 2 ? true : false));
			img.DOMove (potion, runTime).SetDelay (1.0f + skills.Count * 0.8f + huiheTime).SetEase (Ease.OutSine).OnComplete (
				delegate () {
					ShowBlackGround (isPlayer2, bgjdata, gongJi);
					img.transform.FindChild ("Shadow").gameObject.SetActive (false);
					showSkAnim (atType, ref img, gjLan, gjXue,isPlayer2).OnComplete (
						delegate() {
						// With atType 1 and an effectField, the area effect is played here on the
						// centre slot, and the damage delay shTime is cut by 1 s to match. animAk
						// skips its own effect call for atType 1, so the two never both play.
						if (atType == 1)
						{
							JsonData effectData = JHJsonUtils.optionJson(gjData, "effectField");
							if (effectData != null)
							{
								showDianEffects (centerImg, effectData.ToString (), isPlayer2);
								shTime = shTime -1;
							}
						}
						img.DOMove (potion, 0.1f).SetEase (Ease.Flash).OnComplete (
							delegate() {
							if (isPlayer2) {
								rightAdleList [gongJi-1].Play ();
							} else {
								leftAdleList [gongJi-1].Play ();
							}
							animAk (shanghaiType, ishunluan, defaultParent,atType, gjData, centerImg, bgjdata, isPlayer2, isShanghai, tagImg, bgjXue, bgjMofa, gjXue,gjLan, img,shTime,gongJi,false,runTime);
						});
					}
					);
				}
			);
		}
	}
	/// <summary>
	/// 除被攻击怪物以外全部改为黑灰色
	/// </summary>
	/// <param name="isPlayer2"></param>
	/// <param name="bgjdata"></param>
	/// <param name="gongJi"></param>
	void ShowBlackGround(bool isPlayer2, JsonData bgjdata, int gongJi)
	{
		// Each victim is reparented under beAttackView, and its old parent is recorded in the two
		// lists below so waitAnimOver can restore it. An attacker that appears in its own victim
		// list stays under animView. beAttackView's x scale is set from the victim side, so with
		// mixed sides the last victim processed decides the mirroring.
		backBg.DOColor (new Color (0f, 0f, 0f, 0.6f), 0.4f);
		for (int i = 0; i < bgjdata.Count; i++) {
			if (bgjdata [i] ["bgjPlayer"].ToString () != "2") {
				if(!isPlayer2&&gongJi==int.Parse(bgjdata[i]["bgjP"].ToString())){continue;}
				beAttackView.transform.localScale = new Vector3 (1f, 1f, 1f);
				Transform bgjT=lefts[int.Parse(bgjdata[i]["bgjP"].ToString())-1].transform;
				beAttackOldParent.Add (bgjT.parent);
				beAttackTranform.Add (bgjT);
				bgjT.SetParent (beAttackView);
			} else {
				if(isPlayer2&&gongJi==int.Parse(bgjdata[i]["bgjP"].ToString())){continue;}
				beAttackView.transform.localScale = new Vector3 (-1f, 1f, 1f);
				Transform bgjT=rights[int.Parse(bgjdata[i]["bgjP"].ToString())-1].transform;
				beAttackOldParent.Add (bgjT.parent);
				beAttackTranform.Add (bgjT);
				bgjT.SetParent (beAttackView);
			}
		}
	}
	/// <summary>
	/// Pairs of the same index: a victim transform and the parent it had before ShowBlackGround
	/// moved it. waitAnimOver restores and clears them.
	/// </summary>
	List<Transform> beAttackOldParent=new List<Transform>();
	List<Transform> beAttackTranform=new List<Transform>();
	/// <summary>
	/// 受击中底层特效
	/// </summary>
	IEnumerator AttackEffect(float waitTime,RectTransform img,bool mofa)
	{
		// After the wait, attaches lengJing (when mofa is true) or reXue to the attacker at its
		// current position. The effect object is not destroyed here.
		if (mofa) {
			yield return new WaitForSeconds (waitTime);
			PkEffect temp = tempEffectRes ["lengJing"];
			PkEffect effectGo = Instantiate (temp);
			effectGo.transform.SetParent (img, false);
			effectGo.transform.position = img.position;
			yield break;
		} else {
			yield return new WaitForSeconds (waitTime);
			PkEffect temp = tempEffectRes ["reXue"];
			PkEffect effectGo = Instantiate (temp);
			effectGo.transform.SetParent (img, false);
			effectGo.transform.position = img.position;
			yield break;
		}
	}
	/// <summary>
	/// 动画攻防
	/// </summary>
	void animAk(int shangHaiType,string ishunluan,Transform defaultParent,int atType,JsonData gjData,RectTransform centerImg,JsonData bgjdata, bool isPlayer2,bool isShanghai,Image bgjImg,Slider bgjXue,Slider bgjMofa,Slider gjXue,Slider gjLan, RectTransform gonggJiImg,float shTime,int gongJi,bool isNear,float runTime,float nomallAttackOffsets=0)
	{
		// Resolves each victim in bgjdata in turn. waitAll starts at the damage delay shTime and
		// grows once per kind of extra event, which sets when the attacker returns home.
		float waitAll=shTime;
		int showEfAll = JHJsonUtils.optionInt (gjData, "showEfAll");
		JsonData effectData = JHJsonUtils.optionJson (gjData, "effectField");
		// showEfAll 1 plays a single effect on the centre slot. With 0, each victim gets its own
		// effect, except dashes, where only the first victim does.
		if (effectData != null && showEfAll == 1 && atType != 1) {
			showDianEffects (centerImg, effectData.ToString (), isPlayer2);
		}
		int xixueVal = JHJsonUtils.optionInt (gjData, "xixueVal");
		// allAddTime records the largest number of victim passives (index 0) and, as 0/1 flags,
		// whether lifesteal, revive or rebirth happened (indexes 1–3). Each flag adds its delay
		// only once, however many victims share it.
		int[] allAddTime = new int[4] { 0, 0, 0, 0 };
		bool isShowShangHai = false;
		for (int i = 0; i < bgjdata.Count; i++) {
			int bgj = int.Parse(bgjdata[i]["bgjP"].ToString());
			Sequence sq = null;
			int BgjPlayer=int.Parse(bgjdata[i]["bgjPlayer"].ToString());
			getSanghaiPoint(BgjPlayer,isShanghai,bgj,ref bgjImg,ref bgjXue,ref sq,ref bgjMofa);
			if (effectData != null && showEfAll == 0 && atType != 1) {
				if (atType == 3) {
					if (i == 0) {
						showDianEffects (bgjImg.rectTransform, effectData.ToString (), isPlayer2);
					}
				} else {
					showDianEffects (bgjImg.rectTransform, effectData.ToString (), isPlayer2);
				}
				
			}

			// The "buff" key is required on every victim record. An empty object means the attack
			// applies no buff to this victim.
			JsonData buffData = bgjdata[i]["buff"];
			if (buffData.Count>0) {
				int buffC = int.Parse (buffData ["buffCount"].ToString ());
				addBuff (buffData ["skId"].ToString (),bgjImg.rectTransform, buffData ["bfName"].ToString (), buffData ["buffEff"].ToString (),buffC,bgj, 0.5f+shTime);
			}
			JsonData beiGongjiBuffs = JHJsonUtils.optionJson(bgjdata[i], "beiGongJiBuff");
			if (beiGongjiBuffs != null) {
				for (int j = 0; j < beiGongjiBuffs.Count; j++) {
					// Buffs caused by being hit go to the victim when mubiao is "ziji" and to the
					// attacker otherwise. Entries that are empty or have a buffCount below 1 are
					// skipped.
					if(beiGongjiBuffs[j].Count<1){continue;}
					int buffCount=JHJsonUtils.optionInt(beiGongjiBuffs[j],"buffCount");
					if(buffCount<1){continue;}
					if (beiGongjiBuffs [j] ["mubiao"].ToString () == "ziji") {
						addBuff(beiGongjiBuffs [j] ["skId"].ToString (),bgjImg.rectTransform, beiGongjiBuffs [j] ["bfName"].ToString (), beiGongjiBuffs [j] ["buffEff"].ToString (),buffCount,bgj, 0.5f+shTime);
					} else {
						addBuff(beiGongjiBuffs [j] ["skId"].ToString (),gonggJiImg,beiGongjiBuffs [j] ["bfName"].ToString (), beiGongjiBuffs [j] ["buffEff"].ToString (),buffCount,bgj, 0.5f+shTime);
					}
				}
			}
			JsonData jianBuffs = JHJsonUtils.optionJson (bgjdata[i],"jianBuffyArr");
			if (jianBuffs != null && jianBuffs.Count > 0) {
				BuffModel  buderMf=bgjImg.GetComponent<BuffModel>();
				for (int j = 0; j < jianBuffs.Count; j++) {
					// Every buff named in jianBuffyArr must exist on the victim, since the
					// dictionary indexer throws otherwise. It is removed from the model before its
					// resources are released.
					BuffData tempBuffData=buderMf.buffs[jianBuffs[j].ToString()];
					buderMf.buffs.Remove(jianBuffs[j].ToString());
					tempBuffData.deleteRes();
				}
			}
			JsonData bgjArrSks = JHJsonUtils.optionJson (bgjdata [i], "bgjArrSks");
			if (bgjArrSks != null && bgjArrSks.Count > allAddTime[0]) {
				allAddTime [0] = bgjArrSks.Count;
			}
			bool gjIsDeath =true;
			int iszhaohuan=JHJsonUtils.optionInt(bgjdata[i],"isZhaoHuan");
			// The isDeth field holds the victim's health after the hit, used both as the slider
			// value and in the death test below.
			int bgjxueValue=int.Parse(bgjdata[i]["isDeth"].ToString());
			// The arguments line up with triggerBeiDong's parameters by position, so this method's
			// isShowShangHai is filled through triggerBeiDong's gjIsDeath and this gjIsDeath
			// through its isShowShangHai. As a result, a lethal counter sets isShowShangHai here,
			// and a dodge clears gjIsDeath, which hides the victim's damage number.
			triggerBeiDong (gjLan, bgjArrSks, gonggJiImg, bgjImg.rectTransform,bgjMofa,bgjXue, gjXue, ref isShowShangHai, ref gjIsDeath, iszhaohuan, bgjxueValue,isPlayer2,gongJi,isNear,nomallAttackOffsets);
            
			//吸血
			int gjGuiliang = int.Parse(bgjdata[i]["gjHp"].ToString());
			// Lifesteal shows the heal on the attacker after 0.5 s and sets the attacker's health
			// slider to the gjHp value from the record.
			if(xixueVal > 0)
			{
				showShanghai (isPlayer2, xixueVal+"", gonggJiImg,gjXue,gjGuiliang,false,false,0.5f,true,isNear,nomallAttackOffsets);
				if (allAddTime [1] == 0) {

					allAddTime [1] = 1;
					waitAll = waitAll + 0.5f;
				}
			}
			bgjMofa.value=int.Parse(bgjdata[i]["bgjMp"].ToString());
			gjLan.value = int.Parse (gjData ["mofa"].ToString ());
			gjXue.value = gjGuiliang;
			
			// A "zengyi" attack shows no damage number on its targets.
			if (gjData ["action"].ToString () == "zengyi") {
				gjIsDeath = false;
			}
			bool isCrit=false;
			if(bgjdata[i]["isbaoji"].ToString()=="1")
			{
				isCrit=true;
			}
			bool isMelee =true;
			// With ishunluan present, victims show their number without the recoil motion.
			if (ishunluan != null) {
				isMelee = false;
			}
			if (gjIsDeath) {
				showShanghai (isPlayer2, bgjdata [i] ["shanghai"].ToString (), bgjImg.rectTransform, bgjXue, bgjxueValue,isCrit,isShanghai,shTime,isMelee,false,0,shangHaiType==2?true:false);
			}
			int isFuhuo = JHJsonUtils.optionInt (bgjdata [i], "isFuhuo");
			if(isFuhuo==1)
			{
				// A revived victim regains its bars and model and moves back to its home slot once
				// shTime has passed.
				StartCoroutine(goFuHuo(bgjImg,shTime,bgj,isPlayer2));
				if (allAddTime [2] == 0) {
					allAddTime [2] = 1;
					waitAll = waitAll + 0.5f;
				}
			}
			//死亡判断
			if (bgjxueValue <=0) {
				// With ishunluan present, isPlayer2 is flipped before setDeath. The flip stays in
				// effect for the later victims in the loop and for every later use of isPlayer2 in
				// this method.
				if (ishunluan != null) {
					isPlayer2 = isPlayer2 ? false : true;
				}
				Image temImg = bgjImg.GetComponent<Image> ();
				setDeath(bgjXue, bgjMofa, temImg, iszhaohuan,shTime,bgj,isPlayer2);
				JsonData fuHuoArrSk = JHJsonUtils.optionJson (bgjdata [i], "fuHuoArrSk");
				if (fuHuoArrSk != null) {
					String xue=fuHuoArrSk["shengming"].ToString();
					String lan=fuHuoArrSk["mofa"].ToString();
					if (allAddTime [3] == 0) {
						allAddTime [3] = 1;
						waitAll = waitAll + 0.7f;
					}
					// Rebirth runs at waitAll, which by now includes the 0.7 s added just above
					// and any earlier lifesteal or revive time, so it follows the death shown at
					// shTime.
					StartCoroutine(fuhuoAtTime(waitAll,temImg,fuHuoArrSk ["skName"].ToString(),fuHuoArrSk ["skId"].ToString(),xue,bgjXue,bgjMofa,lan,fuHuoArrSk ["effectField"].ToString (),isPlayer2,bgj));
				}
			}
		}

		// The final return delay adds 0.8 s per passive of the busiest victim plus 0.22 s. With
		// shTime 1, lifesteal, and a victim that has two passives, this gives 1 + 0.5 + 1.6 + 0.22
		// = 3.32 s.
		waitAll = waitAll + 0.8f * allAddTime [0] + 0.22f;

		// If the attacker was killed by a counter, it is only reparented and the turn ends 1 s
		// later. Otherwise its bars, info icon and shadow come back, and it returns home after
		// waitAll.
		if (isShowShangHai)
		{
			StartCoroutine(Death(gonggJiImg,defaultParent,gjLan));
		}
		else {
			gjXue.gameObject.SetActive (true);
			gjLan.gameObject.SetActive (true);
			gjLan.transform.parent.FindChild ("info").gameObject.SetActive (true);
			gjLan.transform.parent.FindChild ("Shadow").gameObject.SetActive (true);
			gobackPostion (gonggJiImg, defaultParent.position).SetDelay (waitAll).OnComplete (
				delegate() {
					gonggJiImg.SetParent (defaultParent);
					// StartCoroutine runs waitAnimOver up to its first yield at once, so the
					// victims are back under their old parents before the loop below runs, and
					// animOver fires 0.2 s later.
					StartCoroutine(waitAnimOver(0.2f));
					setjhTxtAnim(gjData ["jh"].ToString (),gjXue);
					for (int i = 0; i < beAttackTranform.Count; i++) {
						beAttackTranform [i].SetParent (beAttackOldParent [i]);
					}
					beAttackTranform.Clear ();
					beAttackOldParent.Clear ();
					animView.GetComponent<Image> ().DOColor (new Color (0f, 0f, 0f, 0f), 0.4f);
				}
			);
		}
	}
	/// <summary>
	/// 播动画总时间和回调
	/// </summary>
	/// <returns></returns>
	public IEnumerator waitAnimOver(float time)
	{
		// Puts every victim back under its recorded parent, clears both lists and fades the
		// backdrop, then raises animOver after the given delay.
		for (int i = 0; i < beAttackTranform.Count; i++) {
			beAttackTranform [i].SetParent (beAttackOldParent [i]);
		}
		beAttackTranform.Clear ();
		beAttackOldParent.Clear ();
		backBg.DOColor (new Color (0f, 0f, 0f, 0f), 0.4f);
		yield return new WaitForSeconds (time);
		animOver();
	}
	/// <summary>
	/// 怪物死亡动画
	/// </summary>
	/// <returns></returns>
	IEnumerator Death(RectTransform Rt,Transform T,Slider S)
	{
		// After 0.26 s the attacker is moved back under its home parent without a return tween,
		// its info icon reappears, and the turn ends 1 s later.
		yield return new WaitForSeconds (0.26f);
		Rt.SetParent (T);
		S.transform.parent.FindChild ("info").gameObject.SetActive (true);
		StartCoroutine(waitAnimOver(1f));
	}
    /// <summary>
    /// 复活时恢复怪物显示和位置
    /// </summary>
    /// <param name="tagImg"></param>
    /// <returns></returns>
    IEnumerator goFuHuo(Image tagImg,float time,int bgj,bool isPlayer2)
	{
		// After the delay, the bars reappear, the sprite returns to the model stored in lostModles
		// (an entry must exist for this image), and the image moves back to its recorded home
		// position over 0.2 s.
		yield return new WaitForSeconds (time);
		tagImg.transform.FindChild ("shengming").gameObject.SetActive (true);
		tagImg.transform.FindChild ("mofa").gameObject.SetActive (true);
		Sprite tempSprite = JhUtils.getMonseterModel (lostModles [tagImg]);
        tagImg.overrideSprite = tempSprite;
        tagImg.rectTransform.DOMove(pkPostion[tagImg], 0.2f);
	}
	/// <summary>
	/// 倍攻和普通死亡
	/// </summary>
	public void setDeath(Slider gjxue,Slider gjlan,Image temImg,int iszhaohuan, float wait,int pos,bool isLeft)
	{
		// Plays the death after a delay so it lines up with the damage number.
		StartCoroutine(setDeathIE(gjxue,gjlan,temImg,iszhaohuan,wait,pos,isLeft));
	}
	IEnumerator setDeathIE(Slider gjxue,Slider gjlan,Image temImg,int iszhaohuan, float wait,int pos,bool isLeft)
	{
		yield return new WaitForSeconds (wait);
		// The sprite becomes the death icon and the bars and shadow are hidden. A summoned monster
		// (iszhaohuan 1) is hidden entirely.
		temImg.overrideSprite = deathIcon;
		gjxue.gameObject.SetActive (false);
		gjlan.gameObject.SetActive (false);
		gjlan.transform.parent.FindChild ("Shadow").gameObject.SetActive (false);
		if (iszhaohuan == 1) {
			temImg.gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// 开始动画攻防
	/// </summary>
	/// <param name="gongji"></param>
	/// <param name="gjData"></param>
	/// <param name="bgjdata"></param>
	/// <param name="gjIsPlayer2"></param>
	public void startAttack(int gongji,JsonData gjData,JsonData bgjdata,bool gjIsPlayer2=true)
	{
		RectTransform bgjUI = null;
		Image bgjImg = null;
		Slider bgjXue = null;
		Slider bgjMofa = null;
		// The first victim in bgjdata decides which grid's middle slot acts as the centre target,
		// and which image and sliders goAkAnim receives. bgjPlayer 1 is the left grid and any
		// other value the right.
		int bgj=int.Parse(bgjdata[0]["bgjP"].ToString());
		int bgjPlayer=int.Parse(bgjdata[0]["bgjPlayer"].ToString());
		if (bgjPlayer == 1)
		{
			bgjImg = lefts[bgj - 1];
			bgjUI = leftCenterImg;
			bgjXue = leftXueTiaos [bgj - 1];
			bgjMofa = leftMoTiaos [bgj - 1];
		}
		else
		{
			bgjImg = rights[bgj - 1];
			bgjUI = rightCentImg;
			bgjXue = rightXueTiaos [bgj - 1];
			bgjMofa = rightMoTiaos [bgj - 1];
		}
		RectTransform gonJUI=null;
		Slider gjlan;
		Slider gjxue;
		string wuQi;
		if (!gjIsPlayer2)
		{
			gonJUI=lefts[gongji-1].rectTransform;
			gjlan = leftMoTiaos [gongji - 1];
			gjxue = leftXueTiaos [gongji - 1];
			wuQi = leftsWuQi [gongji - 1];
		}
		else
		{
			gjlan=rightMoTiaos[gongji-1];
			gonJUI=rights[gongji-1].rectTransform;
			gjxue = rightXueTiaos [gongji - 1];
			wuQi = rightsWuQi [gongji - 1];
		}
		// The attacker's bars stay hidden during the animation and are shown again by animAk on
		// the return path.
		gjlan.gameObject.SetActive (false);
		gjxue.gameObject.SetActive (false);
		//记录父物体
		Transform parent = gonJUI.parent;
		//攻击图显示在置顶
		if (gjIsPlayer2)
		{
			animView.transform.localScale = new Vector3 (-1f, 1f, 1f);
		}
		else
		{
			animView.transform.localScale = new Vector3 (1f, 1f, 1f);
		}
		// The attacker moves under animView after its mirroring is set, so forward local moves in
		// the weapon routines point toward the enemy.
		gonJUI.SetParent (animView);
		//隐藏信息小图标
		gjlan.transform.parent.FindChild ("info").gameObject.SetActive (false);
		// A target other than "diren" turns off recoil for the whole attack, because this flag
		// becomes the isShanghai argument used by the damage and recoil code.
		bool isNearFight=true;
		if (gjData ["mubiao"].ToString() != "diren") {
			isNearFight=false;
		}

		float time = 0f;
		float huiheTime = 0f;
		//判断被动技能
		int shanghaiType = JHJsonUtils.optionInt (gjData, "shanghaiType");
		JsonData huiHeSills = gjData ["huiHeSills"];
		// Turn-start passives: each shows the beiDong effect and its name 0.8 s apart. "jinghua"
		// removes the listed buffs from the attacker, each of which must exist. "zengyi" adds mana
		// directly, or shows a heal and raises health after i seconds.
		for (int i = 0; i < huiHeSills.Count; i++) {
			BeiDongEffect (gonJUI);
			StartCoroutine (showSkNameTool (i * 0.8f, gonJUI.position, huiHeSills [i] ["name"].ToString (), huiHeSills [i] ["id"].ToString ()));
			if (huiHeSills [i] ["action"].ToString () == "jinghua") {
				JsonData clrearBuffName = JHJsonUtils.optionJson (huiHeSills [i], "clrearBuffName");
				if (clrearBuffName == null) {
					continue;
				}
				Dictionary<string,BuffData> buderMf = gonJUI.GetComponent<BuffModel> ().buffs;
				for (int j = 0; j < clrearBuffName.Count; j++) {
					BuffData tempBuff = buderMf [clrearBuffName [j].ToString ()];
					buderMf.Remove (clrearBuffName [j].ToString ());
					tempBuff.deleteRes ();
				}
			}
			if (huiHeSills [i] ["action"].ToString () == "zengyi") {
				if (huiHeSills [i] ["shziduan"].ToString () == "mofa") {
					int valM = JHJsonUtils.optionInt (huiHeSills [i], "zengyiVal");
					gjlan.value += valM;
				}
				if (huiHeSills [i] ["shziduan"].ToString () == "shengming") {
					int valX = JHJsonUtils.optionInt (huiHeSills [i], "zengyiVal");
					showShanghai (gjIsPlayer2, valX + "", gonJUI, gjxue, (int)gjxue.value + valX,false,false,i,true);
				}

			}
		}
		// Passive names at turn start take 0.8 s each, and the names queued after them start at
		// this offset.
		huiheTime = huiHeSills.Count * 0.8f;

			JsonData beigongjiTJ = gjData ["beiGjTji"];
		// Names of the attacker's hit-triggered passives follow at 0.8 s intervals. The same array
		// becomes the skills argument whose count delays the movement in goAkAnim.
		for (int i = 0; i < beigongjiTJ.Count; i++) {
			BeiDongEffect (gonJUI);
			StartCoroutine (showSkNameTool (i * 0.8f + huiheTime, gonJUI.position, beigongjiTJ [i] ["name"].ToString (), beigongjiTJ [i] ["skId"].ToString ()));
		}

		int shanghaiType2 = JHJsonUtils.optionInt (gjData, "shanghaiType");
		// A skill attack reads its damage delay shTime and shows its name after all passives. With
		// 2 turn-start passives and 1 hit-triggered passive, the names appear at 0, 0.8 and 1.6 s
		// and the skill name at 2.4 s.
		if(shanghaiType2 != 0)
		{
			time = float.Parse(gjData ["shTime"].ToString ());
			StartCoroutine(showSkNameTool(beigongjiTJ.Count * 0.8f + huiheTime,gonJUI.position, gjData ["skName"].ToString (), gjData ["skId"].ToString ()));
		}

		//动画移动方式1=攻击时不移动,2=移动,3=闪现
		int atType=int.Parse(gjData["atType"].ToString());
		
		// The attacker's mana drops to its new absolute value before the movement begins.
		gjlan.value = int.Parse(gjData ["mofa"].ToString());
		goAkAnim (huiheTime, parent, shanghaiType,gonJUI,beigongjiTJ, atType, gjlan, gjxue, time, gjData, bgjUI, bgjdata, gjIsPlayer2, isNearFight, bgjImg, bgjXue, bgjMofa, gongji, wuQi);
		
	}
	/// <summary>
	/// 设置字体动态
	/// </summary>
	private void setjhTxtAnim(string str,Slider xue)
	{
		// Shows the text under the "jh" child of the health slider and scales it down from 3x to
		// its normal size over 0.7 s.
		Text tx=xue.transform.FindChild("jh").GetChild(0).GetComponent<UnityEngine.UI.Text> () as Text;
		tx.text = str;
		tx.transform.DOScale (3, 0.7f).From ();
	}
}
