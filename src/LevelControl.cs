/*
 * Runs the adventure-level flow from level choice to battle end. goLevel checks the requested
 * level against the unlocked adventure level and the food-chain gates, may play a dialogue, and
 * then startMaoXian posts the level to the server. hu_resultHandler reads the reply: state 5
 * switches to the exotic-envoy list, any other state besides 1 shows the message and opens a
 * dialog, and a 1 records stars, gold and rewards before starting the battle with pkOver as its
 * callback. The envoy path fetches a list, builds a button for each entry, posts the chosen id and
 * runs that battle through yiyuShiZhe. The fields currentLv, maoxianLevel and isShouCi carry
 * values from the server reply to pkOver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class LevelControl : MonoBehaviour {

    private MaoXianControl MXC;
    private UIUtilManager UM;
    private PKControl PC;
    private Talk TK;
    private GameObject yiYuPanel;
    private Transform yiYuParent;
    public GameObject shiZheItem;
    private int currentLv;
    private JiangLi JL;
    private bool isShouCi;
    private int maoxianLevel;
    public GameObject createMoGm;
    public InitScenceWindowMain ISWM;

    public RectTransform selectEffGm;

    // Use this for initialization
    void Start()
    {
        // Caches the shared managers, and finds the envoy panel and its list container by child
        // path, so those children must exist under this object.
        UM = AppGlobal.UM;
        PC = UM.PC;
        TK = UM.TK;
        JL = PC.JL;

        MXC = this.GetComponent<MaoXianControl>();
        yiYuPanel = transform.FindChild("ChoiceYiYu").gameObject;
        yiYuParent = yiYuPanel.transform.FindChild("Bg/scrollRect/content");
    }


    public void goLevel(int lev)
    {
        // Only levels above the unlocked one are refused, so the current level and all earlier
        // ones can be replayed.
        if (lev > UM.maoxianLevel)
        {
            UM.messageRect.showMessage("年轻人，您前面关卡还未通过考验噢。");
            return;
        }

        // The gate depends on the player's unlocked adventure level, not on the requested one. For
        // example, with level 5 unlocked and a player level of 4, even a replay of level 1 is
        // blocked.
        switch (UM.maoxianLevel)
        {
            case 3:
                if (int.Parse(UM.level.text) < 2)
                {
                    UM.messageRect.showMessage("年轻人，你需要先通过食物链1噢");
                    return;
                }
                break;
            case 5:
                if (int.Parse(UM.level.text) < 5)
                {
                    UM.messageRect.showMessage("年轻人，你需要先通过食物链4噢");
                    return;
                }
                break;
            case 8:
                if (int.Parse(UM.level.text) < 6)
                {
                    UM.messageRect.showMessage("年轻人，你需要先通过食物链5噢");
                    return;
                }
                break;
        }

        // A copy of the level for the dialogue callback to capture.
        int lv = lev;
        List<TalkContentModel> talkArray = MaoXianTalkInit.getTak(lev);
        // The dialogue plays only for the newest unlocked level and only when one exists for it;
        // otherwise the request is sent at once.
        if (talkArray != null && UM.maoxianLevel == lev)
        {
            TK.startTk(talkArray, delegate {
                startMaoXian(lv);
            });
        }
        else {
            startMaoXian(lv);
        }
    }

    private void startMaoXian(int lev)
    {
        // Stored because hu_resultHandler needs the level after the asynchronous reply arrives.
        currentLv = lev;
        UM.loding.showLoding();
        HtppUtil htp = new HtppUtil();
        WWWForm form = new WWWForm();
        // The level is encrypted with AppGlobal.MMKey before it is posted.
        form.AddField("level", JHCodeUtil.Encrypt(lev.ToString(), AppGlobal.MMKey));
        htp.resultHandler += hu_resultHandler;
        htp.post(AppGlobal.SERVER_IP+ServerAction.maoxian,form);
    }

    private void yiyuShiZhe(JsonData jd) {
        // -1 marks an envoy battle that is tied to no adventure level; hu_resultHandler sets a
        // real level instead.
        PC.currentMaoXianLv = -1;
        string state = jd["shengli"].ToString();

        // The reward panel is filled only on a win. The captured state lets the battle callback
        // open the treasure chest only after a won fight.
        if (state == "1")
        {
            JL.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);

            UM.jinBi.text = jd["usJinBi"].ToString();

            JL.expTxt.text = "经验+" + jd["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + jd["jinbi"].ToString();

        }

        string[] nameArray = { UM.nickName.text, "异域使者" };

        this.PC.startPK(jd, nameArray, delegate{
            JL.gameObject.SetActive(false);
            if (state == "1")
            {
                UM.baoXiang.showBaoXiang();
            }
            // Once the battle closes, the map under "Window/maps" is told to show its exotic
            // image.
            GameObject.Find("Window").transform.FindChild("maps").GetComponent<MapControl>().ShowExoticImage();
        },-1, 0);

    }

    /// <summary>
    /// 挑战异域使者
    /// </summary>
    private void ShowYiYueList() {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htp = new HtppUtil();
        WWWForm form = new WWWForm();
        htp.resultHandler += yiYu_resultHandler;
        htp.post(AppGlobal.SERVER_IP + ServerAction.getYiYuInfo, form);
    }

    private void yiYu_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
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

        // The panel opens only on state 1; any other state shows nothing.
        if (jd["state"].ToString() == "1")
        {
            UM.messageRect.showMessage("你正准备挑战冒险，异域使者突然出现挡住去路，请选择一个击败他们吧！");

            AppGlobal.UM.showGmScritp.showGM(yiYuPanel);
            JsonData datas = jd["result"];
            RefreshYiYUList(datas);
           
        }
        
    }

    private void RefreshYiYUList(JsonData data) {
        //清空列表
        for (int i = 0; i < yiYuParent.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount stays the same during
            // this loop and every old child is removed.
            UnityEngine.Object.Destroy(yiYuParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < data.Count; i++) {
            GameObject item = UnityEngine.Object.Instantiate(shiZheItem);
            item.transform.SetParent(yiYuParent,false);

            item.transform.FindChild("Image").GetComponent<Image>().overrideSprite = JhUtils.getMonseterIcon(JHJsonUtils.optionString(data[i], "mid"));
            item.transform.FindChild("Image/Text").GetComponent<Text>().text = JHJsonUtils.optionString(data[i], "name");

            Button btn = item.transform.FindChild("GetBt").GetComponent<Button>();
            // A copy for each loop pass, so each listener keeps its own index; capturing i would
            // give data.Count to every button.
            int idindex = i;
            btn.onClick.AddListener(() => { pkYiYUShiZhe(JHJsonUtils.optionString(data[idindex], "id")); });
        }
    
    }

    private void pkYiYUShiZhe(string id) {
        AppGlobal.UM.loding.showLoding();

        HtppUtil htp = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("yyid", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
        htp.resultHandler += yiYuPK_resultHandler;
        htp.post(AppGlobal.SERVER_IP + ServerAction.pkWithYiYu, form);
    }

    private void yiYuPK_resultHandler(WWW www, JsonData jd) {
        AppGlobal.UM.loding.closeLoding();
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
        // State 5 means the envoy accepted: stamina is updated and the battle starts, and then the
        // code falls through to close the panel.
        if (jd["state"].ToString() == "5") {
            AppGlobal.UM.TiLi = jd["tili"].ToString();
            yiyuShiZhe(jd);
            UM.messageRect.showMessage("异域挑战者接受了你单挑的申请");
        }
        //等待对战或者价格不够
        if (jd["state"].ToString() == "2")
        {
            // State 2 rebuilds the list from the new result and keeps the panel open. Every other
            // state reaches CloseYiYu below.
            JsonData datas = jd["result"];
            RefreshYiYUList(datas);
            UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        CloseYiYu();
    }

    public void CloseYiYu() {
        //清空列表
        for (int i = 0; i < yiYuParent.childCount; i++)
        {
            UnityEngine.Object.Destroy(yiYuParent.GetChild(i).gameObject);
        }

        AppGlobal.UM.closeGmScritp.closeGM(yiYuPanel);
    }

    //挑战冒险
    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        // Reset before any check, so a failed request cannot carry a first-clear flag into the
        // next pkOver.
        isShouCi = false;
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null) {
            Debug.Log("json空的");
            return;
        }

        // An envoy blocks the way, so its list is shown instead of a battle.
        if (jd["state"].ToString() == "5") {
            ShowYiYueList();
            return;
        }

        // The guide step begins for the newest level before the success check, so it also runs
        // when the request fails.
        if (currentLv == UM.maoxianLevel) {
            AppGlobal.UM.newPlayerGuide.BeginLev(currentLv);
        }
        if (jd["state"].ToString() != "1")
        {
            // Any state besides 1 is treated as too little stamina: the server message is shown
            // and exchange dialog "12" is opened.
            UM.messageRect.showMessage(jd["msg"].ToString());
            //体力不够
            UM.diamondExchangeUICtrl.openDialog("12", null, null);
                return;
        }

        UM.TiLi = jd["tili"].ToString();

        string[] nameArray = { UM.nickName.text, "冒险:" + currentLv };
        // The new unlocked level from the server is held here and applied only in pkOver, after
        // the battle ends.
        maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());
        int star = 0;
        AppGlobal.UM.mingWang =  jd["mingWang"].ToString();
        if (jd["shengli"].ToString() == "1")
        {
            JsonData passStarDatas = jd["passStar"];
            star = int.Parse(passStarDatas.ToString());
            // Keeps the best star count for each level, keyed by the level string. For example,
            // with 2 stored, a new 3 replaces it, and a new 1 leaves 2.
            if (UserInfoJH.userStarInfo.ContainsKey(currentLv.ToString()))
            {
                if (star > UserInfoJH.userStarInfo[currentLv.ToString()])
                {
                    //保存关卡星星 不保存通过的关卡
                    UserInfoJH.userStarInfo[currentLv.ToString()] = star;
                }
            }
            else {
                    UserInfoJH.userStarInfo.Add(currentLv.ToString(), star);
            }

            UM.jinBi.text = jd["usJinBi"].ToString();
            //个人数据
            UserInfoJH.ShuLianDus = jd["shuliandu"];

            //宠物升级
            PC.updateMonExp(jd["newMos"]);

            JL.gameObject.SetActive(true);
            JsonData shengliDatas = jd["shengliData"];
            JL.expTxt.text = "经验+" + shengliDatas["exp"].ToString();
            JL.jinbiTxt.text = "金币+" + shengliDatas["jinbi"].ToString();

            if (shengliDatas["isShouCi"].ToString() == "1")
            {
                isShouCi = true;
            }

            JsonData wpInfoDatas = shengliDatas["wpData"];
            // With no item reward its row is hidden; otherwise the item goes into the inventory
            // and is shown in the panel.
            if (wpInfoDatas == null)
            {
                JL.wpImg.transform.parent.gameObject.SetActive(false);
            }
            else
            if (wpInfoDatas != null)
            {
                JHDataTools.addUserWuPin(wpInfoDatas);
                JL.setWp(wpInfoDatas["wupinId"].ToString(), wpInfoDatas["name"].ToString(), wpInfoDatas["wpCount"].ToString());
            }
        }
        else {
            // After a loss the panel is hidden and star stays 0.
            JL.gameObject.SetActive(false);
        }
        PC.currentMaoXianLv = currentLv;
        this.PC.startPK(jd, nameArray, pkOver,-1, star);
        // Levels count from 1 but the list counts from 0, so level 1 uses maoxians[0].
        PC.maoxGuan = MXC.maoxians[currentLv - 1].transform.FindChild("Grade");
    }



    public void pkOver() {
            UM.maoxianLevel = maoxianLevel;
            JL.gameObject.SetActive(false);
            // The highlight moves only while the unlocked level has a button. With 10 buttons and
            // level 11, 10 < 10 is false and this step is skipped.
            if (UM.maoxianLevel - 1 < MXC.maoxians.Count)
            {
                MXC.maoxians[UM.maoxianLevel - 1].image.color = new Color(1, 1, 1);
                selectEffGm.SetParent(MXC.maoxians[UM.maoxianLevel - 1].transform, false);
                selectEffGm.anchoredPosition = new Vector2(0f, 0f);

                MXC.updateMinGame();
            }
       


        // The first-clear dialogue plays only when the server marked this win as the first.
        if (isShouCi)
        {
            AppGlobal.UM.newPlayerGuide.maoXianOverTalk(maoxianLevel);
        }
    
    }
}
