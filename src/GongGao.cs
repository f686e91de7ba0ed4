/*
 * initNotice stores the owning LoginInit, joins every notice into one text with yellow titles,
 * shows the panel and starts the loading audio; closing the panel stops that audio.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 登录界面的公告
/// </summary>
public class GongGao : MonoBehaviour
{
    public Text titleTxt;
    public Text contentTxt;

    private LoginInit loginInit;

    /// <summary>
    /// notices 为公告数组，每条含 title 和 content
    /// </summary>
    public void initNotice(JsonData notices, LoginInit owner)
    {
        loginInit = owner;
        // With no notices the panel stays hidden and the audio is not started.
        if (notices == null || notices.Count == 0)
        {
            return;
        }
        titleTxt.text = notices[0]["title"].ToString();
        string content = string.Empty;
        for (int i = 0; i < notices.Count; i++)
        {
            Debug.Log("公告: " + notices[i]["title"] + "\n" + notices[i]["content"]);
            content += "<color=yellow>" + notices[i]["title"] + "</color>\n" + notices[i]["content"] + "\n";
        }
        contentTxt.text = content;
        gameObject.SetActive(true);
        loginInit.playLodingAudio(true);
    }

    //关闭公告
    void closeGG()
    {
        loginInit.playLodingAudio(false);
        gameObject.SetActive(false);
    }
}
