/*
 * Shows a monster collection panel. Enabling the object posts an encrypted race id to the server,
 * and the reply becomes one clickable list entry per monster plus totals for count and score.
 * Clicking an entry posts that monster's encrypted id, and the reply fills a detail panel with its
 * model, description, how it is obtained, stats when owned, and up to ten skill slots. List
 * entries are destroyed on close and on disable, so each enable rebuilds the list from a fresh
 * request. Every request shows the shared loading indicator, and both result handlers close it
 * first.
 */
using UnityEngine;
using System.Collections.Generic;
using JH;

using UnityEngine.UI;
using LitJson;

public class HandBook : MonoBehaviour {

    public Text sumPfTxt;
    public GameObject monInfoGm;
    public Transform skPrentGm;
    public Image infoModel;
    public Text infoDes;
    public Text infoAtt;
    public Text sumCountTxt;
    public Transform monItem;
    public Transform monParent;
    /// <summary>
    /// Static, so it is shared by all instances and built once, on the first showMonInfo call. It
    /// maps a maoxianLv string to the case that picks the acquisition text.
    /// </summary>
    private static Dictionary<string, int> vm;


    ///   <summary>
    /// 获取生物图鉴
    /// </summary>
    /// <param name="raceId">种族Id</param>
    public void getMonTuJian(string raceId)
    {
        // Only the race id is sent, encrypted with the shared key. The reply is handled in
        // getMonsterTuJian_resultHandler.
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        w.AddField("raceId", JHCodeUtil.Encrypt(raceId, AppGlobal.MMKey));
        hu.resultHandler += getMonsterTuJian_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getMonsterTuJian, w);

    }

    /// <summary>
    /// On a network error or an empty reply the whole panel is hidden. A non-1 state only shows the
    /// server msg and keeps any existing entries.
    /// </summary>
    void getMonsterTuJian_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            this.gameObject.SetActive(false);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");
            this.gameObject.SetActive(false);
        }
        else if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else
        {
            // Removes the previous entries so a repeated reply does not stack a second copy of the
            // list.
            clrearMon();
            JsonData data = jd["data"];
            for (int i = 0; i < data.Count; i++)
            {
                Transform newTestMon = (Transform)GameObject.Instantiate(monItem);
                newTestMon.SetParent(monParent, false);
                Image headImage = newTestMon.FindChild("head").GetComponent<Image>();
                // Declared inside the loop body, so each click delegate keeps its own id rather
                // than the last one.
                string mid = data[i]["id"].ToString();
                headImage.overrideSprite = JhUtils.getMonseterIcon(mid);
                newTestMon.FindChild("name").GetComponent<Text>().text = data[i]["name"].ToString();
                string pf = string.Empty;
                // A present "mid" field marks the monster as owned: the mk overlay is hidden and
                // the score badge is shown.
                if (data[i]["mid"] != null )
                {
                    newTestMon.FindChild("mk").gameObject.SetActive(false);
                    newTestMon.FindChild("pfbg").gameObject.SetActive(true);
                    pf = data[i]["pf"].ToString();
                }
                // Unowned monsters get an empty score text.
                newTestMon.FindChild("pfbg/Text").GetComponent<Text>().text =  pf;
                newTestMon.GetComponent<Button>().onClick.AddListener(delegate()
                {
                    AppGlobal.UM.loding.showLoding();
                    HtppUtil hu = new HtppUtil();
                    WWWForm w = new WWWForm();
                    w.AddField("mid", JHCodeUtil.Encrypt(mid, AppGlobal.MMKey));
                    hu.resultHandler += getMonsterInfo_resultHandler;
                    hu.post(AppGlobal.SERVER_IP + ServerAction.getMonsterInfo, w);

                });
            }

            // The parsed value only decides which text is shown. The label prints the raw "ct"
            // field.
            int ct = JHJsonUtils.optionInt(jd, "ct");
            if (ct > 0)
            {
                sumCountTxt.text = "总收集数量:" + jd["ct"];
            }
            else
            {
                sumCountTxt.text = "您还未收集任何图鉴";
            }
            if (jd["sumPf"] != null)
            {
                // The score is rounded to one decimal, e.g. "3.456" is shown as 3.5.
                sumPfTxt.text = "图鉴评分:" + float.Parse(jd["sumPf"].ToString()).ToString("f1");
            }
            else
            {
                sumPfTxt.text = "图鉴评分:0";
            }
            Debug.Log("---------");
            // At maoxianLevel 8 the guide is handed the first entry's id and this panel.
            if (AppGlobal.UM.maoxianLevel == 8)
            {
                AppGlobal.UM.newPlayerGuide.clickTuJian2(data[0]["id"].ToString(), this);
            }
        }
    }

    /// <summary>
    /// Unlike the list handler, failures here leave the panel open and only report the problem.
    /// </summary>
    public void getMonsterInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            Debug.Log("json空的");

        }
        else if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else
        {
            showMonInfo(jd["data"]);
        }
    }

    void showMonInfo(JsonData data)
    {
        // Ownership is again marked by a present "mid" field, and it decides whether full stats
        // are shown.
        bool isHas = false;
        if (data["mid"] != null)
        {
            isHas = true;
        }

        AppGlobal.UM.setActiveForAnim(monInfoGm, true);
        infoModel.overrideSprite = JhUtils.getMonseterModel(data["id"].ToString());
        infoModel.SetNativeSize();
        int pinZhi = int.Parse(data["pinzhi"].ToString());
        string getType = null;
        string maoxianLv = data["maoxianLv"].ToString();
        if (maoxianLv != null)
        {
            if (vm == null)
            {
                vm = new Dictionary<string, int>(3);
                vm.Add("200", 0);
                vm.Add("2000", 1);
                vm.Add("1000", 2);
            }
            int i;
            if (vm.TryGetValue(maoxianLv, out i))
            {
                switch (i)
                {
                    case 0:
                        // pinZhi picks the map name, e.g. pinZhi 1 reads Adventure.MAPS[0].
                        getType = "\n野外捕捉(" + Adventure.MAPS[pinZhi - 1] + ")";
                        break;
                    case 1:
                        getType = "\n传奇信物合成\n";
                        break;
                    default:
                        getType = "\n你们需要多大的缘分\n";
                        break;
                }
            }
        }
        // Any maoxianLv not in vm falls back to the cell-synthesis text. The "longzu" race omits
        // the extra wild-capture line.
        if (getType == null)
        {
            if (data["RaceId"].ToString() == "longzu")
            {
                getType = "\n细胞合成(冒险关卡>" + data["maoxianLv"] + ")";
            }
            else
            {
                getType = "\n细胞合成(冒险关卡>" + data["maoxianLv"] + ")\n野外捕捉(全地图)";
            }
        }
        // Wraps whichever acquisition text was chosen in a yellow rich-text tag.
        getType = "<color=yellow>" + getType + "</color>";
        infoDes.text = data["desc"].ToString();
        if (isHas)
        {
            infoAtt.text = data["name"] + "\n获得方式：<color=#FFB383FF>" + getType + "</color>\n成长率："
                + data["czLv"] + "\n力量：" + data["liliang"] + "(" + data["liliangAdd"] + ")\n敏捷：" + data["minjie"] + "("
                + data["minjieAdd"] + ")\n魔力：" + data["moli"] + "(" + data["moliAdd"] + ")\n悟性：" + data["akJhValue"] + "\n生命："
                + data["shengming"] + "\n魔法："
                + data["mofa"] + "\n攻击：" + data["sAttack"] + "\n特攻：" + data["teGong"] + "\n护甲：" + data["sHujia"]
                + "\n法抗：" + data["sFakang"] + "\n速度：" + data["speed"] + "\n灵气：" + data["lingQi"];

        }
        else
        {
            infoAtt.text = data["name"] + "\n获得方式：" + getType + "\n还未收集该生物，无法显示";
        }

        string[] sliptSkils = data["Skills"].ToString().Split('|');
        // Resets every slot to the default icon, hides its marker and clears its skid, so no skill
        // from a previously shown monster lingers.
        for (int i = 0; i < skPrentGm.childCount; i++)
        {
            skPrentGm.GetChild(i).GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
            skPrentGm.GetChild(i).FindChild("biYou").gameObject.SetActive(false);
            skPrentGm.GetChild(i).GetComponent<PKCanMoInfoDown>().skid = null;
        }
        if (sliptSkils.Length > 1)
        {
            // Element 0 of the split is skipped, and element i fills slot i-1. For example
            // "x|5|-7" fills slot 0 with skill "5" and slot 1 with skill "7".
            for (int i = 1; i < sliptSkils.Length; i++)
            {
                // At most ten skills are shown; later elements are ignored.
                if (i > 10)
                {
                    break;
                }
                int skIndex = int.Parse(sliptSkils[i]);
                Image sk = skPrentGm.GetChild(i - 1).GetComponent<Image>();
                // A negative number shows the biYou marker, and its absolute value becomes the key
                // into UserInfoJH.Skills.
                if (skIndex < 0)
                {
                    sliptSkils[i] = (skIndex * -1).ToString();
                    sk.transform.FindChild("biYou").gameObject.SetActive(true);
                }
                sk.overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[sliptSkils[i]].id);
                skPrentGm.GetChild(i - 1).GetComponent<PKCanMoInfoDown>().skid = UserInfoJH.Skills[sliptSkils[i]].id;
            }
        }
    }

    void clrearMon()
    {
        // Destroy takes effect at the end of the frame, so childCount stays stable while this loop
        // runs.
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// Hides the panel with the shared animation and also drops the list entries.
    /// </summary>
    public void close()
    {
        AppGlobal.UM.setActiveForAnim(gameObject, false);
        clrearMon();
    }

    void OnEnable()
    {
        // Every enable requests the same fixed race id.
        getMonTuJian("wangling");
    }

    void OnDisable()
    {
        clrearMon();
    }
}
