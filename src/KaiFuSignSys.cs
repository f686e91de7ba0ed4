/*
 * Runs a day-by-day opening sign-in reward panel. openSign fetches the reward list and the
 * player's claim flags. refresh lays out one reward item and one button per day relative to the
 * current day qDay. sign posts a day index to claim that day's reward or, for a past unclaimed
 * day, a paid make-up. After a claim the panel either destroys itself or requests the list again,
 * depending on needXhzs. At login no loading indicator is shown, a state 2 reply closes silently,
 * and other failure states close without showing the server msg.
 */
using UnityEngine;
using UnityEngine.UI;

using JH;
using System.Collections.Generic;
using LitJson;

public class KaiFuSignSys : MonoBehaviour {

    /// <summary>
    /// One display item per day. signs is the matching button array, and signImage[0] is the
    /// claimable look while signImage[1] is the inactive look.
    /// </summary>
    public List<SignItem> signItemLists;
    public Button[] signs;
    public Sprite[] signImage;
    private bool isLogin;
    public Transform selectTf;


    public void openSign(bool isLogin)
    {
        // At login, players below level 3 get no panel; the object is destroyed instead.
        if (isLogin && int.Parse(AppGlobal.UM.level.text) < 3)
        {

            Destroy(gameObject);
            return;
        }
        // The panel stays hidden until refresh receives data.
        this.gameObject.SetActive(false);
        this.isLogin = isLogin;
        if (!isLogin)
        {
            AppGlobal.UM.loding.showLoding();
        }
        openActSign();
    }
    private void openActSign()
    {
        HtppUtil hu = new HtppUtil();
        hu.resultHandler += getKaiFuQianDaoList_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoList, new WWWForm());
    }
    private void getKaiFuQianDaoList_resultHandler(WWW www, JsonData jd)
    {
        // Closing the indicator also runs on the login path, where it was not opened.
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            close();
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else if (jd == null)
        {
            close();
            Debug.Log("json空的");
        }
        else if (jd["state"].ToString() == "2")
        {

            // Outside login, a state 2 reply shows its msg and still lays out the list.
            if (!isLogin)
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                refresh(jd);
            }
            else
            {
                close();
            }
        }
        else if (jd["state"].ToString() != "1")
        {
            if (!isLogin)
            {
                AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            }
            close();
        }
        else
        {
            refresh(jd);
        }

    }
    void refresh(JsonData jd)
    {

        // qDay is read from the top level before jd is narrowed to "data". It is compared with the
        // 0-based item index.
        int qDay = JHJsonUtils.optionInt(jd, "qDay");
        jd = jd["data"];
        JsonData userData = jd["userData"];
        this.gameObject.SetActive(true);

        JsonData list = jd["list"];
        for (int i = 0; i < signItemLists.Count; i++)
        {
            int index = i + 1;
            string key = index.ToString();
            // The list is keyed from "1", so item 0 reads list["1"] while its flag is
            // userData["qDay0"].
            JsonData temp = list[key];

            int isWp = JHJsonUtils.optionInt(temp, "isWp");
            // A per-iteration copy. Closures over the shared loop variable i would all see its
            // final value.
            int cDay = i;
            signItemLists[i].signedName.text = temp["name"].ToString();
            // refresh can run again on the same items after a claim, so old listeners are removed
            // before new ones are added.
            signItemLists[i].GetComponent<Button>().onClick.RemoveAllListeners();
            // isWp 1 is an item reward whose click opens item info. Any other value is a monster
            // reward shown with the yiXing marker and a fixed count of 1.
            if (isWp == 1)
            {
                signItemLists[i].wupin.overrideSprite = JhUtils.getWuPiIcon(temp["lqId"].ToString(), false);
                string wpId = temp["lqId"].ToString();
                signItemLists[i].GetComponent<Button>().onClick.AddListener(delegate()
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
                });

                signItemLists[i].signedText.text = "X" + temp["count"].ToString();
            }
            else
            {
                signItemLists[i].wupin.overrideSprite = JhUtils.getMonseterIcon(temp["lqId"].ToString());
                signItemLists[i].yiXing.SetActive(true);
                string petName = temp["name"].ToString();
                int dayStep = i;
                signItemLists[i].GetComponent<Button>().onClick.AddListener(delegate()
                {
                    AppGlobal.UM.messageRect.showMessage(petName + "(<color=yellow>异形</color>)是非常稀有的生物,注册第" + (dayStep + 1) + "天即可获取!");
                });

                signItemLists[i].signedText.text = "X1";
            }

            // A flag of 0 means that day is not yet claimed.
            int isQd = int.Parse(userData["qDay" + i].ToString());

            signs[i].onClick.RemoveAllListeners();
            // The current day is claimable directly, and selectTf moves onto it while unclaimed.
            if (i == qDay)
            {
                signItemLists[i].maskImg.gameObject.SetActive(false);
                if (isQd == 0)
                {
                    signs[i].onClick.AddListener(delegate { sign(cDay); });
                    signs[i].GetComponent<Image>().overrideSprite = signImage[0];
                    selectTf.gameObject.SetActive(true);
                    selectTf.SetParent(signItemLists[i].transform, false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "领取";
                }
                else
                {
                    signs[i].onClick.AddListener(delegate
                    {
                        AppGlobal.UM.messageRect.showMessage("你已领取今日奖励");
                    });
                    signs[i].GetComponent<Image>().overrideSprite = signImage[1];
                    selectTf.gameObject.SetActive(false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }
            }
            else if (i < qDay)
            {
                // Past unclaimed days open a confirm dialog before calling sign, labelled as a
                // paid make-up.
                signItemLists[i].maskImg.gameObject.SetActive(false);
                if (isQd == 0)
                {
                    signs[i].onClick.AddListener(delegate { AppGlobal.UM.dialogisOK.openDialog("是否花费20钻石补签!", "确定", "取消", delegate { sign(cDay); }, null); });
                    signs[i].GetComponent<Image>().overrideSprite = signImage[0];
                    selectTf.SetParent(signItemLists[i].transform, false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "补签";
                }
                else
                {
                    signs[i].onClick.AddListener(delegate
                    {
                        AppGlobal.UM.messageRect.showMessage("你已领第" + (cDay + 1) + "天奖励!");
                    });
                    signs[i].GetComponent<Image>().overrideSprite = signImage[1];
                    selectTf.gameObject.SetActive(false);
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }
            }
            else
            {
                // Future days only show a message, keep the inactive look and stay masked.
                signs[i].onClick.AddListener(delegate
                {
                    AppGlobal.UM.messageRect.showMessage("签到还没有到第" + (cDay + 1) + "天!");
                });
                if (isQd == 0)
                {
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "领取";
                }
                else
                {
                    signs[i].transform.GetChild(0).GetComponent<Text>().text = "已领取";
                }

                signs[i].GetComponent<Image>().overrideSprite = signImage[1];

                signItemLists[i].maskImg.gameObject.SetActive(true);
            }


        }
    }
    /// <summary>
    /// The panel is destroyed, not hidden, so a later open needs a new instance.
    /// </summary>
    public void close()
    {
        Destroy(gameObject);
    }


    public void sign(int cDay)
    {
        sign2(cDay);
    }
    void sign2(int cDay)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm w = new WWWForm();
        // Sends the 0-based day index, encrypted with the shared key.
        w.AddField("cDay", JHCodeUtil.Encrypt(cDay.ToString(), AppGlobal.MMKey));
        hu.resultHandler += Dwon2_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuQianDaoJiangLi, w);
    }


    /// <summary>
    /// State 0 shows the msg, state 1 shows the item reward window, and state 2 adds the rewarded
    /// monster to UserInfoJH.userMonsters under its userMoId.
    /// </summary>
    void Dwon2_resultHandler(WWW www, JsonData jd)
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
        else if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        else if (jd["state"].ToString() == "1")
        {
            AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
        }
        else if (jd["state"].ToString() == "2")
        {

            JsonData pet = jd["mos"];
            Monsters mo = JHDataTools.getMonster(pet);
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
        }
        // The diamond display is updated from the reply after every branch.
        AppGlobal.UM.zuanShi.text = JHJsonUtils.optionString(jd, "zuanshi");

        // A needXhzs of 0 closes the panel. Any other value requests the list again so the buttons
        // reflect the new claim.
        if (JHJsonUtils.optionInt(jd, "needXhzs") == 0)
        {
            close();
        }
        else
        {
            openActSign();
        }
    }
}
