/*
 * Fills the battle info panel from a creature's JSON; all skill slots are cleared and hidden
 * before the new ones are filled, so the panel can be reused.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中查看生物信息：模型、名字、属性和技能（技能格子 skills/1、skills/2…，按住显示技能说明）
/// </summary>
public class PKMonsterDescript : MonoBehaviour
{
    public Image modelImg;
    public Text nameTxt;
    public Text infoTxt;
    public Transform skills;

    public void setData(JsonData monster)
    {
        modelImg.overrideSprite = JhUtils.getMonseterModel(monster["mid"].ToString());
        nameTxt.text = monster["name"] + " Lv." + monster["level"];
        infoTxt.text = "种族:" + JhDataInfo.getZhongzu(monster["zhongzu"].ToString()) + "\n生命:" + monster["shengming"] + "\n魔法:" + monster["mofa"];
        foreach (Transform slot in skills)
        {
            slot.GetComponent<PKCanMoInfoDown>().skid = null;
            slot.gameObject.SetActive(false);
        }
        //技能用|分隔，第一项跳过
        string[] sks = monster["Skills"].ToString().Split('|');
        // Entry 0 of the split is skipped: for "x|7|9" skills 7 and 9 go to the children named 1
        // and 2, and a child must exist for each.
        for (int i = 1; i < sks.Length; i++)
        {
            Transform slot = skills.FindChild(i.ToString());
            slot.GetComponent<PKCanMoInfoDown>().skid = sks[i];
            slot.GetComponent<Image>().overrideSprite = JhUtils.getSkillIcon(sks[i]);
            slot.gameObject.SetActive(true);
        }
    }
}
