/*
 * Race picker opened by Backpacks. Choosing a race posts useWuPin with the stored item and the
 * race number, and the reply goes to Backpacks.hu_resultHandler.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SelectShuLianDu : MonoBehaviour {
    public Backpacks BK;
    public Text titleTxt;
    private string currentUsWpId;
    public UIUtilManager UM;
    public void openSelect(string userWpId, int type = 0) {
        // A type of 0 and any other value differ only in the title text.
        if (type == 0)
        {
            titleTxt.text = "选择你需要增加熟练度的种族";
        }
        else {
            titleTxt.text = "请选择您部落的新的种族"; 
        }
        currentUsWpId = userWpId;
        UM.setActiveForAnim(gameObject, true, 0, true);
    }

    public void click(int zhongzu) {
        UM.loding.showLoding();
        HtppUtil htppUtil = new HtppUtil();
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
        // pm1 is sent as a plain integer, unlike the encrypted uwpId.
        wwwForm.AddField("pm1", zhongzu);
        htppUtil.resultHandler += BK.hu_resultHandler;
        htppUtil.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, wwwForm);
    }

}
