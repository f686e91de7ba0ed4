/*
 * Two entry points feed show: openZbInfo posts the encrypted item id and shows the parsed reply,
 * while openRealZbInfo shows a cached user item at once. show writes icon, name, type and
 * attribute text, adds the linked skill for 盘古石 items, shows the grade only for equipment, and
 * opens the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

/// <summary>
/// 物品说明面板：按物品id（向服务器查询）或按用户物品id（本地物品）显示
/// </summary>
public class ZhuangBeiDes : MonoBehaviour
{
    public Image icon;
    public Text nameTxt;
    public Text typeTxt;
    public Text desTxt;
    public Text gradeTxt;//装备品级

    public void openZbInfo(string wpId)
    {
        AppGlobal.UM.loding.showLoding();
        HtppUtil http = new HtppUtil();
        WWWForm form = new WWWForm();
        form.AddField("wpId", JHCodeUtil.Encrypt(wpId, AppGlobal.MMKey));
        http.resultHandler += new HtppUtil.ResultEvent(zbInfo_resultHandler);
        http.post(AppGlobal.SERVER_IP + ServerAction.getZhuangBeiInfo, form);
    }

    public void openRealZbInfo(string userWpId)
    {
        // An id no longer in the cache shows a message and does not open the panel.
        if (!UserInfoJH.userWupinList.ContainsKey(userWpId))
        {
            AppGlobal.UM.messageRect.showMessage("该物品已不存在");
            return;
        }
        show(UserInfoJH.userWupinList[userWpId]);
    }

    void zbInfo_resultHandler(WWW www, JsonData jd)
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
        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            return;
        }
        show(JHDataTools.getWuPinObj(jd["data"]));
    }

    void show(WupinData wp)
    {
        icon.overrideSprite = JhUtils.getWuPiIcon(wp.iconId, true);
        nameTxt.text = wp.name;
        typeTxt.text = "类型: " + wp.type;
        desTxt.text = wp.description + "\n<color=#0EFF00FF>" + JHDataTools.getZhuangBeiShuXing(wp) + "</color>";
        if (wp.type == "盘古石")
        {
            // The linked skill id is the part after the first |, e.g. 12 for "a|12"; "-1" adds no
            // skill text.
            string skid = wp.skils.Split('|')[1];
            if (skid != "-1")
            {
                desTxt.text += "(" + UserInfoJH.Skills[skid].race + ")\n<color=#A3A3A3FF>" + UserInfoJH.Skills[skid].description + "</color>";
            }
        }
        gradeTxt.text = JhDataInfo.getZhuangBeiPinJi(wp.wpLevel);
        // The grade text is set for every type but shown only for 装备.
        gradeTxt.gameObject.SetActive(wp.type == "装备");
        AppGlobal.UM.setActiveForAnim(gameObject, true, 0, true);
    }
}
