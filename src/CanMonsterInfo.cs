/*
 * Loads and shows the detail panel for one monster. getMonsterInfo records the id, opens a loading
 * indicator and the panel, and posts the encrypted id to the server. getMoInfo_resultHandler then
 * closes the loader. On a transport error, null JSON or a state other than "1" it hides the panel;
 * otherwise it fills the text fields, model image and skill slots from the parsed Monsters object.
 * Awake must have run first, because it collects the per-slot icon Images and PKCanMoInfoDown
 * components that the handler writes into.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using CustomControl;

public class CanMonsterInfo : MonoBehaviour {

    public Transform sksParent;
    /// <summary>
    /// Parallel to skillDes by slot index: skils holds each slot's icon and skillDes holds its
    /// detail component. skillDes has a fixed capacity of 10.
    /// </summary>
    List<Image> skils = new List<Image>();
    PKCanMoInfoDown[] skillDes = new PKCanMoInfoDown[10];
    public string currentMid;
    public GameObject mInfo;
    public Text PinZhi,xinggeTxt,lingqi,tegong,nameJh, zhongzu,level, liliang,moli,minji,ack,shengMing,huJia,faKang,speed,mofa,czLv,canXunLian,canRe,pkValueTxt;
    public Image modelImage;

    void Awake()
    {
        // Each child of sksParent is one skill slot. Its first child carries the icon Image, and
        // the slot itself carries the PKCanMoInfoDown.
        for (int i = 0; i < sksParent.childCount; i++)
        {
            skils.Add(sksParent.GetChild(i).GetChild(0).GetComponent<Image>());
            skillDes[i] = sksParent.GetChild(i).GetComponent<PKCanMoInfoDown>();
        }
    }

    public void getMonsterInfo(string umid)
    {
        currentMid = umid;
        AppGlobal.UM.loding.showLoding();
        // The panel is shown before the response arrives; every failure branch in the handler
        // hides it again.
        AppGlobal.UM.setActiveForAnim(mInfo, true, 0.0f, true);
        HtppUtil hu = new HtppUtil();
        WWWForm fm = new WWWForm();
        // The id is encrypted with AppGlobal.MMKey before sending. The handler is subscribed
        // before post is called.
        fm.AddField("umid", JHCodeUtil.Encrypt(umid, AppGlobal.MMKey));
        hu.resultHandler += getMoInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getSingerMonsterInfo, fm);
    }

    void getMoInfo_resultHandler(WWW www, LitJson.JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // The checks run in order: transport error, empty JSON, then server state. Each branch
        // returns before any field is touched, so the panel keeps the previous monster's values
        // while hidden.
        if (www.error != null)
        {
            mInfo.SetActive(false);
            return;
        }
        else if (jd == null)
        {
            mInfo.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        else if (jd["state"].ToString() != "1")
        {
            mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Monsters mos = JHDataTools.getMonster(jd["mos"]);
        // When isBY is "1", the name's first child is shown and the color is applied via
        // setByColor. Otherwise the material is reset to null, so a colored material from an
        // earlier monster does not carry over.
        if (mos.isBY == "1")
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(true);
            JhDataInfo.setByColor(mos.byColor, modelImage);
        }
        else
        {
            nameJh.transform.GetChild(0).gameObject.SetActive(false);
            modelImage.material = null;
        }
        zhongzu.text = "种族:" + mos.zhongzu;
        level.text = "等级:" + mos.level + "(<size=20>" + mos.exp + "/" + mos.needExp + "</size>)";
        // Each line shows the base value plus the growth value with one decimal, colored by
        // getMonsterAttColor. For example, liliangAdd 2.36 is shown as "+2.4".
        liliang.text = "力量:" + mos.liliang + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.liliangAdd) + "'>+" + mos.liliangAdd.ToString("f1") + "</color>)";
        moli.text = "魔力:" + mos.moli + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.moliAdd) + "'>+" + mos.moliAdd.ToString("f1") + "</color>)";
        minji.text = "敏捷:" + mos.minjie + " (<color='#" + JhDataInfo.getMonsterAttColor(mos.minjieAdd) + "'>+" + mos.minjieAdd.ToString("f1") + "</color>)";
        lingqi.text = "灵气:" + mos.lingQi;
        tegong.text = "特攻:" + mos.teGong;
        xinggeTxt.text = "性格:" + UserInfoJH.XingGes[mos.xingGeId]["xname"];
        shengMing.text = "生命:" + mos.shengming;
        huJia.text = "护甲:" + mos.sHujia;
        faKang.text = "法抗:" + mos.sFakang;
        mofa.text = "魔法:" + mos.mofa;
        ack.text = "攻击:" + mos.sAttack;
        speed.text = "速度:" + mos.speed;
        czLv.text = "成长率:" + mos.czLv.ToString("f2");
        canXunLian.text = "可训练数:" + mos.canJPCount;
        canRe.text = "可刷新数:" + mos.canRest;
        pkValueTxt.text = "战力:" + mos.pkValue;
        modelImage.overrideSprite = JhUtils.getMonseterModel(mos.mid);
        modelImage.SetNativeSize();
        // The loop below starts at index 1, so the first element of the split is never used as a
        // skill. For "a|101|205", slots 0 and 1 get the skills found under keys "101" and "205".
        string[] skls = mos.Skills.Split('|');
        nameJh.text = mos.name;
        PinZhi.text = JhDataInfo.getPingJia(mos.pingJia);
        // Every slot is first reset to the default icon with a null skid, so slots this monster
        // does not fill do not keep the previous monster's skills.
        for (int i = 0; i < skils.Count; i++)
        {
            skils[i].overrideSprite = AppGlobal.UM.defaultSkIcon;
            skillDes[i].skid = null;
        }
        if (skls.Length > 1)
        {
            for (int i = 1; i < skls.Length; i++)
            {
                // This limits the display to ten skills: i can reach 10 at most, which fills slots
                // 0 through 9.
                if (i > 10)
                {
                    break;
                }
                skils[i - 1].overrideSprite = JhUtils.getSkillIcon(UserInfoJH.Skills[skls[i]].id);
                skillDes[i - 1].skid = UserInfoJH.Skills[skls[i]].id;
            }
        }
    }

}
