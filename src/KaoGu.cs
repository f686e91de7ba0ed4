/*
 * Runs a nine-cell dig grid against the server. Enabling or init resets the cells and fetches the
 * grid state, paints each cell from its code, then runs goAnim before digging is allowed. A click
 * posts the encrypted 1-based cell index; on success the result handler updates the counters, and
 * showWuPin reveals the cell after a delay. Once all nine cells are opened, the grid reloads.
 * isDaoMu gates clicks, currentIndex carries the clicked cell from request to reveal, and pingBi
 * is active while a dig request or animation runs.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using DG.Tweening.Plugins.Options;

public class KaoGu : MonoBehaviour {
    public Animator anim;
    /// <summary>
    /// One flag per cell, indexed 0 to 8 like muImgs; openDaoMu refuses opened cells and
    /// checkOpenAll reloads once every flag is true.
    /// </summary>
    private bool[] isOpened = new bool[9];
    /// <summary>
    /// Becomes true only at the end of goAnim, so clicks during loading or the shuffle animation
    /// are ignored.
    /// </summary>
    public bool isDaoMu = false;
    public Text daomuMsgTxt;
    public Sprite defaultImg;
    public Sprite openEdImg;
    public Sprite notNullImg;

    public UIUtilManager UM;

    public Text baoTuTxt;//包图
    public Image[] muImgs;

    public Text xinYunTxt;//幸运值

    /// <summary>
    /// Zero-based cell of the current dig, shared between openDaoMu, the result handler and the
    /// showWuPin coroutine.
    /// </summary>
    private int currentIndex;

    public GameObject waEffect;

    void OnEnable() {
        isDaoMu = false;
        init();
    }

    void OnDisable() {
    }

    public void init() {
        StartCoroutine("initCon");
    }

    IEnumerator initCon() {
        // Waits one frame before resetting the cells and sending the request.
        yield return null;
        isDaoMu = false;
        // Every cell goes back to defaultImg and unopened before the reply arrives, so the
        // previous grid does not show while loading.
        for (int i = 0; i < 9; i++) {
            muImgs[i].overrideSprite = defaultImg;
            isOpened[i] = false;
        }
        UM.loding.showLoding();
        HtppUtil toSend = new HtppUtil();
        WWWForm form = new WWWForm();
        toSend.resultHandler += toSend_resultHander;
        toSend.post(AppGlobal.SERVER_IP + ServerAction.getDaoMuData, form);

        baoTuTxt.text = " × 0";
    }

    void toSend_resultHander(WWW www, JsonData jd) {
        UM.loding.closeLoding();
        // A network error or null JSON closes the whole panel instead of painting the grid.
        if (www.error != null) {
            this.gameObject.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }

        baoTuTxt.text = " × " + jd["BTcount"].ToString();
        xinYunTxt.text = "幸运值:" + jd["xinYun"];

        JsonData datas = jd["dmdata"];

        // Each dmdata entry maps to the cell with the same index; cells beyond its Count keep
        // defaultImg. Only "-1" marks a cell opened; "0" shows notNullImg but stays diggable. Any
        // other value is an item id, shown as an icon with child 0 visible.
        for (int i = 0; i < datas.Count; i++) {
            switch (datas[i].ToString()) {
                case "-1":
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = JhUtils.getWuPiIcon(datas[i].ToString(), false);
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
        }

        StartCoroutine(goAnim());
    }

    /// <summary>
    /// Covers every unopened cell with defaultImg and hides its child 0, leaving opened cells as
    /// they are.
    /// </summary>
    public void hideWp() {
        for (int i = 0; i < 9; i++) {
            if (!isOpened[i]) {
                muImgs[i].overrideSprite = defaultImg;
                muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Waits 0.4 s, fires the "random" trigger, and waits 0.6 s more, so digging unlocks about 1 s
    /// after the grid is painted.
    /// </summary>
    public IEnumerator goAnim() {
        AppGlobal.UM.pingBi.SetActive(true);
        yield return new WaitForSeconds(0.4f);
        anim.SetTrigger("random");
        yield return new WaitForSeconds(0.6f);
        isDaoMu = true;
        UM.loding.closeLoding();
        //新手引导
        if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing == true) {
            // During the guide, the first cell's button is registered as the guided target with an
            // empty callback.
            AppGlobal.UM.newPlayerGuide.addEvent(muImgs[0].GetComponent<Button>(), delegate () {

            }, 0.13f, string.Empty, null);
        }
        AppGlobal.UM.pingBi.SetActive(false);
    }

    //点击 要挖的位置
    public void openDaoMu(int index) {
        if (!isDaoMu) {
            return;
        }
        if (isOpened[index]) {
            return;
        }
        currentIndex = index;
        // The server takes 1-based positions, so clicking cell 0 sends "1", encrypted with MMKey.
        index++;
        GameObject wa = GameObject.Instantiate(waEffect);
        // Passing false for worldPositionStays makes the effect use its local layout under the
        // cell.
        wa.transform.SetParent(muImgs[currentIndex].transform, false);
        UM.pingBi.SetActive(true);
        HtppUtil toSend = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
        toSend.resultHandler += openDaoMuResult_resultHandler;
        toSend.post(AppGlobal.SERVER_IP + ServerAction.DaoMuing, form);
    }

    void openDaoMuResult_resultHandler(WWW www, JsonData jd) {
        // When the guide is running, a failed dig re-registers the first cell for another try
        // instead of closing the panel.
        if (www.error != null) {
            if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing == true) {
                //清除第一个
                AppGlobal.UM.newPlayerGuide.clearClick(null, true);
                AppGlobal.UM.newPlayerGuide.addEvent(muImgs[0].GetComponent<Button>(), delegate () {

                }, 0.13f, string.Empty, null);
            }
            else {
                this.gameObject.SetActive(false);
            }
            UM.pingBi.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            UM.pingBi.SetActive(false);
            return;
        }

        // State "3" shows the message and reloads the grid, and "1" is a successful dig. Any other
        // state is treated as lacking maps and opens exchange dialog "19", whose callback reloads.
        string state = jd["state"].ToString();
        if (state == "3") {
            UM.messageRect.showMessage(jd["msg"].ToString());
            init();
            UM.pingBi.SetActive(false);
            return;
        }
        if (state == "1") {//挖到东西
            xinYunTxt.text = "幸运值:" + jd["xinYun"];
            ////显示挖到的物品
            daomuMsgTxt.text =  jd["msg"].ToString();
            baoTuTxt.text = " × " + jd["ct"].ToString();
            // Removes needBaoTu units of the map item userWpId from the local inventory.
            JHDataTools.removeUserWuPin(jd["userWpId"].ToString(), int.Parse(jd["needBaoTu"].ToString()));
            isOpened[currentIndex] = true;
            int wupin_id = int.Parse(jd["wpId"].ToString());
            StartCoroutine(showWuPin(wupin_id));
            // A positive wpId is an item added to the inventory; otherwise only the jinBi text is
            // updated from "jinbi".
            if (wupin_id > 0) {
                JHDataTools.addUserWuPin(jd["wupin"]);
            }
            else { UM.jinBi.text = jd["jinbi"].ToString(); }

        }
        else {//needBaoTu
            UM.messageRect.showMessage(jd["msg"].ToString());
            UM.diamondExchangeUICtrl.openDialog("19", delegate () {
                init();
            }, null);
            UM.pingBi.SetActive(false);
        }

        //新手引导
        if (AppGlobal.UM.newPlayerGuide.isKaoGuGoing == true) {
            // The guide ends here after state "1" or the fallback branch, because states "3",
            // network errors and null JSON return earlier.
            AppGlobal.UM.newPlayerGuide.isKaoGuGoing = false;
            AppGlobal.UM.newPlayerGuide.KaoGuClick();
        }

    }

    /// <summary>
    /// Sprite by wid: above 0 shows the item icon with child 0, 0 shows notNullImg, -1 shows
    /// openEdImg, and other values keep the current sprite. The two 0.5 s waits make the reveal
    /// take about a second before pingBi is released.
    /// </summary>
    IEnumerator showWuPin(int wid) {
        yield return new WaitForSeconds(0.5f);
        muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(false);
        UM.playAudio(UM.audioManager.b_Hint, false);
        if (wid > 0) {
            muImgs[currentIndex].overrideSprite = JhUtils.getWuPiIcon(wid + string.Empty, false);
            muImgs[currentIndex].transform.GetChild(0).gameObject.SetActive(true);
        }
        if (wid == 0) {
            muImgs[currentIndex].overrideSprite = notNullImg;
        }
        if (wid == -1) {
            muImgs[currentIndex].overrideSprite = openEdImg;
        }

        yield return new WaitForSeconds(0.5f);
        UM.pingBi.SetActive(false);
        checkOpenAll();

    }

    void checkOpenAll() {
        // Returns at the first unopened cell; only a fully dug grid triggers init.
        for (int i = 0; i < 9; i++) {
            if (!isOpened[i]) {
                return;
            }
        }
        init();
    }

    //重置
    public void reloadDaomu() {
        UM.loding.showLoding();
        HtppUtil toSend = new HtppUtil();
        WWWForm form = new WWWForm();
        toSend.resultHandler += reloadMu_resultHandler;
        toSend.post(AppGlobal.SERVER_IP + ServerAction.reloadDaoMu, form);
    }

    void reloadMu_resultHandler(WWW www, JsonData jd) {
        if (www.error != null) {
            UM.loding.closeLoding();
            this.gameObject.SetActive(false);
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            UM.loding.closeLoding();
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
            return;
        }

        // The message shows for every state, and the map count refreshes before the state is
        // checked.
        UM.messageRect.showMessage(jd["msg"].ToString());
        baoTuTxt.text = " × " + jd["ct"].ToString();

        //刷新的时候重新扣包图,重置要扣图钻
        string state = jd["state"].ToString();
        // State "2" opens exchange dialog "19" and returns without touching the grid; its callback
        // reloads through init.
        if (state == "2") { UM.diamondExchangeUICtrl.openDialog("19", delegate () {
            init();
        }, null);
            UM.loding.closeLoding();
           return; }

        JsonData datas = jd["data"];
        // A successful reload consumes one usWpId item locally.
        JHDataTools.removeUserWuPin(jd["usWpId"].ToString(), 1);
        for (int i = 0; i < datas.Count; i++) {

            switch (datas[i].ToString()) {
                case "-1":
                    muImgs[i].overrideSprite = openEdImg;
                    isOpened[i] = true;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                case "0":
                    muImgs[i].overrideSprite = notNullImg;
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(false);
                    break;
                default:
                    muImgs[i].overrideSprite = JhUtils.getWuPiIcon(datas[i].ToString(), false);
                    muImgs[i].transform.GetChild(0).gameObject.SetActive(true);
                    break;
            }
            // After reload, every listed cell ends up unopened, even those painted with openEdImg,
            // so openDaoMu accepts them.
            isOpened[i] = false;
        }

        StartCoroutine(goAnim());
    }

}
