/*
 * Runs a two-mode storage screen, one mode for items ("wupin") and one for creatures ("monster").
 * Each mode shows a server-supplied storage page under cangKuParent and a locally paged backpack
 * under backPackParent, built from the UserInfoJH collections. Every server request posts
 * encrypted form fields, and its result handler rebuilds the grids and then updates the shared
 * fields currentType, currentPage and _maxckpage. Clicking a slot stores its id in currentId and
 * opens sDialog. The dialog's callback posts a store or retrieve request, and that reply rebuilds
 * the storage grid, adjusts the local collections and re-pages the backpack. Unlocking another
 * storage page costs diamonds and needs a confirmation dialog first.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
/// <summary>
/// 仓库类型，支持物品，生物两种格式
/// </summary>
public class StoreHouse : MonoBehaviour
{
    /// <summary>
    /// These two strings are the mode values compared against currentType and sent as the "type"
    /// field, and nextCK's switch repeats the same literals, so all of them must change together.
    /// </summary>
    private string[] types = new string[] { "wupin", "monster" };  //类型
    public WuPinGmselect wupinItemGm;
    public CkswModel model;

    /// <summary>
    /// It stays empty until the first successful load reply, so OnEnable's first clickWP is not
    /// stopped by the early return that skips reloading a mode already shown.
    /// </summary>
    private string currentType = string.Empty;  //当前类型（传送服务器）
    /// <summary>
    /// Holds the slot objects of the backpack page being built, in creation order, so a counted
    /// entry lands at index count - start.
    /// </summary>
    List<GameObject> backChilds = new List<GameObject>();

    /// <summary>
    /// "-1" means nothing is selected and is checked by readyToStore and getThingsFromCK; slot
    /// click handlers overwrite it and closeEff resets it.
    /// </summary>
    string currentId = "-1";    //当前id（传送服务器）
    /// <summary>
    /// A 1-based storage page number that is sent with every load, store and retrieve request and
    /// highlights button currentPage - 1.
    /// </summary>
    int currentPage = 1;
    /// <summary>
    /// Holds the number of unlocked storage pages, taken from the reply's "maxpage"; nextCK treats
    /// a higher page as an unlock request, and cangkushengji stops at 5.
    /// </summary>
    int _maxckpage = 1;     //最大仓库数量
    /// <summary>
    /// A 1-based backpack page number, reset to 1 after each successful mode load.
    /// </summary>
    int currentBackPackPage = 1;    // 当前物品背包列表页面

    public Transform cangKuParent;
    public Transform backPackParent;

    /// <summary>
    /// Backpack paging divides by these sizes with ceiling division, so 57 items at 28 per page
    /// gives 57 / 28 = 2 with remainder 1, which makes 3 pages.
    /// </summary>
    int wpbackPackNum = 28;      //物品背包显示数量
    int wpckNum = 16;           //物品仓库显示数量

    int swbackPackNum = 28;     //生物背包显示数量
    int swckNum = 16;           //生物仓库显示数量

    public Sprite wupDefault;   // 物品默认图片
    public Text pageText;       // 页码
    /// <summary>
    /// Set by initWuPinBackPack to the number of items it counted, so item page totals follow the
    /// last backpack rebuild.
    /// </summary>
    int canWpCt = 0;            //用于计算可存物品数

    public StoreDialog sDialog;

    public Text ckTitle;    //仓库标题
    public Transform[] btnTrs;  //按钮Trs
    public GridLayoutGroup ckLayOut;
    public GridLayoutGroup backLayOut;
    /// <summary>
    /// This image and monBtImage are switched on one at a time by the load handlers to mark the
    /// active tab.
    /// </summary>
    Image wPBtImage;    // 物品背包按钮
    Image monBtImage;   //生物背包按钮
    public Sprite currentBtImage;     //当前的按钮图片
    public Sprite unlockBtImage;    // 解锁按钮图片
    public Sprite lockBtImage;    // 锁住按钮图片
    /// <summary>
    /// initCangKuBtImage indexes entries 0 through 4, so the array needs at least five images.
    /// </summary>
    public Image[] cangKuBtImages;
    void OnEnable()
    {
        // The tab images must be resolved before clickWP because its result handler toggles them;
        // btnTrs[0] is the item tab and btnTrs[1] the creature tab.
        wPBtImage = btnTrs[0].GetComponent<Image>();
        monBtImage = btnTrs[1].GetComponent<Image>();
        clickWP();
    }

    /// <summary>
    /// 点击物品按钮
    /// </summary>
    public void clickWP()
    {
        // currentType changes only when a reply succeeds, so after a failed request the tab still
        // differs and the click can be retried.
        if (currentType == types[0])
        {
            return;
        }
        currentPage = 1;
        initWupin(currentPage + "", types[0]);
    }
    /// <summary>
    /// 点击生物按钮
    /// </summary>
    public void clickMon()
    {
        if (currentType == types[1])
        {
            return;
        }
        currentPage = 1;
        initMon(currentPage + "", types[1]);
    }

    /// <summary>
    /// 重新刷新记录背包部分
    /// </summary>
    void reloadBack()
    {
        // Uses the same ceiling division as the page buttons: 0 counted entries gives 0 pages,
        // which is raised to 1 so the label reads "1/1" instead of "1/0".
        int page = 0;
        if (currentType == types[0])
        {
            page = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : (canWpCt / wpbackPackNum) + 1;
        }
        else
        {
            int ct = getMonCount();
            page = ct % swbackPackNum == 0 ? ct / swbackPackNum : (ct / swbackPackNum) + 1;
        }
        if (page <= 0)
        {
            page = 1;
        }
        pageText.text = currentBackPackPage + "/" + page;
    }

    /**
     * 初始化存储按钮的状态：当前背包为黄色，已经解锁的为绿色，没有解锁的为灰色
     * maxBtNum 最大解锁背包数量
     * currentBtNum 当前背包位置
     * */
    void initCangKuBtImage(int maxBtNum, int currentBtNum = 1)
    {
        // Walks five buttons. With maxBtNum 3 and currentBtNum 2, buttons 0 and 2 get the unlocked
        // sprite at height 85. Button 1 gets the unlocked sprite in the loop and is overwritten
        // below. Buttons 3 and 4 get the locked sprite at height 85.
        for (int i = 0; i < 5; i++)
        {
            if (i < maxBtNum)
            {
                cangKuBtImages[i].overrideSprite = unlockBtImage;
                if (i != (currentBtNum - 1))
                {
                    cangKuBtImages[i].rectTransform.DOSizeDelta(new Vector2(45, 85), 0.3f).SetEase(Ease.OutSine);
                }
            }
            else
            {
                cangKuBtImages[i].overrideSprite = lockBtImage;
                cangKuBtImages[i].rectTransform.DOSizeDelta(new Vector2(45, 85), 0.3f).SetEase(Ease.OutSine);
            }
        }
        // Runs after the loop so the current sprite and the taller 110 height win over whatever
        // the loop set; currentBtNum must lie between 1 and the array length.
        cangKuBtImages[currentBtNum - 1].overrideSprite = currentBtImage;
        cangKuBtImages[currentBtNum - 1].rectTransform.DOSizeDelta(new Vector2(45, 110), 0.3f).SetEase(Ease.OutSine);
    }
    #region  物品仓库
    /// <summary>
    /// 初始化物品
    /// </summary>
    /// <param name="page"></param>
    /// <param name="type"></param>
    void initWupin(string page, string type)
    {
        // The loading overlay opened here is closed first thing in the result handler, before any
        // of its checks.
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();//新建数据收发类
        WWWForm form = new WWWForm();//新建表单
        // Both fields are encrypted with AppGlobal.MMKey, and the page number is sent as its
        // decimal string.
        form.AddField("page", JHCodeUtil.Encrypt(page, AppGlobal.MMKey));//page页码
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));//type服务器类型
        http.resultHandler += this.wupinCK_resultHandler;//监听返回数据有效处理
        http.post(AppGlobal.SERVER_IP + ServerAction.wupinCK, form);//启动连接
    }
    /// <summary>
    /// 结果处理
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void wupinCK_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // Checks run in this order: transport error, then missing JSON, then state "1". Any
        // failure returns before currentType or the grids change.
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Mode state is committed only after success. The build order is page buttons, storage
        // grid, backpack grid, then the backpack label.
        currentType = types[0];
        currentBackPackPage = 1;
        ckTitle.text = "物品仓库";
        wPBtImage.enabled = true;
        monBtImage.enabled = false;
        // The unlocked page count is refreshed on every page load, so the button colors follow the
        // server.
        _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
        initCangKuBtImage(_maxckpage, currentPage);
        initWuPinCk(jd);
        initWuPinBackPack();
        reloadBack();
    }
    #endregion

    #region 生物仓库
    /// <summary>
    /// 初始化生物
    /// </summary>
    /// <param name="page"></param>
    /// <param name="type"></param>
    void initMon(string page, string type)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();//新建数据收发类
        WWWForm form = new WWWForm();//新建表单
        form.AddField("page", JHCodeUtil.Encrypt(page, AppGlobal.MMKey));//page页码
        form.AddField("type", JHCodeUtil.Encrypt(type, AppGlobal.MMKey));//type服务器类型
        http.resultHandler += this.monCK_resultHandler;//监听返回数据有效处理
        http.post(AppGlobal.SERVER_IP + ServerAction.monCK, form);//启动连接
    }
    /// <summary>
    /// 结果处理
    /// </summary>
    /// <param name="www"></param>
    /// <param name="jd"></param>
    void monCK_resultHandler(WWW www, JsonData jd)
    {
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // Mirrors the item handler: sets creature mode, swaps the active tab image and rebuilds
        // both grids from this reply.
        currentType = types[1];
        currentBackPackPage = 1;
        ckTitle.text = "生物仓库";
        wPBtImage.enabled = false;
        monBtImage.enabled = true;
        _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
        initCangKuBtImage(_maxckpage, currentPage);
        initMonCk(jd);
        initMonBackPack();
        reloadBack();
    }
    #endregion

    #region 物品和生物公用方法
    /// <summary>
    /// 情况仓库
    /// </summary>
    void clearCangKu()
    {
        // Removes every slot under the storage parent before a rebuild; the backpack version below
        // does the same for its parent.
        foreach (Transform tr in cangKuParent)
        {
            GameObject.Destroy(tr.gameObject);
        }
    }

    /// <summary>
    /// 情况背包
    /// </summary>
    void clearBackPack()
    {
        foreach (Transform tr in backPackParent)
        {
            GameObject.Destroy(tr.gameObject);
        }
    }
    /// <summary>
    /// 初始化物品仓库
    /// </summary>
    void initWuPinCk(JsonData jd)
    {
        // Builds wpckNum (16) slots. The first jds.Count slots are filled from "result", and the
        // rest stay blank with the default sprite, a hidden count and a null usWpId. Entries past
        // the sixteenth are not shown.
        clearCangKu();
        JsonData jds = jd["result"];
        for (int i = 0; i < wpckNum; i++)
        {
            WuPinGmselect item = Instantiate<WuPinGmselect>(wupinItemGm);
            item.usWpId = null;
            item.transform.SetParent(cangKuParent, false);
            item.wpBt.image.sprite = wupDefault;
            item.wpNum.gameObject.SetActive(false);
            if (i < jds.Count)
            {
                JsonData data = jds[i];
                WupinData wp = JHDataTools.getWuPinObj(data);
                string id = data["ckid"].ToString();
                string wpid = data["wupinId"].ToString();
                string name = data["name"].ToString();
                // The description is the stored text plus the attribute text from
                // getZhuangBeiShuXing, wrapped in a rich-text color tag.
                string des = data["description"].ToString() + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(wp) + "</color>";
                if (wp.type == "盘古石")
                {
                    // For this item type, skils is split on '|' and its second part is a skill id.
                    // "-1" adds nothing; any other id appends that skill's race and description.
                    // The string needs at least two parts.
                    string skid = wp.skils.Split('|')[1];
                    if (skid != "-1")
                    {
                        des += "(" + UserInfoJH.Skills[skid].race + ")\n" + UserInfoJH.Skills[skid].description;
                    }
                }
                string grade = JhDataInfo.getZhuangBeiPinJi(wp.wpLevel);
                string type = "类型:" + wp.type;
                string gold = string.Empty;
                string shimen = data["gouMaiGod"].ToString();
                // A stored price of "0" is shown as a dash instead of a number.
                if (shimen == "0")
                {
                    gold = "购价:-";
                }
                else
                {
                    gold = "购价:" + shimen;
                }
                int ct = JHJsonUtils.optionInt(data, "count");
                item.usWpId = id;
                item.wpBt.image.overrideSprite = JhUtils.getWuPiIcon(wpid, false);
                item.wpName.gameObject.SetActive(true);
                item.wpName.text = name;
                bool show = false;

                // The count label appears only for stacks above one, and the same flag is passed
                // to the dialog as show.
                if (ct > 1)
                {
                    item.wpNum.gameObject.SetActive(true);
                    show = true;
                }
                item.wpNum.text = ct + "";
                Button btn = item.GetComponent<Button>();
                // The lambda captures locals declared inside the loop body, so each button keeps
                // its own values. It selects the storage id (ckid) before opening the retrieve
                // dialog.
                btn.onClick.AddListener(() =>
                {
                    currentId = id;
                    getThingsFromCK(wpid, name, des, grade, type, gold, show, null);
                });
            }
        }
    }
    /// <summary>
    /// 初始化物品背包
    /// </summary>
    void initWuPinBackPack()
    {
        // Creates all 28 blank slots first, then walks userWupinList and fills only the entries
        // whose running index lies in [start, end). On page 2, start is 28 and end is 56, so the
        // item counted as 29 goes into slot 1.
        clearBackPack();
        backChilds.Clear();

        for (int i = 0; i < wpbackPackNum; i++)
        {
            WuPinGmselect item = Instantiate<WuPinGmselect>(wupinItemGm);
            item.usWpId = null;
            item.transform.SetParent(backPackParent, false);
            item.wpBt.image.sprite = wupDefault;
            item.wpNum.gameObject.SetActive(false);
            backChilds.Add(item.gameObject);
        }
        int count = 0;
        int start = wpbackPackNum * (currentBackPackPage - 1);
        int end = wpbackPackNum * currentBackPackPage;
        foreach (WupinData wp in UserInfoJH.userWupinList.Values)
        {
            // Items whose guaiWuId is not "0" are skipped and not counted, so they affect neither
            // the slots nor the page total.
            if (wp.guaiWuId != "0")
            {
                continue;
            }
            if (count < end && count >= start)
            {
                int index = count - start;
                WuPinGmselect gm = backChilds[index].GetComponent<WuPinGmselect>();
                gm.usWpId = wp.uWpId;
                gm.wpBt.image.overrideSprite = JhUtils.getWuPiIcon(wp.wpId, false);
                gm.wpName.text = wp.name;
                gm.wpName.gameObject.SetActive(true);

                if (wp.count > 1)
                {
                    gm.wpNum.text = wp.count + "";
                    gm.wpNum.gameObject.SetActive(true);
                }
                Button btn = gm.GetComponent<Button>();
                // Reads gm.usWpId when clicked. Here that is the backpack key uWpId, which
                // readyToStore then looks up in userWupinList.
                btn.onClick.AddListener(() =>
                {
                    currentId = gm.usWpId;
                    readyToStore();
                });
            }
            count++;
        }
        // After the loop, count is the total of eligible items across all pages, not just the ones
        // shown.
        canWpCt = count;
        reloadBack();
    }

    /// <summary>
    /// 初始化生物仓库
    /// </summary>
    void initMonCk(JsonData jd)
    {
        // Builds 16 creature slots. Each reply entry's "id" is set to "0" before it is parsed into
        // the Monsters object that the click handler passes to the dialog. The text fields sent to
        // the dialog stay empty for creatures.
        clearCangKu();
        JsonData jds = jd["result"];
        for (int i = 0; i < swckNum; i++)
        {
            CkswModel item = Instantiate<CkswModel>(model);
            item.transform.SetParent(cangKuParent, false);
            item.modelButtn.image.overrideSprite = wupDefault;

            if (i < jds.Count)
            {
                JsonData data = jds[i];
                data["id"] = "0";
                Monsters m = JHDataTools.getMonster(data);
                string id = data["ckid"].ToString();
                string name = data["name"].ToString();
                int lv = JHJsonUtils.optionInt(data, "level");
                string mid = data["mid"].ToString();
                item.moName.text = name;
                item.lv.text = "Lv" + lv;
                item.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mid);
                item.model.SetActive(true);
                // pingJia is parsed as a float, so a non-numeric value throws a FormatException.
                item.moPinZhi.text = JhDataInfo.getPingJia(float.Parse(data["pingJia"].ToString()));
                string des = string.Empty;
                string grade = string.Empty;
                string type = string.Empty;
                string gold = string.Empty;
                item.modelButtn.onClick.AddListener(() =>
                {
                    currentId = id;
                    getThingsFromCK(mid, name, des, grade, type, gold, false, m);
                });
            }
        }
    }
    /// <summary>
    /// 初始化生物背包
    /// </summary>
    void initMonBackPack()
    {
        // Uses the same paging as the item backpack but skips creatures with pkPostion above 0. It
        // updates neither canWpCt nor the label; its callers compute the creature page total
        // through getMonCount.
        clearBackPack();
        backChilds.Clear();

        for (int i = 0; i < swbackPackNum; i++)
        {
            CkswModel item = Instantiate<CkswModel>(model);
            item.transform.SetParent(backPackParent, false);
            item.modelButtn.image.overrideSprite = wupDefault;
            backChilds.Add(item.gameObject);
        }
        int count = 0;
        int start = swbackPackNum * (currentBackPackPage - 1);
        int end = swbackPackNum * currentBackPackPage;
        foreach (Monsters mo in UserInfoJH.userMonsters.Values)
        {
            if (mo.pkPostion > 0)
            {
                continue;
            }
            if (count < end && count >= start)
            {
                int index = count - start;
                CkswModel gm = backChilds[index].GetComponent<CkswModel>();
                gm.moName.text = mo.name;
                gm.lv.text = "Lv" + mo.level;
                gm.modelButtn.image.overrideSprite = JhUtils.getMonseterIcon(mo.mid);
                string id = mo.userMoId;
                gm.model.SetActive(true);
                gm.moPinZhi.text = JhDataInfo.getPingJia(mo.pingJia);
                gm.modelButtn.onClick.AddListener(() =>
                {
                    currentId = id;
                    readyToStore();
                });
            }
            count++;
        }
    }

    /// <summary>
    /// 下一页仓库
    /// </summary>
    public void nextCK(int cangKuNum)
    {
        // A page above the unlocked count becomes an unlock prompt, and choosing the page already
        // shown does nothing; otherwise the page is reloaded for the current mode.
        if (cangKuNum > _maxckpage)
        {
            cangkushengji();
            return;
        }
        if (currentPage == cangKuNum)
        {
            return;
        }
        currentPage = cangKuNum;
        Debug.Log("111" + currentType);
        // The case labels match types[0] and types[1]; while currentType is still empty, neither
        // case runs.
        switch (currentType)
        {
            case "wupin":
                initWupin(currentPage + "", currentType);
                break;
            case "monster":
                initMon(currentPage + "", currentType);
                break;
        }
    }
    /// <summary>
    /// 下一页背包
    /// </summary>
    public void nextBackPack()
    {
        // Increments first, then pulls back if it passed the last page. With 2 pages while on page
        // 2, it becomes 3, is reset to 2, shows the last-page message and skips the rebuild.
        int page = 0;
        if (currentType == types[0])
        {
            page = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : (canWpCt / wpbackPackNum) + 1;
        }
        else
        {
            int ct = getMonCount();
            page = ct % swbackPackNum == 0 ? ct / swbackPackNum : (ct / swbackPackNum) + 1;
        }
        currentBackPackPage++;
        if (currentBackPackPage > page)
        {
            currentBackPackPage = page;
            AppGlobal.UM.messageRect.showMessage("已经是背包最后一页了!");
            return;
        }
        pageText.text = currentBackPackPage + "/" + page;
        if (currentType == types[0])
        {
            initWuPinBackPack();
        }
        else
        {
            initMonBackPack();
        }
    }
    /// <summary>
    /// Counts creatures with pkPostion of 0 or less, the same filter initMonBackPack uses, so page
    /// totals match the slots that get filled.
    /// </summary>
    int getMonCount()
    {
        int count = 0;
        foreach (Monsters mo in UserInfoJH.userMonsters.Values)
        {
            if (mo.pkPostion > 0)
            {
                continue;
            }
            else
            {
                count++;
            }
        }
        return count;
    }
    /// <summary>
    /// 上一页背包
    /// </summary>
    public void lastBackPack()
    {
        // Decrements first, then clamps at 1 with the first-page message, skipping the rebuild.
        int page = 0;
        if (currentType == types[0])
        {
            page = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : (canWpCt / wpbackPackNum) + 1;
        }
        else
        {
            int ct = getMonCount();
            page = ct % swbackPackNum == 0 ? ct / swbackPackNum : (ct / swbackPackNum) + 1;
        }
        currentBackPackPage--;
        if (currentBackPackPage < 1)
        {
            currentBackPackPage = 1;
            AppGlobal.UM.messageRect.showMessage("已经是背包第一页了!");
            return;
        }
        pageText.text = currentBackPackPage + "/" + page;
        if (currentType == types[0])
        {
            initWuPinBackPack();
        }
        else
        {
            initMonBackPack();
        }
    }
    /// <summary>
    /// 刷新背包页，因为有可能从存取中把背包中物品数减为0导致背包可存页减少，进行的处理
    /// </summary>
    public void updateBackPackWithPage(string type)
    {
        // Takes the mode from the server reply rather than from currentType. It clamps the current
        // page into 1..page so a shrinking backpack cannot leave the view past its end; for
        // example, a canWpCt of 28 gives 1 page, so page 2 is pulled back to 1.
        int page = 0;
        if (type == types[0])
        {
            page = canWpCt % wpbackPackNum == 0 ? canWpCt / wpbackPackNum : (canWpCt / wpbackPackNum) + 1;
        }
        else
        {
            int ct = getMonCount();
            page = ct % swbackPackNum == 0 ? ct / swbackPackNum : (ct / swbackPackNum) + 1;
        }
        //计算总的背包页数
        if (page < 1)
        {
            page = 1;
        }
        if (currentBackPackPage > page)
        {
            currentBackPackPage = page;
        }
        if (currentBackPackPage < 1)
        {
            currentBackPackPage = 1;
        }
        pageText.text = currentBackPackPage + "/" + page;
        if (type == types[0])
        {
            initWuPinBackPack();
        }
        else
        {
            initMonBackPack();
        }
    }
    /// <summary>
    /// 退出
    /// </summary>
    public void exitCK()
    {
        // Destroys the whole screen object, which discards all of its state together with its
        // grids.
        Destroy(gameObject);
    }
    /// <summary>
    /// 准备存储
    /// </summary>
    public void readyToStore()
    {
        // Builds the dialog fields from local data. For items it repeats initWuPinCk's
        // description, price and count rules using WupinData; for creatures it supplies only mid,
        // name and the Monsters object.
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("对不起,请先选择要存储的物品!");
            return;
        }
        string mid = "0";
        string name = string.Empty;
        string des = string.Empty;
        string grade = string.Empty;
        string type = string.Empty;
        string gold = string.Empty;
        bool showNum = false;
        Monsters mo = null;
        if (currentType == types[0])
        {
            // The key is checked first, so the TryGetValue below is reached only for an id that is
            // present.
            if (!UserInfoJH.userWupinList.ContainsKey(currentId))
            {
                AppGlobal.UM.messageRect.showMessage("对不起,你选中的物品不存在!");
                return;
            }
            WupinData wp;
            UserInfoJH.userWupinList.TryGetValue(currentId, out wp);
            mid = wp.wpId;
            name = wp.name;
            des = wp.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(wp) + "</color>";
            if (wp.type == "盘古石")
            {
                string skid = wp.skils.Split('|')[1];
                if (skid != "-1")
                {
                    des += "(" + UserInfoJH.Skills[skid].race + ")\n" + UserInfoJH.Skills[skid].description;
                }
            }
            grade = JhDataInfo.getZhuangBeiPinJi(wp.wpLevel);
            type = "类型:" + wp.type;
            gold="";
            if (wp.gouMaiGod == 0)
            {
                gold = "购价:-";
            }
            else
            {
                gold = "购价:" + wp.gouMaiGod;
            }

            if (wp.count > 1)
            {
                showNum = true;
            }
        }
        else
        {
            if (!UserInfoJH.userMonsters.ContainsKey(currentId))
            {
                AppGlobal.UM.messageRect.showMessage("对不起,你选中的生物不存在!");
                return;
            }
            UserInfoJH.userMonsters.TryGetValue(currentId, out mo);
            mid = mo.mid;
            name = mo.name;
        }
        // Opens the dialog with the store label, and storeThings is the callback that receives the
        // chosen count as a string.
        sDialog.openDialog(mid, name, des, grade, type, gold, "存入", "取消", showNum, currentType, mo, new StoreDialog.storeDialogDelegate(storeThings));
    }

    /// <summary>
    /// 存储物品
    /// </summary>
    void storeThings(string count = "1")
    {
        // Parses count with int.Parse, which throws on non-numeric text. Items reject a count
        // above the owned count unless the owned count is 0. Creatures get only the positive
        // check.
        if (int.Parse(count) <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("存储数量必须大于0!");
            return;
        }
        if (currentType == types[0])
        {
            if (UserInfoJH.userWupinList[currentId].count != 0 && int.Parse(count) > UserInfoJH.userWupinList[currentId].count)
            {
                AppGlobal.UM.messageRect.showMessage("存储数量不能大于拥有数量");
                return;
            }
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();//新建数据收发类
        WWWForm form = new WWWForm();//新建表单
        // The current storage page is sent so the reply can carry that page's contents, which the
        // handler uses to rebuild the storage grid.
        form.AddField("page", JHCodeUtil.Encrypt(currentPage + "", AppGlobal.MMKey));//page页码
        form.AddField("sid", JHCodeUtil.Encrypt(currentId + "", AppGlobal.MMKey));//sid物品id
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));//type服务器类型
        form.AddField("count", JHCodeUtil.Encrypt(count, AppGlobal.MMKey));//数量
        http.resultHandler += this.storeThings_resultHandler;//监听返回数据有效处理
        http.post(AppGlobal.SERVER_IP + ServerAction.storeThings, form);//启动连接
    }
    void storeThings_resultHandler(WWW www, JsonData jd)
    {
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
        // The server message is shown whatever the state is.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // Uses the reply's type to choose the rebuild path. For items, it subtracts needCount
            // from the local stack: with a count of 5, a needCount of 2 leaves 3, while 5 or more
            // removes the entry.
            string type = jd["type"].ToString();
            if (type == types[0])
            {
                initWuPinCk(jd);
                int ct = JHJsonUtils.optionInt(jd, "needCount");
                WupinData wp = UserInfoJH.userWupinList[currentId];
                if (ct >= wp.count)
                {
                    UserInfoJH.userWupinList.Remove(currentId);
                }
                else
                {
                    wp.count -= ct;
                    UserInfoJH.userWupinList[currentId] = wp;
                }
            }
            else
            {
                initMonCk(jd);
                // Creatures have no stack count, so the stored one is removed from the local
                // collection.
                UserInfoJH.userMonsters.Remove(currentId);
            }
            updateBackPackWithPage(type);
        }
        else if(jd["state"].ToString()=="2")
        {
            // State "2" opens the unlock prompt, but only while fewer than five pages are
            // unlocked.
            if (_maxckpage < 5)
            {
                cangkushengji();
            }
        }
    }
    /// <summary>
    /// 从仓库中获取列表
    /// </summary>
    public void getThingsFromCK(string id, string name, string des, string grade, string type, string gold, bool show, Monsters m)
    {
        // Slot handlers set currentId just before calling this, so the guard only matters when it
        // is called with nothing selected.
        if (currentId == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("对不起,请先选择要取出的物品!");
            return;
        }
        sDialog.openDialog(id, name, des, grade, type, gold, "取出", "取消", show, currentType, m, new StoreDialog.storeDialogDelegate(getThings));
    }

    /// <summary>
    /// 提取物品
    /// </summary>
    void getThings(string count = "1")
    {
        // Only positivity is checked here; the requested amount is not compared with any local
        // quantity before the request is sent.
        if (int.Parse(count) <= 0)
        {
            AppGlobal.UM.messageRect.showMessage("提取数量必须大于0!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();//新建数据收发类
        WWWForm form = new WWWForm();//新建表单
        form.AddField("page", JHCodeUtil.Encrypt(currentPage + "", AppGlobal.MMKey));//page页码
        form.AddField("sid", JHCodeUtil.Encrypt(currentId + "", AppGlobal.MMKey));//sid物品id
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));//type服务器类型
        form.AddField("count", JHCodeUtil.Encrypt(count, AppGlobal.MMKey));//数量
        http.resultHandler += this.getThings_resultHandler;//监听返回数据有效处理
        http.post(AppGlobal.SERVER_IP + ServerAction.getStoreThings, form);//启动连接
    }
    void getThings_resultHandler(WWW www, JsonData jd)
    {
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
        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // On success the grid is rebuilt from the reply. Items from "data" go through
        // addUserWuPins, and a creature is parsed and added under its userMoId, before the
        // backpack is re-paged.
        string type = jd["type"].ToString();
        if (type == types[0])
        {
            initWuPinCk(jd);
            JsonData data = jd["data"];
            JHDataTools.addUserWuPins(data);
        }
        else
        {
            initMonCk(jd);
            JsonData data = jd["data"];
            Monsters mo = JHDataTools.getMonster(data);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
        }
        updateBackPackWithPage(type);
    }
    #endregion
    /// <summary>
    /// 关闭按钮作用
    /// </summary>
    void closeEff()
    {
        // Returns the selection to the "-1" sentinel, so the next store or retrieve needs a new
        // slot click.
        currentId = "-1";
    }

    #region 仓库升级
    /// <summary>
    /// 提示仓库升级
    /// </summary>
    public void cangkushengji()
    {
        // Five pages is the cap, matching the five page buttons. The diamond balance is parsed
        // from the UI text, and the cost works out to _maxckpage * 100, so with 2 pages unlocked
        // it is 200.
        if (_maxckpage >= 5)
        {
            AppGlobal.UM.messageRect.showMessage("你已经解锁了所有仓库，无法再进行解锁");
            return;
        }
        int zuanshi = int.Parse(AppGlobal.UM.zuanShi.text);
        int needZuanShi = (_maxckpage - 1) * 100 + 100;
        if (needZuanShi > zuanshi)
        {
            AppGlobal.UM.messageRect.showMessage("对不起，解锁仓库需要" + needZuanShi + "钻石！");
            return;
        }
        // On confirm, currentType picks the item or creature unlock request; the cancel action is
        // null.
        AppGlobal.UM.dialogisOK.openDialog("是否花费" + needZuanShi + "钻石解锁下一个" + (currentType == types[0] ? "<color=yellow>物品</color>" : "<color=yellow>生物</color>") + "仓库", "确定", "取消", () =>
        {
            if (currentType == types[0])
            {
                wpCkSj();
            }
            else
            {
                swCkSj();
            }
        }, null);
    }

    /// <summary>
    /// 物品仓库升级
    /// </summary>
    void wpCkSj()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();//新建数据收发类
        WWWForm form = new WWWForm();//新建表单
        http.resultHandler += this.wpCangKuShengJi_resultHandler;//监听返回数据有效处理
        // Posts an empty form, so the request carries no fields from this screen.
        http.post(AppGlobal.SERVER_IP + ServerAction.wpCkSj, form);//启动连接
    }
    void wpCangKuShengJi_resultHandler(WWW www, JsonData jd)
    {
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
            // On success, the unlocked count and button colors are refreshed with currentPage
            // still highlighted, and the diamond label is replaced with the server's value.
            _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
            initCangKuBtImage(_maxckpage, currentPage);
            AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
        }

    }

    /// <summary>
    /// 生物仓库升级
    /// </summary>
    void swCkSj()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();//新建数据收发类
        WWWForm form = new WWWForm();//新建表单
        http.resultHandler += this.swCangKuShengJi_resultHandler;//监听返回数据有效处理
        http.post(AppGlobal.SERVER_IP + ServerAction.swCkSj, form);//启动连接
    }

    /// <summary>
    /// Matches the item unlock handler but is reached from the creature tab.
    /// </summary>
    void swCangKuShengJi_resultHandler(WWW www, JsonData jd)
    {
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
            _maxckpage = JHJsonUtils.optionInt(jd, "maxpage");
            initCangKuBtImage(_maxckpage, currentPage);
            AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");
        }

    }
    #endregion
}
