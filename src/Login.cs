/*
 * Handles account login in two stages. LoginGo checks the inputs and clears session globals, then
 * xingLogin posts encrypted credentials to the main server. On success its handler posts the
 * returned id, device id and platform to the game server chosen in SelectServer.
 * login_resultHandler passes a positive user id to sysnInit. sysnInit derives the cookie and
 * session key from the response headers, fills AppGlobal, the UI manager and the UserInfoJH
 * tables, then opens either the first role-setup panel or the main scene.
 */
using UnityEngine;
using System;
using LitJson;
using UnityEngine.UI;

public class Login : MonoBehaviour
{
    public InputField uname;
    public InputField pwd;
    public GameObject loginGm;
    public GameObject scenceWindow;
    public GameObject loginUiGm;

    public GameObject guanfangLoginGm;
    public GameObject quDaoGm;

    public GameObject selectRoleGm;
    public GameObject firstSelectRole;
    public GameObject bgLizi;
    public GameObject shouChongGm;
    void Awake()
    {
        // On Windows editor or player builds, or for that channel name, the account-and-password
        // panel replaces the channel login panel; registering this instance in JhSDKUtils.lg lets
        // SDK code call back into it.
        if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer||JhSDKUtils.channel=="官方版")
        {
            quDaoGm.SetActive(false);
            guanfangLoginGm.SetActive(true);
        }
        JhSDKUtils.lg = this;
    }
    public void login()
    {
        // Channel builds log in through the SDK instead of LoginGo.
        JhSDKUtils.showlogin();
    }
    void Update()
    {
    }
    void OnEnable()
    {
        // The saved account name is prefilled, and any stored "pwd" key is deleted so no password
        // is kept between sessions.
        if (PlayerPrefs.HasKey("uName"))
        {
            uname.text = PlayerPrefs.GetString("uName");
        }
        PlayerPrefs.DeleteKey("pwd");
    }
    public void LoginGo()
    {
        if (uname.text.Equals(string.Empty))
        {
            AppGlobal.UM.messageRect.showMessage("请输入账号密码");
            return;
        }
        if (pwd.text.Equals(string.Empty))
        {
            AppGlobal.UM.messageRect.showMessage("请输入账号密码");
            return;
        }
        PlayerPrefs.SetString("uName", uname.text);
        // Clearing the cookie and both keys means a failed login leaves none of the previous
        // session; only sysnInit sets them again.
        AppGlobal.COOKIE = string.Empty;
        AppGlobal.MMKey = string.Empty;
        AppGlobal.TokenKey = string.Empty;
        xingLogin();

    }


    #region 账号登录
    void xingLogin()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        // The first stage uses RegAndLoginKey because the session key (MMKey) does not exist until
        // sysnInit runs.
        form.AddField("uname", JHCodeUtil.Encrypt(uname.text, AppGlobal.RegAndLoginKey));
        form.AddField("pwd", JHCodeUtil.Encrypt(pwd.text, AppGlobal.RegAndLoginKey));
        hu.resultHandler += xingLogin_resultHandler;
        // The first stage goes to MAIN_SERVER_IP; the second goes to SERVER_IP, set when a server
        // was picked in SelectServer.
        hu.post(AppGlobal.MAIN_SERVER_IP + ServerAction.xingLogin, form);

    }
    void xingLogin_resultHandler(WWW www, JsonData jd)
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
        //登录服务器成功
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("sid", JHCodeUtil.Encrypt(jd["xingId"].ToString(), AppGlobal.RegAndLoginKey));
        // The device identifier is sent with a "Su|" prefix.
        form.AddField("deviceUnique", JHCodeUtil.Encrypt("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        form.AddField("pt", JHCodeUtil.Encrypt(getPt(), AppGlobal.RegAndLoginKey));
        
        hu.resultHandler += login_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.xingLogin2, form);
    }
    #endregion
    /// <summary>
    /// Returns "android" on every platform.
    /// </summary>
    string getPt()
    {
        return "android";
    }
    
    public void login_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            Debug.Log(www.error);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            AppGlobal.UM.loding.closeLoding();  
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
        // int.Parse throws on a non-integer id; an id of 0 or less is treated as failure and only
        // shows the server message.
        int id = int.Parse(jd["id"].ToString());
        if (id > 0)
        {
            sysnInit(www, jd, id);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
    }
    void sysnInit(WWW www, JsonData jd, int id)
    {
        AppGlobal.UM.playBtClickAudio("hint");
        Destroy(bgLizi);
        AppGlobal.USER_ID = id.ToString();
        // Only the first ';'-separated part of the Set-Cookie header (the name=value pair) is
        // kept. MMKey is its last 16 characters; a 30-character pair gives Substring(14, 16). A
        // pair shorter than 16 characters makes Substring throw.
        string co = www.responseHeaders["SET-COOKIE"];
        string[] removeP = co.Split(';');
        AppGlobal.COOKIE = removeP[0];
        AppGlobal.MMKey = removeP[0].Substring(removeP[0].Length - 16, 16);
        // The token is the user id encrypted with the new session key, so USER_ID must be set
        // first.
        string cc = JHCodeUtil.Encrypt(AppGlobal.USER_ID, AppGlobal.MMKey);
        AppGlobal.TokenKey = cc;
        AppGlobal.UM.jinBi.text = jd["jinbi"].ToString();

        AppGlobal.UM.zuanShi.text = jd["zuanshi"].ToString();
        AppGlobal.UM.HeadId = jd["headGid"].ToString();
        AppGlobal.UM.maxShangZhen = jd["maxShangZhen"].ToString();
        AppGlobal.UM.blId = jd["blId"].ToString();
        JHDataTools.initSkills(jd["skills"]);
        JHDataTools.initXingGe(jd["xingGe"]);
        JHDataTools.initUserWuPins(jd["userWupin"]);
        initFirend(jd["firends"]);
        UserInfoJH.ShuLianDus = jd["shuliandu"];
        JHDataTools.initAllMonsters(jd["mos"]);
        initVipInfo(jd["vipdes"]);
        initWpIconIds(jd["allWPiconIds"]);
        AppGlobal.usCtime = jd["createTime"].ToString();
        // The first-recharge object is removed whenever "isshouchong" is not null.
        if (jd["isshouchong"] != null)
        {
            Destroy(shouChongGm);
        }
        AppGlobal.UM.level.text = jd["level"].ToString();

        //maoxianlevel
        AppGlobal.UM.maoxianLevel = int.Parse(jd["maoxianlevel"].ToString());
        AppGlobal.UM.vipLevel = int.Parse(jd["vipLevel"].ToString());
        // The recharge amount is parsed as a float and truncated, so "12.9" becomes 12.
        AppGlobal.UM.chongzhiRMB = (int)(float.Parse(jd["rechargeRMB"].ToString()));
        AppGlobal.UM.vipText.text = "VIP" + AppGlobal.UM.vipLevel;
        AppGlobal.UM.mingWang = jd["mingWang"].ToString();
        // Maximum stamina is 40 plus 10 per VIP level, so VIP 3 gives 70.
        AppGlobal.UM.maxTiLi = (40 + AppGlobal.UM.vipLevel * 10).ToString();
        AppGlobal.UM.TiLi = jd["tiLi"].ToString();
        AppGlobal.loginTime = jd["loginTime"].ToString();
        loginUiGm.SetActive(false);
        // A null nickname marks an account with no role yet, which is sent to the first role-setup
        // panel (FirstLogin); otherwise the main scene opens and the login object is destroyed
        // after 2 seconds.
        if (jd["nickName"] == null)
        {
            AppGlobal.UM.setActiveForAnim(firstSelectRole, true, 0f, true);
        }
        else
        {
            AppGlobal.UM.nickName.text = jd["nickName"].ToString();
            AppGlobal.UM.messageRect.showMessage("欢迎回来," + AppGlobal.UM.nickName.text);
            AppGlobal.UM.setActiveForAnim(scenceWindow, true, 0f, true);
            Destroy(loginGm, 2f);
        }
        Debug.Log("4");
        AppGlobal.UM.jinState = jd["jinState"].ToString();
        JsonData data = jd["data"];
        // Only the first entry's "name" is used as the title; an empty array leaves it unchanged.
        if (data.Count > 0)
        {
            AppGlobal.UM._selfChenHao = JHJsonUtils.optionString(data[0], "name");
        }

        JsonData starInfo = jd["starInfo"];
        initUserStarInfo(starInfo);

        JsonData swlList = jd["swlList"];
        initShiWuLianNeedMingWang(swlList);

        // The SDK is told about the role only after all user data above is in place.
        JhSDKUtils.doSetRoleData();
        JhSDKUtils.doSetData("enterServer");

        AppGlobal.UM.loding.closeLoding();
        Debug.Log("登录完成");
    }
    private void initWpIconIds(JsonData jd)
    {
        // Each init helper clears its table first, so logging in again replaces entries instead of
        // adding to the previous account's.
        UserInfoJH.AllWuPinIconIds.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string wpId = jd[i]["id"].ToString();
            string wpIconId = jd[i]["iconId"].ToString();

            UserInfoJH.AllWuPinIconIds.Add(wpId, wpIconId);
        }
    }

    private void initVipInfo(JsonData jd)
    {
        UserInfoJH.vipLvInfos.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            int vipLevel = int.Parse(jd[i]["vipLevel"].ToString());
            int needRmb = int.Parse(jd[i]["needRmb"].ToString());
            string des = jd[i]["des"].ToString();
            VipLvInfo model = new VipLvInfo();
            model.des = des;
            model.needRmb = needRmb;
            model.vipLevel = vipLevel;
            UserInfoJH.vipLvInfos.Add(vipLevel, model);
        }
    }

    private void initFirend(JsonData jd)
    {
        UserInfoJH.friends.Clear();
        for (int i = 0; i < jd.Count; i++)
        {
            string userId = jd[i]["id"].ToString();
            string nickName = jd[i]["nickName"].ToString();
            string headId = jd[i]["headGid"].ToString();
            string level = jd[i]["level"].ToString();
            string vipLevel = jd[i]["vipLevel"].ToString();
            FriendInfo model = new FriendInfo() { userId = userId, nickName = nickName, isFriend = true, headId = headId, level = level, vipLevel = vipLevel };
            UserInfoJH.friends.Add(userId, model);
        }
    }

    private void initShiWuLianNeedMingWang(JsonData mingWangInfo)
    {
        UserInfoJH.mingWangNeed.Clear();
        for (int i = 0; i < mingWangInfo.Count; i++)
        {
            int lv = int.Parse(mingWangInfo[i]["lv"].ToString());
            int needEx = int.Parse(mingWangInfo[i]["needExp"].ToString());
            UserInfoJH.mingWangNeed.Add(lv, needEx);
        }
    }

    private void initUserStarInfo(JsonData userSInfo)
    {
        UserInfoJH.userStarInfo.Clear();
        for (int i = 0; i < userSInfo.Count; i++)
        {
            int star = int.Parse(userSInfo[i]["star"].ToString());
            string level = userSInfo[i]["level"].ToString();
            // Keyed by the level string, with the star count as the value.
            UserInfoJH.userStarInfo.Add(level, star);
        }
    }
}
