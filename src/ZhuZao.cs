/*
 * Runs the forge panel in two modes: casting merges five equipment items of one grade, and fusing
 * merges two identical genes. addWuPin opens a picker for a slot. refreshUI lists eligible
 * inventory items, and a click goes through showWpInfo to selectedWupin, which toggles the item in
 * tempSubmitDic under a free slot index. enterClick copies those picks into submitDic, which maps
 * slot index to inventory key, and fills the slot icons. goHeCheng sends the submitted ids, and
 * rongLian_resultHandler updates the local inventory and plays the casting or fusing effect.
 * currentLv and currentJYId narrow the picker to the grade or gene of the first pick, and reLoad
 * resets all of this state.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class ZhuZao : MonoBehaviour
{
    public AudioClip datieAudio;//打铁
    Button castingBt;//铸造
    Button fuseBt;//合成
    Image castingBtImage;
    Image fuseBtImage;

    Text tipText;//提示
    Text submitBtText;//提示
    Image MonImage;

    GameObject castingListPanel;//铸造列表
    GameObject fuseListPanel;//合成列表
    Image resultJiYin;//合成结果

    Text ShuXing;

    GameObject Effect;//特效
    GameObject effectMask;//特效遮罩

    public AudioClip successAudio;
    /// <summary>
    /// Grade of the first picked equipment, or -1 for no filter. refreshUI hides other grades, and
    /// enterClick uses it to pick the gold cost.
    /// </summary>
    private int currentLv = -1;
    /// <summary>
    /// Gene template id of the first pick, or empty for no filter; in fusing mode refreshUI lists
    /// only genes with this wpId.
    /// </summary>
    private string currentJYId = string.Empty;
    /// <summary>
    /// True in casting mode and false in fusing mode. It chooses the slot array, item type, filter,
    /// endpoint and effect.
    /// </summary>
    private bool isZhuangBei = true;

	public Image[] addZBButtons;
    public Image[] addJYButtons;
	//提交装备列表
	public Dictionary<int,string> submitDic = new Dictionary<int, string>();
    /// <summary>
    /// Shows the gold cost set by enterClick; reLoad resets it to a placeholder.
    /// </summary>
    public Text needGodTxt;

    //选择装备组件

    public GameObject selectZbGm;
	public Sprite defaultWpIcon;
	public Sprite defaultOverImg;
	public Image overImg;
	public Text nameTxt;
	public Text pingjiaTxt;
	public Text desTxt;
	//临时保存选择的武品Id
	public Dictionary<int,string> tempSubmitDic = new Dictionary<int,string>();
	/// <summary>
	/// uWpId of the item last clicked in the picker; showWpInfo sets it, and opening the picker
	/// resets it to "-1".
	/// </summary>
	public string currentWpId= "-1";
	public Transform  wuPinParent;
	public WuPinGmselect wpItem;

	/// <summary>
	/// Slot index the next pick goes into. addWuPin sets it to the clicked slot, and selectedWupin
	/// moves it past taken slots; it is -1 when no slot is targeted.
	/// </summary>
	private int temp_Index =-1;

    void Start()
    {
        // All child paths are resolved once here, and later methods use these references directly,
        // so they rely on Start having run.
        castingBt = transform.FindChild("Synthesis/castingBt").GetComponent<Button>();
        fuseBt = transform.FindChild("Synthesis/fuseBt").GetComponent<Button>();

        castingBtImage = castingBt.GetComponent<Image>();
        fuseBtImage = fuseBt.GetComponent<Image>();

        tipText = transform.FindChild("Synthesis/shuoming/shuoming").GetComponent<Text>();
        submitBtText = transform.FindChild("Synthesis/submit/Text").GetComponent<Text>();
        MonImage = transform.FindChild("Synthesis/MonImage").GetComponent<Image>();

        castingListPanel = transform.FindChild("Synthesis/castingList").gameObject;
        fuseListPanel = transform.FindChild("Synthesis/fuseList").gameObject;

        // Loops the image's vertical scale between its start value and 1.05, two seconds each way,
        // forever.
        MonImage.rectTransform.DOScaleY(1.05f, 2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
        MonImage.overrideSprite = JhUtils.getMonseterModel("12");

        resultJiYin = fuseListPanel.transform.FindChild("result/zb2").GetComponent<Image>();
		
        castingBt.onClick.AddListener(Casting);
        fuseBt.onClick.AddListener(Fuse);

		ShuXing = transform.FindChild("Synthesis/ShuXing").GetComponent<Text>();

		Effect = transform.FindChild("Synthesis/Effect").gameObject;
        effectMask = transform.FindChild("Synthesis/EffectMask").gameObject;

    }

    /// <summary>
    /// 切换合成
    /// </summary>
    void Fuse()
    {
        // The active tab is drawn white and 200 tall and the other grey and 165 tall, animated
        // over 0.3 s. reLoad then drops any slots picked in the other mode.
        isZhuangBei = false;

        castingBtImage.DOColor(new Color(90 / 255.0f, 90 / 255.0f, 90 / 255.0f, 1), 0.3f);
        castingBtImage.rectTransform.DOSizeDelta(new Vector2(60, 165), 0.3f, false);

        fuseBtImage.DOColor(new Color(1, 1, 1, 1), 0.3f);
        fuseBtImage.rectTransform.DOSizeDelta(new Vector2(60, 200), 0.3f, false);

        castingListPanel.SetActive(false);
        fuseListPanel.SetActive(true);

        submitBtText.text = "融合";

        tipText.text = "合成说明:\n"+"\u0003\u0003\u0003"+"\n"+"使用相同的两个基因进行融合，可以合成一个新的同种基因，有概率出现新技能，且有低概率获得双技能(商店购买的基因无法融合)。";

        reLoad();
        }

    /// <summary>
    /// 切换铸造
    /// </summary>
    void Casting()
    {
        // Same steps as Fuse with the tabs swapped; reLoad clears slots filled while fusing.
        isZhuangBei = true;

        castingBtImage.DOColor(new Color(1, 1, 1, 1), 0.3f);
        castingBtImage.rectTransform.DOSizeDelta(new Vector2(60, 200), 0.3f, false);

        fuseBtImage.DOColor(new Color(90 / 255.0f, 90 / 255.0f, 90 / 255.0f, 1), 0.3f);
        fuseBtImage.rectTransform.DOSizeDelta(new Vector2(60, 165), 0.3f, false);

        castingListPanel.SetActive(true);
        fuseListPanel.SetActive(false);

        submitBtText.text = "铸造";

        tipText.text = "合成说明:\n"+"\n"+"使用5个同等级的装备，可以合成一个随机该等级装备，有概率提升装备等级(无法提升到SSS)。";

        reLoad();

    }
    
    /// <summary>
    /// 提交合成
    /// </summary>
    public void goHeCheng()
    {
		// Casting needs five submitted items and fusing needs two; fewer are refused with a
		// message before any request is made.
		if(isZhuangBei)
		{
			if(submitDic.Count<5)
			{
				AppGlobal.UM.messageRect.showMessage("请添加满5个同等级材料");
				return;
			}
		}else
		{
			if(submitDic.Count<2)
			{
				AppGlobal.UM.messageRect.showMessage("请添加2相同基因");
				return;
			}

		}
		string temp_Id = string.Empty;
		// Reads slots 0 to Count-1, so all those keys must be present in submitDic. Five items a
		// to e give "a|b|c|d|e|", with a trailing separator.
		for(int i = 0;i<submitDic.Count;i++)
		{
			temp_Id += submitDic[i]+"|";
		}
        AppGlobal.UM.playAudio(datieAudio, false);
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm post_fm = new WWWForm();
        // Both modes post the same encrypted field to different endpoints and share one reply
        // handler, which tells them apart with isZhuangBei.
        if (isZhuangBei)
        {
            //铸造装备
			post_fm.AddField("wpInfo", JHCodeUtil.Encrypt(temp_Id,AppGlobal.MMKey));
            hu.resultHandler += rongLian_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.rongLian, post_fm);
        }
        else
        {
			post_fm.AddField("wpInfo", JHCodeUtil.Encrypt(temp_Id,AppGlobal.MMKey));
            hu.resultHandler += rongLian_resultHandler;
            hu.post(AppGlobal.SERVER_IP + ServerAction.rongLianJy, post_fm);
        }

    }

    //合成回调
    private void rongLian_resultHandler(WWW www, JsonData jd)
    {

        // The server message shows for both success and refusal; only state "1" changes local
        // data.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {

            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {

            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
			// Submitted items are removed from the local inventory and the new one is added before
			// the effect starts. The effect's reLoad clears submitDic, and the effect looks the
			// new item up in the inventory.
			foreach(string t in submitDic.Values)
			{
				JHDataTools.removeUserWuPin(t,1);
			}
			JHDataTools.addUserWuPin(jd["wpData"]);
            //开始特效
            effectMask.SetActive(true);
            if (isZhuangBei)
            {//铸造
                StartCoroutine(CastingEffect(jd["wpData"]));
            }
            else
            {//合成

                StartCoroutine(FuseEffect(jd["wpData"]));
            }

            // The gold display takes the new balance from the reply.
            AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();
            AppGlobal.UM.playAudio(successAudio, false);
        }
    }

    //铸造特效
    private IEnumerator CastingEffect(JsonData wuPinId)
    {
        // Slots clear after 0.5 s, and the result icon and stats appear 0.7 s later. After another
        // 1 s, the effect and the mask turned on by the reply handler are hidden, 2.2 s in all.
        Effect.SetActive(true);

        Effect.transform.FindChild("List1").gameObject.SetActive(true);
        Effect.transform.FindChild("List3").gameObject.SetActive(true);
        Effect.transform.FindChild("List5").gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        reLoad();
        yield return new WaitForSeconds(0.7f);
        // wuPinId is the whole wpData object: wupinId picks the icon, and id is the inventory key
        // the handler just added.
        overImg.overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString(),false);

        WupinData wd = UserInfoJH.userWupinList[wuPinId["id"].ToString()];
        
        
        ShuXing.text = "<color=yellow><size=28>"+wd.name+"【"+JhDataInfo.getZhuangBeiPinJi(wd.wpLevel)+"】</size></color>\n"+JHDataTools.getZhuangBeiShuXing(wd);
        yield return new WaitForSeconds(1f);

        Effect.SetActive(false);
        effectMask.SetActive(false);
    }

    //合成特效
    private IEnumerator FuseEffect(JsonData wuPinId)
    {
        // Same timeline as CastingEffect, but the three List children are hidden, the result goes
        // into the gene result image and no grade is shown.
        Effect.SetActive(true);

        Effect.transform.FindChild("List1").gameObject.SetActive(false);
        Effect.transform.FindChild("List3").gameObject.SetActive(false);
        Effect.transform.FindChild("List5").gameObject.SetActive(false);

        yield return new WaitForSeconds(0.5f);
        reLoad();
        yield return new WaitForSeconds(0.7f);
        resultJiYin.overrideSprite = JhUtils.getWuPiIcon(wuPinId["wupinId"].ToString(), false);

        WupinData wd = UserInfoJH.userWupinList[wuPinId["id"].ToString()];
        ShuXing.text ="<color=yellow><size=28>"+wd.name+"</size></color>\n"+ JHDataTools.getZhuangBeiShuXing(wd);

        yield return new WaitForSeconds(1f);

        Effect.SetActive(false);
        effectMask.SetActive(false);
    }

    public void addWuPin(int index)
    {
		// Any click on a slot first clears the previous result preview.
		overImg.overrideSprite = defaultOverImg;
        resultJiYin.overrideSprite = defaultOverImg;
		ShuXing.text = string.Empty;
		// Clicking a filled slot empties it in both dictionaries; once no slot remains filled, the
		// grade and gene filters are lifted.
		if(submitDic.ContainsKey(index))
		{
            submitDic.Remove(index);
			tempSubmitDic.Remove(index);
            if (isZhuangBei)
            {
                addZBButtons[index].overrideSprite = defaultWpIcon;
            }
            else
            {
                addJYButtons[index].overrideSprite = defaultWpIcon;
            }
            if (submitDic.Count == 0)
            {
                currentLv = -1;
                currentJYId = string.Empty;
            }
            return;
		}
		// An empty slot becomes the target for the next pick, unless an unconfirmed pick already
		// holds it, in which case temp_Index stays as it is.
		if(!tempSubmitDic.ContainsKey(index))
		{
			this.temp_Index = index;
		}
		initSelectZb();
    }

    void OnDisable()
    {
        // Leaving the panel discards all picks and submitted slots.
        reLoad();
    }

    //重新加载模型
    public void reLoad()
    {
        // Resets every slot, the preview, detail texts, filters and both dictionaries. Mode
        // switches, OnDisable, closeSelectZb and both effects call it.
        needGodTxt.text = "需要：-金币";
        currentLv = -1;
        currentJYId = string.Empty;
		submitDic.Clear();
		for(int i = 0;i<addZBButtons.Length;i++)
		{
			addZBButtons[i].overrideSprite = defaultWpIcon;
		}
        for (int j = 0; j < addJYButtons.Length; j++)
        {
            addJYButtons[j].overrideSprite = defaultWpIcon;
        }
		overImg.overrideSprite = defaultOverImg;
        resultJiYin.overrideSprite = defaultOverImg;
		ShuXing.text = string.Empty;
		tempSubmitDic.Clear();
		this.temp_Index = -1;
		nameTxt.text = "名称";
		desTxt.text = "描述";
		pingjiaTxt.text = "-";
		tempSubmitDic.Clear();
    }

	//初始化选择装备
	private void initSelectZb()
	{
		// Opens the picker and clears the detail selection before listing items.
		AppGlobal.UM.setActiveForAnim(selectZbGm,true,0,true);
        currentWpId = "-1";
		refreshUI();
	}
	//选择装备
	private void selectedWupin(string WuPinId)
	{
		// Clicking an already picked item unpicks it: the first slot found holding that id is
		// freed, and the filters lift when no pick is left.
		if(tempSubmitDic.ContainsValue(WuPinId))
		{
            //取消选择
			//去掉其中一个武品
            int removeKey =0;
			foreach(int k in tempSubmitDic.Keys)
			{
                if (tempSubmitDic[k].Equals( WuPinId))
                {
                    removeKey = k;
                    break;
                }				
			}
            tempSubmitDic.Remove(removeKey);
            if (tempSubmitDic.Count == 0)
            {
                currentLv = -1;
                currentJYId = string.Empty;
            }
		}else
		{//添加
            // A new pick is refused when the slots are full. Otherwise temp_Index moves forward
            // past taken slots and wraps to 0: with five slots, temp_Index 3 and slots 3 and 4
            // taken, it goes to 4, then wraps to 0. The loop is capped at five steps in casting
            // and two in fusing.
            if (isZhuangBei)
            {
                if (tempSubmitDic.Count >= addZBButtons.Length)
                {
                    AppGlobal.UM.messageRect.showMessage("不能超过5个材料!");
                    return;
                }
                if (tempSubmitDic.Count < addZBButtons.Length)
                {
                    for (int i = 0; tempSubmitDic.ContainsKey(temp_Index) && i < 5; i++)
                    {
                        temp_Index++;
                        if (temp_Index >= addZBButtons.Length)
                        {
                            temp_Index = 0;
                        }
                    }
                }
            }
            else
            {
                if (tempSubmitDic.Count >= addJYButtons.Length)
                {
                    AppGlobal.UM.messageRect.showMessage("不能超过2个基因!");
                    return;
                }
                if (tempSubmitDic.Count < addJYButtons.Length)
                {
                    for (int i = 0; tempSubmitDic.ContainsKey(temp_Index) && i < 2; i++)
                    {
                        temp_Index++;
                        if (temp_Index >= addJYButtons.Length)
                        {
                            temp_Index = 0;
                        }
                    }
                }
            }
			tempSubmitDic.Add(temp_Index,WuPinId);
		}
		refreshUI();
	}

    //刷新界面
    private void refreshUI()
    {
        // Rebuilds the picker list from the whole inventory on every call, so it reflects the
        // current filters and pick markers.
        JhDataInfo.clearAllGm(wuPinParent);
        if (isZhuangBei)
        {
            //添加装备
            foreach (WupinData w in UserInfoJH.userWupinList.Values)
            {
                // In casting mode, only equipment whose guaiWuId is "0" and that is not already in
                // a slot is listed, limited to currentLv once that is set.
                if (currentLv != -1 && currentLv != w.wpLevel)
                {
                    continue;
                }
                if (w.type == "装备" && w.guaiWuId == "0" && !submitDic.ContainsValue(w.uWpId))
                {
                    //添加
                    WuPinGmselect wgm = UnityEngine.Object.Instantiate(wpItem);
                    wgm.transform.SetParent(wuPinParent, false);
                    wgm.wpNum.text = JhDataInfo.getZhuangBeiPinJi(w.wpLevel);
                    wgm.wpBt.image.sprite = JhUtils.getWuPiIcon(w.wpId,false);
                    if (tempSubmitDic.ContainsValue(w.uWpId))
                    { 
						//显示己选择
                        wgm.selected.gameObject.SetActive(true); 
					}else
                    {
                        wgm.selected.gameObject.SetActive(false);
					}
                    // Copied into a local declared inside the loop, so each button's delegate
                    // captures its own item rather than the loop variable.
                    WupinData wd = w;
                    wgm.wpBt.onClick.AddListener(
                    delegate()
                    {
						this.showWpInfo(wd);
                    });
                }
            }
        }
        else
        {
            foreach (WupinData jy in UserInfoJH.userWupinList.Values)
            {
                // In fusing mode the list is limited to genes with the first pick's wpId, so both
                // slots hold the same gene.
                if(currentJYId!= string.Empty && currentJYId != jy.wpId)
                {continue;}
                if (jy.type == "基因" && jy.guaiWuId == "0" && !submitDic.ContainsValue(jy.uWpId))
                {
                    //添加
                    WuPinGmselect wgm = UnityEngine.Object.Instantiate(wpItem);
                    wgm.transform.SetParent(wuPinParent, false);
                    wgm.wpNum.text = string.Empty;
                    wgm.jYname.gameObject.SetActive(true);
                    wgm.jYname.text = jy.name;
                    wgm.wpBt.image.sprite = JhUtils.getWuPiIcon(jy.wpId, false);
                    if (tempSubmitDic.ContainsValue(jy.uWpId))
                    { 
						//显示己选择
						wgm.selected.gameObject.SetActive(true); 
					}else
                    {
						wgm.selected.gameObject.SetActive(false);
					}
                    WupinData wd = jy;
                    
                    wgm.wpBt.onClick.AddListener(
                        delegate()
                    {
                        // Genes with gouMaiGod above 0 stay in the list, but clicking them shows a
                        // refusal instead of picking them.
                        if (wd.gouMaiGod > 0)
                        {
                            AppGlobal.UM.messageRect.showMessage("该基因为商店购买的基因，无法参与合成操作!");
                            return;
                        }
						this.showWpInfo(wd);
					});
                }
            }
        }
    }

	//显示武品信息
	private void showWpInfo(WupinData wdd)
	{
		// Sets the filters from the clicked item before toggling it, so the next refreshUI shows
		// only items of the same grade and, in fusing mode, the same gene.
		this.currentWpId = wdd.uWpId;
        currentJYId = wdd.wpId;
		//name and pingji
		nameTxt.text = wdd.name;
        if (isZhuangBei)
        {
            pingjiaTxt.text = JhDataInfo.getZhuangBeiPinJi(wdd.wpLevel);
        }else
        {
            pingjiaTxt.text = string.Empty;
        }
		string s = JHDataTools.getZhuangBeiShuXing(wdd);
		desTxt.text = wdd.description+"\n<color=#0EFF00FF>"+s+"</color>";
        // Reads the grade from the inventory by the item's uWpId, the key both dictionaries store.
        currentLv = UserInfoJH.userWupinList[currentWpId].wpLevel;
		selectedWupin(currentWpId);
	}

	//关闭选中面板
	public void closeSelectZb()
	{
		// Closing the picker without confirming calls reLoad, which also empties slots confirmed
		// earlier.
		selectZbGm.SetActive(false);
		JhDataInfo.clearAllGm(wuPinParent);
		reLoad();	
	}

	//确认添加
	public void enterClick()
	{
		//提交选中的武品
		if(tempSubmitDic.Count==0)
		{
			AppGlobal.UM.messageRect.showMessage("请选择要添加的装备");
			return;
		}
		// Picks whose slot is already submitted are skipped. The rest are copied, and their slot
		// icons are set from the inventory entry's wpId.
		foreach(KeyValuePair<int,string> temp in tempSubmitDic)
		{
			if(!submitDic.ContainsKey(temp.Key))
			{
				submitDic.Add(temp.Key,temp.Value);
                if (isZhuangBei)
                {
                    addZBButtons[temp.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[temp.Value].wpId, false);
                }
                else
                {
                    addJYButtons[temp.Key].overrideSprite = JhUtils.getWuPiIcon(UserInfoJH.userWupinList[temp.Value].wpId, false);
                }
			}
		}
        // Casting cost comes from a table indexed by grade minus one, so currentLv must be 1 to 6;
        // grade 3 gives 5000 gold. Fusing costs a fixed 10000.
        if (isZhuangBei)
        {
            int[] gg = { 300, 3000, 5000, 20000, 60000, 200000 };
            needGodTxt.text = "需要:" + gg[currentLv - 1] + "金币";
        }else
        {
            needGodTxt.text = "需要:" + 10000 + "金币";
        }
		selectZbGm.SetActive(false);
		JhDataInfo.clearAllGm(wuPinParent);
	}

}
