/*
 * Drives a shop panel that loads item lists and player-listed monster lists from the server,
 * builds one row per entry under itemContent, and posts purchases. Each request follows one
 * pattern: show the loading overlay, encrypt every form field with AppGlobal.MMKey and post; a
 * result handler then closes the overlay and stops on a network error or null JSON. Rows alternate
 * between two templates. Clicking a row stores that row's id and Text references in fields that
 * the later purchase call and its handler read. isZuanshi, set by select, decides both how prices
 * are shown and which purchase endpoint is used.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using System;
using LitJson;
using Random = System.Random;

public class ShopManager : MonoBehaviour
{
	public UIUtilManager UM;
	/// <summary>
	/// True when the last select call chose the zuanshi list; hu_resultHandler, goumai and
	/// goumai_resultHandler all read it, so it must stay the same between loading a list and buying
	/// from it.
	/// </summary>
	private bool isZuanshi;
	private int currentPage;
	/// <summary>
	/// Entry count of the last monster page received; nextPage uses it to decide whether to wrap
	/// back to page 0.
	/// </summary>
	private int lostMoItemCount;

	public GameObject saiXuanGm;
	public Text saiXuanTagTxt;
	public GameObject canPaiMaiLqGm;

	public ShopMonsterInfo SMI;
	public string currentUserMid;
	public GameObject chongZhiGm;
	/// <summary>
	/// List type requested whenever the panel is enabled; showShop sets it before enabling.
	/// </summary>
	private string action="daoju";// zuanshi
    void OnEnable()
    {
        // Every enable reloads the list for the stored action, so the rows are fetched again each
        // time the panel reappears.
        init();
    }
    void OnDisable()
    {
    }

    public void init()
    {
        // Reset to gold here, though select sets it again right away from the type it is given.
        isZuanshi = false;
        select(action);
    }

    /// <summary>
    /// Only records which list to load; the request is sent by select through OnEnable, which Unity
    /// runs only when the object goes from disabled to enabled.
    /// </summary>
    public void showShop(bool isZuanshi)
    {
        if (isZuanshi)
        {
            action = "zuanshi";
        }
        else {
            action = "daoju";
        }
        UM.setActiveForAnim(gameObject, true, 0,false);
    }
    public void nextPage()
    {
        // A page that came back with fewer than 20 entries is treated as the last one, so the
        // counter wraps to 0 and a message is shown before loading. Example: page 2 returned 13
        // entries, so the next call loads page 0 instead of page 3.
        currentPage++;
        if (lostMoItemCount < 20)
        {
            currentPage = 0;
            UM.messageRect.showMessage("已经没有更多了");
        }
        monsterClick(currentPage);
    }

   /// <summary>
   /// Order code sent with every monster page request; it starts at 8, whose label in saiXuan is
   /// the same text crrentType starts with.
   /// </summary>
   int orderByType=8;
    string crrentType = "全部";
    public void saiXuan(int type) {
        saiXuanGm.SetActive(false);
        orderByType = type;
        // The request goes out with the new orderByType before the label changes; monsterClick
        // writes the label from the old crrentType, and the switch below then overwrites it.
        monsterClick(0);
        switch (type)
        {
            case 0:
                saiXuanTagTxt.text = "我的";
                break;
            case 1:
                saiXuanTagTxt.text = "异形";
                break;
            case 2:
                saiXuanTagTxt.text = "评分↓";
                break;
            case 3:
                saiXuanTagTxt.text = "评分↑";
                break;
            case 4:
                saiXuanTagTxt.text = "价格↓";
                break;
            case 5:
                saiXuanTagTxt.text = "价格↑";
                break;
            case 6:
                saiXuanTagTxt.text = "等级↓";
                break;
            case 7:
                saiXuanTagTxt.text = "等级↑";
                break;
            case 8:
                saiXuanTagTxt.text = "全部";
                break;
            case 9:
                saiXuanTagTxt.text = "龙族";
                break;
            case 10:
                saiXuanTagTxt.text = "娜迦";
                break;
            case 11:
                saiXuanTagTxt.text = "兽族";
                break;
            case 12:
                saiXuanTagTxt.text = "精灵";
                break;
            case 13:
                saiXuanTagTxt.text = "亡灵";
                break;
            case 14:
                saiXuanTagTxt.text = "巨岩";
                break;
			case 15:
				saiXuanTagTxt.text = "普通";
				break;

        }
        
        // The label is read back into crrentType so that monsterClick can add the page number to
        // it on later loads, e.g. page index 1 shows as the label followed by (2).
        crrentType= saiXuanTagTxt.text;
    }

	public GameObject title1;
	public GameObject title2;
	public ShopItemData shopItem;
	public ShopItemData shopItem2;
	public Transform itemContent;
    /// <summary>
    /// 购买猎豹
    /// </summary>
    public void monsterItemClick() {
		title1.SetActive(false);
		title2.SetActive(true);
        // Switches the header to the monster view and loads the first page with order code 8.
        saiXuan(8);
    }
    public void monsterClick(int page)
    {
		pgTitleShowObj.SetActive(false);
        UM.playBtClickAudio("click");
        currentPage = page;
        // Page numbers are shown one-based while currentPage stays zero-based.
        saiXuanTagTxt.text =crrentType+ "(" + (currentPage + 1)+")";
        UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("page", JHCodeUtil.Encrypt(currentPage.ToString(), AppGlobal.MMKey));
        form.AddField("orderByType", JHCodeUtil.Encrypt(orderByType.ToString(), AppGlobal.MMKey));

        httpUtil.resultHandler += this.huMo_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getShopMonList, form);
    }

    private void huMo_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        // The claim button is shown only when canPaiMaiLq comes back as the string 1.
        if(jd["canPaiMaiLq"].ToString()== "1")
        {
            canPaiMaiLqGm.SetActive(true);
        }
        else
        {
            canPaiMaiLqGm.SetActive(false);
        }

        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs and every old row is removed.
        for (int i = 0; i < itemContent.childCount; i++)
        {
            Destroy(itemContent.GetChild(i).gameObject);
        }

        JsonData jdHuoban = jd["data"];
        ShopItemData sortItem = null;
        // The container stays hidden while rows are built and is shown again through
        // setActiveForAnim at the end.
        itemContent.gameObject.SetActive(false);
        lostMoItemCount = jdHuoban.Count;
        if (lostMoItemCount == 0)
        {
            currentPage = 0;
            UM.messageRect.showMessage("已经没有更多了");
        }
        for (int i = 0; i < jdHuoban.Count; i++)
        {
            JsonData d = jdHuoban[i];
            // sortItem starts null, so the first row uses shopItem2 and the rest alternate:
            // shopItem2, shopItem, shopItem2, and so on.
            if (sortItem != shopItem2)
            {
                sortItem = shopItem2;
            }
            else
            {
                sortItem = shopItem;
            }

            ShopItemData item = Instantiate(sortItem);
            item.transform.SetParent(itemContent, false);

            Text nameTxt = item.nameTxt;

             Text goumaiTxt = item.goumai;
            Text maichuTxt = item.maichu;
            item.zhangfu.text= JhDataInfo.getPingJia(float.Parse(d["pingJia"].ToString()));

            Image img = item.wupinIcon;
            // Kept in a per-iteration local so each button's listener holds its own entry's id
            // rather than the last one.
            string mid =d["userMid"].ToString();
			Sprite sp = JhUtils.getMonseterIcon(d["mid"].ToString());

            img.overrideSprite = sp;
              string goumaiPriceTxt= d["price"].ToString();
            goumaiTxt.text = goumaiPriceTxt;

            nameTxt.text = d["name"].ToString() + "(" + d["level"] + ")";
            maichuTxt.text = d["nickName"].ToString();
            
            // The clicked entry's id stays in currentUserMid for goGouMaiMonster after SMI loads
            // its details.
            item.bt.onClick.AddListener(() =>
            {
                currentUserMid = mid;
                SMI.getMonsterInfo(mid);
            });
        }

        UM.setActiveForAnim(itemContent.gameObject, true, 0f,false);
    }

    private Text currentZhangfuTxt;
    private Text currentChushouTxt;
    private Text currentGouMaiTxt;
    public GameObject isJinBiIcon;
    public GameObject isZuanShiIcon;
    /// <summary>
    /// Resets the header and icons, sets isZuanshi from the type and requests that list;
    /// hu_resultHandler builds the rows. The value gushu also shows the pgTitleShowObj bar. Only
    /// zuanshi selects diamond pricing; every other type uses gold.
    /// </summary>
    public void select(string type)
    {
        UM.playBtClickAudio("click");
        canPaiMaiLqGm.SetActive(false);
        title2.SetActive (false);
		title1.SetActive(true);
        isJinBiIcon.SetActive(false);
		pgTitleShowObj.SetActive(false);
        if (type == "gushu")
        {
            pgTitleShowObj.SetActive(true);
			pgTagTxt.text="全部";
        }
        isZuanShiIcon.SetActive(false);
        if (type== "zuanshi")
        {
            isZuanshi = true;
            isZuanShiIcon.SetActive(true);
        }
        else
        {
            isJinBiIcon.SetActive(true);
            isZuanshi = false;
        }
        UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));
        httpUtil.resultHandler += this.hu_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getShopList, form);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
       
        for (int i = 0; i < itemContent.childCount; i++)
        {
            Destroy(itemContent.GetChild(i).gameObject);
        }

        JsonData jdHuoban = jd["data"];
        ShopItemData sortItem=null;
        itemContent.gameObject.SetActive(false);
        for (int i = 0; i < jdHuoban.Count; i++)
        {
            JsonData d = jdHuoban[i];
            if (sortItem != shopItem2)
            {
                sortItem = shopItem2;
            }
            else
            {
                sortItem = shopItem;
            }

            ShopItemData item = Instantiate(sortItem);
			item.transform.SetParent(itemContent, false);  

            Text name = item.nameTxt;

            Text goumai = item.goumai;
            Text chushou= item.maichu;
            Text zhangfu = item.zhangfu;

              Image img = item.wupinIcon;
            string wpId = d["wpid"].ToString();
            string wddType = d["typeId"].ToString();
            string skils= d["skils"].ToString();
            Sprite spWuPin = JhUtils.getWuPiIcon(wpId,false);

            // For gushu entries the icon comes from the skill id in the second '|'-separated part
            // of skils, so skils must have at least two parts. A value of -1 there means no skill,
            // and a fixed item icon is used instead.
            if (wddType=="gushu")
            {
                string skillId = skils.Split('|')[1];
                if (skillId != "-1")
                {
                       img.overrideSprite= JhUtils.getSkillIcon(skillId);
                }
                else
                {
					img.overrideSprite= JhUtils.getWuPiIcon("6001",true);
                }
            }
            else
            {
                img.overrideSprite = spWuPin;
            }

            string des = d["description"].ToString();
            
            name.text = d["name"].ToString();
            int jinbiPrice=0;
            // In gold mode the second price is 80% of price, truncated: a price of 125 shows 100,
            // and 99 shows 79. In diamond mode the zuanShi field is the price, and the chushou and
            // zhangfu texts keep the template's contents.
            if (!isZuanshi)
            {
                jinbiPrice = int.Parse(d["price"].ToString());
                chushou.text = ((int)(jinbiPrice * 0.8f)).ToString();
                zhangfu.text = d["zhangfu"].ToString() + "%";
            }
            else
            {
                jinbiPrice = int.Parse(d["zuanShi"].ToString());
            }
            goumai.text = jinbiPrice.ToString()+"";

            // Clicking a row fills infoPage and stores that row's Text objects and wpid, which
            // goumai and goumai_resultHandler use afterwards.
            item.bt.onClick.AddListener(() =>
            {
				wpCountTxt.gameObject.SetActive(true);
				// The quantity resets to 1 on every row click; gushu and jiyin rows then hide the
				// field, so buying from those rows always sends a count of 1.
				wpCountTxt.text="1";
                currentGouMaiTxt = goumai;
                currentChushouTxt = chushou;
                currentZhangfuTxt = zhangfu;
				itName.text=name.text;
				itPice.text=goumai.text;
				itDesc.text=des;

                if (wddType == "gushu")
                {
					wpCountTxt.gameObject.SetActive(false);
                    string skillId = skils.Split('|')[1];
                    if (skillId != "-1")
                    {
						itDesc.text+="\n"+"【"+UserInfoJH.Skills[skillId].race+"】"+"<color=#00AAFFFF>"+UserInfoJH.Skills[skillId].description+"</color>";
                    }
                }
                if (wddType == "jiyin")
                {
					wpCountTxt.gameObject.SetActive(false);
                    // Parts after the first are skill ids, each looked up in UserInfoJH.Skills;
                    // for example x|101|205 adds the names of skills 101 and 205. A single part
                    // adds nothing.
                    string[] arrs = skils.Split('|');
                    if (arrs.Length > 1)
                    {
                        string[] arrTem = skils.Split('|');
						itDesc.text+="\n"+"<color=#B2B2B2FF>附带技能:</color>"+"<color=#00AAFFFF>\n";
                        for (int j = 1; j < arrs.Length; j++)
						{
							itDesc.text+="【"+UserInfoJH.Skills[arrTem[j]].name+"】";
						}
						itDesc.text+="</color>";
                    }
                   
                }
                currentId = wpId;
                itImg.overrideSprite= spWuPin;
                infoPage.SetActive(true);

            });
        }
        UM.setActiveForAnim(itemContent.gameObject, true, 0f, false);
       
        
        // The guide checks read only the first entry, so they are skipped when the data array is empty.
        if (jdHuoban.Count == 0)
        {
            return;
        }
        // Guide steps check only the first entry and require the gold list. At maoxianLevel 3 with
        // xibao first, the first step fires on every load. The level 10 and level 17 steps also
        // need isSecendXiBao, which is cleared after either one fires.
        if (jd["data"][0]["typeId"].ToString() == "xibao" && !isZuanshi && AppGlobal.UM.maoxianLevel==3)
        {
            AppGlobal.UM.newPlayerGuide.ChoiceNormalXiBao();
        }

        if (jd["data"][0]["typeId"].ToString() == "xibao" && !isZuanshi && AppGlobal.UM.maoxianLevel == 10&&isSecendXiBao)
        {
            AppGlobal.UM.newPlayerGuide.SecendChoiceNormalXiBao();
            isSecendXiBao = false;
        }
        if (jd["data"][0]["typeId"].ToString() == "gushu" && !isZuanshi && AppGlobal.UM.maoxianLevel == 17 && isSecendXiBao)
        {
            AppGlobal.UM.newPlayerGuide.ShowPanGuPanel();
            isSecendXiBao = false;
        }
    }
    public bool isSecendXiBao =false;

    public GameObject infoPage;
    public Image itImg;
    public Text itName;
    public Text itPice;
    public Text itDesc;

    public string currentId;
    public InputField wpCountTxt;

    /// <summary>
    /// Validates the quantity before posting. Text that int.Parse rejects, or a number outside 1 to
    /// 100, shows a message, resets the field to 1 and sends nothing: 0 and 150 are refused, while
    /// 100 is sent.
    /// </summary>
    public void goumai()
    {
		int Count=1;
		try
		{
			Count = int.Parse(wpCountTxt.text);
		}
		catch
		{
			UM.messageRect.showMessage("数量错误，应该在1-100");
			wpCountTxt.text="1";
			return;
		}
		if (Count > 100 || Count < 1)
		{
			UM.messageRect.showMessage("数量错误，应该在1-100");
			wpCountTxt.text="1";
			return;
		}

        infoPage.SetActive(false);
        // The endpoint follows isZuanshi as set by the last select call.
        string url = ServerAction.gouMaiForJinBi;
        if (isZuanshi)
        {
            url = ServerAction.gouMaiForZuanShi;
        }

		UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("id", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey)); 
        form.AddField("gmCount", JHCodeUtil.Encrypt(Count.ToString(), AppGlobal.MMKey));

        httpUtil.resultHandler += this.goumai_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP+url, form);
    }

    private void goumai_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd ["msg"].ToString());
        // Any state other than 1 closes the shop and opens the chongZhiGm panel, after the server
        // message has been shown.
        if (state != "1")
        {
            gameObject.SetActive(false);
            UM.setActiveForAnim(chongZhiGm, true, 0, true);
            return;
        }
        JHDataTools.addUserWuPin(jd["wpInfo"]);

        UM.playAudio(UM.audioManager.b_god, false);
        if (isZuanshi)
        {
            UM.zuanShi.text = jd["zuanshi"].ToString();
        }
        else
        {
            // A gold purchase returns the new price and zhangfu, written into the row clicked last
            // with the same 80% rule: a new price of 250 shows 200.
            UM.jinBi.text = jd["jinbi"].ToString();
            string zhangfu = jd["zhangfu"].ToString();
            int Price = int.Parse(jd["price"].ToString());
            currentGouMaiTxt.text = Price.ToString();
            currentChushouTxt.text = ((int)(Price * 0.8f)).ToString();
            currentZhangfuTxt.text = zhangfu + "%";
        }
    }

    /// <summary>
    /// Asks for confirmation; only the confirm button runs goGouMaiMonster.
    /// </summary>
    public void goumaiMon()
    {
		UM.dialogisOK.openDialog("确定执行该操作?", "购买", "取消", goGouMaiMonster, null);    
    }
    private void goGouMaiMonster() 
    {
        // currentUserMid is set only by clicking a monster row, so it is null until then.
        if (currentUserMid == null)
        {
			UM.messageRect.showMessage("操作错误");
            return;
        }

        UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        // Sends the price text currently shown by SMI rather than a stored number.
        form.AddField("newPrice", JHCodeUtil.Encrypt(SMI.currentPriceTxt.text, AppGlobal.MMKey));

        httpUtil.resultHandler += this.goumaiMonster_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.gouMaiMons, form);
    }

    private void goumaiMonster_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            UnityEngine.Debug.Log("json空的");
            return;
        }
        string state = jd["state"].ToString();
        UM.messageRect.showMessage(jd ["msg"].ToString()); 
        // State 2 shows the message in a dialog and replaces the shown price with the server's
        // price, so confirming again sends that price. State 1 adds the monster, closes the info
        // view and reloads page 0 with the current order code. Other states only show the message.
        if (state=="2"){
            UM.dialogisOK.openDialog(jd["msg"].ToString(), "确定", "取消", null, null);

            UM.zuanShi.text = jd["zuanshi"].ToString();
            SMI.currentPriceTxt.text = jd["price"].ToString();
            SMI.moInfoZuanshiTxt.text = jd["price"].ToString();
        }
        else if (state == "1") {
            Monsters monster = JHDataTools.getMonster(jd["mos"]);
            UserInfoJH.userMonsters.Add(monster.userMoId, monster);
            UM.zuanShi.text = jd["zuanshi"].ToString();
            SMI.mInfo.SetActive(false);
            monsterClick(0);
        }
       
    }

	public GameObject pgSaiXuanObj;
	public Text pgTagTxt;//兽屋顶部文字
	public GameObject pgTitleShowObj;

	/// <summary>
	/// Sets the label for the filter id and reloads the gushu list with gstype set to that id;
	/// hu_resultHandler builds the rows, as it does for select. isZuanshi is not changed here, so
	/// prices follow the mode from the last select.
	/// </summary>
	public void PGSaiXuan(int id)
	{
		pgSaiXuanObj.SetActive(false);
		switch (id)
		{
		case 0:
			pgTagTxt.text = "全部";
			break;
		case 1:
			pgTagTxt.text = "娜迦";
			break;
		case 2:
			pgTagTxt.text = "精灵";
			break;
		case 3:
			pgTagTxt.text = "巨岩";
			break;
		case 4:
			pgTagTxt.text = "龙族";
			break;
		case 5:
			pgTagTxt.text = "兽族";
			break;
		case 6:
			pgTagTxt.text = "亡灵";
			break;
		case 7:
			pgTagTxt.text = "普通";
			break;
		}
		UM.loding.showLoding ();
		HtppUtil httpUtil = new HtppUtil ();
		WWWForm form = new WWWForm ();
		form.AddField ("type", JHCodeUtil.Encrypt ("gushu", AppGlobal.MMKey)); 
		form.AddField ("gstype", JHCodeUtil.Encrypt (id.ToString(), AppGlobal.MMKey));
		httpUtil.resultHandler += this.hu_resultHandler;
		httpUtil.post (AppGlobal.SERVER_IP + ServerAction.getShopList, form);
	}

	public void openJFShop()
	{
		// Loads the prefab from Resources and parents it under the object at the path
		// Window/dialog, which must exist and be active for GameObject.Find to return it.
		JiFenShop item=  Resources.Load<JiFenShop>("dialog/jiFenShop");
		JiFenShop jsp = GameObject.Instantiate<JiFenShop>(item);
		jsp.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
		jsp.initShop();
    }

	//领取回信小队中的猎豹
	public void lingQuPaiMaiMonsters()
	{
		// The request carries no form fields.
		UM.loding.showLoding();
		HtppUtil httpUtil = new HtppUtil();
		WWWForm form = new WWWForm();


		httpUtil.resultHandler += this.lingQuPaiMaiMonsters_resultHandler;
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.lingQuPaiMaiMonsters, form);
	}
	void  lingQuPaiMaiMonsters_resultHandler(WWW www, JsonData jd)
	{
		UM.loding.closeLoding();
		if (www.error != null)
		{
			UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null)
		{
			UnityEngine.Debug.Log("json空的");
			return;
		}
		// The claim button is hidden once any valid response arrives, whatever its state; monsters
		// are added only when the state is 1.
		canPaiMaiLqGm.SetActive(false);
		string state = jd["state"].ToString();
		UM.messageRect.showMessage(jd ["msg"].ToString()); 
		if (state=="1")
		{
			JsonData arr = jd  ["monsterArrs"];
			for (int i = 0; i < arr.Count; i++)
			{
				JHDataTools.addUsMonster(arr[i]);
			}
		}
	}
}
