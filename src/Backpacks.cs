/*
 * Drives the backpack panel: 64 slot objects are created once, then refilled from
 * UserInfoJH.userWupinList into either the 道具 tab or the 装备 tab. Clicking a slot records the
 * chosen item and opens a detail dialog. Confirming either shows a hint, opens another panel, asks
 * for a creature first, or posts the server's useWuPin call. Selling posts chuShou. Both reply
 * handlers remove the consumed items locally and restart initBackPacks on the tab that was open,
 * tracked by isDaoju. currentUsWpId, currentWpId, zbType and selectedUsMid carry the selection
 * from the click through the confirm to the reply handlers.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
public class Backpacks : MonoBehaviour {
    public GameObject gaiMingGm;
    public UIUtilManager UM;
    public Scrollbar scrollbar;
    public Text desTxtbt, desChuShouBt, desTypt, desDescript, desName, desGod;
    public Image desWpTitleImage;
    public GameObject desDialog;
    public Transform backPackParent;
    public Image propBtImage, equipmentBtImage;
    public GameObject createMoester, monsterDG;
    public SelectShuLianDu selectShuLianGm;
    public WuPinGmselect wupinItemGm;
    public GameObject daomuGM;
    public GameObject fanZhiGm, chongzhiGm,useCtGm;
    public Text useCtTitle;
    public InputField useCtNumTxt;
    /// <summary>
    /// Instance key of the selected item in UserInfoJH.userWupinList, taken from the clicked slot's
    /// usWpId; this is what gets sent to the server.
    /// </summary>
    private string currentUsWpId;
    /// <summary>
    /// Item kind id (wpId) of the selected item; the use logic branches on this value.
    /// </summary>
    private string currentWpId;
    public Text zbPinZhiTxt;
    /// <summary>
    /// Set once the level-9 guide has started, so reopening the 道具 tab does not start it again.
    /// </summary>
    private bool haveYinDao = false;
    private CoMonSelectUI comSelectUI;
    /// <summary>
    /// Fixed pool of slot views, filled from index 0 upward by openDaoju and openZhuangbei; items
    /// past the 64th are not shown.
    /// </summary>
    private WuPinGmselect[] backpacks = new WuPinGmselect[64]; //背包上限8*8=64
    /// <summary>
    /// Type of the last clicked item; dialogOkClickOk posts to useWuPin only when this is 道具.
    /// </summary>
    private string zbType = "道具";
    /// <summary>
    /// Both dictionaries are cleared and rebuilt by initBackPacks on each refresh, keyed by uWpId.
    /// </summary>
    private Dictionary<string, WupinData> daoju = new Dictionary<string, WupinData>();
    private Dictionary<string, WupinData> zhuangbei = new Dictionary<string, WupinData>();
    /// <summary>
    /// Which tab is showing, so the reply handlers redraw that same tab.
    /// </summary>
    private bool isDaoju = true;
    public Sprite wupDefault;
    private evolution evolutionAnim;
    /// <summary>
    /// "-1" means no creature is chosen; battleEnter sets it, while showSelectMons and
    /// closeSelectMons reset it.
    /// </summary>
    private string selectedUsMid = "-1"; //选中使用道具的生物id

    /// <summary>
    /// Creates the 64 slots under backPackParent with no item attached; SetParent with false keeps
    /// the prefab's local layout values.
    /// </summary>
    void Awake(){
        for(int i = 0; i < 64; i ++){
			WuPinGmselect wp=Instantiate(wupinItemGm)as WuPinGmselect;
			backpacks[i]=wp;
            wp.usWpId = null;
            wp.transform.SetParent(backPackParent,false);
        }
    }

    /// <summary>
    /// Sorts the player's items into the two dictionaries and redraws one tab. The first yield
    /// delays the work by a frame, so a caller that starts this and then edits
    /// UserInfoJH.userWupinList in the same frame gets the edited list drawn.
    /// </summary>
    IEnumerator initBackPacks(bool isOpenDJ = false, bool isScorll = false) {
        yield return  null;
        zhuangbei.Clear();
        daoju.Clear();
        foreach(WuPinGmselect wpGm in backpacks){
            wpGm.wpNum.gameObject.SetActive(false);
        }
        foreach(WupinData wd in UserInfoJH.userWupinList.Values) {
            // Equipment and gene items go to the equipment tab only while guaiWuId is "0";
            // attached ones are left out of both tabs. Every other type goes to 道具.
            if(wd.type == "装备" || wd.type == "基因") {
                if(wd.guaiWuId == "0")
                    zhuangbei.Add(wd.uWpId, wd);
            } else {
                daoju.Add(wd.uWpId, wd);
            }
        }

        if(isOpenDJ) {
            openDaoju();
        } else {
            openZhuangbei();
        }
        // Waits one more frame after the slots are refilled before setting the scrollbar.
        yield return null;
        if(isScorll) {
            scrollbar.value = 1;
        }
    }

    void OnEnable(){
      

        // Each time the panel is shown, it opens on the 道具 tab and moves the scrollbar to 1.
        StartCoroutine(initBackPacks(true, true));
    }

    void OnDisable(){
        zhuangbei.Clear();
        daoju.Clear();
    }
    void Start(){
 


        // The index copy gives each lambda its own value; capturing i directly would make every
        // button see the loop's final value.
        for(int i = 0; i < backPackParent.childCount; i ++) {
            Button patrentButton=backPackParent.GetChild(i).GetComponent<Button>();
            int index = i;//解决闭包问题！
            patrentButton.onClick.AddListener(()=>wuPinClick(index));

        }
    }
    public void dialogOkClick() {
        desDialog.SetActive(false);

        // Items whose wpId is in this list can be used several at once. When more than one is
        // held, the count dialog useCtGm is shown instead of using the item now. Otherwise the
        // count is forced to 1 and use goes ahead directly.
        List<string> list;
        List<string> listdata = new List<string>();
        listdata.Add("12");
        listdata.Add("1004");
        listdata.Add("13");
        listdata.Add("1006");
        listdata.Add("1000");
        listdata.Add("1001");
        listdata.Add("1002");
        listdata.Add("1003");
        listdata.Add("1008");
        listdata.Add("1016");
        listdata.Add("1100");
        list = listdata;
        if(list.Contains(currentWpId)&&UserInfoJH.userWupinList[currentUsWpId].count>1){
            useCtNumTxt.text="1";
            useCtTitle.text="请设置要使用<color=yellow>"+UserInfoJH.userWupinList[currentUsWpId].name+"</color>的数量";
            useCtGm.SetActive(true);
        }
        else {
            useCtNumTxt.text = "1";;
            dialogOkClickOk();
        }
    }

    /// <summary>
    /// Fills the count field with the full held count of the selected item.
    /// </summary>
    public void maxCt() {
        useCtNumTxt.text = UserInfoJH.userWupinList[currentUsWpId].count.ToString();
    }

    /// <summary>
    /// Checks the chosen count, then dispatches on currentWpId and zbType. Some items only show a
    /// hint, some open another panel and hide the backpack, and some first need a creature, which
    /// is chosen through showSelectMons. The rest post useWuPin when the type is 道具. battleEnter
    /// calls back into this method once a creature is chosen.
    /// </summary>
    public void dialogOkClickOk() {
    // The item may already be gone, for example after an earlier reply consumed the last one.
    if(!UserInfoJH.userWupinList.ContainsKey(currentUsWpId)) {
            AppGlobal.UM.messageRect.showMessage("该物品已经用完！");
            return;
        }
    // Asking for more than is held resets the field to the held count and uses nothing; for
    // example, 5 requested with 3 held leaves "3".
    if(int.Parse(useCtNumTxt.text)> UserInfoJH.userWupinList[currentUsWpId].count) {
            UM.messageRect.showMessage("你没有这么多道具噢！");
            useCtNumTxt.text = UserInfoJH.userWupinList[currentUsWpId].count.ToString();
            return;
        }
        useCtGm.SetActive(false);

        if(currentWpId == "1010") {
            UM.messageRect.showMessage("使用方法：打开好友列表->点击好友头像->强行PK");
            return;
        } else if(currentWpId == "1009") {
            UM.messageRect.showMessage("该道具不能直接使用，请在冒险关卡进行小游戏时自动使用");
            return;
        } else if(currentWpId == "1013") {
            UM.messageRect.showMessage("该道具不能直接使用，请在技能面板点击绑定技能");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "2004") {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择换个颜色");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "2005") {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择重置缘分");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "2003") {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择刷新成长");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "2002") {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择转生");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "2000") {
            UM.messageRect.showMessage("这个物品充满了神秘力量，只有当碰到与之有缘的生物时才会展现它的效果（野外碰到生物时，可以捕捉）");
            return;
        } else if(currentWpId == "2001") {
            UM.messageRect.showMessage("该道具不能直接使用，请在生物面板点击生物模型，选择转换性格");
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        }

        // Item 9 opens gaiMingGm but does not return, so the checks below still run for it.
        if(currentWpId == "9") {
            gameObject.SetActive(false);
            UM.setActiveForAnim(gaiMingGm, true, 0, true);
        }
        if(currentWpId == "19") {
            UM.setActiveForAnim(daomuGM, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(zbType == "细胞") {
            UM.setActiveForAnim(createMoester, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(zbType == "盘古石" || currentWpId == "10") {
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(zbType == "孢子") {
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            UM.messageRect.showMessage("点击生物模型,打开孢子页面进行植入！");
            return;
        } else if(currentWpId == "15") {
            UM.setActiveForAnim(createMoester, true, 0, true);
            UM.setActiveForAnim(fanZhiGm, true, 0, true);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "14") {//熟练度+1
            // Both open the race picker, and the second argument only changes its title; the
            // picker's click posts useWuPin with this same currentUsWpId.
            selectShuLianGm.openSelect(currentUsWpId, 0);
            return;
        } else if(currentWpId == "1005") {
            selectShuLianGm.openSelect(currentUsWpId, 1);
            return;
        } else if(currentWpId == "1015") {
            // Looks the fuLi panel up by its scene path and opens it with argument 13.
            GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(13);
            gameObject.SetActive(false);
            return;
        } else if(currentWpId == "1101" ||
            currentWpId == "1102" ||
            currentWpId == "1103") {
            // These items, as well as 7001–7007 and 5001 below, need a creature. Without one, the
            // picker opens and this call ends; with one, control falls through to the server post.
            if(selectedUsMid == "-1") {
                showSelectMons();
                return;
            }
        } else if(int.Parse(currentWpId) >= 7001 &&
            int.Parse(currentWpId) <= 7007 &&
              selectedUsMid == "-1") {
            showSelectMons();
            return;
        } else if(currentWpId == "5001" && selectedUsMid == "-1") {
            showSelectMons();
            return;
        }
        // Every field is encrypted with JHCodeUtil.Encrypt; usMid is "-1" when no creature was
        // needed. The loading overlay stays until hu_resultHandler closes it.
        if(zbType == "道具") {
            HtppUtil htppUtil = new HtppUtil();
            WWWForm wwwForm = new WWWForm();
            wwwForm.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
            wwwForm.AddField("useCt", JHCodeUtil.Encrypt(useCtNumTxt.text, AppGlobal.MMKey));
            wwwForm.AddField("usMid", JHCodeUtil.Encrypt(selectedUsMid, AppGlobal.MMKey));
            htppUtil.resultHandler += hu_resultHandler;
            htppUtil.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, wwwForm);
            UM.loding.showLoding();
        }
        // Equipment and genes are not used here; the creature panel is opened instead.
        if(zbType == "装备" || zbType == "基因") {
            UM.setActiveForAnim(monsterDG, true, 0, true);
            gameObject.SetActive(false);
            return;
        }
    }

    /// <summary>
    /// Handles useWuPin replies from this panel and from SelectShuLianDu.click. A positive state
    /// removes rCount items locally, then the state decides which player value is refreshed from
    /// the reply. A non-positive state only shows the message and redraws.
    /// </summary>
    public void hu_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if(www.error != null) // 请求http错误  
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            Debug.Log("json空的");
            return;
        }

        int state = JHJsonUtils.optionInt(jd, "state");
        // A msg of "-1" means there is nothing to show.
        if(jd["msg"].ToString() != "-1") {
            UM.messageRect.showMessage(jd["msg"].ToString());
        }

        // This starts before the removal below, but initBackPacks yields a frame first, so it
        // draws the list after removeUserWuPin has run.
        if(isDaoju) {
            StartCoroutine(initBackPacks(true, false));
        } else {
            StartCoroutine(initBackPacks(false, false));
        }


        if(state > 0) {
            int count = JHJsonUtils.optionInt(jd, "rCount");
            JHDataTools.removeUserWuPin(currentUsWpId, count);


            // Each of these states updates one value from the reply and returns, skipping the
            // reward and creature handling below.
            if(state == 12 || state == 1004) {
                UM.TiLi = jd["tiLi"].ToString();
                return;
            } else if(state == 13) {
                UM.playAudio(UM.audioManager.b_god);
                UM.jinBi.text = jd["jinbi"].ToString();
                return;
            } else if(state == 1006 || state == 2012) {
                UM.zuanShi.text = jd["zuanshi"].ToString();
                return;
            } else if(state == 14) {
                UserInfoJH.ShuLianDus = jd["shulianArr"];
                return;
            } else if(state == 1007) {
                JsonData wpD = new JsonData();
                wpD.Add(jd["wpData"]);
                UM.wuPinJLDig.showWuPin(wpD);
                return;
            } else if(state == 1008) {
                JHDataTools.updateMonExp(jd["newMos"]);
                return;
            } else if(state == 1100) {
                UM.playAudio(UM.audioManager.b_god);
                UM.mingWang = jd["mingWang"].ToString();
                return;
            } else if(state == 5001) {
                // State 5001 removes the chosen creature and closes the picker, then carries on to
                // the checks below.
                UserInfoJH.userMonsters.Remove(selectedUsMid);
                comSelectUI.noClick();
            }

            if(currentWpId == "1101" ||
               currentWpId == "1102" ||
               currentWpId == "1103") {
                UserInfoJH.userMonsters.Remove(selectedUsMid);
            }

            //进化
            if(int.Parse(currentWpId) >= 7001 && int.Parse(currentWpId) <= 7007) {           
                               
                // The creature's mid is read here, before the next line removes it from
                // userMonsters; the reverse order would fail the lookup.
                ShowEvolution(UserInfoJH.userMonsters[selectedUsMid].mid, currentWpId, jd["newSkId"].ToString(), jd["remsg"].ToString());
                UserInfoJH.userMonsters.Remove(selectedUsMid);
                comSelectUI.noClick();
            }

            // When wpData is present, it is shown as a one-item reward list and newMos is not
            // checked.
            JsonData newWp = JHJsonUtils.optionJson(jd, "wpData");
            if(newWp != null) {
                JsonData wuList = new JsonData();
                wuList.Add(newWp);
                UM.wuPinJLDig.showWuPin(wuList);
                return;
            }
            JsonData newMons = JHJsonUtils.optionJson(jd, "newMos");
            if(newMons != null) {
                JHDataTools.addUsMonster(newMons);
                return;
            }
        }
    }

    /// <summary>
    /// Fills the detail dialog for the clicked slot and records it as the current selection. An
    /// empty slot has a null usWpId and only logs.
    /// </summary>
    public void wuPinClick(int index) {   
    currentUsWpId = backpacks[index].usWpId;	
    if(currentUsWpId==null){Debug.Log("该位置没有物品");return;}
		WupinData wd = UserInfoJH.userWupinList[backpacks[index].usWpId];
        zbType = wd.type;
        currentWpId = wd.wpId;
        string shuXing = JHDataTools.getZhuangBeiShuXing(wd);
        string zbstr = string.Empty;
        // A guaiWuId other than "0" gets the (已装备) suffix.
        if(wd.guaiWuId != "0") {
            zbstr = "(已装备)";
        }
        desName.text = wd.name + zbstr;

        // A purchase price of 0 is shown as "-".
        if(wd.gouMaiGod == 0) {
            desGod.text = "购价:-";
        } else {
            desGod.text = "购价:" + wd.gouMaiGod;
        }
        zbPinZhiTxt.text = JhDataInfo.getZhuangBeiPinJi(wd.wpLevel);
        desTypt.text = "类型:" + wd.type;
        desDescript.text = wd.description + "\n<color=#0EFF00FF>" + shuXing + "</color>";
      
        // For 盘古石, the second |-separated part of skils is a skill id looked up in
        // UserInfoJH.Skills, and "-1" means none. For example, "x|205" appends the race and
        // description of skill "205".
        if(wd.type == "盘古石") {
            string i = wd.skils.Split('|')[1];
            if(i != "-1") {
                desDescript.text += "(" + UserInfoJH.Skills[i].race + ")\n" + UserInfoJH.Skills[i].description;
            }
        } 
       // The dialog reuses the sprite of the slot's wuPinIcon child.
       desWpTitleImage.overrideSprite = backPackParent.GetChild(index).FindChild("wuPinIcon").GetComponent<Image>().sprite;
       desDialog.SetActive(true);
    }
    /// <summary>
    /// 打开道具面板
    /// </summary>
    public void openDaoju() {
        desTxtbt.text = "使用";
        isDaoju = true;
        propBtImage.enabled = true;
        equipmentBtImage.enabled = false;
        // Resets slots from index 0 and stops at the first one already showing wupDefault. This
        // relies on filled slots being contiguous from 0, which is how the fill loop below leaves
        // them.
        for(int i = 0; i < 64; i ++) {
            if(backpacks[i].wpBt.image.sprite != wupDefault) {
                backpacks[i].wpBt.image.sprite = wupDefault;
            }else{
				break;
			}
			
            backpacks[i].wpNum.gameObject.SetActive(false);
            backpacks[i].usWpId = null;
            backpacks[i].wpName.text = string.Empty;
        }
        int index = 0;
        int yindaoIndex = -1;
        // Slots are filled in the dictionary's enumeration order, and the index check caps this at
        // 64 items.
        foreach(WupinData wd in daoju.Values) {
            if(index > 63) {
                break;
            }
            
            backpacks[index].wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId, false);
            backpacks[index].wpName.text = wd.name;
            backpacks[index].usWpId = wd.uWpId;
            if(wd.wpId.Equals("13")) {
                yindaoIndex = index;
            }
            if(wd.count > 1) {
                backpacks[index].wpNum.text = wd.count.ToString();
                backpacks[index].wpNum.gameObject.SetActive(true);
            }
            index++;
        }
        // The guide step starts only at maoxianLevel 9, only when item 13 is in the bag, and only
        // once per component.
        if(AppGlobal.UM.maoxianLevel == 9 && yindaoIndex >= 0 && !haveYinDao) {
            haveYinDao = true;
            AppGlobal.UM.newPlayerGuide.BackpacksEatExp1(backpacks[yindaoIndex].GetComponent<Button>(), this, yindaoIndex);
        }
    }
    /// <summary>
    /// 打开装备面板
    /// </summary>
    public void openZhuangbei() {
        isDaoju = false;
        desTxtbt.text = "装备";
        propBtImage.enabled = false;
        equipmentBtImage.enabled = true;
        // Unlike openDaoju, this always clears all 64 slots.
        for(int i = 0; i < 64; i ++) {
            if(backpacks[i].wpBt.image.sprite != wupDefault) {
                backpacks[i].wpBt.image.sprite = wupDefault;
            }
            backpacks[i].wpNum.gameObject.SetActive(false);
            backpacks[i].usWpId = null;
            backpacks[i].wpName.text = string.Empty;
        }
        int index = 0;
        foreach(WupinData wd in zhuangbei.Values) {
            if(index >= 64) {
                break;
            }
            backpacks[index].wpBt.image.sprite = JhUtils.getWuPiIcon(wd.wpId, false);
            backpacks[index].wpName.text = wd.name;
            backpacks[index].usWpId = wd.uWpId;
            if(wd.count > 1) {
                backpacks[index].wpNum.text = wd.count.ToString();
                backpacks[index].wpNum.gameObject.SetActive(true);
            }
            index++;
        }
    }

    public void chushou() {
        // A wpLevel above 3 asks for confirmation first, and goChuShou runs on 卖出; otherwise it
        // runs directly.
        if(UserInfoJH.userWupinList[currentUsWpId].wpLevel>3){//稀有以上物品出售时提示
        UM.dialogisOK.openDialog("该物品极其珍贵，确定卖出？","卖出","取消",goChuShou,null);
        }else{goChuShou();}
        
    }
    private void goChuShou(){
        UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("id", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
        htppUtil.resultHandler += maichu_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.chuShou, wwwForm);
    }
    /// <summary>
    /// On state "1", exactly one item is removed locally, the current tab is redrawn and the gold
    /// text is updated.
    /// </summary>
    private void maichu_resultHandler(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        if(www.error != null) //请求http错误  
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if(jd == null) {
            Debug.Log("json空的");
            return;
        }
        UM.messageRect.showMessage(jd["msg"].ToString());
        if(jd["state"].ToString() == "1") {
            UM.playAudio(UM.audioManager.b_god);
            JHDataTools.removeUserWuPin(currentUsWpId, 1);

            if(isDaoju) {
                StartCoroutine(initBackPacks(true, false));
            } else {
                StartCoroutine(initBackPacks(false, false));
            }
            string jinbi = jd["jinbi"].ToString();
            UM.jinBi.text = jinbi;
        }
    }

    //打开怪物选择面板
    private void showSelectMons() {
        // Clears any earlier choice before creating a new picker from Resources. The picker calls
        // battleEnter on confirm and closeSelectMons on cancel.
        selectedUsMid = "-1";
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo")) as CoMonSelectUI;
        comSelectUI.transform.SetParent(transform,false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "请选择生物");
    }

    /// <summary>
    /// Plays the evolution animation under Window/dialog, passing the creature, the item, the new
    /// skill id and the reply message.
    /// </summary>
    private void ShowEvolution(string monId, string wpId,string skillId,string msg){
        evolutionAnim = Instantiate(Resources.Load<evolution>("dialog/EnhancedAnim")) as evolution;
		evolutionAnim.transform.SetParent(GameObject.Find("Window/dialog").transform,false);
        evolutionAnim.AnimBegin(monId,wpId, skillId,msg);
    }

    /// <summary>
    /// A picker result of "-1" means nothing was chosen. Otherwise the stored id lets
    /// dialogOkClickOk pass its creature checks and post.
    /// </summary>
    public void battleEnter(string selectId) {
        selectedUsMid = selectId;
        if(selectedUsMid == "-1") {
            AppGlobal.UM.messageRect.showMessage("您还未选择生物！");
            return;
        }
        dialogOkClickOk();
    }
    //点击后取消选择按钮
    public void closeSelectMons() {
        selectedUsMid = "-1";
    }
}
