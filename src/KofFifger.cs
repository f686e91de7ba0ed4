/*
 * Runs the arena screen. It loads the player's three fighter slots from the server and lets the
 * player fill an empty slot through a creature picker. It then starts matchmaking and polls the
 * server two seconds after each reply until a fight is ready, and plays each fight. kofFighers,
 * mapping slot 1 to 3 to a creature id, is shared by the slot view, the picker flow and the VS
 * panels. Polling runs on isRelod plus Invoke of reLoad and is stopped by cancelReload. gotoPk
 * runs a countdown, hands showUI to the PK control and, unless the fight was the last, restarts
 * polling when the fight closes.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//跨服斗兽场
public class KofFifger : MonoBehaviour
{
    public GameObject pingBiBtn;

    //房间位置
    public Dictionary<int, string> kofFighers = new Dictionary<int, string>();

    private Transform parent;

    private Transform leftPanel, rightPanel;

    private Transform leftCurrent, rightCurrent;

    private Text remainingNumber;

    /// <summary>
    /// Slot chosen by modelClick. enterSelect only accepts 1 to 3, so the initial -1 blocks a pick
    /// before any slot is clicked.
    /// </summary>
    private int currentP = -1;

    /// <summary>
    /// Creature id chosen in the picker, with "-1" meaning none. It is reset whenever the picker
    /// opens or closes.
    /// </summary>
    private string currentUserMid = "-1";

    private Text pingBiBtnText;

    /// <summary>
    /// Picker from the latest showChoose call; battle_resultHandler calls noClick on it after a
    /// pick is accepted.
    /// </summary>
    private CoMonSelectUI comSelectUI;

    public Transform RoomContent;

    public GameObject showUI;

    /// <summary>
    /// Own and opponent icons in the VS panel, indexed by slot minus one. Slots 1 to 3 are written,
    /// so each list needs at least three entries.
    /// </summary>
    public List<Image> leftImgs;
    public List<Image> rightImgs;

    /// <summary>
    /// Opponent slot number to creature model id, rebuilt by updateRightData on every match or poll
    /// reply.
    /// </summary>
    private Dictionary<int, string> fightImgDatas = new Dictionary<int, string>();

    private void Awake()
    {
        // Caches, once, the children that later methods move and fill. These paths must exist
        // under showUI and under this object.
        leftPanel = showUI.transform.FindChild("LeftPanel");
        rightPanel = showUI.transform.FindChild("RightPanel");
        leftCurrent = leftPanel.FindChild("LeftCurrent");
        rightCurrent = rightPanel.FindChild("RightCurrent");
        remainingNumber = this.transform.FindChild("firstLayer/fightBtn/RemainingNumber").GetComponent<Text>();
        pingBiBtnText = pingBiBtn.transform.FindChild("Text").GetComponent<Text>();
        // Each room slot's model gets an endless yoyo squash to 0.98 of its Y scale. The random
        // 0.6 to 1.2 second duration keeps the slots from bobbing in step.
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RectTransform comRT = RoomContent.GetChild(i).FindChild("model").GetComponent<RectTransform>();
            float t = Random.Range(0.6f, 1.2f);
            comRT.DOScaleY(0.98f, t).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        }

        // Remembered so closeShowUI can move showUI back after closeVsInPk places it under the PK
        // control.
        parent = showUI.transform.parent;
    }

    void OnEnable()
    {
        // Refetches the lineup every time the screen is enabled, not just on first load.
        getKofInfo();
    }

    #region getKofInfo
    private void getKofInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(getKofInfo_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.getKofInfo, form);
    }

    private void getKofInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        // State "0" is a refusal and stops here. State "2" still shows the message but goes on to
        // fill the slots and the counter.
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        else if (jd["state"].ToString() == "2")
        {
            //赛程结束
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }

        // Array index i maps to slot i + 1, and "0" marks an empty slot. For example,
        // ["12","0","7"] fills slots 1 and 3 only.
        JsonData playerMonIds = jd["playerMonids"];
        if (playerMonIds.Count > 0)
        {
            for (int i = 0; i < playerMonIds.Count; i++)
            {
                string mid = playerMonIds[i].ToString();
                if (!mid.Equals("0"))
                {
                    int key = i + 1;
                    kofFighers[key] = mid;
                }
            }
        }
        updateUIByPos();
        // Remaining tries are 5 minus the sum of failCount and jlCount. failCount 1 and jlCount 2
        // give "剩余 2 次".
        remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
    }
    #endregion

    /// <summary>
    /// Entry point for a slot tap; index is the slot number later sent as p.
    /// </summary>
    public void modelClick(int index)
    {
        currentUserMid = "-1";
        currentP = index;
        showChoose();
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        // A new picker is instantiated from Resources on each call and parented here. SelectMonOk
        // and modelSelectClose are its confirm and close callbacks.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(SelectMonOk, modelSelectClose, "请选择生物");
    }

    public void modelSelectClose()
    {
        currentUserMid = "-1";
    }

    /// <summary>
    /// enterSelect checks and sends currentUserMid rather than its parameter, so the field is set
    /// here first.
    /// </summary>
    public void SelectMonOk(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        // The request is sent only if the player confirms this dialog; cancelling leaves the slot
        // untouched.
        AppGlobal.UM.dialogisOK.openDialog("上阵后今日内该位置不能更换生物，确定上阵该生物？", "确定", "取消", () =>
        {
            enterSelect(id);
        });
    }

    public void enterSelect(string id)
    {
        // Checks run in order: slot range, slot already locked, creature already in another slot,
        // then the level gate.
        if (currentP <= 0 || currentP > 3)
        {
            AppGlobal.UM.messageRect.showMessage("位置异常！");
            return;
        }
        if (kofFighers.ContainsKey(currentP))
        {
            AppGlobal.UM.messageRect.showMessage("上阵完毕后不能更换生物，每日零点重置阵容");
            return;
        }
        if (kofFighers.ContainsValue(currentUserMid))
        {
            AppGlobal.UM.messageRect.showMessage("该生物已经出战!");
            return;
        }

        Monsters monster = UserInfoJH.userMonsters[currentUserMid];
        // Required player level is half the creature level, rounded up by integer division. Level
        // 7 needs (7 + 1) / 2 = 4, level 8 needs 4, and level 9 needs 5.
        int needLv = (monster.level + 1) / 2;
        // Player level is parsed from the on-screen level label. That text must be a plain
        // integer, or int.Parse throws FormatException.
        int currentLv = int.Parse(AppGlobal.UM.level.text);
        if (needLv > currentLv)
        {
            AppGlobal.UM.messageRect.showMessage("生物等级太高，你食物链无法驾驭，请先去提升自己，需要食物链等级：" + needLv);
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(battle_resultHandler);
        // Slot and creature id are both sent encrypted with MMKey.
        form.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(), AppGlobal.MMKey));
        form.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.kofBattle, form);

    }

    private void battle_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown on success and failure alike; only a non-"0" state records
        // the pick.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        // The slot is written locally only after the server accepts it. From then on the
        // ContainsKey check in enterSelect locks it against further picks.
        kofFighers[currentP] = currentUserMid;
        comSelectUI.noClick();

        updateUIByPos();
    }

    private void updateUIByPos()
    {
        // Every room child is reset first, so no sprite or name from an earlier lineup survives in
        // a slot that is now empty.
        for (int i = 0; i < RoomContent.childCount; i++)
        {
            RoomContent.GetChild(i).FindChild("name").GetComponent<Text>().text = "空缺";
            RoomContent.GetChild(i).FindChild("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            RoomContent.GetChild(i).FindChild("Shadow").gameObject.SetActive(false);
        }
        for (int i = 1; i <= 3; i++)
        {
            if (kofFighers.ContainsKey(i))
            {
                string currentMid = string.Empty;
                kofFighers.TryGetValue(i, out currentMid);
                // A slot whose id is not among the player's own creatures stays as the
                // placeholder.
                if (UserInfoJH.userMonsters.ContainsKey(currentMid))
                {
                    Monsters monsters = UserInfoJH.userMonsters[currentMid];
                    // Room child order must match slot order: slot i is child i - 1.
                    Transform children = RoomContent.GetChild(i - 1);
                    children.transform.FindChild("title").gameObject.SetActive(false);
                    Image model = children.FindChild("model").GetComponent<Image>();
                    model.overrideSprite = JhUtils.getMonseterModel(monsters.mid);
                    model.SetNativeSize();
                    model.rectTransform.sizeDelta = new Vector2(model.rectTransform.sizeDelta.x, model.rectTransform.sizeDelta.y);
                    RectTransform shadow = children.FindChild("Shadow").GetComponent<RectTransform>();
                    shadow.gameObject.SetActive(true);
                    // Shadow width is 70 percent of the model's native width, with a fixed height
                    // of 35. A sprite 200 wide gets a 140 by 35 shadow.
                    shadow.sizeDelta = new Vector2(model.rectTransform.sizeDelta.x*0.7f, 35);
                    // When isBY is "1", the image is tinted through setByColor. Otherwise the
                    // material is cleared, so a tint from an earlier creature in this slot does
                    // not carry over.
                    if (monsters.isBY == "1")
                    {
                        JhDataInfo.setByColor(monsters.byColor, model);
                    }
                    else
                    {
                        model.material = null;
                    }
                    children.transform.FindChild("name").GetComponent<Text>().text = "[" + monsters.level + "]" + monsters.name;
                }
            }
        }
    }

    public void tuiChu()
    {
        Destroy(this.gameObject);
    }

    #region 开始匹配
    public void ClickMatch()
    {
        startMatch();
    }

    private void startMatch()
    {
        // Matching needs at least one filled slot, counted as the entries in kofFighers.
        if (kofFighers.Count < 1)
        {
            AppGlobal.UM.messageRect.showMessage("至少需要上阵1个生物才能开始匹配!");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(match_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.startKoftMatch, form);
    }

    private void match_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "0")
        {
            return;
        }
        // A successful match fills the VS icons from the reply and then starts polling for fight
        // results.
        updateShowUI(jd);
        //service loop
        goReload();
    }
    #endregion

    #region loadResult
    private void updateShowUI(JsonData jd)
    {
        // Uses the same slot mapping as getKofInfo_resultHandler, then draws own icons from
        // kofFighers. An empty slot, or an id not in userMonsters, gets the default icon.
        JsonData playerMonIds = jd["playerMonids"];
        if (playerMonIds.Count > 0)
        {
            for (int i = 0; i < playerMonIds.Count; i++)
            {
                string mid = playerMonIds[i].ToString();
                int key = i + 1;
                if (mid != "0")
                {
                    kofFighers[key] = mid;
                }
            }
        }
        //show vs userimg  left
        for (int j = 1; j <= 3; j++)
        {
            if (kofFighers.ContainsKey(j) && UserInfoJH.userMonsters.ContainsKey(kofFighers[j]))
            {
                leftImgs[j-1].overrideSprite = JhUtils.getMonseterIcon(UserInfoJH.userMonsters[kofFighers[j]].mid);
            }
            else
            {
                leftImgs[j-1].overrideSprite = AppGlobal.UM.defaultSkIcon;
            }
        }
        updateRightData(jd);
    }

    private void updateRightData(JsonData jd)
    {
        // Cleared first, so an opponent from an earlier reply cannot linger in a slot the new
        // reply leaves empty.
        fightImgDatas.Clear();
        JsonData recordAllimg = jd["imgs"];
        JsonData monSids = jd["monIds"];
        // monIds holds the opponent's id per slot, and imgs holds records of id and mid; the first
        // matching record gives that slot's model. For monIds ["5","0","9"] and imgs [{id "9", mid
        // "a"}, {id "5", mid "b"}], slot 1 gets "b", slot 3 gets "a", and slot 2 keeps the default
        // icon.
        for (int i = 0; i < monSids.Count; i++)        {
            string sid = monSids[i].ToString();
            for (int j = 0; j < recordAllimg.Count; j++)            {
                string id = recordAllimg[j]["id"].ToString();
                string mid = recordAllimg[j]["mid"].ToString();
                if (sid.Equals(id) && sid != "0")                {
                    fightImgDatas[i+1] = mid;
                    break;
                }
            }
        }
        //show vs userimg right
        for (int j = 1; j <= 3; j++)
        {
            if (fightImgDatas.ContainsKey(j))
            {
                rightImgs[j - 1].overrideSprite = JhUtils.getMonseterIcon(fightImgDatas[j].ToString());
            }
            else
            {
                rightImgs[j - 1].overrideSprite = AppGlobal.UM.defaultSkIcon;
            }
        }
    }

    private void startShowUI(JsonData jd)
    {
        // The panels slide in only when showUI is first activated; later calls just refresh the
        // data.
        if (!showUI.activeSelf)
        {
            showUI.SetActive(true);
            ShowMonList();
        }
        updateRightData(jd);
        // The left marker sits at x = 205 - 147 * pos1, so 0 gives 205 and 2 gives -89. The right
        // marker mirrors it with pos2.
        int pos1 = JHJsonUtils.optionInt(jd["result"], "pos1");
        int pos2 = JHJsonUtils.optionInt(jd["result"], "pos2");
        leftCurrent.localPosition = new Vector3(205 - 147 * pos1, 0, 0);
        rightCurrent.localPosition = new Vector3(-205 + 147 * pos2, 0, 0);

        // Each of the first two own icons whose index is below pos1 is greyed to half brightness
        // and shows its death marker. The others are restored to full colour.
        for (int i = 0; i < 2; i++)
        {
            if (i < pos1)
            {
                leftImgs[i].color = new Color(0.5f,0.5f,0.5f,1f);
                leftImgs[i].transform.FindChild("death").gameObject.SetActive(true);
            }
            else
            {
                leftImgs[i].color = new Color(1f, 1f, 1f, 1f);
                leftImgs[i].transform.FindChild("death").gameObject.SetActive(false);
            }
        }

        // Same greying for the opponent's first two icons, keyed on pos2.
        for (int i = 0; i < 2; i++)
        {
            if (i < pos2)
            {
                rightImgs[i].color = new Color(0.5f, 0.5f, 0.5f, 1f);
                rightImgs[i].transform.FindChild("death").gameObject.SetActive(true);
            }
            else
            {
                rightImgs[i].color = new Color(1f, 1f, 1f, 1f);
                rightImgs[i].transform.FindChild("death").gameObject.SetActive(false);
            }
        }
    }

    private void closeVsInPk()
    {
        // worldPositionStays true keeps showUI where it is on screen while it moves under the PK
        // control.
        showUI.transform.SetParent(AppGlobal.UM.PC.transform, true);
    }

    private void closeShowUI()
    {
        CloseMonList();
        // Returns showUI to the parent captured in Awake.
        showUI.transform.SetParent(parent, true);
    }

    /// <summary>
    /// isRelod is set before the first request, so its reply queues the next one. The button opens
    /// with empty text until a countdown fills it.
    /// </summary>
    private void goReload()
    {
        isRelod = true;
        reLoad();
        showPinBi(string.Empty);
    }

    private bool isRelod = false;
    private void cancelReload()
    {
        isRelod = false;
        // CancelInvoke removes a reLoad already queued by tlReLoad_resultHandler. Clearing isRelod
        // stops a reply still in flight from queuing another.
        CancelInvoke("reLoad");
        closePinBi();
    }

    public void reLoad()
    {
        HtppUtil htppUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        htppUtil.resultHandler += new HtppUtil.ResultEvent(tlReLoad_resultHandler);
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.kofReLoad, form);
    }

    /// <summary>
    /// Each call restarts a pop animation: the text jumps to 1.6 scale and shrinks back to normal
    /// over half a second, giving each countdown digit a bounce.
    /// </summary>
    private void showPinBi(string s)
    {
        if (!pingBiBtn.activeSelf)
        {
            pingBiBtn.SetActive(true);
        }
        pingBiBtnText.text = s;
        pingBiBtnText.rectTransform.localScale = new Vector3(1.6f, 1.6f, 1);
        pingBiBtnText.rectTransform.DOScale(Vector3.one, 0.5f);
    }

    private void closePinBi()
    {
        pingBiBtn.GetComponentInChildren<Text>().text = string.Empty;
        if (pingBiBtn.activeSelf)
        {
            pingBiBtn.SetActive(false);
        }
    }

    private void tlReLoad_resultHandler(WWW www, JsonData jd)
    {
        // The next poll is queued before any check, so an error or empty reply still retries two
        // seconds later. Only cancelReload ends the loop.
        if (isRelod)
        {
            Invoke("reLoad", 2f);
        }
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (null == jd)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            cancelReload();
            return;
        }
        // Reply states: "0" shows an error and stops; "1" is a fight that is not the last; "2" is
        // the last fight; "3" shows a message and keeps polling; "4" ends the schedule; "5" ends
        // it with an item reward.
        CloseMonList();
        if (jd["state"].ToString() == "1")
        {
            // StartCoroutine runs gotoPk up to its first yield at once, so the cancelReload inside
            // it also removes the reLoad queued at the top of this handler.
            StartCoroutine(gotoPk(jd, false));
        }
        if (jd["state"].ToString() == "2")
        {
            StartCoroutine(gotoPk(jd, true));
            remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
        }
        if (jd["state"].ToString() == "3")
        {
            //清空
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        if (jd["state"].ToString() == "4")
        {
            //赛程结束
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            closeShowUI();
            remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
            cancelReload();
        }
        if (jd["state"].ToString() == "5")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            JsonData wpDatas = jd["result"]["wpData"];
            if (null != wpDatas)
            {
                AppGlobal.UM.wuPinJLDig.showWuPin(wpDatas);
            }
            //赛程结束
            closeShowUI();
            remainingNumber.text = "剩余 " + (5 - (JHJsonUtils.optionInt(jd, "failCount") + JHJsonUtils.optionInt(jd, "jlCount"))) + " 次";
            cancelReload();

        }
    }

    #endregion

    #region show
    private void ShowMonList()
    {
        // The panels are snapped to x ±925, then eased in to ±444 with an OutBack overshoot over
        // 0.5 seconds.
        leftPanel.localPosition = new Vector3(-925, 230, 0);
        leftPanel.DOLocalMoveX(-444, 0.5f, false).SetEase(Ease.OutBack);
        rightPanel.localPosition = new Vector3(925, 230, 0);
        rightPanel.DOLocalMoveX(444, 0.5f, false).SetEase(Ease.OutBack);
    }

    private void CloseMonList()
    {
        // Slides both panels back out to ±925 without changing showUI's parent.
        leftPanel.DOLocalMoveX(-925, 0.5f, false).SetEase(Ease.InSine);
        rightPanel.DOLocalMoveX(925, 0.5f, false).SetEase(Ease.InSine);
    }

    private IEnumerator gotoPk(JsonData jd, bool last)
    {
        // A PK already running is closed and its result dialog hidden before the next fight is
        // shown.
        if (AppGlobal.UM.PC.isPking)
        {
            AppGlobal.UM.PC.ClosePk(true);
            AppGlobal.UM.PC.PkResultDialog.SetActive(false);
        }
        startShowUI(jd);
        ShowMonList();
        cancelReload();
        // Counts down 3, 2, 1, 0 one second apart, about three seconds before the PK starts.
        showPinBi("3");
        yield return new WaitForSeconds(1);
        showPinBi("2");
        yield return new WaitForSeconds(1);
        showPinBi("1");
        yield return new WaitForSeconds(1);
        showPinBi("0");
        closeVsInPk();
        // The names passed to the PK are the player's nickname and then the opponent name from
        // result.difang.
        string[] names = { AppGlobal.UM.nickName.text, jd["result"]["difang"].ToString() };
        AppGlobal.UM.PC.currentMaoXianLv = -1;
        // The close handler decides what follows. After a fight that is not the last, it restarts
        // polling; after the last, it shows the message and returns showUI to its parent.
        AppGlobal.UM.PC.startPK(jd["result"], names, new PKControl.PkCloseHandle(() =>
        {
            if (!last)
            {
                goReload();
            }
            else
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                closeShowUI();
            }
        }), -1);
        // Only the last fight fills the reward panel: points from result.jf and a fixed 0 for 元宝.
        // When wpData is null the item row is hidden; otherwise the item is passed to
        // JHDataTools.addUserWuPin and then shown.
        if (last)
        {
            AppGlobal.UM.PC.JL.gameObject.SetActive(true);
            AppGlobal.UM.PC.JL.expTxt.text = "积分+" + jd["result"]["jf"].ToString();
            AppGlobal.UM.PC.JL.jinbiTxt.text = "元宝+" +0;
            JsonData wpData = jd["result"]["wpData"];
            if (null == wpData)
            {
                AppGlobal.UM.PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else if (null != wpData)
            {
                JHDataTools.addUserWuPin(wpData);
                AppGlobal.UM.PC.JL.setWp(wpData["wupinId"].ToString(), wpData["name"].ToString(), wpData["wpCount"].ToString());
            }
            closePinBi();

        }
        else {
            AppGlobal.UM.PC.JL.gameObject.SetActive(false);
        }
    }
    #endregion




    public void openShop()
    {
        // The shop prefab is loaded from Resources and parented under the scene object
        // Window/dialog, which GameObject.Find must be able to locate.
        JiFenShop jf = Resources.Load<JiFenShop>("dialog/jiFenShop");
        JiFenShop obj = Instantiate(jf);
        obj.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        obj.initShop();
    }

}
