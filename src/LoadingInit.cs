/*
 * Shows any stored error and then clears it, initializes the SDK, and fetches the server list
 * followed by the notices from the main server. Both results are handed to LoginInit's static
 * fields and the main scene is loaded only when both succeed; a failure leaves the scene showing
 * an error message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using LitJson;
using UnityEngine.SceneManagement;

/// <summary>
/// loading场景的脚本：显示报错信息，初始化SDK，从主服务器取服务器列表和公告，然后进入main场景
/// </summary>
public class LoadingInit : MonoBehaviour
{
    public Text errorTxt;
    public Text stateTxt;

    void Start()
    {
        if (!string.IsNullOrEmpty(AppGlobal.ErrorInfo))
        {
            //格式: 标题|内容
            errorTxt.text = AppGlobal.ErrorInfo.Replace("|", ": ");
            Debug.Log(errorTxt.text);
            // Clearing the error stops it from appearing again on the next load.
            AppGlobal.ErrorInfo = null;
        }
        JhSDKUtils.init();
        StartCoroutine(loadServers());
    }

    IEnumerator loadServers()
    {
        stateTxt.text = "正在获取服务器列表...";
        WWW www = new WWW(AppGlobal.MAIN_SERVER_IP + "jhd/index.php/Main/getServerList");
        yield return www;
        JsonData servers = readData(www);
        if (servers == null)
        {
            yield break;
        }
        www = new WWW(AppGlobal.MAIN_SERVER_IP + "jhd/index.php/Main/getGongGao");
        yield return www;
        JsonData notices = readData(www);
        if (notices == null)
        {
            yield break;
        }
        LoginInit.serversJd = servers;
        LoginInit.notices = notices;
        SceneManager.LoadScene("main");
    }

    //取返回的data,失败时显示原因
    JsonData readData(WWW www)
    {
        JsonData jd = www.error == null ? JHJsonUtils.getJson(www.text) : null;
        // A request error, a null parse result or any state other than "1" counts as failure; on
        // success only the data field is returned.
        if (jd == null || jd["state"].ToString() != "1")
        {
            stateTxt.text = "服务器连接失败,请检查网络";
            Debug.Log(stateTxt.text);
            return null;
        }
        return jd["data"];
    }
}
