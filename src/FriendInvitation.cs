/*
 * Drives the friend-invitation panel: each time it is enabled it asks the server for invite info,
 * then shows the player's code, their yqct count and which of six reward boxes are already
 * claimed. Five boxes come from boxParent and a sixth from the code-entry button; clicking any of
 * them opens a preview built from the jlDatas prize string, and the preview's close button claims
 * that box. Entering someone's code goes through a confirm dialog and then a separate request. All
 * three response handlers rebuild the same state (usLvNum, maxInviteLv, haveInputCode, button
 * sprites) and finish with RefreshBoxImage. Boxes can only be previewed after Init's response has
 * filled boxDataList.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

public class FriendInvitation : MonoBehaviour
{

    /// <summary>
    /// Level 0–5 computed by MathMaxInviteLv from yqct; GetBoxReward refuses boxes 1–5 whose number
    /// is above it.
    /// </summary>
    int maxInviteLv;
    InputField invitationCodeText;
    Text haveInviteNumText;
    public Sprite[] boolInputCodeImage;//0:input black bg 1.input green bg
    Button OkBt;
    Text okBtText;
    Button EnterCodeRewardBt;
    public GameObject Effect;
    Button getRewardBt;
    GameObject rewardShow;
    Text rewardTextTips;
    Transform rewardParent;
    public Button wpItem;
    public Transform boxParent;      //1-5 五个箱子
    public Sprite[] opendedImgs;
    public Sprite[] notOpendedImgs;
    /// <summary>
    /// Always rebuilt with six entries from fields b1..b6: indices 0–4 are the boxParent boxes,
    /// index 5 is the code-entry box, and 0 means not yet claimed.
    /// </summary>
    List<int> usLvNum = new List<int>();//玩家领取情况
    /// <summary>
    /// Fixed at five slots and filled in Awake from boxParent's children.
    /// </summary>
    Transform[] rewardList = new Transform[5];//五个奖励箱子
    /// <summary>
    /// The jlDatas array from getInviteInfo; openBox reads entry num-1, so entry 5 describes box 6.
    /// </summary>
    JsonData boxDataList;
    InputField inputCode;
    /// <summary>
    /// True only after a response reports writecode "1"; it gates claiming box 6 and blocks
    /// entering a second code.
    /// </summary>
    bool haveInputCode;


    void Awake()
    {

        haveInviteNumText = transform.FindChild("UpBlack/inviteNum").GetComponent<Text>();
        invitationCodeText = transform.FindChild("UpBlack/InvitationNum/InvitationNumText").GetComponent<InputField>();
        OkBt = transform.FindChild("DownBlack/OK").GetComponent<Button>();
        okBtText = OkBt.transform.FindChild("Text").GetComponent<Text>();
        EnterCodeRewardBt = transform.FindChild("DownBlack/getRewardBt").GetComponent<Button>();
        inputCode = transform.FindChild("DownBlack/EnterNum").GetComponent<InputField>();

        rewardShow = transform.FindChild("RewardShow").gameObject;
        getRewardBt = rewardShow.transform.FindChild("bg/close").GetComponent<Button>();
        rewardTextTips = rewardShow.transform.FindChild("bg/Tip").GetComponent<Text>();

        rewardParent = rewardShow.transform.FindChild("bg/content");

        for (int i = 0; i < boxParent.childCount; i++)
        {
            rewardList[i] = boxParent.GetChild(i);
            // Copied into a per-iteration local so each listener keeps its own box number;
            // capturing i directly would give every box the loop's final value.
            int currentBoxNum = i + 1;
            rewardList[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                openBox(currentBoxNum);
            });
        }
        // The code-entry reward is treated as box 6 by openBox and GetBoxReward.
        EnterCodeRewardBt.onClick.AddListener(() =>
        {
            openBox(6);
        });
        OkBt.onClick.AddListener(() =>
        {

            InputCode();
        });
    }

    /// <summary>
    /// Runs every time the panel is shown, so claim state is fetched fresh on each reopen.
    /// </summary>
    void OnEnable()
    {
        Init();
    }

    void Init()
    {
        // The loading overlay opened here is closed first thing in hu_resultHandler, whatever the
        // outcome.
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getInviteInfo, wf);
    }
    /// <summary>
    /// A network error or unparsed JSON only deactivates the panel, while a state other than "1"
    /// shows the server's msg and destroys it through ClosePanel.
    /// </summary>
    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            gameObject.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            gameObject.SetActive(false);
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            ClosePanel();
            return;
        }
        string code = jd["code"].ToString();
        invitationCodeText.text = code;
        // The placeholder gets the code as well, so it still shows if the field's text is cleared.
        invitationCodeText.transform.FindChild("Placeholder").GetComponent<Text>().text = jd["code"].ToString();
        boxDataList = jd["jlDatas"];

        JsonData data = jd["datas"];
        usLvNum.Clear();
        // With no datas row every box counts as unclaimed and the level is 0; the OK sprite and
        // haveInputCode keep their previous values.
        if (data.Count == 0)
        {
            haveInviteNumText.text = "0";
            maxInviteLv = 0;
            for (int i = 0; i < 6; i++)
            {
                usLvNum.Add(0);
            }
            okBtText.text = "填写邀请码";
        }
        else
        {
            string perNum = JHJsonUtils.optionString(data[0], "yqct");
            haveInviteNumText.text = perNum;
            maxInviteLv = MathMaxInviteLv(int.Parse(perNum));//获取该玩家邀请码级别
            for (int i = 0; i < 6; i++)
            {
                usLvNum.Add(JHJsonUtils.optionInt(data[0], "b" + (i + 1)));
            }


            // A writecode of "1" marks the code as entered; Effect then stays visible only while
            // b6 is still 0, that is while the code-entry box is unclaimed.
            if (data[0]["writecode"].ToString() == "1")
            {
                OkBt.image.overrideSprite = boolInputCodeImage[1];
                okBtText.text = "填写完成";
                haveInputCode = true;
                if (JHJsonUtils.optionInt(data[0], "b6") == 0)
                {
                    Effect.SetActive(true);
                }
                else
                {
                    Effect.SetActive(false);
                }
            }
            else
            {
                OkBt.image.overrideSprite = boolInputCodeImage[0];
                haveInputCode = false;
                okBtText.text = "填写邀请码";
            }
        }
        RefreshBoxImage();
    }

    /// <summary>
    /// Reads usLvNum[0] through usLvNum[5], so it needs the six entries every handler adds, and
    /// both sprite arrays need at least six sprites, with index 5 used for the code-entry button.
    /// </summary>
    void RefreshBoxImage()
    {
        for (int i = 0; i < rewardList.Length; i++)
        {
            if (usLvNum[i] == 0)  //还没领取
            {
                rewardList[i].GetComponent<Image>().overrideSprite = notOpendedImgs[i];
            }
            else
            {
                rewardList[i].GetComponent<Image>().overrideSprite = opendedImgs[i];
            }
        }
        if (usLvNum[5] == 0)
        {
            EnterCodeRewardBt.image.overrideSprite = notOpendedImgs[5];
        }
        else
        {
            EnterCodeRewardBt.image.overrideSprite = opendedImgs[5];
        }
    }
    /// <summary>
    /// Maps a count onto a level by fixed bands: 1–2 gives 1, 3–4 gives 2, 5–9 gives 3, 10–29 gives
    /// 4, 30 or more gives 5, and zero or negative gives 0. For example 7 falls in the 5–9 band and
    /// returns 3.
    /// </summary>
    int MathMaxInviteLv(int perNum)
    {
        if (perNum >= 1 && perNum < 3)
        {
            return 1;
        }
        if (perNum >= 3 && perNum < 5)
        {
            return 2;
        }
        if (perNum >= 5 && perNum < 10)
        {
            return 3;
        }
        if (perNum >= 10 && perNum < 30)
        {
            return 4;
        }
        if (perNum >= 30)
        {
            return 5;
        }
        return 0;
    }

    /// <summary>
    /// Always shows the preview, but builds items and wires the close button only when jlDatas has
    /// entries.
    /// </summary>
    public void openBox(int num)
    {
        rewardShow.SetActive(true);
        if (boxDataList.Count > 0)
        {
            rewardTextTips.text = "奖励预览";
            JsonData rewardList = boxDataList[num - 1];
            // prize holds entries separated by '|', each "id*count"; for example "12*3|40*1"
            // yields two items, id 12 with count 3 and id 40 with count 1.
            string[] prize = rewardList["prize"].ToString().Split('|');
            for (int i = 0; i < prize.Length; i++)
            {
                string[] temp = prize[i].Split('*');
                string wpId = temp[0];
                string wpNum = temp[1];
                // Each item is a clone of wpItem; passing false to SetParent keeps the prefab's
                // local layout under rewardParent.
                Button rewardItem = Instantiate(wpItem);
                rewardItem.transform.SetParent(rewardParent, false);
                rewardItem.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpId, false);
                rewardItem.transform.FindChild("Num").GetComponent<Text>().text = wpNum;
                // wpId is declared inside the loop, so each item's click opens the info for its
                // own item id.
                rewardItem.onClick.AddListener(() =>
                {
                    AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
                });


            }

            // Clearing first leaves only this box's listener; otherwise every box previewed
            // earlier would also be claimed on close.
            getRewardBt.onClick.RemoveAllListeners();
            getRewardBt.onClick.AddListener(() =>
             {
                 GetBoxReward(num);
             });
        }

    }

    /// <summary>
    /// Box 6 needs the code to have been entered and b6 still 0; boxes 1–5 need a number no higher
    /// than maxInviteLv and their entry still 0. For example, with maxInviteLv 3, box 4 is refused,
    /// and box 2 is claimed only if usLvNum[1] is 0. Every path closes the preview.
    /// </summary>
    void GetBoxReward(int BoxNum)
    {
        if (BoxNum == 6)
        {
            if (!haveInputCode)
            {
                AppGlobal.UM.messageRect.showMessage("请完成填写邀请码后领取宝箱奖励");
                CloseBox();
                return;
            }
            if (!CanReceive(BoxNum))
            {
                AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取");
                CloseBox();
                return;
            }
            getTuiJianJl(BoxNum);
            CloseBox();
            return;
        }
        if (BoxNum > maxInviteLv)
        {
            AppGlobal.UM.messageRect.showMessage("对不起，你的邀请人数不足，赶紧去邀请好友吧！");
            CloseBox();
            return;
        }
        if (BoxNum <= maxInviteLv && CanReceive(BoxNum))
        {
            getTuiJianJl(BoxNum);
            CloseBox();
            return;
        }
        if (BoxNum <= maxInviteLv && !CanReceive(BoxNum))
        {
            AppGlobal.UM.messageRect.showMessage("对不起，你已领取该宝箱物品，不能重复领取");
            CloseBox();
            return;
        }
    }
    /// <summary>
    /// Claimable when the usLvNum entry for the 1-based box number is 0.
    /// </summary>
    bool CanReceive(int boxNum)
    {
        if (usLvNum[boxNum - 1] == 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Unity's Destroy takes effect at the end of the frame, so childCount stays constant while the
    /// loop walks the children; clearing them keeps the next preview from showing stale items.
    /// </summary>
    public void CloseBox()
    {
        for (int i = 0; i < rewardParent.childCount; i++)
        {
            Destroy(rewardParent.GetChild(i).gameObject);
        }
        AppGlobal.UM.closeGmScritp.closeGM(rewardShow);
    }
    /// <summary>
    /// The box number goes through JHCodeUtil.Encrypt with AppGlobal.MMKey and is sent as lqid.
    /// </summary>
    public void getTuiJianJl(int boxNum)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("lqid", JHCodeUtil.Encrypt(boxNum.ToString(), AppGlobal.MMKey));
        hu.resultHandler += getTuiJianBaoXiang_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.lqInvitePrize, wf);
    }
    /// <summary>
    /// On success it shows the granted items from wps, then rebuilds state the same way as
    /// hu_resultHandler; unlike that handler, failures only show a message or log and leave the
    /// panel open.
    /// </summary>
    void getTuiJianBaoXiang_resultHandler(WWW www, JsonData jd)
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

        AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);

        JsonData data1 = jd["datas"];
        usLvNum.Clear();
        if (data1.Count == 0)
        {
            haveInviteNumText.text = "0";
            maxInviteLv = 0;
            for (int i = 0; i < 6; i++)
            {
                usLvNum.Add(0);
            }
        }
        else
        {
            string perNum = JHJsonUtils.optionString(data1[0], "yqct");
            haveInviteNumText.text = perNum;
            maxInviteLv = MathMaxInviteLv(int.Parse(perNum));
            for (int i = 0; i < 6; i++)
            {
                usLvNum.Add(JHJsonUtils.optionInt(data1[0], "b" + (i + 1)));
            }
            if (data1[0]["writecode"].ToString() == "1")
            {
                OkBt.image.overrideSprite = boolInputCodeImage[1];
                okBtText.text = "填写完成";
                haveInputCode = true;
                if (JHJsonUtils.optionInt(data1[0], "b6") == 0)
                {
                    Effect.SetActive(true);
                }
                else
                {
                    Effect.SetActive(false);
                }
            }
            else
            {
                OkBt.image.overrideSprite = boolInputCodeImage[0];
                haveInputCode = false;
                okBtText.text = "填写邀请码";
            }

        }
        RefreshBoxImage();
    }

    /// <summary>
    /// The trimmed text is written back to the field, because setMessInput later sends
    /// inputCode.text as it stands. The request is offered only when the field is non-empty, the
    /// level shown in AppGlobal.UM.level parses to 25 or more, and no code has been entered yet.
    /// </summary>
    void InputCode()
    {
        inputCode.text = inputCode.text.Trim();
        if (inputCode.text == string.Empty)
        {
            AppGlobal.UM.messageRect.showMessage("邀请码不能为空");
            return;
        }
        if (int.Parse(AppGlobal.UM.level.text) < 25)
        {
            AppGlobal.UM.messageRect.showMessage("你未达到食物链25级，不能填写邀请码");
            return;
        }
        if (this.haveInputCode == true)
        {
            AppGlobal.UM.messageRect.showMessage("你已填写完成邀请码");
            return;
        }

        // The send happens only from the dialog's confirm callback, setMessInput.
        AppGlobal.UM.dialogisOK.openDialog("邀请码每人只能填写一次，确定填写？", "确定填写", "取消", setMessInput, null);
    }

    void setMessInput()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm wf = new WWWForm();
        wf.AddField("code", JHCodeUtil.Encrypt(inputCode.text, AppGlobal.MMKey));
        hu.resultHandler += SetInviteCode_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.writeCode, wf);
    }
    /// <summary>
    /// The server's msg is shown for every parsed response, and shown a second time when state is
    /// not "1"; success then rebuilds state as in the other handlers.
    /// </summary>
    void SetInviteCode_resultHandler(WWW www, JsonData jd)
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
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }

        JsonData data1 = jd["datas"];
        usLvNum.Clear();
        if (data1.Count == 0)
        {
            haveInviteNumText.text = "0";
            maxInviteLv = 0;
            for (int i = 0; i < 6; i++)
            {
                usLvNum.Add(0);
            }
        }
        else
        {
            string perNum = JHJsonUtils.optionString(data1[0], "yqct");
            haveInviteNumText.text = perNum;
            maxInviteLv = MathMaxInviteLv(int.Parse(perNum));
            for (int i = 0; i < 6; i++)
            {
                usLvNum.Add(JHJsonUtils.optionInt(data1[0], "b" + (i + 1)));
            }
            if (data1[0]["writecode"].ToString() == "1")
            {
                OkBt.image.overrideSprite = boolInputCodeImage[1];
                okBtText.text = "填写完成";
                haveInputCode = true;
                if (JHJsonUtils.optionInt(data1[0], "b6") == 0)
                {
                    Effect.SetActive(true);
                }
                else
                {
                    Effect.SetActive(false);
                }
            }
            else
            {
                OkBt.image.overrideSprite = boolInputCodeImage[0];
                haveInputCode = false;
                okBtText.text = "填写邀请码";
            }

        }
        RefreshBoxImage();
    }
    /// <summary>
    /// Destroys the panel object rather than hiding it, unlike the network-error path in
    /// hu_resultHandler, which only deactivates it.
    /// </summary>
    public void ClosePanel()
    {
        Destroy(this.gameObject);
    }
}
