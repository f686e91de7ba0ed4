/*
 * getMonsterInfo opens the detail panel at once under a loading indicator and posts the encrypted
 * id; the handler either hides the panel again on a network error, empty JSON or state other than
 * 1, or fills it from the parsed creature and the returned price.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店中出售生物的详情和价格
/// </summary>
public class ShopMonsterInfo : MonoBehaviour
{
    public GameObject mInfo;//详情面板
    public Image modelImg;
    public Text nameTxt;
    public Text infoTxt;
    public Text currentPriceTxt;//购买时提交的价格
    public Text moInfoZuanshiTxt;//详情中显示的钻石价格

    /// <summary>
    /// mid 为出售生物的 userMid
    /// </summary>
    public void getMonsterInfo(string mid)
    {
        AppGlobal.UM.loding.showLoding();
        // Shown before the reply arrives, which is why each failure branch below hides it.
        AppGlobal.UM.setActiveForAnim(mInfo, true, 0, true);
        HtppUtil hu = new HtppUtil();
        WWWForm fm = new WWWForm();
        fm.AddField("umid", JHCodeUtil.Encrypt(mid, AppGlobal.MMKey));
        hu.resultHandler += new HtppUtil.ResultEvent(getMoInfo_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getSingerMonsterInfo, fm);
    }

    void getMoInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            mInfo.SetActive(false);
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            mInfo.SetActive(false);
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        Monsters mos = JHDataTools.getMonster(jd["mos"]);
        modelImg.overrideSprite = JhUtils.getMonseterModel(mos.mid);
        nameTxt.text = mos.name + "(" + mos.level + ")";
        infoTxt.text = "种族:" + mos.zhongzu + "\n评价:" + JhDataInfo.getPingJia(mos.pingJia);
        //价格有变化时购买会返回新价格
        string price = JHJsonUtils.optionString(jd, "price") ?? "0";
        currentPriceTxt.text = price;
        moInfoZuanshiTxt.text = price;
    }
}
