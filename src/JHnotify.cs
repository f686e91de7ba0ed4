/*
 * Each addMes coroutine waits while another banner is showing, then shows its text for waitTime
 * seconds and hides the banner.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 系统公告跑马灯，多条公告依次显示
/// </summary>
public class JHnotify : MonoBehaviour
{
    public Text msgTxt;

    private bool isShow;

    /// <summary>
    /// 显示 waitTime 秒（由 HttpGetMsg 启动的协程）
    /// </summary>
    public IEnumerator addMes(string msg, string waitTime, string wpInfo)
    {
        while (isShow)
        {
            yield return null;
        }
        isShow = true;
        Debug.Log("系统公告: " + msg);
        msgTxt.text = msg;
        gameObject.SetActive(true);
        // waitTime is text parsed with float.Parse, so "5" shows the banner for five seconds.
        yield return new WaitForSeconds(float.Parse(waitTime));
        gameObject.SetActive(false);
        isShow = false;
    }
}
