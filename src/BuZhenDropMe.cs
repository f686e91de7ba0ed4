/*
 * Drop target for one formation position. The dragged object's name is read as a slot index on the
 * current page and this object's name as the position number. The matching monster id from
 * buZhenSelectMonster is posted with that position. The response's mos array then replaces
 * UserInfoJH.userMonsters and the selection grid and pkPostion are rebuilt. On success, guide
 * steps run when maoxianLevel is 3 or 10 and enough monsters hold a position.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using LitJson;

public class BuZhenDropMe : MonoBehaviour, IDropHandler, IPointerEnterHandler
    , IPointerExitHandler
{

    // The object that we're pulling values from.
    public Image containerImage;

    // The thumbnail image that will follow the cursor
    public Image receivingImage;

    private Color normalColor;

    public UIUtilManager UM;

    public BuZhenSelectMonster buZhenSelectMonster;
    public PkPostion pkPostion;

    public void OnEnable()
    {
    }

    public void OnDrop(PointerEventData data)
    {
        if (receivingImage == null)
            return;

        // Both names must be integer text, or int.Parse throws. For example, dragging slot "2" on
        // page 2 onto "5" maps to list index (2-1)*8+2 = 10 and position 5.
        int userMoidIndex = int.Parse(data.pointerDrag.name);
        int num = int.Parse(gameObject.name);
        string userMoid = buZhenSelectMonster.indexToUserMoId(userMoidIndex);
        // Null means the index is past the end of the list, so nothing is posted.
        if (userMoid == null)
        {
            return;
        }

        UM.loding.showLoding();
        HtppUtil http_2 = new HtppUtil();
        WWWForm form_2 = new WWWForm();
        form_2.AddField("usGuaiWuId", JHCodeUtil.Encrypt(userMoid, AppGlobal.MMKey));
        form_2.AddField("postion", JHCodeUtil.Encrypt( num+"",AppGlobal.MMKey));

        http_2.resultHandler += new HtppUtil.ResultEvent(pkDwon_resultHandler);
        http_2.post(AppGlobal.SERVER_IP + ServerAction.addPkPostion, form_2);
    }

    private void pkDwon_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Runs before the state check, so the local monster data is rebuilt from mos whenever JSON
        // arrives. Add throws if two entries share a userMoId.
        UserInfoJH.userMonsters.Clear();
        for (int i = 0; i < jd["mos"].Count; i++)
        {
            Monsters monster = JHDataTools.getMonster(jd["mos"][i]);
            UserInfoJH.userMonsters.Add(monster.userMoId, monster);
        }
        // Both rebuilds read the refreshed dictionary, so they must come after it is filled.
        buZhenSelectMonster.initSelectMos();
        pkPostion.init();
        if (jd["state"].ToString() == "1")
        {

            if (UM.maoxianLevel == 3)
            {//设置首只怪物手指不显示
                //根据 UserInfoJH.userMonsters 的有数量来看 如果是2只 就 手指
                int num = 0;
                // Counts the monsters whose pkPostion is above 0. At level 3 exactly two placed
                // monsters advance the guide, and at level 10 exactly three end it.
                foreach(Monsters m in UserInfoJH.userMonsters.Values)
                {
                    if (m.pkPostion > 0)
                        num++;
                }

                if (num == 2)
                {
                    pkPostion.newPlayer();
                }

            }

            if (UM.maoxianLevel == 10)
            {// 设置第三只怪物 手指不显示
                // 新手关过去了

                int num = 0;
                foreach (Monsters m in UserInfoJH.userMonsters.Values)
                {
                    if (m.pkPostion > 0)
                        num++;
                }

                if (num == 3)
                {
                    AppGlobal.UM.newPlayerGuide.OverNewPlayer();
                }
            }
        }
        // The msg is shown on success and failure alike.
        UM.messageRect.showMessage(jd["msg"].ToString());
    }

    public void OnPointerEnter(PointerEventData data)
    {
        if (containerImage == null)
            return;
    }

    public void OnPointerExit(PointerEventData data)
    {
        if (containerImage == null)
            return;
    }

    private Sprite GetDropSprite(PointerEventData data)
    {
        var originalObj = data.pointerDrag;
        if (originalObj == null)
            return null;

        var src = originalObj.GetComponent<BuZhenDragMe>().currentSprite;
        if (src == null)
            return null;

        return src;
    }
}
