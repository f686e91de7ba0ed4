/*
 * Shows another player's profile. showUsInfo opens the panel and posts the encrypted id.
 * canUsInfo_resultHandler fills the labels from usInfo, hides the add-friend button when the
 * nickname is already among the local friends, and shows the first title, if there is one.
 * addFriend passes the shown nickname on to af.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SeeUserInfo : MonoBehaviour
{
    public Text vipTxt;
	public Text jinjichangTxt;
    public Text lvTxt;
    public Text buluoTxt;
    public Text mingWangTxt;
    public Text maoxianTxt;
    public Text tujianTxt;
    public Text nickNameTxt;
    public Text chengJiuTxt;
    public Text chengHaoTxt;
    public Image headImg;
    public AddFriend af;
    public GameObject addFBt;

    /// <summary>
    /// The panel opens before the reply arrives, and every failure path in the handler closes it
    /// again.
    /// </summary>
    public void showUsInfo(string suid)
    {
        gameObject.SetActive(true);
        AppGlobal.UM.loding.showLoding();
        HtppUtil hu = new HtppUtil();
        WWWForm post_fm = new WWWForm();
        post_fm.AddField("suid", JHCodeUtil.Encrypt(suid, AppGlobal.MMKey));
        hu.resultHandler += canUsInfo_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.canUsInfo, post_fm);
    }

    /// <summary>
    /// A network error or an empty reply closes the panel without a message; a refusal shows the
    /// server's msg and then closes it.
    /// </summary>
    private void canUsInfo_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
			gameObject.SetActive(false);

            return;
        }
        if (jd == null)
        {
			gameObject.SetActive(false);

            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {
            JsonData thejd = jd["usInfo"];

            headImg.overrideSprite = JhUtils.getMonseterIcon(thejd["headGid"].ToString());
            vipTxt.text = "VIP "+thejd["vipLevel"];
            lvTxt.text = "食物链:"+thejd["level"];
            // blName is present only when the player has a tribe; zhiweiLv is an index into
            // InBuLuo.zhiweiLevel for the rank label.
            if(thejd["blName"]!=null)
            {
            	buluoTxt.text = "部落:"+thejd["blName"]+"("+InBuLuo.zhiweiLevel[int.Parse(thejd["zhiweiLv"].ToString())]+")";

            }else
            {
            	buluoTxt.text = "部落:暂无";
            }
            chengJiuTxt.text = "成就点:"+thejd["chengJiu"];
            mingWangTxt.text = "名望:"+thejd["mingWang"];
            maoxianTxt.text = "冒险:"+thejd["maoxianlevel"];
            tujianTxt.text = "图鉴数:"+thejd["tjCt"];
            nickNameTxt.text = thejd["nickName"].ToString();
            jinjichangTxt.text ="竞技场:"+ thejd["paiMin"].ToString();

            // Friends are matched by nickname, compared with the text just placed in nickNameTxt.
            bool isFriend = false;
            foreach (FriendInfo f in UserInfoJH.friends.Values)
            {
                if (f.nickName == nickNameTxt.text)
                {
                    isFriend = true;
                    break;
                }
            }
            addFBt.SetActive(!isFriend);

            JsonData chenghao = jd["data"];
            // The title row is hidden first and shown only when data has an entry; only the first
            // entry's name is used.
            chengHaoTxt.transform.parent.gameObject.SetActive(false);
            if (chenghao.Count > 0)
            {
                chengHaoTxt.transform.parent.gameObject.SetActive(true);
                chengHaoTxt.text = JHJsonUtils.optionString(chenghao[0], "name");
            }
        }
        else
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            gameObject.SetActive(false);
        }
    }

    public void addFriend()
    {
        // Activating and then deactivating FC makes Unity run its activation callbacks (Awake the
        // first time, OnEnable each time) before addFriendForNcikName is called.
        af.FC.gameObject.SetActive(true);
        af.FC.gameObject.SetActive(false);
        af.addFriendForNcikName(nickNameTxt.text);
    }
}
