/*
 * Runs a capture screen for one monster. init fills the model image and its shadow from the given
 * JSON. buzhuo then asks whether to spend the held item with wpId 2000, if there is one, posts the
 * capture request and starts the chain animation straight away. The server reply sets
 * resultMessage and isGetMonster and updates the user's items and monsters. Meanwhile DouDong
 * shakes the model three times and then reads isGetMonster to pick either the success dialog or
 * the GetAwake sequence. Both paths end in a dialog whose buttons call close, which destroys the
 * screen.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BuZhuo : MonoBehaviour
{

    public Image moModel;
    public Image moModelShadow;
    public Image chained;
    /// <summary>
    /// init finds these by child name and BeginAnimation hides them, so init must run before
    /// buzhuo.
    /// </summary>
    GameObject okBtGo, closeBtGo;
    public GameObject effect;
    /// <summary>
    /// Only maichu_resultHandler sets this, to true on state 2 and false on any other JSON reply.
    /// DouDong reads it after its shakes to choose the outcome.
    /// </summary>
    bool isGetMonster;
    public AudioClip audioSusseed, audioFail;
    /// <summary>
    /// Any JSON reply replaces this with the server's msg, so the default stays only after a
    /// network error or an empty reply.
    /// </summary>
    string resultMessage = "捕抓失败";


    public void init(JsonData moInfo)
    {
        // Null or empty info destroys the screen instead of showing it.
        if (moInfo != null && moInfo.Count > 0)
        {
            okBtGo = transform.FindChild("ok").gameObject;
            closeBtGo = transform.FindChild("close").gameObject;
            moModel.color = new Color(1, 1, 1, 1);
            // The shadow gets alpha 80/255, about 0.31, while the model is fully opaque.
            moModelShadow.color = new Color(1, 1, 1, 80 / 255f);
            okBtGo.SetActive(true);
            closeBtGo.SetActive(true);
            moModel.overrideSprite = JhUtils.getMonseterModel(moInfo["id"].ToString());
            moModel.SetNativeSize();
            RectTransform moModelShadowRect = moModelShadow.GetComponent<RectTransform>();
            // Puts the shadow at the model's bottom edge: y minus half the native height. For
            // example, a model at y 0 with height 200 puts the shadow at -100, and its x is reset
            // to 0.
            moModelShadow.transform.localPosition = new Vector3(0, moModel.transform.localPosition.y - moModel.rectTransform.sizeDelta.y / 2, 0);
            // The shadow takes the model's width and a fixed height of 30.
            moModelShadowRect.sizeDelta = new Vector2(moModel.rectTransform.sizeDelta.x, 30);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    public void buzhuo()
    {
        // Only the first matching entry matters: the dialog opens and the method returns, so the
        // fallback below runs just when no such item is held.
        foreach (WupinData wd in UserInfoJH.userWupinList.Values)
        {
            if (wd.wpId == "2000")
            {
                AppGlobal.UM.dialogisOK.openDialog("是否使用一个灵魂锁链(提升捕捉成功率)", "使用", "不使用", new DialogisOK.DialogDelegate(delegate ()
                {
                    // "1" asks the server to use the item. Both answers start the same animation,
                    // whether or not the reply has come back yet.
                    buzhua("1");
                    BeginAnimation();
                }), new DialogisOK.DialogDelegate(delegate ()
                {
                    buzhua("0");
                    BeginAnimation();

                }));
                return;
            }
        }
        buzhua("0");
        BeginAnimation();

    }
    void buzhua(string isdj)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        // The flag is encrypted with AppGlobal.MMKey before it is sent.
        form.AddField("isdj", JHCodeUtil.Encrypt(isdj, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(maichu_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.buZhuaMons, form);
    }
    /// <summary>
    /// A state above 0 consumes one of the item named in rmusWpId. State 2 also adds the new
    /// monster to userMonsters, keyed by its userMoId. A network error or empty reply leaves
    /// isGetMonster unchanged.
    /// </summary>
    void maichu_resultHandler(WWW www, JsonData jd)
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
                int state = JHJsonUtils.optionInt(jd, "state");
                resultMessage = jd["msg"].ToString();
                if (state > 0)
                {
                    JHDataTools.removeUserWuPin(jd["rmusWpId"].ToString(), 1);
                }
                if (state == 2)
                {
                    Monsters mo = JHDataTools.getMonster(jd["newMos"]);
                    UserInfoJH.userMonsters.Add(mo.userMoId, mo);
                    isGetMonster = true;
                }
                else
                {
                    isGetMonster = false;
                }
            }
        }
    }

    void BeginAnimation()
    {
        okBtGo.SetActive(false);
        closeBtGo.SetActive(false);
        // Over one second the chain fades in, halves its scale and drops to y -28.
        chained.DOColor(new Color(1, 1, 1, 1), 1);
        chained.transform.DOScale(0.5f, 1);
        chained.transform.DOLocalMoveY(-28, 1);
        StartCoroutine(DouDong());
    }

    /// <summary>
    /// Each of the three rounds waits 1.2 s, then jerks both images to x 8, -8, 8 and back to 0.
    /// The waits total about 1.37 s per round, so the result is read after about 4.1 s.
    /// </summary>
    IEnumerator DouDong()
    {
        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForSeconds(1.2f);
            moModel.transform.DOLocalMoveX(8, 0.03f);
            moModelShadow.transform.DOLocalMoveX(8, 0.03f);
            yield return new WaitForSeconds(0.03f);
            moModel.transform.DOLocalMoveX(-8, 0.07f);
            moModelShadow.transform.DOLocalMoveX(-8, 0.07f);
            yield return new WaitForSeconds(0.07f);
            moModel.transform.DOLocalMoveX(8, 0.07f);
            moModelShadow.transform.DOLocalMoveX(8, 0.07f);
            yield return new WaitForSeconds(0.07f);
            moModel.transform.DOLocalMoveX(0, 0.07f);
            moModelShadow.transform.DOLocalMoveX(0, 0.07f);
        }
        if (!isGetMonster)
        {
            StartCoroutine(GetAwake());
        }
        else
        {
            // On success there is a further 1.5 s pause before the message, the dialog and the
            // sound.
            yield return new WaitForSeconds(1.5f);

            AppGlobal.UM.messageRect.showMessage(resultMessage);
            // Both buttons call close, so either choice destroys the screen.
            AppGlobal.UM.dialogisOK.openDialog("恭喜你捕抓成功", "确定", "取消", new DialogisOK.DialogDelegate(close), new DialogisOK.DialogDelegate(close));
            AppGlobal.UM.playAudio(audioSusseed);
        }
    }

    /// <summary>
    /// The model jumps to x 90 and y 110, drops to y 13 half a second later, then slides to x 350
    /// while both images fade to alpha 0. The effect is shown for those two seconds, and then the
    /// dialog with resultMessage and the failure sound follow.
    /// </summary>
    IEnumerator GetAwake()
    {
        yield return new WaitForSeconds(0.3f);
        moModel.transform.DOLocalMoveX(90, 1);
        moModel.transform.DOLocalMoveY(110, 0.5f);
        moModelShadow.transform.DOLocalMoveX(90, 1);
        chained.transform.DOLocalMoveX(-110, 1);
        effect.SetActive(true);
        yield return new WaitForSeconds(0.5f);
        moModel.transform.DOLocalMoveY(13, 0.5f);
        yield return new WaitForSeconds(0.5f);
        moModel.transform.DOLocalMoveX(350, 1);
        moModelShadow.transform.DOLocalMoveX(350, 1);
        moModel.DOColor(new Color(1, 1, 1, 0), 1);
        moModelShadow.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 1);
        yield return new WaitForSeconds(1);
        effect.SetActive(false);
        AppGlobal.UM.dialogisOK.openDialog(resultMessage, "确定", "取消", new DialogisOK.DialogDelegate(close), new DialogisOK.DialogDelegate(close));
        AppGlobal.UM.playAudio(audioFail);
    }

    public void close()
    {
        Destroy(gameObject);
    }
}
