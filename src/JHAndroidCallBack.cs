/*
 * Receives JSON result strings for login, exit and payment and acts on them. A successful login is
 * checked in two stages: first a GET to an account-check URL built from the user fields, then, if
 * that returns "0", an encrypted form post to the game server whose reply goes to JhSDKUtils.lg.
 * JhSDKUtils.currentQDSid is shared state, where "-1" means no channel account has been seen yet,
 * and a change of account reloads the main scene instead of logging in. Exit results end the app,
 * either through a channel-specific call or through Application.Quit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine.SceneManagement;


/// <summary>
/// 登录  返回处理类
/// </summary>
public class JHAndroidCallBack : MonoBehaviour {

	public void showMeg(string msg)
    {
        AppGlobal.UM.messageRect.showMessage(msg);
    }
    //登录回掉
    void LoginResult(string result)
    {
        Debug.LogError("------------loginResult=" + result);
        SFJSONObject resultJsonObject = new SFJSONObject(result);
        string type = (string)resultJsonObject.get("result");
        Debug.LogError("------------type----------==" + type);
        // The "result" field picks the case: "0" logs out and resets the stored account to "-1" so
        // the next login counts as a first one, "1" is success, and "2" only logs a failure. Any
        // other value does nothing.
        if ("0".Equals(type))
        {
            AppGlobal.UM.messageRect.showMessage("登出");
            JhSDKUtils.currentQDSid = "-1";
            SceneManager.LoadScene("main");
            Debug.LogError("-------------登出2");
        }
        else if ("1".Equals(type))
        {
            AppGlobal.UM.messageRect.showMessage("正在登录...");
            Debug.LogError("-------------成功");
            SFJSONObject info = (SFJSONObject)resultJsonObject.get("userinfo");
            if (info != null)
            {
                string ChannelUserId = (string)info.get("channeluserid");//渠道UID
                // A channel user ID of "0" is ignored, leaving the stored ID and the scene
                // unchanged.
                if (ChannelUserId == "0")
                {
                    return;
                }
                Debug.Log("oldSid:" + JhSDKUtils.currentQDSid+ "  newSid:" + ChannelUserId);
                // Example: stored "A" and new "B" stores "B" and reloads the main scene without
                // checking the server. Stored "A" and new "A", or stored "-1", falls through to
                // the check.
                if (JhSDKUtils.currentQDSid != "-1")//非首次请求
                {
                    if (JhSDKUtils.currentQDSid != ChannelUserId)//账号切换，跳转到登入界面
                    {
                        JhSDKUtils.currentQDSid = ChannelUserId;
                        Debug.Log("跳转main");
                        SceneManager.LoadScene("main");
                        return;
                    }
                }
                JhSDKUtils.currentQDSid = ChannelUserId;
                string id = (string)info.get("id");//SDK的UID
                string channelId = (string)info.get("channelid");//渠道编号
                string username = (string)info.get("username");//渠道用户昵称
                string token = (string)info.get("token");//秘钥
                string ProductCode = (string)info.get("productcode");//产品编号
                Debug.LogError("## id:" + id + " channelId:" + channelId + " ChannelUserId:" + ChannelUserId + " UserName:" + username + " ProductCode:" + ProductCode);
                StringBuilder builder = new StringBuilder();
                // The check URL comes from the JH_SDK_CHECK_URL environment variable when it is
                // set, and from the built-in default otherwise; each query value is
                // percent-encoded by ToUrlEncode.
                builder.Append(System.Environment.GetEnvironmentVariable("JH_SDK_CHECK_URL") ?? "http://sync.1sdk.cn/login/check.html");
                builder.Append("?app=");
                builder.Append(ToUrlEncode(ProductCode));
                builder.Append("&sdk=");
                builder.Append(ToUrlEncode(channelId));
                builder.Append("&uin=");
                builder.Append(ToUrlEncode(ChannelUserId));
                builder.Append("&sess=");
                builder.Append(ToUrlEncode(token));
                string sendurl = builder.ToString();
                StartCoroutine(loginCheck(sendurl, ChannelUserId, channelId));
            }

        }
        else if ("2".Equals(type))
        {
            Debug.LogError("-------------失败");
        }
    }
    IEnumerator loginCheck(string url, string ChannelUserId, string channelId)
    {
        AppGlobal.UM.loding.showLoding();
        WWW www = new WWW(url);
        // Yielding the WWW object suspends the coroutine until the request finishes, and the
        // loading indicator stays up meanwhile.
        yield return www;
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败!");
            yield break;
        }
        string result = www.text;
        Debug.LogError("loginResult=" + www.text);
        // Only a body of exactly "0" proceeds to the game-server login; any other text counts as a
        // failed check.
        if (result == "0")
        {
            login(ChannelUserId, channelId);
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage("账号验证失败!");
        }
    }
    void login(string chUid,string  channelid)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil mHtppUtil = new HtppUtil();
        WWWForm mForm = new WWWForm();
        // Each field is encrypted with AppGlobal.RegAndLoginKey, and the device identifier gets a
        // fixed prefix before encryption.
        mForm.AddField("chUid", JHCodeUtil.Encrypt(chUid, AppGlobal.RegAndLoginKey));
        mForm.AddField("channelid", JHCodeUtil.Encrypt(channelid, AppGlobal.RegAndLoginKey));
        mForm.AddField("deviceUnique", JHCodeUtil.Encrypt("Su|" + SystemInfo.deviceUniqueIdentifier, AppGlobal.RegAndLoginKey));
        // JhSDKUtils.lg must be assigned before this runs, because its handler is subscribed to
        // process the server reply.
        mHtppUtil.resultHandler += JhSDKUtils.lg.login_resultHandler;
        mHtppUtil.post(AppGlobal.SERVER_IP + JhSDKUtils.loginUrl, mForm);
    }
    //退出回调
    void ExitResult(string result)
    {
        Debug.LogError("------------ExitResult=" + result);
        SFJSONObject resultJsonObject = new SFJSONObject(result);
        string type = (string)resultJsonObject.get("result");
        string info = (string)resultJsonObject.get("data");
        // Type "0" with data "true" quits and with "false" stays in the game; type "1" quits
        // directly.
        if ("0" == type)
        {
            if (info.Equals("true"))
            {
                eixt();
            }
            else if (info.Equals("false"))
            {

            }
        }
        else if ("1" == type)
        {
            eixt();
        }
    }
    void eixt()
    {
        // One channel ID, compared against the activity's getChannelId result, exits through the
        // activity's specialExit method instead of Application.Quit.
        Debug.LogError("渠道号：" + JhSDKUtils.getChannelId());
        //特殊渠道退出游戏方式
        if (JhSDKUtils.getChannelId() == "8DD43FECE77A64DE")
        {
            JhSDKUtils.specialExit();
        }
        else
        {
            Application.Quit();
        }
    }
    //支付结果回调
    public void PayResult(string result)
    {
        Debug.LogError("------------PayResult=" + result);
        SFJSONObject resultJsonObject = new SFJSONObject(result);
        string type = (string)resultJsonObject.get("result");
        // No game state changes here: the outcome is only logged, and unlisted values are ignored.
        if ("0" == type)
        {
            Debug.LogError("支付成功");
        }
        else if ("1" == type)
        {
            Debug.LogError("支付失败");

        }
        else if ("2" == type)
        {
            Debug.LogError("取消支付");
        }
    }
    public static String ToUrlEncode(String strCode)
    {
        StringBuilder sb = new StringBuilder();
        byte[] byStr = System.Text.Encoding.UTF8.GetBytes(strCode); //默认是System.Text.Encoding.Default.GetBytes(str)    
        System.Text.RegularExpressions.Regex regKey = new System.Text.RegularExpressions.Regex("^[A-Za-z0-9]+$");
        // Percent-encodes every UTF-8 byte that is not an ASCII letter or digit, with lowercase
        // hex. Example: "a b" gives "a%20b", and "é" (bytes C3 A9) gives "%c3%a9".
        for (int i = 0; i < byStr.Length; i++)
        {
            // Bytes of 128 and above map to non-ASCII characters, so the regex never matches them
            // and they are always escaped.
            string strBy = Convert.ToChar(byStr[i]).ToString();
            if (regKey.IsMatch(strBy))
            {
                //是字母或者数字则不进行转换            
                sb.Append(strBy);
            }
            else
            {
                sb.Append("%" + Convert.ToString(byStr[i], 16));
            }
        }
        return (sb.ToString());
    }
}
