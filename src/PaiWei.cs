/*
 * Drives the ranked-match page, where each request shows the loading indicator, posts to the
 * server and registers a result handler. Every handler first closes the indicator, then stops on a
 * network error, on null JSON or, for most of them, on a state other than "1". Loading the page
 * fetches the current and highest rank, the two chosen creatures and the win and loss counts.
 * Picking a slot opens a creature selector, and the choice is sent encrypted before both slots are
 * redrawn. Starting a match hands the response to PC for the fight, fills its reward panel and
 * reloads the page one second later.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;
using LitJson;
using DG.Tweening;

public class PaiWei : MonoBehaviour
{
    public UIUtilManager UM;
    public PaiWeiModel pa1, pa2;
    public Text duanWeiTxt;
    public Text shengLvTxt;
    public Text sumTxt;
    public Text lishiZuiGaoTxt;
    public Image duanWeiIcon;
    public Sprite wenhaoIcon;
    /// <summary>
    /// Creature id chosen in the selector. "-1" means none, and it is reset to "-1" whenever the
    /// selector opens or closes.
    /// </summary>
    private string currentUserMid = "-1";

    /// <summary>
    /// Tier names indexed by duanwei / 5. The last entry also takes every rank value beyond the
    /// table.
    /// </summary>
    public static readonly string[] DUAN_WEIS = {
        "青铜",
        "白银",
        "黄金",
        "铂金",
        "钻石",
        "王者"
    };

    /// <summary>
    /// Slot index stored by modelClick and sent as "p" when the choice is uploaded.
    /// </summary>
    private int currentSelectType;
    private CoMonSelectUI comSelectUI;
    public PKControl PC;

    private void OnEnable()
    {
        // Hides the reward-panel message that paiWeiPk may have made visible in an earlier match.
        PC.JL.msgTxt.gameObject.SetActive(false);
        UM.loding.showLoding();
        init();
    }

    public void init()
    {
        HtppUtil hp = new HtppUtil();
        WWWForm form = new WWWForm();

        hp.resultHandler += qiangDuoHuSong_resultHandler;
        hp.post(AppGlobal.SERVER_IP + ServerAction.getPaiWeiUpInfo, form);
    }

    private void qiangDuoHuSong_resultHandler(WWW www, JsonData jd)
    { 
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        int duanwei = int.Parse(jd["duanwei"].ToString());
        int[] duan = getDuanWei(duanwei);
        // The label is the tier name plus the sub-level. For example, duanwei 7 gives tier 1 and
        // sub-level 3.
        var duanTxt = DUAN_WEIS[duan[0]]+ duan[1];
        // The icon sprite is loaded by tier index, so Resources needs one sprite per DUAN_WEIS
        // entry.
        duanWeiIcon.overrideSprite = Resources.Load<Sprite>("duanweiIcon/" + duan[0]);
        duanWeiIcon.SetNativeSize();
        duanWeiTxt.text = "当前段位:" + duanTxt;

        this.initP(jd["p1"].ToString(), pa1);
        this.initP(jd["p2"].ToString(), pa2);
        
        
        int maxDuanwei = int.Parse(jd["maxduanwei"].ToString());
        int[] maxDuan = getDuanWei(maxDuanwei);
        var maxDuanTxt = DUAN_WEIS[maxDuan[0]] + maxDuan[1];
        lishiZuiGaoTxt.text = "历史最高:" + maxDuanTxt;
        int scNum = int.Parse(jd["sheng"].ToString());
        int fsNum = int.Parse(jd["bai"].ToString());
        sumTxt.text = "总场次:\n" + (scNum + fsNum);
        // With no games played, the win-rate text keeps its previous value and no division by zero
        // happens. For example, 3 wins and 1 loss give 300/4 = 75, shown as "75%".
        if (scNum + fsNum > 0)
        {
            float per = (float)scNum * 100 / (scNum + fsNum);
            shengLvTxt.text = "胜率:" + (int)per+"%";
        }

    }

    /// <summary>
    /// Splits a rank value into {tier index, sub-level}, and the sub-level counts down within a
    /// tier: 0 gives {0,5}, 4 gives {0,1} and 5 gives {1,5}. From 30 upward the tier stays at the
    /// last index and xjidu = duanwei - 24 is inverted and clamped to 1, so 29, 30 and every higher
    /// value give {5,1}.
    /// </summary>
    int[] getDuanWei( int duanwei)
    {
        int duan = duanwei / 5;
        int xjidu = duanwei % 5+1;

        if (duan > DUAN_WEIS.Length-1)
        {
            duan = DUAN_WEIS.Length-1;
            xjidu = duanwei - 24;
        }
        xjidu = 6 - xjidu;
        if (xjidu < 1)
        {
            xjidu = 1;
        }
        return new int[] {duan , xjidu};
    }

    /// <summary>
    /// Shows the creature stored under key p in one slot. An unknown key only swaps in wenhaoIcon
    /// and leaves the previous name and level text.
    /// </summary>
    void initP(string p,PaiWeiModel pai)
    {
        if (UserInfoJH.userMonsters.ContainsKey(p))
        {
            Monsters m = UserInfoJH.userMonsters[p];
            pai.moName.text = m.name;
            pai.model.overrideSprite = JhUtils.getMonseterModel(m.mid);
            pai.model.SetNativeSize();
            if (m.isBY == "1") {
                JhDataInfo.setByColor(m.byColor,pai.model);
            } else {
                // Clearing the material drops any colour that an earlier creature left on this
                // reused slot.
                pai.model.material = null;
            }
            pai.lv.text = "等级:" + m.level +"评分:"+ m.pingJia;
        }
        else
        {
            pai.model.overrideSprite = wenhaoIcon;
        }

    }

    /// <summary>
    /// Slot click: records which slot is being filled before the selector opens.
    /// </summary>
    public void modelClick(int index)
    {
        currentUserMid = "-1";
        currentSelectType = index;
        showChoose();
    }

    public void showChoose()
    {
        currentUserMid = "-1";
        // A new selector is instantiated on each call and parented without keeping its world
        // position, so it lays out under this page.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform,false);
        comSelectUI.showComSelectUI(enterSelect, modelSelectClose, "请选择生物");
    }

    public void modelSelectClose ()
    {
        currentUserMid ="-1";
    }

    /// <summary>
    /// Selector callback with the chosen id. The slot index and the id are both encrypted with
    /// AppGlobal.MMKey before posting.
    /// </summary>
    public void enterSelect(string id)
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        UM.loding.showLoding();
        HtppUtil hp = new HtppUtil();
        WWWForm form = new WWWForm();

        form.AddField("p",JHCodeUtil.Encrypt(currentSelectType.ToString(), AppGlobal.MMKey));
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUserMid, AppGlobal.MMKey));

        hp.resultHandler += upPaiweMons_resultHandler;
        hp.post(AppGlobal.SERVER_IP + ServerAction.upPaiweMons, form);
    }

    private void upPaiweMons_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        // The response names both slots, so both are redrawn, and the selector's noClick is called
        // only when the request succeeds.
        initP(jd["p1"].ToString(), pa1);
        initP(jd["p2"].ToString(), pa2);
        comSelectUI.noClick();
    }

    /// <summary>
    /// Requests a ranked match with an empty form.
    /// </summary>
    public void piPei()
    {
        UM.loding.showLoding();
        HtppUtil hp = new HtppUtil();
        WWWForm form = new WWWForm();
        hp.resultHandler += paiWeiPk_resultHandler;
        hp.post(AppGlobal.SERVER_IP + ServerAction.paiWeiPk, form);
    }

    private void paiWeiPk_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        PC.currentMaoXianLv = -1;
        UM.pingBi.SetActive(true);
        UM.jinBi.text = jd["god"].ToString();
        string[] nicks = {
            UM.nickName.text,
            jd["ppnickName"].ToString()
        };
        // Names are passed player first, from the nickname label, and opponent second, from
        // ppnickName.
        PC.startPK(jd, nicks, null, -1,0);


        PC.JL.gameObject.SetActive(true);
        // The experience label is always "+0" on this path, while the gold amount comes from
        // jinbi.
        PC.JL.expTxt.text = "经验+0";
        PC.JL.jinbiTxt.text = "金币+"+ jd["jinbi"];
        // When wpData is present, the item is added to the player's items and the panel shows the
        // first-breakthrough note. Otherwise, the item image's parent is hidden.
        JsonData wp = jd["wpData"];
        if (wp == null)
        {
            PC.JL.wpImg.transform.parent.gameObject.SetActive(false);
        }
        else if (wp != null)
        {
            PC.JL.msgTxt.gameObject.SetActive(true);
            PC.JL.msgTxt.text = "首次突破";
            JHDataTools.addUserWuPin(wp);
            PC.JL.setWp(wp["wupinId"].ToString(), wp["name"].ToString(), wp["wpCount"].ToString());
        }
        // After one second the coroutine deactivates pingBi and calls init, so the rank and record
        // on the page reflect the match.
        StartCoroutine(IeShowPaiMing());

    }

    IEnumerator IeShowPaiMing()
    {
        yield return new WaitForSeconds(1f);
        UM.pingBi.SetActive(false);
        init();
    }

    public void lingQuJLClick()
    {
        UM.loding.showLoding();
        HtppUtil hp = new HtppUtil();
        WWWForm form = new WWWForm();

        hp.resultHandler += LqDuanWeiJl_resultHandler;
        hp.post(AppGlobal.SERVER_IP + ServerAction.LqDuanWeiJl, form);
    }

    private void LqDuanWeiJl_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // The server msg is shown before the state check, so it appears on both success and
        // failure.
        UM.messageRect.showMessage(jd["msg"].ToString());
       
        if (jd["state"].ToString() != "1")
        {
            return;
        }

        // The zuanShi label is updated locally by parsing its text and adding num, so it must
        // already hold a plain integer.
        if (jd["type"].ToString() == "钻石")
        {
            AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) + JHJsonUtils.optionInt(jd, "num")).ToString();
        } 
    }
}
