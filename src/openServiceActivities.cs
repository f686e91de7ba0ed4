/*
 * Lists activities fetched from the server each time the panel is enabled, or destroys the panel
 * instead when the player level is below 3. The first data entry fills the info text. Each later
 * entry becomes a button that either shows its content text or, when its url is not "-1",
 * downloads and shows an image cached by url in a shared dictionary. Two fixed buttons follow: one
 * opens the KaiFuSignSystem dialog and the other calls showFuliPanel. Both clear isLogin and then
 * reach DestoryGm, which opens the SignSystem dialog only while isLogin is still set.
 */
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class openServiceActivities : MonoBehaviour
{
    public Text Info;
    public RawImage InfoImage;
    public Button activitiesBt;
    public Transform btParent;
    /// <summary>
    /// When true, DestoryGm opens the SignSystem dialog before destroying this panel. Both fixed
    /// buttons clear it first.
    /// </summary>
    public bool isLogin;
    private void OnEnable()
    {
        // A level below 3 destroys the panel before any request is made.
        if (int.Parse(AppGlobal.UM.level.text) < 3)
        {
            Destroy(gameObject);
            return;
        }
        // Cleared so earlier text does not show while the request runs.
        Info.text = string.Empty;
        GetActivitiesMessage();
    }
    private void GetActivitiesMessage()
    {
        HtppUtil http = new HtppUtil();
        http.resultHandler += new HtppUtil.ResultEvent(activityMsg_resultHandler);
        WWWForm form = new WWWForm();
        AppGlobal.UM.loding.showLoding();
        http.post(AppGlobal.SERVER_IP + ServerAction.getKaiFuAllInfo, form);
    }
    void activityMsg_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                if (jd["state"].ToString() == "1")
                {
                    JsonData data = jd["data"];
                    // data[0] only supplies the default content, and buttons start at index 1. So
                    // n entries give n-1 activity buttons plus the two fixed ones.
                    string content = JHJsonUtils.optionString(data[0], "content");
                    Info.text = content;
                    for (int i = 1, j = data.Count; i < j; i++)
                    {
                        JsonData temp = data[i];
                        string title = JHJsonUtils.optionString(temp, "title");
                        string conetn = JHJsonUtils.optionString(temp, "content");
                        string url = JHJsonUtils.optionString(temp, "url");
                        Button tempBt = Instantiate(activitiesBt);
                        tempBt.transform.SetParent(btParent, false);
                        tempBt.transform.GetChild(0).GetComponent<Text>().text = title;
                        // "-1" marks a text-only entry. url and conetn are declared inside the
                        // loop, so each listener captures its own entry's values.
                        if (url != "-1")
                        {
                            tempBt.onClick.AddListener(delegate
                            {
                                Info.transform.parent.gameObject.SetActive(false);
                                // Switches from the text view to the image view before loading
                                // starts.
                                InfoImage.transform.parent.gameObject.SetActive(true);
                                InfoImage.material.mainTexture = null;
                                StartCoroutine(loadImage(url));
                            });

                        }
                        else
                        {
                            tempBt.onClick.AddListener(delegate
                            {
                                InfoImage.transform.parent.gameObject.SetActive(false);
                                Info.transform.parent.gameObject.SetActive(true);
                                Info.text = conetn; 
                            });
                        }
                    }
                    Button Libao = Instantiate(activitiesBt);
                    Libao.transform.SetParent(btParent, false);
                    Libao.transform.GetChild(0).GetComponent<Text>().text = "开服礼包";
                    Libao.onClick.AddListener(delegate
                    {
                        isLogin = false;
                        OpenLiBao();
                    });
                    Button Huodong = Instantiate(activitiesBt);
                    Huodong.transform.SetParent(btParent, false);
                    Huodong.transform.GetChild(0).GetComponent<Text>().text = "福利活动";
                    Huodong.onClick.AddListener(delegate
                    {
                        isLogin = false;
                        // Calls showFuliPanel(0) on the fuLi object found by scene path, then
                        // closes this panel.
                        GameObject.Find("Window/ScenceWinowMain/fuLi").GetComponent<ShowFuli>().showFuliPanel(0);
                        DestoryGm();
                    });
                }
            }
        }

    }
    IEnumerator loadImage(string url)
    {
        // A cached texture is shown at once. Otherwise the download is awaited, and only a
        // successful download is cached and shown.
        if (AppGlobal.UM.openActivitiesImageDic.ContainsKey(url))
        {
            InfoImage.texture = AppGlobal.UM.openActivitiesImageDic[url];
        }
        else
        {
            WWW myWWW = new WWW(url);
            yield return myWWW;
            if (myWWW.error == null)
            {
                AppGlobal.UM.openActivitiesImageDic.Add(url, myWWW.texture);
                InfoImage.texture = myWWW.texture;
            }
            else
            {
                // On failure the text view returns empty, and the method exits before resizing.
                AppGlobal.UM.messageRect.showMessage("图片下载失败！");
                InfoImage.transform.parent.gameObject.SetActive(false);
                Info.transform.parent.gameObject.SetActive(true);
                Info.text = string.Empty;
                yield break;
            }
        }
        InfoImage.SetNativeSize();
        // The width is fixed at 760 and the height keeps the native aspect ratio: a 400x300 image
        // becomes 760x570.
        InfoImage.rectTransform.sizeDelta = new Vector2(760, 760 * (InfoImage.rectTransform.sizeDelta.y / InfoImage.rectTransform.sizeDelta.x));
    }
    public void DestoryGm()
    {
        // isLogin is read here, so callers must set it before calling.
        if (isLogin)
        {
            SignSystem tempSignCom = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
            tempSignCom.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            tempSignCom.openSign(true);
        }
        AppGlobal.UM.destroyGm(gameObject);
    }
    private void OpenLiBao()
    {
        KaiFuSignSys tempSignCom = Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
        tempSignCom.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
        // Opens KaiFuSignSys with false, then closes this panel. isLogin was already cleared by
        // the button handler, so no SignSystem dialog follows.
        tempSignCom.openSign(false);
        DestoryGm();
    }
}
