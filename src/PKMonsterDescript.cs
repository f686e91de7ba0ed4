using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 战斗中查看生物信息
/// </summary>
public class PKMonsterDescript : MonoBehaviour
{
    public Image modelImg;
    public Text nameTxt;
    public Text infoTxt;

    public void setData(JsonData monster)
    {
        modelImg.overrideSprite = JhUtils.getMonseterModel(monster["mid"].ToString());
        nameTxt.text = monster["name"].ToString();
        infoTxt.text = "种族:" + monster["zhongzu"] + "\n生命:" + monster["shengming"] + "\n魔法:" + monster["mofa"];
    }
}
