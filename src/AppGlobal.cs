using UnityEngine;

/// <summary>
/// 全局静态类
/// 可以配置更多静态参数
/// </summary>
public class AppGlobal
{
    /// <summary>
    /// 标识
    /// </summary>
    public static string Single;
    /// <summary>
    /// session的cookie
    /// </summary>
    public static string COOKIE = string.Empty;
    /// <summary>
    /// 加密解密key
    /// </summary>
    public static string MMKey = string.Empty;
    /// <summary>
    /// 请求的秘钥Key
    /// </summary>
    public static string TokenKey = string.Empty;
    /// <summary>
    /// 玩家的ID
    /// </summary>
    public static string USER_ID = "0";
    /// <summary>
    /// 登录相关的key
    /// </summary>
    public static string RegAndLoginKey = System.Environment.GetEnvironmentVariable("JH_REG_LOGIN_KEY") ?? "REG_LOGIN_KEY_PLACEHOLDER";
    /// <summary>
    /// 请求服务器的IP地址
    /// </summary>
    public static string SERVER_IP;
    /// <summary>
    /// 请求主服务器的IP地址
    /// </summary>
    public static readonly string MAIN_SERVER_IP = System.Environment.GetEnvironmentVariable("JH_MAIN_SERVER_IP") ?? "http://mainjh.peltenix.example/mainjh/";
    /// <summary>
    /// 程序的包名
    /// </summary>
    public static readonly string pakage = "com.peltenix.jh";
    /// <summary>
    /// 默认数字加密的key
    /// </summary>
    public static int key = 1;
    /// <summary>
    /// 报错的信息
    /// </summary>
    public static string ErrorInfo;

    /// <summary>
    /// Shared UI manager. OldLegion uses it for loading, messages, dialogs and the player's
    /// nickname.
    /// </summary>
    public static UIUtilManager UM;

    //服务器
    public static string serverId = "-1";
    /// <summary>
    /// Display name used until a server is chosen; serverId is "-1" in that state.
    /// </summary>
    public static string serverName = "未选择";
    
    //离线时间
    public static string usCtime;
    //登录时间
    public static string loginTime;

    //组队类型
    public static string duiWuType = string.Empty;
}
