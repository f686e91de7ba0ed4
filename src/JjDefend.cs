/*
 * Manages a nine-position defence line-up, p1 to p9, drawn on the children of selectRoomParent in
 * order. On enable it fetches the line-up, and a successful reply stores the monster array in
 * tempMonArrs, redraws the slots through initMons and relabels them through refreshZfUI. Tapping a
 * slot calls battle to remember the position. After that, either showChoose and battleEnter place
 * a monster there or downBattleEnter clears it, and both replies redraw with the formation data
 * kept in lastZfJd.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JjDefend : MonoBehaviour {
    /// <summary>
    /// Position 1 to 9 chosen by the last battle call; both the place and the remove request send
    /// it.
    /// </summary>
    int currentP;
    public Transform selectRoomParent;
    public GameObject batterOrDownUI;
    public Text shangHeTiHuan;
    CoMonSelectUI comSelectUI;
    public Text zfText;
    string currentUserMid = "-1";
    JsonData tempMonArrs;
    JsonData lastZfJd;
    /// <summary>
    /// Maps positions 1 to 9 to the monster id there, "0" meaning empty; the keys exist only after
    /// initMons has run clear, so a lookup before the first reply throws.
    /// </summary>
    Dictionary<int, string> ids = new Dictionary<int, string>();

    void OnEnable() {
        getDefendContent();
        for (int i = 0; i < selectRoomParent.childCount; i++) {
            var model = selectRoomParent.GetChild(i).FindChild("model").transform;
            Sequence seq = DOTween.Sequence();//创建序列
            float time= UnityEngine.Random.Range(0.8f,1.2f);
            seq.Append(model.DOScale(new Vector3(1.0f, 0.98f, 1f), time));
            seq.Append(model.DOScale(new Vector3(1.0f, 1.0f, 1f), time));
            // Each enable builds a new endless squash loop for every slot model, with a random
            // step time between 0.8 and 1.2 seconds.
            seq.SetLoops(-1);
        }
    }


    public void getDefendContent() {

        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        ht.resultHandler += getDefendContent_resultHandler;
        ht.post(AppGlobal.SERVER_IP + ServerAction.getDefend, wf);
    }

    /// <summary>
    /// Only a reply with state "1" changes anything; this is the path that first fills lastZfJd,
    /// which later place and remove replies reuse.
    /// </summary>
    void getDefendContent_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1") {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
        refreshZfUI(jd);
    }

    /// <summary>
    /// p must be 1 to 9 and the line-up must already be loaded, because ids[p] is read; the label
    /// switches when the position already holds a monster.
    /// </summary>
    public void battle(int p) {
        currentUserMid = "-1";
        currentP = p;
        AppGlobal.UM.setActiveForAnim(batterOrDownUI, true, 0.0f,true);
        shangHeTiHuan.text = "上阵";
        if (ids[currentP] != "0") {
            shangHeTiHuan.text = "替换";
        }
    }

    /// <summary>
    /// 打开生物选择界面
    /// </summary>
    public void showChoose() {
        
        currentUserMid = "-1";
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(this.transform, false);
        // battleEnter receives the chosen id and closeSelectMons runs when the picker closes.
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "请选择生物");
    }

    /// <summary>
    /// 上阵进入
    /// </summary>
    /// <param name="id"></param>
    public void battleEnter(string id) {
        currentUserMid = id;
        // An id of "-1" means nothing was picked, so no request is sent.
        if (currentUserMid == "-1") {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }         
        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        ht.resultHandler += battle_resultHandler;
        wf.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(),AppGlobal.MMKey));
        wf.AddField("mid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));
        ht.post(AppGlobal.SERVER_IP + ServerAction.defendBattle, wf);
    }

    void battle_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
        
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        // The server message is shown on success and failure alike; only state "1" goes on to
        // redraw.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1") {
            return;
        }
        comSelectUI.noClick();
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
        // This reply carries no formation data, so the one stored by the last refreshZfUI call is
        // reused for the labels.
        refreshZfUI(lastZfJd);
    }

    //关闭生物选择界面
    public void closeSelectMons() {
        currentUserMid = "-1";
    }

    /// <summary>
    /// 清理ids
    /// </summary>
    void clear() {
        // Resets all nine positions to "0" so positions missing from a reply count as empty.
        ids.Clear();
        for (int i = 1; i < 10; i++) {
            ids.Add(i, "0");
        }
    }

    void initMons(JsonData monArrs) {
        clear();
        // Every slot first gets the default icon with its des label hidden; only occupied slots
        // turn des back on below.
        for (int i = 0; i < selectRoomParent.childCount; i++) {
            selectRoomParent.GetChild(i).FindChild("des").gameObject.SetActive(false);
            selectRoomParent.GetChild(i).FindChild("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
          
        }

        if (monArrs.Count <= 0) {
            return;
        }
        // Only the first record is read; it holds fields p1 to p9 with one monster id per
        // position, and position i is drawn on child i - 1.
        monArrs = monArrs[0];
        for (int i = 1; i < 10; i++) {
            int mid = int.Parse(monArrs["p" + i].ToString());
            // An id is drawn only if it is positive and present in UserInfoJH.userMonsters; 0 or
            // an unknown id leaves the position "0" in ids.
            if (mid > 0&& UserInfoJH.userMonsters.ContainsKey(mid.ToString())) {
                ids[i] = mid.ToString();
                Monsters m; UserInfoJH.userMonsters.TryGetValue(mid.ToString(),out m);
                Transform parentLv1 = selectRoomParent.GetChild(i - 1);
                parentLv1.transform.FindChild("des").gameObject.SetActive(true);

                var imgComp= parentLv1.FindChild("model").GetComponent<Image>();
                imgComp.overrideSprite = JhUtils.getMonseterModel(m.mid);
                imgComp.SetNativeSize();
                // Shrinks the native size to 90%, so a 200 by 300 sprite becomes 180 by 270.
                imgComp.rectTransform.sizeDelta = new Vector2(imgComp.rectTransform.sizeDelta.x * 0.9f, imgComp.rectTransform.sizeDelta.y * 0.9f);
                // The material is cleared in the else branch because the image is reused across
                // redraws and may still carry an earlier monster's colour.
                if (m.isBY == "1") {
                    JhDataInfo.setByColor(m.byColor, imgComp);
                } else {
                    imgComp.material=null;
                }
                parentLv1.transform.FindChild("name").GetComponent<Text>().text = "<" + m.level + ">" + m.name;
            }
        }
    }

    //关闭窗口
    public void exit()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 点击下阵
    /// </summary>
    public void downBattleEnter() {

        // "0" means the position is empty, so no request is sent for it.
        if (ids[currentP] == "0") {
            AppGlobal.UM.messageRect.showMessage("该位置没有生物!");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HtppUtil ht = new HtppUtil();
        WWWForm wf = new WWWForm();
        ht.resultHandler += downBattle_resultHandler;
        wf.AddField("p", JHCodeUtil.Encrypt(currentP.ToString(),AppGlobal.MMKey));
        ht.post(AppGlobal.SERVER_IP + ServerAction.downBattle, wf);
    }

    void downBattle_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
       
        if (www.error != null) {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null) {
            Debug.Log("json空的");
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() != "1") {
            return;
        }
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
        refreshZfUI(lastZfJd);
    }

    void OnDisable() {
        tempMonArrs = null;
        lastZfJd = null;
     }

    public void openComZfUI() {
        ComZfChoose ss = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        ss.transform.SetParent(this.transform, false);
        // Passing refreshZfUI as the callback means any data handed back is read for zfInfo and
        // stored as lastZfJd.
        ss.openZfComUI("jj", string.Empty, refreshZfUI);

    }

    /// <summary>
    /// Stored so a later dismount can redraw; tempMonArrs must already be set.
    /// </summary>
    void refreshZfUI(JsonData jd) {
        lastZfJd = jd;
        // Only the first formation entry is used; with none, the title shows the plain formation
        // and every slot shows no bonus.
        var zfs = jd["zfInfo"];
        zfText.text = "普通阵\n(点击切换阵法)";
        if (zfs.Count > 0) {
            zfText.text = JHJsonUtils.optionString(zfs[0], "zName") + "\n(点击切换阵法)";
        }
        Monsters m; 
        for (int i = 0; i < selectRoomParent.childCount; i++) {
            // Child index i reads field p(i+1); with no line-up record the id is 0 and the slot
            // counts as empty.
            int mid = tempMonArrs.Count > 0 ? JHJsonUtils.optionInt(tempMonArrs[0], "p" + (i + 1)) : 0;
            m = null;
            if (mid > 0 && UserInfoJH.userMonsters.ContainsKey(mid.ToString())) {
                UserInfoJH.userMonsters.TryGetValue(mid.ToString(),out m);
            }
            if (zfs.Count > 0) {
                string info = JHJsonUtils.optionString(zfs[0], "p" + (i + 1));
                // "-1" marks a position with no bonus; name shows the monster if one is there,
                // otherwise the no-bonus text.
                if (info.Equals("-1")) {
                    if (m != null) {
                        selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "<" + m.level + ">" + m.name;

                    } else {
                        selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "<color=#7EFDE2FF><size=20>(无加成)</size></color>";
                    }
                    selectRoomParent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=20>(无加成)</size>";
                } else {
                    // Any other value is read as "key|fraction"; the key must exist in
                    // UserInfoJH.allSkillCanshu and the fraction becomes a whole percentage.
                    string v =info.Split('|')[0];
                    // Multiplying by 100 and truncating turns "x|0.25" into 25, which shows as
                    // +25.
                    int value =(int)(float.Parse(info.Split('|')[1])*100);
                  
                    string txts = "+" + value;
                    // Negative values also show with a plus sign and their absolute value, so -0.5
                    // becomes -50 and shows +50.
                    if (value <0) {
                        txts = "+" + Mathf.Abs(value);
                    }
                    if (m != null) {
                        selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "<" + m.level + ">" + m.name;

                    } else {
                        selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "<size=20>("+UserInfoJH.allSkillCanshu[v]+ txts + "%)</size>";
                    }
                    // des always gets the bonus text, but initMons leaves des hidden on empty
                    // slots, so there the bonus appears only through name.
                    selectRoomParent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=20>(" + UserInfoJH.allSkillCanshu[v] + txts + "%)</size>";
                }
            } else {
                if (m != null) {
                    selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "<" + m.level + ">" + m.name;

                } else {
                    selectRoomParent.GetChild(i).FindChild("name").GetComponent<Text>().text = "<color=#7EFDE2FF><size=20>(无加成)</size></color>";
                }
                selectRoomParent.GetChild(i).FindChild("des").GetComponent<Text>().text = "<size=20>(无加成)</size>";
            }
        }
    }

}
