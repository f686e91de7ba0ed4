/*
 * Runs a draw screen with two pools, jiYin and zhuangBei, each drawn singly or ten at a time. On
 * enable it fetches free-draw timers and guarantee counters from the server and writes them into
 * the title and count texts. The Open methods store a type string in currentType and post it
 * encrypted. chouQuJiYin_resultHandler branches on that string: single draws run Start1Effect on
 * fixed model objects, and ten draws fill Image10List from imageGroup's children and run
 * Start10Effect, which starts Show10Model for each result. The ok button then resets the screen
 * through Close1 or Close10, and Close10 destroys every spawned object collected in recoveryList.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;
using System.Collections.Generic;

public class Extract : MonoBehaviour
{
    public Image imageJiYin;//基因图
    public Image imageZhuangBei;//装备图
    public GameObject jiYinModel;//基因模型 起跳模型
    public GameObject zhuangBeiModel;//装备模型 起跳模型
    public GameObject effect1;//起跳特效
    public GameObject effect2;//炸开特效
    public GameObject info;//属性信息
    public Button ok;
    public GameObject jiYinGroupEffect;
    public Transform imageGroup;
    public GameObject effect3;
    public GameObject modelJiYinPre;
    public GameObject modelZhuangBeiPre;

    /// <summary>
    /// t holds the most recently created tween. After Start1Effect finishes it is the endlessly
    /// looping bob of the result model, and Close1 kills that tween.
    /// </summary>
    Sequence sq;
    Tweener t;

    /// <summary>
    /// Static, so every Extract instance shares it. The ten-draw branch fills it from imageGroup
    /// before Start10Effect, Show10Model and Close10 read it.
    /// </summary>
    private static Transform[] Image10List = new Transform[10];//10个图
    public GameObject cxtractGm;//抽取物体
    /// <summary>
    /// Objects spawned during a ten draw. Close10 destroys them all and clears the list.
    /// </summary>
    List<GameObject> recoveryList = new List<GameObject>();//特效回收站

    private UnityEngine.UI.Button jiYinBt;
    private UnityEngine.UI.Button zhuangBeiBt;

    public Text zbCt;
    public Text jyCt;

    public Text title1;
    public Text title2;

    void Awake()
    {
        // Both lookups need these child paths to exist under this object; if one is missing,
        // GetComponent runs on null and Awake throws.
        zhuangBeiBt = this.transform.FindChild("firstLayer/zhuangBei/fightBtn").GetComponent<UnityEngine.UI.Button>();
        zhuangBeiBt.onClick.AddListener(() =>
        {
            AppGlobal.UM.DestoryTipsHas(title2.transform);
        });

        jiYinBt = this.transform.FindChild("firstLayer/jiYin/fightBtn").GetComponent<UnityEngine.UI.Button>();
        jiYinBt.onClick.AddListener(() =>
        {
            AppGlobal.UM.DestoryTipsHas(title1.transform);
        });
    }

    /// <summary>
    /// Written only by Open1Extract and Open10Extract, and read by the result handler's switch. The
    /// values are jiYin1, zhuangBei1, jiYin10 and zhuangBei10.
    /// </summary>
    private string currentType = string.Empty;//当前类型 jiyin/zhuangbei
    /// <summary>
    /// Also called directly after a single draw, so the timers and counters refresh without
    /// re-enabling the object.
    /// </summary>
    void OnEnable()
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        httpUtil.resultHandler += getChouQuInfo_resultHandler;
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getChouQuInfo, form);
    }
    private void getChouQuInfo_resultHandler(WWW www, JsonData jd)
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
        // On state "2" it returns without a message and leaves the texts as they were.
        if (jd["state"].ToString() == "2")
        {
            return;
        }
        int jyTime = int.Parse(jd["data"]["jy"].ToString());
        // jy is counted against 24. At 24 or more the free label and a tip marker appear;
        // otherwise the remainder is shown, so jy = 20 gives 4.
        if (jyTime >= 24)
        {
            title1.text = "本次免费";
            AppGlobal.UM.ShowTipsHas(title1.transform, new Vector3(65, -54, 0), Vector3.one);
        }
        else
        {
            title1.text = (24 - jyTime) + "小时后免费";
        }

        int zbTime = int.Parse(jd["data"]["zb"].ToString());
        if (zbTime >= 24)
        {
            title2.text = "本次免费";
            AppGlobal.UM.ShowTipsHas(title2.transform, new Vector3(65, -54, 0), Vector3.one);
        }
        else
        {
            title2.text = (24 - zbTime) + "小时后免费";
        }

        int zbCtInt = int.Parse(jd["data"]["zbCt"].ToString());
        int jyCtInt = int.Parse(jd["data"]["jyCt"].ToString());
        // Both counters count toward 10. zbCt = 7 becomes 3 draws left, while 10 or more gives
        // zero or less and shows the red guaranteed-this-time text.
        zbCtInt = 10 - zbCtInt;
        jyCtInt = 10 - jyCtInt;
        if (zbCtInt <= 0)
            zbCt.text = "<size=30><color=red>本次提取至少S</color></size>";
        else
            zbCt.text = "再提取" + zbCtInt + "次至少S";
        if (jyCtInt <= 0)
            jyCt.text = "<size=30><color=red>本次提取必出稀有</color></size>";
        else
            jyCt.text = "再提取" + jyCtInt + "次必出稀有";
    }

    public void Open1Extract(bool isJiYinExtract)
    {
        if (isJiYinExtract)
            currentType = "jiYin1";
        else
            currentType = "zhuangBei1";

        AppGlobal.UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        httpUtil.resultHandler += chouQuJiYin_resultHandler;
        // The type is encrypted with AppGlobal.MMKey before posting. The server's reply reaches
        // chouQuJiYin_resultHandler, which still reads the plain currentType.
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, form);

        // Added before the response arrives, so ok has Close1 attached even when the draw fails.
        ok.onClick.AddListener(Close1);
        AppGlobal.UM.playAudio(audioXiaJiang, false);

    }

    private void chouQuJiYin_resultHandler(WWW www, JsonData jd)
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
        // State "2" shows the server message and a dialog whose confirm action opens the recharge
        // window.
        if (jd["state"].ToString() == "2")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            AppGlobal.UM.dialogisOK.openDialog("钻石不足，是否前往充值？", "充值", "放弃", () =>
            {
                AppGlobal.UM.setActiveForAnim(GameObject.Find("Window/dialog/chongzhi"), true, 0f, true);
            }, null);

            return;
        }
        // State "0" shows the error message. At maoxianLevel 1 it also hooks the guide onto the
        // screen's close button.
        if (jd["state"].ToString() == "0")
        {
            //页面上提示错误信息
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            if (AppGlobal.UM.maoxianLevel == 1)
            {
                AppGlobal.UM.newPlayerGuide.addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/firstLayer/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.mapClick, 0.13f);
            }
            return;
        }
        // Every state other than "0" and "2" is treated as success from here on.
        cxtractGm.SetActive(true);

        AppGlobal.UM.zuanShi.text = jd["zuanShi"].ToString();
        // The returned items go into the user's data before any effect plays. The single-draw
        // cases read only wps[0].
        JHDataTools.addUserWuPins(jd["wps"]);
        switch (currentType)
        {
            case "jiYin1":
                SetModelSize(jiYinModel, jd["wps"][0]["gwIdJh"].ToString());
                StartCoroutine(Start1Effect(imageJiYin, jiYinModel));
                resultTitleTxt.text = "恭喜你获得了 - <color=#00FF0CFF>" + jd["wps"][0]["name"].ToString() + "</color> 基因";
                resultShuXingTxt.text = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(jd["wps"][0]));
                OnEnable();
                break;
            case "zhuangBei1":
                GetZhuangBei(zhuangBeiModel, jd["wps"][0]["wupinId"].ToString());
                StartCoroutine(Start1Effect(imageZhuangBei, zhuangBeiModel));
                resultTitleTxt.text = "恭喜你获得了<color=red>" + JhDataInfo.getZhuangBeiPinJi(int.Parse(jd["wps"][0]["wpLevel"].ToString())) + "</color>级装备 - <color=#00FF0CFF>" + jd["wps"][0]["name"].ToString() + "</color>";
                resultShuXingTxt.text = JHDataTools.getZhuangBeiShuXing(JHDataTools.getWuPinObj(jd["wps"][0]));
                OnEnable();
                break;
            case "jiYin10":
                cxtractGm.SetActive(true);
                imageGroup.gameObject.SetActive(true);
                // This loop needs imageGroup to have at least 10 children, and Start10Effect later
                // indexes wps 0 to 9.
                for (int i = 0; i < 10; i++)
                {
                    Image10List[i] = imageGroup.GetChild(i);
                    Image10List[i].GetComponent<Image>().overrideSprite = imageJiYin.sprite;
                    GameObject c = Instantiate(jiYinGroupEffect);
                    c.transform.SetParent(Image10List[i], false);

                    recoveryList.Add(c);
                }
                StartCoroutine(Start10Effect(true, jd["wps"]));
                ok.onClick.AddListener(Close10);
                break;
            case "zhuangBei10":
                cxtractGm.SetActive(true);
                imageGroup.gameObject.SetActive(true);
                for (int i = 0; i < 10; i++)
                {
                    Image10List[i] = imageGroup.GetChild(i);
                    Image10List[i].GetComponent<Image>().overrideSprite = imageZhuangBei.sprite;
                    GameObject c = Instantiate(jiYinGroupEffect);
                    c.transform.SetParent(Image10List[i], false);

                    recoveryList.Add(c);
                }
                StartCoroutine(Start10Effect(false, jd["wps"]));
                ok.onClick.AddListener(Close10);
                break;
            default:
                break;
        }
    }
    public void Open10Extract(bool isJiYinExtract)
    {
        if (isJiYinExtract)
            currentType = "jiYin10";
        else
            currentType = "zhuangBei10";

        AppGlobal.UM.loding.showLoding();
        HtppUtil httpUtil = new HtppUtil();
        WWWForm form = new WWWForm();
        httpUtil.resultHandler += chouQuJiYin_resultHandler;
        form.AddField("type", JHCodeUtil.Encrypt(currentType, AppGlobal.MMKey));
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.chouQuJiYin, form);

        ok.onClick.AddListener(Close1);
        AppGlobal.UM.playAudio(audioXiaJiang, false);
    }

    /// <summary>
    /// Timeline: the image moves to y -55 over 3s, then back to 0 over 1s. effect2 starts at 3.7s,
    /// and at 4.8s the image is swapped for the result model and info panel. At 5.4s the model's
    /// first child shows and the bob starts; ok appears at 5.9s.
    /// </summary>
    IEnumerator Start1Effect(Image img, GameObject resultModel)
    {
        img.gameObject.SetActive(true);
        effect1.SetActive(true);
        sq = DOTween.Sequence();
        t = img.rectTransform.DOLocalMoveY(-55, 3).SetEase(Ease.OutSine);
        sq.Append(t);
        t = img.rectTransform.DOLocalMoveY(0, 1).SetEase(Ease.Flash);
        sq.Append(t);
        yield return new WaitForSeconds(3.7f);
        effect2.SetActive(true);
        yield return new WaitForSeconds(1.1f);
        AppGlobal.UM.playAudio(audioBao, false);
        img.gameObject.SetActive(false);
        resultModel.SetActive(true);
        info.SetActive(true);
        yield return new WaitForSeconds(0.6f);
        resultModel.transform.GetChild(0).gameObject.SetActive(true);
        // The loop count of -1 with Yoyo makes the model bob between its position and y -30 until
        // t is killed.
        t = resultModel.transform.DOLocalMoveY(-30, 2).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.5f);
        ok.gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioOk, false);

        // Only at maoxianLevel 1, the new-player guide is attached to the ok button, which is
        // found by its scene path.
        if (AppGlobal.UM.maoxianLevel == 1)
        {
            AppGlobal.UM.newPlayerGuide.addEvent2(GameObject.Find("Window/dialog/jiYinTiQu(Clone)/extract/ok").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.jiyinChouBtOver2, 0.13f);
        }
    }

    /// <summary>
    /// The images appear 0.2s apart, and each drops 500 units over 1.1s. After a further 1s, every
    /// 0.35s an effect3 burst spawns at one image, that image's Show10Model starts and the image is
    /// hidden. ok shows 1.5s after the last one.
    /// </summary>
    IEnumerator Start10Effect(bool isJiYin, LitJson.JsonData wpData)
    {
        yield return new WaitForSeconds(0.1f);
        for (int i = 0; i < 10; i++)
        {
            Image10List[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.2f);
            Image10List[i].DOLocalMoveY(Image10List[i].localPosition.y - 500f, 1.1f).SetEase(Ease.OutSine);
        }
        yield return new WaitForSeconds(1f);
        for (int i = 0; i < 10; i++)
        {
            GameObject effect3Go = Instantiate(effect3);
            effect3Go.transform.SetParent(imageGroup, false);
            // World position is copied after SetParent, so the burst lands on the image whatever
            // the local offsets are.
            effect3Go.transform.position = Image10List[i].position;
            recoveryList.Add(effect3Go);

            yield return new WaitForSeconds(0.35f);

            StartCoroutine(Show10Model(i, isJiYin, wpData[i]));
            Image10List[i].gameObject.SetActive(false);
        }
        yield return new WaitForSeconds(1.5f);
        ok.gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioOk, false);
    }

    /// <summary>
    /// Builds one result model at piceNum's image position. After 0.65s it plays the burst sound
    /// and activates the model; jiYin models first shift by 60 on x and y over 0.05s. It then
    /// starts an endless bob.
    /// </summary>
    IEnumerator Show10Model(int piceNum, bool isJiYIn, LitJson.JsonData wpData)
    {
        GameObject modelGo;
        if (isJiYIn)
        {
            modelGo = Instantiate(modelJiYinPre);
            modelGo.transform.GetComponentInChildren<Text>().text = wpData["name"].ToString();
            SetModelSize(modelGo, wpData["gwIdJh"].ToString());
        }
        else
        {
            modelGo = Instantiate(modelZhuangBeiPre);
            modelGo.transform.GetComponentInChildren<Text>().text = wpData["name"].ToString();
            GetZhuangBei(modelGo, wpData["wupinId"].ToString());
        }

        modelGo.transform.SetParent(imageGroup, false);
        modelGo.transform.position = Image10List[piceNum].position;
        // Registered so Close10 destroys it; nothing else removes these models.
        recoveryList.Add(modelGo);

        yield return new WaitForSeconds(0.65f);

        AppGlobal.UM.playAudio(audioBao, false);
        if (isJiYIn)
        {
            modelGo.transform.DOLocalMoveX(modelGo.transform.localPosition.x + 60f, 0.05f);
            modelGo.transform.DOLocalMoveY(modelGo.transform.localPosition.y + 60f, 0.05f);
        }
        modelGo.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        // The int overload of Random.Range excludes its maximum, so this gives 9 to 19. Each half
        // of the bob therefore lasts 0.9 to 1.9s.
        int randonTime = Random.Range(9, 20);
        modelGo.transform.DOLocalMoveY(modelGo.transform.localPosition.y - 7f, randonTime / 10f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// Puts single-draw objects back at their start positions: images at y 450 and models at y -10.
    /// It also hides the models' first child, so the next Start1Effect starts from the same layout.
    /// </summary>
    public void Close1()
    {
        cxtractGm.SetActive(false);
        info.SetActive(false);
        ok.gameObject.SetActive(false);
        jiYinModel.SetActive(false);
        zhuangBeiModel.SetActive(false);
        t.Kill(false);
        effect1.SetActive(false);
        effect2.SetActive(false);
        imageJiYin.transform.localPosition = new Vector3(6, 450, 0);
        jiYinModel.transform.localPosition = new Vector3(6, -10, 0);
        jiYinModel.transform.GetChild(0).gameObject.SetActive(false);

        imageZhuangBei.transform.localPosition = new Vector3(6, 450, 0);
        zhuangBeiModel.transform.localPosition = new Vector3(6, -10, 0);
        zhuangBeiModel.transform.GetChild(0).gameObject.SetActive(false);
        // Clears every ok listener, so the next Open call starts with only the ones it adds.
        ok.onClick.RemoveAllListeners();
    }
    /// <summary>
    /// Ends a ten draw by destroying everything in recoveryList and clearing ok's listeners.
    /// </summary>
    private void Close10()
    {
        cxtractGm.SetActive(false);
        ok.gameObject.SetActive(false);
        ok.onClick.RemoveAllListeners();
        for (int i = 0; i < recoveryList.Count; i++)
        {
            Destroy(recoveryList[i]);
        }
        recoveryList.Clear();

        for (int i = 0; i < 10; i++)
        {
            // Reverses the 500-unit drop from Start10Effect, so the next ten draw starts from the
            // original heights. This assumes each image's drop tween has finished.
            Image10List[i].DOLocalMoveY(Image10List[i].localPosition.y + 500f, 0.1f);
        }
    }
    /// <summary>
    /// 设置怪物图标大小
    /// </summary>
    /// <param name="model"></param>
    /// <param name="modelNum"></param>
    private void SetModelSize(GameObject model, string modelNum)
    {
        // Uses the monster sprite at its native size reduced to 90%, so a 200x100 sprite ends up
        // 180x90.
        Image im = model.GetComponent<Image>();
        im.overrideSprite = JhUtils.getMonseterModel(modelNum);
        im.SetNativeSize();
        im.rectTransform.sizeDelta = new Vector2(im.rectTransform.sizeDelta.x * 0.9f, im.rectTransform.sizeDelta.y * 0.9f);
    }

    /// <summary>
    /// 设置装备图标
    /// </summary>
    /// <param name="model"></param>
    /// <param name="modelNum"></param>
    private void GetZhuangBei(GameObject model, string modelNum)
    {
        // Only swaps the sprite; unlike SetModelSize, it leaves the Image's size unchanged.
        Image im = model.GetComponent<Image>();
        im.overrideSprite = JhUtils.getWuPiIcon(modelNum, false);
    }
    public void exit()
    {
        // Removes the whole screen through the UI manager rather than just hiding it.
        AppGlobal.UM.destroyGm(this.gameObject);
    }

    public void openZbTuJian()
    {

        // Loads the handbook prefab from Resources each time and parents it under Window/dialog,
        // keeping its local layout.
        GameObject eqGm = Instantiate(Resources.Load<GameObject>("dialog/EquipsHandBook"));

        eqGm.transform.SetParent(GameObject.Find("Window/dialog").transform, false);

    }

    /// <summary>
    /// Filled by the result handler for single draws only; ten draws label each spawned model
    /// instead.
    /// </summary>
    public Text resultTitleTxt;
    public Text resultShuXingTxt;
    #region 音效
    /// <summary>
    /// Played in the order of a draw: audioXiaJiang on open, audioBao at each reveal and audioOk
    /// when ok appears.
    /// </summary>
    public AudioClip audioXiaJiang;
    public AudioClip audioBao;
    public AudioClip audioOk;
    #endregion
}
