/*
 * Sends signed form POST requests and hands the parsed JSON reply to whoever subscribed to
 * resultHandler. Call post(), which sets isResult and starts the posthandler coroutine on
 * AppGlobal.UM. posthandler adds signId and reqId, hashes the unescaped form body plus
 * AppGlobal.TokenKey, and attaches that hash as sign unless USER_ID is "0". After the reply, a
 * state of "-1" loads the "loading" scene and cancels the callback, and a reply without state gets
 * "0". chengJiuJh entries trigger a tip, the hint sound and a dialog before the handler runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.SceneManagement;

public class HtppUtil
{
    public delegate void ResultEvent(WWW www, JsonData jd);

    /// <summary>
    /// Raised once per reply, and only while isResult is still true; jd is null when the body could
    /// not be parsed.
    /// </summary>
    public event ResultEvent resultHandler;

    /// <summary>
    /// Instance state shared by every request sent through this object: post sets it to true, and a
    /// state "-1" reply clears it.
    /// </summary>
    private bool isResult = false;

    /// <summary>
    /// Returns lowercase hex with each byte padded to two digits, so 0x0a becomes "0a". The 16 MD5
    /// bytes always give 32 characters, which means the final PadLeft never adds anything.
    /// </summary>
    public static string md5(string s)
    {
        System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] data = System.Text.Encoding.UTF8.GetBytes(s);
        data = md5.ComputeHash(data);
        md5.Clear();
        string d = string.Empty;
        for (int i = 0; i < data.Length; i++)
        {
            d += System.Convert.ToString(data[i], 16).PadLeft(2, '0');
        }
        return d.PadLeft(32, '0');
    }

    IEnumerator posthandler(WWWForm wf, string url)
    {

        Dictionary<string, string> head = new Dictionary<string, string>();
        head.Add("Content-Type", "application/x-www-form-urlencoded");
        head.Add("Cookie", AppGlobal.COOKIE);
        // The counter makes signId differ between requests made within the same second.
        AppGlobal.key++;
        string strkey = System.DateTime.Now.ToString("yy-mm-dd-hh-mm-ss") + AppGlobal.key;
        wf.AddField("signId", strkey);
        wf.AddField("reqId", AppGlobal.USER_ID);
        // The hash covers the form body after signId and reqId are added but before sign itself,
        // so sign has to be appended after hashing.
        string str = System.Text.Encoding.UTF8.GetString(wf.data);
        str = WWW.UnEscapeURL(str);
        string m5 = md5(str + AppGlobal.TokenKey);


        if (AppGlobal.USER_ID != "0")
        {
            wf.AddField("sign", m5);
        }

        WWW www = new WWW(url, wf.data, head);

        yield return www;

        Debug.Log(www.url + ": " + www.text);
        // getJson returns null on a parse failure; the conversion to IDictionary then yields null,
        // and the state handling below is skipped.
        JsonData jd = JHJsonUtils.getJson(www.text);
        IDictionary tdictionary = jd;

        if (www.error == null && tdictionary != null)
        {
            if (tdictionary.Contains("state"))
            {
                if (jd["state"].ToString() == "-1")
                {
                    AppGlobal.ErrorInfo = "登录超时|账号在其他地方登录";
                    SceneManager.LoadScene("loading");
                    // Clearing the flag stops resultHandler and the achievement UI from running
                    // for this reply.
                    isResult = false;
                }
            }
            else
            {
                // Filling in "0" lets handlers read state on every successfully parsed object
                // reply.
                tdictionary.Add("state", "0");
            }
        }

        if (resultHandler != null && isResult)
        {
            // optionJson tolerates a null jd, so an unparsed reply still reaches the handler
            // without throwing here.
            JsonData cjJh = JHJsonUtils.optionJson(jd, "chengJiuJh");
            if (cjJh != null && cjJh.Count > 0)
            {//完成成就
                AppGlobal.UM.ShowTipsHas(AppGlobal.UM.newChengJiuImg.transform, new Vector3(50.4f, 4.5f, 0f), new Vector3(0.9f, 0.9f, 1.0f));
                AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_Hint, false);
                AppGlobal.UM.chengJiuDg.addChengJiuDg(cjJh);
            }
            resultHandler(www, jd);
            
        }
    }

    public void post(string url, WWWForm wf)
    {
        isResult = true;
        // The coroutine runs on AppGlobal.UM, so it stops if that object is destroyed or
        // deactivated before the reply arrives.
        AppGlobal.UM.StartCoroutine(posthandler(wf, url));
    }
}
