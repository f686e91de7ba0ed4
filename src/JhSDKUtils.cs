/*
 * Static bridge from the game to the Android channel SDK, working through native plugin functions
 * and calls on the current Unity activity. init must run first on Android: it stores the activity
 * in mJo, calls initSdk on it, and registers LoginResult on "AndroidCallBack" as the login
 * listener. The other members pass mJo's raw object as context. Reporting, login display, exit and
 * channel-ID lookup return early off Android, while payOrder, specialExit and loginOut use mJo
 * unconditionally. Role data is reported either as fixed fields or as a JSON object keyed by event
 * type.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;
using UnityEngine.SceneManagement;
/// <summary>
/// 调取接口工具类
/// </summary>
public class JhSDKUtils{

    /// <summary>
    /// 登录url
    /// </summary>
    public static readonly string loginUrl = "jhd/index.php/sdk/yijie/YiJie/login";
    /// <summary>
    ///验证 解析 充值结果 URl
    /// </summary>
    public static readonly string payResultUrl = "jhd/index.php/sdk/yijie/YiJie/notifyYiJi";
    /// <summary>
    /// 渠道名称
    /// </summary>
    public static string channel = "易接";
    /// <summary>
    /// 应用程序包
    /// </summary>
    public static readonly string pakage = "com.peltenix.jh.yijie";

    /// <summary>
    /// Holds "-1" until JHAndroidCallBack records a channel user ID, and is compared on each login
    /// to detect an account switch.
    /// </summary>
    public static string currentQDSid = "-1";//当前账号的渠道Uid---用于判断和跳转登录界面  2017.12.02
    /// <summary>
    /// mJo is the current activity set by init, and it stays null until init runs on Android.
    /// </summary>
    private static AndroidJavaClass mJc;
	private static AndroidJavaObject mJo;
    public static bool openAppPay;
    /// <summary>
    /// Its login_resultHandler receives the game-server reply to JHAndroidCallBack's encrypted
    /// login post.
    /// </summary>
    public static Login lg;
    public static void budan()
    {
    }
    /// <summary>
    /// Entry points of the native helper library. context is the activity's raw JNI object, and
    /// exit and pay are passed "AndroidCallBack" plus a JHAndroidCallBack method name.
    /// </summary>
    [DllImport("gangaOnlineUnityHelper", EntryPoint = "setRoleData")]
    private static extern void setRoleData(System.IntPtr context, string roleId, string roleName, string roleLevel, string zoneId, string zoneName);
    [DllImport("gangaOnlineUnityHelper", EntryPoint = "login")]
    private static extern void login(System.IntPtr context, string customParams);

    [DllImport("gangaOnlineUnityHelper", EntryPoint = "logout")]
    private static extern void logout(System.IntPtr context, string customParams);
    [DllImport("gangaOnlineUnityHelper", EntryPoint = "exit")]
    private static extern void exit(System.IntPtr context, string gameObject, string listener);
    [DllImport("gangaOnlineUnityHelper", EntryPoint = "pay")]
    private static extern void pay(System.IntPtr context, string gameObject, int unitPrice, string unitName, int count, string callBackInfo, string callBackUrl, string payResultListener);
    [DllImport("gangaOnlineUnityHelper", EntryPoint = "setData")]
    private static extern void setData(System.IntPtr context, string key, string value);
    /// <summary>
    /// 设置登录监听
    /// </summary>
    /// <param name="gameObject">类名</param>
    [DllImport("gangaOnlineUnityHelper", EntryPoint = "setLoginListener")]
    private static extern void setLoginListener(System.IntPtr context, string gameObject, string listener);
    
    /// <summary>
    /// 初始化SDK
    /// </summary>
    public static void init()
    {
       
        if (Application.platform == RuntimePlatform.Android)
        {
            mJc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            mJo = mJc.GetStatic<AndroidJavaObject>("currentActivity");
            doSDKInit();
            setLoginListener(mJo.GetRawObject(), "AndroidCallBack", "LoginResult");
        }
    }
    /// <summary>
    /// 初始化ur
    /// </summary>
	private static void doSDKInit() {
		mJo.Call("initSdk");
	}
    /// <summary>
    /// 支付方法
    /// </summary>
    public static void payOrder(string orderId, string price, string goodsName, string goodsDesc)
    {
        // Example: price "6" becomes 600 as the amount, "6元礼包" as the item name and count 1, with
        // orderId as the callback info and the notify URL on AppGlobal.SERVER_IP. A non-integer
        // price makes int.Parse throw.
        int p = int.Parse(price);//易接支付方法需要的价格为分  游戏中币种收入为元
        Debug.Log("orderId:"+orderId+"price:"+price+ "goodsName:"+goodsName +"goodsDes:"+ goodsDesc);
        pay(mJo.GetRawObject(), "AndroidCallBack",p*100, price+"元礼包", 1, orderId, AppGlobal.SERVER_IP+ payResultUrl, "PayResult");
    }

    /// <summary>
    /// 玩家数据上报---原接口 不带vip
    /// </summary>
    public static void doSetRoleData()
    {
       
        Debug.Log("doSetRoleData:uid:" + AppGlobal.USER_ID + "nickName:" + AppGlobal.UM.nickName.text + "lv:" + AppGlobal.UM.level.text + "serName:" + AppGlobal.serverName);
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        // The zone ID is always "1", and level and nickname come from the UI text fields.
        setRoleData(mJo.GetRawObject(), AppGlobal.USER_ID, AppGlobal.UM.nickName.text, AppGlobal.UM.level.text, "1", AppGlobal.serverName);
    }
    /// <summary>
    /// 玩家数据上报 参数key（e_EnterGame 玩家选区、e_CreateRole 创建角色、e_LevelUp 角色升级、e_LoginOff 角色退出登录）
    /// </summary>
    /// <param name="type"></param>
    public static void doSetData(string type)
    {
        SFJSONObject mSFJson = new SFJSONObject();
        mSFJson.put("roleId", AppGlobal.USER_ID);
        mSFJson.put("roleName",AppGlobal.UM.nickName.text);
        mSFJson.put("roleLevel", AppGlobal.UM.level.text);
        mSFJson.put("zoneId", "1");
        mSFJson.put("zoneName", AppGlobal.serverName);
        mSFJson.put("balance", "0");
        mSFJson.put("vip", AppGlobal.UM.vipLevel.ToString());
        mSFJson.put("partyName", AppGlobal.UM.blId);
        // AppGlobal.usCtime is parsed with the current culture's date rules, and both timestamps
        // go through GetCreatetime.
        DateTime c = DateTime.Parse(AppGlobal.usCtime);
        mSFJson.put("roleCTime", GetCreatetime(c).ToString());
        mSFJson.put("roleLevelMTime", GetCreatetime(DateTime.Now).ToString());
        Debug.Log("doSetDataJHD:uid:" + AppGlobal.USER_ID + "nickName:" + AppGlobal.UM.nickName.text + "roleLevel:" + AppGlobal.UM.level.text +"zoneId:1zoneName:"+AppGlobal.serverName+"vip"+ AppGlobal.UM.vipLevel.ToString()+"partyName:"+ GetCreatetime(c).ToString()+"lvTime:"+ GetCreatetime(DateTime.Now).ToString());
        // Off Android the JSON is built and logged but not sent.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        setData(mJo.GetRawObject(), type, mSFJson.toString());
    }
    /// <summary>
    /// 格式换时间
    /// </summary>
    static long GetCreatetime(DateTime d)
    {
        // Counts whole seconds from 1970-01-01 08:00, with no time-zone conversion of d. Example:
        // 1970-01-01 08:01:30 gives 90.
        DateTime t1 = new DateTime(1970, 1, 1, 8, 0, 0);
       return  Convert.ToInt64((d - t1).TotalSeconds);
    }

    /// <summary>
    /// 显示登录界面
    /// </summary>
    public static void showlogin()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        // The login result arrives through the listener registered in init, not here.
        login(mJo.GetRawObject(), "Login");
    }
    /// <summary>
    /// 显示退出界面
    /// </summary>
    public static void exit()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            Debug.Log("非安卓");
            return;
        }
        // The outcome is reported to ExitResult, which decides whether to quit.
        exit(mJo.GetRawObject(), "AndroidCallBack", "ExitResult");
    }

    /// <summary>
    /// 特殊退出sdk方法调用
    /// </summary>
    public static void specialExit()
    {
        mJo.Call("specialExit");
    }

    /// <summary>
    /// 获取渠道编号ID
    /// </summary>
    public static string getChannelId()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return string.Empty;
        }
        // Reads the channel ID from the activity. Off Android an empty string is returned, which
        // never matches the special-exit ID in JHAndroidCallBack.
        return mJo.Call<string>("getChannelId");
    }
	/// <summary>
	/// 退出登录
	/// </summary>
	public static void loginOut()
    {
        // Unlike most of the other wrappers this has no platform check, so it needs init to have
        // run.
        logout(mJo.GetRawObject(),"logout");
    }





}
